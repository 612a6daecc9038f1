using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Qualaro.Unity.Net;
using Game.Scripts.Common.Data;

namespace Game.Scripts.Common.Global
{
	/// <summary>
	/// The game server's client.
	///
	/// Every call posts a form to URL.API_URL with "mode" (the call's name), "user_id" (the stored user ID)
	/// and the call's own fields, through AppDirector's request queue. The server answers a JSON object whose
	/// "status" is "OK" or "NG"; the client's repositories are filled from the answer before the callback runs.
	/// Numbers in master and user records arrive as strings, as the repositories read them.
	/// </summary>
	public static class API
	{
		public enum Result
		{
			OK = 0,
			SUCCESS = 0,
			Success = 0,
			ERROR = 1,
		}

		public delegate void ResponseCallback(Result result, JsonData data);

		public enum TakeOverType
		{
			CHECK,
			ISSUES,
			DATA_UPLOAD,
			DATA_SEARCH,
			TAKE_OVER,
			FINISH,
			CANCEL,
		}

		public enum ExecGachaType
		{
			USE_MATSU,
			USE_MATSU_10,
			USE_TICKET_1,
		}

		public enum ExecFriendType
		{
			REQUEST,
			REMOVE,
			CANCEL,
			APPROVAL,
			REFUSE,
		}

		public enum GetFriendListType
		{
			ALL,
		}

		public enum GetRankingTypeList
		{
			SCORE_ATTACK,
		}

		public enum MatsuLogType
		{
			INIT_MATSU_ON_SERVER,
			ADD_TICKET,
		}

		public enum ScoreAttackRankingType
		{
			TODAY,
			PAST,
		}

		private static TakeOverInfo _takeOverInfo = new TakeOverInfo();

		/// <summary>
		/// The account found by the last take-over code search.
		/// </summary>
		public static TakeOverInfo takeOverInfo
		{
			get { return _takeOverInfo; }
		}

		#region Request

		/// <summary>
		/// Queues one call; the reply (an empty object when the request failed) goes to onResponse.
		/// </summary>
		private static void _Request(string mode, Dictionary<string, string> param, ResponseCallback onResponse)
		{
			param["mode"] = mode;
			param["user_id"] = PlayerPrefs.GetString(PrefKey.USER_ID, string.Empty);

			QUALARO_NetConnection.Create(QUALARO_NetConnection.RequestType.POST, URL.API_URL, param,
				(QUALARO_NetConnection.EventType type, QUALARO_NetConnection target) => {
					if (type != QUALARO_NetConnection.EventType.FINISHED) return;

					JsonData data = target.isSuccess ? target.responseJsonObject : null;
					if (data == null || !data.IsObject) {
						data = new JsonData();
						data.SetJsonType(JsonType.Object);
					}
					Result result = (data.Keys.Contains("status") && (string)data["status"] == "OK") ? Result.OK : Result.ERROR;
					if (onResponse != null) onResponse(result, data);
				}).AddRequestQueue();
		}

		private static Dictionary<string, string> _Param(params string[] keyValues)
		{
			var param = new Dictionary<string, string>();
			for (int i = 0; i + 1 < keyValues.Length; i += 2) {
				param[keyValues[i]] = keyValues[i + 1];
			}
			return param;
		}

		private static void _Callback(ResponseCallback callback, Result result, JsonData data)
		{
			if (callback != null) callback(result, data);
		}

		/// <summary>
		/// The player's record from the reply, when it holds one.
		/// </summary>
		private static void _SetUserInfo(JsonData data)
		{
			if (data.Keys.Contains("user_info")) {
				Singleton<PlayerRepositories>.Instance.SetMyPlayerInfoWithJsonData(data["user_info"]);
			}
		}

		#endregion

		#region Start-up and account

		/// <summary>
		/// Loads the local item store.
		/// </summary>
		public static void InitData()
		{
			SingletonMonoBehaviour<ItemDataRepositories>.Instance.init();
		}

		/// <summary>
		/// Fills the repositories from the master data saved by the last download, so the game has its
		/// parameters before it reaches the server.
		/// </summary>
		public static void SetupLocalParameter()
		{
			if (PlayerPrefs.GetInt(PrefKey.SAVED_MASTER_FLAG, 0) == 0) return;

			_SetGameData(JsonMapper.ToObject(PlayerPrefs.GetString(PrefKey.SAVED_MASTER_CHARACTER, "{}")));
			_SetGameData(JsonMapper.ToObject(PlayerPrefs.GetString(PrefKey.SAVED_MASTER_SKILL, "{}")));
			_SetGameData(JsonMapper.ToObject(PlayerPrefs.GetString(PrefKey.SAVED_MASTER_ITEM, "{}")));
			_SetGameData(JsonMapper.ToObject(PlayerPrefs.GetString(PrefKey.SAVED_MASTER_USER_RANK, "{}")));
			_SetGameData(JsonMapper.ToObject(PlayerPrefs.GetString(PrefKey.SAVED_MASTER_CHARA_RANK, "{}")));
			_SetGameData(JsonMapper.ToObject(PlayerPrefs.GetString(PrefKey.SAVED_MASTER_MATSU_POINT_TABLE, "{}")));
			_SetGameData(JsonMapper.ToObject(PlayerPrefs.GetString(PrefKey.SAVED_MASTER_TUNING_PARAM, "{}")));
		}

		public static void CreateUser(ResponseCallback callback)
		{
			_Request("CreateUser", _Param(), (Result result, JsonData data) => {
				if (result == Result.OK) {
					PlayerPrefs.SetString(PrefKey.USER_ID, (string)data["user_id"]);
					PlayerPrefs.Save();
					_SetUserInfo(data);
				}
				_Callback(callback, result, data);
			});
		}

		/// <summary>
		/// Logs the user in. On the first login of a day the reply also holds the day's login bonus ("item"),
		/// which becomes today's login bonus history, and the login count moves on. When the server serves a
		/// newer app ("app_version"), the update dialog opens and the login fails.
		/// </summary>
		public static void Login(ResponseCallback callback)
		{
			_Request("Login", _Param(), (Result result, JsonData data) => {
				if (result == Result.OK && AppDirector.checkVersion((string)data["app_version"]) != 0) {
					Game.Scripts.Common.Objects.Dialog.UpdateDialog.Open();
					result = Result.ERROR;
				}
				if (result == Result.OK) {
					_SetUserInfo(data);
					PlayerPrefs.SetString(PrefKey.LAST_LOGIN_DATE, (string)data["login_date"]);
					if (data.Keys.Contains("item")) {
						PlayerPrefs.SetInt(PrefKey.LOGIN_COUNT, int.Parse((string)data["login_count"]));
						LoginBonusRepositories.Instance.SetTodayLoginBonusMasterWithJsonData(data);
					}
					PlayerPrefs.Save();
				}
				_Callback(callback, result, data);
			});
		}

		/// <summary>
		/// Logs what the server should do with the player's matsu: set up the first matsu (INIT_MATSU_ON_SERVER),
		/// or give matsu for a character ticket (ADD_TICKET).
		/// </summary>
		public static void AddUsedMatsuLog(ResponseCallback callback, MatsuLogType type, int count, bool isFree)
		{
			_Request("AddUsedMatsuLog", _Param("type", ((int)type).ToString(), "count", count.ToString(), "is_free", isFree ? "1" : "0"),
				(Result result, JsonData data) => {
					if (result == Result.OK) _SetUserInfo(data);
					_Callback(callback, result, data);
				});
		}

		/// <summary>
		/// Updates the player's record on the server: 1 = chosen character, 2 = nickname.
		/// </summary>
		public static void UpdateUserData(ResponseCallback callback, int updateType, PlayerInfo playerInfo, int extra = 0)
		{
			_Request("UpdateUserData", _Param("update_type", updateType.ToString(), "nickname", playerInfo.nickname,
				"character_id", playerInfo.characterId.ToString(), "extra", extra.ToString()),
				(Result result, JsonData data) => {
					if (result == Result.OK) _SetUserInfo(data);
					_Callback(callback, result, data);
				});
		}

		/// <summary>
		/// Every download in turn; onDone runs when they are all done or one fails.
		/// </summary>
		public static void GetAllData(Action onDone)
		{
			PMDownloader.Instance.Begin((PMDownloader.TargetType target, int result) => {
				if (target == PMDownloader.TargetType.COMPLETE || result != 0) {
					if (onDone != null) onDone();
				}
				return true;
			});
		}

		public static void GetGameData(ResponseCallback callback)
		{
			_Request("GetGameData", _Param(), (Result result, JsonData data) => {
				if (result == Result.OK) {
					_SetGameData(data);
					_SaveGameData(data);
				}
				_Callback(callback, result, data);
			});
		}

		public static void GetMyUserData(ResponseCallback callback)
		{
			_Request("GetMyUserData", _Param(), (Result result, JsonData data) => {
				if (result == Result.OK) {
					_SetUserInfo(data);
					if (data.Keys.Contains("gacha_step")) {
						Singleton<GachaDataRepositories>.Instance.SetGachaStepInfoJsonData(data["gacha_step"]);
					}
					SingletonMonoBehaviour<ItemDataRepositories>.Instance.SetupItemInfo();
					SingletonMonoBehaviour<OsomatsuRepositories>.Instance.SetupOsomatsuInfo();
				}
				_Callback(callback, result, data);
			});
		}

		public static void GetChangeItemList(ResponseCallback callback)
		{
			_Request("GetChangeItemList", _Param(), (Result result, JsonData data) => {
				if (result == Result.OK) {
					Singleton<ShopDataRepositories>.Instance.SetChangeMatsuItemMasterWithJsonData(data["change_matsu"]);
					Singleton<ShopDataRepositories>.Instance.SetChangeTicketItemMasterWithJsonData(data["change_ticket"]);
				}
				_Callback(callback, result, data);
			});
		}

		/// <summary>
		/// Master data tables, each under its own key.
		/// </summary>
		private static void _SetGameData(JsonData data)
		{
			if (data.Keys.Contains("chara")) SingletonMonoBehaviour<OsomatsuRepositories>.Instance.SetOsomatsuMasterWithJsonData(data["chara"]);
			if (data.Keys.Contains("ticket_chara")) SingletonMonoBehaviour<OsomatsuRepositories>.Instance.SetTicketCharacterMasterWithJsonData(data["ticket_chara"]);
			if (data.Keys.Contains("skill")) Singleton<SkillRepositories>.Instance.SetSkillMasterWithJsonData(data["skill"]);
			if (data.Keys.Contains("item")) SingletonMonoBehaviour<ItemDataRepositories>.Instance.SetItemMasterWithJsonData(data["item"]);
			if (data.Keys.Contains("user_rank")) Singleton<LevelRepositories>.Instance.SetRankMasterWithJsonData(data["user_rank"]);
			if (data.Keys.Contains("chara_rank")) Singleton<LevelRepositories>.Instance.SetOsomatsuLevelMasterWithJsonData(data["chara_rank"]);
			if (data.Keys.Contains("get_love")) Singleton<TuningParamRepositories>.Instance.SetGetLoveMasterWithJsonData(data["get_love"]);
			if (data.Keys.Contains("tuning")) Singleton<TuningParamRepositories>.Instance.SetTuningParamMasterWithJsonData(data["tuning"]);
			if (data.Keys.Contains("gacha_list")) Singleton<GachaDataRepositories>.Instance.SetGachaListMasterWithJsonData(data["gacha_list"]);
		}

		/// <summary>
		/// Keeps the master tables for SetupLocalParameter at the next start.
		/// </summary>
		private static void _SaveGameData(JsonData data)
		{
			_SaveTables(data, PrefKey.SAVED_MASTER_CHARACTER, "chara", "ticket_chara");
			_SaveTables(data, PrefKey.SAVED_MASTER_SKILL, "skill");
			_SaveTables(data, PrefKey.SAVED_MASTER_ITEM, "item");
			_SaveTables(data, PrefKey.SAVED_MASTER_USER_RANK, "user_rank");
			_SaveTables(data, PrefKey.SAVED_MASTER_CHARA_RANK, "chara_rank");
			_SaveTables(data, PrefKey.SAVED_MASTER_MATSU_POINT_TABLE, "get_love");
			_SaveTables(data, PrefKey.SAVED_MASTER_TUNING_PARAM, "tuning", "gacha_list");
			PlayerPrefs.SetInt(PrefKey.SAVED_MASTER_FLAG, 1);
			PlayerPrefs.Save();
		}

		private static void _SaveTables(JsonData data, string prefKey, params string[] keys)
		{
			JsonData tables = new JsonData();
			tables.SetJsonType(JsonType.Object);
			foreach (string key in keys) {
				if (data.Keys.Contains(key)) tables[key] = data[key];
			}
			PlayerPrefs.SetString(prefKey, tables.ToJson());
		}

		public static void GetMaintenance(ResponseCallback callback)
		{
			_Request("GetMaintenance", _Param(), (Result result, JsonData data) => {
				if (result == Result.OK && (string)data["maintenance"] == "1") {
					Game.Scripts.Common.Objects.Dialog.MaintenanceDialog.Open(
						Framework.Utils.DateUtil.DateStringToDateTime((string)data["start_date"]),
						Framework.Utils.DateUtil.DateStringToDateTime((string)data["end_date"]));
					result = Result.ERROR;
				}
				_Callback(callback, result, data);
			});
		}

		#endregion

		#region Take-over

		/// <summary>
		/// Account take-over. CHECK: whether this account's code has been used ("is_takeover"). ISSUES: a new
		/// code. DATA_UPLOAD: this device's data, for the code. DATA_SEARCH: the account behind a code and user
		/// ID. TAKE_OVER: that account's data, which becomes this device's. FINISH: the code is used up.
		/// CANCEL: the code is dropped.
		/// </summary>
		public static void TakeOver(ResponseCallback callback, TakeOverType type, string secretCode = "", string userId = "")
		{
			var param = _Param("type", type.ToString(), "code", secretCode, "takeover_user_id", userId);
			if (type == TakeOverType.DATA_UPLOAD) {
				param["code"] = AppDirector.Instance.secretCode;
				param["data"] = _CreateTakeOverData();
			}
			if (type == TakeOverType.CHECK || type == TakeOverType.CANCEL) {
				param["code"] = AppDirector.Instance.secretCode;
			}

			_Request("TakeOver", param, (Result result, JsonData data) => {
				if (result == Result.OK) {
					switch (type) {
					case TakeOverType.ISSUES:
						AppDirector.Instance.secretCode = (string)data["code"];
						break;
					case TakeOverType.CANCEL:
						AppDirector.Instance.secretCode = string.Empty;
						break;
					case TakeOverType.DATA_SEARCH:
						JsonData info = data["user_info"];
						_takeOverInfo = new TakeOverInfo();
						_takeOverInfo.userId = (string)info["user_id"];
						_takeOverInfo.nickname = (string)info["nickname"];
						_takeOverInfo.level = int.Parse((string)info["level"]);
						_takeOverInfo.matsu = int.Parse((string)info["matsu"]);
						_takeOverInfo.matsuFree = int.Parse((string)info["matsu_free"]);
						break;
					case TakeOverType.TAKE_OVER:
						// Saved first, so a start-up after an interruption finishes the restore.
						JsonData backup = data["takeover_data"];
						backup["user_id"] = userId;
						PlayerPrefs.SetString(PrefKey.TAKE_OVER_BACKUP, backup.ToJson());
						PlayerPrefs.Save();
						RestoreTakeOverBackupData();
						_SetUserInfo(data);
						break;
					}
					PlayerPrefs.Save();
				}
				_Callback(callback, result, data);
			});
		}

		/// <summary>
		/// This device's own data: character records, items, login bonus history, experience and tickets.
		/// </summary>
		private static string _CreateTakeOverData()
		{
			JsonData data = new JsonData();
			data.SetJsonType(JsonType.Object);
			data["osomatsu_info"] = JsonMapper.ToObject(SingletonMonoBehaviour<OsomatsuRepositories>.Instance.CreateOsomatsuInfoJson());
			data["item_info"] = JsonMapper.ToObject(SingletonMonoBehaviour<ItemDataRepositories>.Instance.CreateItemInfoJson());
			data["login_bonus_histories"] = JsonMapper.ToObject(LoginBonusRepositories.Instance.CreateHistoriesJson());
			data["login_count"] = PlayerPrefs.GetInt(PrefKey.LOGIN_COUNT, 1);
			data["exp"] = PlayerPrefs.GetInt(PrefKey.PLAYER_CURRENT_EXP, 0);
			data["item_ticket"] = Singleton<PlayerRepositories>.Instance.itemTicketCount;
			data["chara_ticket"] = Singleton<PlayerRepositories>.Instance.charaTicketCount;
			return data.ToJson();
		}

		/// <summary>
		/// Makes the data taken over from another device this device's (see TakeOver); the saved records
		/// are read when the repositories set up.
		/// </summary>
		public static void RestoreTakeOverBackupData()
		{
			string json = PlayerPrefs.GetString(PrefKey.TAKE_OVER_BACKUP, string.Empty);
			if (json == string.Empty) return;

			JsonData data = JsonMapper.ToObject(json);
			PlayerPrefs.SetString(PrefKey.USER_ID, (string)data["user_id"]);
			SingletonMonoBehaviour<OsomatsuRepositories>.Instance.RestoreOsomatsuInfoWithJsonData(data["osomatsu_info"]);
			PlayerPrefs.SetInt(PrefKey.OSOMATSU_INFO_CREATED, 1);
			SingletonMonoBehaviour<ItemDataRepositories>.Instance.RestoreItemInfoWithJsonData(data["item_info"]);
			PlayerPrefs.SetInt(PrefKey.ITEM_INFO_CREATED, 1);
			LoginBonusRepositories.Instance.RestoreLoginBonusHistoriesWithJsonData(data["login_bonus_histories"]);
			PlayerPrefs.SetInt(PrefKey.LOGIN_COUNT, (int)data["login_count"]);
			PlayerPrefs.SetInt(PrefKey.PLAYER_CURRENT_EXP, (int)data["exp"]);
			Singleton<PlayerRepositories>.Instance.itemTicketCount = (int)data["item_ticket"];
			Singleton<PlayerRepositories>.Instance.charaTicketCount = (int)data["chara_ticket"];
			PlayerPrefs.DeleteKey(PrefKey.TAKE_OVER_BACKUP);
			PlayerPrefs.Save();
		}

		#endregion

		#region Login bonus, ranking, friends

		/// <summary>
		/// Records the bonus chosen for the login count and gives its items.
		/// </summary>
		public static void UpdateLoginBonus(int loginCount, int loginBonusOneId, ResponseCallback callback)
		{
			_Request("UpdateLoginBonus", _Param("login_count", loginCount.ToString(), "login_bonus_one_id", loginBonusOneId.ToString()),
				(Result result, JsonData data) => {
					if (result == Result.OK) {
						LoginBonusHistoryData history = LoginBonusRepositories.Instance.GetLoginBonusHistoryByDay(loginCount);
						if (history != null) {
							history.selectBonusId = loginBonusOneId;
							LoginBonusRepositories.Instance.Save(history);
						}
						_AddItems(data);
						_SetUserInfo(data);
					}
					_Callback(callback, result, data);
				});
		}

		/// <summary>
		/// Items given by the server ("items": item_id and count), added to the local store.
		/// </summary>
		private static void _AddItems(JsonData data)
		{
			if (!data.Keys.Contains("items")) return;
			var repositories = SingletonMonoBehaviour<ItemDataRepositories>.Instance;
			for (int i = 0; i < data["items"].Count; i++) {
				ItemInfo info = repositories.GetItemInfoAtId(int.Parse((string)data["items"][i]["item_id"]));
				if (info == null) continue;
				info.count += int.Parse((string)data["items"][i]["count"]);
				repositories.Save(info);
			}
		}

		public static void GetRankingList(ResponseCallback callback, GetRankingTypeList type)
		{
			_Request("GetRankingList", _Param("type", type.ToString()), (Result result, JsonData data) => {
				if (result == Result.OK) {
					Singleton<RankingRepositories>.Instance.ResetRankingList();
					Singleton<RankingRepositories>.Instance.SetFriendListData(data["friend_ranking"]);
					Singleton<RankingRepositories>.Instance.SetAllListData(data["all_ranking"]);
				}
				_Callback(callback, result, data);
			});
		}

		public static void GetFriendList(ResponseCallback callback, GetFriendListType type)
		{
			_Request("GetFriendList", _Param("type", type.ToString()), (Result result, JsonData data) => {
				if (result == Result.OK) {
					Singleton<PlayerRepositories>.Instance.ResetFriendData();
					Singleton<PlayerRepositories>.Instance.SetFriendInfoWithJsonData(data["friends"]);
					Singleton<PlayerRepositories>.Instance.SetApprovalFriendInfoWithJsonData(data["approval"]);
					Singleton<PlayerRepositories>.Instance.SetPetitionFriendInfoWithJsonData(data["petition"]);
				}
				_Callback(callback, result, data);
			});
		}

		/// <summary>
		/// Another player's record ("user_info"); "reason" and "check_info" are "0" when the player exists.
		/// </summary>
		public static void GetUserData(ResponseCallback callback, string playerId)
		{
			_Request("GetUserData", _Param("target_user_id", playerId), callback);
		}

		/// <summary>
		/// A friend request and its answers; "reason" is 0 when done, 201 when a friend list is full.
		/// </summary>
		public static void ExecFriend(ResponseCallback callback, string playerId, ExecFriendType type)
		{
			_Request("ExecFriend", _Param("target_user_id", playerId, "type", type.ToString()), callback);
		}

		/// <summary>
		/// The presents in the player's present box not yet received ("post").
		/// </summary>
		public static void GetPostList(ResponseCallback callback)
		{
			_Request("GetPostList", _Param(), (Result result, JsonData data) => {
				if (result == Result.OK) Singleton<PostRepositories>.Instance.SetPostMasterWithJsonData(data["post"]);
				_Callback(callback, result, data);
			});
		}

		/// <summary>
		/// Receives a present: its items are added and it is kept as received.
		/// </summary>
		public static void ReceivePost(ResponseCallback callback, PostData post)
		{
			_Request("ReceivePost", _Param("id", post.id.ToString(), "present_id", post.present_id.ToString()), (Result result, JsonData data) => {
				if (result == Result.OK) {
					_SetUserInfo(data);
					_AddItems(data);
					Singleton<PostRepositories>.Instance.Receive(post);
					PlayerPrefs.Save();
				}
				_Callback(callback, result, data);
			});
		}

		#endregion

		#region Events

		public static void GetEventMaster(ResponseCallback callback)
		{
			_Request("GetEventMaster", _Param(), (Result result, JsonData data) => {
				if (result == Result.OK) Singleton<EventRepositories>.Instance.SetEventData(data["events"]);
				_Callback(callback, result, data);
			});
		}

		public static void GetScoreAttackEventData(ResponseCallback callback, int eventId, int kind)
		{
			_Request("GetScoreAttackEventData", _Param("event_id", eventId.ToString(), "kind", kind.ToString()),
				(Result result, JsonData data) => {
					if (result == Result.OK) {
						var events = Singleton<EventRepositories>.Instance;
						events.SetScoreAttackPlayerInfo(data["player_info"]);
						events.SetRemunerationPointData(data["point_remunerations"]);
						events.SetRemunerationHighscoreData(data["highscore_remunerations"]);
						events.SetRemunerationItemData(data["remuneration_items"]);
						events.SetEventCharacterMst(data["event_characters"]);
					}
					_Callback(callback, result, data);
				});
		}

		/// <summary>
		/// One page of an event's ranking: today's, or a past day's (with the player's own row, "my_ranking").
		/// </summary>
		public static void GetScoreAttackEventRankingData(ResponseCallback callback, ScoreAttackRankingType type, int eventId, int day, int start, int count)
		{
			_Request("GetScoreAttackEventRankingData", _Param("type", type.ToString(), "event_id", eventId.ToString(),
				"day", day.ToString(), "start", start.ToString(), "count", count.ToString()),
				(Result result, JsonData data) => {
					if (result == Result.OK) {
						var events = Singleton<EventRepositories>.Instance;
						if (type == ScoreAttackRankingType.TODAY) {
							events.SetRealScoreAttackRankingData(data["ranking"], start);
						}
						else {
							events.SetPastScoreAttackRankingData(day, start, data["ranking"]);
							if (data.Keys.Contains("my_ranking")) events.SetScoreAttackPastMyRankingData(data["my_ranking"]);
						}
					}
					_Callback(callback, result, data);
				});
		}

		#endregion

		#region Puzzle and lives

		/// <summary>
		/// A puzzle starts: one life and the chosen items are used.
		/// </summary>
		public static void UpdateForStartPuzzle()
		{
			Singleton<LifeRepositories>.Instance.ConsumeLifeCount();

			var items = new List<string>();
			Dictionary<string, string> selected = Singleton<TestGlobalData>.Instance.SelectedItems;
			if (selected != null) {
				var repositories = SingletonMonoBehaviour<ItemDataRepositories>.Instance;
				foreach (string name in selected.Keys) {
					ItemInfo info = repositories.GetItemInfoByName(name);
					if (info == null) continue;
					info.Sub();
					repositories.Save(info);
					items.Add(info.itemId.ToString());
				}
			}
			_Request("UpdateForStartPuzzle", _Param("items", string.Join(",", items.ToArray())), null);
		}

		/// <summary>
		/// A tutorial puzzle starts; it uses nothing.
		/// </summary>
		public static void UpdateForStartPuzzleInTutorial()
		{
			_Request("UpdateForStartPuzzleInTutorial", _Param(), null);
		}

		public static void UpdateAtFinishedPuzzle(ResponseCallback callback, int oshimatsuLevelAfter, int oshimatsuGetLevelCountAfter,
			int userRankAfter, int userExperienceTotalAfter, int osomatsuGetMatsuCount, int scoreMaxAll)
		{
			_FinishPuzzle("UpdateAtFinishedPuzzle", callback, oshimatsuLevelAfter, oshimatsuGetLevelCountAfter, userRankAfter,
				userExperienceTotalAfter, osomatsuGetMatsuCount, scoreMaxAll);
		}

		/// <summary>
		/// As UpdateAtFinishedPuzzle, for an event puzzle: the reply also holds the event points
		/// ("puzzle_result", "remunerations", "event_user_info"), kept as TestGlobalData's eventPuzzleResult.
		/// </summary>
		public static void FinishEventPuzzle(ResponseCallback callback, int oshimatsuLevelAfter, int oshimatsuGetLevelCountAfter,
			int userRankAfter, int userExperienceTotalAfter, int osomatsuGetMatsuCount, int scoreMaxAll)
		{
			_FinishPuzzle("FinishEventPuzzle", callback, oshimatsuLevelAfter, oshimatsuGetLevelCountAfter, userRankAfter,
				userExperienceTotalAfter, osomatsuGetMatsuCount, scoreMaxAll);
		}

		/// <summary>
		/// Sends the result the client worked out and keeps it: the player's rank, experience and score, and
		/// the chosen character's level.
		/// </summary>
		private static void _FinishPuzzle(string mode, ResponseCallback callback, int oshimatsuLevelAfter, int oshimatsuGetLevelCountAfter,
			int userRankAfter, int userExperienceTotalAfter, int osomatsuGetMatsuCount, int scoreMaxAll)
		{
			var param = _Param("oshimatsu_level", oshimatsuLevelAfter.ToString(), "oshimatsu_get_level_count", oshimatsuGetLevelCountAfter.ToString(),
				"user_rank", userRankAfter.ToString(), "user_exp", userExperienceTotalAfter.ToString(),
				"get_matsu", osomatsuGetMatsuCount.ToString(), "score", scoreMaxAll.ToString(),
				"event_id", Singleton<TestGlobalData>.Instance.eventId.ToString());
			_Request(mode, param, (Result result, JsonData data) => {
				if (result == Result.OK) {
					PlayerPrefs.SetInt(PrefKey.PLAYER_CURRENT_EXP, userExperienceTotalAfter);
					_SetUserInfo(data);
					PlayerInfo player = Singleton<PlayerRepositories>.Instance.GetMyPlayerInfo();
					OsomatsuInfo info = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuInfoAtId(player.characterId);
					if (info != null) {
						info.level = oshimatsuLevelAfter;
						info.getCount = oshimatsuGetLevelCountAfter;
						SingletonMonoBehaviour<OsomatsuRepositories>.Instance.Save(info);
					}
					if (mode == "FinishEventPuzzle") {
						var eventResult = new EventPuzzleResult();
						eventResult.SetData(data);
						Singleton<TestGlobalData>.Instance.eventPuzzleResult = eventResult;
					}
					PlayerPrefs.Save();
				}
				_Callback(callback, result, data);
			});
		}

		/// <summary>
		/// One matsu fills the lives.
		/// </summary>
		public static void RecoverLifeByMatsu(ResponseCallback callback)
		{
			_Request("RecoverLifeByMatsu", _Param(), (Result result, JsonData data) => {
				if (result == Result.OK) {
					_SetUserInfo(data);
					Singleton<LifeRepositories>.Instance.NotifyAddLife(LifeRepositories.LIFE_COUNT_MAX);
				}
				_Callback(callback, result, data);
			});
		}

		/// <summary>
		/// One life item gives one life, at once.
		/// </summary>
		public static void RecoverLifeByItem()
		{
			var repositories = SingletonMonoBehaviour<ItemDataRepositories>.Instance;
			ItemInfo info = repositories.GetItemInfoAtId(ItemDataRepositories.ID_HEAL_LIFE);
			if (info != null) {
				info.Sub();
				repositories.Save(info);
			}
			Singleton<LifeRepositories>.Instance.NotifyAddLife(1);
			_Request("RecoverLifeByItem", _Param(), null);
		}

		#endregion

		#region Gacha and shop

		/// <summary>
		/// Draws from a gacha: the drawn characters come in "result" (character_id, production, ticketCount);
		/// "reason" 10000 means the client's data is older than the server's.
		/// </summary>
		public static void ExecGacha(ResponseCallback callback, ExecGachaType type, int consume, int gachaId)
		{
			_Request("ExecGacha", _Param("type", type.ToString(), "consume", consume.ToString(), "gacha_list_id", gachaId.ToString()),
				(Result result, JsonData data) => {
					if (result == Result.OK) {
						_SetUserInfo(data);
						if (data.Keys.Contains("gacha_step")) {
							Singleton<GachaDataRepositories>.Instance.SetGachaStepInfoJsonData(data["gacha_step"]);
						}
						for (int i = 0; i < data["result"].Count; i++) {
							_GetCharacter(int.Parse((string)data["result"][i]["character_id"]));
							Singleton<PlayerRepositories>.Instance.itemTicketCount += int.Parse((string)data["result"][i]["ticketCount"]);
						}
					}
					_Callback(callback, result, data);
				});
		}

		/// <summary>
		/// A drawn or exchanged character becomes the player's.
		/// </summary>
		private static void _GetCharacter(int characterId)
		{
			var repositories = SingletonMonoBehaviour<OsomatsuRepositories>.Instance;
			OsomatsuInfo info = repositories.GetOsomatsuInfoAtId(characterId);
			if (info == null || info.enabled) return;
			info.enabled = true;
			repositories.Save(info);
		}

		/// <summary>
		/// A character ticket is exchanged for the character.
		/// </summary>
		public static void ExecChangeCharaTicket(int characterId)
		{
			Singleton<PlayerRepositories>.Instance.charaTicketCount -= 1;
			_GetCharacter(characterId);
			_Request("ExecChangeCharaTicket", _Param("character_id", characterId.ToString()), null);
		}

		public static void GetShopItemList(ResponseCallback callback)
		{
			_Request("GetShopItemList", _Param(), (Result result, JsonData data) => {
				if (result == Result.OK) Singleton<ShopDataRepositories>.Instance.SetPayItemMasterWithJsonData(data["pay_item"]);
				_Callback(callback, result, data);
			});
		}

		/// <summary>
		/// Matsu are exchanged for an item.
		/// </summary>
		public static void ExchangeItemMatsu(ResponseCallback callback, ShopItemData shopItemData)
		{
			_Request("ExchangeItemMatsu", _Param("shop_item_id", shopItemData.id.ToString()), (Result result, JsonData data) => {
				if (result == Result.OK) {
					_SetUserInfo(data);
					_AddItems(data);
				}
				_Callback(callback, result, data);
			});
		}

		/// <summary>
		/// Item tickets are exchanged for items: the tickets are used and the items added at once. An option's count is
		/// the tickets used on that item (the shop's arrows step by its cost).
		/// </summary>
		public static void ExchangeItemTicket(List<ExchangeSelectData> options)
		{
			var shop = Singleton<ShopDataRepositories>.Instance;
			var repositories = SingletonMonoBehaviour<ItemDataRepositories>.Instance;
			var selected = new List<string>();
			foreach (ExchangeSelectData option in options) {
				ShopItemData shopItem = shop.GetChangeTicketItemMasterById(option.shopItemId);
				if (shopItem == null) continue;
				Singleton<PlayerRepositories>.Instance.itemTicketCount -= option.count;
				ItemInfo info = repositories.GetItemInfoAtId(shopItem.itemId);
				if (info != null) {
					info.count += shopItem.num * (option.count / shopItem.consume);
					repositories.Save(info);
				}
				selected.Add(option.shopItemId + ":" + option.count);
			}
			_Request("ExchangeItemTicket", _Param("items", string.Join(",", selected.ToArray())), null);
		}

		/// <summary>
		/// Sends a purchase receipt for checking; the answer's "success" is "OK" (granted) or "NG" (refused).
		/// </summary>
		public static void Purchase(ResponseCallback callback, string receipt)
		{
			_Request("Purchase", _Param("receipt", receipt), (Result result, JsonData data) => {
				if (result == Result.OK) _SetUserInfo(data);
				_Callback(callback, result, data);
			});
		}

		#endregion
	}
}
