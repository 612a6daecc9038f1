/*
 * Keeps the local player's profile, three friend lists and a few counters stored on the device.
 * Player and friend data arrive as LitJson JsonData and are parsed into PlayerInfo and FriendInfo
 * objects. The PlayerRepositories singleton holds one PlayerInfo and three FriendInfo lists, and
 * hands them out as live references rather than copies. Exp, ticket counts and receipt strings are
 * kept in PlayerPrefs instead, and each setter saves at once. _playerInfo stays null until
 * SetMyPlayerInfoWithJsonData first runs, so every member that dereferences it depends on that
 * call happening first.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using LitJson;

namespace Game.Scripts.Common.Data
{
    /// <summary>
    /// The local player's profile. Its fields are public, so JsonMapper writes them under these
    /// camelCase names, and SetData accepts the same names back.
    /// </summary>
    public class PlayerInfo
    {
        public string playerId;    //プレイヤーID
        public string nickname;    //ニックネーム
		public int continuityDate;    //自分の累積ログイン数
		public int characterId;        //使用おそ松データ
        public int level;        //Lv
        public int exp;        //経験値
        public int maxScore;        //最大得点
        public int matsu;        // 保持おそ松数
        public int matsuFree;        // 保持フリーおそ松数
        public int matsuStatus;        //ユーザーのおそ松ステータス

        /// <summary>
        /// exp, matsu, matsuFree and matsuStatus are not set here, so they stay at 0.
        /// </summary>
        public PlayerInfo()
        {
            // Placeholder values until SetData overwrites them with server data.
            playerId = "AAAAAAAAAAA";
            nickname = "test user";
			  continuityDate = 1;
			  characterId = 1100;
            level = 1;
            maxScore = 90;
        }

        /// <summary>
        /// A field changes only when one of its keys is present, so partial JSON leaves the other
        /// fields as they were. When several keys are present, the first one checked wins. For
        /// playerId the order is user_id, then userId, then playerId.
        /// </summary>
        public void SetData(JsonData data)
        {
            // Accepts both the server's snake_case keys and the camelCase keys written by
            // JsonMapper, so a saved player JSON can be fed back in.
            if (data.Keys.Contains("user_id"))
            {
                playerId = (string)data["user_id"];
            }
            else if (data.Keys.Contains("userId"))
            {
                playerId = (string)data["userId"];
            }
            else if (data.Keys.Contains("playerId"))
            {
                playerId = (string)data["playerId"];
            }
            if (data.Keys.Contains("nickname"))
            {
                nickname = (string)data["nickname"];
            }
            if (data.Keys.Contains("level"))
            {
                // The camelCase forms may be stored as numbers or strings; the snake_case forms
                // are parsed as strings, and a number in them throws.
                level = data["level"].IsString ? int.Parse((string)data["level"]) : (int)data["level"];
            }
            // character_id must be a string, for example "1100" gives 1100. If both character_id
            // and characterId are present, characterId is ignored.
            if (data.Keys.Contains("character_id"))
            {
				  characterId = int.Parse((string)data["character_id"]);
            }
            else if (data.Keys.Contains("characterId"))
            {
				  characterId = data["characterId"].IsString ? int.Parse((string)data["characterId"]) : (int)data["characterId"];
			}
			// The server's "score" maps to maxScore and takes precedence over a saved "maxScore".
			if (data.Keys.Contains("score"))
            {
                maxScore = int.Parse((string)data["score"]);
            }
            else if (data.Keys.Contains("maxScore"))
            {
                maxScore = data["maxScore"].IsString ? int.Parse((string)data["maxScore"]) : (int)data["maxScore"];
            }
            if (data.Keys.Contains("continuity_date"))
            {
                  continuityDate = int.Parse((string)data["continuity_date"]);
            }
            else if (data.Keys.Contains("continuityDate"))
            {
                  continuityDate = data["continuityDate"].IsString ? int.Parse((string)data["continuityDate"]) : (int)data["continuityDate"];
            }
            // matsu has a single key for both forms and accepts a string or a number.
            if (data.Keys.Contains("matsu"))
            {
                matsu = data["matsu"].IsString ? int.Parse((string)data["matsu"]) : (int)data["matsu"];
            }
            // The snake_case forms of matsu_free and matsu_status also accept numbers, unlike the
            // other snake_case keys above.
            if (data.Keys.Contains("matsu_free"))
            {
                matsuFree = data["matsu_free"].IsString ? int.Parse((string)data["matsu_free"]) : (int)data["matsu_free"];
            }
            else if (data.Keys.Contains("matsuFree"))
            {
                matsuFree = data["matsuFree"].IsString ? int.Parse((string)data["matsuFree"]) : (int)data["matsuFree"];
            }
            if (data.Keys.Contains("matsu_status"))
            {
                matsuStatus = data["matsu_status"].IsString ? int.Parse((string)data["matsu_status"]) : (int)data["matsu_status"];
            }
            else if (data.Keys.Contains("matsuStatus"))
            {
                matsuStatus = data["matsuStatus"].IsString ? int.Parse((string)data["matsuStatus"]) : (int)data["matsuStatus"];
            }

            // Exp is never read from JSON; it always comes from the local pref, 0 when unset.
            exp = PlayerPrefs.GetInt(PlayerRepositories.CurrentExpKey, 0);
        }

        /// <summary>
        /// Looked up on every read by the current characterId, so it follows changes to characterId
        /// without any caching.
        /// </summary>
        public OsomatsuInfo oshimatsuInfo
        {
            get { return SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuInfoAtId(this.characterId); }
        }

        /// <summary>
        /// Copies only identity, level, character and score. continuityDate, exp and matsu counts
        /// keep constructor defaults.
        /// </summary>
        public PlayerInfo clone()
        {
            var info = new PlayerInfo();
            info.playerId = this.playerId;
            info.nickname = this.nickname;
            info.level = this.level;
            info.characterId = this.characterId;
            info.maxScore = this.maxScore;
            return info;
        }
    }

    /// <summary>
    /// One entry in a friend list. The constructor sets nothing, so the fields are null or 0 until
    /// SetData runs.
    /// </summary>
    public class FriendInfo
    {
        public string playerId;
        public string nickname;
        public int level;
        public int characterId;

        public FriendInfo(){

        }

        public void SetData(JsonData data)
        {
            // All four keys are required and given as strings; a missing key or a number value
            // throws.
            playerId = (string)data["user_id"];
            nickname = (string)data["nickname"];
            // level and character_id arrive as strings, for example "12" gives 12.
            level = int.Parse((string)data["level"]);
            characterId = int.Parse((string)data["character_id"]);
        }
    }


    /// <summary>
    /// One instance holds the player profile, the friend lists and the PlayerPrefs-backed counters,
    /// and all callers share it.
    /// </summary>
    public class PlayerRepositories : Singleton<PlayerRepositories>
    {
        /// <summary>
        /// CurrentExpKey is public because PlayerInfo.SetData reads the exp pref through it. The
        /// other keys are used only inside this class.
        /// </summary>
        public const string CurrentExpKey = "__PlayerRepositories__CurrentExp__";
        private const string ItemTicketKey = "__PlayerRepositories__ChangeItemTicket__";
        private const string CharaTicketKey = "__PlayerRepositories__ChangeCharaTicket__";
        private const string _ReceiptKey = "__PlayerRepositories__Receipt__";
        private const string _ReceiptSendTimeKey = "__PlayerRepositories__ReceiptSendTime__";

        /// <summary>
        /// Stays null until the first SetMyPlayerInfoWithJsonData call with non-null data.
        /// </summary>
        private PlayerInfo _playerInfo;
        private List<FriendInfo> _friends;
        private List<FriendInfo> _approvalFriends;
        private List<FriendInfo> _petitionFriends;

        /// <summary>
        /// The lists start empty, so friendCount and the upsert methods work before any server data
        /// arrives.
        /// </summary>
        public PlayerRepositories(){
            _friends = new List<FriendInfo> ();
            _approvalFriends = new List<FriendInfo> ();
            _petitionFriends = new List<FriendInfo> ();
        }

        /// <summary>
        /// Null data is ignored. The first call creates the PlayerInfo, and later calls update that
        /// same instance, so references taken from GetMyPlayerInfo keep seeing the changes.
        /// </summary>
        public void SetMyPlayerInfoWithJsonData(JsonData data)
        {
            if (data == null) return;
            if (_playerInfo == null) {
                _playerInfo = new PlayerInfo ();
            }
            _playerInfo.SetData (data);
        }

        /// <summary>
        /// Needs _playerInfo to exist already, so SetMyPlayerInfoWithJsonData must run first. The
        /// matsu fields are left untouched.
        /// </summary>
        public void SetMyPlayerInfo(PlayerInfo data)
        {
            _playerInfo.playerId = data.playerId;
            _playerInfo.nickname = data.nickname;
            _playerInfo.continuityDate = data.continuityDate;
            _playerInfo.characterId = data.characterId;
            _playerInfo.level = data.level;
            // exp is copied only into memory. The next SetData call replaces it with the value
            // stored in the CurrentExpKey pref.
            _playerInfo.exp = data.exp;
            _playerInfo.maxScore = data.maxScore;
        }

        /// <summary>
        /// If nothing has been set yet, useClone true throws on the null _playerInfo, while false
        /// returns null.
        /// </summary>
        public PlayerInfo GetMyPlayerInfo(bool useClone = false)
        {
            // Without useClone the live instance is returned, and changes to it change the stored
            // profile.
            return useClone? _playerInfo.clone() : _playerInfo;
        }

        /// <summary>
        /// The field names written here are among the keys SetData accepts, so this string can be
        /// passed back through SetMyPlayerInfoWithJsonData.
        /// </summary>
        public string CreateMyPlayerInfoJson()
        {
            string json = JsonMapper.ToJson(_playerInfo);
            return json;
        }

        /// <summary>
        /// Paid plus free; the view getters below clamp to 0 through 9999.
        /// </summary>
        public int matsuAllCount { get { return _playerInfo.matsu + _playerInfo.matsuFree; } }
        public int matsuCount { get { return _playerInfo.matsu; } }
        public int matsuFreeCount { get { return _playerInfo.matsuFree; } }
        public int matsuStatus { get { return _playerInfo.matsuStatus; } }

        /// <summary>
        /// For example, 9000 paid plus 1500 free gives 10500, shown as 9999. A negative sum is
        /// shown as 0.
        /// </summary>
        public int matsuAllCountForView
        {
            get {
                int matsu = matsuAllCount;
                if (matsu > 9999)
                {
                    matsu = 9999;
                }
                else if (matsu < 0)
                {
                    matsu = 0;
                }
                return matsu;
            }
        }

        /// <summary>
        /// Applies the same 0 to 9999 clamp to the paid count alone.
        /// </summary>
        public int matsuCountForView
        {
            get {
                int matsu = matsuCount;
                if (matsu > 9999)
                {
                    matsu = 9999;
                }
                else if (matsu < 0)
                {
                    matsu = 0;
                }
                return matsu;
            }
        }

        /// <summary>
        /// Applies the same 0 to 9999 clamp to the free count alone.
        /// </summary>
        public int matsuFreeCountForView
        {
            get {
                int matsuFree = matsuFreeCount;
                if (matsuFree > 9999)
                {
                    matsuFree = 9999;
                }
                else if (matsuFree < 0)
                {
                    matsuFree = 0;
                }
                return matsuFree;
            }
        }

        /// <summary>
        /// Read straight from PlayerPrefs on each access rather than from PlayerInfo, so server
        /// data never changes it.
        /// </summary>
        public int itemTicketCount
        {
            get {
                return PlayerPrefs.GetInt(ItemTicketKey, 0);
            }
            set {
                // Negative values are stored as 0; the view getter clamps the top at 999.
                value = value < 0 ? 0 : value;
                PlayerPrefs.SetInt(ItemTicketKey, value);
                PlayerPrefs.Save();
            }
        }
        /// <summary>
        /// For example, 1200 stored tickets are shown as 999. The setter never stores a negative
        /// value, but the lower bound still guards anything written under the key by other means.
        /// </summary>
        public int itemTicketCountForView
        {
            get {
                int tmp = itemTicketCount;
                if (tmp > 999)
                {
                    tmp = 999;
                }
                else if (tmp < 0)
                {
                    tmp = 0;
                }
                return tmp;
            }
        }

        /// <summary>
        /// Works like itemTicketCount but with its own key and a lower display cap.
        /// </summary>
        public int charaTicketCount
        {
            get {
                return PlayerPrefs.GetInt(CharaTicketKey, 0);
            }
            set {
                // Negative values are stored as 0; the view getter clamps the top at 99.
                value = value < 0 ? 0 : value;
                PlayerPrefs.SetInt(CharaTicketKey, value);
                PlayerPrefs.Save();
            }
        }
        /// <summary>
        /// For example, 150 stored tickets are shown as 99.
        /// </summary>
        public int charaTicketCountForView
        {
            get {
                int tmp = charaTicketCount;
                if (tmp > 99)
                {
                    tmp = 99;
                }
                else if (tmp < 0)
                {
                    tmp = 0;
                }
                return tmp;
            }
        }

        /// <summary>
        /// Upsert keyed on user_id. Entries absent from the response stay in the list;
        /// ResetFriendData clears it.
        /// </summary>
        public void SetFriendInfoWithJsonData(JsonData data)
        {
            // data must be an array of objects, each carrying user_id as a string. Matching uses
            // ordinal string equality. For example, with A and B held and the data [B, C], B is
            // updated in place, C is appended and A is left in the list.
            int dataCount = data.Count;
            for (int i = 0; i < dataCount; i++)
            {
                bool isUpdated = false;
                // The count is read again for each incoming entry, so entries appended earlier in
                // this call are searched too. A user_id repeated in one response therefore updates
                // its first copy instead of adding a duplicate.
                int friendsCount = _friends.Count;
                for (int j = 0; j < friendsCount; j++)
                {
                    if ((string)data[i]["user_id"]  == _friends[j].playerId)
                    {
                        _friends[j].SetData(data[i]);
                        isUpdated = true;
                        break;
                    }
                }
                if (!isUpdated)
                {
                    var fInfo = new FriendInfo ();
                    fInfo.SetData (data[i]);
                    _friends.Add(fInfo);
                }
            }
        }

        public List<FriendInfo> GetFriendInfoWithJsonData(){
            // Returns the live list, not a copy.
            return _friends;
        }


        /// <summary>
        /// Counts only the main friend list, not the approval or petition lists.
        /// </summary>
        public int friendCount
        {
            get {
                return _friends.Count;
            }
        }


        //申請中リスト
        public void SetApprovalFriendInfoWithJsonData(JsonData data){
            // The same upsert by user_id as SetFriendInfoWithJsonData, applied to the approval
            // list.
            int dataCount = data.Count;
            for (int i = 0; i < dataCount; i++)
            {
                bool isUpdated = false;
                int conFFriendsCount = _approvalFriends.Count;
                for (int j = 0; j < conFFriendsCount; j++)
                {
                    if ((string)data[i]["user_id"]  == _approvalFriends[j].playerId)
                    {
                        _approvalFriends[j].SetData(data[i]);
                        isUpdated = true;
                        break;
                    }
                }

                if (!isUpdated)
                {
                    var fInfo = new FriendInfo ();
                    fInfo.SetData (data[i]);
                    _approvalFriends.Add(fInfo);
                }
            }
        }

        /// <summary>
        /// Returns the live list. ResetFriendData swaps in a new one rather than clearing this one.
        /// </summary>
        public List<FriendInfo> GetApprovalFriendInfoWithJsonData(){
            return _approvalFriends;
        }

        //申請許可待ちリスト
        public void SetPetitionFriendInfoWithJsonData(JsonData data){
            // The same upsert by user_id as SetFriendInfoWithJsonData, applied to the petition
            // list.
            int dataCount = data.Count;
            for (int i = 0; i < dataCount; i++)
            {
                bool isUpdated = false;
                int pttFriendsCount = _petitionFriends.Count;
                for (int j = 0; j < pttFriendsCount; j++)
                {
                    if ((string)data[i]["user_id"]  == _petitionFriends[j].playerId)
                    {
                        _petitionFriends[j].SetData(data[i]);
                        isUpdated = true;
                        break;
                    }
                }

                if (!isUpdated)
                {
                    var fInfo = new FriendInfo ();
                    fInfo.SetData (data[i]);
                    _petitionFriends.Add(fInfo);
                }
            }
        }

        /// <summary>
        /// Returns the live list, which ResetFriendData replaces rather than clears.
        /// </summary>
        public List<FriendInfo> GetPetitionFriendInfoWithJsonData(){
            return _petitionFriends;
        }

        /// <summary>
        /// New lists replace the old ones, so lists handed out earlier keep their old contents.
        /// </summary>
        public void ResetFriendData(){
            _friends = new List<FriendInfo> ();
            _approvalFriends = new List<FriendInfo> ();
            _petitionFriends = new List<FriendInfo> ();
        }

        /// <summary>
        /// Stored as an opaque string that is never parsed here. It is saved at once on each set
        /// and reads as empty when unset.
        /// </summary>
        public string ReceiptData
        {
            get {
                return PlayerPrefs.GetString(_ReceiptKey, string.Empty);
            }
            set {
                PlayerPrefs.SetString(_ReceiptKey, value);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Kept as a string, so callers parse it themselves. Each assignment is saved at once.
        /// </summary>
        public string ReceiptSendTime
        {
            get {
                // Defaults to the string "0" when unset; an empty receipt defaults to an empty
                // string.
                return PlayerPrefs.GetString(_ReceiptSendTimeKey, "0");
            }
            set {
                PlayerPrefs.SetString(_ReceiptSendTimeKey, value);
                PlayerPrefs.Save();
            }
        }
    }
}
