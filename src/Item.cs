/*
 * Drives one toggleable item button on an item selection screen. SetUp loads the item's master
 * data and stock from ItemDataRepositories, finds its sprite and labels, and calls Init to show it
 * unselected. Each click in OnClickEvent flips btnFlg, swaps the thumbnail between its _on and
 * _off sprite and adjusts the shown count. It also adds or removes the item's key in the shared
 * TestGlobalData.SelectedItems dictionary, which is how the selection leaves this class.
 */
using UnityEngine;
using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using Framework.Objects;
using System.Collections.Generic;

public class Item : Framework.Base.MonoBehaviourBase {

	private const string ITEM_NAME = "01_item_icon_";

	UISprite thumbnail;
	UILabel number;
	UILabel explanation;

	ItemData itemData;
	ItemInfo itemInfo;
	ItemSelect _itemSelect;

	int itemCount;
	bool btnFlg = true;
	string useItemName;

	public void SetUp(string name, ItemSelect select)
	{
		itemData = ItemDataRepositories.Instance.GetItemMasterByName(name);
		itemInfo = ItemDataRepositories.Instance.GetItemInfoAtKey (ItemInfo.GetKey(itemData.itemId));
		thumbnail = transform.Find("Thumbnail").GetComponent<UISprite>();
		_itemSelect = select;
		number = transform.Find("Numbers").GetComponentInChildren<UILabel>();
		explanation = GameObject.Find("ExplanationLabel").GetComponent<UILabel>();
		// Every item's SetUp replaces this shared dictionary, so setting up any item drops the
		// selections made on all items.
		TestGlobalData.Instance.SelectedItems = new Dictionary<string, string> ();
		Init ();
	}

    public void Init()
	{
		// The sprite name is ITEM_NAME plus a letter code from GetThumbnail plus a state suffix,
		// e.g. SCORE_POINT_UP gives 01_item_icon_a_off.
		var assetName = ITEM_NAME + GetThumbnail(itemData.itemName) + "_off";
		thumbnail.spriteName = assetName;

		btnFlg = true;
        itemCount = itemInfo.count;
        // The display caps at 999, so a stock of 1500 shows as ×999.
        itemCount = itemCount > 999 ? 999 : itemCount;
        number.text = "×" + itemCount.ToString();
		// Removing the key here lets the later Add in OnClickEvent go through, since
		// Dictionary.Add throws when the key is already present.
		TestGlobalData.Instance.SelectedItems.Remove (KeyName (itemData.itemName));
        explanation.text = string.Empty;
	}

	private string GetThumbnail(string name)
	{
		string thumbName = string.Empty;

		switch (name) {
			case "SCORE_POINT_UP":
				thumbName += "a";
				break;
			case "EXTEND_FEVER_TIME":
				thumbName += "b";
				break;
			case "EXTEND_TIME":
				thumbName += "c";
				break;
			case "USE_SPECIAL_BLOCK":
				thumbName += "d";
				break;
			case "OSHI_POINT_UP":
				thumbName += "e";
				break;
			case "EXPERIENCE_POINT_UP":
				thumbName += "f";
				break;
			case "TOKKO_POINT_UP_3":
				thumbName += "gx3";
				break;
			case "TOKKO_POINT_UP_5":
				thumbName += "gx5";
				break;
		}

		return thumbName;
	}

	string KeyName(string name)
	{
		string key = string.Empty;

		switch (name) {
		case "EXTEND_TIME":
			key = TestGlobalData.EXTEND_PLAY_TIME;
			break;
		case "SCORE_POINT_UP":
			key = TestGlobalData.SCORE_POINT_UP;
			break;
		case "USE_SPECIAL_BLOCK":
			key = TestGlobalData.USE_SPECIAL_BLOCK;
			break;
		case "EXTEND_FEVER_TIME":
			key = TestGlobalData.EXTEND_FEVER_TIME;
			break;
		case "OSHI_POINT_UP":
			key = TestGlobalData.OSHI_POINT_UP;
			break;
		case "EXPERIENCE_POINT_UP":
			key = TestGlobalData.EXPERIENCE_POINT_UP;
			break;
		case "TOKKO_POINT_UP_3":
			key = TestGlobalData.EVENT_BONUS_UP_ITEM3;
			break;
		case "TOKKO_POINT_UP_5":
			key = TestGlobalData.EVENT_BONUS_UP_ITEM5;
			break;
		}
		
		return key;
	}

	public void OnClickEvent(){

        AppDirector.Instance.ResetTimeForLeaveVoice ();
		string assetName = string.Empty;

		// With no stock, a click only opens a dialog whose OK loads the Shop scene; nothing is
		// selected.
		if (itemInfo.count <= 0) {
			CommonDialog.Open (DialogType.SIZE_S_OC, (itemData.itemNameJp + "を持っていません。\nショップへ移動しますか？"),
			                   (result) => {
				if (result == DialogResult.OK) {
					SceneLoadManager.Instance.LoadStart("Shop", SceneLoadManager.AnimMode.Normal, false, true);
				}
			});
			return;
		}

		// Ids 8 and 9 each call Init on the item named in their branch, clearing that item's
		// selection. When eventType is 0, both are refused with an OK-only dialog.
		if (itemData.itemId == 8 || itemData.itemId == 9) {
			if (itemData.itemId == 8) {
				Item tokko5 = _itemSelect.GetItem("TOKKO_POINT_UP_5");
				tokko5.Init();
			}
			if (itemData.itemId == 9) {
				Item tokko3 = _itemSelect.GetItem("TOKKO_POINT_UP_3");
				tokko3.Init();
			}
			if (_itemSelect.eventType == 0) {
				CommonDialog.Open(DialogType.SIZE_S_OK,"ランキングイベント専用のアイテムのため、\n使用できません。",
				                  (result) => {
					if (result == DialogResult.OK) {
					}
				});
				return;
			}
		}

		Debug.Log(itemData.itemName);
		Debug.Log(KeyName(itemData.itemName));

		if(btnFlg) {
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
			explanation.text = itemData.itemDescription;
			explanation.MakePixelPerfect();
			var itemName = ITEM_NAME + GetThumbnail(itemData.itemName) + "_on";
			thumbnail.spriteName = assetName = itemName;
			// Selecting takes one off the shown count, e.g. a stock of 5 shows ×4. For a stock
			// over 999 the count is set back to 999, so the display stays ×999.
			itemCount--;
			if(itemInfo.count > 999) itemCount = 999;
			btnFlg = false;
			TestGlobalData.Instance.SelectedItems.Add(KeyName(itemData.itemName), "1");
		} else {
            SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
			var itemName = ITEM_NAME + GetThumbnail(itemData.itemName) + "_off";
			thumbnail.spriteName = assetName = itemName;
			btnFlg = true;
			itemCount++;
			if(itemInfo.count > 999) itemCount = 999;
			TestGlobalData.Instance.SelectedItems.Remove(KeyName(itemData.itemName));
			explanation.text = string.Empty;
		}
		if(itemCount < 0) itemCount = 0;
        number.text = "×" + itemCount.ToString();
	}

	public void SetUseItem(string name)
	{
		this.useItemName = name;
	}

	public string GetUseItem()
	{
		return useItemName;
	}

	/// <summary>
	/// Returns this when the name matches, else null. ItemSelect.GetItem tests the result with
	/// Unity's object truth check to find a child by name.
	/// </summary>
	public Item GetItemData(string name)
	{
		if (itemData.itemName.Equals (name)) 
			return this;

		return null;
	}
}
