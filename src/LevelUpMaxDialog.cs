/*
 * Shows the max-rank level-up result dialog after a puzzle stage. PrepareDialog stores the stage,
 * score, callbacks and scene-load object, switches the BGM, and restarts a white-out fade. It then
 * fills the skill and score-bonus labels from the before and after values held by
 * PazzleResultManager, and spawns the bonus character animation, which is frozen on a still frame
 * once it loads. Update drives the DialogBase phases: it fades the panel in, moves to Showing, and
 * destroys the object after ShowAfter. The buttons lead to ChangeMap, which sets the next-stage
 * flag and loads the Main scene, or to Retry, which fades an overlay and calls the retry callback,
 * optionally after a reward alert.
 */
using Framework.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelUpMaxDialog : DialogBase
{
	private const string IsAllQuestClearParameterName = "IsAllClear";

	[SerializeField, Header("GameObject")]
	private UI2DSprite clearResultSprite;
	[SerializeField]
	private UILabel stageIDLabel;
	[SerializeField]
	private UILabel scoreLabel;
	[SerializeField]
	private UILabel highScoresLabel;
	[SerializeField]
	private GameObject[] questObject;

	[SerializeField, Header("Game Objects")]
	private GameObject rootObject;
	[SerializeField]
	private Animation cutInAnimation;
	[SerializeField]
	private GameObject retryButton;
	[SerializeField]
	private GameObject goMapButton;

	[SerializeField, Header("Clear Result Animation")]
	private ShitoObject yuruhisto;
	[SerializeField]
	private float clearStartFlashWaitTime = 1f;
	[SerializeField]
	private List<Animator> clearStarAnimators;
	[SerializeField]
	private Animator emptyStarAnimator;
	private GameObject hanaObject;

	private GameObject[] destroyObjects;
	private int stageID;
	private int score;
	private bool[] questClearList;
	private Action onChangeMap;
	private Action onRetry;
	/// <summary>
	/// Set once the fade-in completes, so that Update starts the DestroyObjects sequence only one
	/// time even though later frames still see alpha at 1.
	/// </summary>
	private bool isDestroy = false;
	private bool isPush = false;



	private PazzleManager pazzleManager;
	/// <summary>
	/// When true, Retry shows the reward alert through OpenYuruBallDialog before calling the retry
	/// callback.
	/// </summary>
	private bool isGetYuruball = false;

	private GameObject _sceneLoadManager;


	/// <summary>
	/// The load callback and StartOshimatsuChange both read this field, so both see the object
	/// returned by CreateWithExternalSwf.
	/// </summary>
	private GameObject animationObj;


	public void PrepareDialog( int stageID, int score, Action onChangeMapCallback, Action onRetryCallback, PazzleManager manager, GameObject sceneLoadManager, params GameObject[] destroyObjects )
	{
		this.destroyObjects = destroyObjects;
		this.stageID = stageID;
		this.score = score;
		this.onChangeMap = onChangeMapCallback;
		this.onRetry = onRetryCallback;
		this.pazzleManager = manager;
		_sceneLoadManager = sceneLoadManager;



		/*** ★ここから下が昇格演出★***/

		//BGM鳴らす

		SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM( 11, true );
		// BGM 11 starts first; this coroutine swaps to BGM 12 after about three seconds.
		StartCoroutine(ChangeBgmRankup());

		//ダイアログ表示
		
		
		ShowDialog();


		// Restarts the white-out overlay tween as a fade from opaque to clear. Any exception is
		// swallowed and the dialog continues, for example when Find returns null because the
		// overlay does not exist.
		try
		{
			GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().from = 1.0f;
			GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().to = 0.0f ;
			GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().ResetToBeginning();
			GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().enabled = true;
		}	
		catch
		{
		}
	
		GameObject.Find("LevelUpMaxDialog(Clone)/Camera/Root/Background").GetComponent<UniLevelUpMax>().Display();
		// This is the gain shown after the arrow. Types 1 and 2 cast it to int, which truncates,
		// so after 15.5 and before 10 shows ↑5. Types 3 to 6 print the float as is. Any type
		// outside 1 to 6 leaves both labels empty.
		float intAfterNum = Singleton<PazzleResultManager>.Instance._oshimatsuSkillValueAfter - Singleton<PazzleResultManager>.Instance._oshimatsuSkillValueBefore;

		string strType = "";
		string strValue = "";
		if(Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource == 1){
			strType = "時間延長";
			strValue = "+" + Singleton<PazzleResultManager>.Instance._oshimatsuSkillValueAfter+ "秒(↑" + (int)intAfterNum+ "秒)";
		}else if(Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource == 2){
			strType = "スコア倍増時間";
			strValue = "+" + Singleton<PazzleResultManager>.Instance._oshimatsuSkillValueAfter+ "秒(↑" +(int) intAfterNum+ "秒)";
		}else if(Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource == 3){
			strType = "ブロック示唆";
			strValue = Singleton<PazzleResultManager>.Instance._oshimatsuSkillValueAfter+ "秒(↑" + intAfterNum+ "秒)";
		}else if(Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource == 4){
			strType = "聖澤庄之助ブロック";
			strValue = "聖澤庄之助ブロック" + Singleton<PazzleResultManager>.Instance._oshimatsuSkillValueAfter+ "個(↑" + intAfterNum + "個)";
		}else if(Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource == 5){
			strType = "イヤミブロック";
			strValue = "イヤミブロック" + Singleton<PazzleResultManager>.Instance._oshimatsuSkillValueAfter+ "個(↑" + intAfterNum+ "個)";
		}else if(Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource == 6){
			strType = "ラストボーナス";
			strValue = "特殊ブロック" + Singleton<PazzleResultManager>.Instance._oshimatsuSkillValueAfter+ "個(↑" + intAfterNum+ "個)";
		}
		GameObject.Find("LevelUpMaxDialog(Clone)/Camera/Root/Background/BaseScore").GetComponent<UILabel>().text =  strType;
		GameObject.Find("LevelUpMaxDialog(Clone)/Camera/Root/Background/BaseScore/BaseScore_Math").GetComponent<UILabel>().text = strValue;
		isPush = false;
		// The score bonus uses the same before and after pattern: after 20 and before 15 gives
		// +20%(↑5%).
		float intAfterNum2 = Singleton<PazzleResultManager>.Instance._oshimatsuScoreUpValueAfter- Singleton<PazzleResultManager>.Instance._oshimatsuScoreUpValueBefore;
		string strScoreBonus = "+"+Singleton<PazzleResultManager>.Instance._oshimatsuScoreUpValueAfter+"%"+"(↑" +intAfterNum2+ "%)";
		GameObject.Find("LevelUpMaxDialog(Clone)/Camera/Root/Background/OshimatsuBonus/OshimatsuBonus_Math").GetComponent<UILabel>().text = strScoreBonus;

		//ここから、推し松セット。

		GameObject OshimatsuBonus = GameObject.Find("LevelUpMaxDialog(Clone)/Camera/Root/Background/RankBonus");
		// Builds a numeric resource id by joining the type, rarity and index values and a trailing
		// 0 as text. For example, type 1, rarity 2 and index 3 give "1230", which int.Parse reads
		// as 1230.
		string recode = Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource.ToString()+Singleton<PazzleResultManager>.Instance._oshimatsuRareNoForeResource.ToString()+Singleton<PazzleResultManager>.Instance._oshimatsuIndexInRareForeResource.ToString()+"0";
		// The event callback passes the spawned object to StartOshimatsuChange when the external
		// SWF raises its event.
		animationObj = Game.Scripts.Common.Objects.CharaAnimation.CreateWithExternalSwf( int.Parse(recode), OshimatsuBonus.transform, delegate (MovieClipBehaviourBase.MCBBEvent e, MovieClipBehaviourBase target) {
		

			StartCoroutine(StartOshimatsuChange(animationObj));
		} );
		animationObj.transform.localPosition = new Vector3(0F,0F,-5F);
		animationObj.transform.localScale = new Vector3(1.2F,1.2F,1.2F);
		// Invoke looks the method up by name, so renaming playVoice stops the voice from playing
		// without any compile error.
		Invoke("playVoice",2.0f);
	}
	private void playVoice(){
		Game.Scripts.Common.Global.AppSound.PlayVoiceForLevelupMax();
		Debug.LogError("AppSound.PlayVoiceForLevelup()");
	}

private IEnumerator StartOshimatsuChange(GameObject player){
	
	// Hides the object, then polls once per frame until wwwMovieClip is set. It then stops on the
	// Stop2 label and reactivates the object on layer 10.
	animationObj.SetActive(false);
	
	Game.Scripts.Common.Objects.CharaAnimation charaAnimation = player.GetComponent< Game.Scripts.Common.Objects.CharaAnimation >();
	pumpkin.display.WWWMovieClip AnimationMC;
	while(true){
		AnimationMC = charaAnimation.wwwMovieClip;
		if(AnimationMC != null){
			break;
		}
		yield return null;
	}
	
	AnimationMC.gotoAndStop("Stop2");
	
	animationObj.layer = 10;
	animationObj.SetActive(true);
	
	yield return null;
	
}
	
	/// <summary>
	/// ランクアップのBGM
	/// </summary>
	/// <returns>The bgm rankup.</returns>

	IEnumerator ChangeBgmRankup()
	{
		// Accumulates frame time instead of using WaitForSeconds; the BGM switch happens on the
		// first frame after more than 3 seconds have passed.
		float timer = 0.0f;
		
		while( true )
		{
			if(timer > 3.0f )//↑が聞こえるまでは
				break;
			timer += Time.deltaTime;
			yield return null;
		}
		
		SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM( 12, true );
		yield return null;
	}


	public void ChangeMap()
	{
		Debug.Log("changemap");

		// Order matters here. The flag is raised when this stage is one past MaxStageID, then
		// cleared if this is the last stage. With stageID 5, MaxStageID 4 and maxstage 5, the flag
		// ends at 0.
		if(Singleton<TestGlobalData>.Instance.MaxStageID == stageID -1){
			Singleton<TestGlobalData>.Instance.NextStageFlag = 1;
		}

		if(stageID == Singleton<TestGlobalData>.Instance.maxstage){
			Singleton<TestGlobalData>.Instance.NextStageFlag = 0;
		}

		LoadMainScene();
	}
	
	/// <summary>
	/// メインシーンへ遷移.
	/// </summary>
	private void LoadMainScene()
	{	
		// Voices and the CommonBGM coroutines are stopped before the load starts. The scene-load
		// object passed to PrepareDialog is reactivated when one was given.
		Game.Scripts.Common.Global.AppSound.RemoveVoiceAll();
		SingletonMonoBehaviour<CommonBGM>.Instance.StopAllCoroutines();
		
		if( _sceneLoadManager != null )
		{
			_sceneLoadManager.SetActive( true );
		}
		SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart( "Main", SceneLoadManager.AnimMode.Normal, false, true );
	}
	
	/// <summary>
	/// リトライ（Retry Button）を押したか 
	/// </summary>
	public void Retry()
	{
		Debug.Log("retry");
		
		// Fades the overlay to alpha 0 over one second. The EventDelegate binds DeleteHalo by name
		// and passes the overlay as its single parameter when the tween finishes.
		GameObject fgObj = GameObject.Find("Camera/Root/UpperDialog/Animation");
		TweenAlpha.Begin(fgObj, 1.0f, 0.0f);
		
		EventDelegate eventDelegate = new EventDelegate(this, "DeleteHalo");
		eventDelegate.parameters[0].obj = fgObj;
		fgObj.GetComponent<TweenAlpha>().onFinished.Add(eventDelegate);
		
		
		if (isGetYuruball)
		{
			StartCoroutine(OpenYuruBallDialog(false));
		}
		else
		{
			onRetry();
		}
	}
	
	private void DeleteHalo(GameObject halo)
	{
		// The sprite reference is cleared before its component is destroyed; Unity's Destroy takes
		// effect only after the current update loop.
		Destroy(halo.GetComponent<Animator>());
		halo.GetComponent<UI2DSprite>().sprite2D = null;
		Destroy(halo.GetComponent<UI2DSprite>());
	}
	
	protected override void Update()
	{
		base.Update();
		
		switch (Phase)
		{
		case DialogPhase.None:
			rootObject.SetActive(true);
			break;

			
		case DialogPhase.ShowBefore:
			// The fade-in waits while an object named Dialogs exists or the root Animator is
			// enabled, then adds 0.12 alpha per frame. From 0, alpha reaches 0.96 after 8 frames
			// and is clamped from 1.08 to 1 on the ninth; the sequence starts on the next frame.
			if (GameObject.Find("Dialogs") != null)
				return;
			if (transform.FindChild("Camera/Root").GetComponent<Animator>().enabled)
				return;

			if (GetComponent<UIPanel>().alpha < 1.0f)
			{
				GetComponent<UIPanel>().alpha += 0.12f;
				if (GetComponent<UIPanel>().alpha > 1.0f)
					GetComponent<UIPanel>().alpha = 1.0f;
			} else
			{
				if (GetComponent<UIPanel>().alpha == 1.0f && !isDestroy)
				{
					// DestroyObjects runs its callback before its first yield. As a result,
					// ClearStarFlash starts and Phase becomes Showing inside this StartCoroutine
					// call, before isDestroy is set.
					StartCoroutine(DestroyObjects(delegate() {
						base.StartCoroutine(ClearStarFlash(delegate() {
							
						}));
						Phase = DialogPhase.Showing;
					}));
					
					isDestroy = true;
				}
			}
			break;
			
		case DialogPhase.Showing:
			break;
			
		case DialogPhase.ShowAfter:
			// ShowAfter moves to Exit, and Exit destroys the dialog on the following frame.
			Phase = DialogPhase.Exit;
			break;
			
		case DialogPhase.Exit:
			Destroy(gameObject);
			Phase = DialogPhase.None;
			break;
		}
	}
	
	private IEnumerator ClearStarFlash(Action endCallback)
	{


		// Waits one second, then a further 1 or 0.5 seconds depending on whether clearCount equals
		// 3.
		yield return new WaitForSeconds(1.0f);


		int clearCount = 0;


		if (clearCount == 3)
		{
			//3つ星カットイン
			yield return new WaitForSeconds(1.0f);
			
		}
		else
		{
			yield return new WaitForSeconds(0.5f);
		}
		
		
		
	}
	
	public void ResultIntoStar(int index)
	{
	}
	
	
	public void ResultIntoRotation(int index)
	{
	}
	
	private IEnumerator DestroyObjects(Action callback = null)
	{
	if(callback != null)
		{
			callback();
		}
		yield break;
	}
	
	
	/// <summary>
	/// クリアリザルト画面に表示する値を設定する
	/// </summary>
	private void SetClearResultValue()
	{
		// HighScores and IsQuestClear are keyed by the stage id as a string. The high-score label
		// keeps its previous text when the stage has no entry.
		stageIDLabel.text = "ステージ" + stageID;
		
		scoreLabel.text = "スコア\n" + score;
		
		if (Singleton<TestGlobalData>.Instance.HighScores.ContainsKey("" + stageID))
		{
			highScoresLabel.text = "ハイスコア\n" + Singleton<TestGlobalData>.Instance.HighScores["" + stageID];
		}
		
		if (Singleton<TestGlobalData>.Instance.IsQuestClear.ContainsKey("" + stageID))
		{
			// Each quest flag toggles the questObject at the same index, so questObject must be at
			// least as long as the stage's flag array.
			for (int i = 0; i < Singleton<TestGlobalData>.Instance.IsQuestClear["" + stageID].Length; i++)
			{
				questObject[i].SetActive(Singleton<TestGlobalData>.Instance.IsQuestClear["" + stageID][i]);
			}
		}
	}
	
	private IEnumerator OpenYuruBallDialog(bool goMap)
	
	{

		
		// Only the Pazzle and Pazzle_Boss scenes open an alert. In any other scene, the loop below
		// fires the callback at once if no AlertDialog(Clone) exists.
		if(Application.loadedLevelName == "Pazzle"){
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog( new AlertDialog.AlertDialogCallback (SingletonMonoBehaviour<AlertDialog>.Instance.AlertDialogCloseCallback), AlertDialog.ButtonType.OK, "おめでとう！\nゆるボールを\nゲットしたよ！", 0,false );
		}else if (Application.loadedLevelName == "Pazzle_Boss"){
			string season = string.Empty;
			// The boss text has two parts: stageID / 40 picks the year text for cases 0 to 4, and
			// stageID / 10 % 4 picks the season. For example, stageID 57 gives year case 1 and
			// season case 1, while ids of 200 or more get no year text.
			switch (stageID / 40){
			case 0: season += "がんねん";break;
			case 1: season += "にねん";break;
			case 2: season += "さんねん";break;
			case 3: season += "よねん";break;
			case 4: season += "ごねん";break;
			}
			switch (stageID / 10 % 4){
			case 0: season += "春";break;
			case 1: season += "夏";break;
			case 2: season += "秋";break;
			case 3: season += "冬";break;
			}	
			SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog( new AlertDialog.AlertDialogCallback (SingletonMonoBehaviour<AlertDialog>.Instance.AlertDialogCloseCallback), AlertDialog.ButtonType.OK, season + "をクリア！\nスーパーゆるボールを\nゲットしたよ！", 0,false );
		}
		
		
		
		// Polls until the alert closes, then fires the callback once.
		while (true)
		{
			if (GameObject.Find("AlertDialog(Clone)") == null)
			{
				// goMap chooses the map callback; Retry passes false, so onRetry runs.
				if (goMap)
				{
					onChangeMap();
				}
				else
				{
					onRetry();
				}
				yield break;
			}
			yield return null;
		}
	}
	

}
