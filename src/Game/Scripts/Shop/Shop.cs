/*
 * Runs the shop scene. Initialize finds the page scroll view and the two page objects, then Setup
 * gives this Shop to each page so they can call ChangePage, and marks the scene initialized. The
 * static ItemExchangeFlag asks for the ticket page. Update, and a coroutine delayed by 1.5
 * seconds, each handle it once Setup has set exchangeFlag. OnEnter resends a stored purchase
 * receipt to the server when its last send is at least 180 seconds old. On an OK reply it shows
 * the parsed amount, and on OK or NG it drops that receipt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Framework;
using Framework.Base;
using Framework.Objects;
using Framework.Utils;
using Game.Scripts.Common;
using Game.Scripts.Common.Base;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Objects.Dialog;
using User.Iab;

namespace Game.Scripts.Shop
{
	public class Shop : MtSceneBase
	{
		/// <summary>
		/// Set from outside this class to open the scene on the ticket page. It is cleared as soon
		/// as the page has been switched.
		/// </summary>
		public static bool ItemExchangeFlag = false;
		
		[SerializeField]
		private GameObject _scrollView;
		
		public enum PageIndex {
			CHANGE_MATSU,
			CHANGE_TICKET,
		};
	
		/// <summary>
		/// Stays false until Setup has run, so Update cannot scroll to a page before both pages are
		/// set up.
		/// </summary>
		bool exchangeFlag = false;
		[SerializeField]
		private GameObject _changeMatsuPage;
		[SerializeField]
		private GameObject _changeItemPage;

		public override void Start() {
			base.Start();
			this.Initialize();
		}

		/// <summary>
		/// Objects are looked up by name only when no serialized reference is assigned. If base
		/// initialization fails, Setup is skipped.
		/// </summary>
		public override bool Initialize() {
			if(!base.Initialize()) {
				return false;
			}
			if(!(bool)_scrollView) {
				_scrollView = GameObject.Find("PageScrollView");
			}
			if(!(bool)_changeMatsuPage) {
				_changeMatsuPage = GameObject.Find("ChangeMatsu");
			}
			if(!(bool)_changeItemPage) {
				_changeItemPage = GameObject.Find("ChangeTicket");
			}

			this.Setup();
			return true;
		}

		public void Setup() {
			_changeMatsuPage.GetComponent<ShopPageChangeMatsu>().Setup(this);
			_changeItemPage.GetComponent<ShopPageChangeTicket>().Setup(this);

			if(ItemExchangeFlag) {
				StartCoroutine(this.ChangeTicket());
			}

			exchangeFlag = true;

			finishInitialize();
		}
		
		public override void OnEnter()
		{
			base.OnEnter();
			
			// ReceiptSendTime holds a Unix time in seconds as a string, and "0" means nothing is
			// pending.
			long ReceiptCheckdate = int.Parse(PlayerRepositories.Instance.ReceiptSendTime);
			if(ReceiptCheckdate != 0)
			{
				long nowDate = DateUtil.DateTimeToUnixTime(SingletonMonoBehaviour<AppDirector>.Instance.GetCurrentDateTime());
				// For example, a receipt last sent at 1000 is retried only once the current time
				// reaches 1180 or later.
				if (ReceiptCheckdate + 180 <= nowDate ) 
				{
					if(PlayerRepositories.Instance.ReceiptData == string.Empty)
					{
						PlayerRepositories.Instance.ReceiptSendTime = "0";
						return;
					}

					if(IabService.WaitFotReceiptCheck()) {
						return;
					}
					// Only the first "|"-separated entry is sent on each entry to the scene. Each
					// entry has the form "productId#signature".
					string[] data = PlayerRepositories.Instance.ReceiptData.Split("|"[0]);
					string receiptData = data[0];
					string productId = receiptData.Split("#"[0])[0];
					string signData = receiptData.Split("#"[0])[1];
					
					API.Purchase(delegate(API.Result result, LitJson.JsonData josnData) {
						int check = 0;
						// The reply counts as answered only if it has a "success" key. Any other
						// reply keeps the receipt for a later retry.
						foreach(string key in josnData.Keys) 
						{
							if(key == "success")
							{
								check = 1;
							}
						}

						int delflag = 0;
						if(check == 1 && (string)josnData["success"] == "OK")
						{
							delflag = 1;
							int num = AddItem(productId);
							CommonDialog.Open(DialogType.SIZE_S_OK, "取得できなかった\n松"+num+"個が反映されました。", (result2)=>{ HeaderFooterManager.Instance.SetMatsuLabelText(PlayerRepositories.Instance.matsuAllCountForView); });
						} else if (check == 1 && (string)josnData["success"] == "NG") {
							delflag = 1;
						} else {
							delflag = 0;
						}
						
						if(delflag == 1) {
							// Rebuilds the list without the entry that was sent. For example,
							// "A|B|C" after sending B becomes "A|C", and every copy equal to B is
							// removed.
							string[] receipts = PlayerRepositories.Instance.ReceiptData.Split("|"[0]);
							string receiptdata = string.Empty;
							
							for(int i = 0; i < receipts.Length; i++) {
								if(receipts[i] == receiptData) {
									continue;
								}	
								if(receiptdata != string.Empty) {
									receiptdata += "|";
								}
								receiptdata += receipts[i];
							}
							
							PlayerRepositories.Instance.ReceiptData = receiptdata;
						}

						// A non-empty list is stamped with the current time, so the next retry
						// waits another 180 seconds.
						if(PlayerRepositories.Instance.ReceiptData == string.Empty)
						{
							PlayerRepositories.Instance.ReceiptSendTime = "0";
						} else {
							PlayerRepositories.Instance.ReceiptSendTime = nowDate.ToString();
						}
					}, signData);
				}
			}

		}
		
		private IEnumerator ChangeTicket() {
				yield return new WaitForSeconds(1.5f);
				// The flag is checked again because Update may already have switched the page and
				// cleared it during the wait.
				if(!ItemExchangeFlag) {
					yield break;
				}
				this.ChangePage(PageIndex.CHANGE_TICKET);	
				ItemExchangeFlag = false;
		}
		
		
		public override void Update() {
			base.Update ();

			if(ItemExchangeFlag && exchangeFlag) {
				this.ChangePage(PageIndex.CHANGE_TICKET);	
				ItemExchangeFlag = false;
			}
		}

		public void ChangePage(PageIndex index) {
			exchangeFlag = true;
			// The enum value is used as the page number for the scroll view: CHANGE_MATSU is 0 and
			// CHANGE_TICKET is 1.
			this._scrollView.GetComponent<Framework.Components.Helper.UIScrollViewHelper>().ScrollTo((int)index);
		}
		
		/// <summary>
		/// Returns the integer after the first "_" without adding anything. For example, "p_120"
		/// gives 120. A product id with no "_" or with a non-numeric part throws.
		/// </summary>
		private static int AddItem(string itemID) {
			int itemnum = 0;
			
			string[] getitemsplit = itemID.Split("_"[0]);
			string getitemstr = getitemsplit[1];
			itemnum = int.Parse(getitemstr);
			
			return itemnum;
		}
	
	}
}
