/*
 * Represents the second impact piece, whose animation labels are tracked for other code to poll.
 * Start hides the hint object and sets the Piece child frame by difficulty. OnBreak notifies the
 * manager once through OnSecondImpactByBreak, and Update latches flags when the main clip reaches
 * PieceWait or Out_end. BeginBombEffect replays the Out animation, and the hint overrides route to
 * the tutorial show and hide methods.
 */
using UnityEngine;
using pumpkin.display;

public class SecondImpactPiece : PieceBase
{
    private enum animType
    {
        None = 0,
        Idling = 1,
        Out = 2,
    }

    private GameObject _hintObject = null;

    public float NowAnimationPlayTime
    {
        get { return 3.5f; }
    }

    public override PazzleManager.SpecialPieceType SpecialPieceType
    {
        get { return PazzleManager.SpecialPieceType.SecondImpact; }
    }

    public override StageData.PieceAttribute Attribute
    {
        get { return StageData.PieceAttribute.SecondImpactPiece; }
    }

    public int outCount;

    public Transform SecondImpactPieceSearchNode;

    //
    // 変数
    //
    bool isExplosion = false;//爆破済みかどうか

    int pieceIndex;

    MovieClip effectImpact;
    MovieClip effectBase;

    animType nowAnim = animType.None;

    //
    // イベント
    //
    public void OnBreak(StageData.PieceAttribute blastAttribute)
    {
        // Logs an error message on every call, including repeats that the guard below ignores.
        Debug.LogError("OnBreakOnBreakOnBreakOnBreak");
        // isExplosion limits the manager notification to the first break.
        if (!isExplosion)
        {
            isExplosion = true;
            //  セカンドインパクトを探す

            // 発見
            //  イベント呼び出し
            //      -> ここでセカンドインパクトピースの生成要求
            manager.OnSecondImpactByBreak(this);
        }
    }

    private bool _isPieceWaitOn = false;//ウエイトになったかどうか
    private MovieClip[] childs = new MovieClip[14];

    private bool _isOutEndOn = false;//アウトの爆破が消えたかどうかフラグ

    public bool IsPieceWaitOn()
    {
        return this._isPieceWaitOn;
    }

    /**
     *  アウトエンドになったら取得
     */
    public bool IsOutEnd()
    {
        return this._isOutEndOn;
    }

    public void OnBreakAnimation(PieceAnimation anim, System.Action finishedCallback)
    {
        // Only Out_Impact and Second_Impact are accepted, and only Second_Impact sets nowAnim to
        // Out.
        Debug.Assert(PieceAnimation.Out_Impact == anim ||
          PieceAnimation.Second_Impact == anim,
          "Illegal parameter");

        if (PieceAnimation.Second_Impact == anim)
        {
            nowAnim = animType.Out;
        }

        isExplosion = true;

        // The callback runs at once without any animation; a null callback would throw.
        finishedCallback();
    }

    public void Create_SecondImpact()
    {
    }

    public void Out_SecondImpact()
    {
        // 拡大縮小のアニメーションに切り替え
        SetSpecialPieceAnimation(PieceAnimation.Out_Impact);

        nowAnim = animType.Out;
    }

    public override void SetProvisionalBreak()
    {
        base.SetProvisionalBreak();

        // 拡大縮小のアニメーションに切り替え
        SetSpecialPieceAnimation(PieceAnimation.Out_Impact);

        nowAnim = animType.Out;
    }

    public override bool IsDuringInvocation()
    {
        return isExplosion;
    }

    /// <summary>
    /// Empty override, so attribute animation requests leave this piece unchanged.
    /// </summary>
    public override void SetAttributeAnimation(PieceAnimation anim, bool isOneShot = false, int difficulty = 0)
    {
    }

    #region MonoBehaviour Methods
    protected override void Start()
    {
        base.Start();

        _hintObject = transform.FindChild("HintObject").gameObject;
        _hintObject.SetActive(false);

        pieceIndex = GetIndex();

        nowAnim = animType.Idling;
        int diff = (int)Singleton<TestGlobalData>.Instance.gameDifficulty;
        MovieClip mi = GetComponent<MovieClipBehaviour>().movieClip.getChildByName("Piece") as MovieClip;
        // Difficulty 0 and 1 both show the Easy frame; other values show Pro.
        if (diff == 0)
        {
            mi.gotoAndStop("Easy");
        }
        else if (diff == 1)
        {
            mi.gotoAndStop("Easy");
        }
        else
        {
            mi.gotoAndStop("Pro");
        }
    }

    protected override void Update()
    {
        base.Update();
        // Both flags latch: once a label is seen they stay true, because nothing in this class
        // clears them.
        if (GetComponent<MovieClipBehaviour>().movieClip.currentLabel == "PieceWait")
        {
            this._isPieceWaitOn = true;
        }

        if (GetComponent<MovieClipBehaviour>().movieClip.currentLabel == "Out_end")
        {
            this._isOutEndOn = true;
        }


        switch (nowAnim)
        {
        case animType.Idling:
        {
            break;
        }

        case animType.Out:
        {

            break;
        }
        }
    }
    #endregion MonoBehaviour Methods

    //クリア時に再度アウトする
    public void BeginBombEffect()
    {
        // Restarts the main clip at Out before setting the Piece child frame. Here difficulty 1
        // shows Normal.
        GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Out");

        int diff = (int)Singleton<TestGlobalData>.Instance.gameDifficulty;
        MovieClip mi = GetComponent<MovieClipBehaviour>().movieClip.getChildByName("Piece") as MovieClip;
        if (diff == 0)
        {
            mi.gotoAndStop("Easy");
        }
        else if (diff == 1)
        {
            mi.gotoAndStop("Normal");
        }
        else
        {
            mi.gotoAndStop("Pro");
        }
    }

    private void WaitEnd()
    {
        ChangeWait(true);
    }

    /*
     * チュートリアル用セカンドインパクトヒント表示
     */
    public void ShowHintInTutorial()
    {
        _hintObject.SetActive(true);
    }

    /*
     * チュートリアル用セカンドインパクトヒント非表示
     */
    public void HideHintForTutorial()
    {
        _hintObject.SetActive(false);
    }

    /// <summary>
    /// The base class hint calls toggle the same tutorial hint object.
    /// </summary>
    public override void ShowHint() { ShowHintInTutorial(); }

    public override void HideHint() { HideHintForTutorial(); }
}
