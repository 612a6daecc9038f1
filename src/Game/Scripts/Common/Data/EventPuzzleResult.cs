/*
 * Data classes for score-attack events, plus the EventRepositories singleton that caches them.
 * Each data class fills itself from a LitJson node through SetData and parses its numeric fields
 * from strings. Most of the repository's Set methods merge a server array into a list by updating
 * the entry with the same ID in place and appending new ones. References handed out by the Get
 * methods therefore stay live across refreshes. EventPuzzleResult reads the end-of-puzzle response
 * and answers next-reward questions by scanning the repository's point-reward list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Framework.Utils;
//スコアアタック用
namespace Game.Scripts.Common.Data
{
//報酬データ
	public class RemunerationData
	{
		//報酬アイテム名、キャラ名
		public string name = string.Empty;

		//アイテム数
		public int num;


        public RemunerationData(string name_, int num_ ) {
			name = name_;
			num = num_;
			
        }
	}
//報酬ランキングデータ
    public class RemunerationHighscoreData
    {
        //報酬ID
        public int id = 0;

        //ランキング
        public int ranking = 0;

		//報酬名
		public string remunerationName = string.Empty;

		//報酬から取得できるキャラ名の一覧
		public List<int> characterIds = new List<int>();

		//報酬アイテムの一覧
		public List<RemunerationData> remunerations = new List<RemunerationData>();

		/**実装**/
        public RemunerationHighscoreData() { }

        /// <summary>
        /// Appends to characterIds and remunerations without clearing them, so calling it twice on
        /// the same object doubles both lists; the repository clears them before it reuses an
        /// entry.
        /// </summary>
        public void SetData(LitJson.JsonData data)
        {
			//報酬ID
            this.id = int.Parse((string)data["id"]);
			//報酬ランキング
            this.ranking = int.Parse((string)data["ranking"]);

			//報酬名
            this.remunerationName = (string)data["remuneration_name"];

            
			//キャラ・アイテムのデータ一覧を作成。10個作ったけど、基本3～5個ぐらい。
			for (int i = 1; i <= 10; i++)
			{
				//取得アイテムデータ取得用Key
				string key1 = "remunerations" + i;
				//取得アイテムの個数データ取得用Key
				string key2 = "remunerations_num" + i;

				// Only slots 1 to 10 are read, and a slot counts only if both its name key and its
				// number key are present; a slot with just one of them is skipped. Gaps are
				// allowed: if only slots 1 and 3 are present, two entries result.
				if (data.Keys.Contains(key1) && data.Keys.Contains(key2))
				{
					//"CHARA_***"（キャラIDの報酬）ってアイテム名になっていたら、キャラIDを別途管理してるListに格納していくよ。
					//LitJsonでのアイテム取得時、取りたいアイテムが無かった場合は「嘘の数値」が取得されるから、判定には使えないのだよ・・・。
                            if (((string)data[key1]).IndexOf("CHARA_") != -1)
                            {
                                // Any name containing "CHARA_" has every occurrence of that text
                                // removed and the rest parsed as a character ID, so "CHARA_25"
                                // gives 25. The paired count is ignored for characters, and a
                                // non-numeric remainder throws.
                                int charaId = int.Parse(((string)data[key1]).Replace("CHARA_", string.Empty));                                
                                characterIds.Add(charaId);
                            }
                            //キャラIDじゃなかった時、アイテムの名前・個数を追加していくよ。
                            else
                            {
                                // Items keep their name as sent and take their count from the
                                // matching remunerations_num slot.
                                remunerations.Add(new RemunerationData((string)data[key1], int.Parse((string)data[key2])));
                            }
				}
			}
			
        }



    }
//報酬ポイントデータ
    public class RemunerationPointData
    {
        //報酬ID
        public int id = 0;

        //獲得に必要なポイント
        public int score = 0;

		//報酬名
		public string remunerationName = string.Empty;

		//報酬から取得できるキャラ名の一覧
		public List<int> characterIds = new List<int>();

		//報酬アイテムの一覧
		public List<RemunerationData> remunerations = new List<RemunerationData>();

		/**実装**/
        public RemunerationPointData() { }

        /// <summary>
        /// Uses the same slot parsing as RemunerationHighscoreData.SetData, with score in place of
        /// ranking. It also only appends, so a reused object needs its lists cleared first.
        /// </summary>
        public void SetData(LitJson.JsonData data)
        {
            this.id = int.Parse((string)data["id"]);
            this.score = int.Parse((string)data["score"]);

            this.remunerationName = (string)data["remuneration_name"];

			//キャラ・アイテムのデータ一覧を作成。10個作ったけど、基本3～5個ぐらい。
			for (int i = 1; i <= 10; i++)
			{
				//取得アイテムデータ取得用Key
				string key1 = "remunerations" + i;
				//取得アイテムの個数データ取得用Key
				string key2 = "remunerations_num" + i;

				if (data.Keys.Contains(key1) && data.Keys.Contains(key2))
				{
					//"CHARA_***"（キャラIDの報酬）ってアイテム名になっていたら、キャラIDを別途管理してるListに格納していくよ。
					//LitJsonでのアイテム取得時、取りたいアイテムが無かった場合は「嘘の数値」が取得されるから、判定には使えないのだよ・・・。
                            if (((string)data[key1]).IndexOf("CHARA_") != -1)
                            {
                                int charaId = int.Parse(((string)data[key1]).Replace("CHARA_", string.Empty));                                
                                characterIds.Add(charaId);
                            }
                            //キャラIDじゃなかった時、アイテムの名前・個数を追加していくよ。
                            else
                            {
                                remunerations.Add(new RemunerationData((string)data[key1], int.Parse((string)data[key2])));
                            }
				}
			}
        }
    }

	//自分のスコアアタック用プレイヤー情報
	public class ScoreAttackPLayerInfo
	{
        //最大ハイスコア
        public int maxscore = 0;

        //たまってるハイスコア
        public int points = 0;

		//ユーザーID
        public string userId = string.Empty;

		//キャラクターID
		public int characterId = 1100;

		//獲得報酬（これはたぶんスコアアタックだけしか使わない・・・）
		public string getRemunerations = string.Empty;

		/**実装**/
        public ScoreAttackPLayerInfo() { }

        /// <summary>
        /// Overwrites all five fields from the node. The stored maximum comes from the "highscore"
        /// key, and characterId keeps its initial value only until this runs.
        /// </summary>
        public void SetData(LitJson.JsonData data)
        {

            
            this.userId = (string)data["user_id"];
            this.characterId = int.Parse((string)data["character_id"]);
            this.maxscore = int.Parse((string)data["highscore"]);
			this.points = int.Parse((string)data["points"]);
            this.getRemunerations = (string)data["get_remunerations"];

            
        }


	}

	//特殊クエストランキングデータ
    public class ScoreAttackRankingData : RankingData {
				
		/**実装**/
        public ScoreAttackRankingData() { }
	}	

	//スコアアタック、特殊クエスト終了時のレスポンス結果
	public class EventPuzzleResult
	{
        //獲得ポイント
        public int getPoint = 0;

        //たまってるハイスコア
        public int totalPoint = 0;
		
		//過去のハイスコア(新記録でのリザルト表示のために必要)
		public int maxScore = 0;

        //報酬データのリスト
        public List<RemunerationPointData> remunerations = new List<RemunerationPointData>();

		/**実装**/
        public EventPuzzleResult() { }

        /// <summary>
        /// Reads three parts of the response in order: puzzle_result for the points gained and the
        /// total, the remunerations array for the reward tiers, and event_user_info for maxScore.
        /// </summary>
        public void SetData(LitJson.JsonData data)
        {

            
			//ポイント
            LitJson.JsonData characterObject = data["puzzle_result"];
            this.getPoint = int.Parse((string)characterObject["get_points"]);
			this.totalPoint = int.Parse((string)characterObject["total_points"]);

			//報酬更新
            this.remunerations.Clear();
            // The old list is cleared before it is replaced, so code still holding the previous
            // list sees it emptied rather than stale. The new list is filled in response order and
            // stays empty for an empty array.
            this.remunerations = new List<RemunerationPointData>();
            LitJson.JsonData remunerationObject = data["remunerations"];
            int remunerationCount = remunerationObject.Count;
            for (int i = 0; i < remunerationCount; i++)
            {
                RemunerationPointData remunerationData = new RemunerationPointData();
                remunerationData.SetData(remunerationObject[i]);
                this.remunerations.Add(remunerationData);
            }

			LitJson.JsonData userInfoObject = data["event_user_info"];
            // maxScore is read last, so if this value fails to parse, the points and rewards above
            // have already been updated.
            this.maxScore = int.Parse((string)userInfoObject["maxscore"]);

        }
		
		/// <summary>
		/// Returns the points still needed for the next reward tier, which is the tier's score
		/// minus point. With tiers stored as 100, 300, 500 and point 250, the next tier is 300 and
		/// the result is 50. With point 500 no tier exceeds it and the result is 0, the same as
		/// when the repository holds no tiers.
		/// </summary>
		public int GetNecessaryNextRemunerationPoint(int point)
        {
            RemunerationPointData nextRemunerationData = GetNextRemuneration(point);
            if (nextRemunerationData != null)
            {
                return nextRemunerationData.score - point;
            }
			
			return 0;
        }
		
        /// <summary>
        /// Scans the repository's point-reward list, not this object's remunerations, and returns
        /// the first entry in stored order whose score is strictly greater than point. It returns
        /// the lowest qualifying tier only when that list is stored in ascending score order,
        /// because nothing here sorts it.
        /// </summary>
        public RemunerationPointData GetNextRemuneration(int point)
        {
            List<RemunerationPointData> list = EventRepositories.Instance.GetRemunerationPointData();
            int count = list.Count;
            for (int i = 0; i < count; i++)
            {
                // The test is strictly greater, so a point equal to a tier's score counts as
                // already reached: point 300 against tiers 100, 300, 500 returns the 500 tier.
                if (list[i].score > point)
                {
                    return list[i];
                }
            }
        
            return null;
        }

        public void Log() {
			int count = remunerations.Count;

			for (int i = 0; i < count; i++) {
			}
			
        }


	}

	//報酬決定方法取得用データ
	public class RemunerationItemMst
    {
        //ID
        public int id;

		//下限順位
		public int minRank;

		//上限順位
		public int maxRank;

		//報酬名
		public string itemName;

		/**実装**/
        public RemunerationItemMst() { }

        /// <summary>
        /// Parses the rank band and item name; each numeric field is a string in the JSON and goes
        /// through int.Parse.
        /// </summary>
        public void SetData(LitJson.JsonData data)
        {
            this.id = int.Parse((string)data["id"]);
            this.minRank = int.Parse((string)data["min_rank"]);
            this.maxRank = int.Parse((string)data["max_rank"]);
            this.itemName = (string)data["item_name"];
        }


	}


    //リモデル仕様のため、一時的に追加________________________________


    //イベント一覧データ
    public class EventCharacterMst
    {
        public int eventId;
        public int characterId;
        public int kind;
        public int rate;
        public int skillRate;
        public string description;

        public EventCharacterMst() { }

        /// <summary>
        /// Fills every field from a master row; character_id is also the key that
        /// SetEventCharacterMst merges on.
        /// </summary>
        public void SetData(LitJson.JsonData data)
        {
            this.eventId = int.Parse((string)data["event_id"]);
            this.characterId = int.Parse((string)data["character_id"]);
            this.kind = int.Parse((string)data["kind"]);
            this.rate = int.Parse((string)data["rate"]);
            this.skillRate = int.Parse((string)data["skill_rate"]);
            this.description = (string)data["description"];
        }

    }
    /// <summary>
    /// Singleton cache of event, reward and ranking data. The Get methods return the stored lists
    /// and objects themselves, not copies, so callers see later merges, and any change a caller
    /// makes alters the cache.
    /// </summary>
    public class EventRepositories : Singleton<EventRepositories>
    {
        /**定数**/
        public bool IsEvent
        {
            get
            {
                // ALL is cast to int and back to the enum, so the argument is Kind.ALL. IsEvent is
                // therefore true when any event of any kind is within its period now.
                int eventKind = (int)EventData.Kind.ALL;
                return GetEventDataWithinPeriod((EventData.Kind)eventKind).Count > 0;
            }
        }



        /**変数**/
        private List<EventData> _eventData = new List<EventData>();

        /// <summary>
        /// Persists the timestamp captured by the last CheckGetEventData call, not the time of this
        /// call. Call CheckGetEventData first; otherwise the initial DateUtil.UNIX_EPOCH_STR value
        /// is stored.
        /// </summary>
        public void SetEventDataGetted()
        {
			PlayerPrefs.SetString("__Pazzmatsu__lastDateGetEventData_", _lastCheckDate);
			PlayerPrefs.Save();
        }

        private string _lastCheckDate = DateUtil.UNIX_EPOCH_STR;
        /// <summary>
        /// Returns true when the last saved fetch falls in a different clock hour from now,
        /// comparing year, month, day and hour. A save at 10:59 with now at 11:00 gives true; a
        /// save at 10:05 with now at 10:55 gives false. With nothing saved, DateUtil.UNIX_EPOCH_STR
        /// is what gets compared.
        /// </summary>
        public bool CheckGetEventData()
        {

            string lastGetDateString = PlayerPrefs.GetString("__Pazzmatsu__lastDateGetEventData_", DateUtil.UNIX_EPOCH_STR);
            DateTime lastGetDate = DateUtil.DateStringToDateTime(lastGetDateString);
            DateTime currentDate = AppDirector.Instance.GetCurrentDateTime();
            // Records the current time in the stored format, for SetEventDataGetted to save later.
            _lastCheckDate = DateUtil.DateTimeToDateString(currentDate, "yyyy-MM-dd HH:mm:ss");
            if (lastGetDate.Year != currentDate.Year
                || lastGetDate.Month != currentDate.Month
                 || lastGetDate.Day != currentDate.Day
                  || lastGetDate.Hour != currentDate.Hour)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Upserts by event_id: a row whose ID matches a cached event refreshes that object in
        /// place, and any other row is appended as a new EventData. Events missing from the
        /// response are kept, so nothing is removed here. The inner scan is linear, so n rows
        /// against m cached events cost about n times m comparisons.
        /// </summary>
        public void SetEventData(LitJson.JsonData data)
        {
            int count = data.Count;
            for (int i = 0; i < count; i++)
            {
                bool updated = false;
                // domainCount is read again for each row, so events appended earlier in the same
                // batch are matched too. Two rows with the same ID leave a single entry holding
                // the later row.
                int domainCount = this._eventData.Count;
                for (int j = 0; j < domainCount; j++)
                {
                    if (int.Parse((string)data[i]["event_id"]) == this._eventData[j].eventId)
                    {
                        this._eventData[j].SetData(data[i]);
                        updated = true;
                        break;
                    }
                }
				
                if (updated == false)
                {
					EventData tmpData = new EventData();
					tmpData.SetData(data[i]);
					_eventData.Add(tmpData);
                }
            }

        }

        public List<EventData> GetEventData()
        {
            return _eventData;
        }

        /// <summary>
        /// Linear search that returns the first event with that ID, or null.
        /// </summary>
        public EventData GetEventDataById(int eventId)
        {
            int domainCount = this._eventData.Count;
            for (int i = 0; i < domainCount; i++)
            {
                if (this._eventData[i].eventId == eventId)
                {
                    return this._eventData[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Requires an exact kind match. Passing Kind.ALL here matches only events whose kind is
        /// 999, whereas the period filter treats ALL as no filter.
        /// </summary>
        public List<EventData> GetEventDataByKind(EventData.Kind kind)
        {
            List<EventData> list = new List<EventData>();
            int count = _eventData.Count;
            for (int i = 0; i < count; i++)
            {
                if (_eventData[i].kind == (int)kind)
                {
                    list.Add(_eventData[i]);
                }
            }
            return list;
        }


        /// <summary>
        /// Keeps events for which DateUtil.IsWithinPeriod(start, end, now) holds, using the app's
        /// current time. ALL accepts every kind, and any other value needs an exact kind match.
        /// Each call returns a new list.
        /// </summary>
        public List<EventData> GetEventDataWithinPeriod(EventData.Kind kind = EventData.Kind.ALL)
        {
            DateTime currentTime = AppDirector.Instance.GetCurrentDateTime();
            List<EventData> list = new List<EventData>();
            int count = _eventData.Count;
            for (int i = 0; i < count; i++)
            {
                if (DateUtil.IsWithinPeriod(this._eventData[i].start, this._eventData[i].end, currentTime))
                {
                    if (kind == EventData.Kind.ALL)
                    {
                        list.Add(_eventData[i]);
                    }
                    else if ((int)kind == _eventData[i].kind)
                    {
                        list.Add(_eventData[i]);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Takes the events for which DateUtil.Compare(now, end) returns -1 and filters them by
        /// kind as GetEventDataWithinPeriod does. It then sorts them by start with the same
        /// comparer and returns the first, or null when none qualify.
        /// </summary>
        public EventData GetNextEventData(EventData.Kind kind = EventData.Kind.ALL)
        {
            DateTime currentTime = AppDirector.Instance.GetCurrentDateTime();
            List<EventData> list = new List<EventData>();
            int count = _eventData.Count;
            for (int i = 0; i < count; i++)
            {
                if (DateUtil.Compare(currentTime, this._eventData[i].end) == -1)
                {
                    if (kind == EventData.Kind.ALL)
                    {
                        list.Add(_eventData[i]);
                    }
                    else if ((int)kind == this._eventData[i].kind)
                    {
                        list.Add(_eventData[i]);
                    }
                }
            }
			
            EventData nextEventData = null;
            if (list.Count > 0)
            {
                list.Sort(delegate(EventData data1, EventData data2)
                {
                    return DateUtil.Compare(data1.start, data2.start);
                });
                nextEventData = list[0];
            }



            return nextEventData;
        }



        /// <summary>
        /// スコアアタックプレイヤー情報
        /// </summary>
        private ScoreAttackPLayerInfo _scoreAttackPlayerInfo = new ScoreAttackPLayerInfo();
        /// <summary>
        /// Overwrites the single cached player-info object in place, so a reference taken earlier
        /// from GetScoreAttackPlayerInfo shows the new data.
        /// </summary>
        public void SetScoreAttackPlayerInfo(LitJson.JsonData data)
        {
            _scoreAttackPlayerInfo.SetData(data);
        }

        public ScoreAttackPLayerInfo GetScoreAttackPlayerInfo()
        {
            return _scoreAttackPlayerInfo;
        }

		//過去の自分のスコアアタック情報
        private ScoreAttackRankingData _scoreAttackPastMyPlayerInfo = new ScoreAttackRankingData();
        /// <summary>
        /// Refreshes the past own-ranking entry in place in the same way, through the SetData
        /// inherited from RankingData.
        /// </summary>
        public void SetScoreAttackPastMyRankingData(LitJson.JsonData data)
        {
            _scoreAttackPastMyPlayerInfo.SetData(data);
        }

        public ScoreAttackRankingData GetScoreAttackPastMyRankingData()
        {
            return _scoreAttackPastMyPlayerInfo;
        }


		//リモデルスコアアタック用　報酬ランキングデータ
        private List<RemunerationHighscoreData> _remunerationHighScoreData = new List<RemunerationHighscoreData>();
        /// <summary>
        /// Upserts by id like SetEventData. A matched entry has its characterIds and remunerations
        /// cleared first, because RemunerationHighscoreData.SetData only appends to them. Entries
        /// absent from the response stay.
        /// </summary>
        public void SetRemunerationHighscoreData(LitJson.JsonData data)
        {
            int count = data.Count;
            for (int i = 0; i < count; i++)
            {
                bool updated = false;
                int sCount = _remunerationHighScoreData.Count;
                for (int j = 0; j < sCount; j++)
                {
                    if (int.Parse((string)data[i]["id"]) == _remunerationHighScoreData[j].id)
                    {
                        _remunerationHighScoreData[j].characterIds.Clear();
                        _remunerationHighScoreData[j].remunerations.Clear();
                        _remunerationHighScoreData[j].SetData(data[i]);
                        updated = true;
                        break;
                    }
                }
                if (updated == false)
                {
                    RemunerationHighscoreData setData = new RemunerationHighscoreData();
                    setData.SetData(data[i]);
                    _remunerationHighScoreData.Add(setData);
                }
            }
        }

        public List<RemunerationHighscoreData> GetRealRemunerationHighscoreData()
        {

            return _remunerationHighScoreData;
        }

        /// <summary>
        /// Builds the banner text from the leading run of entries that share the first entry's
        /// reward name. Names A, A, B give rankingCount 2 and "TOP2"; names A, B give 1. It needs
        /// at least one entry and uses the list in stored order, without sorting by ranking.
        /// </summary>
        public string GetHighScoreRemurationName()
        {
            //はじめの報酬名
            string firstRemunetionName = _remunerationHighScoreData[0].remunerationName;
            int listCount = _remunerationHighScoreData.Count;
            int rankingCount = 1;
            for (int i = 1; i < listCount; i++)
            {
                // The loop stops at the first name change, so a later repeat of the first name, as
                // in A, B, A, is not counted.
                if (_remunerationHighScoreData[i - 1].remunerationName != _remunerationHighScoreData[i].remunerationName)
                {
                    break;
                }
                rankingCount = i + 1;
            }
            string result = "TOP" + rankingCount + "の方には、「" + firstRemunetionName + "」をプレゼント！";
            return result;
        }

		//リモデルスコアアタック用ポイント報酬データ
        private List<RemunerationPointData> _remunerationPointData = new List<RemunerationPointData>();
        /// <summary>
        /// Uses the same upsert-and-clear pattern as SetRemunerationHighscoreData. New tiers are
        /// appended at the end, and that stored order is what GetNextRemuneration scans.
        /// </summary>
        public void SetRemunerationPointData(LitJson.JsonData data)
        {
            int count = data.Count;
            for (int i = 0; i < count; i++)
            {
                bool updated = false;
                int sCount = _remunerationPointData.Count;
                for (int j = 0; j < sCount; j++)
                {
                    if (int.Parse((string)data[i]["id"]) == _remunerationPointData[j].id)
                    {
                        _remunerationPointData[j].characterIds.Clear();
                        _remunerationPointData[j].remunerations.Clear();
                        _remunerationPointData[j].SetData(data[i]);
                        updated = true;
                        break;
                    }
                }
                if (updated == false)
                {
                    RemunerationPointData setData = new RemunerationPointData();
                    setData.SetData(data[i]);
                    _remunerationPointData.Add(setData);
                }
            }
        }

        public List<RemunerationPointData> GetRemunerationPointData()
        {
            return _remunerationPointData;
        }


		//スコアアタック用　現在のランキングデータ
        private List<ScoreAttackRankingData> _realScoreAttackRankings = new List<ScoreAttackRankingData>();
        /// <summary>
        /// Writes each row to position start + i, and rows past the current end are appended. With
        /// 20 rows cached and start 20, ten rows become positions 20 to 29. When start exceeds the
        /// count, rows still land at the end: start 50 on an empty list puts them at 0 to 9. The
        /// list is then sorted by ranking, so on the next call positions follow ranking, not fetch
        /// order.
        /// </summary>
        public void SetRealScoreAttackRankingData(LitJson.JsonData data, int start)
        {
            int count = data.Count;
            for (int i = 0; i < count; i++)
            {
                int index = start + i;
                if (index >= _realScoreAttackRankings.Count)
                {
                    ScoreAttackRankingData setData = new ScoreAttackRankingData();
                    setData.SetData(data[i]);
                    _realScoreAttackRankings.Add(setData);
                }
                else
                {
                    _realScoreAttackRankings[index].SetData(data[i]);
                }
            }
            _realScoreAttackRankings.Sort(delegate(ScoreAttackRankingData a, ScoreAttackRankingData b)
                {
                    // Sorts by ascending ranking; List.Sort is not stable, so entries with equal
                    // rankings can come out in either order.
                    return a.ranking - b.ranking;
                });
        }

        public List<ScoreAttackRankingData> GetRealScoreAttackRankingData()
        {
            return _realScoreAttackRankings;
        }

        /// <summary>
        /// Clears the old list before replacing it, so any list obtained earlier from
        /// GetRealScoreAttackRankingData is emptied and no longer tied to the cache. Later sets go
        /// to the new list.
        /// </summary>
        public void ResetRealScoreAttackRankingData()
        {
            _realScoreAttackRankings.Clear();
            _realScoreAttackRankings.Capacity = 0;
            _realScoreAttackRankings = new List<ScoreAttackRankingData>();
        }

		//スコアアタック用　過去のランキングデータ（日別）
        private Dictionary<int, Dictionary<int, ScoreAttackRankingData>> _pastScoreAttackRankings = new Dictionary<int, Dictionary<int, ScoreAttackRankingData>>();
        /// <summary>
        /// Stores rows per day, keyed by the absolute index start + i, and creates the day's
        /// dictionary on first use. An existing index is refreshed in place. Nothing is sorted, and
        /// gaps between fetched pages remain as missing keys.
        /// </summary>
        public void SetPastScoreAttackRankingData(int day, int start, LitJson.JsonData data)
        {
            if (!_pastScoreAttackRankings.ContainsKey(day))
            {
                _pastScoreAttackRankings.Add(day, new Dictionary<int, ScoreAttackRankingData>());
            }
            // These log lines only record the batch size, each index and whether it was already
            // cached; they do not affect storage.
            Qualaro.Unity.Utils.QUALARO_Debug.WriteLogToFile("通信\u3000：： " + data.Count, string.Empty);
            Debug.Log("_pastScoreAttackRankings[day].count\u3000：： " + _pastScoreAttackRankings[day].Count);
            int count = data.Count;
            for (int i = 0; i < count; i++)
            {
                int index = start + i;
                Qualaro.Unity.Utils.QUALARO_Debug.WriteLogToFile("取得Index\u3000:: " + index, string.Empty);
                Qualaro.Unity.Utils.QUALARO_Debug.WriteLogToFile("被ってる？？\u3000:: " + _pastScoreAttackRankings[day].ContainsKey(index), string.Empty);
                if (!_pastScoreAttackRankings[day].ContainsKey(index))
                {
                    ScoreAttackRankingData setData = new ScoreAttackRankingData();
                    setData.SetData(data[i]);
                    _pastScoreAttackRankings[day].Add(index, setData);
                }
                else
                {
                    _pastScoreAttackRankings[day][index].SetData(data[i]);
                }
            }
        }

        /// <summary>
        /// Returns every cached row for the day in the dictionary's enumeration order, or an empty
        /// list for an unknown day.
        /// </summary>
        public List<ScoreAttackRankingData> GetPastScoreAttackDataByDay(int day)
        {
            List<ScoreAttackRankingData> list = new List<ScoreAttackRankingData>();
            if (_pastScoreAttackRankings.ContainsKey(day))
            {
                foreach (int key in _pastScoreAttackRankings[day].Keys)
                {
                    list.Add(_pastScoreAttackRankings[day][key]);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns cached rows with indices from max(start, 0) up to, but not including, that value
        /// plus count, in index order, and skips indices never fetched. start -5 with count 10
        /// reads indices 0 to 9, and a zero or negative count returns an empty list. Each index
        /// scans all keys, so the cost grows with count times the number of cached rows.
        /// </summary>
        public List<ScoreAttackRankingData> GetPastScoreAttackDataByDayLimit(int day, int start, int count)
        {
            List<ScoreAttackRankingData> list = new List<ScoreAttackRankingData>();
            int startIndex = start < 0 ? 0 : start;
            int endIndex = startIndex + count;
            if (_pastScoreAttackRankings.ContainsKey(day))
            {
                for (int i = startIndex; i < endIndex; i++)
                {
                    foreach (int key in _pastScoreAttackRankings[day].Keys)
                    {
                        if (i == key)
                        {
                            list.Add(_pastScoreAttackRankings[day][key]);
                        }
                    }
                }
            }
            return list;
        }



		//リモデル報酬決定方法
        private List<RemunerationItemMst> _remunerationItemMst = new List<RemunerationItemMst>();
        /// <summary>
        /// Upserts rank-band rows by id; nothing is cleared first, because
        /// RemunerationItemMst.SetData overwrites every field.
        /// </summary>
        public void SetRemunerationItemData(LitJson.JsonData data)
        {
            int count = data.Count;
            for (int i = 0; i < count; i++)
            {
                bool updated = false;
                int sCount = _remunerationItemMst.Count;
                for (int j = 0; j < sCount; j++)
                {
                    if (int.Parse((string)data[i]["id"]) == _remunerationItemMst[j].id)
                    {
                        _remunerationItemMst[j].SetData(data[i]);
                        updated = true;
                        break;
                    }
                }
                if (updated == false)
                {
                    RemunerationItemMst setData = new RemunerationItemMst();
                    setData.SetData(data[i]);
                    _remunerationItemMst.Add(setData);
                }
            }
        }

        public List<RemunerationItemMst> GetRemunerationItemData()
        {
            return this._remunerationItemMst;
        }

        //イベントキャラクターリスト
        private List<EventCharacterMst> _eventCharacterMst = new List<EventCharacterMst>();

        /// <summary>
        /// Upserts by character_id, not by event_id, so a character listed under two events keeps a
        /// single entry holding whichever row came last.
        /// </summary>
        public void SetEventCharacterMst(LitJson.JsonData data)
        {
            int count = data.Count;
            for (int i = 0; i < count; i++)
            {
                bool updated = false;
                int sCount = _eventCharacterMst.Count;
                for (int j = 0; j < sCount; j++)
                {
                    if (int.Parse((string)data[i]["character_id"]) == _eventCharacterMst[j].characterId)
                    {
                        _eventCharacterMst[j].SetData(data[i]);
                        updated = true;
                        break;
                    }
                }

                if (updated == false)
                {
                    EventCharacterMst setData = new EventCharacterMst();
                    setData.SetData(data[i]);
                    _eventCharacterMst.Add(setData);
                }
            }
        }

        public List<EventCharacterMst> GetEventCharacterMst()
        {
            return _eventCharacterMst;
        }

        /// <summary>
        /// Linear search by character ID that returns the first match or null.
        /// </summary>
        public EventCharacterMst GetEventCharacterMstId(int characterId)
        {
            int domainCount = this._eventCharacterMst.Count;
            for (int i = 0; i < domainCount; i++)
            {
                if (this._eventCharacterMst[i].characterId == characterId)
                {
                    return this._eventCharacterMst[i];
                }
            }
            return null;
        }

    }



}
