/*
 * Drives a beam piece whose blast collider widens from its starting width to 20 over
 * explosionDuration. The first OnBreak is recognised by a disabled collider; it enables the
 * collider and installs Event_Explosion. Once the duration passes, Event_Explosion sets
 * isBeamBlastEnd and queues deletion, and only after that does a further OnBreak reach the base
 * class. Update switches the blast clip's blend mode on animation labels.
 */
using UnityEngine;
using pumpkin.display;

public class BeamPiece : PieceBase
{
    const float BlastMax = 20.0f;	// 最大横幅

    /**
     *  爆発の向き
     */
    public enum Direction
    {
        Vertical = 10,
        Horizon = 20,
    }

    //
    // 変数
    //
    [SerializeField]
    public BoxCollider2D blastCollider;

    private float time = 0;
    private float blastStartWidth = 0;
    private Direction _direction = Direction.Vertical;
    [SerializeField]
    private float explosionDuration = 0.5f;	// 爆発の時間

    //
    // プロパティ
    //
    public Direction direction
    {
        set
        {
            _direction = value;

            // Only Vertical rotates the child visual 90 degrees about the z axis. Horizon leaves
            // its rotation as it is.
            if (Direction.Vertical == value)
            {
                // 縦
                var piece = gameObject.transform.FindChild("BeamPiece(Clone)");
                piece.localRotation = Quaternion.AngleAxis(90, Vector3.forward);
            }
        }
        get { return _direction; }
    }

    public override PazzleManager.SpecialPieceType SpecialPieceType
    {
        get { return PazzleManager.SpecialPieceType.Beam; }
    }

    private bool isBeamBlastEnd
    {
        get;
        set;
    }
    //
    // メソッド
    //

    public override void OnBreak()
    {
        if (!blastCollider.enabled)
        {
            SetPieceStateFlag(PazzleManager.PieceState.BeamPieceWait);

            HideAttributePiece();
            SetSpecialPieceAnimation(PieceAnimation.Out_Beam, false);

            // Stored before enabling, so Event_Explosion interpolates from this width and not from
            // the already-grown size.
            blastStartWidth = blastCollider.size.x;
            blastCollider.enabled = true;

            SetMainEvent(Event_Explosion);
            SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_GOEMI);
        }
        else
        {
            // While the blast is still growing, further breaks are ignored.
            if (isBeamBlastEnd)
            {
                base.OnBreak();
            }
        }
    }

    public override bool IsDuringInvocation()
    {
        return blastCollider.enabled;
    }

    /*
	 *  爆発中イベント
	*/
    private void Event_Explosion()
    {
        if (explosionDuration >= time)
        {
            // The blast-finish flag is raised during the last 0.1 seconds of the duration, for
            // example from 0.4 s when the duration is 0.5 s.
            if (time >= explosionDuration - 0.1f)
            {
                if (!IsOpenBlastFinish)
                {
                    IsOpenBlastFinish = !IsOpenBlastFinish;
                }
            }

            // Grows the width linearly from its starting value toward BlastMax, e.g. halfway
            // through the duration the width is about halfway to 20.
            blastCollider.size = new Vector2(map(time, 0, explosionDuration, blastStartWidth, BlastMax), blastCollider.size.y);
        }
        else
        {
            isBeamBlastEnd = true;
            SetMainEvent(Event_None);
            StartCoroutine(manager.BombedPieceDelete(this));
        }

        time += Time.deltaTime;
    }

    protected override void Start()
    {
        if (IsDuringInvocation() == false)
        {
            // Any tutorial stage overrides the serialized duration with 0.2 seconds; otherwise 0.5
            // is used.
            if (TutorialController.nowStage != TutorialController.TutorialStage.NONE)
            {
                explosionDuration = 0.2f;
            }
            else
            {
                explosionDuration = 0.5f;
            }
            base.Start();

            SetSpecialPieceAnimation(PieceAnimation.Create_Beam);
        }
    }

    protected override void Update()
    {
        base.Update();
        MovieClipBehaviour MOCB = this.gameObject.transform.FindChild("BeamPiece(Clone)").GetComponent<MovieClipBehaviour>();
        // Uses additive blending on the eB clip while the main clip is at the Out label, and
        // restores normal blending at eB_out.
        if (MOCB.movieClip.currentLabel == "Out")
        {
            MovieClip BlastClip = MOCB.movieClip.getChildByName("eB") as MovieClip;
            BlastClip.blendMode = BlendMode.ADD;
        }
        if (MOCB.movieClip.currentLabel == "eB_out")
        {
            MovieClip BlastClip = MOCB.movieClip.getChildByName("eB") as MovieClip;
            BlastClip.blendMode = BlendMode.NORMAL;
        }
    }
}
