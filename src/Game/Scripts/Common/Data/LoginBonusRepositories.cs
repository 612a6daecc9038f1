/*
 * Keeps the login bonus masters and the per-day history of received bonuses in memory, mirrored as
 * one JSON array in PlayerPrefs. The constructor rebuilds both lists from that saved array,
 * turning each entry's "loginBonus" object into a master and restoring a history from the entry.
 * SetTodayLoginBonusMasterWithJsonData records today's bonus under the stored login count and
 * saves it. RestoreLoginBonusHistoriesWithJsonData replaces everything with the given data.
 * Histories are unique by day, and today's bonus is either cached or derived from the history with
 * the highest id.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using LitJson;
using Framework;
using Framework.AppUserAssets1;
using Game.Scripts.Common.Global;


namespace Game.Scripts.Common.Data
{
	public class LoginBonusRepositories : Singleton<LoginBonusRepositories>
	{
		/// <summary>
		/// Masters added through AddLoginBonusMasterWithJsonData; adding never checks for an
		/// existing entry with the same id.
		/// </summary>
		private List<LoginBonusData> _loginBonuses;
		/// <summary>
		/// In practice keyed by day, because _AddLoginBonusHistory drops any history whose day is
		/// already present.
		/// </summary>
		private List<LoginBonusHistoryData> _loginBonusHistories;

		/// <summary>
		/// Cache for GetTodayLoginBonusData; null means it is derived again from the histories on
		/// the next call.
		/// </summary>
		private LoginBonusData _todayLoginBonus;

		public LoginBonusRepositories()
		{
			_loginBonuses = new List<LoginBonusData>();
			_loginBonusHistories = new List<LoginBonusHistoryData>();

			_LoadDataByLocal();
		}

		private void _LoadDataByLocal()
		{
			string saveData = UnityEngine.PlayerPrefs.GetString("__LoginBonusRepositories__LoginBonusHistories_", string.Empty);
			if (saveData != string.Empty)
			{
				JsonData data = JsonMapper.ToObject(saveData);
				for (int n1 = data.Count, i = 0; i < n1; i++)
				{
					LoginBonusData lbDAta = AddLoginBonusMasterWithJsonData(data[i]["loginBonus"]);
					_AddLoginBonusHistory(LoginBonusHistoryData.Restore(lbDAta, data[i]));
				}

				// Fills the _todayLoginBonus cache from the restored histories.
				GetTodayLoginBonusData();
			}

			Log();
		}

		public LoginBonusData AddLoginBonusMasterWithJsonData(JsonData data)
		{
			if (data == null)
			{
				return null;
			}

			LoginBonusData masterData = new LoginBonusData();
			masterData.SetData(data);

			_loginBonuses.Push(masterData);

			// ローカルデータ作成時
			if (masterData.id == 0)
			{
				// A master with id 0 gets the highest existing id plus one. It is already in the
				// list at this point, but its id 0 cannot raise the maximum.
				masterData.id = _GetLoginBonusMasterUID();
			}

			return masterData;
		}

		public LoginBonusData GetLoginBonusDataById(int id)
		{
			LoginBonusData data = null;

			for (int n1 = _loginBonuses.Count, i = 0; i < n1; i++)
			{
				if (id == _loginBonuses[i].id)
				{
					data = _loginBonuses[i];
					break;
				}
			}

			return data;
		}

		public void SetTodayLoginBonusMasterWithJsonData(JsonData data)
		{
			if (data == null)
			{
				return;
			}

			// 今日のログインボーナスデータ
			_todayLoginBonus = AddLoginBonusMasterWithJsonData(data);

			// 現在までのログイン回数を取得
			int loginCount = UnityEngine.PlayerPrefs.GetInt("__Pref_LoginCount__", 1);

			// 新規作成
			LoginBonusHistoryData history = LoginBonusHistoryData.Create(_todayLoginBonus);
			// The day is the stored login count, or 1 when that pref is unset.
			history.day = loginCount;

			_AddLoginBonusHistory(history);
			// If a history for this day already existed, the new one was dropped, so this returns
			// the existing history and that is what gets saved.
			history = GetLoginBonusHistoryByDay(history.day);

			// セーブ
			Save(history);

			Log();
		}

		public void RestoreLoginBonusHistoriesWithJsonData(JsonData data)
		{
			if (data == null)
			{
				return;
			}

			if (!data.IsObject && !data.IsArray)
			{
				return;
			}

			// Clears memory and the saved array before rebuilding from the given data.
			_todayLoginBonus = null;
			_loginBonuses = new List<LoginBonusData>();
			_loginBonusHistories = new List<LoginBonusHistoryData>();

			UnityEngine.PlayerPrefs.SetString("__LoginBonusRepositories__LoginBonusHistories_", string.Empty);

			for (int n1 = data.Count, i = 0; i < n1; i++)
			{
				LoginBonusData lbDAta = AddLoginBonusMasterWithJsonData(data[i]["loginBonus"]);
				_AddLoginBonusHistory(LoginBonusHistoryData.Restore(lbDAta, data[i]));
			}

			// セーブデータ作成
			string json = CreateHistoriesJson();

			UnityEngine.PlayerPrefs.SetString("__LoginBonusRepositories__LoginBonusHistories_", json);

			GetTodayLoginBonusData();
		}

		public void ResetLoginBonusHistory()
		{
			_todayLoginBonus = null;
			_loginBonuses = new List<LoginBonusData>();
			_loginBonusHistories = new List<LoginBonusHistoryData>();

			UnityEngine.PlayerPrefs.SetString("__LoginBonusRepositories__LoginBonusHistories_", string.Empty);
			UnityEngine.PlayerPrefs.Save();
		}

		public LoginBonusData GetTodayLoginBonusData()
		{
			if (_todayLoginBonus == null)
			{
				int tmpId = 0;
				for (int n1 = _loginBonusHistories.Count, i = 0; i < n1; i++)
				{
					// The strict comparison starting from 0 keeps the bonus of the history with
					// the largest positive id; for example, ids 3, 7 and 5 pick the bonus of 7.
					// With no histories the result stays null.
					if (tmpId < _loginBonusHistories[i].id)
					{
						tmpId = _loginBonusHistories[i].id;
						_todayLoginBonus = _loginBonusHistories[i].loginBonus;
					}
				}
			}

			return _todayLoginBonus;
		}

		// 履歴追加
		private void _AddLoginBonusHistory(LoginBonusHistoryData data)
		{
			if (data == null)
			{
				return;
			}

			// The first history stored for a day wins, and later ones are ignored without notice.
			if (GetLoginBonusHistoryByDay(data.day) == null)
			{
				_loginBonusHistories.Push(data);
			}
		}

		// 累計ログイン回数から今日の履歴を取得
		public LoginBonusHistoryData GetTodayLoginBonusHistory()
		{
			// Uses the same day key as SetTodayLoginBonusMasterWithJsonData, so this finds the
			// entry recorded there.
			int loginCount = UnityEngine.PlayerPrefs.GetInt("__Pref_LoginCount__", 1);
			return GetLoginBonusHistoryByDay(loginCount);
		}

		public void LogLoginBonusHistories()
		{
		}

		public LoginBonusHistoryData GetLoginBonusHistoryByDay(int day)
		{
			for (int n1 = _loginBonusHistories.Count, i = 0; i < n1; i++)
			{
				if (day == _loginBonusHistories[i].day)
				{
					return _loginBonusHistories[i];
				}
			}

			return null;
		}

		public void Save(LoginBonusHistoryData data)
		{
			if (data != null)
			{
				for (int n1 = _loginBonusHistories.Count, i = 0; i < n1; i++)
				{
					// Replaces every history that shares data's id, then writes the whole list and
					// flushes PlayerPrefs. A null data just saves the list as it is.
					if (data.id == _loginBonusHistories[i].id)
					{
						_loginBonusHistories[i] = data;
					}
				}
			}

			// セーブ
			string json = CreateHistoriesJson();

			UnityEngine.PlayerPrefs.SetString("__LoginBonusRepositories__LoginBonusHistories_", json);
			UnityEngine.PlayerPrefs.Save();
		}

		public string CreateHistoriesJson()
		{
			return JsonMapper.ToJson(_loginBonusHistories);
		}

		// ログインボーナスマスター用のID取得
		private int _GetLoginBonusMasterUID()
		{
			int tmpId = 0;
			for (int n1 = _loginBonuses.Count, i = 0; i < n1; i++)
			{
				if (tmpId < _loginBonuses[i].id)
				{
					tmpId = _loginBonuses[i].id;
				}
			}

			// For example, ids 1 and 4 give 5, and an empty list gives 1.
			return tmpId + 1;
		}

		public void Log()
		{
		}
	}
}
