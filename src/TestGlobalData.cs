/*
 * Keeps game-wide state in one singleton: session values held only in memory, and player progress
 * stored in Unity PlayerPrefs. Persisted properties write their value under a fixed key and call
 * PlayerPrefs.Save in the setter, while the constructor reads the backing fields straight from
 * those keys. World clears, quest results, yuruball flags and high scores are dictionaries keyed
 * by the ID as a string and stored as LitJson JSON strings. Each Save method changes one entry and
 * rewrites the whole dictionary; each Load method returns null when nothing is stored, and the
 * constructor then uses an empty dictionary. Allinit resets this progress.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using Framework.Action;
using Game.Scripts.Common.Data;

/// <summary>
/// ゲームグローバルデータ
/// </summary>
public class TestGlobalData : Singleton<TestGlobalData>
{
		/// <summary>
		/// The maxstage.
		/// </summary>
		public	int maxstage = 80 ;	//ステージ分のオーディオデータ数
	    /// <summary>
		/// ゲーム難易度を管理するための列挙型
		/// </summary>
		public enum GameDifficulty
		{
			Easy,
			Normal,
			Hard
		}
		public float lastPostCheckTime;
		public GameDifficulty gameDifficulty;
		public int eventBonusPoint; // イベントのボーナスポイント
		public static readonly string EXTEND_PLAY_TIME="EXTEND_TIME";			//ゲーム時間延長
		public static readonly string SCORE_POINT_UP="SCORE_POINT_UP";			//スコアアップ
		public static readonly string EXTEND_FEVER_TIME="EXTEND_FEVER_TIME";	//フィーバータイム延長
		public static readonly string OSHI_POINT_UP="OSHI_POINT_UP";			//推ポイントアップ
		public static readonly string EVENT_BONUS_UP_ITEM3="TOKKO_POINT_UP_3";	//イベントポイントボーナスアップ3
		public static readonly string EVENT_BONUS_UP_ITEM5="TOKKO_POINT_UP_5";	//イベントポイントボーナスアップ5
        public static readonly string EXPERIENCE_POINT_UP = "EXPERIENCE_POINT_UP"; //経験値アップ
        public static readonly string USE_SPECIAL_BLOCK = "USE_SPECIAL_BLOCK";

		private int _userExperience;
		/// <summary>
		/// ユーザー経験値
		/// </summary>
		public int UserExperience
		{
			get {	return _userExperience; }
			set
			{
				_userExperience = value;
				// Every assignment writes and flushes PlayerPrefs at once, so each update costs a
				// save to storage; the other persisted setters below follow the same pattern.
				PlayerPrefs.SetInt("__TestGlobalData__UserExperience__", _userExperience);
				PlayerPrefs.Save();
			}
		}
		
		/// <summary>
		/// Retry flag
		/// </summary>
		public bool RetryFlag;
		
		private int _stageID;
		/// <summary>
		/// ステージID
		/// </summary>
		public int StageID
		{
			get {	return 1; }
			set
			{
				_stageID = value;
				PlayerPrefs.SetInt("__TestGlobalData__StageID__", _stageID);
				PlayerPrefs.Save();
			}
		}

	/// <summary>
	/// Review書きましたフラグ
	/// </summary>
	public	int	openpostflag ;
	
	/// <summary>
	/// メニューフラグ
	/// </summary>
	public	bool	MenuOpeningflag ;
	/// <summary>
	/// パスCAMERA
	/// </summary>
	private	int	_nextStageCamera ;	//次のステージ用カメラID格納
	public	int NextStageCamera
	{
		get {	return _nextStageCamera; }
			set
			{
				_nextStageCamera = value;
			PlayerPrefs.SetInt("__TestGlobalData__NextStageCamera__", _nextStageCamera);
				PlayerPrefs.Save();
			}
	}
	
	/// <summary>
	/// MAXステージ
	/// </summary>
	private	int	_maxStageID ;	//MAXのステージ
	public	int MaxStageID
	{
		get {	return _maxStageID; }
		set
		{
			_maxStageID = value;
			PlayerPrefs.SetInt("__TestGlobalData__MaxStageID__", _maxStageID);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// ライフ
	/// </summary>
	public	int	Life
	{
		// Nothing is kept here: reads and writes go to the item count under
		// ItemDataRepositories.LIFE_MAX.
		get {	return ItemDataRepositories.Instance.GetItemCount( ItemDataRepositories.LIFE_MAX ); }
		set
		{
			ItemDataRepositories.Instance.SetItemCount( ItemDataRepositories.LIFE_MAX, value );
		}

	}

	public	int	_NextStageFlag ;//次のステージにいけたかどうか。
	public	int NextStageFlag
		{
			get {	return _NextStageFlag; }
			set
			{
				_NextStageFlag = value;
			PlayerPrefs.SetInt("__TestGlobalData__NextStageFlag__", _NextStageFlag);
				PlayerPrefs.Save();
			}

		}


	/// <summary>
	/// 次ステージへのベースの高さ格納用.
	/// </summary>
	private	 float	_prevShitoPosY ;
	public	float prevShitoPosY
	{
		get {	return _prevShitoPosY; }
		set
		{
			_prevShitoPosY = value;
			PlayerPrefs.SetFloat("__TestGlobalData__prevShitoPosY", _prevShitoPosY);
			PlayerPrefs.Save();
		}
		
	}
	
	/// <summary>
	/// 次ステージへのベースの横位置格納用.
	/// </summary>
	private	 float	_prevShitoPosX ;
	public	float prevShitoPosX
		{
			get {	return _prevShitoPosX; }
			set
			{
				_prevShitoPosX = value;
				PlayerPrefs.SetFloat("__TestGlobalData__prevShitoPosX", _prevShitoPosX);
				PlayerPrefs.Save();
			}
			
		}



        /// <summary>
        /// 継続ログイン日数
        /// </summary>
        private int _ContinuityLoginDay;
        public int ContinuityLoginDay
        {
            get { return _ContinuityLoginDay; }
            set
            {
                _ContinuityLoginDay = value;
                PlayerPrefs.SetInt("LoginBonus_ContinuityLoginDay", _ContinuityLoginDay);
                PlayerPrefs.Save();
            }
        }
        private int _AfterReview;
        public int AfterReview
        {
            get { return _AfterReview; }
            set
            {
                _AfterReview = value;
                PlayerPrefs.SetInt("__TestGlobalData__AfterReview__", _AfterReview);
                PlayerPrefs.Save();
            }
        }
        private int _ReviewEnd;
        public int ReviewEnd
        {
            get { return _ReviewEnd; }
            set
            {
                _ReviewEnd = value;
                PlayerPrefs.SetInt("__TestGlobalData__ReviewEnd__", _ReviewEnd);
                PlayerPrefs.Save();
            }
        }
        private int _LifeFlag;
        public int LifeFlag
        {
            get { return _LifeFlag; }
            set
            {
                _LifeFlag = value;
                PlayerPrefs.SetInt("__TestGlobalData__LifeFlag__", _LifeFlag);
                PlayerPrefs.Save();
            }
        }
        private int _OpenInfoFlag;
        public int OpenInfoFlag
        {
            get { return _OpenInfoFlag; }
            set
            {
                _OpenInfoFlag = value;
                PlayerPrefs.SetInt("__TestGlobalData__OpenInfoFlag__", _OpenInfoFlag);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// FBWebViewの立ち上げフラグ
        /// </summary>
        private int _FBFlag;
        public int FBFlag
        {
            get { return _FBFlag; }
            set
            {
                _FBFlag = value;
                PlayerPrefs.SetInt("__TestGlobalData__FBFlag__", _FBFlag);
                PlayerPrefs.Save();
            }
        }

	/// <summary>
	/// 新着のお知らせ.
	/// </summary>
	private	int	_NewMassageCount ;
	public	int NewMassageCount
		{
			get {	return _NewMassageCount; }
			set
			{
				_NewMassageCount = value;
				PlayerPrefs.SetInt("__TestGlobalData__NewMassageCount__", _NewMassageCount);
				PlayerPrefs.Save();
			}
			
		}
		/// <summary>
		/// Goes through the setter so the zero is persisted as well.
		/// </summary>
		public	void	clearnewmassage()
		{
		NewMassageCount = 0;


		}

		/// <summary>
		/// ワールドクリアデータ
		/// </summary>
		public Dictionary<string, bool> IsWorldClear;
		
		/// <summary>
	    /// 回答クリアデータ
		/// </summary>
		public Dictionary<string, bool[]> IsQuestClear;
		
		/// <summary>
		/// ハイスコアデータ
		/// </summary>
		public Dictionary<string, int> HighScores;
		
		/// <summary>
		/// 使用者ヨルシト
		/// </summary>
		public int SelectedYurushitoID;
		
		/// <summary>
		/// 使用者アイテム
		/// </summary>
		public Dictionary<string, string> SelectedItems;
		
		/// <summary>
		/// 取得済みゆるボールデータ
		/// </summary>
		public Dictionary<string, bool> IsGetYuruball;
		
		
		/// <summary>
		/// 選択している難易度
		/// </summary>
		private int _selectDifficulty;
		/// <summary>
		/// This and the properties after it are plain in-memory values and are not saved to
		/// PlayerPrefs.
		/// </summary>
		public int selectDifficulty
		{
			get { return _selectDifficulty; }
			set { _selectDifficulty = value; }
		}
		
		
		/// <summary>
		/// パズル結果スコア
		/// </summary>
		private int _puzzleResultScore;
		public int puzzleResultScore
		{
			get { return _puzzleResultScore; }
			set { _puzzleResultScore = value; }
		}
		
		/// <summary>
		/// パズル結果松イベントポイント
		/// </summary>
		private int _puzzleResultMatsuPoint;
		public int puzzleResultMatsuPoint
		{
			get { return _puzzleResultMatsuPoint; }
			set { _puzzleResultMatsuPoint = value; }
		}
		
		
		/// <summary>
		/// ボタンが押されたフラグ
		/// </summary>
		private bool _isButtonEnabled;
		public bool isButtonEnabled
		{
			get { return _isButtonEnabled; }
			set
			{
				_isButtonEnabled = value;
				if( _isButtonEnabled )
				{
					// Setting true asks CustomAction to run, after 0.25, a callback that sets the
					// flag back to false; setting false schedules nothing.
					CustomAction.Instance.CallWaitForSeconds(0.25f, () =>
					                                         {
						// Assigns false through the singleton's setter, which does not schedule
						// another reset because the value is false.
						Singleton<TestGlobalData>.Instance.isButtonEnabled = ( false );
					}
					                                        );
				}
			}
		}
		
		
		/// <summary>
		/// アップデート画面を各シーンに表示させるか
		/// </summary>
		private bool _displayUpdateFlg;
		public bool displayUpdateFlg
		{
			get { return _displayUpdateFlg; }
			set { _displayUpdateFlg = value; }
		}

		/// <summary>
		/// イベントID
		/// </summary>
		private int _eventId;
		public int eventId
		{
			get { return _eventId; }
			set { _eventId = value; }
		}
		
		/// <summary>
		/// イベントパズルフラグ
		/// </summary>
		private bool _isPuzzleEvent;
		public bool isPuzzleEvent
		{
			get { return _isPuzzleEvent; }
			set { _isPuzzleEvent = value; }
		}
		
		/// <summary>
		/// イベントパズル結果情報
		/// </summary>
		private EventPuzzleResult _eventPuzzleResult;
		public EventPuzzleResult eventPuzzleResult
		{
			get { return _eventPuzzleResult; }
			set { _eventPuzzleResult = value; }
		}
		
		public TestGlobalData()
		{
			// Each Load method returns null when its key is empty or missing, so every dictionary
			// is replaced by an empty one before use.
			IsWorldClear = LoadWorldClearData();
			if(IsWorldClear == null)
			{
				IsWorldClear = new Dictionary<string, bool>();
			}
			
			IsQuestClear = LoadQuestData();
			if(IsQuestClear == null)
			{
				IsQuestClear = new Dictionary<string, bool[]>();
			}
			
			IsGetYuruball = LoadIsGetYuruballData();
			if(IsGetYuruball == null)
			{
				IsGetYuruball = new Dictionary<string, bool>();
			}
			
			// Backing fields are assigned directly rather than through the setters, so loading
			// neither writes back nor calls PlayerPrefs.Save.
			_stageID = PlayerPrefs.GetInt("__TestGlobalData__StageID__", 0);
			
			
			_maxStageID = PlayerPrefs.GetInt("__TestGlobalData__MaxStageID__", 0);
			lastPostCheckTime = 0.0f;
			_NewMassageCount = PlayerPrefs.GetInt("__TestGlobalData__NewMassageCount__", 0);
			MenuOpeningflag = false;

			_nextStageCamera = PlayerPrefs.GetInt("__TestGlobalData__NextStageCamera__", 0);//次のステージ用カメラの格納ID

			// Defaults to 1, not 0, when the key has never been written.
			_ContinuityLoginDay = PlayerPrefs.GetInt("LoginBonus_ContinuityLoginDay", 1);///継続ログイン日数
			_AfterReview = PlayerPrefs.GetInt("__TestGlobalData__AfterReview__", 0);
			_ReviewEnd = PlayerPrefs.GetInt("__TestGlobalData__ReviewEnd__", 0);

			_LifeFlag = PlayerPrefs.GetInt("__TestGlobalData__LifeFlag__", 0);

		_prevShitoPosX = PlayerPrefs.GetFloat("__TestGlobalData__prevShitoPosX", 0.0f);
		_prevShitoPosY = PlayerPrefs.GetFloat("__TestGlobalData__prevShitoPosY", 0.0f);
			_FBFlag = PlayerPrefs.GetInt("__TestGlobalData__FBFlag__", 0); ///FBフラグ
            HighScores = LoadHiScoresData();
			if(HighScores == null)
			{
				HighScores = new Dictionary<string, int>();
			}
			
		}
		
		/// <summary>
		/// ゲームの情報をすべてリセットする
		/// </summary>
		public void Allinit()
		{
			//ワールドクリア
			IsWorldClear.Clear();
			IsWorldClear = new Dictionary<string, bool>();
			// Writes keys "1" to "10" as false; each call re-serialises and saves the whole
			// dictionary.
			for(int i=1;i <= 10;i++)
			{
				SaveWorldClear(i,false);
			}
			//クエストクリア
			IsQuestClear  = new Dictionary<string, bool[]>();
			SaveQuestData();
			
			IsGetYuruball.Clear();
			IsGetYuruball = new Dictionary<string, bool>();
			// Writes keys "1" to "400" as false, and every call saves again, so this loop runs 400
			// full serialisations and PlayerPrefs.Save calls.
			for (int i = 1; i <= 400; ++i) {
				SaveIsGetYuruball(i, false);
			}
			// HighScores is replaced and saved here, so the stored scores key holds the empty JSON
			// from now on.
			HighScores = new Dictionary<string, int>();
			SaveHighScoreData();
			
			// Set through the setters, so the zeros are persisted too.
			StageID= 0;
			MaxStageID=0;
			HighScores.Clear();
		}
		
		/// <summary>
		/// ハイスコアを保存する
		/// </summary>
		/// <param name="stageID"></param>
		/// <param name="highScores"></param>
		public void SaveHighScore(int stageID, int highScores)
		{
			// Concatenation turns the ID into the dictionary key, e.g. stage 12 becomes "12",
			// matching the string keys of the stored JSON object.
			string strStage = string.Empty + stageID;
			
			
			// Replaces any earlier score for the stage without comparing, so callers decide
			// whether the new value is higher.
			HighScores[strStage] = highScores;
			// クリア情報を保存する
			SaveHighScoreData();
		}
		
		/////////////////////////ハイスコア//////////////
		/// <summary>
		/// ハイスコアを読み込む
		/// </summary>
		private Dictionary<string, int> LoadHiScoresData()
		{
			string data = PlayerPrefs.GetString("__TestGlobalData__HiScores__", string.Empty);
			
			// A missing key returns the string.Empty default, which lands here and yields null.
			if(data == null || data.Length <= 0)
			{
				return null;
			}
			
			Dictionary<string, int> hiscoreData
				= JsonMapper.ToObject<Dictionary<string, int>>(data);
			
			return hiscoreData;
		}
		
		/// <summary>
		///ハイスコアを保存する
		/// </summary>
		public void SaveHighScoreData()
		{
			// The whole dictionary becomes one JSON string under a single key, so every save
			// rewrites all stages.
			string data = JsonMapper.ToJson(HighScores);
			PlayerPrefs.SetString("__TestGlobalData__HiScores__", data);
			
			PlayerPrefs.Save();
		}
			///////////////////////////////////////
		
		
		/// <summary>
		/// ゆるッチ２位４位５位をタッチしたかどうかをセーブする
		/// </summary>
		/// <param name="stageID"></param>
		/// <param name="isQuestClear"></param>
		public void SaveQuest(int stageID, bool[] isQuestClear)
		{
			// Used only when the stage has no earlier entry.
			bool[] result = new bool[isQuestClear.Length];
			
			string strStage = string.Empty + stageID;
			
			// 過去のクリア情報を取得する
			if (IsQuestClear.ContainsKey(strStage))
			{
				// Takes the stored array itself, so the OR below updates it in place.
				result = IsQuestClear[strStage];
			}
			
			// クエストの挑戦クリアTrueの設定
			for (int i = 0; i < isQuestClear.Length; i++)
			{
				// OR merge: a quest once cleared stays cleared. Example: stored {true,false,false}
				// with new {false,true,false} gives {true,true,false}.
				result[i] |= isQuestClear[i];
			}
			
			IsQuestClear[strStage] = result;
			
			// クリア情報を保存する
			SaveQuestData();
		}
		
		/// <summary>
		/// ゆるッチの記録を読み込む
		/// </summary>
		private Dictionary<string, bool[]> LoadQuestData()
		{
			string data = PlayerPrefs.GetString("__TestGlobalData__IsQuestClear__", string.Empty);
			
			if(data == null || data.Length <= 0)
			{
				return null;
			}
			
			Dictionary<string, bool[]> isQuestClear
				= JsonMapper.ToObject<Dictionary<string, bool[]>>(data);
			
			return isQuestClear;
		}
		
		
		/// <summary>
		/// ゆるッチの記録を保存する
		/// </summary>
		private void SaveQuestData()
		{
			string data = JsonMapper.ToJson(IsQuestClear);
			PlayerPrefs.SetString("__TestGlobalData__IsQuestClear__", data);
			
			PlayerPrefs.Save();
		}
		
		
	/// <summary>
	/// ワールドステージの情報をセーブする 
	/// </summary>
	/// <param name="worldID"></param>
	/// <param name="isWorldClear"></param>
		public void SaveWorldClear(int worldID, bool isWorldClear)
		{
			string strWorld = string.Empty + worldID;
			
			// Unlike SaveQuest, the new value replaces the old one, so passing false clears a
			// world.
			IsWorldClear[strWorld] = isWorldClear;
			
			SaveWorldClearData(); // ワールドクリア情報を保存する
		}
		
		/// <summary>
		/// ワールドの記録を読み込む
		/// </summary>
		private Dictionary<string, bool> LoadWorldClearData()
		{
			string data = PlayerPrefs.GetString("__TestGlobalData__WorldClearData__", string.Empty);
			
			if(data == null || data.Length <= 0)
			{
				return null;
			}
			
			Dictionary<string, bool> worldClearData
				= JsonMapper.ToObject<Dictionary<string, bool>>(data);
			
			return worldClearData;
		}
		
		/// <summary>
		/// ワールドの記録を保存する
		/// </summary>
		private void SaveWorldClearData()
		{
			string data = JsonMapper.ToJson(IsWorldClear);
			PlayerPrefs.SetString("__TestGlobalData__WorldClearData__", data);
			
			PlayerPrefs.Save();
		}
		
	/// <summary>
	/// ゲーム中かどうかのフラグを設定する
	/// </summary>
	/// <param name="isInGame"></param>
		public	void	SetIsInGame( bool isInGame)
		{
			int value;
			// Stored as 1 or 0 because PlayerPrefs holds only int, float and string values.
			if(isInGame)
			{
				value = 1;
			}else{
				value = 0;
			}
			
			PlayerPrefs.SetInt("__TestGlobalData__IsInGame__", value);
			PlayerPrefs.Save();	
		}
		
		/// <summary>
		/// ゲーム中かどうかのフラグを取得する
		/// </summary>
		/// <returns><c>true</c>, if in game was ised, <c>false</c> otherwise.</returns>
		
		public bool	IsInGame()
		{
			int value = PlayerPrefs.GetInt("__TestGlobalData__IsInGame__", 0);
			// Only exactly 1 counts as in game; the 0 default means a key never written reads as
			// false.
			if(value == 1)
			{
				return true;
			}else{
				return false;
			}
		}
	
		/// <summary>
		/// ゆるボールの記録を読み込む
		/// </summary>
		private Dictionary<string, bool> LoadIsGetYuruballData()
		{
			string data = PlayerPrefs.GetString("__TestGlobalData__IsGetYuruball__", string.Empty);
			if(data == null || data.Length <= 0)
			{
				return null;
			}
			
			Dictionary<string, bool> isGetYuruball
				= JsonMapper.ToObject<Dictionary<string, bool>>(data);
			
			return isGetYuruball;
		}
		
		/////////////////////ステージ情報SAVE(LOADはDictionary)//////////////
		public void SaveIsGetYuruball(int stageID, bool isGetYuruball)
		{
			string strStage = string.Empty + stageID;
			
			// Changes one flag, then SaveIsGetYuruballData re-serialises every entry.
			IsGetYuruball[strStage] = isGetYuruball;
			
			// クリア情報を保存する
			SaveIsGetYuruballData();
		}
		
		/// <summary>
		/// ゆるボールの記録を保存する
		/// </summary>
		private void SaveIsGetYuruballData()
		{
			string data = JsonMapper.ToJson(IsGetYuruball);
			PlayerPrefs.SetString("__TestGlobalData__IsGetYuruball__", data);
			
			PlayerPrefs.Save();
		}
		///////////////////////////////////////////////////
}
