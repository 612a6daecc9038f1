/*
 * Runs the battle side of the puzzle scene as a small state machine. The phase delegate holds one
 * Phase* method, and Update calls it each frame; phase methods and outside callbacks swap it to
 * move on. Initialize clears the shared registries, defers DisplayOshimatsu and enters
 * PhaseMainLoop. While in that phase, AddDamage sends pooled spline effects from each cleared
 * piece toward the player and records one DamageParameter per call. The capture button leads to
 * PhaseCaptureInit, which pauses the puzzle and waits for NoticeCaptureProcessEnd or
 * CallbackCaptureFinish; PhaseExit nulls the delegate, so Update stops dispatching.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.Scripts.Common.Objects;
using Framework.Base;


public sealed class BattleManager : MonoBehaviour {

    /// <summary>
    /// Receives pause, game-clear and event-change notices from this class and supplies the
    /// numberGrid and numberBase prefabs used by DispPlayerMath.
    /// </summary>
    [Tooltip("パズル管理クラス")]
    [Header("Manager")]
    [SerializeField]
    PazzleManager pazzleManager;

    /// <summary>
    /// Parent for the character animation and the damage-number grids, and the target every
    /// piece-destroy effect flies toward; YurushitoAttackWait expects its first child to carry
    /// UniYurushitoDynamic.
    /// </summary>
    [Tooltip("プレイヤー")]
    [Header("Battle Characters")]
    [SerializeField]
    GameObject battlePlayer;

    /// <summary>
    /// Whatever the inspector assigns here is replaced in Awake by a Resources load, and a missing
    /// resource leaves it null because of the "as" cast.
    /// </summary>
    [Tooltip("ピース削除時のエフェクトのPrefab")]
    [Header("Prefab")]
    [SerializeField]
    GameObject pieceDestroyEffectPrefab;

    [Tooltip("ピース削除時のエフェクトのPrefab")]
    [SerializeField]
    GameObject pieceDestroyEffectPrefab_Stay;

    [Header("UI")]
    [Tooltip("捕獲ボタン")]
    [SerializeField]
    GameObject captureButton;

    [Tooltip("体力ゲージ")]
    [SerializeField]
    UI2DSprite hitPointGauge;

    /// <summary>
    /// Parent under which GetSplineCurveMove and GetSplineCurveStay create new pooled effect
    /// objects.
    /// </summary>
    [Header("GameObject")]
    [SerializeField]
    GameObject PieceDestroyEffects;
    [SerializeField]
    GameObject numberGrid;
    [SerializeField]
    GameObject numberBase;

    /// <summary>
    /// Update destroys every entry and empties the list on the tutorial tap; a null list is
    /// skipped.
    /// </summary>
    List<GameObject> hintlist;

    /// <summary>
    /// Current per-frame handler. Checks such as phase == PhaseMainLoop compare delegates, which is
    /// true when the delegate targets that same method on this instance.
    /// </summary>
    Action _phase;
    private Action phase
    {
        get { return _phase; }
        set { _phase = value; }
    }

    int totalDamage = 0;
    int totaldamagepre = 0;
    bool weekflag = false;
    bool Tutorial10Flag = false;
    bool Tutorial10SkipFlag = false;
    bool Tutorial1Flag = false;
    /// <summary>
    /// Set in CalcpreTotalDamage once recorded charge counts reach 3 or more; nothing in this class
    /// clears it again.
    /// </summary>
    bool ChargeFlag = false;

    public bool IsEnemyHPHalf()
    {
        return false;
    }

    /// <summary>
    /// Created by DisplayOshimatsu, so HideOshimatsu throws a NullReferenceException if called
    /// before it.
    /// </summary>
    GameObject animationObj;

    public void HideOshimatsu()
    {
        animationObj.SetActive(false);
    }
    /// <summary>
    /// Builds a numeric resource ID by joining the decimal text of three PazzleResultManager values
    /// and a trailing "0". For example, 1, 2 and 3 give "1230", which parses to 1230. int.Parse
    /// throws if the joined digits exceed the int range.
    /// </summary>
    public void DisplayOshimatsu()
    {
        string test = Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource.ToString() +
                   Singleton<PazzleResultManager>.Instance._oshimatsuRareNoForeResource.ToString() +
                   Singleton<PazzleResultManager>.Instance._oshimatsuIndexInRareForeResource.ToString() +
                   "0";

        // animationObj is assigned from the return value while the load callback reads the field,
        // so the coroutine sees the object only if LOAD_COMPLETE fires after this assignment completes.
        animationObj = CharaAnimation.CreateWithExternalSwf(int.Parse(test), battlePlayer.transform, (e, target) =>
        {
            // Other loader events are ignored, so the setup coroutine starts only once loading
            // reports completion.
            if (e == MovieClipBehaviourBase.MCBBEvent.LOAD_COMPLETE)
            {
                StartCoroutine(StartOshimatsuChange(animationObj));
            }
        });

        GameObject obj = Resources.Load("Pazzle/YurushitoEffects") as GameObject;

        // After creation the object is moved to layer 9, re-parented under battlePlayer and given
        // a fixed local offset and unit scale.
        animationObj.layer = 9;
        animationObj.transform.parent = battlePlayer.transform;
        animationObj.transform.localPosition = new Vector3(16, 32, -11);
        animationObj.transform.localScale = new Vector3(1, 1, 1);
    }
    /// <summary>
    /// Waits half a second, attaches the animation object to a new UniYurushitoDynamic, registers
    /// it in YurushitoManDynamic, then applies the evolution number from PazzleResultManager to
    /// registry entry 0.
    /// </summary>
    IEnumerator StartOshimatsuChange(GameObject player)
    {
        UniYurushitoDynamic yuruDynamic = new UniYurushitoDynamic();
        yield return new WaitForSeconds(0.5f);
        yuruDynamic.SetAnimationObject(animationObj);

        YurushitoManDynamic.Add(yuruDynamic);
        // Even a zero-second wait suspends the coroutine, so the evolution is applied on a later
        // frame than the registration.
        yield return new WaitForSeconds(0.0f);
        // Entry 0 is the one added just above only because Initialize clears the registry before
        // scheduling DisplayOshimatsu and nothing else is added first.
        YurushitoManDynamic.Get(0).SetOshimatsu(Singleton<PazzleResultManager>.Instance._oshimatsuEvolutionNoForResource);
        yield return null;
    }
    /// <summary>
    /// Must run before battle input. It resets the registry and the damage set, defers
    /// DisplayOshimatsu through Invoke instead of calling it inline, and only then switches to the
    /// main loop, so AddDamage and ProcDamage start accepting work.
    /// </summary>
    public void Initialize(int playerShitoID, int enemyShitoID)
    {
        YurushitoManDynamic.Clear();
        deletePiacesSet.Clear();

        Invoke("DisplayOshimatsu", 0f);

        phase = PhaseMainLoop;
    }

    /// <summary>
    /// Ignored outside the main loop. DeleteCount is the piece count minus the charge count: 7
    /// pieces with 2 charges gives 5. Null entries get no effect but still count in Count().
    /// </summary>
    public void AddDamage(IEnumerable<PieceBase> deletePieces, int chainCount, int chargeCount)
    {
        if (phase == PhaseMainLoop)
        {
            CreatePieceDestroyEffect(deletePieces);
            deletePiacesSet.Add(new DamageParameter(deletePieces.Count() - chargeCount, chainCount, chargeCount));
        }
    }

    /// <summary>
    /// Acts only while a capture is pending. Cancel and Failure both go through PhaseMainReturn,
    /// which unpauses and resumes on the next frame. Success and ReversalSuccess go to
    /// PhaseCaptureSuccess, which unpauses and clears the game. Any other value leaves the phase
    /// unchanged.
    /// </summary>
    public void NoticeCaptureProcessEnd(CaptureProcessEndState state)
    {
        if (phase != PhaseCaptureProcessWait)
        {
            return;
        }

        switch (state)
        {
            case CaptureProcessEndState.Cancel:
                phase = PhaseMainReturn;
                break;
            case CaptureProcessEndState.Success:
            case CaptureProcessEndState.ReversalSuccess:
                phase = PhaseCaptureSuccess;
                break;
            case CaptureProcessEndState.Failure:
                phase = PhaseMainReturn;
                break;
        }
    }

    /// <summary>
    /// Discards every recorded damage entry and always reports false.
    /// </summary>
    public bool CheckEjection()
    {
        deletePiacesSet.Clear();

        return false;
    }

    /// <summary>
    /// Works only in the main loop with at least one recorded entry; it then empties the set, so
    /// each record is consumed at most once.
    /// </summary>
    public void ProcDamage()
    {
        if (phase != PhaseMainLoop)
        {
            return;
        }

        if (deletePiacesSet.Count == 0)
        {
            return;
        }

        deletePiacesSet.Clear();
    }

    public void AddDamage()
    {
    }

    /// <summary>
    /// Button index 0 switches the puzzle to its main event and returns true; any other index
    /// switches to the none event and returns false.
    /// </summary>
    public bool AlertDialogCloseCallback(AlertDialog.CurrentStatus sts, int buttonIndex)
    {
        if (buttonIndex == 0)
        {
            pazzleManager.ChangeMainEvent();
            return true;
        }

        pazzleManager.ChangeNoneEvent();
        return false;
    }

    IEnumerator DispDamage(int damage)
    {
        yield break;
    }
    void MoveEndPieceDamage(GameObject numgrid)
    {
        Destroy(numgrid);
        numgrid = null;
    }

    /// <summary>
    /// Hides the capture button before any phase runs, which requires captureButton to be assigned,
    /// then loads both destroy-effect prefabs from Resources.
    /// </summary>
    void Awake()
    {
        this.SetCaptureButtonActive(false);
        pieceDestroyEffectPrefab = Resources.Load("Pazzle/Prefabs/PieceDestroyEffect") as GameObject;
        pieceDestroyEffectPrefab_Stay = Resources.Load("Pazzle/Prefabs/PieceDestroyEffect_Stay") as GameObject;
    }

    /// <summary>
    /// The tutorial tap is handled at most once: it needs the end flag at 1, Tutorial10Flag true
    /// and no earlier skip, and then it sets the skip flag. After that the current phase runs; a
    /// null phase does nothing.
    /// </summary>
    void Update()
    {
        if (TutorialController.Tutorial10EndFlag == 1 && Tutorial10SkipFlag == false && Tutorial10Flag == true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (hintlist != null)
                {
                    foreach (var hint in hintlist)
                    {
                        GameObject.Destroy(hint);
                    }
                    hintlist.Clear();
                }

                SingletonMonoBehaviour<AlertDialog>.Instance.CloseDialog();
                Tutorial10SkipFlag = true;
            }
        }

        if (phase != null)
        {
            phase();
        }
    }

    int CalcDamage(DamageParameter param)
    {
        return 0;
    }

    /// <summary>
    /// The clear coroutine is started on this component, so its lifetime follows this
    /// MonoBehaviour. PhaseExit then hides the button and nulls the phase on the next Update.
    /// </summary>
    void ProcGameClear()
    {
        StartCoroutine(pazzleManager.NoticeGameClear());
        phase = PhaseExit;
    }

    void CheckCaptureButtonShow()
    {
    }

    void SetCaptureButtonActive(bool isActive)
    {
        captureButton.SetActive(isActive);
    }

    /// <summary>
    /// Starts one pooled spline effect per non-null piece, moving from the piece's world position
    /// toward battlePlayer.
    /// </summary>
    void CreatePieceDestroyEffect(IEnumerable<PieceBase> deletePieces)
    {
        foreach (var piece in deletePieces)
        {
            if (piece == null)
            {
                continue;
            }
            var effect = GetSplineCurveMove();
            effect.Initialize(piece.transform.position, battlePlayer.transform, SplineCurveMove.PositionType.Position);
        }
    }

    /// <summary>
    /// Reuses an idle pooled effect, meaning one whose IsInit is false, and otherwise instantiates
    /// a new one under PieceDestroyEffects and adds it to the pool. Because the pool is a HashSet,
    /// which idle entry comes back is not ordered, and the pool only grows.
    /// </summary>
    SplineCurveMove GetSplineCurveMove()
    {
        SplineCurveMove target = deleteEffectCache.FirstOrDefault(a => !a.IsInit);
        if (target == null)
        {
            var gameObj = NGUITools.AddChild(PieceDestroyEffects, pieceDestroyEffectPrefab);
            target = gameObj.GetComponent<SplineCurveMove>();
            deleteEffectCache.Add(target);
        }
        return target;
    }

    /// <summary>
    /// Draws from the same deleteEffectCache as GetSplineCurveMove, so an idle entry it returns may
    /// have been built from either prefab; only a new entry uses the Stay prefab.
    /// </summary>
    SplineCurveMove GetSplineCurveStay()
    {
        SplineCurveMove target = deleteEffectCache.FirstOrDefault(a => !a.IsInit);
        if (target == null)
        {
            var gameObj = NGUITools.AddChild(PieceDestroyEffects, pieceDestroyEffectPrefab_Stay);
            target = gameObj.GetComponent<SplineCurveMove>();
            deleteEffectCache.Add(target);
        }
        return target;
    }

    int CalcTotalDamage()
    {
        return 0;
    }

    /// <summary>
    /// Sums positive charge counts and sets the combo rate to 1 plus 0.05 per recorded entry beyond
    /// the first: 4 entries give 1.15. An empty set gives 0.95. The display coroutine starts only
    /// when predamage is nonzero.
    /// </summary>
    int CalcpreTotalDamage()
    {
        int predamage = 0;
        int charge = 0;
        float combopredamage = 0f;
        float comborate = 1f;
        float upgraderate = 1f;
        float specialrate = 1f;

        foreach (var piece in deletePiacesSet)
        {
            if (piece.ChargeCount > 0)
            {
                charge = charge + piece.ChargeCount;
            }
        }

        comborate = 1f + ((float)(deletePiacesSet.Count - 1) * 0.05f);

        if (charge >= 3)
        {
            ChargeFlag = true;
        }

        if (predamage != 0)
        {
            // Formatting with "f2" and parsing back rounds the rate to two decimals, so 1.15 times
            // 1 shows as 1.15.
            float predamagerate = float.Parse((comborate * upgraderate).ToString("f2"));
            StartCoroutine(DispPlayerMath(predamage, predamagerate, deletePiacesSet.Count));
        }

        combopredamage = predamage * comborate * upgraderate * specialrate;

        return (int)combopredamage;
    }

    /// <summary>
    /// Builds three number grids under battlePlayer: damage digits, attack rate with the sprite at
    /// AttackRateFontsName[11], and chain count with the combo label. It then animates the damage
    /// toward damage times rate and destroys everything a moment later. Each array has six slots,
    /// so no displayed value may exceed six characters.
    /// </summary>
    IEnumerator DispPlayerMath(int damage, float AttackRate, int chaincount)
    {
        string Damage = damage.ToString();
        float predamage = damage;

        GameObject[] damagenums = new GameObject[6];
        GameObject[] AttackRatenums = new GameObject[6];
        GameObject[] ChainCounts = new GameObject[6];

        GameObject numGrid_Damage = NGUITools.AddChild(battlePlayer.gameObject, pazzleManager.numberGrid);
        numGrid_Damage.transform.localPosition = new Vector3(14, 24, 0f);

        GameObject numGrid_AttackRate = NGUITools.AddChild(battlePlayer.gameObject, pazzleManager.numberGrid);
        numGrid_AttackRate.transform.localPosition = new Vector3(24, -22, 0f);

        GameObject batsufont = NGUITools.AddChild(battlePlayer.gameObject, pazzleManager.numberBase);
        batsufont.transform.localPosition = new Vector3(-28, -22, 0f);

        batsufont.GetComponent<UISprite>().spriteName = FontManager.AttackRateFontsName[11];
        batsufont.GetComponent<UISprite>().MakePixelPerfect();

        GameObject numGrid_Combo = NGUITools.AddChild(battlePlayer.gameObject, pazzleManager.numberGrid);
        numGrid_Combo.transform.localPosition = new Vector3(102, 112, 0f);

        GameObject combofont = NGUITools.AddChild(battlePlayer.gameObject, pazzleManager.numberBase);
        combofont.transform.localPosition = new Vector3(20, 114, 0f);

        combofont.GetComponent<UISprite>().spriteName = FontManager.comboFontName;
        combofont.GetComponent<UISprite>().MakePixelPerfect();

        // Digits are laid out from the right: index i takes the i-th character from the end. For
        // 345, '5' goes at x 24, '4' at 0 and '3' at -24.
        for (int i = 0; i < Damage.Length; i++)
        {
            damagenums[i] = NGUITools.AddChild(numGrid_Damage, pazzleManager.numberBase);
            damagenums[i].transform.localPosition = new Vector3(24 + -24 * i, 0f, 5);
            damagenums[i].name = "Attack";
            damagenums[i].layer = 9;
            damagenums[i].renderer.material.renderQueue = 40000;
            damagenums[i].GetComponent<UISprite>().spriteName =
                 SingletonMonoBehaviour<FontManager>.Instance.ReturnSpriteName(1, int.Parse(Damage.Substring(Damage.Length - i - 1, 1)));
            damagenums[i].GetComponent<UISprite>().MakePixelPerfect();
            damagenums[i].transform.localScale = new Vector3(0.7f, 0.7f, 1f);
        }
        for (int i = 0; i < AttackRate.ToString().Length; i++)
        {
            AttackRatenums[i] = NGUITools.AddChild(numGrid_AttackRate, pazzleManager.numberBase);
            AttackRatenums[i].name = "AttackRate";
            AttackRatenums[i].layer = 9;
            AttackRatenums[i].renderer.material.renderQueue = 40000;
            // A decimal point uses sprite index 10 and sits 10 units lower. For "1.15", the order
            // is '5', '1', '.', '1'.
            if (AttackRate.ToString().Substring(AttackRate.ToString().Length - i - 1, 1) == ".")
            {
                AttackRatenums[i].GetComponent<UISprite>().spriteName = FontManager.AttackRateFontsName[10];
                AttackRatenums[i].transform.localPosition = new Vector3(24 - 24 * i, -10f, 5);
            }
            else
            {

                AttackRatenums[i].GetComponent<UISprite>().spriteName =
                     FontManager.AttackRateFontsName[
                         int.Parse(AttackRate.ToString().Substring(AttackRate.ToString().Length - i - 1, 1))];
                AttackRatenums[i].transform.localPosition = new Vector3(24 - 24 * i, 0, 5);
            }

            AttackRatenums[i].GetComponent<UISprite>().MakePixelPerfect();
            AttackRatenums[i].transform.localScale = new Vector3(0.7f, 0.7f, 1f);
        }
        for (int i = 0; i < chaincount.ToString().Length; i++)
        {
            ChainCounts[i] = NGUITools.AddChild(numGrid_Combo, pazzleManager.numberBase);
            // The offset is subtracted, so digit 0 moves 24 right and every digit moves 5 back in
            // z.
            ChainCounts[i].transform.localPosition -= new Vector3(-24 + 24 * i, 0, 5);
            ChainCounts[i].name = "chaincount";
            ChainCounts[i].layer = 9;
            ChainCounts[i].renderer.material.renderQueue = 40000;
            ChainCounts[i].GetComponent<UISprite>().spriteName =
             FontManager.ComboFontsName[int.Parse(chaincount.ToString().Substring(chaincount.ToString().Length - i - 1, 1))];
            ChainCounts[i].GetComponent<UISprite>().MakePixelPerfect();
        }
        //横に並べる
        numGrid_Combo.GetComponent<UIGrid>().enabled = true;
        //位置を合わせる
        numGrid_Combo.GetComponent<UIGrid>().enabled = false;
        combofont.transform.parent = numGrid_Combo.transform;
        batsufont.transform.parent = numGrid_AttackRate.transform;

        //アニメーション
        yield return new WaitForSeconds(0.3f);

        TweenScale.Begin(numGrid_AttackRate.gameObject, 0.6f, Vector3.one * 1.6f);
        TweenScale.Begin(numGrid_Combo.gameObject, 0.3f, Vector3.one * 1.2f);

        for (int i = 0; i < numGrid_AttackRate.transform.childCount; i++)
        {
            TweenAlpha.Begin(numGrid_AttackRate.transform.GetChild(i).gameObject, 0.4f, 0f);
        }

        // For 0.3 seconds the shown damage rises linearly from damage to damage times rate, then
        // snaps to the final value and ends the loop. With 200 and 1.15, it shows 215 at 0.15
        // seconds and ends at 230.
        float timer = 0f;
        while (timer < 0.5f)
        {
            timer += Time.deltaTime;
            if (timer < 0.3f)
            {
                predamage = (damage + (((damage * AttackRate) - damage) * (timer / 0.3f)));
            }
            else
            {
                timer = 0.5f;
                predamage = damage * AttackRate;
            }
            predamage = Mathf.FloorToInt(predamage);

            for (int i = 0; i < predamage.ToString().Length; i++)
            {
                // A value that gains a digit during the count-up creates a new digit object,
                // placed at -100 until the grid's UIGrid is re-enabled to line the digits up.
                if (damagenums[i] == null)
                {
                    damagenums[i] = NGUITools.AddChild(numGrid_Damage, pazzleManager.numberBase);
                    damagenums[i].transform.localPosition = new Vector3(-100f, 0, 0);
                }

                damagenums[i].GetComponent<UISprite>().spriteName =
                    SingletonMonoBehaviour<FontManager>.Instance.ReturnSpriteName(1, int.Parse(predamage.ToString().Substring(predamage.ToString().Length - i - 1, 1)));
                damagenums[i].GetComponent<UISprite>().MakePixelPerfect();
                damagenums[i].transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                numGrid_Damage.GetComponent<UIGrid>().enabled = true;
            }

            yield return null;
        }


        yield return new WaitForSeconds(0.5f);

        // Destroying the three grids removes the digit and label objects too, since they were
        // re-parented under them.
        Destroy(numGrid_Damage);
        Destroy(numGrid_Combo);
        Destroy(numGrid_AttackRate);

        yield return null;
    }

    /// <summary>
    /// Polls every frame until the named effects object reports the motion for this type has ended.
    /// GameObject.Find returns null if "YurushitoEffects" is absent, which then throws. In the
    /// Pazzle_Boss scene, registry entry 1 also plays its damage motion.
    /// </summary>
    IEnumerator YurushitoDamageWait(int yurushitotype)
    {
        while (true)
        {
            if (GameObject.Find("YurushitoEffects").GetComponent<uniYurushitoEffects>().UpdateMotionCheck(yurushitotype.ToString()) == true)
            {
                if (Application.loadedLevelName == "Pazzle_Boss")
                {
                    YurushitoManDynamic.Get(1).P_Damage();
                }
                AddDamage();
                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Polls the first child of battlePlayer each frame until its attack finishes, then switches it
    /// back to idling.
    /// </summary>
    IEnumerator YurushitoAttackWait()
    {
        while (true)
        {
            if (battlePlayer.transform.GetChild(0).GetComponent<UniYurushitoDynamic>().P_Attack_end())
            {
                battlePlayer.transform.GetChild(0).GetComponent<UniYurushitoDynamic>().P_Idling();

                break;
            }
            yield return null;
        }
    }

    //無駄につぶす
    public void DeletePieceGritter()
    {
        // Clears both prefab references and detaches every child UISprite from its panel.
        this.pieceDestroyEffectPrefab = null;
        pieceDestroyEffectPrefab_Stay = null;

        var sprites = GetComponentsInChildren<UISprite>();
        for (int i = 0; i < sprites.Length; i++)
            sprites[i].RemoveFromPanel();
        sprites = null;

        var anims = GetComponentsInChildren<Animator>();
        for (int i = 0; i < anims.Length; i++)
            anims[i] = null;

    }

    /// <summary>
    /// Runs for a single frame: it unpauses the puzzle and returns to the main loop.
    /// </summary>
    void PhaseMainReturn()
    {
        pazzleManager.NoticeGamePause(false, false);
        CheckCaptureButtonShow();

        phase = PhaseMainLoop;
    }

    void PhaseMainLoop()
    {
    }

    void PhaseEjection()
    {
        ProcGameClear();
    }

    /// <summary>
    /// Runs for a single frame: it hides the capture button, pauses the puzzle and waits for a
    /// capture result.
    /// </summary>
    void PhaseCaptureInit()
    {
        this.SetCaptureButtonActive(false);
        pazzleManager.NoticeGamePause(true, false);
        phase = PhaseCaptureProcessWait;
    }


    void PhaseCaptureSuccess()
    {
        pazzleManager.NoticeGamePause(false, false);
        ProcGameClear();
    }

    void PhaseCaptureProcessWait()
    {
        //何にもせずにひたすらに待つ
    }

    /// <summary>
    /// Final phase: with phase null, Update calls nothing further.
    /// </summary>
    void PhaseExit()
    {
        SetCaptureButtonActive(false);
        phase = null;
    }

    /// <summary>
    /// During the tutorial (end flag 0) in the main loop, capture starts and the dialog closes,
    /// returning before the IsGameEnabled check. Otherwise capture needs the game enabled and the
    /// main loop.
    /// </summary>
    public void CallbackCaptureButton()
    {
        //Tutorial中1度だけ使用
        if (TutorialController.Tutorial10EndFlag == 0 && phase == PhaseMainLoop)
        {
            phase = PhaseCaptureInit;
            if (TutorialController.Tutorial10EndFlag == 0)
            {
                SingletonMonoBehaviour<AlertDialog>.Instance.CloseDialog();
                return;
            }
        }
        //通常ゲームでの捕獲ボタン

        if (pazzleManager.IsGameEnabled == false)
            return;

        if (phase == PhaseMainLoop)
        {
            phase = PhaseCaptureInit;
            if (TutorialController.Tutorial10EndFlag == 0)
            {
                SingletonMonoBehaviour<AlertDialog>.Instance.CloseDialog();
            }
        }
    }

    /// <summary>
    /// Moves from waiting straight to exit; unlike the success path, it does not call
    /// NoticeGamePause.
    /// </summary>
    public void CallbackCaptureFinish()
    {
        if (phase == PhaseCaptureProcessWait)
        {
            phase = PhaseExit;
        }
    }
    /// <summary>
    /// Uses reference equality, so every AddDamage call adds a distinct entry even with equal
    /// values, and the set's count equals the calls since the last clear.
    /// </summary>
    class DamageParameter
    {
        public DamageParameter(int deleteCount, int chainCount, int chargeCount)
        {
            this.DeleteCount = deleteCount;
            this.ChainCount = chainCount;
            this.ChargeCount = chargeCount;
        }
        public int DeleteCount { get; set; }
        public int ChainCount { get; set; }
        public int ChargeCount { get; set; }
    }

    /// <summary>
    /// Numbering starts at 1, so the default value 0 matches no case and NoticeCaptureProcessEnd
    /// ignores it.
    /// </summary>
    public enum CaptureProcessEndState
    {
        Success = 1,
        Failure,
        ReversalSuccess,
        Cancel,
    }
    /// <summary>
    /// Per-turn damage records, emptied by Initialize, CheckEjection and ProcDamage.
    /// </summary>
    HashSet<DamageParameter> deletePiacesSet = new HashSet<DamageParameter>();
    /// <summary>
    /// Effect pool shared by both effect getters; entries are reused when IsInit is false and are
    /// never removed.
    /// </summary>
    HashSet<SplineCurveMove> deleteEffectCache = new HashSet<SplineCurveMove>();
}
