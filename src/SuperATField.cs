/*
 * Runs a special piece through two timed blasts. Start sets the phase to First, plays the creation
 * animation and passes the piece to the manager's PieceBreak. Each later OnBreak call acts on the
 * current phase and then advances it. StartExplosion enlarges and enables the blast collider and
 * installs Event_InExplosion, which hands the piece to BombedPieceDelete once explosionDuration
 * has passed. StopExplosion undoes the collider change and installs Event_SecondExplosionWait,
 * which starts the second blast. StartExplosion and StopExplosion both reset the shared time
 * field.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// スペシャルピース、覚醒ATフィールド
/// </summary>
public class SuperATField : PieceBase
{

    /// <summary>
    /// 爆発している時のVector2
    /// </summary>
    private const int BlasAddingtSize = 180;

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
                    // Entering Wait appends "B" to the Label child's text. OnBreak advances the
                    // phase with explosionPhase++, which goes through this setter, so the append
                    // happens once for each move into Wait.
                    this.transform.FindChild("Label").GetComponent<UILabel>().text += "B";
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
    private float explosionDuration = 0.5f;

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
        // The phase moves from First to Wait to Second through the setter. An OnBreak call during
        // Second moves the phase past the last enum member, so any later call matches no case.
        explosionPhase++;
    }

    /// <summary>
    /// ピースが発動中かどうかを返す。
    /// </summary>
    /// <returns></returns>
    public override bool IsDuringInvocation()
    {
        // Only First reports false. Wait, Second and any later value report true.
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
        // time is checked before it is increased, so the blast ends on the first frame after time
        // exceeds explosionDuration. With 0.5 seconds at 60 fps, that is about the 31st frame.
        if (explosionDuration < this.time)
        {
            SetMainEvent(Event_None);
            StartCoroutine(manager.BombedPieceDelete(this));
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
        // This adds 180 to both sides of the collider. For example, 100×100 becomes 280×280.
        // StopExplosion subtracts the same amount, so the two calls must stay paired.
        blastCollider.size += new Vector2(BlasAddingtSize, BlasAddingtSize);
        blastCollider.enabled = true;

        SetSpecialPieceAnimation(PieceAnimation.Create_ATFATF, true);
        SetMainEvent(Event_InExplosion);
    }

    /// <summary>
    /// 爆発の終了
    /// </summary>
    private void StopExplosion()
    {
        this.time = 0;
        blastCollider.enabled = false;
        blastCollider.size -= new Vector2(BlasAddingtSize, BlasAddingtSize);
        SetMainEvent(Event_SecondExplosionWait);
    }

    /// <summary>
    /// 一番最初に呼ばれる処理。
    /// </summary>
    protected override void Start()
    {
        base.Start();//null更新を行うStart内で自身内で処理する内容より優先して実行する
        explosionPhase = ExplosionPhase.First;

        SetSpecialPieceAnimation(PieceAnimation.Create_ATF, true);
        manager.PieceBreak(this);
    }
}
