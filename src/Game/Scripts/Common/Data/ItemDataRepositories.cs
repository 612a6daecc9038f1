/*
 * Keeps three kinds of item data for the game and saves the player's share of it in PlayerPrefs.
 * Server JSON fills or refreshes the item master list, which can be looked up by ID or name.
 * SetupItemInfo then builds one ItemInfo per master entry, either read back from PlayerPrefs or
 * created as a default and saved, so the master list must be loaded first. A separate string-keyed
 * count dictionary, loaded by init, holds owned item quantities and is written back after every
 * change, while life items are passed to LifeRepositories instead. The same file also holds level
 * master rows and a LevelRepositories singleton that turns a player's experience into level
 * progress figures.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;


namespace Game.Scripts.Common.Data
{
	public class ItemDataRepositories : SingletonMonoBehaviour<ItemDataRepositories>
    {
		// アイテムIDから対象のプロパティを引くための定数型/識別子.

		public const int ID_ADD_TIME         = 1;
		public const int ID_UP_SCORE         = 2;
		public const int ID_ADD_FEVER        = 4;
		public const int ID_UP_POINT         = 5;
		public const int ID_UP_EXP           = 6;
		public const int ID_SPECIAL_BLOCK    = 7;
		public const int ID_HEAL_LIFE        = 3;

		public const int ID_EVENT_SCORE_UP_X3 = 8;
		public const int ID_EVENT_SCORE_UP_X5 = 9;

		public const int ID_MATSU            = 99;


		// アイテム名. プレゼントチェックとかなんか色々使います.

		public const string NAME_ADD_TIME      = "EXTEND_TIME";
		public const string NAME_UP_SCORE      = "SCORE_POINT_UP";
		public const string NAME_ADD_FEVER     = "EXTEND_FEVER_TIME";
		public const string NAME_UP_POINT      = "OSHI_POINT_UP";
		public const string NAME_UP_EXP        = "EXPERIENCE_POINT_UP";
		public const string NAME_SPECIAL_BLOCK = "USE_SPECIAL_BLOCK";
		public const string NAME_LIFE          = "LIFE";

		public const string NAME_MATSU         = "MATSU";
		public const string NAME_TICKET        = "TICKET";

		public const string NAME_TOKKO_SCORE_UP_X3 = "TOKKO_POINT_UP_3";
		public const string NAME_TOKKO_SCORE_UP_X5 = "TOKKO_POINT_UP_5";

		public const string NAME_TICKET_CHARA = "TICKET_CHARA";


		/// <summary>
		/// Master entries, kept to one per itemId while SetItemMasterWithJsonData is their only
		/// writer; the list is public and can be changed from outside.
		/// </summary>
		public List<ItemData> _items;
		/// <summary>
		/// Per-item saved state, in the same order as _items at the time SetupItemInfo ran.
		/// </summary>
		public List<ItemInfo> _itemInfos;

		public ItemDataRepositories()
		{
			_items = new List<ItemData>();
			_itemInfos = new List<ItemInfo>();
		}

		/// <summary>
		/// Expects a JSON array whose elements hold item_id as a string. An element whose id
		/// matches an existing entry updates that entry in place, and any other element is
		/// appended. For example, with ids [1,2] held and ids [2,5] received, entry 2 is refreshed
		/// and 5 is added, giving [1,2,5]; entries missing from the data stay. A non-numeric id
		/// throws FormatException, and a non-string id fails the string cast.
		/// </summary>
		public void SetItemMasterWithJsonData(JsonData data)
		{
			Debug.Log(data.ToJson());

			int len = data.Count;
			for( int i = 0; i < len; i++ ) {
				bool isFind = false;
				// Read again for each element, so an id repeated within one payload updates the
				// entry appended earlier in the same call instead of adding a second one.
				int len2 = _items.Count;
				for( int j = 0; j < len2; j++ ) {
					if(int.Parse((string)data[i]["item_id"]) == _items[j].itemId) {
						_items[j].SetData(data[i]);
						isFind = true;
						break;
					}
				}

				if(isFind == false) {
					ItemData newItemData = new ItemData();
					newItemData.SetData(data[i]);
					_items.Add(newItemData);
				}
			}
		}

		public List<ItemData> GetItemMasters()
		{
			return(_items);
		}

		/// <summary>
		/// Linear search returning the first entry with this id, or null when none matches.
		/// </summary>
		public ItemData GetItemMasterById(int itemId) {
			ItemData ret = null;
			int len = _items.Count;
			for( int i = 0; i < len; i++ ) {
				if(itemId == _items[i].itemId) {
					ret = _items[i];
					break;
				}
			}
			return(ret);
		}

		/// <summary>
		/// Same search using ordinal string equality on itemName; returns null when no name
		/// matches.
		/// </summary>
		public ItemData GetItemMasterByName(string name) {
			ItemData ret = null;
			int len = _items.Count;
			for( int i = 0; i < len; i++ ) {
				if(name == _items[i].itemName) {
					ret = _items[i];
					break;
				}
			}
			return(ret);
		}

		//*****************************************************
		//おしゃ本のイテム設定
		//*****************************************************

		public void SetupItemInfo()
		{
			// A PlayerPrefs flag records whether the ItemInfo entries were ever created on this
			// device. Each call appends to _itemInfos without clearing it, so calling twice leaves
			// duplicates and key lookups return the entry added first.
			string prefKey = "__ItemDataRepositories__item_info_created";

			// Flag 0 means first run: every master item gets a default entry. Items added to the
			// master after the flag is set are covered by the other branch, which creates defaults
			// for keys that have no saved string.
			if(PlayerPrefs.GetInt(prefKey, 0) == 0) {
				int len = _items.Count;
				for(int i = 0;i < len; i++) {
					int id = _items[i].itemId;
					ItemInfo newItemData = ItemInfo.GetDefault(id);
					_itemInfos.Add(newItemData);

					// Save finds the entry just added by itemId, then writes its JSON under its
					// prefKey and flushes PlayerPrefs.
					this.Save(newItemData);
				}

				PlayerPrefs.SetInt(prefKey, 1);
				PlayerPrefs.Save();
			}
			else {
				int len = _items.Count;
				for(int i = 0;i < len;i++) {
					int id = _items[i].itemId;

					string dataJson = PlayerPrefs.GetString(ItemInfo.GetKey(id), null);
					// A null or empty string gets the default entry; a string that is not valid
					// JSON goes on to JsonMapper.
					if(System.String.IsNullOrEmpty(dataJson)) {
						ItemInfo newItemData = ItemInfo.GetDefault(id);
						_itemInfos.Add(newItemData);
						this.Save(newItemData);
					}
					else {
						ItemInfo newItemData = JsonMapper.ToObject<ItemInfo>(dataJson);
						_itemInfos.Add(newItemData);
					}
				}
			}
		}

		/// <summary>
		/// Returns at once; the callback runs only when the coroutine below ends, at least one
		/// frame later for each master item.
		/// </summary>
		public void SetupItemInfo(Action callback)
		{
			base.StartCoroutine(this.SetupItemInfoCoroutine(callback));
		}

		/// <summary>
		/// Does the same work as SetupItemInfo but waits for the end of a frame before each item,
		/// so 10 master items take at least 10 frames. The callback is invoked after all entries
		/// are added and saved; a null callback throws at that point.
		/// </summary>
		public IEnumerator SetupItemInfoCoroutine(Action callback)
		{
			string prefKey = "__ItemDataRepositories__item_info_created";

			if (PlayerPrefs.GetInt (prefKey, 0) == 0) {
				int len = _items.Count;
				// len is read once before the first wait, so the loop assumes _items is not
				// shortened while the coroutine is suspended.
				for (int i = 0; i < len; i++) {

					yield return new WaitForEndOfFrame();

					int id = _items [i].itemId;
					ItemInfo newItemData = ItemInfo.GetDefault (id);
					_itemInfos.Add (newItemData);

					this.Save (newItemData);
				}

				// The flag is written only after every item, so if the app stops partway the next
				// run takes the first-run branch again and saves defaults over the entries already
				// written.
				PlayerPrefs.SetInt (prefKey, 1);
				PlayerPrefs.Save ();
			} else {
				int len = _items.Count;

				for (int i = 0; i < len; i++) {

					yield return new WaitForEndOfFrame ();

					int id = _items [i].itemId;

					string dataJson = PlayerPrefs.GetString (ItemInfo.GetKey (id), null);
					if (System.String.IsNullOrEmpty (dataJson)) {
						ItemInfo newItemData = ItemInfo.GetDefault (id);
						_itemInfos.Add (newItemData);
						this.Save (newItemData);
					} else {
						ItemInfo newItemData = JsonMapper.ToObject<ItemInfo> (dataJson);
						_itemInfos.Add (newItemData);
					}
				}
			}

			callback.Invoke ();
		}

        /// <summary>
        /// Replaces the in-memory entry with the same itemId, skipping null entries; if none
        /// matches the list is left as it is, but the data is still written to PlayerPrefs under
        /// data.prefKey.
        /// </summary>
        public void Save(ItemInfo data)
		{
			int i = 0;
			int len = _itemInfos.Count;
			for(i = 0;i < len; i++) {
				if(_itemInfos[i] != null && data.itemId == _itemInfos[i].itemId) {
					_itemInfos[i] = data;
					break;
				}
			}

			string dataJson = JsonMapper.ToJson(data);
			Debug.Log(dataJson);
			PlayerPrefs.SetString(data.prefKey, dataJson);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Returns the live list, so changes made by the caller affect lookups here.
		/// </summary>
		public List<ItemInfo> GetOshomtsuInfo()
		{
			return(_itemInfos);
		}
		
		/// <summary>
		/// Converts the id with ItemInfo.GetKey and searches by prefKey, so it finds only entries
		/// whose prefKey equals that key.
		/// </summary>
		public ItemInfo GetItemInfoAtId(int itemId)
		{
			return(GetItemInfoAtKey(ItemInfo.GetKey(itemId)));
		}

		public ItemInfo GetItemInfoAtKey(string key) {
			ItemInfo ret = null;
			int len = _itemInfos.Count;
			for(int i = 0; i < len; i++) {
				if(_itemInfos[i] != null && key == _itemInfos[i].prefKey) {
					ret = _itemInfos[i];
					break;
				}
			}
			return(ret);
		}

		/// <summary>
		/// Matches on the linked itemData's itemName, skipping entries with no itemData, and
		/// returns null when nothing matches.
		/// </summary>
		public ItemInfo GetItemInfoByName(string name) {

			bool flag = false;

			ItemInfo ret = null;
			int len = _itemInfos.Count;
			for(int i = 0; i < len; i++) {
				if(_itemInfos[i] != null && _itemInfos[i].itemData != null) {
					Debug.Log ("AAAAAAAAAA :: " + name);
					Debug.Log ("AAAAAAAAAA :: " + _itemInfos [i].itemData.itemName);

					if (name == _itemInfos[i].itemData.itemName) {
						ret = _itemInfos[i];
						flag = true;
						break;
					}
				}
			}
			return(ret);
		}

		/// <summary>
		/// Calls Log on every entry; unlike the lookups, it does not skip null entries.
		/// </summary>
		public void InfoLog()
		{
			int len = _itemInfos.Count;
			for(int i = 0;i < len;i++) {
				_itemInfos[i].Log();
			}
		}

        /// <summary>
        /// Test用.ItemInfo
        /// </summary>
        public string CreateItemInfoJson()
        {
            // Serializes the whole list as a JSON array of ItemInfo objects, the shape
            // RestoreItemInfoWithJsonData reads.
            string json = JsonMapper.ToJson(_itemInfos);
            return json;
        }
        /// <summary>
        /// Null or non-array input is ignored. Each element is written back to PlayerPrefs under
        /// its own prefKey, but _itemInfos is not changed and PlayerPrefs.Save is not called, so
        /// the list keeps its old values until SetupItemInfo reads them again.
        /// </summary>
        public void RestoreItemInfoWithJsonData(JsonData data)
        {
            if (data == null) return;
            if (!data.IsArray) return;
            int len = data.Count;
            for (int i = 0; i < len; i++)
            {
                JsonData oneData = data[i];
                string json = JsonMapper.ToJson(oneData);
                PlayerPrefs.SetString((string)oneData["prefKey"], json);
            }
        }















        /// <summary>
		/// おしゃごま用
		/// </summary>
		public Dictionary <string, int> ItemDataDictionary{ get; private set; }

		/// <summary>
		/// These kind strings are the keys of ItemDataDictionary and the values tested by the price
		/// methods.
		/// </summary>
		public static readonly string ADD_TURN = "turn";
		public static readonly string ADD_TIME = "time";
		public static readonly string DELETE_ONE_PIECE = "longinus";
		public static readonly string LIFE_MAX = "life";
		public static readonly string CAPTURE_BALL = "yuruball_n";
		public static readonly string SUPER_CAPTURE_BALL = "yuruball_s";
		public static readonly string ANGEL_BALL = "yuruball_ss";
		public static readonly string INPACT_PIECE = "impact";
		public static readonly string STAR = "star";
		public static readonly string COIN = "coin";
		public static readonly string DELETE_BANNER = "DELETE_BANNER";

		/// <summary>
		/// Static defaults shared by every instance; SetPrice changes them only in memory.
		/// </summary>
		static private int _lifeMaxPrice = 100;
		static private int _starPrice = 4800;
		static private int _turnCountPrice = 100;
		static private int _turnTimePrice = 100;
		static private int _longPrice = 200;

		static private int _inpactPeace = 550;
		static private int _ballPrice = 500;
		static private int _superBallPrice = 1300;
		static private int _angelBallCoin = 3200;

		/// <summary>
		/// Set by init from the saved DELETE_BANNER count, or by AddItems when that kind is added.
		/// </summary>
		private bool _isBoughtDeleteBanner = false;

		/// <summary>
		/// Must run before any count method, because ItemDataDictionary stays null until it is
		/// assigned here. When nothing is saved, an empty dictionary is created and saved at once.
		/// </summary>
		public void init()
		{
			ItemDataDictionary = this.LoadItemData();

			if (ItemDataDictionary == null)
			{
				ItemDataDictionary = new Dictionary<string, int>();
				this.SaveItemData();
			}

			if (this.GetItemCount (DELETE_BANNER) > 0) {
				this._isBoughtDeleteBanner = true;
			}
		}

		/// <summary>
		/// Kinds that are not listed, such as COIN or DELETE_BANNER, are ignored. A non-numeric
		/// price throws FormatException before any assignment, and a null kind throws.
		/// </summary>
		public void SetPrice(string itemKind, string price) {
			if(itemKind.Equals(ItemDataRepositories.LIFE_MAX)) { _lifeMaxPrice = int.Parse(price); }
			else if(itemKind.Equals(ItemDataRepositories.STAR)) { _starPrice = int.Parse(price); }
			else if(itemKind.Equals(ItemDataRepositories.ADD_TURN)) { _turnCountPrice = int.Parse(price); }
			else if(itemKind.Equals(ItemDataRepositories.ADD_TIME)) { _turnTimePrice = int.Parse(price); }
			else if(itemKind.Equals(ItemDataRepositories.INPACT_PIECE)) { _inpactPeace = int.Parse(price); }
			else if(itemKind.Equals(ItemDataRepositories.DELETE_ONE_PIECE)) { _longPrice = int.Parse(price); }
			else if(itemKind.Equals(ItemDataRepositories.CAPTURE_BALL)) { _ballPrice = int.Parse(price); }
			else if(itemKind.Equals(ItemDataRepositories.SUPER_CAPTURE_BALL)) { _superBallPrice = int.Parse(price); }
			else if(itemKind.Equals(ItemDataRepositories.ANGEL_BALL)) { _angelBallCoin = int.Parse(price); }
		}

		public void UpdatePrice() {

		}

		public bool IsBoughtDeleteBanner() {
			return this._isBoughtDeleteBanner;
		}

		/// <summary>
		/// Any kind that no earlier branch matches, such as COIN, falls to the last branch and
		/// returns _angelBallCoin.
		/// </summary>
		public int GetItemPrice(string itemKind) {
			if(itemKind.Equals(ItemDataRepositories.LIFE_MAX)) { return _lifeMaxPrice; }
			else if(itemKind.Equals(ItemDataRepositories.STAR)) { return _starPrice; }
			else if(itemKind.Equals(ItemDataRepositories.ADD_TURN)) { return _turnCountPrice; }
			else if(itemKind.Equals(ItemDataRepositories.ADD_TIME)) { return _turnTimePrice; }
			else if(itemKind.Equals(ItemDataRepositories.INPACT_PIECE)) { return _inpactPeace; }
			else if(itemKind.Equals(ItemDataRepositories.DELETE_ONE_PIECE)) { return _longPrice; }
			else if(itemKind.Equals(ItemDataRepositories.CAPTURE_BALL)) { return _ballPrice; }
			else if(itemKind.Equals(ItemDataRepositories.SUPER_CAPTURE_BALL)) { return _superBallPrice; }
			else { return _angelBallCoin; }
		}

		/// <summary>
		/// Returns 0 for a kind that was never added or set.
		/// </summary>
		public int GetItemCount(string itemKind)
		{
			if (ItemDataDictionary.ContainsKey(itemKind))
			{
				return ItemDataDictionary[itemKind];
			}
			return 0;
		}

		public void AddItem(string itemKind, bool doNotify = true)
		{
			this.AddItems(itemKind, 1, doNotify);
		}

		/// <summary>
		/// LIFE_MAX is never stored: it goes to LifeRepositories and returns before saving. Other
		/// kinds are added to the existing count, for example coin 3 plus 2 gives 5, or are created
		/// with addCount. A negative addCount lowers the count with no floor, and the dictionary is
		/// saved on every call.
		/// </summary>
		public void AddItems(string itemKind, int addCount, bool doNotify = true)
		{
			if (itemKind.Equals(DELETE_BANNER)) {
				this._isBoughtDeleteBanner = true;
			}

			if (itemKind.Equals(LIFE_MAX))
			{
				// ライフを回復.
				Singleton<LifeRepositories>.Instance.NotifyAddLife(addCount);
				return;
			}

			if (ItemDataDictionary.ContainsKey(itemKind))
			{
				int count = ItemDataDictionary[itemKind];
				count += addCount;
				ItemDataDictionary[itemKind] = count;
			}
			else
			{
				ItemDataDictionary.Add(itemKind, addCount);
			}
			this.SaveItemData();
		}

		/// <summary>
		/// Overwrites the count as given and does not notify LifeRepositories, even for LIFE_MAX.
		/// </summary>
		public void SetItemCount(string itemKind, int count)
		{
			if (ItemDataDictionary.ContainsKey(itemKind))
			{
				ItemDataDictionary[itemKind] = count;
			}
			else
			{
				ItemDataDictionary.Add(itemKind, count);
			}
			this.SaveItemData();
		}

		/// <summary>
		/// Does nothing for a kind that is not in the dictionary. A count of 0 stays at 0.
		/// </summary>
		public void ConsumeItem(string itemKind)
		{
			if (ItemDataDictionary.ContainsKey(itemKind))
			{
				int count = ItemDataDictionary[itemKind];
				count--;
				if (count < 0)
				{
					count = 0;
				}
				ItemDataDictionary[itemKind] = count;
				
				if (itemKind.Equals(LIFE_MAX))
				{
					// ライフを消費.
					Singleton<LifeRepositories>.Instance.ConsumeLifeCount();
				}
				this.SaveItemData();
			}
		}

		/// <summary>
		/// consumeCount is first capped at the held count, so LifeRepositories is told how many
		/// were actually removed. For example, with 3 held and 5 requested, 3 are removed, the
		/// count becomes 0 and 3 lives are consumed.
		/// </summary>
		public void ConsumeItems(string itemKind, int consumeCount)
		{
			if (ItemDataDictionary.ContainsKey(itemKind))
			{
				int count = ItemDataDictionary[itemKind];

				if (count < consumeCount) {
					consumeCount = count;
				}

				count -= consumeCount;
				if (count < 0)
				{
					count = 0;
				}
				ItemDataDictionary[itemKind] = count;
				if (itemKind.Equals(LIFE_MAX))
				{
					// ライフを消費.
					Singleton<LifeRepositories>.Instance.ConsumeLifeCounts(consumeCount);
				}
				this.SaveItemData();
			}
		}


		/// <summary>
		/// 永続化データからアイテム情報をロード
		/// </summary>
		/// <returns></returns>
		private Dictionary<string, int> LoadItemData()
		{
			// Returns null when nothing is saved so that init can create the dictionary; a saved
			// string that is not valid JSON throws in JsonMapper.
			string json = PlayerPrefs.GetString("__ItemRepositories__ItemDataDictionary__", string.Empty);
			if (json == null || json.Length <= 0)
			{
				return null;
			}

			Dictionary<string, int> loadData = JsonMapper.ToObject<Dictionary<string, int>>(json);
			return loadData;
		}

		/// <summary>
		/// アイテム情報を永続化
		/// </summary>
		public void SaveItemData()
		{
			// Serializes the whole dictionary under the same key LoadItemData reads.
			string json = JsonMapper.ToJson(ItemDataDictionary);
			PlayerPrefs.SetString("__ItemRepositories__ItemDataDictionary__", json);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// テスト用のアイテム
		/// </summary>
		public string GetItemData()
		{
			string json = JsonMapper.ToJson(ItemDataDictionary);
			return json;
		}
    }
















    /// <summary>
    /// Level master row. SetData expects every field as a numeric JSON string and throws on a
    /// missing key, a non-string value or non-numeric text.
    /// </summary>
    public class PlayerLevelData
    {
        public int   id; //  1,
        public int   level; //  1,
        public int   exp; //  0,
        public int   matsu; //  0,
        public int   rankBonus; // 5

        public PlayerLevelData() { }

        public void SetData(JsonData data)
        {
            this.id        = int.Parse((string)data["id"]);
            this.level     = int.Parse((string)data["level"]);
            this.exp       = int.Parse((string)data["exp"]);
            this.matsu     = int.Parse((string)data["matsu"]);
            this.rankBonus = int.Parse((string)data["rank_bonus"]);
        }
    }

    public class OsomatsuLevelData
    {
        public int id;
        public int level;
        public int matsu;

        public OsomatsuLevelData() { }

        public void SetData(JsonData data)
        {
            this.id        = int.Parse((string)data["id"]);
            this.level     = int.Parse((string)data["level"]);
            this.matsu     = int.Parse((string)data["matsu"]);
        }
    }

	/// <summary>
	/// Plain singleton holding the player level and OsomatsuLevelData master lists.
	/// </summary>
	public class LevelRepositories : Singleton<LevelRepositories>
    {
        private List<PlayerLevelData> _playerLevels;
        private List<OsomatsuLevelData> _osomatsuLevels;

		public LevelRepositories()
		{
			_playerLevels = new List<PlayerLevelData>();
			_osomatsuLevels = new List<OsomatsuLevelData>();
		}

		/// <summary>
		/// Updates rows by id, as the item master does. New rows go in at index level - 1 when that
		/// index is inside the list and are appended otherwise. For example, with levels [1,2,4] a
		/// new level 3 is inserted at index 2, giving [1,2,3,4]. GetPlayerExpInfo relies on this
		/// ascending order. A level of 0 or less gives a negative index and throws.
		/// </summary>
		public void SetRankMasterWithJsonData(JsonData data) {
			int len = data.Count;
			for(int i = 0;i < len;i++) {
				bool isFind = false;

				int len2 = _playerLevels.Count;
				for(int j = 0; j < len2; j++) {
					if(int.Parse((string)data[i]["id"]) == _playerLevels[j].id) {
						_playerLevels[j].SetData(data[i]);
						isFind = true;
						break;
					}
				}

				if(isFind == false) {
					PlayerLevelData newData = new PlayerLevelData();
					newData.SetData(data[i]);
					// 必ずランクID順になるように.
					if (_playerLevels.Count < newData.level) {
						_playerLevels.Add(newData);
					} else {
						_playerLevels.Insert(newData.level - 1, newData);
					}
				}
			}
		}

		public void SetOsomatsuLevelMasterWithJsonData(JsonData data) {
			int len = data.Count;
			for(int i = 0;i < len;i++) {
				bool isFind = false;

				int len2 = _osomatsuLevels.Count;
				for(int j = 0; j < len2; j++) {
					if(int.Parse((string)data[i]["id"]) == _osomatsuLevels[j].id) {
						_osomatsuLevels[j].SetData(data[i]);
						isFind = true;
						break;
					}
				}

				if(isFind == false) {
					OsomatsuLevelData newData = new OsomatsuLevelData();
					newData.SetData(data[i]);
					_osomatsuLevels.Add(newData);
				}
			}
		}

		public List<PlayerLevelData> GetPlayerLevels()
		{
			return(_playerLevels);
		}

		/// <summary>
		/// Finds the row band where row i's exp &lt;= data.exp &lt; row i+1's exp. With rows at exp
		/// 0, 100 and 250 and a player at 130: level 2, nextDiff 150, currentStepExp 30, nextExp
		/// 120, diffRatio 0.2. If no band matches before the last row, the last row's level is
		/// returned with diffRatio 1 and currentStepExp set to that row's exp. An empty list, or
		/// exp below the first row with only... all values stay 0 when the list is empty.
		/// </summary>
		public Dictionary<string, float> GetPlayerExpInfo(PlayerInfo data)
		{
			Dictionary<string, float> ret = new Dictionary<string, float>();

			int num = _playerLevels.Count;

			float level = 0f;
			int nextDiff = 0;
			float nextExp = 0f;

			float currentStepExp = 0f;
			float diffRatio = 0f;

			for(int i = 0; i < num; i++) {

				if(num <= i + 1) {
					level = _playerLevels[num - 1].level;
					nextDiff = 0;
					currentStepExp = _playerLevels[i].exp;
					nextExp = 0f;
					diffRatio = 1f;
					break;
				}

				if(_playerLevels[i].exp <= data.exp && data.exp < _playerLevels[i + 1].exp) {
					level = _playerLevels[i].level;
					nextDiff = _playerLevels[i+1].exp - _playerLevels[i].exp;
					currentStepExp = data.exp - _playerLevels[i].exp;
					nextExp = nextDiff - currentStepExp;
					diffRatio = currentStepExp / nextDiff;
					break;
				}
			}

			ret.Add("level", level);
			ret.Add("nextDiff", (float)nextDiff);
			ret.Add("currentStepExp", currentStepExp);
			ret.Add("nextExp", nextExp);
			ret.Add("diffRatio", diffRatio);

			return(ret);
		}


		public List<OsomatsuLevelData> GetOsomatsuLevels()
		{
			return(_osomatsuLevels);
		}
    }
}
