/*
 * Runs the result dialog for a cleared event puzzle stage. PrepareDialog reads totals that the
 * PazzleResultManager singleton already holds, writes them into labels found by scene path,
 * switches the music and starts ClearResultAnim. That coroutine counts the event total up one
 * point per frame, then steps through the bonus list and waits on each preview character.
 * _currentStatus records how far it has got, so ChangeMap can cut the count short or ignore
 * presses while bonuses show; after that it opens one rank-up or affection-level dialog behind a
 * white-out, or loads the Main scene. Update, driven by the DialogBase phase, fades the panel in
 * and then destroys the objects passed to PrepareDialog.
 */
using Game.Scripts.Common.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Framework.Objects;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using LibUniSWF;

public class ClearResultInEventSecond : DialogBase
{
    private const string IsAllQuestClearParameterName = "IsAllClear";

    /// <summary>
    /// Prefix of thumbnail resource names; the type, rarity, index and evolution numbers are
    /// appended to it, as in PrepareDialog and ShowBonus.
    /// </summary>
    public const string OSIMATSU_THUMBNAIL = "osomatsu_thumbnail_";
    public const string OSIMATSU_ATLAS = "Common/CharacterIcon/CharacterImage_";

    [SerializeField][Header("GameObject")]
    private UI2DSprite clearResultSprite;

    [SerializeField]
    private UILabel stageIDLabel;
    [SerializeField]
    private UILabel scoreLabel;
    [SerializeField]
    private UILabel highScoresLabel;
    [SerializeField]
    private GameObject[] questObject;

    [SerializeField][Header("Game Objects")]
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
    private float clearStartFlashWaitTime = 1.0f;

    private GameObject hanaObject;
    /// <summary>
    /// Objects handed to PrepareDialog through params; DestroyObjects removes them after the
    /// fade-in, so the array must not be null when that coroutine runs.
    /// </summary>
    private GameObject[] destroyObjects;
    private int stageID;
    private int score;
    private bool[] questClearList;
    /// <summary>
    /// Callbacks stored by PrepareDialog; Retry and OpenYuruBallDialog call them without a null
    /// check, so they must be set before the buttons are used.
    /// </summary>
    private System.Action onChangeMap;
    private System.Action onRetry;
    /// <summary>
    /// Set once Update has started DestroyObjects, so the fade-in branch starts that coroutine only
    /// once while the phase is still ShowBefore.
    /// </summary>
    private bool isDestroy=false;
    private bool isPush = false;
    private PazzleManager pazzleManager;
    private bool isGetYuruball = false;

    /// <summary>
    /// Not used here beyond being passed on to the follow-up dialogs opened from ChangeMap.
    /// </summary>
    private GameObject _sceneLoadManager;
    private CurrentStatus _currentStatus;
    /// <summary>
    /// Set by ChangeMap during COUNT_POINT; AnimPointCount then stops yielding, so the rest of the
    /// count finishes in the same frame.
    /// </summary>
    private bool _stopCountPoint;
    /// <summary>
    /// The live preview clone for the current bonus; the carousel callbacks destroy it and set it
    /// to null, and ShowBonus recreates it while the field is null.
    /// </summary>
    private GameObject _previewOshimatsuPrefabClone;
    private bool _isShownPreviewOshimatsu;
    /// <summary>
    /// One guard per ChangeMap branch, so repeated presses schedule each white-out and dialog pair
    /// only once.
    /// </summary>
    private bool rankup = false;
    private bool shinaidoup = false;
    private bool shinaidomax = false;
    /// <summary>
    /// ClearResultAnim moves through BEFORE_ACTION, COUNT_POINT, SHOW_BONUS and AFTER_ACTION in
    /// that order; ChangeMap reacts only to the two middle values.
    /// </summary>
    private enum CurrentStatus
    {
        BEFORE_ACTION,
        COUNT_POINT,
        SHOW_BONUS,
        SHOW_GAUGE_ANIMATION,
        AFTER_ACTION
    }
    #region 表示演出
    /// <summary>
    /// Every lookup below goes by the path "ClearResultDialogEventSecond(Clone)/...", so this
    /// dialog must be instantiated under that name. All label filling sits in a try with an empty
    /// catch: if one object is missing, the rest of the block and the animation start are silently
    /// skipped, but isPush is still reset and the voice is still scheduled.
    /// </summary>
    public void PrepareDialog(int stageID, int score,
        Action onChangeMapCallback, Action onRetryCallback, PazzleManager manager, GameObject sceneLoadManager, params GameObject[] destroyObjects)
    {
        this.destroyObjects = destroyObjects;
        this.stageID = stageID;
        this.score = score;
        this.onChangeMap = onChangeMapCallback;
        this.onRetry = onRetryCallback;
        this.pazzleManager = manager;
        _sceneLoadManager = sceneLoadManager;
        int rankBefore = PazzleResultManager.Instance._userRankBefore;
        int rankAfter = PazzleResultManager.Instance._userRankAfter;
        int experienceForDispBefore = PazzleResultManager.Instance._userExperienceForDispBefore;
        int experienceForDispAfter = PazzleResultManager.Instance._userExperienceForDispAfter;
        _currentStatus = CurrentStatus.BEFORE_ACTION;
        ShowDialog();
        // The follow-up music coroutine runs on the CommonBGM object, not on this one, so it
        // outlives this dialog; ChangeMap stops it with StopAllCoroutines.
        SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(21);
        SingletonMonoBehaviour<CommonBGM>.Instance.StartCoroutine(SingletonMonoBehaviour<CommonBGM>.Instance.NextBGM(3.3f, 20));
        try
        {
            OsomatsuInfo myOshimatsu = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetMyOshimatsu();         

            // Replaces the score argument with the manager's result score, so the value shown and
            // compared below comes from PazzleResultManager.
            score = PazzleResultManager.Instance._resultScore;         
            int baseScore = (int)PazzleResultManager.Instance._baseScore;
            int rankBonusPoint2 = PazzleResultManager.Instance._scoreByRankBonus;        
            int oshimatsuBonusPoint2 = PazzleResultManager.Instance._scoreByOshimatsuBonus;    
            int itemBonusPoint2 = PazzleResultManager.Instance._scoreByitemBonus;       
            int EventPoint = PazzleResultManager.Instance._resultScore;

            int highscores = PazzleResultManager.Instance._bestScore;
            int friendBonusPoint2 = PazzleResultManager.Instance._scoreByFriendBonus;     
            int friendBonus = PazzleResultManager.Instance._friendBonus;
            bool isUpdateHighScore = false;
            // A run that beats the stored best is shown as the new best; for example a stored best
            // of 1200 and a score of 1500 show 1500.
            if (highscores < score)
            {
                highscores = score;
                isUpdateHighScore = true;
            }

            int rankBonus = PazzleResultManager.Instance._rankBonus;
            int oshimatsuBonus = PazzleResultManager.Instance._oshimatsuBonus;
            int itemBonus = PazzleResultManager.Instance._itemBonus;

            // The header add-button is disabled here and enabled again by ChangeMap when it loads
            // the Main scene.
            HeaderFooterManager.Instance.ShowHeaderFooter();
            HeaderFooterManager.Instance.ShowHeader();
            HeaderFooterManager.Instance.headerManger.AddbuttonFalse();
            HeaderFooterManager.Instance.HideFooter();

            // Fades the white-out overlay from alpha 1 to 0. If the overlay is not in the scene,
            // the exception is only logged and setup continues.
            try
            {
                GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().from = 1.0f;
                GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().to = 0.0f;
                GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().ResetToBeginning();
                GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().enabled = true;
            }
            catch
            {
                Debug.LogError("hiteOutParent(Clone)/Camera/ShortCut exception");
            }            
            // Invoke calls by method name, so renaming ShowSWF or playVoice breaks these delayed
            // calls without a compile error.
            Invoke("ShowSWF", 0.5f);

            // These calls configure the UniResultDialog before ShowSWF calls Display on it half a
            // second later.
            GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background").GetComponent<UniResultDialog>().SetOshimatsuForBonus(PazzleResultManager.Instance._oshimatsuTypeNoForResource);
            GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background").GetComponent<UniResultDialog>().Telop("Scoretelop2_3and5");
            GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background").GetComponent<UniResultDialog>().Halo01("shuchusen_pink");
            GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background").GetComponent<UniResultDialog>().Halo02("shuchusen_pink");
            GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background").GetComponent<UniResultDialog>().Back("Back2");

            // TotalPoint is first set to the result point here; AnimPointCount later overwrites it
            // with the start point and counts up from there.
            GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background/BaseScore/BaseScore_Math").GetComponent<UILabel>().text = string.Format("{0:#,0}pt", PazzleResultManager.Instance._baseEventBonusPoint);
            UILabel eventpointlabel = GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background/GetPoint/GetPoint_Math").GetComponent<UILabel>();
            eventpointlabel.text = string.Format("{0:#,0}pt", PazzleResultManager.Instance._resultEventBonusPoint);
            GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background/OshimatsuBonus/OshimatsuBonus_Math").GetComponent<UILabel>().text = string.Format("{0:#,0}pt", PazzleResultManager.Instance._bonusEventPointBySkill); //推しまつボーナス
            GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background/BestScore/BestScore_Math").GetComponent<UILabel>().text = "自己ベスト  " + string.Format("{0:#,0}pt", highscores);
            GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background/TotalPoint/TotalPoint_Math").GetComponent<UILabel>().text = string.Format("{0:#,0}pt", PazzleResultManager.Instance._resultEventBonusPoint);
            GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background/ItemBonus/ItemBonus_Math").GetComponent<UILabel>().text = string.Format("{0:#,0}pt", PazzleResultManager.Instance._bonusEventPointBySixBrothers); //6つ子ボーナス
            // The six-brother percentage is the per-count value times the count; for example 5 and
            // 3 show 15%.
            GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background/OshimatsuBonus").GetComponent<UILabel>().text = "推し松ボーナス(" + PazzleResultManager.Instance._bonusPointUpBySkill + "%)";
            GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background/ItemBonus").GetComponent<UILabel>().text = "６つ子ボーナス(" + PazzleResultManager.Instance._bonusPointUpBySixBrothers * PazzleResultManager.Instance._bonusPointUpBySixBrothersCount + "%)";

            // The FriendBonus row is reused for the event item bonus. The 300% value is checked
            // first, so if both are positive only it is shown; if neither is positive the row is
            // hidden.
            if(PazzleResultManager.Instance._bonusEventPointByEventItem300 > 0)
            {
                GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background/FriendBonus").GetComponent<UILabel>().text = "イベントアイテム(x300%)";
                GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background/FriendBonus/FriendBonus_Math").GetComponent<UILabel>().text = string.Format("{0:#,0}pt", PazzleResultManager.Instance._bonusEventPointByEventItem300);
            }
            else if (PazzleResultManager.Instance._bonusEventPointByEventItem500 > 0)
            {
                GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background/FriendBonus").GetComponent<UILabel>().text = "イベントアイテム(x500%)";
                GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background/FriendBonus/FriendBonus_Math").GetComponent<UILabel>().text = string.Format("{0:#,0}pt", PazzleResultManager.Instance._bonusEventPointByEventItem500);
            }
            else
            {
                GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background/FriendBonus").SetActive(false);
            }

            // Fill is the level divided by 100, so level 45 gives 0.45. Further down, this fill is
            // replaced with the after level before any animation runs.
            GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/OshimatsuWindow/DearGauge/1.Front").GetComponent<UI2DSprite>().fillAmount = PazzleResultManager.Instance._oshimatsuLevelBefore / 100.0f;
            GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/OshimatsuWindow/NowDear").GetComponent<UILabel>().text = PazzleResultManager.Instance._oshimatsuLevelBefore + "/100";
            // The gained affection is after minus before, wrapped in NGUI colour tags of the form
            // [rrggbb]...[-].
            GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/OshimatsuWindow/DearText").GetComponent<UILabel>().text = "[1b1daf]親愛度[-]" + "[ff53b3]" + ((PazzleResultManager.Instance._oshimatsuLevelAfter - PazzleResultManager.Instance._oshimatsuLevelBefore).ToString() + "pt" + "[-]") + "[1b1daf]獲得！！[-]";
            
            string resName = OSIMATSU_THUMBNAIL + 
                PazzleResultManager.Instance._oshimatsuTypeNoForResource + 
                PazzleResultManager.Instance._oshimatsuRareNoForeResource + 
                PazzleResultManager.Instance._oshimatsuIndexInRareForeResource + 
                PazzleResultManager.Instance._oshimatsuEvolutionNoForResource;
            // Packs the four resource numbers as decimal digits; type 3, rarity 2, index 1,
            // evolution 0 give 3210. This holds only while rarity, index and evolution each stay
            // within 0 to 9.
            int osomatsuId = PazzleResultManager.Instance._oshimatsuTypeNoForResource * 1000 + PazzleResultManager.Instance._oshimatsuRareNoForeResource * 100 + PazzleResultManager.Instance._oshimatsuIndexInRareForeResource * 10 + PazzleResultManager.Instance._oshimatsuEvolutionNoForResource * 1;
            int osomatsuType = osomatsuId / 1000;
         
            UISprite oshimatsuImage = GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/OshimatsuWindow/OshimatsuIcon").GetComponent<UISprite>();
            OsomatsuThumbnail.SetCharacterSprite(oshimatsuImage, osomatsuId);

            UILabel nextBonusPointLabel = GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background/NextBonusPoint/NextBonusPoint_Math").GetComponent<UILabel>();
            // The next reward is looked up from the total before this run; a null or empty bonus
            // name means there are no further rewards, and "----" is shown instead of a remaining
            // count.
            int currentPoint = PazzleResultManager.Instance._eventPointAtStart;
            int nextBonusPoint = PazzleResultManager.Instance.GetNextBonusPoint(currentPoint);
            string nextBonus = PazzleResultManager.Instance.GetNextBonus(currentPoint);
            bool hasBonus = true;
            if(nextBonus == null || nextBonus.Length == 0)
            {
                hasBonus = false;
            }
            if(!hasBonus)
            {
                nextBonusPointLabel.text = "----";
            }
            else
            {
                nextBonusPointLabel.text = string.Format("あと{0:#,0}pt", nextBonusPoint);
            }

            GameObject preGauge = GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/OshimatsuWindow/DearGauge/1.Front");
            GameObject preDeareLabel = GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/OshimatsuWindow/NowDear");
            preGauge.GetComponent<UI2DSprite>().fillAmount = PazzleResultManager.Instance._oshimatsuLevelAfter / 100.0f;

            // Runs on this MonoBehaviour, so deactivating or destroying this object stops the
            // whole sequence.
            StartCoroutine(ClearResultAnim());
        }
        catch
        {
        }
        isPush = false;

        Invoke("playVoice", 2.0f);
    }

    /// <summary>
    /// Starts the result animation that PrepareDialog configured; PrepareDialog invokes it half a
    /// second after setup.
    /// </summary>
    void ShowSWF()
    {
        GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background").GetComponent<UniResultDialog>().Display();
    }

    /// <summary>
    /// The status is set before each step, so ChangeMap always sees which phase is running; it
    /// stays AFTER_ACTION once both steps finish.
    /// </summary>
    private IEnumerator ClearResultAnim()
    {
        _currentStatus = CurrentStatus.COUNT_POINT;
        _stopCountPoint = false;
        yield return StartCoroutine(AnimPointCount());
        _currentStatus = CurrentStatus.SHOW_BONUS;
        yield return StartCoroutine(ShowBonus());
        _currentStatus = CurrentStatus.AFTER_ACTION;
        yield return null;
    }

    /// <summary>
    /// For each bonus with a nonzero preview type, opens an alert and a preview carousel and waits
    /// until both the alert is closed and the carousel has completed. Entries whose type is 0 are
    /// skipped without waiting.
    /// </summary>
    private IEnumerator ShowBonus()
    {
        var bonusList = PazzleResultManager.Instance._bonusDataList;

        Debug.Log("called bonus. list count " + bonusList.Count);
        foreach (var bonus in bonusList)
        {
            Debug.Log("bonus data " + bonus.ToString());
            var previewOshimatsuTypeNo = bonus.previewOshimatsuTypeNo;
            if (previewOshimatsuTypeNo != 0)
            {
                var rareNo = bonus.previewOshimatsuRareNo;
                var indexInRare = bonus.previewOshimatsuRareIndex;
                var evolutionNo = bonus.previewOshimatsuEvolutionNo;
                var points = bonus.points;

                bool msgClosed = false;
                // Reset so that every bonus entry gets a freshly instantiated preview clone.
                _previewOshimatsuPrefabClone = null;

                var msg = "ボーナスキャラゲット！\nおめでとう！\nあなたはボーナス\nキャラ[ffff00]" + points +
                          "ポイント獲得[-]して\n" +
                          "キャラの[00ffff]ボーナスゲット権[-]がもらえるよ！\n↓\nキャラの育成度アップで\n[00ffff]稽古セレクトボーナス[-]\nプレゼントキャンペーンに\n参加しよう！！\n";

                var buttons = AlertDialog.ButtonType.OK;
                if (_previewOshimatsuPrefabClone == null)
                {
                    GameObject dialogPrefab =
                        (GameObject) Resources.Load("Pazzle/Prefabs/PreviewBonusOshimatsuDialog");
                    _previewOshimatsuPrefabClone = (GameObject) GameObject.Instantiate(dialogPrefab);
                }
                var previewBonusOshimatsu = _previewOshimatsuPrefabClone.GetComponent<PreviewBonusOshimatsu>();
                try
                {
                    SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog((result, buttonIndex) => { msgClosed = true; return true; }, buttons,
                        msg);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                bool isDragCompleted = false;
                _isShownPreviewOshimatsu = true;
                // The lambda captures this iteration's isDragCompleted, so completing the carousel
                // ends only the wait for the current bonus.
                previewBonusOshimatsu.Carousel.CarouselCompleteCallback = () =>
                {
                    Debug.Log("wants to call HidePreviewOshimatsu");
                    if (_previewOshimatsuPrefabClone != null)
                    {
                        GameObject.Destroy(_previewOshimatsuPrefabClone);
                        _previewOshimatsuPrefabClone = null;
                    }
                    isDragCompleted = true;
                };
                // One frame passes between instantiating the clone and setting its preview.
                yield return null;
                // The rarity part comes from ESP.GetOshimatsuNoString, whereas PrepareDialog
                // appends the raw number.
                string resName = OSIMATSU_THUMBNAIL +
                                 previewOshimatsuTypeNo +
                                 ESP.GetOshimatsuNoString(rareNo) +
                                 indexInRare +
                                 evolutionNo;
                previewBonusOshimatsu.SetPreviewOshimatsu(resName);

                // When the carousel completes, it destroys the clone and sets the field to null.
                // If the alert is still open, the next pass instantiates a fresh preview, so a
                // preview stays on screen until the alert is closed as well.
                while (!msgClosed || !isDragCompleted)
                {
                    if (_previewOshimatsuPrefabClone == null)
                    {
                        GameObject dialogPrefab =
                            (GameObject) Resources.Load("Pazzle/Prefabs/PreviewBonusOshimatsuDialog");
                        _previewOshimatsuPrefabClone = (GameObject) GameObject.Instantiate(dialogPrefab);
                        previewBonusOshimatsu = _previewOshimatsuPrefabClone.GetComponent<PreviewBonusOshimatsu>();
                        // This call and its callback use the component from the new clone.
                        previewBonusOshimatsu.SetPreviewOshimatsu(resName);
                        previewBonusOshimatsu.Carousel.CarouselCompleteCallback = () =>
                        {
                            Debug.Log("wants to call HidePreviewOshimatsu");
                            if (_previewOshimatsuPrefabClone != null)
                            {
                                GameObject.Destroy(_previewOshimatsuPrefabClone);
                                _previewOshimatsuPrefabClone = null;
                            }
                            isDragCompleted = true;
                        };
                    }

                    yield return null;
                }
                // Destroys any clone still left, such as one recreated while the alert was open,
                // before moving to the next bonus.
                if (_isShownPreviewOshimatsu)
                {
                    _isShownPreviewOshimatsu = false;
                    if (_previewOshimatsuPrefabClone != null)
                    {
                        GameObject.Destroy(_previewOshimatsuPrefabClone);
                        _previewOshimatsuPrefabClone = null;
                    }
                }
            }


        }
    }

    /// <summary>
    /// Destroy leaves the field set, but Unity's overloaded == makes a destroyed object compare
    /// equal to null, so the ShowBonus loop would then recreate the preview.
    /// </summary>
    private void HidePreviewOshimatsu()
    {
        _isShownPreviewOshimatsu = false;
        Destroy(_previewOshimatsuPrefabClone);
    }

    /// <summary>
    /// Shows the start total, waits 2 s, then steps currentPoint from 0 to gainedPoint inclusive,
    /// one frame per point, counting the remaining-to-next-bonus value down by one each step. When
    /// that value reaches 0, it looks up the next bonus from the current total and pauses 0.5 s.
    /// For example, start 100, gained 3 and 2 remaining show 100 (2), 101 (1), then at 102 a new
    /// lookup, say 50, then 103 (49). A negative gain skips the loop.
    /// </summary>
    private IEnumerator AnimPointCount()
    {
        int startPoint = PazzleResultManager.Instance._eventPointAtStart;
        int gainedPoint = PazzleResultManager.Instance._eventPointGained;
        UILabel totalPointLabel = GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background/TotalPoint/TotalPoint_Math").GetComponent<UILabel>();
        UILabel nextBonusPointLabel = GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background/NextBonusPoint/NextBonusPoint_Math").GetComponent<UILabel>();
        UILabel nextBonusLabel = GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/Background/NextBonus/NextBonus_Math").GetComponent<UILabel>();
        int nextBonusPoint = PazzleResultManager.Instance.GetNextBonusPoint(startPoint);
        string nextBonus = PazzleResultManager.Instance.GetNextBonus(startPoint);
        bool hasBonus = true;
        if (nextBonus == null || nextBonus.Length == 0)
        {
            hasBonus = false;
        }

        if (!hasBonus)
        {
            nextBonusPointLabel.text = "----";
            nextBonusLabel.text = "----";
        }
        else
        {
            nextBonusPointLabel.text = string.Format("あと{0:#,0}pt", nextBonusPoint);
            nextBonusLabel.text = nextBonus;
        }

        totalPointLabel.text = string.Format("{0:#,0}pt", startPoint);
        yield return new WaitForSeconds(2.0f);
        int currentPoint = 0;
        // The loop costs one frame per point, so 10,000 points take about 10,000 frames unless
        // ChangeMap sets _stopCountPoint, which removes every yield, including the 0.5 s pause.
        while (currentPoint <= gainedPoint)
        {
            // Only reached when a bonus exists and the countdown has hit zero; once no further
            // bonus is found, hasBonus stays false and the labels keep showing "----".
            if (hasBonus && nextBonusPoint == 0)
            {
                nextBonusPoint = PazzleResultManager.Instance.GetNextBonusPoint(currentPoint + startPoint);
                nextBonus = PazzleResultManager.Instance.GetNextBonus(currentPoint + startPoint);
                if (nextBonus == null || nextBonus.Length == 0)
                {
                    hasBonus = false;
                }

                if (!hasBonus)
                {
                    nextBonusPointLabel.text = "----";
                    nextBonusLabel.text = "----";
                }
                else
                {
                    nextBonusPointLabel.text = string.Format("あと{0:#,0}pt", nextBonusPoint);
                    nextBonusLabel.text = nextBonus;
                }

                if (!_stopCountPoint)
                {
                    totalPointLabel.text = string.Format("{0:#,0}pt", currentPoint + startPoint);
                    yield return new WaitForSeconds(0.5f);
                }
            }

            totalPointLabel.text = string.Format("{0:#,0}pt", currentPoint + startPoint);
            if (hasBonus)
            {
                nextBonusPointLabel.text = string.Format("あと{0:#,0}pt", nextBonusPoint);
                nextBonusPoint--;
            }
            if (!_stopCountPoint)
            {
                yield return null;
            }
            currentPoint += 1;
        }
    }

    /// <summary>
    /// Waits a second, then lets the header animate the experience bar from the rank held before
    /// this result.
    /// </summary>
    private IEnumerator AnimExpGauge()
    {
        yield return new WaitForSeconds(1.0f);
        yield return StartCoroutine(HeaderFooterManager.Instance.headerManger.AnimExpBar(PazzleResultManager.Instance._userRankBefore, false));
    }

    /// <summary>
    /// Over 0.5 s, linearly moves the affection gauge and label from the before level to the after
    /// level. For example, 40 to 60 at timer 0.25 shows 50 and a fill of 0.5. The sound plays only
    /// when the level changed.
    /// </summary>
    private IEnumerator AnimDearGauge()
    {
        yield return new WaitForSeconds(1.0f);
        float timer = 0.0f;
        GameObject gauge = GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/OshimatsuWindow/DearGauge/1.Front");
        GameObject dearlabel = GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/OshimatsuWindow/NowDear");
        int dearpass = PazzleResultManager.Instance._oshimatsuLevelAfter - PazzleResultManager.Instance._oshimatsuLevelBefore;
        float beforevalue = 0.0f;
        if (dearpass != 0)
        {
            SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_STAR2);
        }
        // The last pass can run with the timer slightly past 0.5; for example 0.51 gives 40 + 20 ×
        // 1.02 = 60.4, so the exact after values are written once the loop ends.
        while (timer <= 0.5f)
        {
            timer += Time.deltaTime;
            beforevalue = gauge.GetComponent<UI2DSprite>().fillAmount;
            gauge.GetComponent<UI2DSprite>().fillAmount = (PazzleResultManager.Instance._oshimatsuLevelBefore + dearpass * (timer / 0.5f)) / 100.0f;
            if (dearpass > 1 && beforevalue != gauge.GetComponent<UI2DSprite>().fillAmount)
            {
            }
            dearlabel.GetComponent<UILabel>().text = (PazzleResultManager.Instance._oshimatsuLevelBefore + dearpass * (timer / 0.5f)).ToString("0") + "/100";
            yield return null;
        }
        gauge.GetComponent<UI2DSprite>().fillAmount = PazzleResultManager.Instance._oshimatsuLevelAfter / 100.0f;
        dearlabel.GetComponent<UILabel>().text = PazzleResultManager.Instance._oshimatsuLevelAfter.ToString() + "/100";
        if (PazzleResultManager.Instance._oshimatsuLevelAfter >= 100 && PazzleResultManager.Instance._oshimatsuLevelBefore <= 99)
        {
        }
        else if (PazzleResultManager.Instance._oshimatsuLevelAfter >= 60 && PazzleResultManager.Instance._oshimatsuLevelBefore <= 59)
        {
        }
        yield return null;
    }

    #endregion

    #region 表示終了演出

    #region ボタン押下
    /// <summary>
    /// Map button handler. While counting, a press only stops the count; while bonuses show,
    /// presses are ignored. Otherwise it updates the next-stage flag, stops the music coroutines
    /// and opens one follow-up, checked in this order: rank up, max level, then skill-up level,
    /// else the Main scene. A result that crosses both level thresholds therefore shows only the
    /// max-level dialog.
    /// </summary>
    public void ChangeMap()
    {
        if (_currentStatus == CurrentStatus.COUNT_POINT)
        {
            _stopCountPoint = true;
            return;
        }
        if (_currentStatus == CurrentStatus.SHOW_BONUS)
        {
            return;
        }
        Debug.Log("changemap");
        // The stage directly after the highest cleared stage sets the flag to 1. The last-stage
        // check runs afterwards and wins: MaxStageID 9 and stageID 10 give 1, but 0 if maxstage is
        // also 10.
        if (Singleton<TestGlobalData>.Instance.MaxStageID == stageID - 1)
        {
            Singleton<TestGlobalData>.Instance.NextStageFlag = 1;
        }
        if (stageID == Singleton<TestGlobalData>.Instance.maxstage)
        {
            Singleton<TestGlobalData>.Instance.NextStageFlag = 0;
        }
        SingletonMonoBehaviour<CommonBGM>.Instance.StopAllCoroutines();
        //ランクアップ画面を入れる
        if (HasRankUp()) { 
            if (!rankup)
            {
                // The white-out is created at 0.5 s and the next dialog at 1.0 s, so the overlay
                // is already up when this dialog is hidden.
                Invoke("WhiteOut", 0.5f);
                Invoke("PrepareResultDialog", 1.0f);
                rankup = true;
            }
        }
        else if (HasLevelUpMax())
        {
            if (!shinaidoup)
            {
                Invoke("WhiteOut", 0.5f);
                Invoke("PrepareResultDialogMax", 1.0f);
                shinaidoup = true;
            }
        }
        else if (HasLevelUp())
        {
            if (!shinaidomax)
            {
                Invoke("WhiteOut", 0.5f);
                Invoke("PrepareResultDialogUp", 1.0f);
                shinaidomax = true;
            }
        }
        else
        {
            LoadMainScene();
            HeaderFooterManager.Instance.headerManger.AddbuttonTrue();
        }
    }

    /// <summary>
    /// Voices are cleared before the Main scene load starts.
    /// </summary>
    private void LoadMainScene()
    {
        AppSound.RemoveVoiceAll();
        SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart("Main", SceneLoadManager.AnimMode.Normal, false, true);
        if (_sceneLoadManager != null)
        {
        }
    }

    GameObject _WhiteOut;
    GameObject WhiteOutcopy;
    /// <summary>
    /// Keeps the instance in WhiteOutcopy so HideWhiteOut can deactivate it later; any failure
    /// while loading or instantiating is swallowed.
    /// </summary>
    public void WhiteOut()
    {
        try
        {
              _WhiteOut = Resources.Load("Pazzle/WhiteOutParent") as GameObject;
             WhiteOutcopy = Instantiate(_WhiteOut) as GameObject;
        }
        catch
        {
            
        }

       
    }
    /// <summary>
    /// Schedules HideWhiteOut, deactivates this dialog, which also stops its coroutines, and opens
    /// the rank-up dialog. Only pazzleManager and _sceneLoadManager are passed on; the other
    /// arguments are zero or null.
    /// </summary>
    public void PrepareResultDialog()
    {
        Invoke("HideWhiteOut", 1.0f);
        gameObject.SetActive(false);
        int eventPassByTrainKind = 0;
        GameObject dialogPrefab =
            (GameObject) Resources.Load("Pazzle/Prefabs/RankUpDialog");
        if (dialogPrefab == null)
        {
        }
        GameObject resultDialog = (GameObject) Instantiate(dialogPrefab);
        if (resultDialog == null)
        {
        }
        resultDialog.GetComponent<RankUpDialog>().PrepareDialog(0, 0, (null),
            (null), pazzleManager, _sceneLoadManager, null);
    }

    /// <summary>
    /// Invoked two seconds after PrepareDialog; the voice call is followed by an error-level log
    /// entry.
    /// </summary>
    void playVoice()
    {
        AppSound.PlayVoiceForPuzzleResult();
        Debug.LogError("AppSound.PlayVoiceForPuzzleResult()");
    }
    /// <summary>
    /// Does nothing if no white-out was created, because the resulting exception is swallowed.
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
    /// Same sequence as PrepareResultDialog, but opens the LevelUpDialog prefab.
    /// </summary>
    public void PrepareResultDialogUp()
    {
        Invoke("HideWhiteOut", 1.0f);
        gameObject.SetActive(false);
       
        int eventPassByTrainKind = 0;
        GameObject dialogPrefab = (GameObject)Resources.Load("Pazzle/Prefabs/LevelUpDialog");
        GameObject resultDialog = (GameObject)Instantiate(dialogPrefab);
        resultDialog.GetComponent<LevelUpDialog>().PrepareDialog(0,0,(null),
            (null), pazzleManager, _sceneLoadManager, null);
    }

    /// <summary>
    /// Same sequence as PrepareResultDialog, but opens the LevelUpMaxDialog prefab.
    /// </summary>
    public void PrepareResultDialogMax()
    {
        Invoke("HideWhiteOut", 1.0f);
        gameObject.SetActive(false);
      
        int eventPassByTrainKind = 0;
        GameObject dialogPrefab = (GameObject)Resources.Load("Pazzle/Prefabs/LevelUpMaxDialog");
        GameObject resultDialog = (GameObject)Instantiate(dialogPrefab);

        resultDialog.GetComponent<LevelUpMaxDialog>().PrepareDialog(0, 0, (null),
            (null), pazzleManager, _sceneLoadManager, null);
    }

    /// <summary>
    /// True only for a strict rise in user rank during this result.
    /// </summary>
    private bool HasRankUp()
    {
        if (PazzleResultManager.Instance._userRankAfter > PazzleResultManager.Instance._userRankBefore)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only when this result crossed the skill-up threshold, from below it to at or above it.
    /// With a threshold of 60, 55 to 62 is true, while 60 to 70 is false because the threshold was
    /// already reached.
    /// </summary>
    private bool HasLevelUp()
    {
        if (PazzleResultManager.Instance._oshimatsuLevelAfter > PazzleResultManager.Instance._oshimatsuLevelBefore &&
            PazzleResultManager.Instance._oshimatsuLevelBefore < PazzleOshimatsuLevelManager.Instance.GetSkillupLevel() &&
            PazzleResultManager.Instance._oshimatsuLevelAfter >= PazzleOshimatsuLevelManager.Instance.GetSkillupLevel())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same crossing test as HasLevelUp, against the maximum level; 95 to 100 with a maximum of 100
    /// is true.
    /// </summary>
    private bool HasLevelUpMax()
    {
        if (PazzleResultManager.Instance._oshimatsuLevelAfter > PazzleResultManager.Instance._oshimatsuLevelBefore &&
            PazzleResultManager.Instance._oshimatsuLevelBefore < PazzleOshimatsuLevelManager.Instance.GetMaxLevel() &&
            PazzleResultManager.Instance._oshimatsuLevelAfter >= PazzleOshimatsuLevelManager.Instance.GetMaxLevel())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fades the halo at "Camera/Root/UpperDialog/Animation" to alpha 0 over one second and
    /// registers DeleteHalo, by name and with the halo as its parameter, for when the tween
    /// finishes. Retry then runs at once, or after the yuru ball alert closes when isGetYuruball is
    /// set.
    /// </summary>
    public void Retry()
    {
        Debug.Log("retry");
        GameObject Halo = GameObject.Find("Camera/Root/UpperDialog/Animation");
        TweenAlpha.Begin(Halo, 1.0f, 0.0f);
        EventDelegate keyFrameFinished = new EventDelegate(this, "DeleteHalo");
        keyFrameFinished.parameters[0].obj = Halo;
        Halo.GetComponent<TweenAlpha>().onFinished.Add(keyFrameFinished);
        if (isGetYuruball)
        {
            StartCoroutine(OpenYuruBallDialog(false));
        }
        else
        {
            onRetry();
        }
    }

    /// <summary>
    /// Removes the Animator and sprite components but leaves the halo GameObject itself in place.
    /// </summary>
    private void DeleteHalo(GameObject halo)
    {
        Destroy(halo.GetComponent<Animator>());
        halo.GetComponent<UI2DSprite>().sprite2D = null;
        Destroy(halo.GetComponent<UI2DSprite>());
    }
    #endregion
    /// <summary>
    /// In ShowBefore, waits while any object named "Dialogs" exists or the root Animator is
    /// enabled, then raises panel alpha by 0.12 per frame, clamped: from 0 that takes 9 frames
    /// (0.96, then 1.08 clamped to 1). At full alpha it starts DestroyObjects, whose callback moves
    /// the phase to Showing. ShowAfter leads to Exit on the next frame, and Exit destroys the
    /// dialog.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        switch (Phase)
        {
            case DialogPhase.ShowBefore:
                if (GameObject.Find("Dialogs") != null)
                {
                    return;
                }
                if (transform.FindChild("Camera/Root").GetComponent<Animator>().enabled)
                {
                    return;
                }
                if (GetComponent<UIPanel>().alpha < 1.0f)
                {
                    GetComponent<UIPanel>().alpha += 0.12f;
                    if (GetComponent<UIPanel>().alpha > 1.0f)
                    {
                        GetComponent<UIPanel>().alpha = 1.0f;
                    }
                }
                else if (GetComponent<UIPanel>().alpha == 1.0f && !isDestroy)
                {
                    GameObject upperRoot = GameObject.Find("UpperDialog");
                    StartCoroutine(DestroyObjects(() =>
                    {
                        StartCoroutine(ClearStarFlash(() =>
                        {
                        }));
                        Phase = DialogPhase.Showing;
                        if (Application.loadedLevelName.Equals("Pazzle"))
                        {
                        }
                    }));
                    isDestroy = true;
                }
                break;
            case DialogPhase.ShowAfter:
                Phase = DialogPhase.Exit;
                break;
            case DialogPhase.Exit:
                Destroy(this.gameObject);
                Phase = DialogPhase.None;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Waits one second, then another second if clearCount is 3 or half a second otherwise;
    /// clearCount is fixed at 0 here, so the coroutine lasts 1.5 s.
    /// </summary>
    private IEnumerator ClearStarFlash(System.Action endCallback)
    {
        yield return new WaitForSeconds(1.0f);
        bool[] clears = questClearList;
        bool isLoad = false;
        var clearCount = 0;
        if (clearCount != 0)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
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

        if (clearCount == 3)
        {
            yield return new WaitForSeconds(1.0f);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
        }

        yield break;
    }

    public void ResultIntoStar(int index)
    {
    }

    public void ResultIntoRotation(int index)
    {
    }

    /// <summary>
    /// Destroys the objects 0.1 s apart, runs the callback, and 0.5 s later enables the root
    /// Animator. With three objects the callback runs at about 0.3 s and the Animator starts at
    /// about 0.8 s.
    /// </summary>
    IEnumerator DestroyObjects(System.Action callback=null)
    {
        foreach (GameObject obj in destroyObjects)
        {
            Destroy(obj);
            yield return new WaitForSeconds(0.1f);
        }
        if (callback != null)
        {
            callback();
        }
        yield return new WaitForSeconds(0.5f);
        GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root").GetComponent<Animator>().enabled = true;
        GameObject upperRoot = GameObject.Find("ClearResultDialogEventSecond(Clone)/Camera/Root/UpperDialog");
        if (upperRoot != null)
        {
        }
    }

    /// <summary>
    /// Both lookups use stageID converted to a string as the key. The quest flags map onto
    /// questObject by index, so questObject needs at least as many entries as the stored flag
    /// array.
    /// </summary>
    private void SetClearResultValue()
    {
        stageIDLabel.text = "ステージ" + stageID;
        scoreLabel.text = "スコア\n" + score;
        if (Singleton<TestGlobalData>.Instance.HighScores.ContainsKey("" + stageID))
        {
            highScoresLabel.text = "ハイスコア\n" + Singleton<TestGlobalData>.Instance.HighScores["" + stageID];
        }

        if (Singleton<TestGlobalData>.Instance.IsQuestClear.ContainsKey("" + stageID))
        {
            for (int i = 0; i < Singleton<TestGlobalData>.Instance.IsQuestClear["" + stageID].Length; i++)
            {
                questObject[i].SetActive(Singleton<TestGlobalData>.Instance.IsQuestClear["" + stageID][i]);
            }
        }
    }

    /// <summary>
    /// In the boss scene, the alert text is built from stageID / 40, which picks the year text, and
    /// (stageID / 10) % 4, which picks the season text. For example, stageID 57 gives 1 and 1, the
    /// second year entry and the second season entry. From stageID 200 upward no year text is
    /// added.
    /// </summary>
    private IEnumerator OpenYuruBallDialog(bool goMap)
    {
        if (Application.loadedLevelName == "Pazzle")
        {
            SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(SingletonMonoBehaviour<AlertDialog>.Instance.AlertDialogCloseCallback, AlertDialog.ButtonType.OK, "おめでとう！\nゆるボールを\nゲットしたよ！");
        }
        else if (Application.loadedLevelName == "Pazzle_Boss")
        {
            var season = String.Empty;
            switch ((stageID/40))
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
            switch ((stageID/10%4))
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
            SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialog(SingletonMonoBehaviour<AlertDialog>.Instance.AlertDialogCloseCallback, AlertDialog.ButtonType.OK, season + "をクリア！\n" + "スーパーゆるボールを\nゲットしたよ！");
        }
        // The loop waits until the alert is gone, then runs the callback once and ends.
        while (true)
        {
            // The alert is detected by its instance name, so the wait ends as soon as no object
            // named "AlertDialog(Clone)" exists.
            if (GameObject.Find("AlertDialog(Clone)") == null)
            {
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
    #endregion
}
