/*
 * Item-exchange-ticket page. Setup builds one ShopPageChangeTicketItem per ticket master entry, in
 * master order. UpdateSelectCount is the shared refresh that items call after every change. It
 * marks the chosen item, shows its description and cost, enables or limits each item's increase
 * button from the tickets left, and shows that remaining count. The exchange button adds up each
 * item's selectCount and asks for confirmation. It then sends every item's id and count to the API
 * and resets all items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Framework;
using Framework.Base;
using Framework.Objects;
using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;

namespace Game.Scripts.Shop
{
	public class ShopPageChangeTicket : MonoBehaviourBase {

		[SerializeField]
		private UILabel _txtTicketNum;	// アイテム交換券の所持枚数
		[SerializeField]
		private UILabel _txtItemExplanation;	// アイテムの説明文
		[SerializeField]
		private UILabel _txtCost;

		private Shop _parent;
		private List<ShopPageChangeTicketItem> _ticketItems;

		#region Initialize

		public void Setup(Shop parent) {
			this._parent = parent;

			// アイテム交換用アイテムリストを作成する
			List<ShopItemData> data = ShopDataRepositories.Instance.GetChangeTicketItemMasters();
			this._ticketItems = new List<ShopPageChangeTicketItem>();
			for(int i = 0, len = data.Count; i < len; i++) {
				// A child named "ChangeTicketItemBox_" plus the item name must exist under
				// ScrollViewTicket. Otherwise Find returns null and reading gameObject throws.
				GameObject item = this.transform.Find("ScrollViewTicket/ChangeTicketItemBox_" + data[i].itemData.itemName).gameObject;
				ShopPageChangeTicketItem itemComponent = item.GetComponent<ShopPageChangeTicketItem>();
				itemComponent.Setup(this, data[i]);
				this._ticketItems.Push(itemComponent);
			}

			// アイテムの交換券の数を更新する
			UpdateSelectCount();
		}

		#endregion Initialize

		/// <summary>
		/// ボタンクリックイベント
		/// </summary>
		public void OnClickEvent(GameObject obj) {
			if(obj != null) {
				string objName = obj.gameObject.name;
				switch(objName) {
				case "BtnChangeMatsu":
					this._parent.ChangePage(Shop.PageIndex.CHANGE_MATSU);
					break;

				case "BtnExchange":
					this._ExchangeItem();
					break;

				default:
					break;
				}
			}
		}

		#region private method

		/// <summary>
		/// selectCount is already measured in tickets, because items step by their consume cost.
		/// For example, counts of 10 and 30 ask to use 40 tickets.
		/// </summary>
		private void _ExchangeItem() {
			// 合計使用枚数
			int totalConsumeNum = 0;
			// 合計選択アイテム該当
			bool isItemSelected = false;
			int len = this._ticketItems.Count;
			for(int i = 0; i < len; i++) {
				totalConsumeNum += this._ticketItems[i].selectCount;
				if(this._ticketItems[i].selectCount > 0) {
					isItemSelected = true;
				}
			}

			if(! isItemSelected) {
				CommonDialog.Open(DialogType.SIZE_S_OK, "アイテムを選択してください");
			} else {
				CommonDialog.Open(DialogType.SIZE_S_OC, string.Format("アイテム交換券{0}枚を使って\nアイテムを交換しますか？", totalConsumeNum), (result)=>{
					switch(result) {
					case DialogResult.OK:	// アイテムの交換の確認: YES
						{
							List<ExchangeSelectData> options = new List<ExchangeSelectData>();
							for(int i = 0; i < len; i++) {
								// Every item is sent, including those with a count of zero.
								options.Push(new ExchangeSelectData(this._ticketItems[i].shopItemData.id, this._ticketItems[i].selectCount ));
							}
							API.ExchangeItemTicket(options);
							for(int i = 0; i < len; i++) {
								// Items are reset right after the API call, without waiting for a
								// reply, and the page is refreshed to the cleared state.
								this._ticketItems[i].Reset();
							}
							UpdateSelectCount();

							// The success dialog is opened after a 0.1-second delay rather than
							// from inside this dialog callback.
							Singleton<Framework.Action.CustomAction>.Instance.CallWaitForSeconds(0.1f, ()=>{
								
								CommonDialog.Open(DialogType.SIZE_S_OK, "アイテムを交換しました。");
							});
						}break;
					case DialogResult.CANCEL:	// アイテムの交換の確認: NO
						break;
					}
				});
			}
		}

		#endregion private method

		#region public method

		/// <summary>
		/// The default of -1 matches no item, so every item is deselected and the description and
		/// cost are cleared.
		/// </summary>
		public void UpdateSelectCount(int shopItemId = -1) {
			ShopItemData targetItemData = null;	//選択しているアイテムデータ
			int totalSelectCount = 0;	// 合計選択アイテム
			int len = this._ticketItems.Count;
			for(int i = 0; i < len; i++) {
				totalSelectCount += this._ticketItems[i].selectCount;

				if(shopItemId == this._ticketItems[i].shopItemData.id) {
					targetItemData = this._ticketItems[i].shopItemData;
					this._ticketItems[i].isSelected = true;
				} else {
					this._ticketItems[i].isSelected = false;
				}
			}

			if(targetItemData != null) {
				this._txtItemExplanation.text = targetItemData.itemData.itemDescription + "x" + targetItemData.num + "個";
				// Places the cost label just after the explanation text, offset from -300 by the
				// label's width.
				this._txtCost.transform.localPosition = new Vector3(-300 + _txtItemExplanation.width, this._txtCost.transform.localPosition.y, this._txtCost.transform.localPosition.z);
				this._txtCost.text = string.Format("(必要枚数:{0}枚)", targetItemData.consume);
			} else {
				this._txtItemExplanation.text = this._txtCost.text = string.Empty;
			}

			bool hasTicket = true;
			int current = PlayerRepositories.Instance.itemTicketCount;
			
			// Once the selections use all tickets, every increase button is limited. For example,
			// 20 tickets with 20 selected leaves nothing to add.
			if(totalSelectCount >= current) {
				hasTicket = false;
			}
			
			for(int i = 0; i < len; i++) {
				this._ticketItems[i].UpdateBtnImage(hasTicket);
				// Some items need extra tickets left: itemId 8 needs at least 50 and itemId 9
				// needs at least 90. For example, 100 tickets with 20 selected leaves 80, which
				// limits item 9 but not item 8.
				if((current - totalSelectCount < 50) && (this._ticketItems[i].itemId == 8)) {
					this._ticketItems[i].UpdateBtnImage(false);
				}
				if((current - totalSelectCount < 90) && (this._ticketItems[i].itemId == 9)) {
					this._ticketItems[i].UpdateBtnImage(false);
				}
			}
			
			//アイテム交換用チケットの数
			int totalSelectCountDisp = current - totalSelectCount;
			// Capped at 999 so the value fits the three-wide format.
			totalSelectCountDisp = totalSelectCountDisp > 999 ? 999 : totalSelectCountDisp;
			this._txtTicketNum.text = string.Format("{0, 3}枚", totalSelectCountDisp);
			// A remaining count of zero is shown in red, and any other value in the blue tone.
			if(totalSelectCountDisp == 0) {
				this._txtTicketNum.color = new Color(255, 000, 000);
			} else {
				this._txtTicketNum.color = new Color(0.1f, 0.11f, 0.69f);
			}
		}

		#endregion public method
	}
}
