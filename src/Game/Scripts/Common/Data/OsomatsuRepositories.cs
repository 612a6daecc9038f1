/*
 * Keeps the game's character master data, ticket-character master data and per-character player
 * progress in one scene-wide singleton. The two Set...WithJsonData methods upsert master records
 * from parsed LitJson arrays, matching on character_id, and also record every id they see for
 * Exits. SetupOsomatsuInfo, or its coroutine form, then builds the progress list from those master
 * records and PlayerPrefs, so it must run after the master data is set. Save writes one progress
 * entry back to PlayerPrefs as JSON under its prefKey. Most getters hide records for which
 * AppDirector.checkVersion does not return 0, and progress getters also hide entries without
 * masterData.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using LitJson;

namespace Game.Scripts.Common.Data
{
    //おそ松さんマスタデータを一元化して管理するクラス
    public class OsomatsuRepositories : SingletonMonoBehaviour<OsomatsuRepositories>
    {
        /// <summary>
        /// PlayerPrefs flag that picks the setup branch: 0 (or absent) means default progress has
        /// never been written, so setup creates it and then sets the flag to 1.
        /// </summary>
        private const string AlreadyCreatedKey = "__OsomatsuRepositories__osomatsu_info_created";

        /// <summary>
        /// Master records from SetOsomatsuMasterWithJsonData, kept sorted by the rarity digit of
        /// the id and then by id after each call.
        /// </summary>
        private List<OsomatsuData> _osomatsuMstData = new List<OsomatsuData>();
        /// <summary>
        /// Ticket-character master records; they are upserted by id but never sorted.
        /// </summary>
        private List<TicketCharacterMstData> _ticketCharacterMstData = new List<TicketCharacterMstData>();
        /// <summary>
        /// Player progress entries, one per master id ending in 0; Save finds entries by prefKey.
        /// </summary>
        private List<OsomatsuInfo> _osomatsuInfoData = new List<OsomatsuInfo>();
		/// <summary>
		/// Every id passed to either master setter, appended on each call, so the same id can
		/// appear more than once; Exits only needs one match.
		/// </summary>
		private List<int> _characterIds = new List<int>();
		
		/// <summary>
		/// Looks the id up in the singleton's id list, so it answers true for ids from either
		/// master feed, with no version check.
		/// </summary>
		public static bool Exits (int characterId)
		{
			return (SingletonMonoBehaviour<OsomatsuRepositories>.Instance._characterIds.IndexOf(characterId) != -1);
		}

        //レスポンスからマスタデータを作る
        public void SetOsomatsuMasterWithJsonData(JsonData data)
        {
            int dataCount = data.Count;
            for (int i = 0; i < dataCount; i++)
            {
                // character_id arrives as a JSON string and is cast to string before parsing, so a
                // numeric JSON value fails the cast, and a non-numeric string makes int.Parse
                // throw.
                string characterIdStr = (string)data[i]["character_id"];
                int characterId = int.Parse(characterIdStr);
                _characterIds.Add(characterId);

                // Upsert: an existing record with the same id is refreshed in place through
                // SetData; otherwise a new record is appended, so repeating a feed does not create
                // duplicates.
                bool isOsomatsuMasterUpdated = false;
                int dataOsomatsuMstCount = _osomatsuMstData.Count;
                for (int j = 0; j < dataOsomatsuMstCount; j++)
                {
                    if (characterId == _osomatsuMstData[j].characterId)
                    {
                        _osomatsuMstData[j].SetData(data[i]);
                        isOsomatsuMasterUpdated = true;
                        break;
                    }
                }
                if (isOsomatsuMasterUpdated == false)
                {
                    OsomatsuData oMstData = new OsomatsuData();
                    oMstData.SetData(data[i]);
                    _osomatsuMstData.Add(oMstData);
                }
            }

            // matsu数をセットしておく
            List<OsomatsuType> types = OsomatsuRepositories.GetTypes();
            // For each of the six types, counts the version-available records with step 0, and
            // _matsuNumber keeps the largest count found.
            var typeCount = types.Count;
            for (int j = 0; j < typeCount; j++)
            {
                List<OsomatsuData> oMstDataList = GetOsomatsuDataListByType((int)types[j]);
                int n = 0;

                int typeDataCount = oMstDataList.Count;
                for (int k = 0; k < typeDataCount; k++)
                {
                    if (oMstDataList[k].step != 0) continue;
                    n = n + 1;
                }
                // The count is only ever raised, never reset, so a later smaller feed leaves the
                // earlier maximum in place.
                if (n > _matsuNumber)
                {
                    _matsuNumber = n;
                }
            }

            // Orders by a rarity digit taken from the id, then by id. For example, 1320 gives
            // (1320/100)%10 = 3 and 12345 gives (12345/1000)%10 = 2, so 12345 sorts before 1320.
            _osomatsuMstData.Sort((a, b) =>
                {
                    int rarityA = 0;
                    int rarityB = 0;
                    // Ids of five or more digits take their thousands digit, and shorter ids take
                    // their hundreds digit.
                    if (a.characterId >= 10000)
                    {
                        rarityA = (a.characterId / 1000) % 10;
                    }
                    else
                    {
                        rarityA = (a.characterId / 100) % 10;
                    }
                    if (b.characterId >= 10000)
                    {
                        rarityB = (b.characterId / 1000) % 10;
                    }
                    else
                    {
                        rarityB = (b.characterId / 100) % 10;
                    }
                    if (rarityA != rarityB)
                    {
                        return rarityA - rarityB;
                    }
                    else
                    {
                        // Within the same rarity digit, ids sort in ascending order.
                        return a.characterId - b.characterId;
                    }
                }
            );
        }

        //チケット用キャラのマスターをセットする
        public void SetTicketCharacterMasterWithJsonData(JsonData data)
        {
            // Same string-id parse and upsert as the master setter, but with no count and no sort
            // afterwards.
            int dataCount = data.Count;
            for (int i = 0; i < dataCount; i++)
            {
                string characterIdStr = (string)data[i]["character_id"];
                int characterId = int.Parse(characterIdStr);
                _characterIds.Add(characterId);

                bool isMstUpdated = false;
                int dataMstCount = _ticketCharacterMstData.Count;
                for (int j = 0; j < dataMstCount; j++)
                {
                    if (characterId == _ticketCharacterMstData[j].characterId)
                    {
                        _ticketCharacterMstData[j].SetData(data[i]);
                        isMstUpdated = true;
                        break;
                    }
                }
                if (isMstUpdated == false)
                {
                    TicketCharacterMstData newTMstData = new TicketCharacterMstData();
                    newTMstData.SetData(data[i]);
                    _ticketCharacterMstData.Add(newTMstData);
                }
            }
        }

        //取得可能なマスターデータのリストを返す
        public List<OsomatsuData> GetOshimtsuData()
        {
            List<OsomatsuData> rtn = new List<OsomatsuData>();
            int dataCount = _osomatsuMstData.Count;
            for (int i = 0; i < dataCount; i++)
            {
                // Only records for which AppDirector.checkVersion returns 0 are returned.
                if (AppDirector.checkVersion(_osomatsuMstData[i].version) != 0)
                {
                    continue;
                }
                rtn.Add(_osomatsuMstData[i]);
            }
            return rtn;
        }

        /// <summary>
        /// charaIDからおそ松データを取得する
        /// </summary>
        /// <returns>The osomatsu data at identifier.</returns>
        /// <param name="charaId">Chara identifier.</param>
        public OsomatsuData GetOsomatsuDataAtId(int charaId)
        {
            // Returns the first version-available record with this id, or null if none matches or
            // the only match is filtered out.
            OsomatsuData rtn = null;
            for (int i = 0; i < _osomatsuMstData.Count; i++)
            {
                if (AppDirector.checkVersion(_osomatsuMstData[i].version) != 0)
                {
                    continue;
                }
                if (charaId == _osomatsuMstData[i].characterId)
                {
                    rtn = _osomatsuMstData[i];
                    break;
                }
            }
            return rtn;
        }

        /// <summary>
        /// charaIDからチケットキャラデータを取得する
        /// </summary>
        /// <returns>The osomatsu data at identifier.</returns>
        /// <param name="charaId">Chara identifier.</param>
        public TicketCharacterMstData GetTicketCharacterMstDataAtId(int charaId)
        {
            TicketCharacterMstData rtn = null;
            // Unlike the master lookups, this search applies no version filter; it returns null
            // when nothing matches.
            for (int i = 0; i < _ticketCharacterMstData.Count; i++)
            {
                if (charaId == _ticketCharacterMstData[i].characterId)
                {
                    rtn = _ticketCharacterMstData[i];
                    break;
                }
            }
            return rtn;
        }

        /// <summary>
        /// マスターデータを検索する
        /// </summary>
        /// <returns>The osomatsu data by type.</returns>
        /// <param name="type">おそ松 or カラ松　or チョロ松 or 一松 or 十四松 or トド松</param>
        /// <param name="rarity">1=ノーマル、2=レア、3=激レア、４=超激レア</param>
        /// <param name="no">		0,1,2のどれか</param>
        /// <param name="step">	0=初期（ただし超激レアを除く
        ///							1以上=進化後
        ///								1-step		2-step		3-step
        ///								　超激レア		ノーマル	ノーマル
        ///								　ノーマル		レア		レア
        ///								　レア		激レア		激レア
        ///								　激レア						超激レア</param>
        public OsomatsuData GetOsomatsuDataByType(int type, int rarity, int no, int step = 0)
        {
            // All four fields must match, and step defaults to 0. The first hit in sorted order is
            // returned, or null if there is none.
            OsomatsuData rtn = null;
            for (int i = 0; i < _osomatsuMstData.Count; i++)
            {
                if (AppDirector.checkVersion(_osomatsuMstData[i].version) != 0)
                {
                    continue;
                }
                if ((type == _osomatsuMstData[i].type)
                    && (rarity == _osomatsuMstData[i].rarity)
                    && (no == _osomatsuMstData[i].no)
                    && (step == _osomatsuMstData[i].step))
                {
                    rtn = _osomatsuMstData[i];
                    break;
                }
            }
            return rtn;
        }

        /// <summary>
        /// typeで検索し、当てはまるマスターデータのリストを返す
        /// </summary>
        /// <returns>The osomatsu data list by type.</returns>
        /// <param name="type">Type.</param>
        public List<OsomatsuData> GetOsomatsuDataListByType(int type)
        {
            // Returns a new list, possibly empty, of every version-available record of the type,
            // in the stored sort order.
            List<OsomatsuData> rtn = new List<OsomatsuData>();
            for (int i = 0; i < _osomatsuMstData.Count; i++)
            {
                if (AppDirector.checkVersion(_osomatsuMstData[i].version) != 0)
                {
                    continue;
                }
                if (type == _osomatsuMstData[i].type)
                {
                    rtn.Add(_osomatsuMstData[i]);
                }
            }
            return rtn;
        }


        //おそ松の軌跡（ユーザーデータ）をセットアップする

        //オソマツノキセキ 設定するだけの簡単なお仕事デス！
        public void SetupOsomatsuInfo()
        {
            // The first run creates defaults for every eligible master id. Later runs load saved
            // JSON, or create a default for any id with no saved string.
            if (PlayerPrefs.GetInt(OsomatsuRepositories.AlreadyCreatedKey, 0) == 0)
            {
                //create
                var defaultEnableCharaIds = new int[] {1100, 2100, 3100, 4100, 5100, 6100};
				var len = _osomatsuMstData.Count;
				for (var i = 0; i < len; i++)
                {
                    var oId = _osomatsuMstData [i].characterId;
                    // Only master ids ending in 0 get a progress entry; all others are skipped in
                    // both branches.
                    if (oId % 10 != 0)
                    {
                        continue;
                    }
                    OsomatsuInfo newData = OsomatsuInfo.GetDefault(oId);
                    // Only the six listed ids start enabled; every other new entry is created
                    // disabled.
                    newData.enabled = !(Array.IndexOf(defaultEnableCharaIds, oId) == -1);
                    _osomatsuInfoData.Add(newData);
                    // Save is called after Add, so its prefKey search finds and replaces the same
                    // entry and then writes it to PlayerPrefs.
                    Save(newData);
                }
                // The flag is set only after the loop finishes, so a run cut off partway through
                // takes the create branch again next time.
                PlayerPrefs.SetInt(OsomatsuRepositories.AlreadyCreatedKey, 1);
                PlayerPrefs.Save();
            }
            else
            {
				var len = _osomatsuMstData.Count;
				for (var i = 0; i < len; i++)
                {
                    var oId = _osomatsuMstData[i].characterId;
                    if (oId % 10 != 0)
                    {
                        continue;
                    }
                    // An absent or empty saved string is treated the same way: a default entry is
                    // created, but it is kept only if it resolves master data.
                    string dataJson = PlayerPrefs.GetString(OsomatsuInfo.GetKey(oId), null);
                    if (dataJson == null || dataJson == string.Empty)
                    {
                        OsomatsuInfo newData = OsomatsuInfo.GetDefault(oId);
                        // マスタデータが存在するものだけ読み込む
                        if (newData.masterData != null) {
                            _osomatsuInfoData.Add(newData);
                            Save(newData);
                        }
                    }
                    else
                    {
                        // An id already in the list is skipped, so calling setup again does not
                        // add a second copy of it.
                        if (GetOsomatsuInfoAtId(oId) != null)
                        {
							continue;
						}
						// The saved JSON is deserialized and added as it is, without being saved
						// again.
						OsomatsuInfo newData = JsonMapper.ToObject<OsomatsuInfo>(dataJson);
						_osomatsuInfoData.Add(newData);
					}
				}
			}
			// The comparer reads masterData.characterId on both sides, so every entry in the list
			// must have non-null masterData when this runs. Rarity is taken from the master id
			// using the same digit rule as the master sort.
			_osomatsuInfoData.Sort((a, b) =>
                {
                    int rarityA = 0;
                    int rarityB = 0;
                    if (a.masterData.characterId >= 10000)
                    {
                        rarityA = (a.masterData.characterId / 1000) % 10;
                    }
                    else
                    {
                        rarityA = (a.masterData.characterId / 100) % 10;
                    }
                    if (b.masterData.characterId >= 10000)
                    {
                        rarityB = (b.masterData.characterId / 1000) % 10;
                    }
                    else
                    {
                        rarityB = (b.masterData.characterId / 100) % 10;
                    }
                    if (rarityA != rarityB)
                    {
                        return rarityA - rarityB;
                    }
                    else
                    {
                        // Ties are broken by the entry's own characterId, not by the master id.
                        return a.characterId - b.characterId;
                    }
                }
            );
        }

        /// <summary>
        /// おそ松の軌跡をセットアップする(コルーチン
        /// </summary>
        public void SetupOsomatsuInfo(Action callback)
        {
            // Starts the per-frame form of setup on this MonoBehaviour; the callback runs after
            // the list has been sorted.
            StartCoroutine(this.SetupOsomatsuInfoCoroutine(callback));
        }

        public IEnumerator SetupOsomatsuInfoCoroutine(Action callback)
        {
			int len;
			int oId;
			OsomatsuInfo newData;
            if (PlayerPrefs.GetInt(OsomatsuRepositories.AlreadyCreatedKey, 0) == 0)
            {
                //create
                int[] defaultEnableCharaIds = new int[] {1100, 2100, 3100, 4100, 5100, 6100};
                len = _osomatsuMstData.Count;
                for (int i = 0; i < len; i++)
                {
                    // Yields once per master record, including records that are then skipped, so
                    // the loop takes one frame for each record.
                    yield return new WaitForEndOfFrame();
                    oId = _osomatsuMstData[i].characterId;
                    if (oId % 10 != 0)
                    {
                        continue;
                    }
                    newData = OsomatsuInfo.GetDefault(oId);
                    newData.enabled = !(Array.IndexOf(defaultEnableCharaIds, oId) == -1);
                    _osomatsuInfoData.Add(newData);
                    Save(newData);
                }
                PlayerPrefs.SetInt(OsomatsuRepositories.AlreadyCreatedKey, 1);
                PlayerPrefs.Save();
            }
            else
            {
                len = _osomatsuMstData.Count;
                for (int i = 0; i < len; i++)
                {
                    // Same per-frame pacing as the create branch; the load logic matches the
                    // synchronous version.
                    yield return new WaitForEndOfFrame();
                    oId = _osomatsuMstData[i].characterId;
                    if (oId % 10 != 0)
                    {
                        continue;
                    }
                    string dataJson = PlayerPrefs.GetString(OsomatsuInfo.GetKey(oId), null);
                    if (dataJson == null || dataJson == string.Empty)
                    {
                        newData = OsomatsuInfo.GetDefault(oId);
                        // マスタデータが存在するものだけ読み込む
                        if (newData.masterData != null) {
                            _osomatsuInfoData.Add(newData);
                            Save(newData);
                        }

                    }
                    else
                    {
                        if (GetOsomatsuInfoAtId(oId) != null)
                        {
                            continue;
                        }
                        newData = JsonMapper.ToObject<OsomatsuInfo>(dataJson);
                        _osomatsuInfoData.Add(newData);
                    }
                }
            }
            _osomatsuInfoData.Sort((a, b) =>
                {
                    int rarityA = 0;
                    int rarityB = 0;
                    if (a.masterData.characterId >= 10000)
                    {
                        rarityA = (a.masterData.characterId / 1000) % 10;
                    }
                    else
                    {
                        rarityA = (a.masterData.characterId / 100) % 10;
                    }
                    if (b.masterData.characterId >= 10000)
                    {
                        rarityB = (b.masterData.characterId / 1000) % 10;
                    }
                    else
                    {
                        rarityB = (b.masterData.characterId / 100) % 10;
                    }
                    if (rarityA != rarityB)
                    {
                        return rarityA - rarityB;
                    }
                    else
                    {
                        return a.characterId - b.characterId;
                    }
                }
            );
            // Runs only after the sort, and throws if callback is null.
            callback();
        }

        public void Save(OsomatsuInfo data)
        {
            // Replaces the in-memory entry that has the same prefKey; if there is none, nothing is
            // added, so a new entry must be added to the list before it is saved.
            int infoCount = _osomatsuInfoData.Count;
            for (int i = 0; i < infoCount; i++)
            {
                if (data.prefKey == _osomatsuInfoData[i].prefKey)
                {
                    _osomatsuInfoData[i] = data;
                    break;
                }
            }
            // Persists the passed object under its prefKey and flushes PlayerPrefs to storage
            // immediately.
            string json = JsonMapper.ToJson(data);
            PlayerPrefs.SetString(data.prefKey, json);
            PlayerPrefs.Save();
        }

        //取得可能な軌跡リストを返す
        public List<OsomatsuInfo> GetOshomtsuInfo()
        {
            List<OsomatsuInfo> rtn = new List<OsomatsuInfo>();
            int infoCount = _osomatsuInfoData.Count;
            for (int i = 0; i < infoCount; i++)
            {
                // Entries without master data, or whose master version fails the check, are left
                // out of the returned list.
                if (_osomatsuInfoData[i].masterData == null) {
                    continue;
                }
                if (AppDirector.checkVersion(_osomatsuInfoData[i].masterData.version) != 0)
                {
                    continue;
                }
                rtn.Add(_osomatsuInfoData[i]);
            }
            return rtn;
        }

        /// <summary>
        /// 自分の使用おそ松をリストから返す
        /// </summary>
        /// <returns>The my oshimatsu.</returns>
        public OsomatsuInfo GetMyOshimatsu()
        {
            // Resolves the player's current characterId through the player repository; the result
            // is null if that id has no visible progress entry.
            PlayerInfo playerInfo = Singleton<PlayerRepositories>.Instance.GetMyPlayerInfo();
            OsomatsuInfo info = GetOsomatsuInfoAtId(playerInfo.characterId);
            return info;
        }

        /// <summary>
        /// おそ松キャラIDから、軌跡データを返す
        /// </summary>
        /// <returns>The osomatsu info at identifier.</returns>
        /// <param name="charaId">Chara identifier.</param>
        public OsomatsuInfo GetOsomatsuInfoAtId(int charaId)
        {
            // Converts the id into the prefKey format used by OsomatsuInfo and searches by that
            // key.
            return GetOsomatsuInfoAtKey(OsomatsuInfo.GetKey(charaId));
        }

        /// <summary>
        /// おそ松キャラのキーから、軌跡データを返す
        /// </summary>
        /// <returns>The osomatsu info at key.</returns>
        /// <param name="key">Key.</param>
        public OsomatsuInfo GetOsomatsuInfoAtKey(string key)
        {
            // Applies the same masterData null check and version filter as the list getters before
            // comparing keys.
            OsomatsuInfo rtn = null;
            for (int i = 0; i < _osomatsuInfoData.Count; i++)
            {
                if (_osomatsuInfoData[i].masterData == null) {
                    continue;
                }
                if (AppDirector.checkVersion(_osomatsuInfoData[i].masterData.version) != 0)
                {
                    continue;
                }
                if (key == _osomatsuInfoData[i].prefKey)
                {
                    rtn = _osomatsuInfoData[i];
                    break;
                }
            }
            return rtn;
        }

        /// <summary>
        /// データを検索する
        /// </summary>
        /// <returns>The osomatsu data by type.</returns>
        /// <param name="type">おそ松 or カラ松　or チョロ松 or 一松 or 十四松 or トド松</param>
        /// <param name="rarity">1=ノーマル、2=レア、3=激レア、４=超激レア</param>
        /// <param name="no">		0,1,2のどれか</param>
        /// <param name="step">	0=初期（ただし超激レアを除く
        ///							1以上=進化後
        ///								1-step		2-step		3-step
        ///								　超激レア		ノーマル	ノーマル
        ///								　ノーマル		レア		レア
        ///								　レア		激レア		激レア
        ///								　激レア						超激レア</param>
        public OsomatsuInfo GetOsomatsuInfoByType(int type, int rarity, int no, int step = 0)
        {
            // Matches on the four master fields, like GetOsomatsuDataByType, but returns the
            // progress entry instead of the master record.
            OsomatsuInfo rtn = null;
            for (int i = 0; i < _osomatsuInfoData.Count; i++) {
                if (_osomatsuInfoData[i].masterData == null) {
                    continue;
                }
                if (AppDirector.checkVersion(_osomatsuInfoData[i].masterData.version) != 0) {
                    continue;
                }
                if ((type == _osomatsuInfoData[i].masterData.type) && (rarity == _osomatsuInfoData[i].masterData.rarity) && (no == _osomatsuInfoData[i].masterData.no) && (step == _osomatsuInfoData[i].masterData.step)) {
                    rtn = _osomatsuInfoData[i];
                    break;
                }
            }
            return rtn;
        }

        public List<OsomatsuInfo> GetOsomatsuInfoListByType(int type)
        {
            List<OsomatsuInfo> rtn = new List<OsomatsuInfo>();
            for (int i = 0; i < _osomatsuInfoData.Count; i++)
            {
                if (_osomatsuInfoData[i].masterData == null) {
                    continue;
                }
                if (AppDirector.checkVersion(_osomatsuInfoData[i].masterData.version) != 0)
                {
                    continue;
                }
                if (type == _osomatsuInfoData[i].masterData.type)
                {
                    rtn.Add(_osomatsuInfoData[i]);
                }
            }
            return rtn;
        }

        public List<OsomatsuInfo> GetOsomatsuInfoListByTypeAndLevel(int type)
        {
        List<OsomatsuInfo> rtn = new List<OsomatsuInfo>();
        for (int i = 0; i < _osomatsuInfoData.Count; i++) {
            // Filters and matches on the ticket master's type, while the version check still reads
            // masterData.version.
            if (_osomatsuInfoData[i].ticketCharacterMasterData == null) {
                continue;
            }
            if (AppDirector.checkVersion(_osomatsuInfoData[i].masterData.version) != 0) {
            continue;
            }
            if (type == _osomatsuInfoData[i].ticketCharacterMasterData.type) {
                rtn.Add(_osomatsuInfoData[i]);
            }
        }
        return rtn;
        }

        //オソマツノキセキをjsonにして返す
        public string CreateOsomatsuInfoJson()
        {
            // Serializes the whole list, including entries that the getters hide.
            string json = JsonMapper.ToJson(_osomatsuInfoData);
            return json;
        }

        public void RestoreOsomatsuInfoWithJsonData(JsonData data)
        {
            // Null input and non-array input are ignored.
            if (data == null) return;
            if (!data.IsArray) return;

            int dataCount = data.Count;
            for (int i = 0; i < dataCount; i++)
            {
                JsonData inner = data[i];
                string dataJson = JsonMapper.ToJson(inner);
                // Writes each element's JSON to PlayerPrefs under its own prefKey without calling
                // PlayerPrefs.Save and without changing the in-memory list. A later setup reads
                // these strings only if the created flag is already set and the id is not already
                // loaded.
                PlayerPrefs.SetString((string)inner["prefKey"], dataJson);
            }
        }

        public bool IsCompleteTicketChara()
        {
            // Returns true only if all six ids resolve to a visible progress entry and every one
            // of them is enabled; a missing or hidden entry counts as incomplete.
            int[] ids =
            {
                1320, 2320, 3320, 4320, 5320, 6320
            };
			var len = ids.Length;
			for (var i = 0; i < len; i++)
            {
                OsomatsuInfo info = GetOsomatsuInfoAtId(ids[i]);
                if (info == null)
                {
                    return false;
                }
                if (!info.enabled)
                {
                    return false;
                }
            }
            return true;
        }

        //以下、OsomatsuMasterData用のstaticメソッド

        //おそ松のタイプ一覧
        public static List<OsomatsuType> GetTypes()
        {
            // Returns a new list on each call with the six types in a fixed order; the matsu count
            // iterates over it.
            List<OsomatsuType> rtn = new List<OsomatsuType>();
            rtn.Add(OsomatsuType.OSOMATSU);
            rtn.Add(OsomatsuType.KARAMATSU);
            rtn.Add(OsomatsuType.CHOROMATSU);
            rtn.Add(OsomatsuType.ICHIMATSU);
            rtn.Add(OsomatsuType.JUSHIMATSU);
            rtn.Add(OsomatsuType.TODOMATSU);
            return rtn;
        }


        //おそ松のレアリティ一覧
        public static List<OsomatsuRarity> GetRarity()
        {
            List<OsomatsuRarity> rtn = new List<OsomatsuRarity>();
            rtn.Add(OsomatsuRarity.NORMAL);
            rtn.Add(OsomatsuRarity.RARE);
            rtn.Add(OsomatsuRarity.GEKI_RARE);
            rtn.Add(OsomatsuRarity.CHOU_GEKI_RARE);
            return rtn;
        }

        // おそ松の量（現在の作り方考慮済み）
        private int _matsuNumber;
        /// <summary>
        /// The largest number of step-0 records found for any single type across all master loads.
        /// </summary>
        public int matsuNumber { get { return _matsuNumber; } }

        /// <summary>
        /// Returns a new fixed four-element list on each call.
        /// </summary>
        public static List<int> GetNoCount()
        {
            List<int> noCount = new List<int>();
            noCount.Add(1);
            noCount.Add(2);
            noCount.Add(1);
            noCount.Add(1);
            return noCount;
        }

        public static string GetMatsuName(int type)
        {
            String characterName = String.Empty;
            // Types 1 to 6 map to display names, and any other value returns an empty string.
            if (type == 1)
            {
                characterName = "おそ松";
            }
            else if (type == 2)
            {
                characterName = "カラ松";
            }
            else if (type == 3)
            {
                characterName = "チョロ松";
            }
            else if (type == 4)
            {
                characterName = "一松";
            }
            else if (type == 5)
            {
                characterName = "十四松";
            }
            else if (type == 6)
            {
                characterName = "トド松";
            }
            return characterName;
        }
    }
}
