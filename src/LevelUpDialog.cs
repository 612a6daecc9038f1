/*
 * Fills and plays a level-up result dialog. PrepareDialog stores the stage, score, callbacks and
 * references. It switches the BGM, writes skill and score-up labels from PazzleResultManager into
 * objects found by hierarchy path, and spawns a character animation under RankBonus. Update fades
 * the panel in during ShowBefore, then starts the result through DestroyObjects and
 * StartClearResult, which moves the dialog to Showing. ChangeMap and Retry are the exits: one
 * loads the Main scene, the other fades a halo and then either shows a reward alert or calls the
 * retry callback. ShowAfter leads to Exit, which destroys the dialog.
 */
#define DEBUG_LOG_OVERWRAP

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelUpDialog : DialogBase {
	#region const fields
	private const string IsAllQuestClearParameterName = "IsAllClear";
	#endregion

	#region serialize fields

	[HeaderAttribute("GameObject")]
	[SerializeField]
	private UI2DSprite clearResultSprite;

	[SerializeField]
	private UILabel stageIDLabel;

	[SerializeField]
	private UILabel scoreLabel;

	[SerializeField]
	private UILabel highScoresLabel;

	[SerializeField]
	private GameObject[] questObject;


	[HeaderAttribute("Game Objects")]
	[SerializeField]
	private GameObject rootObject;
	[SerializeField]
	private Animation cutInAnimation;
	[SerializeField]
	private GameObject retryButton;
	[SerializeField]
	private GameObject goMapButton;
	[SerializeField]
	private List<Animator> clearStarAnimators;
	[SerializeField]
	private float clearStartFlashWaitTime = 1f;
	[SerializeField]
	private Animator emptyStarAnimator;

	#endregion

	#region go

	private GameObject hanaObject;

	#endregion

	#region fields
	private GameObject[] _destroyObjects;

	private int _stageID;
	private int _score;

	private bool[] _questClearList;

	private System.Action _onChangeMap;
	private System.Action _onRetry;

	/// <summary>
	/// Set once the panel is fully opaque, so that Update starts the clear result only once.
	/// </summary>
	private bool _isDestroy;
	private bool _isPush;

	private PazzleManager _pazzleManager;
	private bool _isGetYuruball;
	private GameObject _sceneLoadManager;
	private GameObject animationObj;
	#endregion

	#region public methods

	/// <summary>
	/// リザルトダイアログを準備します.
	/// </summary>
	/// <param name="stageID">Stage ID.</param>
	/// <param name="score">Score.</param>
	/// <param name="onChangeMapCallback">On change map callback.</param>
	/// <param name="onRetryCallback">On retry callback.</param>
	public void PrepareDialog(int stageID, int score, System.Action onChangeMapCallback, System.Action onRetryCallback , PazzleManager manager,GameObject sceneLoadManager, params GameObject[] destroyObjects)
	{

		_destroyObjects = destroyObjects;

		_stageID = stageID;
		_score = score;

		_onChangeMap = onChangeMapCallback;
		_onRetry = onRetryCallback;

		_pazzleManager = manager;

		_sceneLoadManager = sceneLoadManager;

		// BGM 11 plays first. ChangeBgmRankup switches to BGM 12 after about three seconds.
		SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(11, true);
		StartCoroutine( this.ChangeBgmRankup() );
		ShowDialog();

		var basescore = (int)Singleton<PazzleResultManager>.Instance._baseScore;
		var rankbonus = Singleton<PazzleResultManager>.Instance._rankBonus;
		var oshimatsubonus = Singleton<PazzleResultManager>.Instance._oshimatsuBonus;
		var itembonus = Singleton<PazzleResultManager>.Instance._itemBonus;

		var resultscore = Singleton<PazzleResultManager>.Instance._resultScore;



		// If the WhiteOutParent path is not in the scene, Find returns null and GetComponent
		// throws. The empty catch absorbs this, so the rest of the setup still runs.
		try{
			GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().from = 1;
			GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().to = 0;
			GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().ResetToBeginning();
			GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().enabled = true;
		}catch{

		}


		// These lookups use absolute hierarchy paths, so they only resolve while this dialog is an
		// instantiated clone named LevelUpDialog(Clone).
		GameObject.Find("LevelUpDialog(Clone)/Camera/Root/Background").GetComponent<UniLevelUp>().Display();
		// This difference is the gain shown in the brackets. For example, before 7 and after 10
		// gives 3, so type 1 shows "+10秒(↑3秒)". Types 1 and 2 cast it to int, which drops any
		// fraction; types 3 to 6 print it as it is.
		var remainOshimatsuSkillValue = Singleton<PazzleResultManager>.Instance._oshimatsuSkillValueAfter - Singleton<PazzleResultManager>.Instance._oshimatsuSkillValueBefore;


		string BaseScoreResource = string.Empty;
		string BaseScoreMath = string.Empty;

		// Only types 1 to 6 set text. Any other value leaves both strings empty, so both labels
		// are cleared.
		if(Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource == 1)
		{
			BaseScoreResource = "時間延長";
			BaseScoreMath = "+" + Singleton<PazzleResultManager>.Instance._oshimatsuSkillValueAfter + "秒(↑"+(int)remainOshimatsuSkillValue+"秒)";
		}
		else if(Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource == 2)
		{
			BaseScoreResource = "スコア倍増時間";
			BaseScoreMath = "+" + Singleton<PazzleResultManager>.Instance._oshimatsuSkillValueAfter + "秒(↑"+ (int)remainOshimatsuSkillValue + "秒)";

		}
		else if(Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource == 3)
		{
			BaseScoreResource = "ブロック示唆";
			BaseScoreMath = Singleton<PazzleResultManager>.Instance._oshimatsuSkillValueAfter + "秒(↑"+ remainOshimatsuSkillValue + "秒)";
		}
		else if(Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource == 4)
		{
			BaseScoreResource = "聖澤庄之助ブロック";
			BaseScoreMath = "聖澤庄之助ブロック" + Singleton<PazzleResultManager>.Instance._oshimatsuSkillValueAfter + "個(↑"+ remainOshimatsuSkillValue + "個)";
		}
		else if(Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource == 5)
		{
			BaseScoreResource = "イヤミブロック";
			BaseScoreMath = "イヤミブロック" + Singleton<PazzleResultManager>.Instance._oshimatsuSkillValueAfter + "個(↑"+ remainOshimatsuSkillValue + "個)";
		}
		else if(Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource == 6)
		{
			BaseScoreResource = "ラストボーナス";
			BaseScoreMath = "特殊ブロック" + Singleton<PazzleResultManager>.Instance._oshimatsuSkillValueAfter + "個(↑"+ remainOshimatsuSkillValue + "個)";
		}

		GameObject.Find("LevelUpDialog(Clone)/Camera/Root/Background/BaseScore").GetComponent<UILabel>().text = BaseScoreResource;
		GameObject.Find("LevelUpDialog(Clone)/Camera/Root/Background/BaseScore/BaseScore_Math").GetComponent<UILabel>().text = BaseScoreMath;



		// The same before/after pattern is used for the score-up percentage. For example, before
		// 10 and after 15 gives "+15%(↑5%)".
		var remainOshimatsuScoreUpValue = Singleton<PazzleResultManager>.Instance._oshimatsuScoreUpValueAfter - Singleton<PazzleResultManager>.Instance._oshimatsuScoreUpValueBefore;

		string scoreUpValue;
		scoreUpValue = "+" + Singleton<PazzleResultManager>.Instance._oshimatsuScoreUpValueAfter + "%(↑"+remainOshimatsuScoreUpValue+"%)";

		GameObject.Find("LevelUpDialog(Clone)/Camera/Root/Background/OshimatsuBonus/OshimatsuBonus_Math").GetComponent<UILabel>().text = scoreUpValue;
		_isPush = false;


		GameObject RankBonus = GameObject.Find("LevelUpDialog(Clone)/Camera/Root/Background/RankBonus");
		// The animation ID is built by joining the digits of the type, rare number and
		// index-in-rare, then adding a trailing 0. For example, 2, 3 and 1 give "2310", which
		// parses to 2310. Multi-digit parts simply make the string longer.
		string animationString = Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource.ToString() + Singleton<PazzleResultManager>.Instance._oshimatsuRareNoForeResource.ToString() + Singleton<PazzleResultManager>.Instance._oshimatsuIndexInRareForeResource.ToString() + "0";
		animationObj = Game.Scripts.Common.Objects.CharaAnimation.CreateWithExternalSwf(int.Parse(animationString),RankBonus.transform,(e, target) => {
			// The lambda reads the animationObj field when it runs, not when it is created.
			StartCoroutine(this.StartOshimatsuChange(animationObj));
		});

		animationObj.transform.localPosition = new Vector3(0, 0, -5);
		animationObj.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

		// Invoke finds playVoice by name after 2 seconds, so renaming that method breaks the call
		// without a compile error.
		Invoke("playVoice",2f);

	}

	/// <summary>
	/// THIS IS FOR VOICE
	/// </summary>
	void playVoice()
	{
		Game.Scripts.Common.Global.AppSound.PlayVoiceForLevelupEvolve();
		Debug.LogError("AppSound.PlayVoiceForLevelup()");
	}

	/// <summary>
	/// For OShimatsu levelUp
	/// </summary>
	IEnumerator StartOshimatsuChange(GameObject player)
	{

		// The object is hidden until the external movie clip has loaded. The loop polls once per
		// frame and has no timeout. The clip is then stopped on the "Stop2" label, put on layer 10
		// with render queue 3000, and shown again.
		animationObj.SetActive (false);
		Game.Scripts.Common.Objects.CharaAnimation CharaMC_ = player.GetComponent<Game.Scripts.Common.Objects.CharaAnimation>();
		pumpkin.display.WWWMovieClip AnimationMC;

		while (true) {
			AnimationMC = CharaMC_.wwwMovieClip;
			if (AnimationMC != null) {
				break;
			}
			yield return null;
		}

		AnimationMC.gotoAndStop ("Stop2");
		animationObj.layer = 10;
		CharaMC_.rqueue = 3000;
		animationObj.SetActive (true);
		yield return null;
	}

	IEnumerator ChangeBgmRankup()
	{
		var timer = 0f;

		// Time.deltaTime is accumulated until it passes 3 seconds, so the wait follows
		// Time.timeScale. At 60 fps this is about 180 frames.
		for(; timer <= 3;){
			timer += Time.deltaTime;
			yield return null;
		}

		SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(12, true);

		yield return null;
	}

	public void ChangeMap () {
		Debug.Log("changemap");
		// NextStageFlag becomes 1 when this stage is one past MaxStageID. If the stage is also
		// maxstage, the second check resets it to 0. For example, MaxStageID 4 and stage 5 give 1,
		// unless maxstage is 5.
		if(Singleton<TestGlobalData>.Instance.MaxStageID == _stageID -1)
		{
			Singleton<TestGlobalData>.Instance.NextStageFlag = 1;
		}
		if(_stageID == Singleton<TestGlobalData>.Instance.maxstage)
		{
			Singleton<TestGlobalData>.Instance.NextStageFlag = 0;
		}

        LoadMainScene();
	}

	private void LoadMainScene()
	{
		// Voices and BGM coroutines are stopped before the Main scene loads. The scene-load
		// object, if one was passed, is reactivated first.
		Game.Scripts.Common.Global.AppSound.RemoveVoiceAll();
		SingletonMonoBehaviour<CommonBGM>.Instance.StopAllCoroutines();
		if(_sceneLoadManager != null){
			_sceneLoadManager.SetActive(true);
		}
		SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart("Main", SceneLoadManager.AnimMode.Normal, false, true);
	}

	public void Retry ()
	{
		Debug.Log("retry");
		GameObject Halo = GameObject.Find("Camera/Root/UpperDialog/Animation");
		// The halo fades to alpha 0 over one second. DeleteHalo is bound by name through an
		// EventDelegate with the halo as its argument, so it runs when the fade finishes. The
		// retry path below does not wait for the fade.
		TweenAlpha.Begin(Halo,1,0);
		var deleteHalo = new EventDelegate(this, "DeleteHalo");
		deleteHalo.parameters[0].obj = Halo;
		Halo.GetComponent<TweenAlpha>().onFinished.Add(deleteHalo);
		if(_isGetYuruball){
			StartCoroutine(this.OpenYuruBallDialog(false));
		}else{
			_onRetry();
		}
	}

	/// <summary>
	/// DeleteHalo is reached only through the EventDelegate built in Retry, so its name and single
	/// GameObject parameter must stay as they are.
	/// </summary>
	void DeleteHalo(GameObject halo){
		Destroy(halo.GetComponent<Animator>());
		halo.GetComponent<UI2DSprite>().sprite2D = null;
		Destroy(halo.GetComponent<UI2DSprite>());
	}
	#endregion

	#region unity methods

	protected override void Update()
	{
		base.Update();
		switch (Phase) {
		case DialogPhase.None:
			// While in None, the root object is kept active on every frame.
			rootObject.SetActive(true);
			break;
		case DialogPhase.ShowBefore:
			// The fade-in waits while any object named "Dialogs" exists or the root Animator is
			// still enabled.
			if(GameObject.Find("Dialogs") != null){return;}
			Animator ani = transform.FindChild ("Camera/Root").GetComponent<Animator> ();
			if(ani.enabled){return;}
			if(GetComponent<UIPanel>().alpha < 1f)
			{
				// Alpha rises by 0.12 per frame. Starting from 0, it reaches 0.96 after 8 frames
				// and 1.08 on the 9th, which is clamped to exactly 1. The exact equality test
				// below therefore passes on the next frame.
				GetComponent<UIPanel>().alpha+=0.12f;
				if(GetComponent<UIPanel>().alpha > 1f)
				{
					GetComponent<UIPanel>().alpha = 1f;
					break;
				}
			} else if(GetComponent<UIPanel>().alpha == 1f && !_isDestroy)
			{

				GameObject UpperDialog = GameObject.Find("UpperDialog");
				// DestroyObjects runs its callback in the same frame that StartCoroutine starts
				// it. _isDestroy is then set so this branch does not start the result again.
				StartCoroutine(this.DestroyObjects(this.StartClearResult));
				_isDestroy = true;
			}

			break;
		case DialogPhase.Showing:
			break;
		case DialogPhase.ShowAfter:
			// ShowAfter becomes Exit, and on the next Update the dialog destroys itself.
			Phase = DialogPhase.Exit;
			break;
		case DialogPhase.Exit:
			Destroy(gameObject);
			Phase = DialogPhase.None;
			break;
		default:
			break;
		}


	}
	#endregion

	#region methods
	private IEnumerator ClearStarFlash(System.Action endCallback)
	{

		// The coroutine waits one second. It then waits one more second when clearCount equals 3,
		// and half a second otherwise.
		yield return new WaitForSeconds(1f);

		bool[] clears = _questClearList;
		bool isLoad = false;

		int clearCount = 0;

		if (clearCount != 0)
		{
			GameObject player = UnityEngine.GameObject.FindGameObjectWithTag("Player");
		}

		switch (clearCount)
		{
			case 0:
				break;
			case 1:
				break;
			case 2:
				break;
			case 3:
				break;
		}
		int clearbgmcount = 0;
		if(clearCount == 3)
		{
			clearbgmcount = 1;
		}
		if (clearbgmcount == 1) {
			yield return new WaitForSeconds(1f);
		} else {
			yield return new WaitForSeconds(0.5f);
		}

		yield break;
	}

	public void ResultIntoStar(int index){

		GameObject oshimatsuObj;

	}

	public void ResultIntoRotation(int index){

		GameObject oshimatsuObj;
	}

	private IEnumerator DestroyObjects(System.Action callback = null)
	{

		// The callback is optional. A null callback makes the coroutine end at once.
		if(callback != null)
		{
			callback();
		}

		yield break;
	}

	private void SetClearResultValue()
	{
		stageIDLabel.text = "ステージ" + _stageID;
		scoreLabel.text = "スコア" + "\n" + _score;
		// Both dictionaries are keyed by the stage ID as a string. Each quest flag sets the
		// matching questObject entry active, so a flag array must not be longer than questObject.
		if (Singleton<TestGlobalData>.Instance.HighScores.ContainsKey("" + _stageID))
		{
			highScoresLabel.text = "ハイスコア" + "\n" + Singleton<TestGlobalData>.Instance.HighScores["" + _stageID];
		}
		if (Singleton<TestGlobalData>.Instance.IsQuestClear.ContainsKey("" + _stageID))
		{
			for (int i = 0; i < Singleton<TestGlobalData>.Instance.IsQuestClear["" + _stageID].Length; i++)
			{
				questObject[i].SetActive(Singleton<TestGlobalData>.Instance.IsQuestClear["" + _stageID][i]);
			}
		}
	}
	IEnumerator OpenYuruBallDialog(bool goMap){
		// The alert text depends on the loaded scene name. In any other scene no alert is opened,
		// and the wait loop below calls the callback on its first pass.
		if(Application.loadedLevelName == "Pazzle"){
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(
				SingletonMonoBehaviour<AlertDialog>.Instance.AlertDialogCloseCallback,
				AlertDialog.ButtonType.OK, "おめでとう！\nゆるボールを\nゲットしたよ！", 0);
		}else if(Application.loadedLevelName == "Pazzle_Boss"){
			string season = string.Empty;
			// _stageID / 40 picks the year part of the label. For example, stage 57 gives 1, which
			// is the second label. Stage IDs of 200 and above match no case, so the year part is
			// left empty.
			switch(_stageID/40){
			case 0:
				season += "がんねん";
				break;
			case 1:
				season += "にねん";
				break;
			case 2:
				season += "さんねん";
				break;
			case 3:
				season += "よねん";
				break;
			case 4:
				season += "ごねん";
				break;
			}
			// (_stageID / 10) % 4 cycles through the four seasons every 10 stages. For example,
			// stage 57 gives 5 % 4 = 1, the second season.
			switch((_stageID/10)%4){
			case 0:
				season += "春";
				break;
			case 1:
				season += "夏";
				break;
			case 2:
				season += "秋";
				break;
			case 3:
				season += "冬";
				break;
			}
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(
				SingletonMonoBehaviour<AlertDialog>.Instance.AlertDialogCloseCallback,
				AlertDialog.ButtonType.OK, season + "をクリア！\nスーパーゆるボールを\nゲットしたよ！", 0);
		}
		// Waits until the alert is gone, then calls the callback once and ends.
		while(true){
			if(GameObject.Find("AlertDialog(Clone)") == null){
				if(goMap){
					_onChangeMap();
				}else{
					_onRetry();
				}
				yield break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// ClearStarFlash starts with an empty callback. Setting Phase to Showing ends the ShowBefore
	/// fade branch in Update.
	/// </summary>
	private void StartClearResult(){
		StartCoroutine(this.ClearStarFlash(() => {

		}));

		Phase = DialogPhase.Showing;
		if(Application.loadedLevelName == "Pazzle"){
		}
	}
	#endregion
}
