/*
 * Matsu purchase page. Every fourth frame it redraws the ticket and matsu counts on their buttons
 * as digit movie clips, and every frame it keeps the button layer fixed against the scroll offset.
 * Clicks go to the parent Shop's page switch, to the matsu purchase dialog, or to an item purchase
 * dialog whose id is parsed from the button name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Framework.Base;
using Framework.Objects;
using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Objects.Dialog;

namespace Game.Scripts.Shop
{
	public class ShopPageChangeMatsu : MonoBehaviourBase {

		[SerializeField]
		private GameObject itemObject;
		[SerializeField]
		private GameObject _swfBtnObj;

		/// <summary>
		/// Counts frames so the two button labels are redrawn only on every fourth Update.
		/// </summary>
		int _updateCount = 0;
		Shop _parent = null;
		List<ShopItemData> _changeMatsuItems = null;

		public void Setup(Shop parent) {
			this._parent = parent;
			this._updateCount = 0;

			this._changeMatsuItems = ShopDataRepositories.Instance.GetChangeMatsuItemMasters();
		}

		public override void Update() {
			base.Update();

			this._updateCount++;
			if(this._updateCount == 4) {
				SetTicketNumTxt();
				SetMatsuNumTxt();
				this._updateCount = 0;
			}
			// Sets the layer to the negative of the grandparent's local x, which cancels the page
			// scroll horizontally.
			this._swfBtnObj.transform.localPosition = new Vector3(-this.transform.parent.parent.transform.localPosition.x, _swfBtnObj.transform.localPosition.y, 0);
		}

		public void OnClickEvent(GameObject obj) {
			if(obj != null) {

				string objName = obj.gameObject.name;
				
				switch( objName ) {
				case "BtnChangeTicket":
					this._parent.ChangePage(Shop.PageIndex.CHANGE_TICKET);
					break;
				case "BtnBuyMatsu":
					this._OpenBuyMatsuDialog();
					break;
				default:
					// Any button name not handled above must be "ChangeMatsuItemButton_" plus a
					// number. For example, "ChangeMatsuItemButton_12" opens item 12, and any other
					// name throws on parse.
					int id = int.Parse( objName.Replace("ChangeMatsuItemButton_", string.Empty) );
					BuyItemDialog.Open(id);
					break;
				}
			}
		}

		public void SetTicketNumTxt() {

			GameObject target = GameObject.Find("BtnChangeTicket");

			if(!(bool)target)  {
				return;
			}

			int count =  PlayerRepositories.Instance.itemTicketCountForView;
			_SetBtnNumTxt(target, count);
		}

		public void SetMatsuNumTxt() {
			
			GameObject target = GameObject.Find("BtnBuyMatsu");
			
			if(!(bool)target)  {
				return;
			}
			
			int count =  PlayerRepositories.Instance.matsuAllCountForView;
			_SetBtnNumTxt(target, count);
		}

		/// <summary>
		/// 数字を書き換えます
		/// </summary>
		public void _SetBtnNumTxt(GameObject target, int count) {
			
			// Picks the frame for the digit count, then fills the clips from the right: NC1 holds
			// the last digit. For example, 305 selects "Pattern3" and sets NC3 to Num3, NC2 to
			// Num0 and NC1 to Num5.
			string resultStr = count.ToString();
			
			var mcroot = target.GetComponent<MovieClipBehaviour>().movieClip;
			
			var btnmc = mcroot.getChildByName("BtnMain") as pumpkin.display.MovieClip;
			var numbtn = btnmc.getChildByName("BtnMC") as pumpkin.display.MovieClip;
			
			numbtn.gotoAndStop("Pattern"+resultStr.Length);
			for(int i = 0; i < resultStr.Length; i++) {
				
				var mc = numbtn.getChildByName("NC"+(resultStr.Length-i)) as pumpkin.display.MovieClip;
				mc.gotoAndStop("Num"+Int32.Parse(resultStr.Substring(i,1)));
			}
		}

		private void _OpenBuyMatsuDialog() {
			// Both OK and CLOSE redraw the matsu count, and any other result leaves it unchanged.
			BuyMatsuDialog.Open(delegate(DialogResult result) {
				if(result == DialogResult.OK) {
					this.SetMatsuNumTxt();
				} else if(result == DialogResult.CLOSE) {
					this.SetMatsuNumTxt();
				}
			});
		}

	}
}
