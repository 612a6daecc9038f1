/*
 * Sets up and drives a puzzle stage. Start runs once: it applies the chosen items and the
 * character skills through InitItemParametor, picks the background music, finds and hides the
 * overlay sprites, loads the piece prefabs, works out the screen scale and starts one refill
 * coroutine per column. After that, Update runs the fever and skill score-up timers against the
 * shared countdown gameProgressManagementCounter, calls whichever event delegates are set, and
 * steps the angel-drop telop through its states. ShowCutIn waits for loading and for voice setup
 * before it passes the item values to the cut-in. Random voice lines then reschedule themselves
 * while enough time is left.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using pumpkin.swf;

public partial class PazzleManager : MonoBehaviour
{
	/// <summary>
	/// Steps of the angel-drop telop animation; Update moves from WaitUp to Center to Up2, and
	/// ResetAngelDropStatus sets it back to None.
	/// </summary>
	private enum AngelDropStatus {
		AngelDropStatusNone,
		AngelDropStatusWaitUp,
		AngelDropStatusCenter,
		AngelDropStatusSwipe,
		AngelDropStatusUp2
	}


	/// <summary>
	/// Each selected-item entry holds a numeric string; a value that parses to more than zero turns
	/// the item on, and a missing key, zero, a negative or a non-numeric value leaves the matching
	/// field untouched.
	/// </summary>
	private void AnalyseItemParametors(){

		if( Singleton<TestGlobalData>.Instance.SelectedItems == null )
			return;

		//time
		if( Singleton<TestGlobalData>.Instance.SelectedItems.ContainsKey(TestGlobalData.EXTEND_PLAY_TIME) ){
			
			string type = Singleton<TestGlobalData>.Instance.SelectedItems[TestGlobalData.EXTEND_PLAY_TIME];
			
			try{
				int itemTimeType = int.Parse(type);
				if( 0 < itemTimeType ){
					//使用
					_extendPlayTimeByItem = Singleton<PazzleItemManager>.Instance._extendPlayTime;
				}
			}catch{
			}
		}

		//score
		if( Singleton<TestGlobalData>.Instance.SelectedItems.ContainsKey(TestGlobalData.SCORE_POINT_UP) ){
			
			string type = Singleton<TestGlobalData>.Instance.SelectedItems[TestGlobalData.SCORE_POINT_UP];		
			try{
				int itemTimeType = int.Parse(type);
				if( 0 < itemTimeType ){
					//使用
					//スコア加算率
					_scorePointUpByItem = ScoreManager.GetItemBonusByPercent();
				}
			}catch{
			}
		}

		//fever
		if( Singleton<TestGlobalData>.Instance.SelectedItems.ContainsKey(TestGlobalData.EXTEND_FEVER_TIME) ){
			
			string type = Singleton<TestGlobalData>.Instance.SelectedItems[TestGlobalData.EXTEND_FEVER_TIME];
			try{
				int itemTimeType = int.Parse(type);
				if( 0 < itemTimeType ){
					//使用
					//フィーバー時間延長
					_feverTimeUpByItem = Singleton<PazzleItemManager>.Instance._extendFeverTime;
					// Adds to the base fever time rather than replacing it, so InitItemParametor
					// has to set _feverTime to the original value before it calls this method.
					_feverTime += _feverTimeUpByItem;
				}
			}catch{
			}
		}
		
		//oshi
		if( Singleton<TestGlobalData>.Instance.SelectedItems.ContainsKey(TestGlobalData.OSHI_POINT_UP) ){
			string type = Singleton<TestGlobalData>.Instance.SelectedItems[TestGlobalData.OSHI_POINT_UP];
			
			try{
				int itemTimeType = int.Parse(type);
				if( 0 < itemTimeType ){
					//使用
					//押し度上昇量
					_oshiPointUpByItem = Singleton<PazzleItemManager>.Instance._oshiPointUp;
				}
			}catch{
			}
		}
		
		//exp
		if( Singleton<TestGlobalData>.Instance.SelectedItems.ContainsKey(TestGlobalData.EXPERIENCE_POINT_UP) ){
			string type = Singleton<TestGlobalData>.Instance.SelectedItems[TestGlobalData.EXPERIENCE_POINT_UP];
			
			try{
				int itemTimeType = int.Parse(type);
				if( 0 < itemTimeType ){
					//使用
					_experiencePointUpByItem = Singleton<PazzleItemManager>.Instance._experiencePointUp;
				}
			}catch{
			}
		}
		
		//specialBlock
		if( Singleton<TestGlobalData>.Instance.SelectedItems.ContainsKey(TestGlobalData.USE_SPECIAL_BLOCK) ){
			string type = Singleton<TestGlobalData>.Instance.SelectedItems[TestGlobalData.USE_SPECIAL_BLOCK];
			
			try{
				int itemTimeType = int.Parse(type);
				if( 0 < itemTimeType ){
					//使用
					_useSpecialBlockByItem = true;
					// The item always grants exactly two special blocks; GetSpecialPieceIndexArray
					// sizes its result from this count.
					_useSpecialBlockCount = 2;
				}
			}catch{
			}
		}
		//event Bonus up 3
		if( Singleton<TestGlobalData>.Instance.SelectedItems.ContainsKey(TestGlobalData.EVENT_BONUS_UP_ITEM3) ){
			string type = Singleton<TestGlobalData>.Instance.SelectedItems[TestGlobalData.EVENT_BONUS_UP_ITEM3];
			
			try{
				int itemTimeType = int.Parse(type);
				if( 0 < itemTimeType ){
					//使用
					//エンドレスボーナス
					_useEventBonusUp3 = true;
					_eventBonusUpRate3 = Singleton<PazzleItemManager>.Instance._eventBonusUpRate3;
				}
			}catch{
			}
		}
		
		//event Bonus up 5
		if( Singleton<TestGlobalData>.Instance.SelectedItems.ContainsKey(TestGlobalData.EVENT_BONUS_UP_ITEM5) ){
			string type = Singleton<TestGlobalData>.Instance.SelectedItems[TestGlobalData.EVENT_BONUS_UP_ITEM5];
			
			try{
				int itemTimeType = int.Parse(type);
				if( 0 < itemTimeType ){
					//使用
					//エンドレスボーナス
					_useEventBonusUp5 = true;
					_eventBonusUpRate5 = Singleton<PazzleItemManager>.Instance._eventBonusUpRate5;
				}
			}catch{
			}
		}
	}

	/// <summary>
	/// Order matters here: base values come first, then AnalyseItemParametors adds item bonuses on
	/// top of them, then the skill values are read.
	/// </summary>
	private void InitItemParametor(){

		//結果保存用のクラスを初期化
		Singleton<PazzleResultManager>.Instance.initResult(isEventGame());

		//time
		_extendPlayTimeOrg = Singleton<PazzleItemManager>.Instance._orgPlayTime;

		//fever
		_orgFeverTime = Singleton<PazzleItemManager>.Instance._orgFeverTime;
		_feverTime = _orgFeverTime;
		
		//oshiPoint
		_orgOshiPointUp = 1.0f;
		
		//experience
		_orgExperiencePointUp = 1.0f;
		
		//fever
		_deleteLineCountForFever = 0;
		_inFeverFlg = false;
		_feverCount = 0;
		_needsDeleteLineCountForFever = Singleton<PazzleItemManager>.Instance._needsDeleteLineCountForFever;

		//アイテム効果のアプライ
		AnalyseItemParametors();

		//スキルアプライ

		//ゲーム開始時の時間にスキルによる時間延長を加算する
		_extendedTimeBySkill = Singleton<PazzleSkillManager>.Instance.GetExtendTimeBySpecialSkill();
		//スキルによるスコアアップ効果発動時間
		_scoreUpTimeBySkill = Singleton<PazzleSkillManager>.Instance.GetScoreUpTimeBySpecialSkill();


		//ヒント専用
		_hintTime = _orgHintTime;
		//スキルによるヒント
		_saveTimeForHintBySkill = Singleton<PazzleSkillManager>.Instance.GetHintTimeBySpecialSkill();
		// Skill hint time is added to the base delay, for example 5 + 2 = 7 seconds, and
		// showHintTime below becomes 6.5.
		_hintTime += _saveTimeForHintBySkill;
		
		// Only the T_PAUSE stage uses the skill-adjusted hint delay; other stages push it out to
		// int.MaxValue, which Start later replaces with 1000.
		if ( TutorialController.nowStage == TutorialController.TutorialStage.T_PAUSE) {
			showHintTime = _hintTime;
		} else {
			showHintTime = int.MaxValue;
		}
		showHintTime -= 0.500f;

		//爆発スキルによるカウント数増減
		_impactImpactCountBySkill = Singleton<PazzleSkillManager>.Instance.GetImpactCountBySpecialSkill();
		//２属性ブロックのカウント数
		_divideBlockCountbySkill = Singleton<PazzleSkillManager>.Instance.GetBiColorBlockBySpecialSkill();
		//ボーナスピースのカウント数スキル
		_lastBonusSpecialPieceCountBySKill = Singleton<PazzleSkillManager>.Instance.GetLastBonusBlockBySpecialSkill();
	}

	/// <summary>
	/// Finds the loader object by name and only deactivates it when it exists.
	/// </summary>
	private void StopSceneLoadManager(){
		_sceneLoadManager = GameObject.Find("SceneLoadMan");
		if( _sceneLoadManager != null ) {
			//スタンバイ中のシーンをロード中にして、念のために非表示にしておく
			_sceneLoadManager.SetActive(false);
		}
	}

	//メインシーンをロードする
	private void LoadMainScene(){
		Application.LoadLevel("Main");
	}

	/// <summary>
	/// Checks the device model string, so any model name containing "iPad" counts; Start caches the
	/// result in _isIpad.
	/// </summary>
	public bool isIPad(){
		if ( SystemInfo.deviceModel.Contains("iPad")){
			return true;
		} else {
			return false;
		}
	}

	//test
	private void SetTestData(){
	} 

	// Use this for initialization
	void Start()
	{
		try{
		// The callback only raises _setupPuzzleIsOk, and ShowCutIn waits for that flag before it
		// plays any cut-in voice.
		Game.Scripts.Common.Global.AppSound.SetupPuzzleVoices((string name) => {
			_setupPuzzleIsOk = true;
		});
		
		_isIpad = isIPad();		
		
		_isFreezedStsInPieceInvocation = false;

		//イベントデフォルトボード用のリザルト画面
		if(isEventGame()){
			if( clearResultPrefab == null) {
				clearResultPrefab = Resources.Load("Pazzle/Prefabs/ClearResultDialogEvent") as GameObject;
			}
		}
		else
		{
			if( clearResultPrefab == null) {
				clearResultPrefab = Resources.Load("Pazzle/Prefabs/ClearResultDialogOshimatsu") as GameObject;
			}			
		}
		
		//frame rate
		Application.targetFrameRate = 60;

		// Runs before the resource number below is built because it calls initResult on the result
		// manager those fields come from.
		InitItemParametor();

		//コラボキャラ
		int bindNo = Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource 
				* 1000 + 
				Singleton<PazzleResultManager>.Instance._oshimatsuRareNoForeResource 
				* 100 +
				Singleton<PazzleResultManager>.Instance._oshimatsuIndexInRareForeResource
				* 10 +
				Singleton<PazzleResultManager>.Instance._oshimatsuEvolutionNoForResource
				* 1;
		
		updateCoraboChara(bindNo);


		//推し松のタイプによって、BGMを変更
		if(_isTabiMatsu){
			SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(22, true);
		}else if(_isHesokuriMatsu){
			SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(23, true);
		}
		else if(isEventGame())
		{
			SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(17,true);
		}else{
			SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(3, true);
		}

		pauseButton1 = GameObject.Find("Flash Root/Camera/PausePanel/PauseButton");
		skipButton1 = GameObject.Find("Flash Root/Camera/PausePanel/TutorialSkipButton");
		tap_next = GameObject.Find("Flash Root/Camera/tap_next");

		// In the T_PAUSE stage the tutorial skip button is hidden and the pause button stays; in
		// every other stage the pause button is hidden.
		if ( TutorialController.nowStage == TutorialController.TutorialStage.T_PAUSE ) {
			try{skipButton1.SetActive(false);}catch{}
		} else {
			pauseButton1.SetActive(false);
		}
		try{tap_next.SetActive(false);}catch{}

		_angelDropSprite = GameObject.Find("Flash Root/Camera/AngelDropSprite");
		_angelDropSprite.SetActive(false);

		_timeUp = GameObject.Find("Flash Root/Camera/TimeUpSprite");
		_timeUp.SetActive(false);

		_turnOut = GameObject.Find("Flash Root/Camera/TurnOutSprite");
		_turnOut.SetActive(false);

		_stageClear = GameObject.Find("Flash Root/Camera/ClearUniSWF");
		_stageClearMovie = _stageClear.GetComponent<MovieClipBehaviour>().movieClip;
		_stageClearMovie.gotoAndStop("Idling");

		//パズルエフェクト
		pieceDestroyEffectPrefab_Stay = Resources.Load("Pazzle/Prefabs/PieceDestroyEffect_Stay") as GameObject;

		//ダイアログエフェクト
		if( topicDialogPrefab == null ) {
			topicDialogPrefab = Resources.Load("Pazzle/Prefabs/TopicDialog") as GameObject;
		}

		//ピース画像読み込み
		normalPieceList = new GameObject[3];
		for(int i = 0; i < normalPieceList.Length; i++){
			// ToString("00") makes the names Piece01, Piece02 and Piece03.
			normalPieceList[i] = Resources.Load("Pazzle/Prefabs/NormalPiece/Piece" + (i + 1).ToString("00")) as GameObject;
			Debug.Log("check: " + normalPieceList[i]);
		}

		specialPieceList  = new GameObject[9];
		specialPieceList[0] = Resources.Load("Pazzle/Prefabs/SpecialPiece/BeamPiece") as GameObject;
		specialPieceList[1] = Resources.Load("Pazzle/Prefabs/SpecialPiece/ATFPiece") as GameObject;
		specialPieceList[2] = Resources.Load("Pazzle/Prefabs/SpecialPiece/ImpactPiece") as GameObject;
		specialPieceList[3] = Resources.Load("Pazzle/Prefabs/SpecialPiece/CrossBeamPiece") as GameObject;
		specialPieceList[4] = Resources.Load("Pazzle/Prefabs/SpecialPiece/SuperCrossBeamPiece") as GameObject;
		specialPieceList[5] = Resources.Load("Pazzle/Prefabs/SpecialPiece/SuperATFPiece") as GameObject;
		specialPieceList[6] = Resources.Load("Pazzle/Prefabs/SpecialPiece/ImpactBeam") as GameObject;
		specialPieceList[7] = Resources.Load("Pazzle/Prefabs/SpecialPiece/SecondImpactPiece") as GameObject;
		specialPieceList[8] = Resources.Load("Pazzle/Prefabs/SpecialPiece/DivideBlock") as GameObject;
		
		float pazzleScaleFactor = 0.0f;
		//もし、highが１０００未満だった場合、正規化してあげる必要あり
		//１０００に直すと倍率が異なってくる
		if ( GameObject.Find("Pazzle Root").GetComponentInParent<UIRoot>().activeHeight / 1000f >= 1 ){
			
			pazzleScaleFactor = GameObject.Find("Pazzle Root").GetComponent<UIRoot>().activeHeight;
			
		}else{
			
			pazzleScaleFactor = (1000.0f / GameObject.Find("Pazzle Root").GetComponent<UIRoot>().activeHeight) * 1000f;
		}

		activeMag = pazzleScaleFactor / 1000f;

		//アイテム演出
		hintsprite = Resources.Load("Common/hintsprite") as GameObject;
		
		// Overrides the value set in InitItemParametor: stages other than T_PAUSE get a fixed
		// 1000, while T_PAUSE gets the skill-adjusted hint time minus half a second.
		if ( TutorialController.nowStage != TutorialController.TutorialStage.T_PAUSE ) {
			showHintTime = 1000f;
		} else {
			//ヒント表示時間をスキルで調整する
			showHintTime = _hintTime;
			showHintTime -= 0.500f;
		}

		// With the life flag set, adds a debug label under the battle manager's first child that
		// shows the maximum life count.
		if(Singleton<TestGlobalData>.Instance.LifeFlag == 1)
		{
			GameObject lifeLabel = NGUITools.AddChild(battleManager.transform.GetChild(0).gameObject, SingletonMonoBehaviour<FontManager>.Instance.debugfont.gameObject);
			lifeLabel.name = "apos";
			lifeLabel.GetComponent<UILabel>().text = "Life:" + Singleton<LifeRepositories>.Instance.GetMaxLifeCount().ToString();
			lifeLabel.transform.localPosition = new Vector3(0.0f, 400.0f, 0.0f);
		}

		Debug.Log ("Start is called 11");
		
		Debug.Log ("Start is called 12");
		if( GameObject.Find("HeaderFooter UI Root") != null ) {
			HeaderFooterManager.Instance.HideHeaderFooter();
		}
		
		Debug.Log ("Start is called 13");
		try{
			int numOfPieces = 1;
			
			Debug.Log ("Start is called 14");
			int ratioOfSpecialPieceCreation = 1;
			Debug.Log ("Start is called 15");
			
			// Both this call and the fallback in the catch pass one piece and a creation ratio of
			// one.
			battleManager.Initialize(numOfPieces, ratioOfSpecialPieceCreation);
			Debug.Log ("Start is called 16");
		}catch{
			Debug.Log ("Start is called 17");
			battleManager.Initialize(1, 1);
		}
		
		Debug.Log ("Start is called 18");
		Debug.Log ("Start is called 19");
		Debug.Log ("Start is called 20");
		Debug.Log ("Start is called 21");

		dialogflag = false;
		HeaderFooterManager.Instance.HideHeaderFooter();
		
		Debug.Log ("Start is called 22");
		//生成値が詰まっているQueueを用意する
		pieceRegenerateQueueList = new Queue<int>[fieldWidth];
		for(int i = 0; i < fieldWidth; i++)
		{
			pieceRegenerateQueueList[i] = new Queue<int>();
			StartCoroutine(PieceRegenerateCoroutineWait(i));
		}
		Debug.Log ("Start is called 23");
		// All four event delegates start as Event_None, so Update calls only no-op handlers until
		// another event is set.
		SetMainEvent(Event_None);
		
		Debug.Log ("Start is called 24");
		SetDeletableHintEvent(Event_None);
		
		Debug.Log ("Start is called 25");
		SetGameProgressManagementEvent(Event_None);
		
		Debug.Log ("Start is called 26");
		SetScoreEvent(Event_None);
		
		Debug.Log ("Start is called 27");
		angelDropCut_inDisplayTimeCount = angelDropCut_inDisplayTime;
		
		Debug.Log ("Start is called 28");
		failureCut_InDisplayTimeCount = failureCut_InDisplayTime;

		Debug.Log ("Start is called 29");
		//stageInfoに入れるためのSingletonRepositoryを用意：マスタ落としてこなければ、列選していない状態も可能にするため
		Singleton<PazzleRepositories>.Instance.GetStageData(1, Callback_CreateField);
		
		Debug.Log ("Start is called 30");

		if( Application.loadedLevelName == "Pazzle_Boss" ) {

			Debug.Log ("Start is called 40");
			// The season texture index cycles through 1 to 4 with every ten stage IDs; for
			// example, stage 57 gives 5 % 4 + 1 = 2.
			seasonCoreSprites = Resources.Load("Pazzle/Textures/01_SeasonCore0" + ((stageInfo.StageID/10)%4+1).ToString(), typeof(Sprite)) as Sprite;
			
			Debug.Log ("Start is called 41");
			seasonCore.sprite2D = seasonCoreSprites ;
		}
		
		Debug.Log ("Start is called 31");
		//各フェーズを中断状態にしておく
		ChangeNoneEvent();
		
		Debug.Log ("Start is called 32");
		// Stores the stage ID globally only when it does not exceed MaxStageID, and resets
		// NextStageCamera at the same time.
		if (stageInfo.StageID <= Singleton<TestGlobalData>.Instance.MaxStageID ) {
			Singleton<TestGlobalData>.Instance.StageID = stageInfo.StageID;
			Singleton<TestGlobalData>.Instance.NextStageCamera = 0;
		}
		
		Debug.Log ("Start is called 33");

		}catch(Exception) {
			
		}
		
	}

	/// <summary>
	/// Hides the telop and parks it below the screen at y -900, ready for its next rise to the
	/// centre.
	/// </summary>
	public void ResetAngelDropStatus() {
		_angelDropSprite.SetActive(false);
		_angelDropSprite.transform.localPosition = new Vector3(0.0f, -900.0f, 0.0f);
		_angelDropState = AngelDropStatus.AngelDropStatusNone;
	}

	// Update is called once per frame
	void Update()
	{
		//フィーバーモードが動いているときは
		//カウンタをフィーバー側を優先する
		if( _inFeverFlg ) {
			
			// The counter counts down, so the fever display shows the time left until
			// _finInFeverTime: a counter of 40 with an end of 30 shows 10, and fever stops once
			// the counter reaches 30.
			counterManager.SetFeverCount((int)(gameProgressManagementCounter - _finInFeverTime));
			
			if( gameProgressManagementCounter <= _finInFeverTime ) {
				StopFeverMode();
			}
		}
		
		//スキルによるスコアアップの開始と終了
		if( _inScoreUpTimeBySkill == false && _scoreUpTimeBySkill > 0 && gameProgressManagementCounter <= _scoreUpTimeBySkill ) {
			StartScoreUpBySkill();
		}
		
		if( _inScoreUpTimeBySkill == true && gameProgressManagementCounter <= 0) {
			StopScoreUpBySkill();
		}
		
		if( gameProgressManagementEvent != null) gameProgressManagementEvent();
		if( maintEvent != null ) maintEvent();
		if( deletableHintEvent != null ) deletableHintEvent();
		if( scoreEvent != null ) scoreEvent();

		OshimatsuMoving();

		// Waits for the telop clip to reach its first label, then restores the stage music, plays
		// sound effect 50 and tweens the telop to the centre over 0.15 seconds.
		if(_angelDropState == AngelDropStatus.AngelDropStatusWaitUp) {
			if(_angelDropSprite.GetComponent<MovieClipBehaviour>().movieClip.currentLabel == "TelopUPEvent1") {
				
				if(_isTabiMatsu){
					SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(22, true);
				}else if(_isHesokuriMatsu){
					SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(23, true);
				}
				else if(isEventGame())
				{
					SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(17,true);
				}else{
					SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(3, true);
				}

				SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_ANGELDROP);
				_angelDropState = AngelDropStatus.AngelDropStatusCenter;
				TweenPosition.Begin(_angelDropSprite, 0.15f, new Vector3(0.0f, 0.0f, 0.0f));
			}
		} else if(_angelDropState == AngelDropStatus.AngelDropStatusCenter) {
			// At the second label the telop tweens up to y 900, and ResetAngelDropStatus runs half
			// a second later to hide it and reset the state.
			if(_angelDropSprite.GetComponent<MovieClipBehaviour>().movieClip.currentLabel == "TelopUPEvent2") {
				_angelDropState = AngelDropStatus.AngelDropStatusUp2;
				TweenPosition.Begin(_angelDropSprite, 0.15f, new Vector3(0.0f, 900.0f, 0.0f));
				Invoke("ResetAngelDropStatus", 0.5f);
			}
		}
		
		if( pieceDeletedWaitEvent != null ) pieceDeletedWaitEvent();
	}
	
	/// <summary>
	/// Reads flashDict["DialogBack"], which MainEvent_Init registers, so MainEvent_Init must run
	/// first. It only acts while dialogflag is set and the backdrop is hidden: every non-null piece
	/// moves to layer 14, the backdrop is shown at alpha 0.4, and its TweenColor is turned off so
	/// that the alpha stays fixed.
	/// </summary>
	public void Stage7Tutorial() {
		if( !flashDict["DialogBack"].activeSelf && dialogflag ){
			foreach (PieceBase piece in pieces){
				if (piece == null ) {
					continue;
				}
				piece.gameObject.layer = 14;
				
			}
			flashDict["DialogBack"].transform.FindChild("Sprite").GetComponent<UI2DSprite>().alpha = 0.4f;
			flashDict["DialogBack"].SetActive(true);
			
			if( flashDict["DialogBack"].GetComponent<TweenColor>() != null ) {
				flashDict["DialogBack"].GetComponent<TweenColor>().enabled = false;
			}
		}
		
	}

	public void ChangeMainEvent()
	{
		maintEvent = MainEvent_Main;
	}

	public void ChangeNoneEvent()
	{
		maintEvent = Event_None;
	}
	
	private void SetMainEvent(System.Action setEvent)
	{
		maintEvent = setEvent;
	}


	/// <summary>
	/// Clears the main and progress events, then registers the DialogBack and BlackOut overlays in
	/// flashDict, moves each one 7 units along z and hides it. It then starts the stage or tutorial
	/// opening coroutine by name, chosen by the tutorial stage.
	/// </summary>
	private void MainEvent_Init()
	{
		SetMainEvent(Event_None);
		SetGameProgressManagementEvent(Event_None);
		
		var dialogBack = GameObject.Find("Flash Root/Camera/DialogBack");
		SetFlashDict("DialogBack", dialogBack);
		dialogBack.transform.localPosition += new Vector3(0f, 0f, 7f);
		dialogBack.SetActive(false);
		
		var blackOut = GameObject.Find("Flash Root/Camera/BlackOut");
		SetFlashDict("BlackOut", blackOut);
		blackOut.transform.localPosition += new Vector3(0f, 0f, 7f);
		blackOut.SetActive(false);
		
		if ( TutorialController.nowStage == TutorialController.TutorialStage.T_PAUSE ) {
			StartCoroutine("StartEvent");
		} else {
			StartCoroutine("StartEventTutorial");
		}
		
	}

	private void PlayVoiceForPuzzleCutin(){
		Game.Scripts.Common.Global.AppSound.PlayVoiceForPuzzleCutin();
	}
	
	/// <summary>
	/// Plays a voice line, then schedules the next one only if the countdown exceeds the random gap
	/// plus the sound length. For example, a gap of 14 and a length of 3 need more than 17 seconds
	/// left, so the chain ends near the end of play.
	/// </summary>
	private void PlayVoiceForPuzzleRandom(){
		
		try{
			Game.Scripts.Common.Global.AppSound.PlayVoiceForPuzzleRandom();
		}catch{
		}

		float gameTime = gameProgressManagementCounter;
		float nextVoiceDuration = UnityEngine.Random.Range(_randomVoiceDurtionMin, _randomVoiceDurtionMax);
		
		if(gameTime > nextVoiceDuration + _rundomVoiceSoundLength){
			
			Invoke("PlayVoiceForPuzzleRandom", nextVoiceDuration);
		}
	}
	
	/// <summary>
	/// Waits until the loading animation is inactive and the puzzle voices are set up. In the
	/// T_PAUSE stage it then copies the item results to the cut-in, starts it, plays the cut-in
	/// voice after one second, and holds until the cut-in ends before scheduling the first random
	/// voice.
	/// </summary>
	IEnumerator ShowCutIn() {
		
		GameObject LoadAnim = UnityEngine.GameObject.Find("SceneLoadMan/LoadingAnimation");
		while(LoadAnim.activeSelf) {
			yield return null;
		}
		while(!_setupPuzzleIsOk) {
			yield return null;
		}

		if ( TutorialController.nowStage == TutorialController.TutorialStage.T_PAUSE ) {
			
			//アイテム分岐
			SingletonMonoBehaviour<Skill_ItemCutIn>.Instance._experiencePointUpByItem = _experiencePointUpByItem;
			SingletonMonoBehaviour<Skill_ItemCutIn>.Instance._extendPlayTimeByItem = _extendPlayTimeByItem;
			SingletonMonoBehaviour<Skill_ItemCutIn>.Instance._feverTimeUpByItem = _feverTimeUpByItem;
			SingletonMonoBehaviour<Skill_ItemCutIn>.Instance._oshiPointUpByItem = _oshiPointUpByItem;
			SingletonMonoBehaviour<Skill_ItemCutIn>.Instance._scorePointUpByItem = _scorePointUpByItem;
			SingletonMonoBehaviour<Skill_ItemCutIn>.Instance._useSpecialBlockByItem = _useSpecialBlockByItem;

			//eventUP用！イベントの時だけ該当する上昇値が加算される
			SingletonMonoBehaviour<Skill_ItemCutIn>.Instance._useEventBonusUp3 = _useEventBonusUp3;
			SingletonMonoBehaviour<Skill_ItemCutIn>.Instance._useEventBonusUp5 = _useEventBonusUp5;

			SingletonMonoBehaviour<Skill_ItemCutIn>.Instance._isEvent = isEventGame();
			
			SingletonMonoBehaviour<Skill_ItemCutIn>.Instance.Initialize();
			
			Invoke("PlayVoiceForPuzzleCutin", 1.0f);
			
			//タップするまで動かさない
			while( !SingletonMonoBehaviour<Skill_ItemCutIn>.Instance.EndCutIn ){
				yield return null;
			}
			
			float nextPlayVoiceDuration = UnityEngine.Random.Range(_randomVoiceDurtionMin, _randomVoiceDurtionMax);
			Invoke("PlayVoiceForPuzzleRandom", nextPlayVoiceDuration);
			
		} else {
			yield return null;
		}
		yield return null;
	}
	
	/// <summary>
	/// Yields each frame until IsStopAll reports true.
	/// </summary>
	IEnumerator ShowReadyGo() {
		
		while( !IsStopAll() ) yield return null;

		yield return null;
	}
	
	/// <summary>
	/// Linear scan that reports whether index already appears in the array.
	/// </summary>
	bool checkSpecialPieceIndex(int[] indexArray, int index)
	{
		for (int i = 0; i < indexArray.Length; i++) {
			if (indexArray[i] == index) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns null rather than an empty array when the item is off or the count is not positive.
	/// </summary>
	int[] GetSpecialPieceIndexArray()
	{
		if(_useSpecialBlockByItem == false || _useSpecialBlockCount <= 0)
			return null;

		int[] indexArray = new int[_useSpecialBlockCount];
		int maxIndex = fieldHeight * fieldWidth;
		
		for( int index = 0; index < _useSpecialBlockCount; ++index){
			indexArray[index] = 0;
		}
		//必ずフィールド1の場所には生成しない。
		for (int index = 0; index < _useSpecialBlockCount; ++index) {
			int indexTmp = 0;
			bool duplicated = true;
			while (duplicated) {
				// The int form of Random.Range excludes its maximum, so the picks run from 1 to
				// width * height - 1 and never land on cell 0. This also keeps the zero-filled
				// slots from counting as duplicates; on a 7 by 7 field, for example, two distinct
				// values are drawn from 1 to 48.
				indexTmp = UnityEngine.Random.Range (1, maxIndex);
				duplicated = checkSpecialPieceIndex(indexArray, indexTmp);
			}
			indexArray[index] = indexTmp;
		}
		
		return indexArray;
	}
}
