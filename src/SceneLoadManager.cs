/*
 * Runs every scene change in the game as a singleton that survives scene loads. LoadStart ignores
 * calls while a change is under way, and _CheckLogin may swap the target for the LoginBonus scene.
 * LoadAnim then fades a black layer in, shows a loading animation, loads the target through an
 * intermediate "Null" scene, waits for the new running scene to initialize, fades out and calls
 * its OnEnter. LoadScene holds scene activation until loading reaches 0.9 and half a second has
 * passed, then sets animflag, which lets Update close the tips dialog and move to a clean-up phase
 * that destroys animcopy. The flags LoadFlag, NormalAnimFlag, animflag and animendflag carry state
 * between these coroutines and Update, so the order in which they are set matters.
 */
#define DEBUG_LOG_OVERWRAP
using UnityEngine;
using System.Collections;
using System;
using Game.Scripts.Common.Global;
using System.Collections.Generic;
using Game.Scripts.Common;
using Game.Scripts.Common.Objects;
using Game.Scripts.Common.Data;
public class SceneLoadManager : SingletonMonoBehaviour<SceneLoadManager>
{
	/// <summary>
	/// Chooses how Update ends a change: Normal closes the tips dialog on the first frame after
	/// activation, while the other modes wait until animtimer passes one second. In the clean-up
	/// phase, Normal and FaceIcon wait on LoadingAnim checks on animcopy, and connectYurushito
	/// waits for loadAlpha to stop.
	/// </summary>
	public enum AnimMode
	{
		Normal,
		FaceIcon,
		connectYurushito,
	}

	/// <summary>
	/// When true, LoadScene loads synchronously with Application.LoadLevel. It skips the Null scene
	/// and the held activation, and clears LoadFlag and NormalAnimFlag itself.
	/// </summary>
	[SerializeField]
	public bool UNITY_FREE;

	AnimMode mymode=AnimMode.Normal;

	/// <summary>
	/// The current level load. It is reset to null by LoadStart, before the fade-out in LoadAnim,
	/// and on each frame of Update's clean-up phase.
	/// </summary>
	AsyncOperation async ;

	public GameObject Blackoutanim;

	[SerializeField]
	GameObject BlackoutParent;
	[SerializeField]
	GameObject uniBlackoutParent;
	[SerializeField]
	GameObject LoadingAnimmation;

	/// <summary>
	/// Found by child name under BlackoutParent in Awake; its TweenAlpha drives both the fade-in
	/// and the fade-out.
	/// </summary>
	GameObject BlackBG;
	GameObject BlackBGcopy;
	/// <summary>
	/// Switched on for the whole of LoadAnim once the same-scene check passes, and off after the
	/// fade-out; Awake starts it switched off.
	/// </summary>
	GameObject ColliderObj;

	/// <summary>
	/// Set by LoadScene when activation is allowed. Update then closes the tips dialog and, outside
	/// the Map scene, hands over to animendflag.
	/// </summary>
	bool animflag = false;

	/// <summary>
	/// Marks Update's clean-up phase. It is cleared once animcopy is destroyed, or by
	/// DestroyConnectYurushito.
	/// </summary>
	bool animendflag = false;

	/// <summary>
	/// Set by LoadStart and cleared only when the new scene is allowed to activate (or on the
	/// UNITY_FREE path, or when the target scene is already loaded), so any second LoadStart
	/// during a transition is ignored.
	/// </summary>
	bool LoadFlag = false;

	/// <summary>
	/// Seconds counted only inside LoadScene's activation loop; activation waits until this exceeds
	/// 0.5.
	/// </summary>
	float timer = 0.0f;

	/// <summary>
	/// Seconds since activation, counted in Update. Modes other than Normal close the dialog only
	/// once it is above 1.0.
	/// </summary>
	float animtimer = 0.0f;

	float gcTimer = 0.0f;
	/// <summary>
	/// Limits Update's clean-up collection to one per scene change; LoadStart resets it.
	/// </summary>
	bool gcFlag = false;

	Vector3 YuruLoadPos = new Vector3(0,0,0);//ローディングのローディングの位置を変えたい時用


	TweenAlpha loadAlpha;

	/// <summary>
	/// Update's clean-up phase waits on this object's LoadingAnim and then destroys it. While it is
	/// null, the Normal and FaceIcon branches return early each frame, before the async reset and
	/// collection below.
	/// </summary>
	GameObject animcopy;

	/// <summary>
	/// Handshake between LoadAnim and LoadScene: LoadAnim sets it to true before loading and spins
	/// until LoadScene clears it at activation. It is set to true again before EndLoading.
	/// </summary>
	bool NormalAnimFlag = false;

	bool CanLoadFlag = false;
	/// <summary>
	/// In the Map scene, makes CloseDialog run only once while animflag stays set. This class only
	/// ever sets it to true.
	/// </summary>
	public bool isCloseDialog = false;
	/// <summary>
	/// When true, LoadAnim returns at once if the target is the scene already loaded.
	/// </summary>
	bool _isSameReturn = false;

	/// <summary>
	/// Runs the OsomatsuBackup before anything else, then marks the object persistent so the
	/// singleton and its fade objects outlive every scene load.
	/// </summary>
	override public void Awake()
	{
		base.Awake();
		OsomatsuBackup osomatsuBackup = new OsomatsuBackup ();
		osomatsuBackup.Run ();

		_ResetSwitchSceneProperty ();
		DontDestroyOnLoad(gameObject);
		BlackBG = BlackoutParent.transform.Find("BlackBG").gameObject;
		ColliderObj = BlackoutParent.transform.Find("Collider").gameObject;
		ColliderObj.SetActive(false);
	}

	// Update is called once per frame
	override public void Update()
	{
		if (animflag) {
			// While animflag is set, every 150th frame reads the managed heap size without forcing
			// a collection, and collects only when it is above the fixed threshold.
			if (Time.frameCount % 150 == 0) {
			    float heapBytes = System.GC.GetTotalMemory(false);
                if (heapBytes >= 377487360f)
				{
					System.GC.Collect ();
				}
			}
			Debug.LogError("TipsDialog.Instance.CloseDialog()");
			animtimer+=Time.deltaTime;
			// In Normal mode outside Map, the dialog closes and control passes to the clean-up
			// phase. In Map it closes once, but animflag stays set, so the clean-up phase is not
			// started from here.
			if(mymode==AnimMode.Normal){
				Debug.LogError("TipsDialog.Instance.CloseDialog()");
				if(Application.loadedLevelName!="Map")
				{
					Debug.LogError("TipsDialog.Instance.CloseDialog()");
					TipsDialog.Instance.CloseDialog();
					animendflag=true;
					animflag=false;
				}else{
					Debug.LogError("TipsDialog.Instance.CloseDialog()");
					if(!isCloseDialog){
						Debug.LogError("TipsDialog.Instance.CloseDialog()");
						TipsDialog.Instance.CloseDialog();
						isCloseDialog=true;
					}
				}
			}else if(animtimer>1.0f){
				Debug.LogError("TipsDialog.Instance.CloseDialog()");
				if(Application.loadedLevelName!="Map")
			    {
					Debug.LogError("TipsDialog.Instance.CloseDialog()");
					TipsDialog.Instance.CloseDialog();
					animcopy.GetComponent<LoadingAnim>().LoadClear();
					animcopy.transform.localPosition = Vector3.zero;
					animendflag=true;
					animflag=false;
			    	 Sprite sp3= (Sprite) Resources.Load("AlertDialog/Texture/Dialog_waku_Header",typeof(Sprite));
			        Resources.UnloadAsset(sp3);
			        sp3=null;
			        sp3= (Sprite) Resources.Load("AlertDialog/Texture/Dialog_waku_Fudda",typeof(Sprite));
			        Resources.UnloadAsset(sp3);
			        sp3=null;
			        sp3= (Sprite) Resources.Load("AlertDialog/Texture/Dialog_waku_center",typeof(Sprite));
			        Resources.UnloadAsset(sp3);
			        sp3=null;
			        sp3= (Sprite) Resources.Load("AlertDialog/Texture/04_dialog_waku",typeof(Sprite));
			        Resources.UnloadAsset(sp3);
			        sp3=null;
				}else{
					Debug.LogError("TipsDialog.Instance.CloseDialog()");
				    if(!isCloseDialog ){
						Debug.LogError("TipsDialog.Instance.CloseDialog()");

						//TipsDialogが残ることがあるのを防ぐため、念のためここでも閉じる処理をしておく
						TipsDialog.Instance.CloseDialog();
				          Sprite sp2= (Sprite) Resources.Load("AlertDialog/Texture/Dialog_waku_Header",typeof(Sprite));
					      Resources.UnloadAsset(sp2);
					      sp2=null;
					      sp2= (Sprite) Resources.Load("AlertDialog/Texture/Dialog_waku_Fudda",typeof(Sprite));
					      Resources.UnloadAsset(sp2);
					      sp2=null;
					      sp2= (Sprite) Resources.Load("AlertDialog/Texture/Dialog_waku_center",typeof(Sprite));
					      Resources.UnloadAsset(sp2);
					      sp2=null;
					      sp2= (Sprite) Resources.Load("AlertDialog/Texture/04_dialog_waku",typeof(Sprite));
					      Resources.UnloadAsset(sp2);
					      sp2=null;
						isCloseDialog=true;
				       }
				}
			}
		}
		if(animendflag){
			// Normal destroys animcopy once checkNomalLoadEnd reports done. FaceIcon recenters it
			// while checkNomalLoadEndNotstop holds and destroys it once checkLoadEnd does.
			if(mymode==AnimMode.Normal){
				if(animcopy==null){
					return;
				}
				if(animcopy.GetComponent<LoadingAnim>().checkNomalLoadEnd())
				{
					DestroyImmediate(animcopy);
					animcopy=null;
					animendflag=false;
				}
			}else if(mymode==AnimMode.FaceIcon){

				if(animcopy==null){
					return;
				}
				if(animcopy.GetComponent<LoadingAnim>().checkNomalLoadEndNotstop())
				{
					animcopy.transform.localPosition = Vector3.zero;
				}

				if(animcopy.GetComponent<LoadingAnim>().checkLoadEnd()){

					DestroyImmediate(animcopy);
					animcopy=null;
					animendflag=false;

				}	
			}else{
				if(loadAlpha!=null && loadAlpha.enabled ==false &&animendflag){
					DestroyImmediate(animcopy);
					animcopy=null;
					animendflag=false;
				}
			}
			// Runs on every frame of the clean-up phase that reaches it; gcFlag keeps the
			// collection to a single one.
			async=null;
			if(gcFlag==false){
				System.GC.Collect();
				gcFlag=true;
			}
		}


	}

	/// <summary>
	/// Ends the clean-up phase without destroying animcopy, then forces a collection.
	/// </summary>
	void DestroyConnectYurushito()
	{
		animendflag = false;
		System.GC.Collect();
	}

	private void _ResetSwitchSceneProperty()
	{
		_isSameReturn = false;
	}
		
	/// <summary>
	/// Entry point for a scene change. A second call, for example LoadStart("Main") while a change
	/// is still running, returns at the LoadFlag check. Otherwise it resets the timers and mode and
	/// hands off to _CheckLogin.
	/// </summary>
	public void LoadStart(string scenename,AnimMode LoadMode=AnimMode.Normal,bool InitFlag = false,bool sameReturn = true)
	{
		if (LoadFlag) return;

		gcFlag = false;

		_isSameReturn = sameReturn;

		async = null;
		LoadFlag = true;
		timer = 0.0f;
		animtimer = 0.0f;
		mymode = LoadMode;

		_CheckLogin(scenename);
	}

	void _CheckLogin(string scenename)
	{
		// Leaving Login, LoginBonus or Pazzle, or heading to Nickname, Pazzle or LoginBonus, skips
		// the bonus and login checks and loads the requested scene directly.
		if(Application.loadedLevelName == "Login" || Application.loadedLevelName == "LoginBonus" ||
			Application.loadedLevelName == "Pazzle" || scenename == "Nickname" ||
            scenename == "Pazzle" || scenename == "LoginBonus")
		{
			StartCoroutine (LoadAnim (scenename));
		
		}
		else
		{
			// If today's history exists with selectBonusId of -1, loads LoginBonus instead of the
			// requested scene, without calling API.Login.
			LoginBonusHistoryData historyData = LoginBonusRepositories.Instance.GetTodayLoginBonusHistory();
			if (historyData != null && historyData.selectBonusId == -1)
			{
				StartCoroutine(LoadAnim("LoginBonus"));
				return;
			}

            // Otherwise the load starts only inside the API.Login callback. On success, an "item"
            // key redirects to LoginBonus; any other result still loads the requested scene.
            API.Login((result, data) =>
            {
                if (result == API.Result.Success)
                {
                    if (data.Keys.Contains("item"))
                    {
                        scenename = "LoginBonus";
                    }
                }
                StartCoroutine(LoadAnim(scenename));
            });
		}
	}

	public IEnumerator LoadAnim(string scenename)
	{
		// Returning here clears LoadFlag, so later LoadStart calls are still accepted.
		if (Application.loadedLevelName == scenename && _isSameReturn) {
			LoadFlag = false;
			yield break;
		}
		ColliderObj.SetActive(true);
        Debug.LogError(Application.loadedLevelName);

        // No fade-in when leaving or entering Pazzle.
        if(scenename!="Pazzle" && Application.loadedLevelName != "Pazzle")
        {
            yield return StartCoroutine (Blackin());
        }
		bool chackFlag = false;
		// Title sets chackFlag and shows no animation. Login shows none but still waits below.
		// Pazzle, and Main reached from Pazzle, use Load; every other target uses Load02.
		switch (scenename) {
		case "Login":
			break;
		case "Title":
            chackFlag = true;
			break;
		case "Pazzle":
			SetLoading (LoadingAnim.Type.Load);
			break;


        case "Main":
			if (Application.loadedLevelName == "Pazzle") {
				SetLoading (LoadingAnim.Type.Load);
				
			} else {
				SetLoading (LoadingAnim.Type.Load02);
				
			}
			break;
		default:
			SetLoading (LoadingAnim.Type.Load02);
			break;
		}
        
		// Loading starts only after the loading animation reports that it has started.
		if (!chackFlag) {
			while (LoadingAnimmation.GetComponent<LoadingAnim>().checkNormalStart() == false) 
            {
				yield return null;
			}
		}

        System.GC.Collect();
        NormalAnimFlag = true;

        yield return StartCoroutine(LoadScene(scenename));

        // Polls every 0.6 seconds until the newly running scene reports isInitialized.
        if (AppDirector.Instance.runningScene != null)
        {
            while (!AppDirector.Instance.runningScene.isInitialized)
            {
                Debug.Log("################# 変更後のシーン初期化中 " + AppDirector.Instance.runningScene.name);
                yield return new WaitForSeconds(0.6f);
            }
        }

        // LoadScene clears NormalAnimFlag on both of its paths, so this passes once LoadScene has
        // returned.
        while (NormalAnimFlag)
        {
            yield return null;
        }
        System.GC.Collect();
		yield return new WaitForSeconds (0.6f);

        if (TipsDialog.Instance.DialogEnabled())
        {
			TipsDialog.Instance.CloseDialog();
		}

		// The ending depends on the scene now loaded: Login and Title end with the Connect
		// animation, and every other scene ends with LoadClear.
		switch (Application.loadedLevelName) {
		case "Login":
		case "Title":
			
			NormalAnimFlag = true;
			EndLoading (LoadingAnim.Type.Connect);
			break;
		default:
			NormalAnimFlag = true;
			EndLoading (LoadingAnim.Type.Load);
			break;
		}
		if (TipsDialog.Instance.DialogEnabled())
        {
			TipsDialog.Instance.CloseDialog();
		}

		async = null;

		// Blackout also waits for the loading animation to stop, hides it and calls the running
		// scene's OnEnter. Input stays blocked by the collider until then.
		yield return StartCoroutine(Blackout());
		ColliderObj.SetActive(false);

		if (mymode == AnimMode.FaceIcon) {
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}
	}

	/// <summary>
	/// Loads the empty "Null" scene first and waits until it is fully loaded and current, so the
	/// previous scene is unloaded before the target starts loading.
	/// </summary>
	public IEnumerator LoadScene(string scenename)
	{
		if (UNITY_FREE) {
			NormalAnimFlag = false;
			LoadFlag = false;
			Application.LoadLevel (scenename);
			yield break;
		}

		async = Application.LoadLevelAsync ("Null");
		while (true) {
			if (async.progress == 1) {
				break;
			}
			yield return null;
		}
		while (true) {
			if (Application.loadedLevelName == "Null") {
				break;
			}
			yield return null;
		}
		System.GC.Collect();
		async = Application.LoadLevelAsync (scenename);
		async.allowSceneActivation = false;
		// Unity stops reporting progress at 0.9 while allowSceneActivation is false, so 0.9 means
		// the scene is loaded and waiting. If that takes 0.3 seconds, activation still waits until
		// timer passes 0.5. Clearing LoadFlag ends the loop.
		while (LoadFlag) {
			timer += Time.deltaTime;
			if (async.isDone == false) {
				if (async.progress >= 0.9f && timer > 0.5f ) {
					System.GC.Collect ();
					
					animflag=true;
					NormalAnimFlag = false;
					async.allowSceneActivation = true;
					
					LoadFlag = false;
				}
				
				// A zero-second wait resumes on the next frame.
				yield return new WaitForSeconds (0.0f);
			}
		}  
		// Resumes once activation has completed.
		yield return async;
	}

	/// <summary>
	/// Shows and configures the loading animation, and does nothing if the object or its
	/// LoadingAnim component is missing. Connect, Load and Load02 each start their own animation;
	/// any other type is only set up.
	/// </summary>
	public void SetLoading(LoadingAnim.Type type)
	{
		if (LoadingAnimmation == null)
		{
			return;
		}
		if (LoadingAnimmation.GetComponent<LoadingAnim>() == null)
		{
			return;
		}
		LoadingAnimmation.SetActive(true);
		LoadingAnimmation.GetComponent<LoadingAnim>().SetUp(type);
		if (type == LoadingAnim.Type.Connect)
		{
			LoadingAnimmation.GetComponent<LoadingAnim>().ConnectStart();
		}
		else if(type == LoadingAnim.Type.Load)
		{
			LoadingAnimmation.GetComponent<LoadingAnim>().LoadOKStart();
		}
		else if(type == LoadingAnim.Type.Load02)
		{
			LoadingAnimmation.GetComponent<LoadingAnim>().NomalLoadSart();
		}
	
	}

	/// <summary>
	/// Connect ends with ConnectEnd; every other type ends with LoadClear.
	/// </summary>
	public void EndLoading(LoadingAnim.Type type)
	{
		if (LoadingAnimmation == null)
		{
			return;
		}
		if (LoadingAnimmation.GetComponent<LoadingAnim>() == null)
		{
			return;
		}
		if (type == LoadingAnim.Type.Connect)
		{
			LoadingAnimmation.GetComponent<LoadingAnim>().ConnectEnd();
		}
		else
		{
			LoadingAnimmation.GetComponent<LoadingAnim>().LoadClear();
		}
	}

	private void SetTip()
	{
		// The integer overload of Range excludes its upper bound, so num is 0 to 24. The same
		// index feeds both arrays, so each title matches its text.
		int num = UnityEngine.Random.Range(0, 25);

		TipsDialog.Instance.OpenDialogTips(TipsDialog.Instance.TipsDialogCloseCallback, TipsDialog.ButtonType.OK,ReturnTipsText(num),ReturnTipsTitle(num),-280f,235,195);
	}

	/// <summary>
	/// Unloads unused assets and collects within a single step; the coroutine ends without yielding
	/// a frame.
	/// </summary>
	private IEnumerator DeletePazzleSprite()
	{
		int belongWorldClearFlag = (SingletonMonoBehaviour<PazzleScenePassParameter>.Instance.IsDataSet) ? SingletonMonoBehaviour<PazzleScenePassParameter>.Instance.BelongWorldClearFlag : 0;
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
		yield break;
	}
	
	/// <summary>
	/// Fades BlackBG from clear to opaque and waits for the tween to disable itself. It then
	/// reverses from and to, ready for the next fade. Returns at once when BlackBG is null.
	/// </summary>
	public IEnumerator Blackin()
	{
		if (BlackBG == null)
		{
			yield break;
		}
		BlackBG.SetActive(true);
		BlackBG.GetComponent<TweenAlpha>().from = 0.0f;
		BlackBG.GetComponent<TweenAlpha>().to = 1.0f;
		BlackBG.GetComponent<TweenAlpha>().ResetToBeginning();
		BlackBG.GetComponent<TweenAlpha>().Play();

		while (BlackBG.GetComponent<TweenAlpha>().enabled)
		{
			yield return null;
		}
		BlackBG.GetComponent<TweenAlpha>().from = 1.0f;
		BlackBG.GetComponent<TweenAlpha>().to = 0.0f;
	}

	/// <summary>
	/// Starts the fade to clear, then waits first for the loading animation to stop and then for
	/// the tween to finish, before hiding the animation and entering the running scene.
	/// </summary>
	public IEnumerator Blackout()
	{
		if (BlackBG == null)
		{
			yield break;
		}
		TweenAlpha ta = BlackBG.GetComponent<TweenAlpha>();
		ta.from = 1.0f;
		ta.to = 0.0f;
		ta.ResetToBeginning();
		ta.PlayForward();

		while (LoadingAnimmation.GetComponent<LoadingAnim>().isPlaying)
		{
			yield return null;
		}

		while (ta.enabled)
		{
			yield return null;
		}

		LoadingAnimmation.SetActive(false);
		if (AppDirector.Instance.runningScene != null)
			AppDirector.Instance.runningScene.OnEnter();
	}





	/// <summary>
	/// Lets other code read or replace the blocking collider; LoadAnim and Awake switch whichever
	/// object is assigned.
	/// </summary>
	public GameObject colliderObjcet
	{
		get{
			return ColliderObj;
		}
		set{
			ColliderObj = value;
		}
	}

	/// <summary>
	/// The array is rebuilt on every call. An index outside 0 to 25 throws
	/// IndexOutOfRangeException.
	/// </summary>
	private string ReturnTipsText(int tipsnum){
		string[] tips = {
			"パズルを遊ぶとランクが上がるよ！\nランクが上がるといいことがいっぱい！！",
			"フレンドを作ってみんなでスコアを競おう！\n最大１００人まで作ることができるよ！！",
			"パズルを遊ぶと推し松との親愛度が上がるよ！\n親愛度を上げるといいことがあるよ！！",
			"推し松ガチャでは強力な推し松をＧＥＴできるよ！\n目指せ推し松コンプリート！！",
			"背景に注目してみて！\n夜だときっといいことがあるよ！！",
			"出てくるカプセルの色に注目してみて！\n金色やレインボーならきっといいことがあるよ！！",
			"出てくるカプセルの色が銀色でもあきらめないで！\nまだまだ可能性は残っているよ！！",
			"おそ松のスキルは時間延長！\nプレイ時間を延長できるよ！！！",
			"カラ松のスキルはスコア倍増！\n一定時間中はスコアが倍になるよ！！",
			"チョロ松のスキルはブロック示唆！\n消せるブロックが早くわかるよ！！",
			"一松のスキルは全消し爆弾！\n聖澤庄之助ブロックで大爆発を起こそう！！",
			"十四松のスキルは２色化ブロック！\nイヤミブロックで大量コンボをＧＥＴ！！",
			"トド松のスキルはラストボーナス強化！\nラストボーナス時に特殊ブロックを追加するよ！！",
			"縦か横に1列消してくれるよ！\n縦か横で４つそろえると出現するよ！！",
			"周囲のブロックを２回消してくれるよ！\nＴ字かＬ字で５つそろえると出現するよ！！",
			"タップして止まったブロックが一気に消えるよ！\n縦か横で５つそろえると出現するよ！！",
			"消せるブロックがわからないとき、\n３秒経つと消せるブロックを教えてくれるよ！",
			"パズルの挑戦に必要だよ！\n消費しても、６つまでは１０分に１つ回復するよ！！",
			"獲得スコアが１０％アップするよ！",
			"獲得できる親愛度が２倍になるよ！",
			"獲得できる経験値が２倍になるよ！",
			"パズル開始時に特殊ブロックが２つ出現するよ！",
			"ＦＥＶＥＲタイムが６秒から１０秒になるよ！",
			"プレイ時間を５秒延長するよ！",
			"ガチャですでに持っている推し松をひいてしまったら、\n代わりにアイテム交換券をＧＥＴできるよ！！",
			"松やアイテムを手に入れることができるよ！"
		};

		return tips[tipsnum];
	}

	/// <summary>
	/// Same indexing as ReturnTipsText, so both calls must use the same number.
	/// </summary>
	private string ReturnTipsTitle(int tipsnum){
		string[] tips = {
			"●ランク●",
			"●フレンド●",
			"●親愛度●",
			"●推し松●",
			"●推し松ガチャ①●",
			"●推し松ガチャ②●",
			"●推し松ガチャ③●",
			"●推し松のスキル●",
			"●推し松のスキル●",
			"●推し松のスキル●",
			"●推し松のスキル●",
			"●推し松のスキル●",
			"●推し松のスキル●",
			"●発光ブロック●",
			"●太陽ブロック●",
			"●ルーレットブロック●",
			"●ブロックサポート●",
			"●アイテム：ライフ●",
			"●アイテム：スコアアップ●",
			"●アイテム：親愛度２倍●",
			"●アイテム：経験値２倍●",
			"●アイテム：特殊ブロック●",
			"●アイテム：ＦＥＶＥＲ延長●●",
			"●アイテム：時間延長●",
			"●アイテム交換券●",
			"●ショップ●"
		};
		
		return tips[tipsnum];
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
	}
}
