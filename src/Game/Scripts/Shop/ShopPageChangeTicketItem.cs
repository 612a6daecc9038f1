/*
 * One selectable entry on the ticket page. It holds a selection flag and a select count in
 * tickets, which the left and right buttons change in steps of the item's consume cost, kept
 * within 0 to 999. After each click it asks the parent page to recompute totals and button states.
 * Setting isSelected redraws the item sprite, whose name comes from this object's name suffix plus
 * "_on" or "_off".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;

namespace Game.Scripts.Shop
{
	public class ShopPageChangeTicketItem : MonoBehaviour {
		private const string DEFAULT_ARROW_FILE_NAME = "05_02_arrow";
		/* Initialize */
		[SerializeField]
		private GameObject _image;
		[SerializeField]
		private GameObject _arrowImage;
		[SerializeField]
		private GameObject _txtCount;

		/* Control */
		ShopPageChangeTicket _parent;
		ShopItemData _shopItemData;

		private int _selectCount;
		private bool _isSelected;
		private string _arrowImageName;
		
		public ShopItemData shopItemData { get { return this._shopItemData; } }
		public int selectCount { get { return this._selectCount; } }
		/// <summary>
		/// The setter always calls SetImage, so any assignment redraws the sprite.
		/// </summary>
		public bool isSelected { get {return this._isSelected;} set {
				this._isSelected = value;
				SetImage();
			}}

		public int itemId {
			get { return this._shopItemData.itemId; }
		}

		/// <summary>
		/// Clears the count and selection, finds the Image, Arrow and TxtCount children by name
		/// when they are not serialized, then draws the unselected sprite.
		/// </summary>
		public void Setup(ShopPageChangeTicket parent, ShopItemData data) {
			this._parent = parent;
			this._shopItemData = data;

			this._selectCount = 0;
			this._isSelected = false;

			if(!(bool)_image) {
				_image = transform.Find("Image").gameObject;
			}
			if(!(bool)_arrowImage) {
				_arrowImage = transform.Find("Arrow").gameObject;
			}
			if(!(bool)_txtCount) {
				_txtCount = transform.Find("TxtCount").gameObject;
			}
			_txtCount.GetComponent<UILabel>().text = "0";

			SetImage ();
		}

		public void OnClickEvent(GameObject obj) {
			SingletonMonoBehaviour<AppDirector>.Instance.ResetTimeForLeaveVoice();
			if(obj != null) {
				string objName = obj.gameObject.name;
				
				switch(objName) {
				case "Image":
					// Selecting passes this item's id, so the parent marks it and deselects the
					// others. Deselecting passes the default, which clears every selection.
					this.isSelected = !this._isSelected;
					if(isSelected) {
						this._parent.UpdateSelectCount(this._shopItemData.id);
					} else {
						this._parent.UpdateSelectCount();
					}
					break;
				case "BtnLeft":
					// Steps by the consume cost. For example, with a cost of 5 and a count of 10,
					// left gives 5 and right gives 15.
					this._UpdateSelectCount(-_shopItemData.consume);
					this._parent.UpdateSelectCount(this._shopItemData.id);
					break;
				case "BtnRight":
					this._UpdateSelectCount(_shopItemData.consume);
					this._parent.UpdateSelectCount(this._shopItemData.id);
					break;
				default:
					break;
				}
			}
		}

		private void _UpdateSelectCount(int changeNum) {
			// A step that would pass 999 is ignored entirely. For example, a count of 996 with a
			// step of 5 stays 996. A count below 0 is clamped, so 3 with a step of -5 becomes 0.
			if(this._selectCount + changeNum > 999) {
				//限界以上の値なら通過
				_txtCount.GetComponent<UILabel>().text = _selectCount.ToString();
				return;
			}
			this._selectCount += changeNum;
			if(this._selectCount < 0) {
				this._selectCount = 0;
			}
			if(this._selectCount > 999) {
				this._selectCount = 999;
			}
			_txtCount.GetComponent<UILabel>().text = _selectCount.ToString();
		}

		public void UpdateBtnImage(bool enabled) {
			// When disabled, the right button is hidden and the arrow switches to the limit
			// sprite.
			GameObject btnRight = _arrowImage.transform.Find("BtnRight").gameObject;
			btnRight.SetActive(enabled);
			
			if(enabled) {
				_arrowImage.GetComponent<UISprite>().spriteName = DEFAULT_ARROW_FILE_NAME;
			} else {
				_arrowImage.GetComponent<UISprite>().spriteName = "05_02_arrowlimit";
			}
		}
		
		private void SetImage() {
			Dictionary<string,string> imageNameDict = new Dictionary<string,string>();
			imageNameDict.Add("TOKKO_POINT_UP_3", "05_02_item_eventupx3");
			imageNameDict.Add("TOKKO_POINT_UP_5", "05_02_item_eventupx5");
			imageNameDict.Add("SCORE_POINT_UP", "05_02_item_score");
			imageNameDict.Add("EXTEND_FEVER_TIME", "05_02_item_feve");
			imageNameDict.Add("EXTEND_TIME", "05_02_item_time");
			imageNameDict.Add("USE_SPECIAL_BLOCK", "05_02_item_special");
			imageNameDict.Add("OSHI_POINT_UP", "05_02_item_shinai");
			imageNameDict.Add("EXPERIENCE_POINT_UP", "05_02_item_exp");
			imageNameDict.Add("LIFE", "05_02_item_life");

			// The object name without its "ChangeTicketItemBox_" prefix must be a key above, or
			// the lookup throws KeyNotFoundException.
			string name = base.name.Replace("ChangeTicketItemBox_", string.Empty);
			_image.GetComponent<UISprite>().spriteName = imageNameDict[name] + (isSelected ? "_on" : "_off");
		}

		public void Reset() {
			// The large negative step always clamps the count to 0 and sets the label to "0".
			// Deselecting then redraws the sprite.
			this._UpdateSelectCount(-99999);
			this.isSelected = false;
		}
	}
}
