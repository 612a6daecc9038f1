/*
 * Runs the clear result dialog for an event stage. PrepareDialog stores the stage, callbacks and
 * objects to remove, reads the run's figures from the PazzleResultManager singleton and writes
 * them into labels found by absolute hierarchy path. It then starts ClearResultAnim, which plays
 * the experience gauge and then the dear gauge before setting the status to AFTER_ACTION.
 * Separately, Update advances the inherited DialogPhase: in ShowBefore it fades the UIPanel in,
 * then DestroyObjects removes the passed objects and enables the Root Animator. ChangeMap ignores
 * presses until _canPushOk is set three seconds after PrepareDialog, then replaces this dialog
 * with ClearResultInEventSecond behind a white overlay.
 */
#define DEBUG_LOG_OVERWRAP

using Framework;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Objects;

/// <summary>
/// Update reacts to the Phase value it inherits from DialogBase, and ShowDialog is called from
/// PrepareDialog to begin showing.
/// </summary>
public class ClearResultInEvent : DialogBase
{
    /// <summary>
    /// ChangeMap reads this status: COUNT_POINT turns a press into a request to finish the point
    /// count at once, and SHOW_BONUS makes the press do nothing.
    /// </summary>
    enum CurrentStatus
    {
        BEFORE_ACTION,
        COUNT_POINT,
        SHOW_BONUS,
        SHOW_GAUGE_ANIMATION,
        AFTER_ACTION,
    }

    //アニメーションをONにするパラメータ名
    private const string IsAllQuestClearParameterName = "IsAllClear";

    //おしまつの情報
    public const string OSIMATSU_THUMBNAIL = "osomatsu_thumbnail_";
    public const string OSIMATSU_ATLAS = "Common/CharacterIcon/CharacterImage_";
    [SerializeField]
    [Header("GameObject")]
    private UI2DSprite clearResultSprite;
    [SerializeField]
    private UILabel stageIDLabel;
    [SerializeField]
    private UILabel scoreLabel;
    [SerializeField]
    private UILabel highScoresLabel;
    [SerializeField]
    private GameObject[] questObject;


    [Header("Game Objects")]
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
    private Animator emptyStarAnimator;
    private GameObject hanaObject;
    /// <summary>
    /// Holds the params array from PrepareDialog; DestroyObjects destroys these one at a time after
    /// the panel has fully faded in.
    /// </summary>
    private GameObject[] destroyObjects;
    private int stageID;
    private int score;
    private bool[] questClearList;
    //ここが実行されるとマップシーンに戻る。ステージの上にカーソルを合わせているところから再開する
    private System.Action onChangeMap;
    //リトライ処理
    private System.Action onRetry;
    /// <summary>
    /// Set once the DestroyObjects coroutine has started, so Update does not start it again on
    /// later frames while Phase is still ShowBefore.
    /// </summary>
    private bool isDestroy;
    private bool isPush;
    private PazzleManager pazzleManager;
    //報酬を獲得したかどうか
    private bool isGetYuruball;
    [SerializeField]
    private float clearStartFlashWaitTime = 1;

    private GameObject _sceneLoadManager;

    private ClearResultInEvent.CurrentStatus _currentStatus;
    /// <summary>
    /// Once ChangeMap sets this during COUNT_POINT, AnimPointCount stops yielding between steps, so
    /// the remaining count finishes within the same frame.
    /// </summary>
    private bool _stopCountPoint;
    /// <summary>
    /// Stays false until setCanIsOk runs three seconds after PrepareDialog; until then ChangeMap
    /// returns at its first check.
    /// </summary>
    bool _canPushOk = false;
    private GameObject _previewOshimatsuPrefabClone;
    private bool _isShownPreviewOshimatsu;
    private bool rankup;
    private bool shinaidoup;
    private bool shinaidomax;
    /// <summary>
    /// Makes the map transition in ChangeMap run at most once, however many times the button is
    /// pressed.
    /// </summary>
    private bool _didChangeMap;
    private GameObject _WhiteOut;
    /// <summary>
    /// WhiteOut instantiates this from the _WhiteOut prefab, and HideWhiteOut deactivates it.
    /// </summary>
    private GameObject WhiteOutcopy;

    /// <summary>
    /// This method is only reached through Invoke by its string name, so renaming it silently
    /// breaks the delayed unlock of ChangeMap.
    /// </summary>
    private void setCanIsOk()
    {
        UnityEngine.Debug.LogError("setCanIsOk");
        _canPushOk = true;

    }
    /// <summary>
    /// クリア結果のダイアログを呼ぶ前に必要なデータを与える
    /// </summary>
    /// <param name="stageID">ステージのID</param>
    /// <param name="score">獲得スコア</param>
    /// <param name="onChangeMapCallback">マップに戻る処理</param>
    /// <param name="onRetryCallback">リトライ処理</param>
    /// <param name="destroyObjects">破棄対象となるGameObjects</param>
    public void PrepareDialog(int stageID,int score ,System.Action onChangeMapCallback, System.Action onRetryCallback, PazzleManager manager, GameObject sceneLoadManager, params GameObject[] destroyObjects)
    {
        // The string must match setCanIsOk exactly. The three-second delay keeps early taps from
        // leaving the result screen.
        Invoke("setCanIsOk", 3);
        this.destroyObjects = destroyObjects;
        this.stageID = stageID;
        this.score = score;
        this.onChangeMap = onChangeMapCallback;
        this.onRetry = onRetryCallback;
        pazzleManager = manager;
        _sceneLoadManager = sceneLoadManager;

        //経験値関係の計算処理
        int beforeLevel = Singleton<PazzleResultManager>.Instance._userRankBefore;
        int afterLevel = Singleton<PazzleResultManager>.Instance._userRankAfter;
        int beforeExperience = Singleton<PazzleResultManager>.Instance._userExperienceForDispBefore;
        int afterExperience = Singleton<PazzleResultManager>.Instance._userExperienceForDispAfter;
        
        // The status stays BEFORE_ACTION until ClearResultAnim has finished both gauges.
        _currentStatus = CurrentStatus.BEFORE_ACTION;

        ShowDialog();

        // NextBGM runs as a coroutine on the CommonBGM instance rather than on this dialog.
        // Destroying or hiding the dialog therefore does not stop it; ChangeMap cancels it with
        // StopAllCoroutines on that instance.
        SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(21, true);
        SingletonMonoBehaviour<CommonBGM>.Instance.StartCoroutine(SingletonMonoBehaviour<CommonBGM>.Instance.NextBGM(3.3f, 20));

        // Any exception in this block is logged and the rest of it is skipped, including
        // StartCoroutine(ClearResultAnim). An example is a GetComponent call on a GameObject.Find
        // that returned null. isPush and playVoice below still run.
        try
        {
            OsomatsuInfo osomatsuInfo = SingletonMonoBehaviour<Game.Scripts.Common.Data.OsomatsuRepositories>.Instance.GetMyOshimatsu();

        //取得したスコア
        score = Singleton<PazzleResultManager>.Instance._resultScore;

        // score was replaced just above by _resultScore, so the argument passed in is not what
        // gets displayed or compared.
        int baseScore = (int)Singleton<PazzleResultManager>.Instance._baseScore;
        int scoreByRankBonus = Singleton<PazzleResultManager>.Instance._scoreByRankBonus;
        int scoreByOshimatsuBonus = Singleton<PazzleResultManager>.Instance._scoreByOshimatsuBonus;
        int scoreByitemBonus = Singleton<PazzleResultManager>.Instance._scoreByitemBonus;
        int totalScore = Singleton<PazzleResultManager>.Instance._resultScore;

        int bestScore = Singleton<PazzleResultManager>.Instance._bestScore;
        int scoreByFriendBonus = Singleton<PazzleResultManager>.Instance._scoreByFriendBonus;
        int friendBonus = Singleton<PazzleResultManager>.Instance._friendBonus;
        bool isBestScoreUpdated = false;
        // If this run beats the stored best, the best label shows this run. For example, a stored
        // 12000 and a score of 15000 display 15000, while a score of 11000 keeps 12000.
        if (bestScore < score)
        {
            bestScore = score;
            isBestScoreUpdated = true;
        }
        int rankBonus = Singleton<PazzleResultManager>.Instance._rankBonus;
        int oshimatsuBonus = Singleton<PazzleResultManager>.Instance._oshimatsuBonus;
        int itemBonus = Singleton<PazzleResultManager>.Instance._itemBonus;




        // Showing the header and footer and then hiding the footer leaves only the header visible,
        // which AnimExpGauge later animates.
        HeaderFooterManager.Instance.ShowHeaderFooter();
        HeaderFooterManager.Instance.ShowHeader();
        HeaderFooterManager.Instance.headerManger.AddbuttonFalse();
        HeaderFooterManager.Instance.HideFooter();
        try
        {

            // Unity names instances "<prefab>(Clone)", so this finds an instance of the
            // WhiteOutParent prefab, such as one WhiteOut creates. Its ShortCut fade is reset to
            // run from alpha 1 to 0 and re-enabled. If the instance is missing, the exception is
            // caught here and setup continues.
            GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().from = 1;
            GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().to = 0;
            GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().ResetToBeginning();
            GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().enabled=true;
        }catch
        {
            Debug.LogError("hiteOutParent(Clone)/Camera/ShortCut exception");
           
        }
        
        // Every lookup below uses an absolute path under this dialog's prefab instance, so
        // renaming or moving any of these objects in the prefab makes Find return null and sends
        // control to the outer catch.
        GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background").GetComponent<UniResultDialog>().Display();
        GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background").GetComponent<UniResultDialog>().SetOshimatsu(Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource);
        GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background").GetComponent<UniResultDialog>().Telop("Scoretelop");
        GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background").GetComponent<UniResultDialog>().Halo01("shuchusen_yellow");
        GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background").GetComponent<UniResultDialog>().Halo02("shuchusen_yellow");
        GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background").GetComponent<UniResultDialog>().Back("Back1");
        // The "{0:#,0}" format adds group separators, so 1234567 becomes "1,234,567" (the
        // separator follows the current culture) and 0 stays "0".
        GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background/BaseScore/BaseScore_Math").GetComponent<UILabel>().text = string.Format("{0:#,0}", baseScore);
        GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background/FriendBonus/FriendBonus_Math").GetComponent<UILabel>().text = string.Format("{0:#,0}", scoreByFriendBonus);
        GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background/OshimatsuBonus/OshimatsuBonus_Math").GetComponent<UILabel>().text = string.Format("{0:#,0}", scoreByOshimatsuBonus);
        GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background/ItemBonus/ItemBonus_Math").GetComponent<UILabel>().text = string.Format("{0:#,0}", scoreByitemBonus);
        GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background/BestScore/BestScore_Math").GetComponent<UILabel>().text = "自己ベスト  "+string.Format("{0:#,0}", bestScore);
        GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background/TotalScore/TotalScore_Math").GetComponent<UILabel>().text = string.Format("{0:#,0}", totalScore);

        // The bonus values are shown as percentages next to each caption. A value of 20, for
        // example, renders as "(20%)".
        GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background/OshimatsuBonus").GetComponent<UILabel>().text = "推し松ボーナス(" + oshimatsuBonus + "%)";
        GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background/ItemBonus").GetComponent<UILabel>().text = "アイテムボーナス(" + itemBonus + "%)";
        GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background/FriendBonus").GetComponent<UILabel>().text = "フレンドボーナス(" + friendBonus + "%)";

        // The dear level is treated as a value out of 100. A level of 35 gives a fill of 0.35 and
        // the text "35/100".
        GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/OshimatsuWindow/DearGauge/1.Front").GetComponent<UI2DSprite>().fillAmount = Singleton<PazzleResultManager>.Instance._oshimatsuLevelBefore / 100.0f;
        GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/OshimatsuWindow/NowDear").GetComponent<UILabel>().text = Singleton<PazzleResultManager>.Instance._oshimatsuLevelBefore + "/100";
        // [rrggbb]…[-] are NGUI colour tags. The gained amount is after minus before, so 35 to 50
        // shows 15pt.
        GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/OshimatsuWindow/DearText").GetComponent<UILabel>().text = "[1b1daf]親愛度[-][ff53b3]" + (Singleton<PazzleResultManager>.Instance._oshimatsuLevelAfter - Singleton<PazzleResultManager>.Instance._oshimatsuLevelBefore).ToString() + "pt[-][1b1daf]獲得！！[-]";


        int charaID;
        // Both branches pack four resource numbers into one decimal id, so each part must fit its
        // digit slot. For example, type 3, rarity 2, index 4 and evolution 1 give 32041 here and
        // 3241 in the narrow form below.
        if (Singleton<PazzleResultManager>.Instance._characterId > 9999)    //孫松(乗り換え含む)
        {
            charaID = Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource * 10000 + Singleton<PazzleResultManager>.Instance._oshimatsuRareNoForeResource * 1000 + Singleton<PazzleResultManager>.Instance._oshimatsuIndexInRareForeResource * 10 + Singleton<PazzleResultManager>.Instance._oshimatsuEvolutionNoForResource * 1;

        }
        else
        {
            // In this narrow form the index shares the tens place with nothing else, so it must
            // stay below 10, and the evolution number must stay below 10 in both forms.
            charaID = Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource * 1000 + Singleton<PazzleResultManager>.Instance._oshimatsuRareNoForeResource * 100 + Singleton<PazzleResultManager>.Instance._oshimatsuIndexInRareForeResource * 10 + Singleton<PazzleResultManager>.Instance._oshimatsuEvolutionNoForResource * 1;
        }
        UISprite OshimatsuIcon = GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/OshimatsuWindow/OshimatsuIcon").GetComponent<UISprite>();
        OsomatsuThumbnail.SetCharacterSprite(OshimatsuIcon, charaID);

        //次のボーナス情報
        UILabel nextBonusPointLabel = GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background/NextBonusPoint/NextBonusPoint_Math").GetComponent<UILabel>();
        // The next bonus is looked up from the point total at the start of the event stage, before
        // this run's gain.
        int startPoint = Singleton<PazzleResultManager>.Instance._eventPointAtStart;
        int nextBonusPoint = Singleton<PazzleResultManager>.Instance.GetNextBonusPoint(startPoint);
        string nextBonus = Singleton<PazzleResultManager>.Instance.GetNextBonus(startPoint);
        bool hasBonus = true;
        // A null or empty bonus name means no further bonus exists, and the label shows "----"
        // instead of a remaining point count.
        if (nextBonus == null || nextBonus.Length == 0)
        {
            hasBonus = false;
        }
        if (hasBonus == false)
        {
            nextBonusPointLabel.text = "----";
        }
        else
        {
            nextBonusPointLabel.text = string.Format("あと{0:#,0}pt", nextBonusPoint);
        }   //次のボーナス情報ここまで

        // The result animation is started only if every lookup above succeeded.
        StartCoroutine(ClearResultAnim());
        }
        catch
        {
            Debug.LogError("charachara:1212");
        }

        isPush = false;
        // playVoice is called by name two seconds after setup, so the voice plays while the score
        // panel is on screen.
        Invoke("playVoice",2.0f);
    }

    /// <summary>
    /// Each nested StartCoroutine is awaited before the next step runs. The sequence is 3 s, then
    /// the experience bar (1 s plus the header animation), then the dear gauge (1 s plus 0.5 s),
    /// and only then AFTER_ACTION.
    /// </summary>
    private IEnumerator ClearResultAnim()
    {
        yield return new WaitForSeconds(3.0f);
        yield return StartCoroutine(AnimExpGauge());
        yield return StartCoroutine(AnimDearGauge());
        _currentStatus = CurrentStatus.AFTER_ACTION;
        yield return null;
    }

    void HidePreviewOshimatsu()
    {
        _isShownPreviewOshimatsu = false;
        Destroy(_previewOshimatsuPrefabClone);
    }

    /// <summary>
    /// Counts gained points from 0 up to the total, one per frame. Each step updates the gained and
    /// total labels and counts the remaining points to the next bonus down by one. When that
    /// remainder reaches 0, it asks for the next bonus at the new total and pauses 0.5 s on the
    /// reached bonus.
    /// </summary>
    IEnumerator AnimPointCount()
    {
        int startPoint = Singleton<PazzleResultManager>.Instance._eventPointAtStart;
        int gainedPoint = Singleton<PazzleResultManager>.Instance._eventPointGained;
        UILabel gainedPointLabel = GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background/GetPoint/GetPoint_Math").GetComponent<UILabel>();
        UILabel totalPointLabel = GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background/TotalPoint/TotalPoint_Math").GetComponent<UILabel>();
        UILabel nextBonusPointLabel = GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background/NextBonusPoint/NextBonusPoint_Math").GetComponent<UILabel>();
        UILabel nextBonusLabel = GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/Background/NextBonus/NextBonus_Math").GetComponent<UILabel>();
        int nextBonusPoint = Singleton<PazzleResultManager>.Instance.GetNextBonusPoint(startPoint);
        string nextBonus = Singleton<PazzleResultManager>.Instance.GetNextBonus(startPoint);

        bool hasBonus = true;
        if (nextBonus == null || nextBonus.Length == 0)
        {
            hasBonus = false;
        }
        if (hasBonus == false)
        {
            nextBonusPointLabel.text = "----";
            nextBonusLabel.text = "----";
        }
        else
        {
            nextBonusPointLabel.text = string.Format("あと{0:#,0}pt", nextBonusPoint);
            nextBonusLabel.text = nextBonus;
        }

        gainedPointLabel.text = string.Format("{0:#,0}pt", 0);
        totalPointLabel.text = string.Format("{0:#,0}pt", startPoint);

        // The labels hold 0pt and the starting total for two seconds before counting begins.
        yield return new WaitForSeconds(2.0f);

        // The bound is inclusive, so the last pass shows the full gain. Even a gain of 0 makes one
        // pass that displays "0pt".
        for (int currentPoint = 0;currentPoint <= gainedPoint;++currentPoint)
        {
            // Example with a start of 100, a gain of 3 and a bonus 2 points away. Passes 0 and 1
            // show 2 and then 1 remaining. Pass 2 finds 0, re-queries at total 102 and shows the
            // next bonus.
            if (hasBonus && nextBonusPoint == 0)
            {
                nextBonusPoint = Singleton<PazzleResultManager>.Instance.GetNextBonusPoint(currentPoint + startPoint);
                nextBonus = Singleton<PazzleResultManager>.Instance.GetNextBonus(currentPoint + startPoint);

                if (nextBonus == null || nextBonus.Length == 0)
                {
                    hasBonus = false;
                }
                if (hasBonus == false)
                {
                    nextBonusPointLabel.text = "----";
                    nextBonusLabel.text = "----";
                }
                else
                {
                    nextBonusPointLabel.text = string.Format("あと{0:#,0}pt", nextBonusPoint);
                    nextBonusLabel.text = nextBonus;
                } 

                // This pause is skipped after ChangeMap sets _stopCountPoint, so crossing a bonus
                // no longer holds the count.
                if (_stopCountPoint == false)
                {
                    gainedPointLabel.text = string.Format("{0:#,0}pt", currentPoint);
                    totalPointLabel.text = string.Format("{0:#,0}pt", currentPoint + startPoint);
                    yield return new WaitForSeconds(0.5f);
                }
            }
            gainedPointLabel.text = string.Format("{0:#,0}pt", currentPoint);
            totalPointLabel.text = string.Format("{0:#,0}pt", currentPoint + startPoint);
            if (hasBonus)
            {
                nextBonusPointLabel.text = string.Format("あと{0:#,0}pt", nextBonusPoint);
                // Decrementing after display means the label shows the distance before this point
                // is counted.
                --nextBonusPoint;
            }
            // With _stopCountPoint set, no frame is yielded, so the loop runs to gainedPoint in
            // one frame.
            if (_stopCountPoint == false)
            {
                yield return null;
            }
        }
    }

    IEnumerator AnimExpGauge()
    {
        yield return new WaitForSeconds(1.0f);

        // Waits for the header bar animation to finish, starting it from the rank held before the
        // run.
        yield return StartCoroutine(HeaderFooterManager.Instance.headerManger.AnimExpBar(Singleton<PazzleResultManager>.Instance._userRankBefore, false));
    }

    IEnumerator AnimDearGauge()
    {
        yield return new WaitForSeconds(1.0f);

        float timer = 0;
        GameObject gauge = GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/OshimatsuWindow/DearGauge/1.Front");
        GameObject dearlabel = GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/OshimatsuWindow/NowDear");

        // dearpass is the gain in dear level. The sound effect plays only when it is non-zero.
        int dearpass = Singleton<PazzleResultManager>.Instance._oshimatsuLevelAfter - Singleton<PazzleResultManager>.Instance._oshimatsuLevelBefore;
        float beforevalue = 0;
        if (dearpass != 0)
            SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_STAR2);
        // The fill moves linearly over 0.5 s as before plus dearpass times timer/0.5. For example,
        // from 40 to 55 at timer 0.25 it shows 47.5, and the label rounds this to "48".
        while (timer <= 0.5f)
        {

            timer += Time.deltaTime;
            beforevalue = gauge.GetComponent<UI2DSprite>().fillAmount;
            gauge.GetComponent<UI2DSprite>().fillAmount = (float)(Singleton<PazzleResultManager>.Instance._oshimatsuLevelBefore + dearpass * (timer / 0.5f)) / 100.0f;
            dearlabel.GetComponent<UILabel>().text = (Singleton<PazzleResultManager>.Instance._oshimatsuLevelBefore + dearpass * (timer / 0.5f)).ToString("0") + "/100";
            yield return null;
        }

        // The last frame can push timer past 0.5, which overshoots the target slightly, so the
        // gauge and label are set to the exact after value here.
        gauge.GetComponent<UI2DSprite>().fillAmount = (float)(Singleton<PazzleResultManager>.Instance._oshimatsuLevelAfter) / 100.0f;
        dearlabel.GetComponent<UILabel>().text = (Singleton<PazzleResultManager>.Instance._oshimatsuLevelAfter).ToString() + "/100";
        yield return null;
    }


    public void ChangeMap()
    {

		// The checks run in order: the three-second unlock, the point-count skip, the SHOW_BONUS
		// block, and then the once-only guard. A press that only stops the count therefore does
		// not mark the map change as done.
		if (!_canPushOk)
		{
			return;
		}

		if(_currentStatus == CurrentStatus.COUNT_POINT)
		{
			_stopCountPoint = true;
			return;
		}
        if (_currentStatus == CurrentStatus.SHOW_BONUS)
        {
            return;
        }
		if (_didChangeMap)
		{
			return;
		}
		_didChangeMap = true;
		Debug.Log ("changemap");
		// Both checks can match, and the second wins. For example, with MaxStageID 4, maxstage 5
		// and stageID 5, the flag is set to 1 and then reset to 0.
		if (Singleton<TestGlobalData>.Instance.MaxStageID == this.stageID - 1)
		{
			Singleton<TestGlobalData>.Instance.NextStageFlag = 1;
		}
		if (this.stageID == Singleton<TestGlobalData>.Instance.maxstage)
		{
			Singleton<TestGlobalData>.Instance.NextStageFlag = 0;
		}

		// Stops the delayed NextBGM started in PrepareDialog so it cannot switch tracks after
		// leaving.
		SingletonMonoBehaviour<CommonBGM>.Instance.StopAllCoroutines();
		// Both calls run by method name. The overlay appears at 0.5 s, and the second dialog is
		// built at 1 s, behind the overlay.
		Invoke("WhiteOut", 0.5f);
		Invoke("PrepareResultDialog", 1);
		rankup = true; 
	}

	void LoadMainScene()
	{
				// Removes queued voices first so the result voice does not carry into the Main
				// scene.
				Game.Scripts.Common.Global.AppSound.RemoveVoiceAll();
				SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart("Main", SceneLoadManager.AnimMode.Normal);
    }
	public void WhiteOut()
	{
		// If the prefab fails to load or instantiate, the exception is swallowed and WhiteOutcopy
		// keeps its previous value, which HideWhiteOut tolerates.
		try
		{
			_WhiteOut = UnityEngine.Resources.Load("Pazzle/WhiteOutParent") as GameObject;
			WhiteOutcopy = UnityEngine.Object.Instantiate(_WhiteOut) as GameObject;
		}catch
		{
		}
	}
	public void PrepareResultDialog()
	{
		// The overlay is scheduled to hide one second after the second dialog is created, so the
		// swap happens under it.
		Invoke("HideWhiteOut", 1);
		gameObject.SetActive(false);

        GameObject resultDialog = (GameObject)UnityEngine.Resources.Load("Pazzle/Prefabs/ClearResultDialogEventSecond");

        GameObject parent = (GameObject)UnityEngine.Object.Instantiate(resultDialog);
        // Stage, score and both callbacks are passed as zero or null. The trailing null binds to
        // the params array itself, so that dialog receives a null destroyObjects array rather than
        // an array holding one null.
        parent.GetComponent<ClearResultInEventSecond>().PrepareDialog(0, 0, null, null, pazzleManager, _sceneLoadManager, null);
	}
	private void playVoice()
	{
        Game.Scripts.Common.Global.AppSound.PlayVoiceForPuzzleResult();
		// Reached only through the Invoke in PrepareDialog, so renaming this method stops the
		// voice.
		Debug.LogError("AppSound.PlayVoiceForPuzzleResult()");
	}
	private void HideWhiteOut()
	{
		try
		{
			// The empty catch covers the case where WhiteOut never created the overlay and
			// WhiteOutcopy is still null.
			WhiteOutcopy.SetActive(false);
		}
		catch
		{
		}
	}
    /// <summary>
    /// リトライダイアログが現れた時に常に動く処理
    /// </summary>
    public void Retry()
    {
		// Fades the halo to alpha 0 over one second. The EventDelegate names DeleteHalo by string
		// and passes the halo as its argument, so the component is stripped once the fade ends.
		Debug.Log ("retry");
		GameObject halo = GameObject.Find("Camera/Root/UpperDialog/Animation");
		TweenAlpha.Begin(halo, 1.0f, 0);
		EventDelegate ed = new EventDelegate(this, "DeleteHalo");
		ed.parameters[0].obj = halo;
		halo.GetComponent<TweenAlpha>().onFinished.Add(ed);
        // When a reward was won, the reward alert is shown first and onRetry runs only after it
        // closes; otherwise onRetry runs at once.
        if (isGetYuruball)
        {
            StartCoroutine(OpenYuruBallDialog(false));
        }
        else
        {
            onRetry();
        }
    }
	void DeleteHalo(GameObject halo)
	{
		// Destroy takes effect only at the end of the frame, so the sprite is cleared first to
		// blank the halo immediately.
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
                // Showing waits while any object named "Dialogs" exists or the Root Animator is
                // enabled. DestroyObjects enables that Animator only after Phase has already moved
                // to Showing.
                if(GameObject.Find("Dialogs") != null)
                {
                    return;
                }
                if (transform.FindChild("Camera/Root").GetComponent<Animator>().enabled)
                {
                    return;
                }
                if (GetComponent<UIPanel>().alpha < 1.0f)
                {
                    // Alpha rises 0.12 per frame, so from 0 it takes nine frames (0.96 after
                    // eight, then 1.08 clamped). Because of the clamp, the exact comparison with
                    // 1.0f below can succeed.
                    GetComponent<UIPanel>().alpha += 0.12f;
                    if (GetComponent<UIPanel>().alpha > 1.0f)
                    {
                        GetComponent<UIPanel>().alpha = 1.0f;
                    }
                    break;
                }
                if (GetComponent<UIPanel>().alpha == 1.0f && isDestroy == false)
                {
                    GameObject upperRoot = GameObject.Find("UpperDialog");
                    // The callback runs after every passed object is destroyed: it starts
                    // ClearStarFlash and moves Phase to Showing.
                    StartCoroutine(DestroyObjects(() =>
                    {
                        StartCoroutine(ClearStarFlash(() => { }));
							
						Phase = DialogPhase.Showing;
					}));
					isDestroy = true;
				}
				break;
			case DialogPhase.Showing:
				break;
            // ShowAfter moves to Exit, and on the next frame Exit destroys this dialog and resets
            // Phase to None.
            case DialogPhase.ShowAfter:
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

    //クリア画面のアニメーション
	private IEnumerator ClearStarFlash(System.Action endCallback)
    {
        yield return new WaitForSeconds(1.0f);
        bool[] clears = questClearList;
        var isLoad = false;
        var clearCount = 0;

		if(clearCount !=0 )
		{
			GameObject player=GameObject.FindGameObjectWithTag("Player");
			
		}
        int clearbgmcount = 0;
        if (clearCount == 3)
        {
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

    /// <summary>
    /// indexで渡された奴らをfor文で回しながら削除する
    /// /時間調整のため0.1秒の待機時間を各処理の後に挟んでいる
    /// </summary>
    /// <param name="callback"></param>
    /// <returns></returns>
    private IEnumerator DestroyObjects(System.Action callback = null)
    {
        // Destroys one object per 0.1 s, so five objects take 0.5 s before the callback. An empty
        // array goes straight to the callback.
        foreach (var obj in this.destroyObjects)
        {
            Destroy(obj);
            yield return new WaitForSeconds(0.1f);
        }

        if (callback != null)
        {
            callback();
        }
        //削除処理が終わった後に残った処理を動かす
        yield return new WaitForSeconds(0.5f);
        // Enabling the Root Animator 0.5 s after the callback starts the dialog's own animation,
        // once Update has already reached Showing.
        UnityEngine.GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root").GetComponent<UnityEngine.Animator>().enabled = true;
        GameObject upperRoot = GameObject.Find("ClearResultDialogEvent(Clone)/Camera/Root/UpperDialog");
        yield break;
    }

    /// <summary>
    /// クリア結果に渡す内容を記述
    /// </summary>
    private void SetClearResultValue()
    {
        this.stageIDLabel.text = "ステージ" + stageID;
        this.scoreLabel.text = "スコア\n" + score;
        // Both dictionaries are keyed by the stage ID as a string, so stage 12 is looked up as
        // "12".
        if (Singleton<TestGlobalData>.Instance.HighScores.ContainsKey("" + stageID))
        {
            this.highScoresLabel.text = "ハイスコア\n" + Singleton<TestGlobalData>.Instance.HighScores["" + stageID];
        }
        if (Singleton<TestGlobalData>.Instance.IsQuestClear.ContainsKey("" + stageID))
        {
            // questObject must have at least as many entries as the stored quest array for this
            // stage.
            for (int i = 0; i < Singleton<TestGlobalData>.Instance.IsQuestClear["" + stageID].Length; ++i)
            {
                questObject[i].SetActive(Singleton<TestGlobalData>.Instance.IsQuestClear["" + stageID][i]);
            }
        }
    }

    private IEnumerator OpenYuruBallDialog(bool goMap)
    {
        // In any other scene no alert opens, so the loop below finds no AlertDialog and runs the
        // callback on its first check.
        if (Application.loadedLevelName == "Pazzle")
        {
            SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(SingletonMonoBehaviour<AlertDialog>.Instance.AlertDialogCloseCallback, AlertDialog.ButtonType.OK, "おめでとう！\nゆるボールを\nゲットしたよ！");
        }
        else if (Application.loadedLevelName == "Pazzle_Boss")
        {
            string season = string.Empty;
            // The year text comes from stageID/40 and the season from (stageID/10)%4. For example,
            // stage 57 gives 1 and 1, which is "にねん" followed by "夏". IDs of 200 or more get no
            // year text.
            switch (this.stageID / 40)
            {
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
            switch (this.stageID / 10 % 4)
            {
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
            SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(SingletonMonoBehaviour<AlertDialog>.Instance.AlertDialogCloseCallback, AlertDialog.ButtonType.OK, season + "をクリア！\nスーパーゆるボールを\nゲットしたよ！");
        }
        // The loop waits until the alert is gone, then runs the callback once and ends.
        while (true)
        {
            // The alert is detected only by its instance name, so another object named
            // "AlertDialog(Clone)" would also hold the callback back.
            if (GameObject.Find("AlertDialog(Clone)") == null)
            {
                if (goMap)
                {
                    this.onChangeMap();
                }
                else
                {
                    this.onRetry();
                }
                yield break;
            }
            yield return null;
        }
    }
}
