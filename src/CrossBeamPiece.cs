/*
 * Fires a cross-shaped beam as soon as the piece starts. Start binds two blast colliders by scene
 * path, provisionally breaks the piece, plays a two-step create animation and installs
 * Event_Explosion. Each frame the event grows one collider in width and the other in height toward
 * 20 until explosionDuration passes, then queues deletion through the manager coroutine.
 */
using System.Collections;
using UnityEngine;

public class CrossBeamPiece : PieceBase
{
    const float BlastMax = 20.0f;	// 最大横幅

    //
    // 変数
    //
    [SerializeField]
    private BoxCollider2D[] blastColliders = new BoxCollider2D[2];

    private float time = 0;
    [SerializeField]
    private float explosionDuration = 0.4f;	// 爆発の時間

    //
    // プロパティ
    //
    public override PazzleManager.SpecialPieceType SpecialPieceType
    {
        get { return PazzleManager.SpecialPieceType.Beam; }
    }

    /*
	 *  爆発中イベント
	*/
    private void Event_Explosion()
    {
        try
        {
            if (explosionDuration >= time)
            {
                for (int i = 0; i < blastColliders.Length; ++i)
                {
                    BoxCollider2D collider = blastColliders[i];

                    // Index 1, bound to BlastColliderVertical in Start, grows along x, and index 0
                    // grows along y. Each frame the current size is fed back in as the start
                    // value.
                    if (1 == i)
                    {
                        collider.size = new Vector2(map(time, 0, explosionDuration, collider.size.x, BlastMax), collider.size.y);
                    }
                    else
                    {
                        collider.size = new Vector2(collider.size.x, map(time, 0, explosionDuration, collider.size.y, BlastMax));
                    }
                }
            }
            else
            {
                SetMainEvent(Event_None);
                StartCoroutine(manager.BombedPieceDelete(this));
            }
        }
        catch
        {
            SetMainEvent(Event_None);
            StartCoroutine(manager.BombedPieceDelete(this));
        }

        time += Time.deltaTime;
    }

    /////////////////////////////////////////////////////////////////
    private void CreateAnimation()
    {
        // 生成アニメーション
        SetSpecialPieceAnimation(PieceAnimation.Beam_BeamCreate_1, false);
        StartCoroutine(CreateAnimationWaitToSecondAnim());
    }

    protected IEnumerator CreateAnimationWaitToSecondAnim()
    {
        // Waits for the first create animation to end before starting the second.
        yield return StartCoroutine(CheckSpecialPieceAnimationEndState());
        SetSpecialPieceAnimation(PieceAnimation.Beam_BeamCreate_2);
        yield break;
    }
    /////////////////////////////////////////////////////////////////
    public override bool IsDuringInvocation()
    {
        // Always reports active, since the blast begins in Start.
        return true;
    }

    protected override void Start()
    {
        // The colliders are looked up under this object's own name, so the hierarchy names must
        // match these paths.
        blastColliders[0] = GameObject.Find(name + "/CrossBeamPiece(Clone)/BlastColliderHorizon").GetComponent<BoxCollider2D>();
        blastColliders[1] = GameObject.Find(name + "/CrossBeamPiece(Clone)/BlastColliderVertical").GetComponent<BoxCollider2D>();

        // 属性ピースを隠す
        HideAttributePiece();

        // 爆発ピースの仮破壊
        SetProvisionalBreak();

        // 生成アニメーション再生
        CreateAnimation();

        // 爆発開始
        SetMainEvent(Event_Explosion);
    }
}
