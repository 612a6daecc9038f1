/*
 * Moves this object along a curve from a start point to a target Transform over time. Initialize
 * stores the start as P1, the target and the position type, then derives a control point P2 beside
 * the start–target line. It places the object at the start, activates it, and sets IsInit last so
 * that Update runs only once setup is finished. Each Update advances t by deltaTime times speed
 * and passes P1, P2 and the target's current position to MathfUtils.B_SplineCurve. Once t passes
 * its limit, the object hides itself and clears IsInit. Awake keeps the object hidden until
 * Initialize is called.
 */
using UnityEngine;
/// <summary>
/// オブジェクトのポジション値を曲線を描きながら移動する。
/// </summary>
public class SplineCurveMove : MonoBehaviour
{
    // 変数宣言
    // Serialize：変数をInspectorに表示できるようにする。
    // Tooltip：マウスカーソルを合わせたときに説明を出すようにする。
    [Tooltip("移動スピードを設定。\n 1.0 で移動にかかる時間は丁度 1 秒になります。")]
    [SerializeField]
    private float speed = 1.0f;
    [SerializeField]
    [Tooltip("カーブ量の最小値を設定。")]
    private float curveValueMin = 0.5f;
    /// <summary>
    /// Together with curveValueMin, this bounds the random factor that scales how far the control
    /// point sits from the midpoint.
    /// </summary>
    [SerializeField]
    [Tooltip("カーブ量の最大値を設定。")]
    private float curveValueMax = 1.5f;

    // ベジエ曲線計算用に宣言をしておく。パフォーマンス目的の為
    private Transform target = null;
    private PositionType positionType = PositionType.Position;
    /// <summary>
    /// This is set only in Initialize, and Update uses it only after IsInit is true.
    /// </summary>
    private Transform cachedTransform = null;
    /// <summary>
    /// Progress along the curve, reset to 0 in Initialize; for example, speed 2 moves it past 1
    /// after about half a second.
    /// </summary>
    private float t = 0;

    // Position または LocalPosition の使い分け用
    public enum PositionType
    {
        Position,
        LocalPosition
    }

    /// <summary>
    /// Update does nothing while this is false, so setting it false from outside pauses the
    /// movement.
    /// </summary>
    public bool IsInit { get; set; }
    private Vector2 P1 { get; set; }
    private Vector2 P2 { get; set; }
    /// <summary>
    /// This is read from target on every access, so if the target moves, the curve's end follows
    /// it; target must be set before use.
    /// </summary>
    private Vector2 P3
    {
        get
        {
            switch (positionType)
            {
                case PositionType.Position:
                    return (Vector2)target.position;
                case PositionType.LocalPosition:
                    return (Vector2)target.localPosition;
                default:
                    return Vector2.zero;
            }
        }
    }

    /// <summary>
    /// スプライン曲線運動を初期化する。
    /// </summary>
    /// <param name="start"> 開始位置 </param>
    /// <param name="target"> 目標位置 </param>
    /// <param name="positionType"> 位置の種類（ローカル/グローバル） </param>
    public void Initialize(Vector2 start, Transform target, PositionType positionType = PositionType.Position)
    {
        // 実行初めにキャッシュをする。
        cachedTransform = transform;
        // スタート位置をキャッシュ
        P1 = start;
        // 目標位置をキャッシュ
        this.target = target;
        // ポジションタイプをキャッシュ
        this.positionType = positionType;
        // スタート位置、目標地点を元に、制御点を求める
        P2 = CalcControllPoint(P1, P3);

        // Resetting t here lets a reused object start the curve again from the beginning.
        t = 0.0f;
        switch (this.positionType)
        {
            case PositionType.Position:
                cachedTransform.position = start;
                break;
            case PositionType.LocalPosition:
                cachedTransform.localPosition = start;
                break;
        }
        // 非表示から表示へ
        gameObject.SetActive(true);

        // !!!!!! 最後に、初期化終了のフラグを設定。
        // こうすることで、初期化中には Update が呼び出されないため、目標地点を 1 フレーム過ぎてしまう現象が無くなる。為
        IsInit = true;
    }

    /// <summary>
    /// はじめに一回だけ呼ばれる。
    /// </summary>
    void Awake()
    {
        // 非表示にします。
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 毎フレーム呼ばれる。
    /// </summary>
    void Update()
    {
        // 初期化が終わっていない場合は処理しない為、リターン
        if (!IsInit)
            return;
        // 現在の位置を更新
        UpdateTransformPosition(cachedTransform);
    }

    /// <summary>
    /// 目標地点に到達したら非表示にし、初期化を終了する。
    /// </summary>
    /// <param name="transform"> 移動したいオブジェクトのトランスフォーム位置情報 </param>
    void UpdateTransformPosition(Transform transform)
    {
        // For example, at 60 frames per second and speed 1, this adds about 0.0167 per frame.
        t += Time.deltaTime * speed;

        // An object with this exact name finishes once t exceeds 0.25 instead of 1.
        if (t > 1.0f
            || (name == "PieceDestroyEffect_Stay(Clone)" && t > 0.25f))
        {
            gameObject.SetActive(false); // 非表示
            IsInit = false;             // 初期化終了
        }
        else
        {
            // P3 is read again here, so every frame aims at the target's latest position.
            Vector2 nextPos = MathfUtils.B_SplineCurve(P1, P2, P3, t);
            // The object with that name is never moved, so it stays at the start until it hides.
            if (name != "PieceDestroyEffect_Stay(Clone)")
            {
                switch (positionType)
                {
                    case PositionType.Position:
                        transform.position = nextPos;
                        break;
                    case PositionType.LocalPosition:
                        transform.localPosition = nextPos;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 制御点を計算する。
    /// </summary>
    /// <param name="p1"> 開始位置 </param>
    /// <param name="p3"> 目標地点 </param>
    private Vector2 CalcControllPoint(Vector2 p1, Vector2 p3)
    {
        // スタート位置と目標地点の中間地点に制御点を求める
        Vector2 middle = (p1 + p3) / 2;

        // スタートと終点の角度
        float aim = MathfUtils.GetAim(p1, p3);
        // この角度は初期位置と目標地点の間の角度になり、そこから 90度足すことで垂直な角度を求め、
        float angle = aim + (90.0f * Mathf.PI / 180.0f) * (Random.Range(0, 2) == 0 ? 1 : -1);

        // だから、 ( cos⊖, sin⊖ ) の単位ベクトルを求める為、
        // ある角度の単位ベクトルを求める場合、（ cos⊖, sin⊖ ） を計算すればよいものが分かっていないといけない
        Vector2 vector = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));

        // 一つ目の制御点の長さは使いたいのは、
        // p1 と p3 の距離の半分（もしくは任意の値）の長さにしたいので・・・
        vector = vector * Vector2.Distance(p1, middle) * Random.Range(curveValueMin, curveValueMax);

        // 求めた単位ベクトルを足して、制御点を求める。
        return middle + vector;
    }
}
