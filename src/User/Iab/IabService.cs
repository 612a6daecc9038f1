/*
 * Runs an Android in-app billing purchase as a polled state machine over static fields, talking to
 * a Java billing service object through AndroidJavaObject calls. Init must run first to obtain
 * that object. A caller then picks the product with SetProductId, sets SETUPSTART through SetState
 * or calls Verify, and calls IabUpdate repeatedly until GetState returns NONE. Finally it reads
 * GetResult and GetResultKind and resets the result with ClearResult. A purchase passes through
 * setup, an optional inventory refresh, payload, the purchase flow and, for consumables,
 * consumption. A consumption that succeeds records a receipt in PlayerRepositories and reports it
 * through API.Purchase.
 */
using System;
using UnityEngine;

namespace User.Iab
{
	public class IabService
	{
		/// <summary>
		/// IabUpdate compares the purchase result with the raw values 0 (RESULT_OK) and 7
		/// (ITEM_ALREADY_OWNED) from this enum, and with -1005 (USER_CANCELLED) from
		/// IABHELPER_ERROR_CODE. These numbers must stay in step with the literals used there.
		/// </summary>
		public enum BILLING_RESPONSE_RESULT
		{
			RESULT_OK,
			USER_CANCELED = 1,
			BILLING_UNAVAILABLE = 3,
			ITEM_UNAVAILABLE,
			DEVELOPER_ERROR,
			ERROR,
			ITEM_ALREADY_OWNED = 7,
			ITEM_NOT_OWNED = 8
		}

		public enum IABHELPER_ERROR_CODE
		{
			ERROR_BASE = -1000,
			REMOTE_EXCEPTION = -1001,
			BAD_RESPONSE = -1002,
			VERIFICATION_FAILED = -1003,
			SEND_INTENT_FAILED = -1004,
			USER_CANCELLED = -1005,
			UNKNOWN_PURCHASE_RESPONSE = -1006,
			MISSING_TOKEN = -1007,
			UNKNOWN_ERROR = -1008,
			SUBSCRIPTIONS_NOT_AVAILABLE = -1009,
			INVALID_CONSUMPTION = -1010
		}

		/// <summary>
		/// Most START states begin a Java operation and hand over to their plain counterpart, which
		/// polls until the Java side reports that it has finished. PAYLOAD, VERIFY, UPDATESTART and
		/// UPDATE do nothing in IabUpdate, so a state set to one of them stays there until SetState
		/// changes it.
		/// </summary>
		public enum IAB_STATE
		{
			NONE,
			SETUPSTART,
			SETUP,
			INVENTORYSTART,
			INVENTORY,
			PAYLOADSTART,
			PAYLOAD,
			FLOWSTART,
			FLOW,
			VERIFYSTART,
			VERIFY,
			CONSUMESTART,
			CONSUME,
			UPDATESTART,
			UPDATE,
			ERROR,
			CANCEL,
			SETUPSTART_VERIFY,
			SETUP_VERIFY,
			INVENTORYSTART_VERIFY,
			INVENTORY_VERIFY,
			END
		}

		/// <summary>
		/// The outcome is left for the caller and stays set after the state returns to NONE, until
		/// ClearResult resets it to IAP_RESULT_NONE.
		/// </summary>
		public enum IAP_RESULT
		{
			IAP_RESULT_NONE,
			IAP_RESULT_OK,
			IAP_RESULT_VERIFY_EXIST,
			IAP_RESULT_VERIFY_NONE,
			IAP_RESULT_VERIFY_ERROR,
			IAP_RESULT_CANCEL,
			IAP_RESULT_ERROR,
			IAP_RESULT_ALREADY_OWNED
		}

		public const string SKU_GAS = "gas";

		private const int RC_REQUEST = 10001;

		public const int PAYLOAD_WWW_NO = 16777216;

		public const int VERIFY_WWW_NO = 16777217;

		public const int CONSUME_WWW_NO = 16777218;

		public const int RESULT_POPNO_NO = 16777216;

		private const int IAB_RETRY_MAX = 5;

		private static AndroidJavaObject mUnityPlayerActivity = null;

		private static AndroidJavaObject mSvObj;

		private static IabService.IAB_STATE mIabState;

		/// <summary>
		/// Counts consume failures since the last PAYLOADSTART, which resets it.
		/// </summary>
		private static int mRetryCnt;

		/// <summary>
		/// When this is true as the INVENTORY step finishes, the run goes to VERIFYSTART if the
		/// inventory holds mProductId, and to ERROR otherwise. SETUPSTART and SETUP set it to
		/// false.
		/// </summary>
		private static bool mIsFrowCheck;

		/// <summary>
		/// Set by SetInvUpdate, so that a SETUPSTART with setup already done refreshes the
		/// inventory before buying. It is cleared when the inventory step finishes.
		/// </summary>
		private static bool mIsInvUpdate;

		private static string mProductId;

		private static string mSendOrderId;

		private static string mSendData;

		private static bool mPopupFlag;

		/// <summary>
		/// True from the moment a consumed purchase is sent to the server until the server's
		/// callback runs.
		/// </summary>
		private static bool isReceiptCheck;

		private static IabService.IAP_RESULT mIapResult;

		/// <summary>
		/// Set in the server callback: 0 when the reply's success value was OK or NG, and 1
		/// otherwise.
		/// </summary>
		private static int errorKind;

		private static bool mIsConsumeItem;

		private static void SaveToLocal_IABData(string data, string orderId)
		{
		}

		public static bool WaitFotReceiptCheck()
		{
			return IabService.isReceiptCheck;
		}

		public static IabService.IAP_RESULT GetResult()
		{
			return IabService.mIapResult;
		}

		public static int GetResultKind()
		{
			return IabService.errorKind;
		}

		public static void ClearResult()
		{
			IabService.mIapResult = IabService.IAP_RESULT.IAP_RESULT_NONE;
		}

		public static void SetInvUpdate()
		{
			IabService.mIsInvUpdate = true;
		}

		public static void SetState(IabService.IAB_STATE state)
		{
			IabService.mIabState = state;
		}

		public static IabService.IAB_STATE GetState()
		{
			return IabService.mIabState;
		}

		public static void SetSendData(string str, string data)
		{
			IabService.mSendOrderId = str;
			IabService.mSendData = data;
		}

		public static bool GetIabSupported()
		{
			// Short-circuits, so the Java side is queried only up to the first false condition.
			return IabService.GetSetupFinished() && IabService.GetSetupResult() && IabService.GetInventoryFinished() && IabService.GetInAppSupported();
		}

		public static void SetProductId(string id, bool isConsumeItem)
		{
			IabService.mProductId = id;
			IabService.mIsConsumeItem = isConsumeItem;
		}

		public static bool isInPurchasing()
		{
			// True in every state except NONE, including ERROR, CANCEL and END, until the next
			// IabUpdate turns them into NONE.
			return IabService.mIabState != IabService.IAB_STATE.NONE;
		}

		public static void Verify()
		{
			// Starts the verification path, which always restarts the Java setup and then only
			// reports whether the inventory holds mProductId. SetProductId must therefore come
			// first.
			IabService.mIabState = IabService.IAB_STATE.SETUPSTART_VERIFY;
		}

		protected static void SetTouchEnable(GameObject baseObject, bool touch)
		{
		}

		public static void IabUpdate()
		{
			switch (IabService.mIabState)
			{
			case IabService.IAB_STATE.NONE:
				break;
			case IabService.IAB_STATE.SETUPSTART:
				IabService.SetTouchEnable(null, false);
				// If setup is already done, the run goes straight to PAYLOADSTART, or to
				// INVENTORYSTART when an inventory refresh was requested. Otherwise setup is
				// started and then polled in SETUP.
				if (IabService.GetSetupFinished())
				{
					IabService.mIabState = IabService.IAB_STATE.PAYLOADSTART;
					if (IabService.mIsInvUpdate)
					{
						IabService.mIsFrowCheck = false;
						IabService.mIabState = IabService.IAB_STATE.INVENTORYSTART;
					}
				}
				else
				{
					IabService.StartSetup();
					IabService.mIabState = IabService.IAB_STATE.SETUP;
				}
				break;
			case IabService.IAB_STATE.SETUP:
				if (IabService.GetSetupFinished())
				{
					IabService.mIabState = IabService.IAB_STATE.INVENTORY;
					IabService.mIsFrowCheck = false;
					if (!IabService.GetSetupResult())
					{
						IabService.mIabState = IabService.IAB_STATE.ERROR;
					}
				}
				break;
			case IabService.IAB_STATE.INVENTORYSTART:
			{
				// An inventory refresh is started only when setup has finished and succeeded and a
				// previous inventory query has also finished; if any of these is missing, the run
				// ends in ERROR.
				bool isReady = true;
				if (!IabService.GetSetupFinished())
				{
					isReady = false;
				}
				if (!IabService.GetSetupResult())
				{
					isReady = false;
				}
				if (!IabService.GetInventoryFinished())
				{
					isReady = false;
				}
				if (!isReady)
				{
					IabService.mIabState = IabService.IAB_STATE.ERROR;
				}
				else
				{
					IabService.StartInventorySetup();
					IabService.mIabState = IabService.IAB_STATE.INVENTORY;
				}
				break;
			}
			case IabService.IAB_STATE.INVENTORY:
				if (IabService.GetInventoryFinished())
				{
					IabService.mIabState = IabService.IAB_STATE.PAYLOADSTART;
					IabService.mIsInvUpdate = false;
					if (IabService.mIsFrowCheck)
					{
						IabService.mIabState = IabService.IAB_STATE.ERROR;
						if (IabService.CheckInventoryPurchase(IabService.mProductId))
						{
							IabService.mIabState = IabService.IAB_STATE.VERIFYSTART;
							IabService.SetInvUpdate();
						}
					}
				}
				break;
			case IabService.IAB_STATE.PAYLOADSTART:
				IabService.SetTouchEnable(null, false);
				// Clears the retry count and pending order data for the new purchase. If billing
				// is not yet fully supported, control goes back to SETUPSTART.
				IabService.mRetryCnt = 0;
				IabService.mSendOrderId = null;
				IabService.mSendData = null;
				if (!IabService.GetIabSupported())
				{
					IabService.mIabState = IabService.IAB_STATE.SETUPSTART;
				}
				else
				{
					IabService.mIabState = IabService.IAB_STATE.FLOWSTART;
				}
				break;
			case IabService.IAB_STATE.PAYLOAD:
				break;
			case IabService.IAB_STATE.FLOWSTART:
				// The payload passed here is always an empty string.
				IabService.StartPurchaseFlow(IabService.mProductId, string.Empty);
				IabService.mIabState = IabService.IAB_STATE.FLOW;
				break;
			case IabService.IAB_STATE.FLOW:
				if (IabService.GetPurchaseFinished())
				{
					// ERROR is only a placeholder, and every branch below overwrites it. A result
					// of 0 succeeds, 7 means already owned, -1005 is a user cancel, and anything
					// else is an error. An already owned consumable goes to CONSUMESTART like a
					// fresh purchase, while an already owned non-consumable reports
					// IAP_RESULT_ALREADY_OWNED.
					IabService.mIabState = IabService.IAB_STATE.ERROR;
					int purchaseResult = IabService.GetPurchaseResult();
					if (purchaseResult == 0)
					{
						if (IabService.mIsConsumeItem)
						{
							IabService.mIabState = IabService.IAB_STATE.CONSUMESTART;
						}
						else
						{
							IabService.mIapResult = IabService.IAP_RESULT.IAP_RESULT_OK;
							IabService.mIabState = IabService.IAB_STATE.NONE;
						}
					}
					else if (purchaseResult != 7)
					{
						if (purchaseResult != -1005)
						{
							IabService.mIapResult = IabService.IAP_RESULT.IAP_RESULT_ERROR;
							IabService.mIabState = IabService.IAB_STATE.NONE;
						}
						else
						{
							IabService.mIapResult = IabService.IAP_RESULT.IAP_RESULT_CANCEL;
							IabService.mIabState = IabService.IAB_STATE.NONE;
						}
					}
					else if (!IabService.mIsConsumeItem)
					{
						IabService.mIapResult = IabService.IAP_RESULT.IAP_RESULT_ALREADY_OWNED;
						IabService.mIabState = IabService.IAB_STATE.NONE;
					}
					else
					{
						IabService.mIabState = IabService.IAB_STATE.CONSUMESTART;
					}
				}
				break;
			case IabService.IAB_STATE.VERIFYSTART:
				IabService.SetTouchEnable(null, false);
				// Only a failed check changes the state here; after a successful check the state
				// stays VERIFYSTART and the check repeats on the next call.
				if (!IabService.CheckPurchase())
				{
					IabService.mIabState = IabService.IAB_STATE.NONE;
					IabService.mIapResult = IabService.IAP_RESULT.IAP_RESULT_ERROR;
				}
				break;
			case IabService.IAB_STATE.VERIFY:
				break;
			case IabService.IAB_STATE.CONSUMESTART:
				IabService.SetTouchEnable(null, false);
				IabService.StartConsumeById(IabService.mProductId);
				IabService.mIabState = IabService.IAB_STATE.CONSUME;
				break;
			case IabService.IAB_STATE.CONSUME:
				if (IabService.GetConsumeFinished())
				{
					// Consumption is reported as OK at once, and the server report below can later
					// overwrite the result with an error when its callback runs.
					if (IabService.GetConsumeResult() == 0)
					{
						IabService.mIapResult = IabService.IAP_RESULT.IAP_RESULT_OK;
						IabService.mIabState = IabService.IAB_STATE.NONE;
						// Receipts are kept as "productId#purchaseString" entries joined by '|'.
						// For example, an existing "gas#A" plus a new purchase gives
						// "gas#A|gas#B".
						if (Singleton<Game.Scripts.Common.Data.PlayerRepositories>.Instance.ReceiptData != string.Empty)
						{
							Game.Scripts.Common.Data.PlayerRepositories repositories = Singleton<Game.Scripts.Common.Data.PlayerRepositories>.Instance;
							repositories.ReceiptData += "|";
						}
						string receiptEntry = string.Empty + IabService.mProductId + "#" + IabService.GetConsumePurchaseString();
						string addReceiptData = receiptEntry;
						Game.Scripts.Common.Data.PlayerRepositories playerRepositories = Singleton<Game.Scripts.Common.Data.PlayerRepositories>.Instance;
						playerRepositories.ReceiptData += receiptEntry;
						IabService.isReceiptCheck = true;
						Game.Scripts.Common.Global.API.Purchase(delegate(Game.Scripts.Common.Global.API.Result result, LitJson.JsonData data)
						{
							int hasSuccessKey = 0;
							foreach (string key in data.Keys)
							{
								if (key == "success")
								{
									hasSuccessKey = 1;
								}
							}
							IabService.isReceiptCheck = false;
							int sendResult = 0;
							// On OK or NG the receipt entry is removed below. On any other reply,
							// including one with no success key, the entry stays stored and
							// errorKind becomes 1.
							if (hasSuccessKey == 1 && (string)data["success"] == "OK")
							{
								sendResult = 1;
								IabService.errorKind = 0;
							}
							else if (hasSuccessKey == 1 && (string)data["success"] == "NG")
							{
								IabService.mIabState = IabService.IAB_STATE.NONE;
								IabService.mIapResult = IabService.IAP_RESULT.IAP_RESULT_ERROR;
								sendResult = 2;
								IabService.errorKind = 0;
							}
							else
							{
								IabService.mIabState = IabService.IAB_STATE.NONE;
								IabService.mIapResult = IabService.IAP_RESULT.IAP_RESULT_ERROR;
								sendResult = 0;
								IabService.errorKind = 1;
							}
							if (sendResult != 0)
							{
								// Removes every entry equal to the one just added and rebuilds the
								// list. "gas#A|gas#B" with "gas#B" added becomes "gas#A", and all
								// duplicates of "gas#B" are dropped too.
								string[] receiptEntries = Singleton<Game.Scripts.Common.Data.PlayerRepositories>.Instance.ReceiptData.Split(new char[]
								{
									'|'
								});
								string remainingReceipts = string.Empty;
								for (int i = 0; i < receiptEntries.Length; i++)
								{
									if (!(receiptEntries[i] == addReceiptData))
									{
										if (remainingReceipts != string.Empty)
										{
											remainingReceipts += "|";
										}
										remainingReceipts += receiptEntries[i];
									}
								}
								Singleton<Game.Scripts.Common.Data.PlayerRepositories>.Instance.ReceiptData = remainingReceipts;
							}
						}, IabService.GetConsumePurchaseString());
					}
					else
					{
						// A failed consume is retried from CONSUMESTART. The count passes 5 on the
						// sixth failure, so consumption is tried at most six times before the run
						// ends in error.
						IabService.mIabState = IabService.IAB_STATE.CONSUMESTART;
						IabService.mRetryCnt++;
						if (IabService.mRetryCnt > 5)
						{
							IabService.mIabState = IabService.IAB_STATE.NONE;
							IabService.mIapResult = IabService.IAP_RESULT.IAP_RESULT_ERROR;
						}
					}
				}
				break;
			case IabService.IAB_STATE.UPDATESTART:
				break;
			case IabService.IAB_STATE.UPDATE:
				break;
			// ERROR reports IAP_RESULT_ERROR, while CANCEL and END only return to NONE and leave
			// the result as it was.
			case IabService.IAB_STATE.ERROR:
				IabService.SetTouchEnable(null, true);
				IabService.mIabState = IabService.IAB_STATE.NONE;
				IabService.mIapResult = IabService.IAP_RESULT.IAP_RESULT_ERROR;
				break;
			case IabService.IAB_STATE.CANCEL:
				IabService.SetTouchEnable(null, true);
				IabService.mIabState = IabService.IAB_STATE.NONE;
				break;
			case IabService.IAB_STATE.END:
				IabService.SetTouchEnable(null, true);
				IabService.mIabState = IabService.IAB_STATE.NONE;
				break;
			case IabService.IAB_STATE.SETUPSTART_VERIFY:
				IabService.SetTouchEnable(null, false);
				IabService.StartSetup();
				IabService.mIabState = IabService.IAB_STATE.SETUP_VERIFY;
				break;
			case IabService.IAB_STATE.SETUP_VERIFY:
				// A failed setup ends verification with IAP_RESULT_VERIFY_ERROR; a successful one
				// moves on to polling the inventory.
				if (IabService.GetSetupFinished())
				{
					IabService.mIabState = IabService.IAB_STATE.INVENTORY_VERIFY;
					if (!IabService.GetSetupResult())
					{
						IabService.mIabState = IabService.IAB_STATE.NONE;
						IabService.mIapResult = IabService.IAP_RESULT.IAP_RESULT_VERIFY_ERROR;
					}
				}
				break;
			case IabService.IAB_STATE.INVENTORY_VERIFY:
				if (IabService.GetInventoryFinished())
				{
					if (IabService.CheckInventoryPurchase(IabService.mProductId))
					{
						IabService.mIapResult = IabService.IAP_RESULT.IAP_RESULT_VERIFY_EXIST;
					}
					else
					{
						IabService.mIapResult = IabService.IAP_RESULT.IAP_RESULT_VERIFY_NONE;
					}
					IabService.mIabState = IabService.IAB_STATE.NONE;
				}
				break;
			}
		}

		public static void Init()
		{
			// Takes the current activity from UnityPlayer and initialises it, gets the billing
			// service object from it, then initialises billing with the activity and an empty
			// string. Every other Java call goes through mSvObj, so this must run first.
			IabService.mUnityPlayerActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
			IabService.mUnityPlayerActivity.Call("init", new object[0]);
			IabService.mSvObj = IabService.mUnityPlayerActivity.Call<AndroidJavaObject>("getService", new object[0]);
			IabService.mSvObj.Call("inAppBillingInit", new object[]
			{
				IabService.mUnityPlayerActivity,
				string.Empty
			});
		}

		public static void Release()
		{
			// Releases the service before the activity and sets each reference to null, so a
			// second Release does nothing. Any Java call made after this throws
			// NullReferenceException on mSvObj.
			if (IabService.mSvObj != null)
			{
				IabService.mSvObj.Call("inAppBillingRelease", new object[0]);
				IabService.mSvObj.Dispose();
				IabService.mSvObj = null;
			}
			if (IabService.mUnityPlayerActivity != null)
			{
				IabService.mUnityPlayerActivity.Call("release", new object[0]);
				IabService.mUnityPlayerActivity.Dispose();
				IabService.mUnityPlayerActivity = null;
			}
		}

		protected static void StartPurchaseFlow(string sku, string payload)
		{
			// Passes the activity, the SKU, request code 10001 and the payload to the Java
			// purchase flow. The outcome is polled later through GetPurchaseFinished and
			// GetPurchaseResult.
			IabService.mSvObj.Call("startPurchaseFlow", new object[]
			{
				IabService.mUnityPlayerActivity,
				sku,
				10001,
				payload
			});
		}

		public static bool CheckPurchase()
		{
			return IabService.mSvObj.Call<bool>("checkPurchase", new object[0]);
		}

		protected static void StartConsume()
		{
			IabService.mSvObj.Call("startConsume", new object[0]);
		}

		protected static void StartConsumeById(string productId)
		{
			IabService.mSvObj.Call("startConsumeById", new object[]
			{
				productId
			});
		}

		public static bool CheckInventoryPurchase(string sku)
		{
			return IabService.mSvObj.Call<bool>("checkInventoryPurchase", new object[]
			{
				sku
			});
		}

		protected static string GetPurchaseString()
		{
			return IabService.mSvObj.Call<string>("getPurchaseString", new object[0]);
		}

		protected static string GetPurchaseOrderId()
		{
			return IabService.mSvObj.Call<string>("getPurchaseOrderId", new object[0]);
		}

		protected static string GetPurchaseSignature()
		{
			return IabService.mSvObj.Call<string>("getPurchaseSignature", new object[0]);
		}

		/// <summary>
		/// Supplies the purchase text both for the receipt entry and for API.Purchase, so it is
		/// called twice for each successful consume.
		/// </summary>
		protected static string GetConsumePurchaseString()
		{
			return IabService.mSvObj.Call<string>("getConsumePurchaseString", new object[0]);
		}

		protected static string GetConsumePurchaseOrderId()
		{
			return IabService.mSvObj.Call<string>("getConsumePurchaseOrderId", new object[0]);
		}

		protected static bool GetInAppSupported()
		{
			return IabService.mSvObj.Call<bool>("getInAppSupported", new object[0]);
		}

		protected static bool GetSubscriptionsSupported()
		{
			return IabService.mSvObj.Call<bool>("getSubscriptionsSupported", new object[0]);
		}

		protected static bool GetInventoryFinished()
		{
			return IabService.mSvObj.Call<bool>("getInventoryFinished", new object[0]);
		}

		protected static bool GetPurchaseFinished()
		{
			return IabService.mSvObj.Call<bool>("getPurchaseFinished", new object[0]);
		}

		protected static int GetPurchaseResult()
		{
			return IabService.mSvObj.Call<int>("getPurchaseResult", new object[0]);
		}

		protected static bool GetConsumeFinished()
		{
			return IabService.mSvObj.Call<bool>("getConsumeFinished", new object[0]);
		}

		protected static int GetConsumeResult()
		{
			return IabService.mSvObj.Call<int>("getConsumeResult", new object[0]);
		}

		protected static bool GetSetupFinished()
		{
			return IabService.mSvObj.Call<bool>("getSetupFinished", new object[0]);
		}

		protected static bool GetSetupResult()
		{
			return IabService.mSvObj.Call<bool>("getSetupResult", new object[0]);
		}

		protected static void StartSetup()
		{
			IabService.mSvObj.Call("startSetup", new object[0]);
		}

		protected static void StartInventorySetup()
		{
			IabService.mSvObj.Call("startInventorySetup", new object[0]);
		}
	}
}
