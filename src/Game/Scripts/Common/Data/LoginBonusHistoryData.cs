/*
 * Records which choice of a LoginBonusData the player picked and on which day. Create starts a
 * record with selectBonusId -1 and day 0, and Restore copies both values back from saved JSON as
 * integers.
 */
using UnityEngine;
using LitJson;
using Framework;

namespace Game.Scripts.Common.Data {
	public class LoginBonusHistoryData {
		public int id;
		public LoginBonusData loginBonus;
		public int selectBonusId;
		public int day;

		public LoginBonusHistoryData() {
		}

		/// <summary>
		/// While selectBonusId is -1, no choice matches, since indices start at 0, and an empty
		/// LoginBonusOneData is returned.
		/// </summary>
		public LoginBonusOneData selectedData
		{
			get {
				return(loginBonus.GetLoginBonusDataById(selectBonusId));
			}
		}

		public static LoginBonusHistoryData Create(LoginBonusData data)
		{
			LoginBonusHistoryData ret = new LoginBonusHistoryData();
			ret.id = data.id;
			ret.loginBonus = data;
			ret.selectBonusId = -1;
			ret.day = 0;
			return(ret);
		}

		public static LoginBonusHistoryData Restore(LoginBonusData data, JsonData historyData)
		{
			LoginBonusHistoryData ret = Create(data);
			ret.selectBonusId = (int)historyData["selectBonusId"];
			ret.day = (int)historyData["day"];
			return(ret);
		}

		public string Log(bool output = true)
		{
			string ret = "id => " + this.id + ",  day => " + this.day + ",  selectBonusId => " + this.selectBonusId + ",  loginBonus => " + this.loginBonus.Log(false);
			if (output)
			{
			}
			return(ret);
		}

	}
}
