/*
 * ItemData is one consumable-item master row parsed from JSON. ItemInfo is a user's count of one
 * item, linked to its master row through itemId and to a PlayerPrefs key made of a fixed prefix
 * followed by the ID.
 */
using UnityEngine;

namespace Game.Scripts.Common.Data
{
	// 消費アイテムマスターデータ
    public class ItemData
    {
        public int itemId = 0;
        public string itemName;
        public string itemNameJp;
        public string itemDescription;

        public ItemData() { }
        public void SetData(LitJson.JsonData data)
        {
           this.itemId = int.Parse((string)data["item_id"]);
           this.itemName = (string)data["item_name"];
           this.itemNameJp = (string)data["item_name_jp"];
           // The description comes from the item_name_description key.
           this.itemDescription = (string)data["item_name_description"];
        }

    }
    // 消費アイテムユーザーデータ
    public class ItemInfo
    {
        private const string STRING_PREF_KEY = "__ItemDataRepositories__item_info_";

        public string prefKey;
        public int itemId;
        public int count;
        
		/// <summary>
		/// Subtracts and floors the result at zero: count 2 with Sub(5) leaves 0, not -3. A
		/// negative value raises the count.
		/// </summary>
		public void Sub(int value = 1)
		{
			this.count -= value;
			if(this.count < 0)
			{
				this.count = 0;
			}
		}

        /// <summary>
        /// 対応するアイテムのマスターデータを読み込む
        /// </summary>
        public ItemData itemData
        {
			get
			{
				return SingletonMonoBehaviour<ItemDataRepositories>.Instance.GetItemMasterById(this.itemId);
			}
        }

        /// <summary>
        /// Copies itemId and count only; prefKey stays null on the copy.
        /// </summary>
        public ItemInfo clone()
        {
            ItemInfo result = new ItemInfo();
            result.itemId = this.itemId;
            result.count = this.count;

            return result;
        }

        public void Log(){
        }

		public static string GetKey(int itemId)
		{
			return STRING_PREF_KEY+itemId;
		}
		
		public static ItemInfo GetDefault(int id)
		{
			ItemInfo data = new ItemInfo();
			data.prefKey = GetKey(id);
			data.itemId = id;
			data.count = 0;
			return data;
		}
    }

   

}
