/*
 * Fires a cross-shaped beam as a horizontal pass followed by a vertical pass. Start finds both
 * blast colliders by tag and begins the first pass. Each frame, Event_Explosion widens the
 * collider selected by the current phase until explosionDuration has passed, then hands the piece
 * to the manager's BombedPieceDelete coroutine. The first OnBreak rotates the child beam object
 * and restarts the effect for the vertical pass. The second OnBreak finishes the piece through the
 * base OnBreak.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// スペシャルピース、十字ビーム
/// </summary>
public class SuperCrossBeamPiece : PieceBase
{
    /// <summary>
    /// 現在の爆発フェーズ
    /// </summary>
    private ExplosionPhase explosionPhase;

    /// <summary>
    /// <see cref="BoxCollider2D"/>型の変数
    /// </summary>
    [SerializeField]
    private BoxCollider2D[] blastColliders = new BoxCollider2D[2];

    /// <summary>
    /// 1発目の爆発経過時間
    /// </summary>
    [SerializeField]
    private float explosionDuration = 0.5f;

    /// <summary>
    /// 爆発時、アニメーションするリスト
    /// </summary>
    [SerializeField]
    private List<MovieClipBehaviour> bothSidesBlastAnimatorLsit = new List<MovieClipBehaviour>();


    /// <summary>
    /// 爆発する際のSize
    /// </summary>
    private const float BlastMax = 20.0f;

    /// <summary>
    /// 時間を表す。
    /// </summary>
    private float time;

    /// <summary>
    /// スペシャルピースの種類
    /// </summary>
    public override PazzleManager.SpecialPieceType SpecialPieceType
    {
        get { return PazzleManager.SpecialPieceType.Beam; }
    }




    /// <summary>
    /// ピースが消える際に必要な処理。
    /// </summary>
    public override void OnBreak()
    {
        // The first call moves the phase from Horizon to Vertical and the second from Vertical to
        // End. time is cleared so that Event_Explosion measures the new pass from zero.
        explosionPhase += 1;
        this.time = 0.0f;
        if(explosionPhase >= ExplosionPhase.End)
        {
            base.OnBreak();
            SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_GOEMI);
        }
        else
        {
            // 縦方向の爆発
            try
            {
                blastColliders[1].enabled = true;

                // The vertical pass reuses the same child visuals, turned 90 degrees about the Z
                // axis. Any exception in this block is swallowed, and OnExplosion still runs
                // afterward.
                Transform obj = gameObject.transform.FindChild("SuperCrossBeamPiece(Clone)");

                // 回転の Z オイラー角をセット
                obj.localRotation = Quaternion.AngleAxis(90, Vector3.forward);

                SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_GOEMI);

                
            }
            catch
            {
                
            }
            OnExplosion();
        }
        
    }

    /// <summary>
    /// ピースが発動中かどうかを返す。
    /// </summary>
    /// <returns></returns>
    public override bool IsDuringInvocation()
    {
        return true;
    }

    /// <summary>
    /// 爆発中のイベント
    /// </summary>
    private void Event_Explosion()
    {
        if (explosionDuration >= this.time)
        {
            // 経過時間に応じて横幅をBlastMaxまで広げる
            try
            {
                // The enum value is used as the array index: Horizon (0) selects the horizontal
                // collider and Vertical (1) the vertical one. The current width is passed as map's
                // start value, so each frame builds on the previous frame's result.
                var selectedBlastCollider = blastColliders[(int)explosionPhase];
                selectedBlastCollider.size = new Vector2(map(time, 0, explosionDuration, selectedBlastCollider.size.x, BlastMax), selectedBlastCollider.size.y);
            }
            catch
            {
                // If the indexed access throws, both colliders are looked up again by tag and the
                // same resize is tried once more.
                blastColliders[0] = GameObject.FindGameObjectWithTag("BlastHorizon").GetComponent<BoxCollider2D>();
                blastColliders[1] = GameObject.FindGameObjectWithTag("BlastVertical").GetComponent<BoxCollider2D>();
                var retriedBlastCollider = blastColliders[(int)explosionPhase];
                retriedBlastCollider.size = new Vector2(map(time, 0, explosionDuration, retriedBlastCollider.size.x, BlastMax), retriedBlastCollider.size.y);
            }
          
        }
        else
        {
            // IsBeamBlastEnd is set only at the end of the vertical pass, not after the horizontal
            // one.
            if(explosionPhase >= ExplosionPhase.Vertical)
            {
                IsBeamBlastEnd = true;
            }
            SetMainEvent(Event_None);
            StartCoroutine(manager.BombedPieceDelete(this));
            return;
        }
        time += Time.deltaTime;
    }
    /// <summary>
    /// 爆発が起こるときの演出
    /// </summary>
    private void OnExplosion()
    {
        // The three animators are looked up by scene path only while the list is empty, so the
        // second pass reuses them.
        if (bothSidesBlastAnimatorLsit.Count == 0)
        {
            bothSidesBlastAnimatorLsit.Add(GameObject.Find(this.name + "/SuperCrossBeamPiece(Clone)/1").GetComponent<MovieClipBehaviour>());
            bothSidesBlastAnimatorLsit.Add(GameObject.Find(this.name + "/SuperCrossBeamPiece(Clone)/2").GetComponent<MovieClipBehaviour>());
            bothSidesBlastAnimatorLsit.Add(GameObject.Find(this.name + "/SuperCrossBeamPiece(Clone)/3").GetComponent<MovieClipBehaviour>());
        }
        foreach (var bothSidesBlastAnimator in bothSidesBlastAnimatorLsit)
        {
            bothSidesBlastAnimator.movieClip.gotoAndPlay("Out");
        }
        SetMainEvent(Event_Explosion);
    }

    /// <summary>
    /// 一番最初に呼ばれる処理。
    /// </summary>
    protected override void Start()
    {
        blastColliders[0] = GameObject.FindGameObjectWithTag("BlastHorizon").GetComponent<BoxCollider2D>();
        blastColliders[1] = GameObject.FindGameObjectWithTag("BlastVertical").GetComponent<BoxCollider2D>();
        
        HideAttributePiece();
        SetMainEvent(Event_Explosion);
        OnExplosion();
       
    }

    /// <summary>
    /// 爆発の順番
    /// </summary>
    private enum ExplosionPhase
    {
        Horizon,
        Vertical,
        /// <summary>
        /// End must stay last because OnBreak compares the phase against it.
        /// </summary>
        End
    }
}
