// Stand-in for the in-app billing service that the player activity hands out (getService) and
// src/User/Iab/IabService.cs drives. It answers UNPAID: setup succeeds and the inventory is empty, but every
// purchase flow finishes as cancelled by the user, so nothing is ever bought, owned or consumed. Only code among the
// tests sets Paid, to follow a bought item through its consume to the game's receipt check.
using UnityEngine;

namespace Android
{
	public class BillingService
	{
		/// <summary>IabHelper's "user cancelled" result; IabService reports it as IAP_RESULT_CANCEL.</summary>
		const int USER_CANCELLED = -1005;
		/// <summary>Billing's ITEM_NOT_OWNED: there is never a purchase to consume.</summary>
		const int ITEM_NOT_OWNED = 8;

		/// <summary>Set by tests alone: a purchase flow then ends bought, and its item can be consumed once.</summary>
		public static bool Paid;

		bool setupFinished, setupResult, inventoryFinished, purchaseFinished, consumeFinished;
		int purchaseResult, consumeResult;
		string bought, consumed = "";

		public void inAppBillingInit(UnityPlayerActivity activity, string publicKey) { }
		public void inAppBillingRelease() { }

		/// <summary>Setup succeeds at once and reads the inventory, which holds nothing.</summary>
		public void startSetup() { setupFinished = true; setupResult = true; inventoryFinished = true; }
		public bool getSetupFinished() { return setupFinished; }
		public bool getSetupResult() { return setupResult; }
		public bool getInAppSupported() { return setupResult; }
		public bool getSubscriptionsSupported() { return false; }

		public void startInventorySetup() { inventoryFinished = true; }
		public bool getInventoryFinished() { return inventoryFinished; }
		public bool checkInventoryPurchase(string sku) { return false; }

		public void startPurchaseFlow(UnityPlayerActivity activity, string sku, int requestCode, string payload)
		{
			Player.Record("purchase flow " + sku + (Paid ? " purchased" : " not purchased"));
			purchaseFinished = true;
			purchaseResult = Paid ? 0 : USER_CANCELLED;
			bought = Paid ? "{\"orderId\":\"" + System.Guid.NewGuid().ToString("N") + "\",\"productId\":\"" + sku + "\",\"developerPayload\":\"" + payload + "\"}" : null;
		}
		public bool getPurchaseFinished() { return purchaseFinished; }
		public int getPurchaseResult() { return purchaseResult; }
		public bool checkPurchase() { return false; }
		public string getPurchaseString() { return ""; }
		public string getPurchaseOrderId() { return ""; }
		public string getPurchaseSignature() { return ""; }

		public void startConsume()
		{
			consumeFinished = true;
			consumeResult = bought == null ? ITEM_NOT_OWNED : 0;
			if (bought != null) Player.Record("consume " + bought);
			consumed = bought ?? "";
			bought = null;
		}
		public void startConsumeById(string productId) { startConsume(); }
		public bool getConsumeFinished() { return consumeFinished; }
		public int getConsumeResult() { return consumeResult; }
		public string getConsumePurchaseString() { return consumed; }
		public string getConsumePurchaseOrderId() { return ""; }
	}
}
