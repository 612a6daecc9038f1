/*
 * Runs the stage-clear result dialog. PrepareDialog reads the finished run's scores and oshimatsu
 * levels from the PazzleResultManager singleton and writes them into labels and gauges that it
 * finds by scene path. It then starts a timed sequence that animates the experience bar and after
 * it the dear gauge. In Update's ShowBefore phase the panel fades in, and DestroyObjects then
 * removes the objects handed to PrepareDialog one at a time and moves the dialog to Showing. On
 * leaving, ChangeMap opens at most one follow-up dialog behind a white-out overlay, or loads the
 * Main scene. The fields set in PrepareDialog are read by every later step, so it must run first.
 */
#define DEBUG_LOG_OVERWRAP

using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClearResult : DialogBase
{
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
    private GameObject hanaObject;
    [SerializeField]
    [Header("Game Objects")]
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
    [SerializeField]
    private float clearStartFlashWaitTime = 1f;
    /// <summary>
    /// Objects passed to PrepareDialog. DestroyObjects destroys them one by one once the panel has
    /// fully faded in.
    /// </summary>
    private GameObject[] destroyObjects;
    private int stageID;
    private int score;
    private bool[] questClearList;
    private Action onChangeMap;
    private Action onRetry;
    /// <summary>
    /// Set when the fade-in finishes, so Update starts the DestroyObjects coroutine only once.
    /// </summary>
    private bool isDestroy;
    private bool isPush;
    private const string IsAllQuestClearParameterName = "IsAllClear";
    private PazzleManager pazzleManager;
    private bool isGetYuruball;
    private GameObject _sceneLoadManager;
    /// <summary>
    /// These three flags guard the ChangeMap branches. A repeated press does not schedule a second
    /// white-out or a second follow-up dialog.
    /// </summary>
    private bool rankup;
    private bool shinaidoup;
    private bool shinaidomax;
    private GameObject _WhiteOut;
    /// <summary>
    /// Instance created by WhiteOut. HideWhiteOut deactivates it later. It stays null if WhiteOut
    /// was never called or failed.
    /// </summary>
    private GameObject WhiteOutcopy;
    public const string OSIMATSU_THUMBNAIL = "osomatsu_thumbnail_";
    public const string OSIMATSU_ATLAS = "Common/CharacterIcon/CharacterImage_";

    /// <summary>
    /// The callbacks and the manager are stored before anything can fail, so ChangeMap and Retry
    /// can use them even if the display setup below throws.
    /// </summary>
    public void PrepareDialog(int stageID, int score, Action onChangeMapCallback, Action onRetryCallback, PazzleManager manager, GameObject sceneLoadManager, params GameObject[] destroyObjects)
    {
        this.destroyObjects = destroyObjects;
        this.stageID = stageID;
        this.score = score;
        this.onChangeMap = onChangeMapCallback;
        this.onRetry = onRetryCallback;
        this.pazzleManager = manager;
        this._sceneLoadManager = sceneLoadManager;
        base.ShowDialog();
        CommonBGM.Instance.ChangeBGM(14, true);
        // The coroutine runs on the CommonBGM instance and not on this dialog. ChangeMap's
        // StopAllCoroutines on that instance cancels it if it is still pending.
        CommonBGM.Instance.StartCoroutine(CommonBGM.Instance.NextBGM(3f, 7));
        try
        {
            OsomatsuInfo myOshimatsu = OsomatsuRepositories.Instance.GetMyOshimatsu();
            // The score argument is replaced here by the manager's result score, so the value the
            // caller passed is only kept if this line throws.
            this.score = Singleton<PazzleResultManager>.Instance._resultScore;
            int basescore = (int)Singleton<PazzleResultManager>.Instance._baseScore;
            int sr = Singleton<PazzleResultManager>.Instance._scoreByRankBonus;
            int ob = Singleton<PazzleResultManager>.Instance._scoreByOshimatsuBonus;
            int ib = Singleton<PazzleResultManager>.Instance._scoreByitemBonus;
            int ts = Singleton<PazzleResultManager>.Instance._resultScore;
            int hs = Singleton<PazzleResultManager>.Instance._bestScore;
            bool isNewBest = false;
            // Only a score strictly above the stored best counts as new. When it does, the
            // best-score label shows the new score and the "NewScore" telop is chosen instead of
            // "Score".
            if (hs < this.score)
            {
                hs = this.score;
                isNewBest = true;
            }
            int sr2 = Singleton<PazzleResultManager>.Instance._rankBonus;
            int ob2 = Singleton<PazzleResultManager>.Instance._oshimatsuBonus;
            int ib2 = Singleton<PazzleResultManager>.Instance._itemBonus;
            HeaderFooterManager.Instance.ShowHeaderFooter();
            HeaderFooterManager.Instance.ShowHeader();
            HeaderFooterManager.Instance.headerManger.AddbuttonFalse();
            HeaderFooterManager.Instance.HideFooter();
            // Any failure to find or set the white-out tween is logged and skipped, so the rest of
            // the result display still runs.
            try
            {
                // The fade is set to go from alpha 1 to 0 and restarted from its beginning, so an
                // overlay left by the stage fades out.
                GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().from = 1f;
                GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().to = 0f;
                GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().ResetToBeginning();
                GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().enabled = true;
            }
            catch
            {
                Debug.LogError("hiteOutParent(Clone)/Camera/ShortCut exception");
            }
            GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/Background").GetComponent<UniResultDialog>().Display();
            GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/Background").GetComponent<UniResultDialog>().SetOshimatsu(Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource);
            if (isNewBest)
            {
                GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/Background").GetComponent<UniResultDialog>().Telop("NewScore");
            }
            else
            {
                GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/Background").GetComponent<UniResultDialog>().Telop("Score");
            }
            GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/Background").GetComponent<UniResultDialog>().Halo01("shuchusen_yellow");
            GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/Background").GetComponent<UniResultDialog>().Halo02("shuchusen_yellow");
            GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/Background").GetComponent<UniResultDialog>().Back("Back1");
            // The format "{0:#,0}" adds group separators, so 1234567 is shown as "1,234,567".
            GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/Background/BaseScore/BaseScore_Math").GetComponent<UILabel>().text = string.Format("{0:#,0}", basescore);
            GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/Background/RankBonus/RankBonus_Math").GetComponent<UILabel>().text = string.Format("{0:#,0}", sr);
            GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/Background/OshimatsuBonus/OshimatsuBonus_Math").GetComponent<UILabel>().text = string.Format("{0:#,0}", ob);
            GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/Background/ItemBonus/ItemBonus_Math").GetComponent<UILabel>().text = string.Format("{0:#,0}", ib);
            GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/Background/BestScore/BestScore_Math").GetComponent<UILabel>().text = "自己ベスト  " + string.Format("{0:#,0}", hs);
            GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/Background/TotalScore/TotalScore_Math").GetComponent<UILabel>().text = string.Format("{0:#,0}", ts);
            GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/Background/RankBonus").GetComponent<UILabel>().text = "ランクボーナス(" + sr2 + "%)";
            GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/Background/OshimatsuBonus").GetComponent<UILabel>().text = "推し松ボーナス(" + ob2 + "%)";
            GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/Background/ItemBonus").GetComponent<UILabel>().text = "アイテムボーナス(" + ib2 + "%)";
            // Levels are divided by 100, so the gauge assumes a 0–100 scale. For example, a level
            // of 40 fills 0.4 of the gauge.
            GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/OshimatsuWindow/DearGauge/1.Front").GetComponent<UI2DSprite>().fillAmount = ((float)Singleton<PazzleResultManager>.Instance._oshimatsuLevelBefore) / 100f;
            GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/OshimatsuWindow/NowDear").GetComponent<UILabel>().text = Singleton<PazzleResultManager>.Instance._oshimatsuLevelBefore + "/100";
            // The points gained are after minus before. For example, 40 before and 55 after shows
            // 15.
            GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/OshimatsuWindow/DearText").GetComponent<UILabel>().text = "[1b1daf]親愛度[-][ff53b3]" + (Singleton<PazzleResultManager>.Instance._oshimatsuLevelAfter - Singleton<PazzleResultManager>.Instance._oshimatsuLevelBefore).ToString() + "pt[-][1b1daf]獲得！！[-]";
            // The digit weights for the thumbnail number depend on whether the character id is
            // above 9999. With type 2, rare 3, index 4 and evolution 1, that gives 20000+3000+40+1
            // = 23041 in the first form and 2000+300+40+1 = 2341 in the other.
            int characterNo = (Singleton<PazzleResultManager>.Instance._characterId > 9999) ? ((Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource * 10000) + (Singleton<PazzleResultManager>.Instance._oshimatsuRareNoForeResource * 1000) + (Singleton<PazzleResultManager>.Instance._oshimatsuIndexInRareForeResource * 10) + Singleton<PazzleResultManager>.Instance._oshimatsuEvolutionNoForResource) : ((Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource * 1000) + (Singleton<PazzleResultManager>.Instance._oshimatsuRareNoForeResource * 100) + (Singleton<PazzleResultManager>.Instance._oshimatsuIndexInRareForeResource * 10) + Singleton<PazzleResultManager>.Instance._oshimatsuEvolutionNoForResource);
            UISprite component = GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/OshimatsuWindow/OshimatsuIcon").GetComponent<UISprite>();
            OsomatsuThumbnail.SetCharacterSprite(component, characterNo);
            // The animation starts only when every lookup above succeeded. A missing object
            // throws, skips this line and goes to the outer catch.
            base.StartCoroutine(ClearResultAnim());
        }
        catch
        {
            Debug.LogError("charachara:1212");
        }
        // Both lines run whether or not the setup threw. The voice is scheduled by method name, so
        // renaming playVoice breaks this Invoke.
        this.isPush = false;
        base.Invoke("playVoice", 2f);
    }

    /// <summary>
    /// Waits 3 seconds, then runs the two gauge animations one after the other. Each one has its
    /// own extra 1-second delay.
    /// </summary>
    private IEnumerator ClearResultAnim()
    {
        yield return new WaitForSeconds(3f);
        yield return base.StartCoroutine(AnimExpGauge());
        yield return base.StartCoroutine(AnimDearGauge());
        yield return null;
    }

    private IEnumerator AnimExpGauge()
    {
        yield return new WaitForSeconds(1f);
        // Starts from the rank before the stage. The header manager does the animation itself, and
        // this coroutine waits until it ends.
        yield return base.StartCoroutine(HeaderFooterManager.Instance.headerManger.AnimExpBar(Singleton<PazzleResultManager>.Instance._userRankBefore, false));
    }

    /// <summary>
    /// Fills the dear gauge from the before level to the after level over half a second, updating
    /// the gauge and the label every frame.
    /// </summary>
    private IEnumerator AnimDearGauge()
    {
        yield return new WaitForSeconds(1f);
        float timer = 0f;
        GameObject gauge = GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/OshimatsuWindow/DearGauge/1.Front");
        GameObject dearlabel = GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root/OshimatsuWindow/NowDear");
        int dearpass = Singleton<PazzleResultManager>.Instance._oshimatsuLevelAfter - Singleton<PazzleResultManager>.Instance._oshimatsuLevelBefore;
        // The sound plays only when the level changed. The bar still animates, but over a zero
        // distance.
        if (dearpass != 0)
        {
            CommonSE.Instance.ChangeSE(CommonSE.SE_STAR2);
        }
        while (timer <= 0.5f)
        {
            timer += Time.deltaTime;
            // Linear interpolation. With before 40, after 55 and timer 0.2, the value is 40 + 15 ×
            // 0.4 = 46, giving fill 0.46 and the label "46/100".
            gauge.GetComponent<UI2DSprite>().fillAmount = (Singleton<PazzleResultManager>.Instance._oshimatsuLevelBefore + dearpass * (timer / 0.5f)) / 100f;
            dearlabel.GetComponent<UILabel>().text = (Singleton<PazzleResultManager>.Instance._oshimatsuLevelBefore + dearpass * (timer / 0.5f)).ToString("0") + "/100";
            yield return null;
        }
        // The timer overshoots 0.5 on its last frame, so the final values are set exactly to the
        // after level.
        gauge.GetComponent<UI2DSprite>().fillAmount = ((float)Singleton<PazzleResultManager>.Instance._oshimatsuLevelAfter) / 100f;
        dearlabel.GetComponent<UILabel>().text = Singleton<PazzleResultManager>.Instance._oshimatsuLevelAfter + "/100";
        yield return null;
    }

    /// <summary>
    /// Runs when the player leaves for the map. A rank up takes priority, then reaching the max
    /// level, then reaching the skill-up level. Only when none of these happened is the Main scene
    /// loaded directly.
    /// </summary>
    public void ChangeMap()
    {
        Debug.Log("changemap");
        // The next-stage flag is set when this stage is one past the highest stage recorded. It is
        // cleared again if this is the last stage, so the last stage always ends with 0.
        if (Singleton<TestGlobalData>.Instance.MaxStageID == this.stageID - 1)
        {
            Singleton<TestGlobalData>.Instance.NextStageFlag = 1;
        }
        if (this.stageID == Singleton<TestGlobalData>.Instance.maxstage)
        {
            Singleton<TestGlobalData>.Instance.NextStageFlag = 0;
        }
        CommonBGM.Instance.StopAllCoroutines();
        if (this.HasRankUp())
        {
            if (!this.rankup)
            {
                // The white-out appears at 0.5 s and the follow-up dialog at 1 s, so the overlay
                // covers the swap. Both calls use method names, which must match exactly.
                base.Invoke("WhiteOut", 0.5f);
                base.Invoke("PrepareResultDialog", 1f);
                this.rankup = true;
            }
        }
        else if (this.HasLevelUpMax())
        {
            if (!this.shinaidoup)
            {
                base.Invoke("WhiteOut", 0.5f);
                base.Invoke("PrepareResultDialogMax", 1f);
                this.shinaidoup = true;
            }
        }
        else if (this.HasLevelUp())
        {
            if (!this.shinaidomax)
            {
                base.Invoke("WhiteOut", 0.5f);
                base.Invoke("PrepareResultDialogUp", 1f);
                this.shinaidomax = true;
            }
        }
        else
        {
            this.LoadMainScene();
            HeaderFooterManager.Instance.headerManger.AddbuttonTrue();
        }
    }

    private IEnumerator ClearStarFlash(Action endCallback)
    {
        yield return new WaitForSeconds(1f);
        int clearCount = 0;
        if (clearCount == 3)
        {
            yield return new WaitForSeconds(1f);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Destroys the objects 0.1 s apart, then calls the callback. After another 0.5 s it enables
    /// the Root Animator, which holds Update's ShowBefore case until the animator is disabled
    /// again.
    /// </summary>
    private IEnumerator DestroyObjects(Action callback = null)
    {
        foreach (GameObject obj in this.destroyObjects)
        {
            UnityEngine.Object.Destroy(obj);
            yield return new WaitForSeconds(0.1f);
        }
        if (callback != null)
        {
            callback();
        }
        yield return new WaitForSeconds(0.5f);
        GameObject.Find("ClearResultDialogOshimatsu(Clone)/Camera/Root").GetComponent<Animator>().enabled = true;
    }

    /// <summary>
    /// Used as the TweenAlpha finish handler in Retry. It removes the halo's Animator and sprite
    /// component, so the faded halo no longer draws.
    /// </summary>
    private void DeleteHalo(GameObject halo)
    {
        UnityEngine.Object.Destroy(halo.GetComponent<Animator>());
        halo.GetComponent<UI2DSprite>().sprite2D = null;
        UnityEngine.Object.Destroy(halo.GetComponent<UI2DSprite>());
    }

    private void LoadMainScene()
    {
        AppSound.RemoveVoiceAll();
        // Clears all playing voices before the scene load, so the result voice does not carry over
        // into Main.
        SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart("Main", SceneLoadManager.AnimMode.Normal, false, true);
    }

    public void WhiteOut()
    {
        try
        {
            // The prefab is loaded from Resources and copied. Any exception is swallowed, which
            // leaves WhiteOutcopy unset.
            this._WhiteOut = Resources.Load("Pazzle/WhiteOutParent") as GameObject;
            this.WhiteOutcopy = UnityEngine.Object.Instantiate(this._WhiteOut) as GameObject;
        }
        catch
        {
        }
    }

    /// <summary>
    /// Opens a message dialog whose text depends on the active scene. It then waits every frame
    /// until no "AlertDialog(Clone)" exists, and only then calls the map or retry callback.
    /// </summary>
    private IEnumerator OpenYuruBallDialog(bool goMap)
    {
        if (Application.loadedLevelName == "Pazzle")
        {
            SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(new AlertDialog.AlertDialogCallback(SingletonMonoBehaviour<AlertDialog>.Instance.AlertDialogCloseCallback), AlertDialog.ButtonType.OK, "おめでとう！\nゆるボールを\nゲットしたよ！", 0, false);
        }
        else if (Application.loadedLevelName == "Pazzle_Boss")
        {
            string season = string.Empty;
            // stageID / 40 picks one of five year words, and (stageID / 10) % 4 picks one of four
            // season words. For example, stage 57 gives 57/40 = 1 and 5 % 4 = 1, so the second
            // case of each switch. Stages of 200 or more add no year word.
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
            switch ((this.stageID / 10) % 4)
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
            SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(new AlertDialog.AlertDialogCallback(SingletonMonoBehaviour<AlertDialog>.Instance.AlertDialogCloseCallback), AlertDialog.ButtonType.OK, season + "をクリア！\nスーパーゆるボールを\nゲットしたよ！", 0, false);
        }
        // In any other scene no dialog is opened, so this loop normally calls the callback on its
        // first pass.
        while (true)
        {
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

    /// <summary>
    /// Hides this dialog and opens the rank-up dialog in its place. The white-out is hidden one
    /// second later.
    /// </summary>
    public void PrepareResultDialog()
    {
        base.Invoke("HideWhiteOut", 1f);
        // Deactivating this object does not cancel the HideWhiteOut Invoke scheduled just before
        // it, because Invoke keeps running on an inactive object.
        base.gameObject.SetActive(false);
        GameObject resultObj = (GameObject)Resources.Load("Pazzle/Prefabs/RankUpDialog");
        GameObject obj3 = UnityEngine.Object.Instantiate(resultObj) as GameObject;
        obj3.GetComponent<RankUpDialog>().PrepareDialog(0, 0, null, null, this.pazzleManager, this._sceneLoadManager, null);
    }
    
    private void playVoice()
    {
        Game.Scripts.Common.Global.AppSound.PlayVoiceForPuzzleResult();
        Debug.LogError("AppSound.PlayVoiceForPuzzleResult()");
    }

    /// <summary>
    /// Errors are swallowed, so calling this when no white-out copy exists does nothing.
    /// </summary>
    private void HideWhiteOut()
    {
        try
        {
            WhiteOutcopy.SetActive(false);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Same pattern as PrepareResultDialog, but it opens LevelUpDialog. ChangeMap calls it when the
    /// skill-up level is reached.
    /// </summary>
    public void PrepareResultDialogUp()
    {
        base.Invoke("HideWhiteOut", 1f);
        base.gameObject.SetActive(false);
        GameObject resultObj = (GameObject)Resources.Load("Pazzle/Prefabs/LevelUpDialog");
        GameObject obj3 = UnityEngine.Object.Instantiate(resultObj) as GameObject;
        obj3.GetComponent<LevelUpDialog>().PrepareDialog(0, 0, null, null, this.pazzleManager, this._sceneLoadManager, null);
    }

    /// <summary>
    /// Same pattern, opening LevelUpMaxDialog. ChangeMap calls it when the max level is reached.
    /// </summary>
    public void PrepareResultDialogMax()
    {
        base.Invoke("HideWhiteOut", 1f);
        base.gameObject.SetActive(false);
        GameObject resultObj = (GameObject)Resources.Load("Pazzle/Prefabs/LevelUpMaxDialog");
        GameObject obj3 = UnityEngine.Object.Instantiate(resultObj) as GameObject;
        obj3.GetComponent<LevelUpMaxDialog>().PrepareDialog(0, 0, null, null, this.pazzleManager, this._sceneLoadManager, null);
    }

    private bool HasRankUp()
    {
        return (Singleton<PazzleResultManager>.Instance._userRankAfter > Singleton<PazzleResultManager>.Instance._userRankBefore);
    }

    /// <summary>
    /// True only when the level moved up across the skill-up threshold: before below it, after at
    /// or above it. With a threshold of 50, going from 45 to 52 is true, while going from 50 to 60
    /// is false.
    /// </summary>
    private bool HasLevelUp()
    {
        return (((Singleton<PazzleResultManager>.Instance._oshimatsuLevelAfter > Singleton<PazzleResultManager>.Instance._oshimatsuLevelBefore) && (Singleton<PazzleResultManager>.Instance._oshimatsuLevelBefore < Singleton<PazzleOshimatsuLevelManager>.Instance.GetSkillupLevel())) && (Singleton<PazzleResultManager>.Instance._oshimatsuLevelAfter >= Singleton<PazzleOshimatsuLevelManager>.Instance.GetSkillupLevel()));
    }

    /// <summary>
    /// Uses the same crossing test as HasLevelUp, against the max level. ChangeMap checks this one
    /// first, so a jump past both thresholds opens only the max dialog.
    /// </summary>
    private bool HasLevelUpMax()
    {
        return (((Singleton<PazzleResultManager>.Instance._oshimatsuLevelAfter > Singleton<PazzleResultManager>.Instance._oshimatsuLevelBefore) && (Singleton<PazzleResultManager>.Instance._oshimatsuLevelBefore < Singleton<PazzleOshimatsuLevelManager>.Instance.GetMaxLevel())) && (Singleton<PazzleResultManager>.Instance._oshimatsuLevelAfter >= Singleton<PazzleOshimatsuLevelManager>.Instance.GetMaxLevel()));
    }

    /// <summary>
    /// Passed to DestroyObjects as its callback. Moving to Showing stops the fade logic in Update.
    /// </summary>
    private void StartClearStarFlash()
    {
        base.StartCoroutine(this.ClearStarFlash(delegate {
            return;
        }));
        this.Phase = DialogPhase.Showing;
    }

    public void ResultIntoRotation(int index)
    {
    }

    public void ResultIntoStar(int index)
    {
    }

    public void Retry()
    {
        Debug.Log("retry");
        // The object is found by a path relative to any Camera/Root in the scene, not only under
        // this dialog.
        GameObject halo = GameObject.Find("Camera/Root/UpperDialog/Animation");
        TweenAlpha.Begin(halo, 1f, 0f);
        // The EventDelegate calls DeleteHalo by name, and its single parameter is set to the halo.
        // The halo is cleaned up once the one-second fade to alpha 0 has finished.
        EventDelegate item = new EventDelegate(this, "DeleteHalo");
        item.parameters[0].obj = halo;
        halo.GetComponent<TweenAlpha>().onFinished.Add(item);
        if (this.isGetYuruball)
        {
            base.StartCoroutine(this.OpenYuruBallDialog(false));
        }
        else
        {
            this.onRetry();
        }
    }

    private void SetClearResultValue()
    {
        this.stageIDLabel.text = "ステージ" + this.stageID;
        this.scoreLabel.text = "スコア\n" + this.score;
        // High scores and quest results are keyed by the stage ID as a string, such as "12".
        if (Singleton<TestGlobalData>.Instance.HighScores.ContainsKey(string.Empty + this.stageID))
        {
            this.highScoresLabel.text = "ハイスコア\n" + Singleton<TestGlobalData>.Instance.HighScores[string.Empty + this.stageID];
        }
        if (Singleton<TestGlobalData>.Instance.IsQuestClear.ContainsKey(string.Empty + this.stageID))
        {
            // One quest object is shown or hidden per stored result. questObject needs at least as
            // many entries as the stored array has.
            for (int i = 0; i < Singleton<TestGlobalData>.Instance.IsQuestClear[string.Empty + this.stageID].Length; i++)
            {
                this.questObject[i].SetActive(Singleton<TestGlobalData>.Instance.IsQuestClear[string.Empty + this.stageID][i]);
            }
        }
    }

    /// <summary>
    /// Advances the dialog through its phases once per frame, after the base update.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        switch (base.Phase)
        {
            case DialogPhase.None:
                this.rootObject.SetActive(true);
                return;

            case DialogPhase.ShowBefore:
                // The fade-in waits while a "Dialogs" object exists or the Root Animator is still
                // enabled.
                if (GameObject.Find("Dialogs") != null)
                {
                    return;
                }
                if (base.transform.FindChild("Camera/Root").GetComponent<Animator>().enabled)
                {
                    return;
                }
                if (base.GetComponent<UIPanel>().alpha < 1f)
                {
                    // The alpha rises by 0.12 each frame and is clamped. Starting from 0 it
                    // reaches 0.96 after 8 frames and 1 on the 9th.
                    base.GetComponent<UIPanel>().alpha += 0.12f;
                    if (base.GetComponent<UIPanel>().alpha > 1f)
                    {
                        base.GetComponent<UIPanel>().alpha = 1f;
                    }
                    return;
                }
                // Runs on the frame after the alpha reaches 1. The isDestroy flag starts the
                // destroy sequence only once.
                if ((base.GetComponent<UIPanel>().alpha == 1f) && !this.isDestroy)
                {
                    base.StartCoroutine(this.DestroyObjects(new Action(this.StartClearStarFlash)));
                    this.isDestroy = true;
                }
                return;

            case DialogPhase.Showing:
                return;

            case DialogPhase.ShowAfter:
                // ShowAfter moves to Exit. On the next frame Exit destroys the dialog object.
                this.Phase = DialogPhase.Exit;
                break;

            case DialogPhase.Exit:
                UnityEngine.Object.Destroy(base.gameObject);
                base.Phase = DialogPhase.None;
                break;

            default:
                return;
        }
    }
}
