/*
 * Runs the cut-in sequence shown before a puzzle starts: the chosen character's skill cut-in, then
 * one card for each item bonus that is set, then the Ready and Go sprites, after which the object
 * destroys itself. Update drives everything as a state machine over nowanimtype, moving at most
 * one state per frame. Most states either decide whether to show a card or wait for a click once
 * the current tween has finished. ItemIconScale is shared and is repointed from the item icon to
 * the Ready sprite and then the Go sprite, so each wait checks whichever tween was started last.
 * Other code must fill the item fields and call Initialize to begin, and it must call OnAnimGo to
 * get past the Ready stage.
 */
using System.Collections;
using Framework.Base;
using Game.Scripts.Common;
using Framework.UI;
using Framework;
using System.Collections.Generic;
using pumpkin.auth;
using UnityEngine;
using Game.Scripts.Common.Objects;

/// <summary>
/// Singleton cut-in controller whose progress other code reads through EndCutIn, ReadyFlag and
/// GoFlag.
/// </summary>
public class Skill_ItemCutIn : SingletonMonoBehaviour<Skill_ItemCutIn>
{
    /// <summary>
    /// Init is the first member, so it is the default value of nowanimtype, and Update has no case
    /// for it; nothing runs until Initialize sets None. Members come in pairs: a "cut" state that
    /// decides and starts a card, and an "Anim" or "Animend" state that waits for it.
    /// </summary>
    private enum animationtype
    {
        Init,
        None,
        Oshimatsucut,
        OshimatsucutAnim,
        OshimatsucutAnimend,
        EventBonuscut,
        EventBonusCutAnim,
        EventBonusCutAnimend,
        Scorecut,
        ScorecutAnim,
        Fevercut,
        FevercutAnim,
        Timecut,
        TimecutAnim,
        Specialpiececut,
        SpecialpiececutAnim,
        Friendshipcut,
        FriendshipcutAnim,
        Expcut,
        ExpcutAnim,
        BonusUp3cut,
        BonusUp3Anim,
        BonusUp5cut,
        BonusUp5Anim,
        End,
        EndAnim,
        Ready,
        ReadyAnim,
        Go,
        GoAnim,
    }
    /// <summary>
    /// Current step of the sequence; Update reads it every frame, and Initialize and OnAnimGo set
    /// it from outside.
    /// </summary>
    private animationtype nowanimtype;

    //演出もちものおしまつIcon
    [SerializeField] GameObject[] OshimatsuEffect;
    //演出もちものおしまつ背景
    [SerializeField] GameObject[] SkillCutinBack;

    //獲得もちものIcon
    [SerializeField] GameObject ItemEffectBack;
    /// <summary>
    /// Start looks up its child "ItemCutinIcon" here. Its activeSelf tells OnItemCutIn whether this
    /// is the first item card, and tells the Expcut state whether any item card was shown at all.
    /// </summary>
    [SerializeField] GameObject ItemEffect;
    //ReadyGoIcon
    [SerializeField] GameObject ReadyGoCutIn;
    //演出ウィンドウ
    [SerializeField] GameObject SkillWindow;
    [SerializeField] GameObject EventBonusWindow;

    private GameObject playerObject;

    //演出フォント
    private string[] Itemsetumeibun = new string[8];
    private string[] Itemname = new string[8];

    //演出表示時間
    private float _durationTime = 3.0f;

    //演出終了フラグ
    public bool EndCutIn = false;
    //Readyフラグ
    public bool ReadyFlag = false;
    //goフラグ
    public bool GoFlag = false;

    //獲得もちもの
    public int _extendPlayTimeByItem = 0;
    /// <summary>
    /// Update only tests these item values for zero or nonzero, and never reads the amounts. Score
    /// gates card 0, fever gates card 1, play time gates card 2, the special-block flag gates card
    /// 3, the push value gates card 4 and experience gates card 5.
    /// </summary>
    public int _scorePointUpByItem = 0;
    public int _feverTimeUpByItem = 0;
    public float _oshiPointUpByItem = 0;
    public float _experiencePointUpByItem = 0;
    public bool _useSpecialBlockByItem = false;
    /// <summary>
    /// These two flags gate the event cards 6 and 7, which are only reachable on the _isEvent path.
    /// </summary>
    public bool _useEventBonusUp3 = false;
    public bool _useEventBonusUp5 = false;
    /// <summary>
    /// When true, the event bonus summary and event cards run after the character cut-in, before
    /// the normal item cards.
    /// </summary>
    public bool _isEvent;

    //おしまつ演出用
    private TweenScale ItemIconScale;

    // isEventCharacter
    public bool _isUseEventBonusCharacter = false;

    // eventBonus
    public int _eventBonus;

    /// <summary>
    /// Set once in Start; the first click only counts once _durationTime seconds have passed since
    /// then.
    /// </summary>
    private float _startTime;
    /// <summary>
    /// Turned on by the load callback passed to CharaAnimation.CreateWithExternalSwf; until then a
    /// click cannot dismiss the character cut-in.
    /// </summary>
    private bool _isShownAnimationObj = false;

    /// <summary>
    /// Character animation created in OnOshimatsuCutIn. OnReadyCutIn and OffOshimatsuCutIn
    /// deactivate it, so it must exist before either is called outside the tutorial.
    /// </summary>
    private GameObject animationObj;
    /// <summary>
    /// True while ShowEventBonusWindow is waiting and filling the window; clicks in the early
    /// states are ignored during that time.
    /// </summary>
    private bool _isInEventBonus = false;

    /// <summary>
    /// Starts the sequence, because the None case in Update opens the character cut-in on the next
    /// frame.
    /// </summary>
    public void Initialize()
    {
        this.nowanimtype = animationtype.None;
    }

    /// <summary>
    /// The only way out of ReadyAnim, which has no transition of its own in Update; the next frame
    /// shows the Go sprite.
    /// </summary>
    public void OnAnimGo()
    {
        this.nowanimtype = animationtype.Go;
    }

    // Use this for initialization
    void Start()
    {
        // Fallback lookup, used when the inspector reference is not assigned.
        if (this.ItemEffect == null)
        {
            this.ItemEffect = GameObject.Find("");
        }

        // ItemIconScale starts as the item icon's scale tween; OnReadyCutIn and OnGoCutIn later
        // repoint it.
        ItemIconScale = ItemEffect.transform.Find("ItemCutinIcon").GetComponent<TweenScale>();
        // Baseline for the minimum display time that the Oshimatsucut state checks.
        _startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        // Only one case runs per frame. Decision states that need no click therefore still take
        // one frame each, so when every item is absent the chain from Scorecut to Expcut takes
        // several frames.
        switch (nowanimtype)
        {
            case animationtype.None:
                // During a tutorial the state stays None, and the character cut-in is never shown.
                if(TutorialController.nowStage == TutorialController.TutorialStage.NONE)
                {
                    // _oshimatsuTypeNoForResource is 1-based, and the arrays are 0-based; for
                    // example, type 3 selects OshimatsuEffect[2] and SkillCutinBack[2].
                    OnOshimatsuCutIn(Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource - 1);

                    this.nowanimtype = animationtype.Oshimatsucut;
                }
                break;

            case animationtype.Oshimatsucut:
                // A click is needed to leave the character cut-in, and clicks are ignored while
                // the event bonus window is being built.
                if (Input.GetMouseButtonDown(0) && !_isInEventBonus)
                {
                    // Early return on a click made too soon; for example, a click 2.4 s after
                    // Start is dropped and a new click is needed after 3 s.
                    if(Time.time - _startTime < _durationTime)
                    {
                        return;
                    }

                    // Also requires the character animation to have loaded, so a fast click cannot
                    // hide an object that is still being built.
                    if(!_isShownAnimationObj)
                    {
                        return;
                    }

                    nowanimtype = animationtype.OshimatsucutAnim;
                    // Starts the 0.3 s background fade-out that the next state waits on.
                    OffOshimatsuCutIn(Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource - 1);
                }

                break;

            case animationtype.OshimatsucutAnim:
                // Waits until the background TweenAlpha started by OffOshimatsuCutIn is no longer
                // enabled, which the code treats as the fade having finished.
                if (!SkillCutinBack[Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource - 1].transform.Find("CutinBack").GetComponent<TweenAlpha>().enabled)
                {
                    SkillCutinBack[Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource - 1].SetActive(false);

                    // Three ways forward: the event path opens the bonus summary (kind -1);
                    // otherwise a nonzero score shows card 0 at once; otherwise the score card is
                    // skipped by going straight to Scorecut.
                    if (_isEvent)
                    {
                        nowanimtype = animationtype.EventBonuscut;
                        OnItemCutIn(-1, string.Empty);
                    }
                    else if (_scorePointUpByItem != 0)
                    {
                        nowanimtype = animationtype.OshimatsucutAnimend;
                        OnItemCutIn(0, "score");
                    }
                    else
                    {
                        nowanimtype = animationtype.Scorecut;
                    }
                }
                break;

            case animationtype.OshimatsucutAnimend:
                // Proceeds when the icon has finished growing, or at once if no fever card
                // follows; in both cases it then waits for a click before Scorecut.
                if (!ItemIconScale.enabled || _feverTimeUpByItem == 0)
                {
                    if (Input.GetMouseButtonDown(0) && !_isInEventBonus)
                    {
                        nowanimtype = animationtype.Scorecut;

                    }
                }
                break;

            case animationtype.EventBonuscut:
                
                // On click, shows card 6 only when _useEventBonusUp3 is set; otherwise it moves
                // straight on to the check for card 7.
                if (Input.GetMouseButtonDown(0) && !_isInEventBonus)
                {
                    if(!_useEventBonusUp3)
                    {
                        nowanimtype = animationtype.BonusUp3cut;
                    }
                    else
                    {
                        nowanimtype = animationtype.EventBonusCutAnimend;
                        OnItemCutIn(6, "eventbonusup3");
                    }
                }
                break;

            case animationtype.EventBonusCutAnimend:
                // Moves on when the user clicks past card 6.
                if (Input.GetMouseButtonDown(0) && !_isInEventBonus)
                {
                    nowanimtype = animationtype.BonusUp3cut;
                }
                break;

            // No click is needed here: card 7 is shown if _useEventBonusUp5 is set, otherwise the
            // state skips ahead.
            case animationtype.BonusUp3cut:
                if (!_useEventBonusUp5)
                {
                    nowanimtype = animationtype.BonusUp5cut;
                }
                else
                {
                    nowanimtype = animationtype.BonusUp3Anim;
                    OnItemCutIn(7, "eventbonusup5");
                }
                break;

            // Waits for a click after card 7 has finished growing.
            case animationtype.BonusUp3Anim:
                if (Input.GetMouseButtonDown(0) && !ItemIconScale.enabled)
                {
                    nowanimtype = animationtype.BonusUp5cut;
                }
                break;

            // Event path only; shows score card 0 if a score bonus exists, otherwise joins the
            // normal chain at Scorecut.
            case animationtype.BonusUp5cut:
                    if (_scorePointUpByItem == 0)
                    {
                        nowanimtype = animationtype.Scorecut;
                    }
                    else
                    {
                        nowanimtype = animationtype.BonusUp5Anim;
                        OnItemCutIn(0, "score");
                    }
                break;

            // Waits for a click after the score card, then joins the normal chain.
            case animationtype.BonusUp5Anim:
                    if (Input.GetMouseButtonDown(0) && !ItemIconScale.enabled)
                    {
                        nowanimtype = animationtype.Scorecut;
                    }
                break;

            // Each "cut" state from here on decides the card that comes after it: Scorecut handles
            // fever (1), Fevercut handles time (2), Timecut handles special (3), Specialpiececut
            // handles card 4 and Friendshipcut handles experience (5).
            case animationtype.Scorecut:
                    if (_feverTimeUpByItem == 0)
                    {
                        nowanimtype = animationtype.Fevercut;
                    }
                    else
                    {
                        nowanimtype = animationtype.ScorecutAnim;
                        OnItemCutIn(1, "fever");
                    }
                break;

            // Click after the fever icon has finished growing; the empty else keeps waiting.
            case animationtype.ScorecutAnim:
                    if (Input.GetMouseButtonDown(0) && !ItemIconScale.enabled)
                    {
                        nowanimtype = animationtype.Fevercut;
                    }
                    else
                    {

                    }
                break;

            // Shows the time-extension card only when _extendPlayTimeByItem is nonzero.
            case animationtype.Fevercut:
                    if (_extendPlayTimeByItem == 0)
                    {
                        nowanimtype = animationtype.Timecut;
                    }
                    else
                    {
                        nowanimtype = animationtype.FevercutAnim;
                        OnItemCutIn(2, "time");
                    }
                break;

            // Waits for a click after the time card has finished growing.
            case animationtype.FevercutAnim:
                    if (Input.GetMouseButtonDown(0) && !ItemIconScale.enabled)
                    {
                        nowanimtype = animationtype.Timecut;
                    }
                break;

            // Special-block card, shown only when the flag is set.
            case animationtype.Timecut:
                    if (!_useSpecialBlockByItem)
                    {
                        nowanimtype = animationtype.Specialpiececut;
                    }
                    else
                    {
                        nowanimtype = animationtype.TimecutAnim;
                        OnItemCutIn(3, "special");
                    }                
                break;

            // Waits for a click after the special-block card.
            case animationtype.TimecutAnim:
                    if (Input.GetMouseButtonDown(0) && !ItemIconScale.enabled)
                    {
                        nowanimtype = animationtype.Specialpiececut;
                    }
                break;

            // Card 4 uses sprite "skillitem_shinai" and is gated by _oshiPointUpByItem.
            case animationtype.Specialpiececut:
                    if (_oshiPointUpByItem == 0)
                    {
                        nowanimtype = animationtype.Friendshipcut;
                    }
                    else
                    {
                        nowanimtype = animationtype.SpecialpiececutAnim;
                        OnItemCutIn(4, "shinai");
                    }
                break;

            // Waits for a click after card 4.
            case animationtype.SpecialpiececutAnim:
                    if (Input.GetMouseButtonDown(0) && !ItemIconScale.enabled)
                    {
                        nowanimtype = animationtype.Friendshipcut;
                    }
                break;

            // Experience card, the last card in the chain.
            case animationtype.Friendshipcut:
                    if (_experiencePointUpByItem == 0)
                    {
                        nowanimtype = animationtype.Expcut;
                    }
                    else
                    {
                        nowanimtype = animationtype.FriendshipcutAnim;
                        OnItemCutIn(5, "exp");
                    }
                break;

            // Waits for a click after the experience card.
            case animationtype.FriendshipcutAnim:
                    if (Input.GetMouseButtonDown(0) && !ItemIconScale.enabled)
                    {
                        nowanimtype = animationtype.Expcut;
                    }
                break;

            // If no item card was ever opened, OffItemCutIn returns at once and the sequence goes
            // straight to End. Otherwise OffItemCutIn starts the shrink that ExpcutAnim waits for.
            case animationtype.Expcut:
                if(!ItemEffect.activeSelf)
                {
                    OffItemCutIn(0);
                    nowanimtype = animationtype.End;
                }
                else
                {
                    nowanimtype = animationtype.ExpcutAnim;
                    OffItemCutIn(0);
                }
                break;

            case animationtype.ExpcutAnim:
                // Finished when the shrink tween stops or the icon's x scale reaches zero; the
                // icon is then hidden so it cannot linger on screen.
                if (!ItemIconScale.enabled || ItemIconScale.transform.localScale.x <= 0.0f)
                {
                    ItemIconScale.gameObject.SetActive(false);
                    nowanimtype = animationtype.End;
                }
                break;

            // End and EndAnim each take one frame, so EndCutIn is raised two frames after the last
            // card is done.
            case animationtype.End:
                this.nowanimtype = animationtype.EndAnim;
                break;

            case animationtype.EndAnim:
                this.EndCutIn = true;
                this.nowanimtype = animationtype.Ready;
                break;

            // ReadyFlag is raised in the same frame that the Ready sprite starts to grow.
            case animationtype.Ready:
                this.ReadyFlag = true;
                this.nowanimtype = animationtype.ReadyAnim;
                OnReadyCutIn();

                break;

            // Waits here until OnAnimGo is called from outside.
            case animationtype.ReadyAnim:

                break;

            // ItemIconScale is repointed to the Go sprite inside OnGoCutIn, so GoAnim waits on
            // that tween.
            case animationtype.Go:
                GoFlag = true;
                OnGoCutIn();
                this.nowanimtype = animationtype.GoAnim;

                break;

            case animationtype.GoAnim:
                // Waits for the Go sprite to finish growing; for character type 3 it also starts
                // the skill icon flash before the object is destroyed.
                if (!ItemIconScale.enabled)
                {
                    if(Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource == 3)
                    {
                        SingletonMonoBehaviour<SkillIconManager>.Instance.SkillFlushOn();
                    }

                    UnityEngine.GameObject.Destroy(this.gameObject);
                }

                // In a tutorial OnGoCutIn starts no tween, so the object is destroyed without
                // waiting for one.
                if(TutorialController.nowStage != TutorialController.TutorialStage.NONE)
                {
                    UnityEngine.GameObject.Destroy(this.gameObject);
                }
                break;
        }
    }

    //演出もちものおしまつ開始
    public void OnReadyCutIn()
    {
        // Outside the tutorial, this hides the character animation and skill window and shows only
        // the Ready sprite; animationObj must already exist.
        if (TutorialController.nowStage == TutorialController.TutorialStage.NONE)
        {
            animationObj.SetActive(false);
            SkillWindow.SetActive(false);
            ReadyGoCutIn.SetActive(true);
            ReadyGoCutIn.transform.Find("GoSprite").gameObject.SetActive(false);

            // Repointing the shared tween means that the GoAnim check, and any later wait, follows
            // this sprite rather than the item icon.
            ItemIconScale = ReadyGoCutIn.transform.Find("ReadySprite").GetComponent<TweenScale>();
            ItemIconScale.from = Vector3.zero;
            ItemIconScale.to = Vector3.one;

            ItemIconScale.ResetToBeginning();
            ItemIconScale.enabled = true;
        }
    }

    //演出もちものおしまつ開始
    public void OnGoCutIn()
    {
        // Swaps the Ready sprite for the Go sprite and replays the 0-to-1 growth on it.
        if (TutorialController.nowStage == TutorialController.TutorialStage.NONE)
        {

            ReadyGoCutIn.transform.Find("ReadySprite").gameObject.SetActive(false);
            ReadyGoCutIn.transform.Find("GoSprite").gameObject.SetActive(true);

            // The GoAnim state polls this tween to decide when to destroy the object.
            ItemIconScale = ReadyGoCutIn.transform.Find("GoSprite").GetComponent<TweenScale>();
            ItemIconScale.from = Vector3.zero;
            ItemIconScale.to = Vector3.one;

            ItemIconScale.ResetToBeginning();
            ItemIconScale.enabled = true;
            SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_PUZZLE_READYGO);
        }
    }

    //演出もちものおしまつ開始
    //おしまつ0番
    public void OnOshimatsuCutIn(int Oshimatsu)
    {
        // Oshimatsu is the 0-based index, while GetOshimatsuSkillValue takes the 1-based type,
        // hence the +1.
        string ave_skill = string.Empty;
        float ave_duration = Singleton<PazzleSkillManager>.Instance.GetOshimatsuSkillValue(Oshimatsu + 1);
        float ave_score = Singleton<PazzleSkillManager>.Instance.GetScoreUpValue();

        // A zero skill value hides the skill line and centres the score line in the window.
        if (ave_duration != 0)
        {
            // Default text, kept only when the index is outside 0 to 5; each case below overwrites
            // it.
            ave_skill = "時間延長 + " + ave_duration.ToString() + "秒";
            switch (Oshimatsu) {
                case 0:
                    ave_skill = "時間延長 +" + ave_duration.ToString() + "秒";
                    break;
                case 1:
                    ave_skill = "スコア2倍 " + ave_duration.ToString() + "秒";
                    break;
                case 2:
                    // Index 2 adds a fixed 3 to the value; for example, a value of 2 displays 5.
                    ave_skill = "ヒント表示 " + (3 + ave_duration).ToString() + "秒";
                    break;
                case 3:
                    ave_skill = "全消し爆弾出現";
                    // Indexes 3 to 5 show fixed text without the value, and move both lines so
                    // they fit the different text widths.
                    SkillWindow.transform.Find("Skill1").localPosition = new Vector3(-209.0f, 15.0f, 0.0f);
                    SkillWindow.transform.Find("Skill2").localPosition = new Vector3(-209.0f, -52.0f, 0.0f);
                    break;
                case 4:
                    ave_skill = "2色化ブロック出現";
                    SkillWindow.transform.Find("Skill1").localPosition = new Vector3(-250.0f, 15.0f, 0.0f);
                    SkillWindow.transform.Find("Skill2").localPosition = new Vector3(-250.0f, -52.0f, 0.0f);
                    break;
                case 5:
                    ave_skill = "ラストボーナス時に\n特殊ブロック出現";
                    SkillWindow.transform.Find("Skill1").localPosition = new Vector3(-250.0f, 15.0f, 0.0f);
                    SkillWindow.transform.Find("Skill2").localPosition = new Vector3(-250.0f, -52.0f, 0.0f);
                    break;
            }
        }
        else {
            SkillWindow.transform.Find("Skill1").gameObject.SetActive(false);
            SkillWindow.transform.Find("Skill2").localPosition = new Vector3(-161.0f, 0.0f, 0.0f);
        }

        // Turns a multiplier into a percent: 1.25 becomes 25. Any result of 1 or less, such as a
        // multiplier of 1.0 giving 0, is shown as 1.
        ave_score = (ave_score -1)*100;
        if (ave_score <=1)
        {
            ave_score = 1;
        }

        // Builds the animation id by joining type, rarity and index-within-rarity with a trailing
        // "0". For example, 2, 3 and 1 give "2310", which parses to 2310; a two-digit part changes
        // the length, so 2, 3 and 12 give 23120.
        string strIndex = Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource.ToString()
                            + Singleton<PazzleResultManager>.Instance._oshimatsuRareNoForeResource.ToString()
                            + Singleton<PazzleResultManager>.Instance._oshimatsuIndexInRareForeResource.ToString() + "0";

        // The callback fires once the external animation has loaded. It starts the repositioning
        // coroutine and sets the flag that lets a click close the cut-in.
        animationObj = Game.Scripts.Common.Objects.CharaAnimation.CreateWithExternalSwf(int.Parse(strIndex), OshimatsuEffect[Oshimatsu].transform, delegate (MovieClipBehaviourBase.MCBBEvent e, MovieClipBehaviourBase target)
        {
            StartCoroutine(StartOshimatsuChange(animationObj));

            _isShownAnimationObj = true;

            return;
        });

        // The effect holder and its background are activated together; the background is the
        // object that OshimatsucutAnim later deactivates.
        OshimatsuEffect[Oshimatsu].SetActive(true);
        SkillCutinBack[Oshimatsu].SetActive(true);

        OshimatsuEffect[Oshimatsu].transform.Find("unimatsuEffect").GetComponent<UniSkillCutin>().Display();
        //uniサブウィンドウ演出用
        SkillWindow.SetActive(true);
        SkillWindow.transform.Find("Skill1/Skill1_Label").GetComponent<UILabel>().text = ave_skill;
        // The format "0" rounds the percentage to a whole number.
        SkillWindow.transform.Find("Skill2/Skill2_Label").GetComponent<UILabel>().text = "基本スコア+" + ave_score.ToString("0") + "%";
        SkillWindow.transform.Find("Oshimatsu_Name").GetComponent<UILabel>().text = Singleton<PazzleResultManager>.Instance._oshimatsuName;
        // For indexes 3 and above, the effect's own small window is hidden when the value is zero
        // and shows the value as a count otherwise.
        if (Oshimatsu >= 3 && ave_duration == 0)
        {
            //スキルのおまけ演出について
            OshimatsuEffect[Oshimatsu].transform.Find("SkillWindow").gameObject.SetActive(false);
        }
        else if (Oshimatsu >= 3 && ave_duration != 0)
        {
            OshimatsuEffect[Oshimatsu].transform.Find("SkillWindow/SkillCount_Label").GetComponent<UILabel>().text = ave_duration.ToString();
        }

        //再生
        TweenAlpha tweenAlpha;
        // Fades the background in over 0.5 s; OffOshimatsuCutIn reuses this same TweenAlpha for
        // the fade-out.
        tweenAlpha = SkillCutinBack[Oshimatsu].transform.Find("CutinBack").GetComponent<TweenAlpha>();

        tweenAlpha.from = 0;
        tweenAlpha.to = 1;
        tweenAlpha.duration = 0.5f;

        tweenAlpha.ResetToBeginning();
        tweenAlpha.enabled = true;

        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_SKILLCHARACUT);
    }

    /// <summary>
    /// Freezes the character on the frame labelled "Stop" plus the 1-based evolution number; for
    /// example, evolution 0 uses "Stop1".
    /// </summary>
    private IEnumerator StartOshimatsuChange(GameObject player)
    {
        var character = player.GetComponent<Game.Scripts.Common.Objects.CharaAnimation>();
        var AnimationMC = character.wwwMovieClip;

        AnimationMC.gotoAndStop("Stop" + (Singleton<PazzleResultManager>.Instance._oshimatsuEvolutionNoForResource + 1).ToString());
        // Waits 0.1 s before placing, scaling and layering the object.
        yield return new WaitForSeconds(0.1f);
        player.transform.localPosition = new Vector3(0.0f, 162.0f, 0.0f);
        player.transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);
        // Sets the layer on the animationObj field; the only caller passes that same object as
        // player.
        this.animationObj.layer = 9;


        yield return null;
        yield break;
    }

    //演出もちものおしまつ終了
    public void OffOshimatsuCutIn(int Oshimatsu)
    {

        // Plays the effect's exit, hides the info window and the character, and also hides the
        // inner window so it cannot show through during the fade.
        OshimatsuEffect[Oshimatsu].transform.Find("unimatsuEffect").GetComponent<UniSkillCutin>().Out();
        SkillWindow.SetActive(false);

        animationObj.SetActive(false);

        if (Oshimatsu >= 3 && OshimatsuEffect[Oshimatsu].transform.Find("SkillWindow").gameObject.activeSelf)
        {
            OshimatsuEffect[Oshimatsu].transform.Find("SkillWindow").gameObject.SetActive(false);
        }

        //再生
        TweenAlpha tweenAlpha;
        tweenAlpha = SkillCutinBack[Oshimatsu].transform.Find("CutinBack").GetComponent<TweenAlpha>();

        // Reverses the background fade from 1 to 0 over 0.3 s; the OshimatsucutAnim state waits
        // for it to stop.
        tweenAlpha.from = 1;
        tweenAlpha.to = 0;
        tweenAlpha.duration = 0.3f;

        tweenAlpha.ResetToBeginning();
        tweenAlpha.enabled = true;
    }

    //演出獲得もちものおしまつ開始
    public void OnItemCutIn(int Itemkind,string Itemname)
    {
        // An inactive ItemEffect marks the first card, which needs the full setup: sound, window,
        // effect, background fade-in and icon growth. Later cards only swap content through
        // ChangeItemCutIn.
        if (!ItemEffect.activeSelf)
        {
            SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_SKILLITEMCUT);

            SkillWindow.SetActive(true);

            SkillWindow.transform.Find("Skill1").localPosition = new Vector3(-161.0f, 0.0f, 0.0f);
            SkillWindow.transform.Find("Skill1").gameObject.SetActive(true);

            ItemEffect.SetActive(true);

            ItemEffect.transform.Find("uniItemEffect").GetComponent<UniSkillCutin>().Display();

            // The sprite name is "skillitem_" plus the given name; for example, "score" gives
            // "skillitem_score".
            ItemEffect.transform.Find("ItemCutinIcon").GetComponent<UISprite>().spriteName = "skillitem_" + Itemname;

            ItemEffectBack.SetActive(true);
            //再生
            TweenAlpha tweenAlpha;
            tweenAlpha = ItemEffectBack.transform.Find("CutinBack").GetComponent<TweenAlpha>();
            tweenAlpha.from = 0;
            tweenAlpha.to = 1;
            tweenAlpha.duration = 0.5f;
            tweenAlpha.ResetToBeginning();
            tweenAlpha.enabled = true;
            //おOshimatsu用
            ItemIconScale.from = Vector3.zero;
            ItemIconScale.to = Vector3.one;

            ItemIconScale.ResetToBeginning();
            ItemIconScale.enabled = true;

            // Kind -1 opens the event bonus summary instead of an item card, so the item rows are
            // hidden. The summary rows appear after the coroutine's 0.5 s wait.
            if (Itemkind == -1)
            {
                // Started by name, so the string must keep matching the method name
                // ShowEventBonusWindow.
                StartCoroutine("ShowEventBonusWindow");

                SkillWindow.transform.Find("skill_items_back").gameObject.SetActive(false);
                SkillWindow.transform.Find("Skill1").gameObject.SetActive(false);
                SkillWindow.transform.Find("Skill2").gameObject.SetActive(false);
                SkillWindow.transform.Find("Oshimatsu_Name").gameObject.SetActive(false);
            }
            else
            {
                // Normal item card: every event summary element is hidden, and only the item
                // background, description and name are shown.
                SkillWindow.transform.Find("EventBonusItemHeader2").gameObject.SetActive(false);
                SkillWindow.transform.Find("EventBonusItemHeader").gameObject.SetActive(false);
                SkillWindow.transform.Find("EventBonusUpValue").gameObject.SetActive(false);
                SkillWindow.transform.Find("EventBonusUpUp").gameObject.SetActive(false);
                SkillWindow.transform.Find("EventSkillsBack").gameObject.SetActive(false);
                SkillWindow.transform.Find("EventSkill1").gameObject.SetActive(false);
                SkillWindow.transform.Find("EventSkill2").gameObject.SetActive(false);
                SkillWindow.transform.Find("OsomatsuImage1").gameObject.SetActive(false);
                SkillWindow.transform.Find("OsomatsuImage2").gameObject.SetActive(false);
                SkillWindow.transform.Find("OsomatsuImage3").gameObject.SetActive(false);
                SkillWindow.transform.Find("OsomatsuImage4").gameObject.SetActive(false);
                SkillWindow.transform.Find("OsomatsuImage5").gameObject.SetActive(false);
                SkillWindow.transform.Find("OsomatsuImage6").gameObject.SetActive(false);
                SkillWindow.transform.Find("OsomatsuImage7").gameObject.SetActive(false);

                SkillWindow.SetActive(true);
                //uni演出用こっち
                SkillWindow.transform.Find("skill_items_back").gameObject.SetActive(true);
                // Itemkind must be between 0 and 7 here, because the text lookups index
                // eight-element arrays.
                SkillWindow.transform.Find("Skill1/Skill1_Label").GetComponent<UILabel>().text = ItemSetumeibun(Itemkind);
                SkillWindow.transform.Find("Skill2").gameObject.SetActive(false);
                SkillWindow.transform.Find("Oshimatsu_Name").GetComponent<UILabel>().text = ItemName(Itemkind);
            }
        }
        else
        {
            // If the previous card was the event summary, the item layout is restored and the
            // summary hidden before the content is swapped.
            if (!SkillWindow.transform.Find("skill_items_back").gameObject.activeSelf)
            {
                SkillWindow.transform.Find("skill_items_back").gameObject.SetActive(true);
                SkillWindow.transform.Find("Oshimatsu_Name").gameObject.SetActive(true);
                SkillWindow.transform.Find("Skill1").gameObject.SetActive(true);
                SkillWindow.transform.Find("EventBonusItemHeader2").gameObject.SetActive(false);
                SkillWindow.transform.Find("EventBonusItemHeader").gameObject.SetActive(false);
                SkillWindow.transform.Find("EventBonusUpValue").gameObject.SetActive(false);
                SkillWindow.transform.Find("EventBonusUpUp").gameObject.SetActive(false);
                SkillWindow.transform.Find("EventSkillsBack").gameObject.SetActive(false);
                SkillWindow.transform.Find("EventSkill1").gameObject.SetActive(false);
                SkillWindow.transform.Find("EventSkill2").gameObject.SetActive(false);
                SkillWindow.transform.Find("OsomatsuImage1").gameObject.SetActive(false);
                SkillWindow.transform.Find("OsomatsuImage2").gameObject.SetActive(false);
                SkillWindow.transform.Find("OsomatsuImage3").gameObject.SetActive(false);
                SkillWindow.transform.Find("OsomatsuImage4").gameObject.SetActive(false);
                SkillWindow.transform.Find("OsomatsuImage5").gameObject.SetActive(false);
                SkillWindow.transform.Find("OsomatsuImage6").gameObject.SetActive(false);
                SkillWindow.transform.Find("OsomatsuImage7").gameObject.SetActive(false);
            }

            ChangeItemCutIn(Itemkind, Itemname);
        }
    }

    /// <summary>
    /// Blocks clicks for its whole run, waits 0.5 s so the summary appears after the window opens,
    /// and then fills it from PazzleResultManager.
    /// </summary>
    private IEnumerator ShowEventBonusWindow()
    {
        _isInEventBonus = true;

        yield return new WaitForSeconds(0.5f);

        SkillWindow.transform.Find("EventBonusItemHeader2").gameObject.SetActive(true);
        SkillWindow.transform.Find("EventBonusItemHeader").gameObject.SetActive(true);
        SkillWindow.transform.Find("EventBonusUpValue").gameObject.SetActive(true);
        SkillWindow.transform.Find("EventBonusUpUp").gameObject.SetActive(true);
        SkillWindow.transform.Find("EventSkillsBack").gameObject.SetActive(true);
        SkillWindow.transform.Find("EventSkill1").gameObject.SetActive(true);
        SkillWindow.transform.Find("EventSkill2").gameObject.SetActive(true);
        SkillWindow.transform.Find("OsomatsuImage1").gameObject.SetActive(true);
        SkillWindow.transform.Find("OsomatsuImage2").gameObject.SetActive(true);
        SkillWindow.transform.Find("OsomatsuImage3").gameObject.SetActive(true);
        SkillWindow.transform.Find("OsomatsuImage4").gameObject.SetActive(true);
        SkillWindow.transform.Find("OsomatsuImage5").gameObject.SetActive(true);
        SkillWindow.transform.Find("OsomatsuImage6").gameObject.SetActive(true);
        SkillWindow.transform.Find("OsomatsuImage7").gameObject.SetActive(true);

        // A total of zero or less moves the value label up and hides the up-arrow that was just
        // activated above.
        if (Singleton<PazzleResultManager>.Instance._bonusTotalUpPoint <= 0)
        {
            SkillWindow.transform.Find("EventBonusUpValue").transform.localPosition = new Vector3(0.0f, 300.0f, 0.0f);
            SkillWindow.transform.Find("EventBonusUpUp").gameObject.SetActive(false);
        }

        SkillWindow.transform.Find("EventBonusUpValue").GetComponent<UILabel>().text = "" + Singleton<PazzleResultManager>.Instance._bonusTotalUpPoint + "%";
        SkillWindow.transform.Find("EventSkill1/EventSkill1_Value").GetComponent<UILabel>().text = "" + Singleton<PazzleResultManager>.Instance._bonusPointUpBySkill + "%";
        SkillWindow.transform.Find("EventSkill2/EventSkill2_Value").GetComponent<UILabel>().text = "" + Singleton<PazzleResultManager>.Instance._bonusPointUpBySixBrothers + "%";
        SkillWindow.transform.Find("EventSkill2/EventSkill2_Count").GetComponent<UILabel>().text = "x" + Singleton<PazzleResultManager>.Instance._bonusPointUpBySixBrothersCount;

        // Must come before the slots are filled; it only changes layout when the list has exactly
        // six entries.
        SetupIconCoords();

        int charId;

        // Each of the seven slots is shown when the list has an entry at that position, with its
        // thumbnail grayed when _isAvailable is false. Any entries beyond the seventh are not
        // shown.
        if(Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList.Count > 0)
        {
            Debug.LogError("PazzleResultManager.Instance._sixBrothersEventBonusCharaList.Count > 0");
            SkillWindow.transform.Find("OsomatsuImage1").gameObject.SetActive(true);

            var osomatsuImage = SkillWindow.transform.Find("OsomatsuImage1").GetComponent<OsomatsuThumbnail>();
            charId = Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList[0]._characterId;

            osomatsuImage.SetCharacterImage(charId, OsomatsuThumbnail.ImageType.THUMBNAIL);

            if(Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList[0]._isAvailable)
            {
            }
            else
            {
                osomatsuImage.SetColorImage(Color.gray);
            }
        }
        else
        {
            SkillWindow.transform.Find("OsomatsuImage1").gameObject.SetActive(false);
        }

        if (Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList.Count > 1)
        {
            SkillWindow.transform.Find("OsomatsuImage2").gameObject.SetActive(true);

            var osomatsuImage = SkillWindow.transform.Find("OsomatsuImage2").GetComponent<OsomatsuThumbnail>();
            charId = Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList[1]._characterId;

            osomatsuImage.SetCharacterImage(charId, OsomatsuThumbnail.ImageType.THUMBNAIL);

            if (Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList[1]._isAvailable)
            {
            }
            else
            {
                osomatsuImage.SetColorImage(Color.gray);
            }
        }
        else
        {
            SkillWindow.transform.Find("OsomatsuImage2").gameObject.SetActive(false);
        }

        if (Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList.Count > 2)
        {
            SkillWindow.transform.Find("OsomatsuImage3").gameObject.SetActive(true);

            var osomatsuImage = SkillWindow.transform.Find("OsomatsuImage3").GetComponent<OsomatsuThumbnail>();
            charId = Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList[2]._characterId;

            osomatsuImage.SetCharacterImage(charId, OsomatsuThumbnail.ImageType.THUMBNAIL);

            if (Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList[2]._isAvailable)
            {
            }
            else
            {
                osomatsuImage.SetColorImage(Color.gray);
            }
        }
        else
        {
            SkillWindow.transform.Find("OsomatsuImage3").gameObject.SetActive(false);
        }

        if (Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList.Count > 3)
        {
            SkillWindow.transform.Find("OsomatsuImage4").gameObject.SetActive(true);

            var osomatsuImage = SkillWindow.transform.Find("OsomatsuImage4").GetComponent<OsomatsuThumbnail>();
            charId = Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList[3]._characterId;

            osomatsuImage.SetCharacterImage(charId, OsomatsuThumbnail.ImageType.THUMBNAIL);

            if (Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList[3]._isAvailable)
            {
            }
            else
            {
                osomatsuImage.SetColorImage(Color.gray);
            }
        }
        else
        {
            SkillWindow.transform.Find("OsomatsuImage4").gameObject.SetActive(false);
        }

        if (Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList.Count > 4)
        {
            SkillWindow.transform.Find("OsomatsuImage5").gameObject.SetActive(true);

            var osomatsuImage = SkillWindow.transform.Find("OsomatsuImage5").GetComponent<OsomatsuThumbnail>();
            charId = Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList[4]._characterId;

            osomatsuImage.SetCharacterImage(charId, OsomatsuThumbnail.ImageType.THUMBNAIL);

            if (Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList[4]._isAvailable)
            {
            }
            else
            {
                osomatsuImage.SetColorImage(Color.gray);
            }
        }
        else
        {
            SkillWindow.transform.Find("OsomatsuImage5").gameObject.SetActive(false);
        }

        if (Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList.Count > 5)
        {
            SkillWindow.transform.Find("OsomatsuImage6").gameObject.SetActive(true);

            var osomatsuImage = SkillWindow.transform.Find("OsomatsuImage6").GetComponent<OsomatsuThumbnail>();
            charId = Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList[5]._characterId;

            osomatsuImage.SetCharacterImage(charId, OsomatsuThumbnail.ImageType.THUMBNAIL);

            if (Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList[5]._isAvailable)
            {
            }
            else
            {
                osomatsuImage.SetColorImage(Color.gray);
            }
        }
        else
        {
            SkillWindow.transform.Find("OsomatsuImage6").gameObject.SetActive(false);
        }

        if (Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList.Count > 6)
        {
            SkillWindow.transform.Find("OsomatsuImage7").gameObject.SetActive(true);

            var osomatsuImage = SkillWindow.transform.Find("OsomatsuImage7").GetComponent<OsomatsuThumbnail>();
            charId = Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList[6]._characterId;

            osomatsuImage.SetCharacterImage(charId, OsomatsuThumbnail.ImageType.THUMBNAIL);

            if (Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList[6]._isAvailable)
            {
            }
            else
            {
                osomatsuImage.SetColorImage(Color.gray);
            }
        }
        else
        {
            SkillWindow.transform.Find("OsomatsuImage7").gameObject.SetActive(false);
        }

        // Releases the click block, so the EventBonuscut state can now accept the click that moves
        // on.
        _isInEventBonus = false;
        yield return null;
    }

    private void SetupIconCoords()
    {
        // With exactly six entries, the slots are laid out in a row 90 units apart, from x = -220
        // to 230 at y = -82, at 0.7 scale. Any other count keeps the positions set in the scene.
        if (Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList.Count == 6)
        {
            GameObject image1 = SkillWindow.transform.Find("OsomatsuImage1").gameObject;
            GameObject image2 = SkillWindow.transform.Find("OsomatsuImage2").gameObject;
            GameObject image3 = SkillWindow.transform.Find("OsomatsuImage3").gameObject;
            GameObject image4 = SkillWindow.transform.Find("OsomatsuImage4").gameObject;
            GameObject image5 = SkillWindow.transform.Find("OsomatsuImage5").gameObject;
            GameObject image6 = SkillWindow.transform.Find("OsomatsuImage6").gameObject;

            image1.transform.localPosition = new Vector3(-220f, -82f);
            image1.transform.localScale = new Vector3(0.7f, 0.7f, 1f);

            image2.transform.localPosition = new Vector3(-130f, -82f);
            image2.transform.localScale = new Vector3(0.7f, 0.7f, 1f);

            image3.transform.localPosition = new Vector3(-40f, -82f);
            image3.transform.localScale = new Vector3(0.7f, 0.7f, 1f);

            image4.transform.localPosition = new Vector3(50f, -82f);
            image4.transform.localScale = new Vector3(0.7f, 0.7f, 1f);

            image5.transform.localPosition = new Vector3(140f, -82f);
            image5.transform.localScale = new Vector3(0.7f, 0.7f, 1f);

            image6.transform.localPosition = new Vector3(230f, -82f);
            image6.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
        }
    }

    /// <summary>
    /// Sets the character sprite and hides the mask image unless isMasked is true.
    /// </summary>
    private void SetEventCharacterIcon(UISprite image, UI2DSprite maskImage, int charId, bool isMasked)
    {
        OsomatsuThumbnail.SetCharacterSprite (image, charId);

        if (!isMasked)
        {
            maskImage.gameObject.SetActive(false);
        }
    }

    //もちものきりかえ
    public void ChangeItemCutIn(int Itemkind, string Itemname)
    {
        // Swaps the content of an already open item card. It does not replay the sound or the
        // background fade, and it only restarts the icon's growth tween.
        ItemEffect.transform.Find("ItemCutinIcon").GetComponent<UISprite>().spriteName = "skillitem_" + Itemname;

        ItemEffect.transform.Find("uniItemEffect").GetComponent<UniSkillCutin>().Display();

        ItemIconScale.from = Vector3.zero;
        ItemIconScale.to = Vector3.one;

        ItemIconScale.ResetToBeginning();
        ItemIconScale.enabled = true;

        SkillWindow.transform.Find("Skill1/Skill1_Label").GetComponent<UILabel>().text = ItemSetumeibun(Itemkind);
        SkillWindow.transform.Find("Oshimatsu_Name").GetComponent<UILabel>().text = ItemName(Itemkind);
    }

    //演出もちものおしまつ終了
    public void OffItemCutIn(int Oshimatsu)
    {
        // Does nothing if no item card was opened; the Expcut state relies on this when every item
        // is absent.
        if (!ItemEffect.activeSelf)
        {
            return;
        }

        ItemEffect.transform.Find("uniItemEffect").GetComponent<UniSkillCutin>().Out();

        //再生
        TweenAlpha tweenAlpha;
        tweenAlpha = ItemEffectBack.transform.Find("CutinBack").GetComponent<TweenAlpha>();

        // Fades the item background out over 0.3 s and shrinks the icon from 1 to 0; ExpcutAnim
        // waits on this shrink.
        tweenAlpha.from = 1;
        tweenAlpha.to = 0;
        tweenAlpha.duration = 0.3f;

        tweenAlpha.ResetToBeginning();
        tweenAlpha.enabled = true;
        //Oshimatsu用の処理
        ItemIconScale.from =Vector3.one;
        ItemIconScale.to = Vector3.zero;

        ItemIconScale.ResetToBeginning();
        ItemIconScale.enabled = true;

        SkillWindow.SetActive(false);
    }

    public string ItemName(int itemnum)
    {
        // Display names for item kinds 0 to 7, in the same order as Update's card indexes. Any
        // other value throws IndexOutOfRangeException; kind -1 never reaches this method because
        // that branch does not call it.
        string[] Itemnamebun = new string[8];
        Itemnamebun[0] = "スコアアップアイテム";
        Itemnamebun[1] = "FEVER延長アイテム";
        Itemnamebun[2] = "時間延長アイテム";
        Itemnamebun[3] = "特殊ブロック出現アイテム";
        Itemnamebun[4] = "獲得親愛度アップアイテム";
        Itemnamebun[5] = "獲得経験値アップアイテム";
        Itemnamebun[6] = "イベント専用アイテム";
        Itemnamebun[7] = "イベント専用アイテム";

        return Itemnamebun[itemnum];
    }

    public string ItemSetumeibun(int itemnum)
    {
        // The local array shadows the field of the same name, and only the local array is filled
        // and read. Kinds 6 and 7 are the two event cards.
        string[] Itemsetumeibun = new string[8];

        Itemsetumeibun[0] = "スコア+10%";
        Itemsetumeibun[1] = "FEVERタイム+4秒";
        Itemsetumeibun[2] = "時間延長+5秒";
        Itemsetumeibun[3] = "特殊ブロックが2つ出現";
        Itemsetumeibun[4] = "獲得親愛度が2倍";
        Itemsetumeibun[5] = "獲得経験値が2倍";
        Itemsetumeibun[6] = "基本ポイント+300%";
        Itemsetumeibun[7] = "基本ポイント+500%";

        return Itemsetumeibun[itemnum];
    }
}
