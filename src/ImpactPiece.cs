/*
 * Animates an impact piece by cycling six sprites and, after it breaks, shrinking the shown sprite
 * to nothing. Start picks the six child SpriteRenderers for the current difficulty and shows the
 * first, and Update steps through them every 0.05 seconds while idling. OnBreak notifies the
 * manager once through OnImpactPiece. OnBreakAnimation with Second_Impact, Out_SecondImpact or
 * SetProvisionalBreak switch nowAnim to Out; Update then lets 15 frames pass, waits one second and
 * scales the current sprite down. _currentIndex is shared by the idle cycle, SetCurrentPiece and
 * the shrink.
 */
using UnityEngine;

public class ImpactPiece : PieceBase
{
    private bool _isExplored = false;

    public bool IsExplored()
    {
        return _isExplored;
    }
    /// <summary>
    /// Called with no argument, marks the piece as explored.
    /// </summary>
    public void SetIsExplored(bool sts = true)
    {
        _isExplored = sts;
    }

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
        get { return PazzleManager.SpecialPieceType.Impact; }
    }

    public override StageData.PieceAttribute Attribute
    {
        get { return StageData.PieceAttribute.Impact; }
    }

    public override void ShowWait()
    {
        // Dims all six sprites to half opacity. It must run after Start, which fills _allSprite.
        _allSprite[0].color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
        _allSprite[1].color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
        _allSprite[2].color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
        _allSprite[3].color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
        _allSprite[4].color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
        _allSprite[5].color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
    }

    public int outCount;

    public Transform SecondImpactPieceSearchNode;

    //
    // 変数
    //
    bool isExplosion = false;//爆破済みかどうか

    int pieceIndex;

    SpriteRenderer[] _allSprite = new SpriteRenderer[6];

    animType nowAnim = animType.None;

    //
    // イベント
    //
    public void OnBreak(StageData.PieceAttribute blastAttribute)
    {
        // Only the first break notifies the manager, passing null as the second argument. Later
        // calls do nothing because isExplosion stays true.
        if (!isExplosion)
        {
            isExplosion = true;
            //  セカンドインパクトを探す

            // 発見
            //  イベント呼び出し
            //      -> ここでセカンドインパクトピースの生成要求
            manager.OnImpactPiece(this, null, blastAttribute);
        }
    }

    public void OnBreakAnimation(PieceAnimation anim, System.Action finishedCallback)
    {
        // Only Out_Impact and Second_Impact are accepted. Only Second_Impact moves nowAnim to Out
        // and so stops the idle sprite cycle.
        Debug.Assert(PieceAnimation.Out_Impact == anim ||
          PieceAnimation.Second_Impact == anim,
          "Illegal parameter");

        if (PieceAnimation.Second_Impact == anim)
        {
            nowAnim = animType.Out;
        }

        isExplosion = true;

        SetSpecialPieceAnimation(anim, true, finishedCallback);
    }

    public void Create_SecondImpact()
    {
        Animator animator = GetComponent<Animator>();
        animator.enabled = true;
    }

    public void Out_SecondImpact()
    {
        // 拡大縮小のアニメーションに切り替え
        SetSpecialPieceAnimation(PieceAnimation.Out_Impact);

        nowAnim = animType.Out;
    }

    public override void SetProvisionalBreak()
    {
        // Runs the base provisional break first, then switches to the Out animation and the shrink
        // sequence in Update.
        base.SetProvisionalBreak();

        // 拡大縮小のアニメーションに切り替え
        SetSpecialPieceAnimation(PieceAnimation.Out_Impact);

        nowAnim = animType.Out;
    }

    public override bool IsDuringInvocation()
    {
        return isExplosion;
    }

    public override void SetAttributeAnimation(PieceAnimation anim, bool isOneShot = false, int difficulty = 1)
    {
        // Requests are dropped while in Out or when not one-shot. Only a one-shot request starts
        // the SpecialPieceAnimationWait coroutine.
        if (nowAnim == animType.Out)
        {
            return;
        }

        if (!isOneShot)
        {
            return;
        }


        StartCoroutine(SpecialPieceAnimationWait());
    }

    #region MonoBehaviour Methods
    protected override void Start()
    {
        base.Start();

        _hintObject = transform.FindChild("HintObject").gameObject;
        _hintObject.SetActive(false);

        SetSpecialPieceAnimation(PieceAnimation.Create_Impact);

        pieceIndex = GetIndex();

        nowAnim = animType.Idling;

        GameObject childObject;
        // Each difficulty owns six children: 0 uses character0 to character5, 1 uses character6 to
        // character11, and any other value uses character12 to character17.
        int diff = (int)Singleton<TestGlobalData>.Instance.gameDifficulty;
        if (diff == 0)
        {
            childObject = transform.FindChild("character0").gameObject;
            _allSprite[0] = childObject.GetComponent<SpriteRenderer>();
            childObject = transform.FindChild("character1").gameObject;
            _allSprite[1] = childObject.GetComponent<SpriteRenderer>();
            childObject = transform.FindChild("character2").gameObject;
            _allSprite[2] = childObject.GetComponent<SpriteRenderer>();
            childObject = transform.FindChild("character3").gameObject;
            _allSprite[3] = childObject.GetComponent<SpriteRenderer>();
            childObject = transform.FindChild("character4").gameObject;
            _allSprite[4] = childObject.GetComponent<SpriteRenderer>();
            childObject = transform.FindChild("character5").gameObject;
            _allSprite[5] = childObject.GetComponent<SpriteRenderer>();
        }
        else if (diff == 1)
        {
            childObject = transform.FindChild("character6").gameObject;
            _allSprite[0] = childObject.GetComponent<SpriteRenderer>();
            childObject = transform.FindChild("character7").gameObject;
            _allSprite[1] = childObject.GetComponent<SpriteRenderer>();
            childObject = transform.FindChild("character8").gameObject;
            _allSprite[2] = childObject.GetComponent<SpriteRenderer>();
            childObject = transform.FindChild("character9").gameObject;
            _allSprite[3] = childObject.GetComponent<SpriteRenderer>();
            childObject = transform.FindChild("character10").gameObject;
            _allSprite[4] = childObject.GetComponent<SpriteRenderer>();
            childObject = transform.FindChild("character11").gameObject;
            _allSprite[5] = childObject.GetComponent<SpriteRenderer>();
        }
        else
        {
            childObject = transform.FindChild("character12").gameObject;
            _allSprite[0] = childObject.GetComponent<SpriteRenderer>();
            childObject = transform.FindChild("character13").gameObject;
            _allSprite[1] = childObject.GetComponent<SpriteRenderer>();
            childObject = transform.FindChild("character14").gameObject;
            _allSprite[2] = childObject.GetComponent<SpriteRenderer>();
            childObject = transform.FindChild("character15").gameObject;
            _allSprite[3] = childObject.GetComponent<SpriteRenderer>();
            childObject = transform.FindChild("character16").gameObject;
            _allSprite[4] = childObject.GetComponent<SpriteRenderer>();
            childObject = transform.FindChild("character17").gameObject;
            _allSprite[5] = childObject.GetComponent<SpriteRenderer>();
        }
        // Starts the cycle at slot 0 and makes that sprite visible, then restarts both timers from
        // zero.
        _currentIndex = 0;
        _allSprite[_currentIndex].enabled = true;
        _currentDispTime = 0.0f;
        _currentDispTimeForBreak = 0.0f;
    }
    /// <summary>
    /// Overwritten with the sprite's x scale before the shrink branch first reads it.
    /// </summary>
    private float _currentScale = -100.0f;
    /// <summary>
    /// Seconds each sprite stays visible in the idle cycle, so six sprites make a full loop of 0.3
    /// seconds.
    /// </summary>
    private float _changeInterVal = 0.05f;
    public int GetCurrentIndex()
    {
        return _currentIndex;
    }

    private int _currentIndex = 0;
    private float _currentDispTime = 0.0f;
    private float _currentDispTimeForBreak = 0.0f;
    private int debugDisp = 0;
    protected override void Update()
    {
        try
        {
            base.Update();
            // Counter that wraps after 21 and is printed only in the error log below.
            if (debugDisp++ > 20)
            {
                debugDisp = 0;
            }
            switch (nowAnim)
            {
            case animType.Idling:
            {
                _currentDispTime += Time.deltaTime;
                // Advances to the next sprite once 0.05 seconds have built up, wrapping from slot
                // 5 back to 0, and restarts the timer.
                if (_currentDispTime >= _changeInterVal)
                {
                    _allSprite[_currentIndex].enabled = false;

                    _currentIndex++;
                    if (_currentIndex >= _allSprite.Length)
                    {
                        _currentIndex = 0;
                    }
                    _allSprite[_currentIndex].enabled = true;

                    _currentDispTime = 0.0f;
                }
                break;
            }

            case animType.Out:
            {
                // With outCount at 0 on entry, the first 15 Out frames only count up, so the
                // one-second wait starts on the 16th frame.
                if (outCount <= 14)
                {
                    outCount++;
                    return;
                }

                _currentDispTimeForBreak += Time.deltaTime;
                // After one second the timer is set far below zero, which marks the shrink as
                // started and keeps this branch from firing again. The current sprite's x scale is
                // captured as the starting size.
                if (_currentDispTimeForBreak >= 1.0f)
                {
                    _currentDispTimeForBreak = -1000000f;
                    _currentScale = _allSprite[_currentIndex].gameObject.transform.localScale.x;
                    _currentDispTime = Time.deltaTime;
                }
                if (_currentDispTimeForBreak < 0.0f)
                {
                    // Shrinks by 0.1 each frame, clamped at zero, using one value for x and y and
                    // keeping z. A sprite at scale 1.0 is gone after about ten frames.
                    _currentScale -= 0.1f;
                    if (_currentScale < 0.0f)
                    {
                        _currentScale = 0.0f;
                    }
                    _allSprite[_currentIndex].gameObject.transform.localScale = new Vector3(_currentScale, _currentScale, _allSprite[_currentIndex].gameObject.transform.localScale.z);
                }
                break;
            }
            }
        }
        catch (UnityException e)
        {
            Debug.LogError("Exceptino is Catched!!!!: " + pieceIndex + " : " + nowAnim + " : " + debugDisp + " : " + e.ToString());
        }
    }
    public void SetCurrentPiece(int index)
    {
        // Updates _currentIndex, so the idle cycle continues from the chosen slot.
        _allSprite[_currentIndex].enabled = false;
        // index must lie in 0 to 5, the length of _allSprite.
        _allSprite[index].enabled = true;
        _currentIndex = index;
    }

    #endregion MonoBehaviour Methods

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

    public override void ShowHint() { ShowHintInTutorial(); }

    public override void HideHint() { HideHintForTutorial(); }
}
