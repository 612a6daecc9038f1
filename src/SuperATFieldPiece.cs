using UnityEngine;
using LitJson;

/// <summary>
/// スペシャルピース、覚醒ATフィールド
/// </summary>
public class SuperATFieldPiece : PieceBase
{

    /// <summary>
    /// 爆発している時のVector2
    /// </summary>
    private const int BlasAddingtSize = 3;

    /// <summary>
    /// 爆発フェーズ
    /// </summary>
    public enum ExplosionPhase
    {
        First = 1,          // 爆発中
        Wait = 2,           // 一発目が終了してから次の爆発までの待ち時間
        Second = 3          // 二発目
    }

    /// <summary>
    /// 爆発フェーズ
    /// </summary>
    ExplosionPhase _explosionPhase;

    /// <summary>
    /// <see cref="BoxCollider2D"/>型の変数
    /// </summary>
    [SerializeField]
    private BoxCollider2D blastCollider;

    /// <summary>
    /// 爆発フェーズ
    /// </summary>
    public ExplosionPhase explosionPhase
    {
        set
        {
            this._explosionPhase = value;
            switch (value)
            {
                case ExplosionPhase.Wait:
                    break;
            }
        }
        get
        {
            return _explosionPhase;
        }
    }

    /// <summary>
    /// 1発目の爆発経過時間
    /// </summary>
    [SerializeField]
    private float explosionDuration = 0.7f;

    /// <summary>
    /// 2発目の爆発までの経過時間
    /// </summary>
    [SerializeField]
    private float secondExplosionUntilTime = 1.0f;

    /// <summary>
    /// 時間を表す。
    /// </summary>
    private float time;

    /// <summary>
    /// スペシャルピースの種類
    /// </summary>
    public override PazzleManager.SpecialPieceType SpecialPieceType
    {
        get { return PazzleManager.SpecialPieceType.ATField; }
    }

    /// <summary>
    /// ピースが消える際に必要な処理。
    /// </summary>
    public override void OnBreak()
    {
        // Same phase steps as the other field piece: start blast, stop and wait, then the base
        // break. The phase advances after the switch.
        switch (explosionPhase)
        {
            // 1発目
            case ExplosionPhase.First:
                SetProvisionalBreak();
                StartExplosion();
                break;
            case ExplosionPhase.Wait:
                SetAttributeAnimation(PieceBase.PieceAnimation.ATFlashing, false, 1);
                StopExplosion();
                break;
            case ExplosionPhase.Second:
                base.OnBreak();
                break;
        }
        explosionPhase++;
    }

    /// <summary>
    /// ピースが発動中かどうかを返す。
    /// </summary>
    /// <returns></returns>
    public override bool IsDuringInvocation()
    {
        // Returns false only before the first break; every later phase counts as active.
        if (explosionPhase == ExplosionPhase.First)
        {
            return false;
        }
        return true;
    }



    /// <summary>
    /// 爆発中のイベント
    /// </summary>
    private void Event_InExplosion()
    {
        if (explosionDuration < this.time)
        {
            // This test only runs inside the branch where time already exceeds explosionDuration,
            // so it always holds there. The flag therefore only goes from false to true and is
            // never reset here.
            if (time >= explosionDuration - 0.1f &&
                !IsOpenBlastFinish)
            {
                IsOpenBlastFinish = !IsOpenBlastFinish;
            }
            SetMainEvent(Event_None);
            StartCoroutine(manager.BombedPieceDelete(this));
            // The piece returns to idling once deletion of the hit pieces is requested.
            SetSpecialPieceAnimation(PieceAnimation.Idling, true);
            return;
        }
        time += Time.deltaTime;
    }

    /// <summary>
    /// 2発目の爆発までの待ち時間
    /// </summary>
    private void Event_SecondExplosionWait()
    {
        if (secondExplosionUntilTime < time)
        {
            StartExplosion();
        }

        time += Time.deltaTime;
    }

    /// <summary>
    /// 爆発の開始
    /// </summary>
    void StartExplosion()
    {
        this.time = 0;
        // The blast is the piece's own box grown by BlasAddingtSize, as in SuperATField; StopExplosion
        // takes it back.
        blastCollider.size += new Vector2(BlasAddingtSize, BlasAddingtSize);
        blastCollider.enabled = true;

        SetSpecialPieceAnimation(PieceAnimation.Create_ATFATF, true);
        // SE_GOSUN plays at the start of each blast, so it plays twice over the piece's
        // life.
        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_GOSUN);
        SetMainEvent(Event_InExplosion);
    }

    /// <summary>
    /// 爆発の終了
    /// </summary>
    private void StopExplosion()
    {
        this.time = 0;
        // With the collider disabled, nothing is hit during the wait before the second blast.
        blastCollider.enabled = false;
        blastCollider.size -= new Vector2(BlasAddingtSize, BlasAddingtSize);
        SetMainEvent(Event_SecondExplosionWait);
    }

    /// <summary>
    /// 一番最初に呼ばれる処理。
    /// </summary>
    protected override void Start()
    {
        // The collider is taken from this object before the base Start runs, replacing any value
        // set in the inspector.
        blastCollider = GetComponent<BoxCollider2D>();
        base.Start();//null更新を行うStart内で自身内で処理する内容より優先して実行する
        explosionPhase = ExplosionPhase.First;

        SetSpecialPieceAnimation(PieceAnimation.Create_ATF, true);
        manager.PieceBreak(this);
    }
}
