/*
 * Runs a two-stage blast for the AT field piece, driven by repeated OnBreak calls. The first break
 * doubles and enables the blast collider and installs Event_InExplosion, which hands the piece to
 * the manager's BombedPieceDelete coroutine after explosionDuration. The next break shrinks and
 * disables the collider and installs Event_SecondExplosionWait, which fires the blast again after
 * secondExplosionUntilTime. A later break passes to the base class. The time field is shared by
 * both events and is reset at each start and stop.
 */
#define DEBUG_LOG_OVERWRAP

using UnityEngine;
using pumpkin.display;

public class ATFieldPiece : PieceBase
{
    /// <summary>
    /// Factor applied to the collider size by StartExplosion and removed by StopExplosion. A 1x1
    /// collider becomes 2x2 during the blast and returns to 1x1.
    /// </summary>
    private const int BlastMagnification = 2;

    //
    // フィールド
    //
    private bool _isOnlyOnceExplosion = false;

    //
    // プロパティ
    //
    public ExplosionPhase explosionPhase
    {
        set
        {
            _explosionPhase = value;

            switch (value)
            {
            case ExplosionPhase.Wait:
            {

                break;
            }
            default:
            {
                break;
            }
            }
        }
        get { return _explosionPhase; }
    }

    public bool IsOnlyOnceExplosion
    {
        set { _isOnlyOnceExplosion = value; }
        get { return _isOnlyOnceExplosion; }
    }

    /**
     *  ピースの状態
     */

    public enum ExplosionPhase
    {
        First = 1,
        Wait,
        Second,
    }

    //
    // 変数
    //
    [SerializeField]
    public BoxCollider2D blastCollider;

    private float time = 0;

    //爆発する為の初期化
    private ExplosionPhase _explosionPhase = ExplosionPhase.First;

    [SerializeField]
    private float explosionDuration = 0.5f;

    [SerializeField]
    private float secondExplosionUntilTime = 1.0f;

    //
    // プロパティ
    //
    public override PazzleManager.SpecialPieceType SpecialPieceType
    {
        get { return PazzleManager.SpecialPieceType.ATField; }
    }

    //
    // メソッド
    //
    public override void OnBreak()
    {
        switch (explosionPhase)
        {
        case ExplosionPhase.First:
            {
                SetProvisionalBreak();
                StartExplosion();
                break;
            }
        case ExplosionPhase.Wait:
            {
                SetAttributeAnimation(PieceAnimation.ATFlashing, false, 1);
                StopExplosion();
                break;
            }
        case ExplosionPhase.Second:
            {
                base.OnBreak();
                break;
            }
        }

        // With IsOnlyOnceExplosion set, Wait is skipped, so the break after the first blast goes
        // straight to base.OnBreak.
        if (IsOnlyOnceExplosion)
        {
            explosionPhase = ExplosionPhase.Second;
        }
        else
        {
            // Steps First to Wait and Wait to Second. From Second the cast gives 4, which no case
            // in the switch handles.
            explosionPhase = (ExplosionPhase)(explosionPhase + 1);
        }
    }

    public override bool IsDuringInvocation()
    {
        return !(ExplosionPhase.First == explosionPhase);
    }

    /*
     *  爆発中イベント
    */

    private void Event_InExplosion()
    {
        // Once elapsed time passes explosionDuration (0.5 by default), the blast ends: the open
        // flag is raised, per-frame events stop, deletion goes to the manager coroutine and the
        // piece returns to idling.
        if (explosionDuration < time)
        {
            if (time >= explosionDuration - 0.1f)
            {
                if (!IsOpenBlastFinish)
                {
                    IsOpenBlastFinish = !IsOpenBlastFinish;
                }
            }

            SetMainEvent(Event_None);
            StartCoroutine(manager.BombedPieceDelete(this));
            SetSpecialPieceAnimation(PieceAnimation.Idling);

            return;
        }

        time += Time.deltaTime;
    }

    private void Event_SecondExplosionWait()
    {
        // Adds frame time until it exceeds secondExplosionUntilTime. StartExplosion then resets
        // time and swaps the main event back to Event_InExplosion.
        if (secondExplosionUntilTime < time)
        {
            StartExplosion();
        }

        time += Time.deltaTime;
    }

    private void StartExplosion()
    {
        time = 0;
        blastCollider.size *= BlastMagnification;
        blastCollider.enabled = true;

        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_GOSUN);

        //アニメーション開始
        SetSpecialPieceAnimation(PieceAnimation.Out_ATF);

        // 爆発中のイベントをセット
        SetMainEvent(Event_InExplosion);
    }

    private void StopExplosion()
    {
        time = 0;
        blastCollider.enabled = false;
        blastCollider.size /= BlastMagnification;

        SetMainEvent(Event_SecondExplosionWait);
    }

    protected override void Start()
    {
        // Creation setup runs only while the phase is still First. A piece broken before Start
        // skips base.Start and the create animation.
        if (IsDuringInvocation() == false)
        {
            base.Start();

            SetSpecialPieceAnimation(PieceAnimation.Create_ATF);
        }
    }

    protected override void Update()
    {
        try
        {
            base.Update();
            // Each frame, looks up the child clip ATFMC and holds it with stop() once it reaches
            // the FrameStop label. Any exception, such as a missing child, is logged instead of
            // thrown.
            MovieClipBehaviour MOCB = this.gameObject.transform.FindChild("ATFPiece(Clone)").GetComponent<MovieClipBehaviour>();
            MovieClip ATFMC = MOCB.movieClip.getChildByName("ATFMC") as MovieClip;
            if (ATFMC != null)
            {
                if (ATFMC.currentLabel == "FrameStop")
                {
                    ATFMC.stop();
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Exception Update  Update Update  Update ATFPIECE\n" + e);
        }
    }
}
