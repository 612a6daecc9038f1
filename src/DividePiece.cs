/*
 * Represents the divide piece, which reports the DividePiece type and attribute. On start it hides
 * its tutorial hint object and sets the frame of the Piece child clip from the game difficulty.
 * Update keeps the piece's BoxCollider2D enabled on every frame. The hint overrides route to the
 * tutorial show and hide methods.
 */
using UnityEngine;
using pumpkin.display;

public class DividePiece : PieceBase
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
        // Fixed at 3.5, whatever animation is playing.
        get { return 3.5f; }
    }

    public override PazzleManager.SpecialPieceType SpecialPieceType
    {
        get { return PazzleManager.SpecialPieceType.DividePiece; }
    }

    public override StageData.PieceAttribute Attribute
    {
        get { return StageData.PieceAttribute.DividePiece; }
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
    }

    public void OnBreakAnimation(PieceAnimation anim, System.Action finishedCallback)
    {
    }

    public void Create_SecondImpact()
    {
    }

    public void Out_SecondImpact()
    {
    }

    public override void SetProvisionalBreak()
    {
    }

    public override bool IsDuringInvocation()
    {
        // Reports active once isExplosion is set.
        return isExplosion;
    }

    public override void SetAttributeAnimation(PieceAnimation anim, bool isOneShot = false, int difficulty = 0)
    {
        // Requests are ignored once nowAnim is Out.
        if (nowAnim == animType.Out)
        {
            return;
        }

        switch (anim)
        {
        case PieceAnimation.Landing:
        {
            break;
        }
        }

        if (!isOneShot)
        {
            return;
        }
    }

    #region MonoBehaviour Methods
    protected override void Start()
    {
        base.Start();

        _hintObject = transform.FindChild("HintObject").gameObject;
        _hintObject.SetActive(false);

        var createAnimName = string.Empty;

        MovieClip mi = GetComponent<MovieClipBehaviour>().movieClip.getChildByName("Piece") as MovieClip;
        int diff = (int)Singleton<TestGlobalData>.Instance.gameDifficulty;
        // Difficulty 0 and 1 both show the Easy frame here; any other value shows Pro.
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

        pieceIndex = GetIndex();

        nowAnim = animType.Idling;
    }

    protected override void Update()
    {
        // Turns the collider back on whenever something else has disabled it, so it stays off only
        // until the next Update.
        if (!this.gameObject.GetComponent<BoxCollider2D>().enabled)
        {
            this.gameObject.GetComponent<BoxCollider2D>().enabled = true;
        }
        base.Update();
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

    public void Out()
    {
        MovieClip mi = GetComponent<MovieClipBehaviour>().movieClip.getChildByName("Piece") as MovieClip;
        // Here difficulty 1 selects Normal, unlike Start. The difficulty frame is then replaced at
        // once by the Out label on the same clip.
        int diff = (int)Singleton<TestGlobalData>.Instance.gameDifficulty;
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
        mi.gotoAndStop("Out");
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
    /// The generic hint calls from the base class show or hide the same tutorial hint object.
    /// </summary>
    public override void ShowHint() { ShowHintInTutorial(); }

    public override void HideHint() { HideHintForTutorial(); }
}
