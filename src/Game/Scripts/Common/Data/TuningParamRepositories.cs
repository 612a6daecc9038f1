/*
 * Reads game-tuning numbers and a table of GetLove rows from LitJson data and keeps them in the
 * singleton TuningParamRepositories. Every field arrives as a JSON string and goes through
 * int.Parse, so a missing key or non-numeric text makes SetData throw. The repository holds one
 * TuningParamData, which it creates on the first set and overwrites afterwards. It also holds a
 * list of GetLoveData with one entry per count.
 */
using System.Collections.Generic;
using LitJson;

namespace Game.Scripts.Common.Data
{
	// TuningParamの管理
	public class TuningParamData
	{
		public int scoreRate1;
		public int expRate1;
		public int scoreRate2;
		public int expRate2;
		public int scoreRate3;
		public int expRate3;
		public int expRateGetCount;
		public int loveRateGetCount;
		
		public int open2;
		public int open3;
		
		public int scoreOnePiece;
		public int scoreUpperCombo;
		public int scoreFeverBonus;
		public int expOneGame;
		public int scoreKaramatsuBonus;

		// TuningParamのセット
		public void SetData(JsonData data)
		{
			// Values are read as JSON strings, hence the cast to string before int.Parse.
			scoreRate1 = int.Parse((string)data["score_rate_1"]);
			expRate1 = int.Parse((string)data["exp_rate_1"]);
			scoreRate2 = int.Parse((string)data["score_rate_2"]);
			expRate2 = int.Parse((string)data["exp_rate_2"]);
			scoreRate3 = int.Parse((string)data["score_rate_3"]);
			expRate3 = int.Parse((string)data["exp_rate_3"]);
			expRateGetCount = int.Parse((string)data["exp_rate_get_count"]);
			loveRateGetCount = int.Parse((string)data["love_rate_get_count"]);
			
			open2 = int.Parse((string)data["open_2"]);
			open3 = int.Parse((string)data["open_3"]);
			
			scoreOnePiece = int.Parse((string)data["score_one_piece"]);
			scoreUpperCombo = int.Parse((string)data["score_upper_combo"]);
			scoreFeverBonus = int.Parse((string)data["score_fever_bonus"]);
			expOneGame = int.Parse((string)data["exp_one_game"]);
			scoreKaramatsuBonus = int.Parse((string)data["score_karamatsu_bonus"]);
		}
	}

	// 推GETの管理
	public class GetLoveData
	{
		public int count;
		public int getLove1;
		public int getLove2;
		public int getLove3;
		
		// 推GETのセット
		public void SetData(JsonData data)
		{
			count = int.Parse((string)data["count"]);
			getLove1 = int.Parse((string)data["get_love_1"]);
			getLove2 = int.Parse((string)data["get_love_2"]);
			getLove3 = int.Parse((string)data["get_love_3"]);
		}
	}

	// TuningParamの一元管理用
	public class TuningParamRepositories : Singleton<TuningParamRepositories>
	{
		private TuningParamData _tuningParamData;
		private List<GetLoveData> _getLoves;
		
		public TuningParamRepositories()
		{
			_getLoves = new List<GetLoveData>();
		}
	
		// TuningParamの取得とセット
		public void SetTuningParamMasterWithJsonData(JsonData data)
		{
			// Created on the first call and overwritten in place later, so a reference from
			// GetTuningParamData stays current; before any call the getter returns null.
			if (_tuningParamData == null) {
				_tuningParamData = new TuningParamData();
			}
			
			_tuningParamData.SetData (data);
		}
		
		// TuningParamの取得
		public TuningParamData GetTuningParamData()
		{
			return _tuningParamData;
		}

		// 推GET取得とセット
		public void SetGetLoveMasterWithJsonData(JsonData data)
		{
			// data is a JSON array of rows; a row whose count matches a stored entry updates it,
			// others are appended. Example: stored counts 1 and 5, incoming 5 and 10 update 5 and
			// add 10.
			for (int i = 0, n = data.Count; i < n; i++) {
				bool isAdd = false;
				for (int j = 0, m = _getLoves.Count; j < m; j++) {
					if (int.Parse((string)data[i]["count"]) == _getLoves[j].count) {
						_getLoves[j].SetData (data[i]);
						isAdd = true;
						break;
					}
				}
				if (!isAdd) {
					GetLoveData getLove = new GetLoveData();
					getLove.SetData (data [i]);
					_getLoves.Add (getLove);
				}
			}
		}
		
		// 推GET取得
		public List<GetLoveData> GetLoveData()
		{
			return _getLoves;
		}
	}
}
