/*
 * Holds the puzzle board's Inspector settings and the runtime state that the rest of this partial
 * class shares. That state covers prefabs, field size, timings for hints, shuffles, chains and
 * results, manager references, item and skill modifiers, and the tutorial position tables. Flash
 * objects are stored by key through SetFlashDict and fetched with GetFlashDict, and TelopUp shows
 * the angel-drop clip. Cleared lines go to CheckFeverMode, which sets a sound effect, adds to a
 * running count and calls StartFeverMode once the count reaches the threshold. StartFeverMode
 * changes the music, dims three backgrounds and notifies counterManager, and StopFeverMode undoes
 * these and resets the count. Collaboration flags, set from card ids, decide whether the music is
 * left unchanged.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ぱずる管理
/// </summary>
public partial class PazzleManager : MonoBehaviour
{
#region Inspector設定項目
	/// <summary>
	/// プレイヤー情報のオブジェクト
	/// </summary>
	private PlayerObject pObject;

	//■ Bg
	[SerializeField, Header("Background"), Tooltip("ステージ全体の背景Sprite")]	UI2DSprite	overallBackgroundSprite	= null;
	/// <summary>
	/// Must carry a TweenColor component, because StartFeverMode and StopFeverMode tween its tint
	/// between white and 0.2 gray.
	/// </summary>
	[SerializeField, Tooltip("パズル部分の背景Sprite")]							UI2DSprite	pazzleBackgroundSprite	= null;

	//■ Piece
	[SerializeField, Header("Piece"), Tooltip("ピースの元となるPrefab. PazzleManager.SpecialPieceTypeの並び順で登録")]
	GameObject[]	basePieceList		= null;
	[SerializeField, Tooltip("ピースの格納先")]
	GameObject		piecesParent		= null;
	[SerializeField, Tooltip("ピースのタグ名")]
	string			pieceTagName		= null;
	[SerializeField, Tooltip("ピースのサイズ")]
	private int		pieceSize			= 0;

	//■ Field
	[SerializeField, Header("Field"), Tooltip("フィールドの横幅")]
	private int			fieldWidth			= 0;
	[SerializeField, Tooltip("フィールドの縦幅")]
	private int			fieldHeight			= 0;
	[SerializeField, Tooltip("フィールド(盤面)のPrefab")]
	private GameObject	fieldBase			= null;
	/// <summary>
	/// Not serialized, so the Inspector cannot set it, unlike the fields around it, and it stays
	/// null until code assigns it.
	/// </summary>
	private GameObject	Tutorialdialog		= null;
	[SerializeField, Tooltip("フィールド(盤面)の格納先")]
	private GameObject	fieldsParent		= null;

	//■ Hint & Shuffle
	[SerializeField, Header("Hint & Shuffle"), Tooltip("ヒント表示を表示するまでの待ち時間")]			private float	showHintTime					= 3.0f;
	[SerializeField, Tooltip("シャッフル結果を表示するまでの待ち時間")]									private float	pieceShuffleWaitTime			= 5.0f;
			 					/// <summary>
			 					/// Not serialized, so this 0.2-second value cannot be changed from
			 					/// the Inspector.
			 					/// </summary>
			 					private float	pieceReplaceAnimationDuration	= 0.2f;

	//■ 連鎖演出
	[SerializeField, Tooltip("ピースの落下速度")]				private float	flowPieceAnimationSpeed			= 800.0f;
	[SerializeField, Tooltip("インパクトピースの展開までの待ち時間")]	private float	impactDeploymentWaitTime		= 1.0f;
	[SerializeField, Tooltip("セカンドインパクトの演出終了後の待ち時間")]private float	secondImpactEndWaitTime			= 0.0f;
	[SerializeField, Tooltip("ピース破棄後にカウントする時間. ピースが全停止しているかの確認等に使う")]
														private float	pieceDeletedWaitTime			= 1.5f;

	//■ Result
	[SerializeField, Header("Result"), Tooltip("残りムーブ数の分だけビームピースを生成する際の間隔")]
							 				private float	setResultBeamPieceWaitTime				= 1.0f;

	[SerializeField, Tooltip("残りムーブ数の分だけビームピースを生成する際の間隔に対する除数")]
							 				private float	setResultBeamPieceWaitTimeDivisor		= 3.0f;

	[SerializeField, Tooltip("残りムーブ数の分に応じて生成したビームピースを発動させるまでの待機時間")]
							 				private float	setResultBeamPieceBreakWaitTime			= 0.5f;

	[SerializeField, Tooltip("既存のスペシャルピースを1つ破壊した際の待ち時間")]
							 				private float	specialPieceInvocationAfterWaitTime		= 1.0f;

	[SerializeField, Header("Chain"), Tooltip("連鎖許容時間")]					private float	chainAllowedTime				= 1.0f;

	[SerializeField, Header("Dialog Prefabs"), Tooltip("[お題]ダイアログのオブジェクト")]
												private GameObject	topicDialogPrefab			=	null;
	[SerializeField, Tooltip("エンジェルドロップカットイン(クリア条件達成時に表示するカットイン)のオブジェクト")]
												private GameObject	angelDropCutInPrefab		=	null;
	[SerializeField, Tooltip("[クリアリザルト]ダイアログのオブジェクト")]
												private GameObject	clearResultPrefab			=	null;
  [SerializeField, Tooltip("失敗時カットインのオブジェクト")]
	                                            private GameObject  failureCutInPrefab =  null;
	[SerializeField, Tooltip("[失敗画面]ダイアログのオブジェクト")]
												private GameObject	failureDialogPrefab			=	null;
	[SerializeField, Tooltip("[リトライ画面]ダイアログのオブジェクト")]
												private GameObject	retryDialogPrefab			=	null;

	[SerializeField, Header("Dialog Parameters"), Tooltip("エンジェルドロップカットインの表示時間")]
												private float		angelDropCut_inDisplayTime	= 3.0f;
  [SerializeField, Tooltip("失敗時カットインの表示時間")]
	                                            private float		failureCut_InDisplayTime	= 2.5f;

	[Header("Drop Piece"), SerializeField, Tooltip("ピース落としで用いるピースの元となるPrefab")]
		private GameObject[]									baseDropPiece			= null;
		[SerializeField, Tooltip("ピース落とし時に表示する落下用マーカーのPrefab")]
		private GameObject									dropPieceMarker			= null;
		[SerializeField, Tooltip("ピース落とし時に表示する落下用マーカーの格納先")]
		private GameObject									dropPieceMarkerParent	= null;
		[SerializeField, Tooltip("落とすピースの情報リスト")]
		private System.Collections.Generic.List<DropPieceInfo>	dropPieceInfoList		= null;


	[SerializeField, Header("Item Prefab"), Tooltip("ゆるいロンギヌスPrefab")]
												GameObject Longinus		= null;

	[SerializeField, Header("WarpZone Prefab"), Tooltip("ワープゾーン入口Prefab")]
												GameObject warpZone_In	= null;
	[SerializeField, Tooltip("ワープゾーン出口Prefab")]
												GameObject warpZone_Out	= null;

	[SerializeField, Header("Number"), Tooltip("ダメージ等の数字表示用")]
												public	GameObject numberGrid	= null;
	[SerializeField]	public	GameObject		numberBase				= null;

	[SerializeField, Header("Managers"), Tooltip("スコア管理クラス")]	ScoreManager		scoreManager			= null;
	[SerializeField, Tooltip("クエスト進捗管理クラス")]			QuestProgressManager	questProgressManager	= null;
	[SerializeField, Tooltip("戦闘管理クラス")]					BattleManager		battleManager			= null;
	/// <summary>
	/// CheckFeverMode, StartFeverMode and StopFeverMode call counterManager with no null check, so
	/// it must be assigned in the Inspector.
	/// </summary>
	[SerializeField, Tooltip("カウンタ管理クラス")]				CounterManager		counterManager			= null;

	[SerializeField, Header("Others"), Tooltip("リザルト画面でDestroyするGameObjectたち")]
												GameObject[]		resultDestroyObjects	= null;

	[SerializeField, Tooltip("シャッフル時に表示するSWF")]			GameObject			shuffleTelop			= null;

	[SerializeField, Tooltip("ピース削除時に出るキラキラ")]		GameObject			pieceDestroyEffectPrefab_Stay	= null;
    
    [SerializeField, Tooltip("ステージタイプ")]                 UILabel             ruleLabel               = null;

    [SerializeField, Tooltip("季節のコア UI2DSprite")]          UI2DSprite          seasonCore               = null;
#endregion

#region バックグラウンドで管理する変数体
	#region 共通
		private	bool								onTapFlag		= false;
				/// <summary>
				/// Public wrapper over _isCheckedTapPos that stores any value with no checks.
				/// </summary>
				public	bool								isCheckedTapPos	{get{return _isCheckedTapPos;}set{_isCheckedTapPos = value;}}
				public	bool								dialogflag		= false;
				private PieceBase tutorialfirstpiece;
						/// <summary>
						/// Holds the current main-loop phase as a delegate. IsPlaying and
						/// IsGameEnabled find the phase by comparing it with method groups, so a
						/// lambda with the same body would not compare equal.
						/// </summary>
						System.Action						maintEvent				=	null;
						System.Action						deletableHintEvent		=	null;
						System.Action						gameProgressManagementEvent	=	null;
						System.Action						scoreEvent				=	null;
						System.Action						pieceDeletedWaitEvent	=	null;

						StageData.StageInformation			stageInfo				=	null;

						GameObject[]						normalPieceList			=	null;
						GameObject[]						specialPieceList		=	null;

		private			List<PieceBase>						pieces					=	new List<PieceBase>		();
		private			List<Field>							fields					=	new List<Field>			();
						List<GameObject>					HintSprite				=	null;
		private			bool								isTouchControl			=	false;
		public			bool								IsPlaying				{ get { return maintEvent					== MainEvent_Main; } }
		public			bool								IsGameEnabled			{ get { return maintEvent					!= Event_None; } }
		public			bool								_isSecondImpactDuringExplosion
                                                                                { get { return isSecondImpactDuringExplosion; } }
		/// <summary>
		/// -1 marks no selection, and indexing a list with -1 throws, so both values must be
		/// checked before use.
		/// </summary>
		private         int                                 currentSelectedPieceIndex	=	-1;
		private         int                                 prevSelectedPieceIndex		=	-1;
		private         Dictionary<PieceBase, List<PieceBase>>
                                                            bombedPieceListDic			=	new Dictionary<PieceBase, List<PieceBase>>					();		/// <summary>	爆発の誘爆	</summary>
		private         Queue<int>                          superCrossBeamColumnQueue	=	new Queue<int>								();
		        		List<PieceBase>						finallyGeneratedPieceList	=	new List<PieceBase>							();
		private			List<int>							impossibleSlippedThroughIndexList
																						=	new List<int>												();
						List<int?>							fieldBottomList;



		private Queue<GameObject> cacheDeletedPieces = new Queue<GameObject>();

	#endregion

	#region 侵食
						/// <summary>
						/// A HashSet, so adding the same piece object twice keeps a single entry.
						/// </summary>
						HashSet<GameObject>					breakWaitPieceList			=	new HashSet<GameObject>		();	/// <summary>	破壊待ち侵食ピース格納リスト	</summary>
		        		List<int>							erosionIndexList			=	new List<int>				();	/// <summary>	(削除するたびに都度)fields.Select(p => p._state == Field.References.erosion).ToList()	</summary>
		        		bool								breakErosion				=	false;
		        		int									addErosion					=	0;

		        		List<List<int>>						erosionField				=	new List<List<int>>			();
	#endregion

	#region ワープゾーン
						List<StageData.WarpZoneSet>			warpzoneList				=	new List<StageData.WarpZoneSet>();
						List<PieceBase>						warpPieceList				=	new List<PieceBase>			();
	#endregion

						/// <summary>
						/// Left null by its declaration, so the array must be allocated before any
						/// queue in it is read.
						/// </summary>
						private		Queue<int>[]		pieceRegenerateQueueList;

	#region 連鎖演出
	bool isExclusivePieceDiagonalSlip			=	false;
	bool isSecondImpactDuringExplosion			=	false;
			public bool	impactflag				=	false;

			GameObject	hintsprite;
			float activeMag						=	0;

	#endregion

						bool						isGetYuruball					=	false;

						Sprite						seasonCoreSprites;

	#region パズル表示用(ヒント、リトライ)
		        		List<int>					showDeleteHintList				=	new List<int>			();
						float						showHintTimeCount				=	0.0f;
						bool						isForeverLock					=	false;

		        		List<PieceBase>				pieceShuffleList				=	new List<PieceBase>		();
						System.Action				shuffleFinishedCallback			=	null;
						float						pieceShuffleWaitTimeCache		=	0.0f;
						float						pieceShuffleWaitTimeCount		=	0.0f;
						bool						isInitializeShuffle				=	true;
						bool						isExclusiveCheckDeletableHint	=	false;
						int							shuffleLoopCount				=	0;
						bool						isDeletePiece					=	false;
	#endregion

					float						gameProgressManagementCounter	=	0.0f;

					List<PieceBase>				existSpecialPieceList			=	new List<PieceBase>();

					float						angelDropCut_inDisplayTimeCount	=	0.0f;
                    float                       failureCut_InDisplayTimeCount   =   0.0f;
					float						setResultBeamPieceWaitTimeCount	=	0.0f;
					/// <summary>
					/// Starts null, unlike most collections here, which are allocated where they
					/// are declared.
					/// </summary>
					Queue<PieceIndexSet>		preResultBeamPieceInfoQueue		=	null;
					Queue<int>					canCreateResultBeamPieceIndexQueue=null;
					float						pieceDeletedWaitTimeCount		=	0.0f;
					bool						isPieceDeletedWait				=	false;

					System.Action				gameEndCallback					=	null;
    [SerializeField] private Pause PauseButton;//ポーズボタン
    private bool isPause; //ポーズ中か
    private bool TutorialRemoveFrag = false;

    private int prevCount = -1;
		private			float						gameClearCounter				=	0.0f;
		private			bool						clearedSpecialPiece				=	true;
		public			bool						IsLotted						=	false;
		private			GameObject					_angelDropSprite;
		private			AngelDropStatus				_angelDropState;
        /// <summary>
        /// True for any nonzero chainCount, negative values included, because it only tests against
        /// zero.
        /// </summary>
        public          bool                        nowchainprop {get {return chainCount == 0 ? false : true;}}
        private			int							chainCount						=	0;
		private			int							_prevChainCount					=	0;
		private			int							prevChainCount					=	0;
		private			float						chainAllowedTimeCounter			=	0.0f;
		private			int							chargeCount						=	0;

		private int									hintVectorIndex					=	0;

		/// <summary>
		/// These fields are static, so every PazzleManager shares them and they keep their values
		/// across scene loads for the life of the process.
		/// </summary>
		private static	float						_randomVoiceDurtionMin			=	10.0f;
		private static	float						_randomVoiceDurtionMax			=	15.0f;
		private static	float						_rundomVoiceSoundLength			=	2.0f;
		private static	float						_checkFlickedPieceTime			=	2.0f;

		private AngelDropCut_in angelDropCutIn = null;

		/// <summary>
		/// Filled by SetFlashDict and read by GetFlashDict. Entries are only added here and are
		/// never replaced.
		/// </summary>
		Dictionary<string, GameObject> flashDict = new Dictionary<string, GameObject>();
				private GameObject		_stageClear		= null;
	pumpkin.display.MovieClip	_stageClearMovie	= null;

	#region アイテム効果
		// たびまつ、へそくりまつの判定
		private bool _isTabiMatsu								= false;
		private bool _isHesokuriMatsu							= false;

		// プレイ時間延長
		private int _extendPlayTimeOrg							= 0;
		private int _extendPlayTimeByItem						= 0;

		// スコアUP
		private int _scorePointUpByItem							= 0;
		
		// フィーバー系
		private int	_orgFeverTime								= 0;
		/// <summary>
		/// StartFeverMode subtracts this from gameProgressManagementCounter to get _finInFeverTime.
		/// </summary>
		private int _feverTime									= 0;
		private int _feverTimeUpByItem							= 0;

		// オシPUP
		private float _orgOshiPointUp							= 1.0f;
		private float _oshiPointUpByItem						= 0;

		// 経験値PUP
		private float _orgExperiencePointUp						= 1.0f;
		private float _experiencePointUpByItem					= 0;
		
		// スペシャルブロックが使われるか否か
		private bool _useSpecialBlockByItem						= false;
		private	int _useSpecialBlockCount						= 0;

		// イベントボーナス3、5がトッピングされているか否か
		private	bool _useEventBonusUp3							= false;
		private	float _eventBonusUpRate3						= 0;
		private	bool _useEventBonusUp5							= false;
		private float _eventBonusUpRate5						= 0.0f;

		// フィーバー中か否か
		private bool _inFeverFlg								= false;
		// フィーバー終了時間
		private float _finInFeverTime							= 0;
		// フィーバータイム回数計測用
		private int _feverCount									= 0;
		
		// フィーバー関連
		private	int _deleteLineCountForFever					= 0;
		/// <summary>
		/// CheckFeverMode compares the running line count with this threshold. Left at its default
		/// of 0, the first counted line would start fever.
		/// </summary>
		private	int _needsDeleteLineCountForFever				= 0;

		// スキル関連
		
		// 天使の羽効果が有効か
		private	bool _inScoreUpTimeBySkill						= false;

		// プレイ時間延長
		private int _extendedTimeBySkill						= 0;

		// スコアアップ時間
		private int _scoreUpTimeBySkill							= int.MinValue;

		// ヒント出現時間延長
		private float _orgHintTime								= Singleton<PazzleItemManager>.Instance._orgHintTime;
		private float _saveTimeForHintBySkill					= 0;
		/// <summary>
		/// Both hint times start from the same singleton value. Field initializers run when the
		/// component is constructed, so PazzleItemManager's instance is read before Awake or Start.
		/// </summary>
		private float _hintTime									= Singleton<PazzleItemManager>.Instance._orgHintTime;
		
		// インパクトンの数増加
		private int _impactImpactCountBySkill					= 0;

		// 分裂ブロックの数増加
		private int _divideBlockCountbySkill					= 0;

		// ラストボーナスでのスペシャルピース増加出現数 / 出現ターン
		private int _lastBonusSpecialPieceCountBySKill			= 0;
	#endregion

		private GameObject _sceneLoadManager = null;
		GameObject tap_next;
		GameObject pauseButton1;
		GameObject skipButton1;

		/// <summary>
		/// Static, so the flag is shared by every instance and keeps its value across scene loads.
		/// </summary>
		public static bool _isIpad = false;

#endregion

#region MonoBehaviour以外のバックグラウンドのフィールド、メソッド、定数
	private bool _setupPuzzleIsOk = false;
	private bool CreateSpPiece	=	false;

	/// <summary>
	/// Backing field for isCheckedTapPos. It sits with _startTapPos and the 12-unit
	/// _mouseTapThreshold as the tap-check state.
	/// </summary>
	private		bool							_isCheckedTapPos	=	false;
	private		Vector3							_startTapPos;
	private		float							_mouseTapThreshold	=	12f;

	bool	_isInStopRoulette	=	false;

    private bool isFirstEventForTutorial = false;
    private bool OnDivide;
    private bool Isfirstdance = false;
    private bool isfirstflow = false;

	private	bool					_finByImpactImact	=	false;

	private	bool			_isInShuffleMovie	=	false;

		private		int				_debugA					=	0;
		private		float			_waitStartExistingSpecialPieceInvocation	=	1.0f;
		private		float			_waitAddSpecialPiece							=	0.3f;

		private		List<PieceBase>	_piecesForFreezeCheck					= null;
		private		float			_durationForFreezeCheck					= 0.0f;
		private		float			_freezeTime										=	2.0f;
		private		float			_freezeAdjustTime							=	1.7f;

		private		bool			_stopByPieceInvocationInSecondImpactInLastBonus	= false;
		bool		alreadyWaitPieceStop																= false;


	private bool tutorial1dialogflag = false;
	private bool Tutorial1Endflag = false;

	#region アイテム効果
		private	int		_turnOutCount	= 0;
		private	GameObject _turnOut		= null;

		private	int		_timeUpCount	= 0;
		private	GameObject _timeUp		= null;
	#endregion
	
	#region 結果送信
		private		GameObject	_sendResultMessageObject					=	null;
	#endregion

	private bool					_setupPuzzleResultVoices	=	false;

	private	GameObject				_WhiteOut;
	private	GameObject				_WhiteOutcopy;

	private		bool	_isFreezedStsInPieceInvocation	=	false;
	private		bool			cancelCheckDeletableHint	=	false;

    [Header("Debug")]
    [SerializeField]            GameObject                          debug_duringShuffleObj                  = null;
    [SerializeField]            UILabel                             debug_GameProgressManagementCounter     = null;
    [SerializeField]            UILabel                             debug_ChainCounter                      = null;

    [SerializeField]            DebugCacheStageType debug_CacheStageType;
    [SerializeField]            UILabel degug_StageType;
#endregion

    /// <summary>
    /// Needs _angelDropSprite assigned and carrying a MovieClipBehaviour whose clip has a MovieClip
    /// child named Akari. Without these, a null reference is thrown. Sets that child to additive
    /// blending.
    /// </summary>
    public void Akari(){
        pumpkin.display.MovieClip _findcomponent = _angelDropSprite.GetComponent<MovieClipBehaviour>().movieClip;
        pumpkin.display.MovieClip akari = _findcomponent.getChildByName("Akari") as pumpkin.display.MovieClip;
        akari.blendMode = pumpkin.display.BlendMode.ADD;
    }

    /// <summary>
    /// テロップ出現
    /// </summary>
    public void TelopUp(){
        // Restarts the clip at the frame label Add, then places the sprite at local y -900 and
        // records the WaitUp state before making it visible.
        _angelDropSprite.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Add");
        _angelDropSprite.transform.localPosition = new Vector3(0f,-900f,0f);
        _angelDropState = AngelDropStatus.AngelDropStatusWaitUp;
        _angelDropSprite.SetActive(true);
    }

    /// <summary>
    /// フラッシュリフレクション用
    /// </summary>
    /// <returns>The flash dict.</returns>
    /// <param name="key">Key.</param>
    public GameObject GetFlashDict(string key){
        // Uses the dictionary indexer, so a key that was never registered throws
        // KeyNotFoundException instead of returning null.
        return flashDict[key];
    }

    /// <summary>
    /// フラッシュリフレクション用
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="dir">Dir.</param>
    public void SetFlashDict(string key,GameObject dir){
        // The first object registered under a key is kept. Later calls with the same key are
        // ignored, which also keeps Add from throwing on a duplicate.
        if(flashDict.ContainsKey(key)){
            return ;
        }
        flashDict.Add(key,dir);
    }

    //フィーバーモードに入るかどうかをここで判定する.
    private void CheckFeverMode(int chainCount){

		// Sets the sound effect before any early return, so it changes even in tutorials or at a
		// low counter. Outside fever with fewer than 10 lines it uses 8 plus the count, so 3 lines
		// give 11; otherwise it uses 17. During fever the count is int.MinValue, which is below
		// 10, so the _inFeverFlg test is what sends fever to the 17 branch.
		if ( _deleteLineCountForFever < 10 && !_inFeverFlg ){
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE ( 8 + _deleteLineCountForFever );
		}
		else{
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE ( 8 + 9 );
		}

		// Skips counting while fever runs, so the int.MinValue set by StartFeverMode is not
		// incremented here and cannot overflow.
		if (_inFeverFlg) {
			return;
		}

		// No lines are counted once gameProgressManagementCounter is 0.5 or lower.
		if (gameProgressManagementCounter <= 0.5f) {
			return;
		}

		// Only TutorialController stage 0 counts lines, so tutorial stages do not build toward
		// fever.
		if ((int)TutorialController.nowStage != 0) {
			return;
		}
		// A chain adds several lines at once. With 8 already counted, a threshold of 10 and a
		// chain of 3, the total becomes 11, the counter shows 11 and fever starts.
		_deleteLineCountForFever += chainCount;

		counterManager.SetFeverCount (_deleteLineCountForFever);

		if (_deleteLineCountForFever >= _needsDeleteLineCountForFever) {
			StartFeverMode ();
		}
	}

	private void updateIsTabimatsu(int id)
	{
		// Integer division drops the last digit. Id 1365 gives 136 and matches here, while 1375
		// gives 137 and only matches in updateIsHesokuriMatsu.
		int strNum = id / 10;
		
		if (
			   strNum == 136 
			|| strNum == 236
			|| strNum == 336
			|| strNum == 436
			|| strNum == 536
			|| strNum == 636
			|| false
		)
		{
			// Only ever set to true, so a later id that does not match leaves an earlier true in
			// place.
			_isTabiMatsu = true;
		}
	}

	private void updateIsHesokuriMatsu(int id)
	{
		int strNum = id / 10;
		
		if (
			   strNum == 137
			|| strNum == 237
			|| strNum == 337
			|| strNum == 437
			|| strNum == 537
			|| strNum == 637
			|| false
		)
		{
			_isHesokuriMatsu = true;
		}
	}

	//指定したカードのIDに合致するキャラがコラボキャラかチェックし、コラボキャラならメンバ変数に記録する
	private void updateCoraboChara(int id)
	{
		// Both checks run for every id and neither clears its flag. Once one card matches,
		// isCoraboChara returns true for all later ids.
		updateIsTabimatsu(id);
		updateIsHesokuriMatsu(id);
	}

	private bool isCoraboChara()
	{
		if (_isTabiMatsu || _isHesokuriMatsu) {
			return true;
		}
		return false;
	}
	/**
	 * フィーバーモードに入る時の処理
	 */
	private void StartFeverMode()
	{
		// Repeats the tutorial-stage guard, so a caller other than CheckFeverMode also cannot
		// start fever during a tutorial.
		if ((int)TutorialController.nowStage != 0) {
			return;
		}

		_feverCount++;

		_inFeverFlg					= true;
		// int.MinValue keeps the count far below any threshold while fever runs, and StopFeverMode
		// sets it back to 0.
		_deleteLineCountForFever	= int.MinValue;
		// The end time is the current counter minus the fever length, floored at 0. A counter of
		// 40 with a fever time of 6 gives 34, and a counter of 4 gives 0 instead of -2.
		_finInFeverTime				= gameProgressManagementCounter - _feverTime;
		if (_finInFeverTime < 0.0f)
		{
			_finInFeverTime			= 0.0f;
		}

		// BGM
		if (isCoraboChara())
		{
		}
		else
		{
			// Reached only when no collaboration character is set. Event games and normal games
			// get different track numbers.
			if (isEventGame())
			{
				SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(18, true);
			}
			else
			{
				SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(4, true);
			}
		}


		// 背景系
		UnityEngine.GameObject.Find("FeverParent").GetComponent<FeverManager>().FeverStart();

		// Each tint is reset to its from value before being enabled, so the dim from white to 0.2
		// gray replays from the start even if an earlier tween has finished.
		var tweenColor = pazzleBackgroundSprite.GetComponent<TweenColor>();
		tweenColor.from = new UnityEngine.Color(1f, 1f, 1f, 1f);
		tweenColor.to = new UnityEngine.Color(0.2f, 0.2f, 0.2f, 1f);
		tweenColor.ResetToBeginning();
		tweenColor.enabled = true;
		
		// GameObject.Find only returns active objects. If Pazzle_waku or Pazzle_bg is missing or
		// inactive it returns null, and the GetComponent call throws.
		tweenColor = UnityEngine.GameObject.Find("Pazzle_waku").GetComponent<TweenColor>();
		tweenColor.from = new UnityEngine.Color(1f, 1f, 1f, 1f);
		tweenColor.to = new UnityEngine.Color(0.2f, 0.2f, 0.2f, 1f);
		tweenColor.ResetToBeginning();
		tweenColor.enabled = true;

		tweenColor = UnityEngine.GameObject.Find("Pazzle_bg").GetComponent<TweenColor>();
		tweenColor.from = new UnityEngine.Color(1f, 1f, 1f, 1f);
		tweenColor.to = new UnityEngine.Color(0.2f, 0.2f, 0.2f, 1f);
		tweenColor.ResetToBeginning();
		tweenColor.enabled = true;

		// Passes 6 plus the item bonus, so a bonus of 2 gives 8.
		counterManager.FeverOn(6 + _feverTimeUpByItem);
	}

	/**
	 * フィーバーモードを終了する処理
	 */
	private void StopFeverMode()
	{
		// Clearing the flag and resetting the count to 0 lets CheckFeverMode count lines toward
		// the next fever.
		_inFeverFlg = false;
		_deleteLineCountForFever = 0;

		// Above 10 the music uses one pair of tracks, and collaboration characters skip the
		// change. At 10 or below another pair is used, even for collaboration characters.
		if (gameProgressManagementCounter > 10.0f)
		{
			if (isCoraboChara())
			{
			}
			else
			{
			// BGM
				if (isEventGame())
				{
					SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(17, true);
				}
				else
				{
					SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(3, true);
				}
			}
		}
		else
		{
			if (isEventGame())
			{
				SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(19, true);
			}
			else
			{
				SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(5, true);
			}
		}

			// Mirrors StartFeverMode: each of the three tints is reset first and then goes from
			// 0.2 gray back to white.
			UnityEngine.GameObject.Find("FeverParent").GetComponent<FeverManager>().FeverEnd();
			
			var tweenColor = pazzleBackgroundSprite.GetComponent<TweenColor>();
			tweenColor.from = new UnityEngine.Color(0.2f, 0.2f, 0.2f, 1f);
			tweenColor.to = new UnityEngine.Color(1f, 1f, 1f, 1f);
			tweenColor.ResetToBeginning();
			tweenColor.enabled = true;
			
			tweenColor = UnityEngine.GameObject.Find("Pazzle_waku").GetComponent<TweenColor>();
			tweenColor.from = new UnityEngine.Color(0.2f, 0.2f, 0.2f, 1f);
			tweenColor.to = new UnityEngine.Color(1f, 1f, 1f, 1f);
			tweenColor.ResetToBeginning();
			tweenColor.enabled = true;

			tweenColor = UnityEngine.GameObject.Find("Pazzle_bg").GetComponent<TweenColor>();
			tweenColor.from = new UnityEngine.Color(0.2f, 0.2f, 0.2f, 1f);
			tweenColor.to = new UnityEngine.Color(1f, 1f, 1f, 1f);
			tweenColor.ResetToBeginning();
			tweenColor.enabled = true;

		counterManager.FeverOff(0);
	}

	/**
	 * スコアUPスキルが発動した時に呼ばれる処理
	 */
	private void StartScoreUpBySkill()
	{
		_inScoreUpTimeBySkill = true;
	}

	/**
	 * スコアUPスキルの効果終了時に呼ばれる処理
	 */
	private void StopScoreUpBySkill()
	{
		_inScoreUpTimeBySkill = false;
	}


	#region Tutorialを使っている
		private	float		_startTimeForTutorialMoving	=	0.0f;
		private	int			_stopCountForTutorial		=	0;
		private	GameObject	_WhiteOutTutorial			=	null;
		private	GameObject	_WhiteOutcopyTutorial		=	null;
		private	bool		inSkipDialog				=	false;
		private	GameObject	hint						=	null;
		/// <summary>
		/// Both tables start null, so they must be assigned before any code reads them.
		/// </summary>
		private	byte[]		PieceStateTable				=	null;
		private	int[]		TestPieceTable				=	null;
		private	int			FlowNum						=	0;
		private	int[]		FlowPieceTable				=	null;

    /// <summary>		ピースの生成位置を決める番号	</summary>
    public PiecePair[]	PiecePairListForTutorial =
	new PiecePair[]
	{
		new	PiecePair(-1,				//	|0							タップを促す説明の停止
					  -1),					//	| |

		new	PiecePair(17, 24),
		new	PiecePair(31, 32),
		new	PiecePair(24, 31),
		new	PiecePair(24, 31),
		new	PiecePair(23, 23),
		new	PiecePair(23, 24),
		new	PiecePair(17, 24),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(24, 31),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
	};

    /// <summary>	ヒントで使っている、隠しブロックを表示する番号	</summary>
    public PiecePair[]	HintPairListForTutorial =
	new PiecePair[]
	{
		new	PiecePair(-1,				//	|0							タップを促す説明の停止
					  -1),					//	| |

		new	PiecePair(17, 4),
		new	PiecePair(32, 4),
		new	PiecePair(24, 4),
		new	PiecePair(31, 4),
		new	PiecePair(24, 4),
		new	PiecePair(23, 4),
		new	PiecePair(24, 4),
		new	PiecePair(0, 0),
		new	PiecePair(0, 0),
		new	PiecePair(24, 4),
		new	PiecePair(24, 4),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
		new	PiecePair(0, -1),
	};

	/// <summary>	チュートリアルのヒント表示位置	</summary>
	private int[][]	HintListInTutorial =
	new int[][]
	{
		new int[]{-1},
		new int[]{23, 17, 25},
		new int[]{24, 32, 38, 45},
		new int[]{24, 38, 45},
		new int[]{22, 23, 31, 25, 26},
		new int[]{24},
		new int[]{23, 31, 38, 25, 26},
		new int[]{16, 24, 18},
		new int[]{16, 24, 18},
		new int[]{16, 24, 18},
		new int[]{30, 24, 32},
		new int[]{30, 24, 32},
		new int[]{30, 24, 32},
		new int[]{30, 24, 32},
		new int[]{23, 17, 25},
		new int[]{23, 17, 25},
		new int[]{23, 17, 25},
		new int[]{23, 17, 25},
		new int[]{23, 17, 25},
		new int[]{23, 17, 25},
		new int[]{23, 17, 25},
		new int[]{23, 17, 25},
		new int[]{23, 17, 25},
		new int[]{23, 17, 25},
		new int[]{23, 17, 25},
		new int[]{23, 17, 25},
		new int[]{23, 17, 25},
	};
	#endregion
}
