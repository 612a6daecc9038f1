/*
 * Runs the step-by-step tutorial on the puzzle board. MainEvent_Main_Tutorial reads the mouse
 * every frame and either opens the skip dialog, moves TutorialController.nowStage on for
 * tap-to-continue stages, or turns a flick into a swap that isMovableInTutorial must allow.
 * BeginTutorial starts each stage: it cancels stale timers and uses string-based Invoke calls to
 * schedule OpenTutorialDialog, ShowTapMe, ShowTutorialHint and ShowHintArrow. The flags
 * isTouchControl, isCheckedTapPos, inSkipDialog and dialogflag are shared by these methods and
 * gate input between steps. OnTwoColorPieceTutorial shows a banner and starts a coroutine that
 * waits for the board to settle, recolours normal pieces in two alternating colours, then clears
 * matches and refills the board.
 */
#define DEBUG_LOG_OVERWRAP

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Framework.Objects;

public partial class PazzleManager : MonoBehaviour
{
    #region チュートリアル用メソッド

    /// <summary>
    /// Fades the ShortCut overlay from fully opaque to transparent by restarting its TweenAlpha,
    /// then calls DeleteWhite one second later. That delay matches the time the fade is given
    /// before removal. Invoke finds the method by its string name, so renaming DeleteWhite breaks
    /// this call without a compile error.
    /// </summary>
    public void WhiteClear()
    {
        GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().from = 1.0f;
        GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().to = 0.0f;
        GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().ResetToBeginning();
        GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().enabled = true;
        Invoke("DeleteWhite", 1.0f);

    }
    /// <summary>
    /// Returns the position in pieces of the first piece whose name starts with "0_". IndexOf(...)
    /// == 0 tests for a prefix, so "0_3" matches but "10_3" does not. When no name matches, the
    /// loop finishes and pieces.Count is returned.
    /// </summary>
    int SearchPieceIndex(int index)
    {
        int i = 0;
        foreach (var piece in pieces)
        {
            if (piece.name.IndexOf("0_") == 0)
            {
                return i;
            }
            ++i;
        }
        return i;
    }
    /// <summary>
    /// Replaces the "0_" piece with a SecondImpact special piece. CreateSpecialPiece is called
    /// while the old piece still exists, so it can read its index and position. The old piece is
    /// then taken out of the list and destroyed. The new piece goes to list position 0, which is
    /// where the input handler later looks for the special piece (prevSelectedPieceIndex == 0).
    /// </summary>
    public void CreateSecondImapctForTutorial()
    {
        int index = SearchPieceIndex(0);
        var pieceToDestory = GetPieceBase(index);

        PieceBase tmp = CreateSpecialPiece(index, pieceToDestory, PazzleManager.SpecialPieceType.SecondImpact, true);
        pieces.Remove(pieceToDestory);

        Destroy(pieceToDestory.gameObject);
        pieceToDestory = null;

        pieces.Insert(0, tmp);
    }
    /// <summary>
    /// Does the same as CreateSecondImapctForTutorial but creates a DividePiece. The order is the
    /// same: create, remove, destroy, then insert at list position 0.
    /// </summary>
    public void CreateDivideForTutorial()
    {
        int index = SearchPieceIndex(0);
        var pieceToDestory = GetPieceBase(index);

        PieceBase tmp = CreateSpecialPiece(index, pieceToDestory, PazzleManager.SpecialPieceType.DividePiece, true);
        pieces.Remove(pieceToDestory);

        Destroy(pieceToDestory.gameObject);
        pieceToDestory = null;

        pieces.Insert(0, tmp);
    }
    /// <summary>
    /// Re-enables tapping after the skip dialog. It is called through Invoke half a second after
    /// the dialog returns, so the tap that closed the dialog is not read as a board tap.
    /// </summary>
    void TouchFreeIntutorial()
    {
        inSkipDialog = false;
        isTouchControl = false;
    }

    /// <summary>
    /// Handles tutorial input once per frame. While the button is held, the first frame of a press
    /// hit-tests the tap point. Later frames measure how far the pointer has moved to detect a
    /// flick. On release, the same flick check runs once more and then all tap flags are reset.
    /// </summary>
    void MainEvent_Main_Tutorial()
    {
        // While the button is held, isTouchControl blocks everything after a step has been
        // accepted or rejected. inSkipDialog blocks input while the skip dialog is open.
        if (Input.GetMouseButton(0))
        {
            Debug.LogError("MainEvent_Main_Tutorial 2222222222222222222222222222222");

            //操作終了通知後、連続したタップ操作を制限しておく
            if (isTouchControl)
            {
                Debug.LogError("isTouchControlisTouchControlisTouchControlisTouchControlisTouchControlisTouchControl ");
                return;
            }
            //スキップを押して、
            if (inSkipDialog)
            {
                Debug.LogError("inSkipDialoginSkipDialoginSkipDialoginSkipDialoginSkipDialoginSkipDialog ");
                return;
            }
            Debug.LogError("MainEvent_Main_Tutorial 333333333333333333333333333333333333");
            //1回のタップ操作につき１回だけ通る
            if (!isCheckedTapPos)
            {
                Debug.LogError("MainEvent_Main_Tutorial 44444444444444444444444444444444444444");
                // isCheckedTapPos makes this block run only on the first frame of a press. It also
                // stores the start position that the later flick distance is measured from.
                isCheckedTapPos = true;
                _startTapPos = Input.mousePosition;
                //タップした箇所のGameObjectを特定するためのデータを格納
                Collider2D collider = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));

                //対象が見つからなければ終了
                if (collider == null)
                {
                    Debug.LogError("MainEvent_Main_Tutorial collider is null null null !!!!!!!!!!!!!!!!!!!!!!!!");

                    // A press that hits no collider locks input until the button is released.
                    // Tap-to-continue stages also need the tap to land on some collider.
                    isTouchControl = true;
                    return;
                }

                Debug.LogError("MainEvent_:" + Input.mousePosition.x + " : " + Input.mousePosition.y + " : " + skipButton1.transform.position.x + " : " + skipButton1.transform.position.y);

                //前進ボタンが押されたら
                Debug.LogError("collider.gameObject.tag == collider.gameObject.tag == collider.gameObject.tag == " + collider.gameObject.tag);
                // The Pause-tagged object works as the skip button. inSkipDialog stays true until
                // TouchFreeIntutorial runs after the dialog returns, whichever button was chosen.
                if (collider.gameObject.tag == "Pause")
                {
                    //以下に暫定ポーズ処理を入れる。
                    inSkipDialog = true;

                    CommonDialog.Open(DialogType.SIZE_S_OC, "チュートリアルをスキップしますか？", (DialogResult result) =>
                    {
                        switch (result)
                        {
                            // Choosing OK ends the tutorial through TutorialController.FinTutorial
                            // and then calls LoadStart. Any other result only re-enables touch.
                            case DialogResult.OK:
                                {
                                    TutorialController.FinTutorial();
                                    LoadStart();
                                    break;
                                }
                            default:

                                break;
                        }
                        //タップ後、連続したタップイベントを起こさないように一定量の時間を開ける
                        Invoke("TouchFreeIntutorial", 0.5f);
                    });
                    Debug.Log("check:pause push");
                    return;
                }


                // 内部ステップのチェック
                if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE1)
                {
                    // STAGE1 goes to STAGE2 and calls BeginTutorial to show the first guided move.
                    TutorialController.nowStage = TutorialController.TutorialStage.STAGE2;
                    BeginTutorial();
                    tap_next.SetActive(false);

                    return;
                }
                else if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE9)
                {
                    // STAGE9 goes to STAGE10, which starts the divide-piece part of the tutorial.
                    TutorialController.nowStage = TutorialController.TutorialStage.STAGE10;

                    StartDivideTutorial();

                    tap_next.SetActive(false);

                    return;
                }
                else if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE12)
                {
                    // STAGE12 goes to STAGE13, which starts the SecondImpact part of the tutorial.
                    TutorialController.nowStage = TutorialController.TutorialStage.STAGE13;

                    StartSecondImpactTutorial();

                    tap_next.SetActive(false);

                    return;
                }
                else if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE14)
                {
                    // STAGE14 goes to STAGE15. The open guide dialog is closed first, so
                    // BeginTutorial's new dialog opens in its place.
                    TutorialController.nowStage = TutorialController.TutorialStage.STAGE15;

                    CloseTutoriDialog();
                    BeginTutorial();

                    tap_next.SetActive(false);
                    return;
                }
                else if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE15)
                {
                    // STAGE15 ends the tutorial. Setting the main event to Event_None stops this
                    // handler from running again before LoadStart switches scenes.
                    TutorialController.nowStage = TutorialController.TutorialStage.STAGE16;
                    TutorialController.FinTutorial();
                    SetMainEvent(Event_None);
                    LoadStart();

                    tap_next.SetActive(false);
                    return;
                }


                //「ピース」を押していない場合は操作不可
                if (collider.gameObject.tag != "Piece")
                {
                    isTouchControl = true;
                    return;
                }
                //何かが押されたら
                prevSelectedPieceIndex = pieces.FindIndex(piece => piece == null ? false : piece.name == collider.name);
                //以降はタップなら振替なしで済む
                PieceBase pieceScript = GetPieceBase(prevSelectedPieceIndex);

                //ここで弾くやり方だとチャージ中にタップが通らなくなる
                //そのためチャージ中は押せるようにする。
                if (!CheckPieceMovable(prevSelectedPieceIndex) || !GetField(prevSelectedPieceIndex).IsFlickPossible())
                {
                    if (!IsSecondImpactPiece(prevSelectedPieceIndex))
                    {
                        isTouchControl = true;
                        return;
                    }
                }
                // onTapFlag is only cleared on release, so the tap sound plays at most once per
                // press.
                if (!onTapFlag)
                {
                    SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_TOUCHPIECE);
                }
                // インパクトピースなら
                if (IsImpactPiece(prevSelectedPieceIndex))
                {
                    _isInStopRoulette = true;
                    isTouchControl = true;       // タッチ規制
                    CloseTutoriDialog();
                    StartCoroutine(StopRouletteInTutorial(prevSelectedPieceIndex));
                }
                else if (IsSecondImpactPiece(prevSelectedPieceIndex) && prevSelectedPieceIndex == 0)
                {
                    isTouchControl = true;       // タッチ規制
                    StartTutrialMoving();
                }
                else if (IsDividePiece(prevSelectedPieceIndex) && prevSelectedPieceIndex == 0)
                {
                    isTouchControl = true;       // タッチ規制
                    StartTutrialMoving();
                }



                // ある程度フリック操作はありになった

                // Update内でチェックさせてしまうとフレーム毎に処理が走るので
                // フリック動作を検知するためにタップしてから動かされるのを待つ処理になった
            }
            // タップ座標をチェック済みで移動先を確認する
            else
            {
                // Later frames of the same press: the axis with the larger movement decides the
                // flick direction. When both distances are equal, the vertical branch is taken.
                float distance_x = Mathf.Abs(_startTapPos.x - Input.mousePosition.x);
                float distance_y = Mathf.Abs(_startTapPos.y - Input.mousePosition.y);

                // 水平移動を検知
                if (distance_x > distance_y)
                {
                    // The movement must exceed _mouseTapThreshold before a target is chosen. Once
                    // it does, isTouchControl locks out any further flick in the same press.
                    if (distance_x > _mouseTapThreshold)
                    {
                        // ここまでくれば選択完了なので以後の操作を受け付けない

                        isTouchControl = true;

                        if (_startTapPos.x > Input.mousePosition.x)
                        {
                            // 左を選択した
                            currentSelectedPieceIndex = prevSelectedPieceIndex - 1;
                        }
                        else
                        {
                            // 右を選択した
                            currentSelectedPieceIndex = prevSelectedPieceIndex + 1;
                        }
                        //選択先にピースがなければ振替処理を実行しない
                        //影響度の高い分裂ピースの挙動を把握していないため、
                        //結果影響をOutワードでひとまず回避しました。
                        PieceBase movescript = GetPieceBase(currentSelectedPieceIndex);
                        Field movefield = GetField(currentSelectedPieceIndex);
                        // The move is dropped when the target field exists but does not allow
                        // flicks. A null field does not stop the move here.
                        if (movefield != null && !movefield.IsFlickPossible())
                        {
                            return;
                        }
                        if (movescript != null)
                        {
                            //チュートリアルで移動していいか判断
                            if (!isMovableInTutorial((int)TutorialController.nowStage, prevSelectedPieceIndex, currentSelectedPieceIndex))
                            {
                                return;
                            }
                            StartTutrialMoving();
                        }
                    }
                }
                // 垂直移動を検知
                else
                {
                    if (distance_y > _mouseTapThreshold)
                    {
                        isTouchControl = true;

                        // Indices increase upward: a downward flick subtracts fieldWidth and an
                        // upward flick adds it. For example, with fieldWidth 7, flicking index 10
                        // upward targets 17.
                        if (_startTapPos.y > Input.mousePosition.y)
                        {
                            // 下を選択した
                            currentSelectedPieceIndex = prevSelectedPieceIndex - fieldWidth;
                        }
                        else
                        {
                            // 上を選択した
                            currentSelectedPieceIndex = prevSelectedPieceIndex + fieldWidth;
                        }
                        //選択先にピースがなければ振替処理を実行しない
                        //影響度の高い分裂ピースの挙動を把握していないため、
                        //結果影響をOutワードでひとまず回避しました。
                        PieceBase movescript = GetPieceBase(currentSelectedPieceIndex);
                        Field movefield = GetField(currentSelectedPieceIndex);
                        if (movefield != null && !movefield.IsFlickPossible())
                        {
                            return;
                        }
                        if (movescript != null)
                        {
                            //チュートリアルで移動していいか判断
                            if (!isMovableInTutorial((int)TutorialController.nowStage, prevSelectedPieceIndex, currentSelectedPieceIndex))
                            {
                                return;
                            }
                            StartTutrialMoving();
                        }
                    }
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // The flick check runs again on release, in case the pointer passed the threshold
            // between the last held frame and the release. It is skipped when a step was already
            // accepted or rejected during the press, or while the skip dialog is open.
            if (!isTouchControl && !inSkipDialog)
            {
                float distance_x = Mathf.Abs(_startTapPos.x - Input.mousePosition.x);
                float distance_y = Mathf.Abs(_startTapPos.y - Input.mousePosition.y);

                // 水平移動を検知
                if (distance_x > distance_y)
                {
                    if (distance_x > _mouseTapThreshold)
                    {
                        // ここまでくれば選択完了なので以後の操作を受け付けない
                        isTouchControl = true;

                        // The same direction rules apply as while held: moving left or right
                        // subtracts or adds 1.
                        if (_startTapPos.x > Input.mousePosition.x)
                        {
                            // 左を選択した
                            currentSelectedPieceIndex = prevSelectedPieceIndex - 1;
                        }
                        else
                        {
                            // 右を選択した
                            currentSelectedPieceIndex = prevSelectedPieceIndex + 1;
                        }
                        //選択先にピースがなければ振替処理を実行しない
                        //影響度の高い分裂ピースの挙動を把握していないため、
                        //結果影響をOutワードでひとまず回避しました。
                        PieceBase movescript = GetPieceBase(currentSelectedPieceIndex);
                        Field movefield = GetField(currentSelectedPieceIndex);
                        if (movefield != null && !movefield.IsFlickPossible())
                        {
                            return;
                        }
                        if (movescript != null)
                        {
                            //チュートリアルで移動していいか判断
                            if (!isMovableInTutorial((int)TutorialController.nowStage, prevSelectedPieceIndex, currentSelectedPieceIndex))
                            {
                                return;
                            }
                            StartTutrialMoving();
                        }
                    }
                }
                // 垂直移動を検知
                else
                {
                    if (distance_y > _mouseTapThreshold)
                    {
                        // ここまでくれば選択完了なので以後の操作を受け付けない
                        isTouchControl = true;

                        if (_startTapPos.y > Input.mousePosition.y)
                        {
                            // 下を選択した
                            currentSelectedPieceIndex = prevSelectedPieceIndex - fieldWidth;
                        }
                        else
                        {
                            // 上を選択した
                            currentSelectedPieceIndex = prevSelectedPieceIndex + fieldWidth;
                        }

                        //選択先にピースがなければ振替処理を実行しない
                        //影響度の高い分裂ピースの挙動を把握していないため、
                        //結果影響をOutワードでひとまず回避しました。
                        PieceBase movescript = GetPieceBase(currentSelectedPieceIndex);
                        Field movefield = GetField(currentSelectedPieceIndex);
                        if (movefield != null && !movefield.IsFlickPossible())
                        {
                            return;
                        }
                        if (movescript != null)
                        {
                            //チュートリアルで移動していいか判断
                            if (!isMovableInTutorial((int)TutorialController.nowStage, prevSelectedPieceIndex, currentSelectedPieceIndex))
                            {
                                return;
                            }
                            StartTutrialMoving();
                        }
                    }
                }
            }
            // 指を離したのでリセット処理を実行する
            isCheckedTapPos = false;
            isTouchControl = false;
            onTapFlag = false;
        }
    }
    /// <summary>
    /// Turns the skip button's collider back into a trigger. It is scheduled from
    /// NotifyFirstEventForTutorial.
    /// </summary>
    void SetTriggerForTutorialOn()
    {
        skipButton1.GetComponent<BoxCollider2D>().isTrigger = true;
    }


    /// <summary>
    /// Entry point for the first tutorial step. The skip button's collider is made solid and then
    /// set back to a trigger through Invoke, which runs later rather than right away. The tap
    /// prompt appears after 1.5 seconds, and BeginTutorial starts the current stage.
    /// </summary>
    void NotifyFirstEventForTutorial()
    {
        Debug.LogError("NotifyFirstEventForTutorial-NotifyFirstEventForTutorial-NotifyFirstEventForTutorial-NotifyFirstEventForTutorial ");

        skipButton1.GetComponent<BoxCollider2D>().isTrigger = false;


        //スキップボタン表示
        Invoke("SetTriggerForTutorialOn", 0.0f);
        Invoke("ShowTapMe", 1.5f);

        // チュートリアル開始時の初期処理
        BeginTutorial();
    }

    /// <summary>
    /// Re-enables input. Unlike the release path in MainEvent_Main_Tutorial, it resets
    /// _isCheckedTapPos.
    /// </summary>
    void EnableTouch()
    {
        isTouchControl = false;
        _isCheckedTapPos = false;
    }

    /// <summary>
    /// Starts the current stage. Stale timers and arrows are removed first, so a hint or dialog
    /// left over from the last stage cannot appear on top of the new one. Then the guide dialog and
    /// the stage's hints are scheduled after initDelay seconds.
    /// </summary>
    void BeginTutorial()
    {

        float initDelay = 0.5f;
        //ステップ処理が始まった際に以前の案内メッセージが残っていたら削除する
        CancelInvoke("OpenTutorialDialog");
        // OpenTutorialDialog returns at once while dialogflag is true, so the flag is cleared here
        // to let the new stage's dialog open.
        dialogflag = false;
        CancelInvoke("ShowTutorialHint");

        //ステップ処理が始まった際に以前の矢印を消す
        HideHintArrow();

        Debug.LogError("BeginTutorialBeginTutorialBeginTutorialBeginTutorial: " + TutorialController.nowStage);
        // メッセージ表示とピースの強調表示を実行する
        if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE4)
        {
            // Some stages wait longer before their dialog appears: 1 second for STAGE4 and
            // STAGE15, and 2 seconds for STAGE14. All other stages use 0.5 seconds.
            initDelay = 1.0f;
        }
        else if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE15)
        {
            initDelay = 1.0f;
        }
        else if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE14)
        {
            initDelay = 2.0f;
        }
        Invoke("OpenTutorialDialog", initDelay);

        //// 最初のインパクトピースならずっと点滅させておく
        if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE6)
        {
            foreach (var piece in pieces)
            {
                if (piece.IsImpact())
                {
                    ((ImpactPiece)piece).ShowHintInTutorial();
                }
            }
        }
        else if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE12)
        {
            // STAGE12, STAGE14 and STAGE15 only show the tap prompt, matching the tap-to-continue
            // stages in MainEvent_Main_Tutorial. STAGE9 shows nothing here because
            // OpenTutorialDialog schedules its prompt.
            Invoke("ShowTapMe", initDelay);

        }
        else if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE9)
        {
        }
        else if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE14)
        {
            Invoke("ShowTapMe", initDelay);
        }
        else if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE15)
        {
            Invoke("ShowTapMe", initDelay);
        }
        else
        {
            // All other stages blink the pieces listed for the stage and draw the swipe arrow,
            // both at the same delay as the dialog.
            Invoke("ShowTutorialHint", initDelay);
            Invoke("ShowHintArrow", initDelay);
        }
    }
    /// <summary>
    /// Shows the tap-to-continue prompt, but only at STAGE1, STAGE9, STAGE12, STAGE14 and STAGE15.
    /// At any other stage nothing happens, so a late Invoke cannot show the prompt at the wrong
    /// step. Resetting the top child's TweenAlpha restarts its fade each time the prompt appears.
    /// </summary>
    void ShowTapMe()
    {
        if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE1)
        {
            GameObject top = tap_next.transform.FindChild("top").gameObject;
            top.GetComponent<TweenAlpha>().ResetToBeginning();

            tap_next.SetActive(true);
        }
        if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE9)
        {
            GameObject top = tap_next.transform.FindChild("top").gameObject;
            top.GetComponent<TweenAlpha>().ResetToBeginning();

            tap_next.SetActive(true);
        }
        if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE12)
        {
            GameObject top = tap_next.transform.FindChild("top").gameObject;
            top.GetComponent<TweenAlpha>().ResetToBeginning();

            tap_next.SetActive(true);
        }
        if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE14)
        {
            GameObject top = tap_next.transform.FindChild("top").gameObject;
            top.GetComponent<TweenAlpha>().ResetToBeginning();

            tap_next.SetActive(true);
        }
        if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE15)
        {
            GameObject top = tap_next.transform.FindChild("top").gameObject;
            top.GetComponent<TweenAlpha>().ResetToBeginning();

            tap_next.SetActive(true);
        }
    }

    /// <summary>
    /// Blinks every piece listed in HintListInTutorial for this stage. Row 0 belongs to STAGE1,
    /// hence the minus one. Stages beyond the table show nothing.
    /// </summary>
    void ShowTutorialHint()
    {
        try
        {

            int nowStage = (int)TutorialController.nowStage - 1;
            Debug.LogError("ShowTutorialHint ShowTutorialHintShowTutorialHintShowTutorialHint:" + nowStage);

            if (nowStage >= HintListInTutorial.Length)
            {
                return;
            }

            int[] nowTurn = HintListInTutorial[nowStage];
            Debug.LogError("ShowTutorialHint ShowTutorialHintShowTutorialHintShowTutorialHint:" + nowTurn[0]);


            // Each entry is a board index passed to GetPieceBase. The empty catch swallows any
            // error, such as a negative index or a missing piece, so the tutorial goes on without
            // the blink.
            foreach (int index in nowTurn)
            {
                GetPieceBase(index).ShowHint();
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Closes the shared AlertDialog and clears dialogflag so that the next OpenTutorialDialog call
    /// can open again.
    /// </summary>
    void CloseTutoriDialog()
    {
        SingletonMonoBehaviour<AlertDialog>.Instance.CloseDialog();
        dialogflag = false;
    }

    /// <summary>
    /// Opens the guide dialog for the current stage, at most once until dialogflag is cleared. It
    /// also unlocks touch, because the player is expected to act after reading the message.
    /// </summary>
    void OpenTutorialDialog()
    {
        if (!dialogflag)
        {
            Debug.LogError("OpenTutorialDialog 1111111111111111111111111111111");
            SingletonMonoBehaviour<AlertDialog>.Instance.CloseDialog();

            isTouchControl = false;
            _isCheckedTapPos = false;

            // 表示する文字列を取得する
            string originalText = GetTutorialAlertString();

            // ダイアログ位置調整
            float moveY = SingletonMonoBehaviour<AlertDialog>.Instance.pazzledialogPosY;
            // Stages 8, 10, 11 and 13 move the dialog to a fixed Y of 310 instead of AlertDialog's
            // default. STAGE10 and STAGE13 also start the tutorial blink on the special piece at
            // board index 0, and STAGE9 shows the tap prompt shortly afterwards.
            switch (TutorialController.nowStage)
            {
                case TutorialController.TutorialStage.STAGE8:
                    moveY = 310;
                    break;
                case TutorialController.TutorialStage.STAGE9:
                    Invoke("ShowTapMe", 0.1f);
                    break;
                case TutorialController.TutorialStage.STAGE10:
                    moveY = 310;
                    foreach (var piece in pieces)
                    {
                        if (piece.IsDivide() && piece.GetIndex() == 0)
                        {
                            Debug.LogError("Find Find TutorialCo ntroller.nowStage == TutorialController.TutorialStage.STAGE9");
                            ((DividePiece)piece).ShowHintInTutorial();
                        }
                    }
                    break;
                case TutorialController.TutorialStage.STAGE11:
                    moveY = 310;
                    break;
                case TutorialController.TutorialStage.STAGE13:
                    moveY = 310;
                    Debug.LogError("TutorialController.nowStage == TutorialController.TutorialStage.STAGE2");
                    foreach (var piece in pieces)
                    {
                        if (piece.IsSecondImpact() && piece.GetIndex() == 0)
                        {
                            Debug.LogError("Find Find TutorialController.nowStage == TutorialController.TutorialStage.STAGE12");
                            ((SecondImpactPiece)piece).ShowHintInTutorial();
                        }
                    }
                    break;
                default:
                    break;
            }

            // ダイアログを開く
            SingletonMonoBehaviour<AlertDialog>.Instance.OpenDialogTutorial(
                SingletonMonoBehaviour<AlertDialog>.Instance.AlertDialogCloseCallback,
                AlertDialog.ButtonType.OK,
                originalText,
                moveY,
                160, 195
                );

            // Marks the dialog as shown, so repeated invokes do nothing until BeginTutorial or
            // CloseTutoriDialog clears the flag.
            dialogflag = true;


        }
    }

    /// <summary>
    /// Destroys every arrow recorded in HintSprite and empties the list, so that new arrows do not
    /// pile up on old ones.
    /// </summary>
    void HideHintArrow()
    {
        if (HintSprite != null)
        {
            foreach (var sprite in HintSprite)
            {
                Destroy(sprite);
            }
            HintSprite.Clear();
        }
    }

    /// <summary>
    /// Draws one animated arrow from the board pair listed for this stage in
    /// HintPairListForTutorial. Row 0 belongs to STAGE1. Stages above 8 get no arrow, except
    /// STAGE11, and a negative _index1 also means no arrow.
    /// </summary>
    void ShowHintArrow()
    {
        int stage = (int)TutorialController.nowStage;

        PiecePair pair = HintPairListForTutorial[(stage - 1)];

        if (stage != 11)
        {

            if ((8 < stage))
            {
                return;
            }
        }


        int index1 = pair._index1;
        if (index1 < 0)
        {
            return;
        }


        int index2 = pair._index2;

        // The arrow is created under the first child of field index1 to pick up its position. It
        // is then moved under Flash Root/Camera; setting transform.parent keeps the world
        // position. It is pulled 5 units toward the camera on z. Its name carries index2.
        hint = NGUITools.AddChild(fields[index1].transform.GetChild(0).gameObject, SingletonMonoBehaviour<FontManager>.Instance.hintVector);

        hint.transform.parent = GameObject.Find("Flash Root/Camera").transform;
        hint.transform.localPosition -= new Vector3(0, 0, 5);

        hint.name = "Number" + index2.ToString();
        hint.layer = 14;
        hint.transform.GetChild(0).renderer.material.renderQueue = 4000;
        hint.GetComponentInChildren<UI2DSprite>().MakePixelPerfect();
        hint.transform.localScale = new Vector3(1, 1, 1);

        // Each stage sets the arrow's rotation and the TweenPosition path it loops along, which
        // points the swipe direction. For example, STAGE3 is rotated 90 degrees and moves from 0
        // to -69 on x, which shows a leftward swipe.
        switch (TutorialController.nowStage)
        {
            // 1つ目のインパクトピース
            case TutorialController.TutorialStage.STAGE2:
                hint.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 0);
                hint.GetComponentInChildren<TweenPosition>().from = new Vector3(0, 22, 0);
                hint.GetComponentInChildren<TweenPosition>().to = new Vector3(0, 69, 0);
                hint.SetActive(true);
                HintSprite.Add(hint);
                break;
            // 1つ目の火
            case TutorialController.TutorialStage.STAGE3:
                hint.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 90);
                hint.GetComponentInChildren<TweenPosition>().from = new Vector3(0, 0, 0);
                hint.GetComponentInChildren<TweenPosition>().to = new Vector3(-69, 0, 0);
                hint.SetActive(true);
                HintSprite.Add(hint);
                break;
            // 2つ目のインパクト
            case TutorialController.TutorialStage.STAGE4:
                hint.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 0);
                hint.GetComponentInChildren<TweenPosition>().from = new Vector3(0, 22, 0);
                hint.GetComponentInChildren<TweenPosition>().to = new Vector3(0, 69, 0);
                hint.SetActive(true);
                HintSprite.Add(hint);
                break;
            // 2つ目の風
            case TutorialController.TutorialStage.STAGE5:
                hint.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 180);
                hint.GetComponentInChildren<TweenPosition>().from = new Vector3(0, -22, 0);
                hint.GetComponentInChildren<TweenPosition>().to = new Vector3(0, -69, 0);
                hint.SetActive(true);
                HintSprite.Add(hint);
                break;
            // インパクトの使い方
            case TutorialController.TutorialStage.STAGE6:
                hint.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 180);
                hint.GetComponentInChildren<TweenPosition>().from = new Vector3(0, 30, 0);
                hint.GetComponentInChildren<TweenPosition>().to = new Vector3(0, 25, 0);
                // At STAGE6 the arrow is created inactive and only tracked, because the blinking
                // impact pieces serve as the hint there.
                hint.SetActive(false);
                HintSprite.Add(hint);
                break;
            // スライド位置入れ替えかのチュートリアル
            case TutorialController.TutorialStage.STAGE7:
                hint.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 270);
                hint.GetComponentInChildren<TweenPosition>().from = new Vector3(22, 0, 0);
                hint.GetComponentInChildren<TweenPosition>().to = new Vector3(69, 0, 0);
                hint.SetActive(true);
                HintSprite.Add(hint);
                break;
            // 上画面の破壊をするやつ
            case TutorialController.TutorialStage.STAGE8:
                hint.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 180);
                hint.GetComponentInChildren<TweenPosition>().from = new Vector3(0, -22, 0);
                hint.GetComponentInChildren<TweenPosition>().to = new Vector3(0, -69, 0);
                hint.SetActive(true);
                HintSprite.Add(hint);
                break;
            // 	最初の分裂ピースを説明
            case TutorialController.TutorialStage.STAGE11:
                hint.transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 0);
                hint.GetComponentInChildren<TweenPosition>().from = new Vector3(0, 22, 0);
                hint.GetComponentInChildren<TweenPosition>().to = new Vector3(0, 69, 0);
                hint.SetActive(true);
                HintSprite.Add(hint);
                break;
            // Any other stage clears the tracked arrows and returns. The arrow just created is not
            // added to HintSprite.
            default:
                HideHintArrow();
                return;
        }
    }



    /// <summary>
    /// Recolours the board for the divide-piece tutorial. The first colour, piecekind, is 1 or 2
    /// and the second, piecekind2, is 4 to 6, because the upper bound of Random.Range on ints is
    /// exclusive. When the board has settled, qualifying normal pieces are recoloured in
    /// alternating order, the divide piece breaks, and matches are cleared before the board
    /// refills.
    /// </summary>
    IEnumerator OnTwoColorDeploymentTutorial(int pieceIndex, bool isSpecialReplace = false)
    {
        //最初生成ピースの色を決める

        PieceBase currentPiece = GetPieceBase(pieceIndex);

        int piecekind = UnityEngine.Random.Range(1, 3);
        int piecekind2 = UnityEngine.Random.Range(4, 7);
        int piecenum = 0;

        List<PieceBase> deleteList = new List<PieceBase>();
        // The divide piece starts its Out animation first. The code needs it to carry a
        // DividePiece component.
        currentPiece.gameObject.GetComponent<DividePiece>().Out();

        //強制待機を掛ける処理
        while (true)
        {
            bool NotWaitFlag = false;
            foreach (PieceBase piece in pieces)
            {
                if (piece == null)
                {
                    continue;
                }
                if (pieces.Count <= 48 && chainCount != 0)
                {
                    if (!piece.CheckPieceStateFlag(PieceState.Wait) || piece.IsDuringInvocation())
                    {
                        NotWaitFlag = true;
                    }
                }
            }
            if (!NotWaitFlag)
            {
                break;
            }
            yield return null;
        }

        int PieceChangeRound = 0;
        for (int i = 0; i < pieces.Count; i++)
        {
            // Maps i to board order by rows of 7, starting from the top row and moving down. For
            // example, i = 0 gives row 6 and index 42, and i = 7 gives row 5 and index 35.
            PieceChangeRound = 7 - i / 7 - 1;
            int Piecenum = PieceChangeRound * 7 + i % 7;

            PieceBase piece = pieces[Piecenum];

            if (piece == null)
            {
                continue;
            }
            if (piece == currentPiece)
            {
                continue;
            }
            if (piece.IsDuringInvocation())
            {
                continue;
            }
            // Only normal pieces that are idle or have just fallen are recoloured. The divide
            // piece itself, special pieces and pieces mid-invocation keep their state.
            if (piece.SpecialPieceType != SpecialPieceType.Normal)
            {
                continue;
            }
            if (!piece.CheckPieceStateFlag(PieceState.Wait) && !piece.CheckPieceStateFlag(PieceState.Fallen))
            {
                continue;
            }

            piece.SetAttributeAnimation(PieceBase.PieceAnimation.Wait, false);
            deleteList.Add(piece);

        }
        // Without isSpecialReplace, the pieces are recoloured one at a time, 0.01 seconds apart.
        // With it, the whole list goes to ExeReplaceSpecialPieceList instead.
        if (!isSpecialReplace)
        {
            foreach (PieceBase piece in deleteList)
            {
                // piecenum counts every entry, including skipped ones, so colours alternate by
                // list position. The first entry gets piecekind2, the second piecekind, and so on.
                // State is checked again after each wait because the board can change during the
                // delay.
                piecenum += 1;
                yield return new WaitForSeconds(0.01f);
                if (piece == null)
                {
                    continue;
                }
                if (piece.IsDuringInvocation())
                {
                    continue;
                }

                if (!piece.CheckPieceStateFlag(PieceState.Wait) && !piece.CheckPieceStateFlag(PieceState.Fallen))
                {
                    continue;
                }

                if (piecenum % 2 == 0)
                {
                    // Initialize sets up the piece again with the new attribute, and
                    // ChangePieceAtrribute updates how it looks. The state is forced back to Wait
                    // so the piece takes part in match checks at once.
                    piece.GetComponent<PieceBase>().Initialize(piece.GetComponent<PieceBase>().GetIndex(), (StageData.PieceAttribute)piecekind,
                    this);
                    piece.GetComponent<PieceBase>().ChangePieceAtrribute(piecekind);
                    piece.GetComponent<PieceBase>().SetPieceStateFlag(PieceState.Wait);
                }
                else
                {
                    piece.GetComponent<PieceBase>().Initialize(piece.GetComponent<PieceBase>().GetIndex(), (StageData.PieceAttribute)piecekind2,
                this);
                    piece.GetComponent<PieceBase>().ChangePieceAtrribute(piecekind2);
                    piece.GetComponent<PieceBase>().SetPieceStateFlag(PieceState.Wait);
                }
            }
        }
        else
        {
            StartCoroutine(ExeReplaceSpecialPieceList(deleteList));
        }

        PieceBreak(currentPiece);

        // Shrinks the banner created by OnTwoColorPieceTutorial to zero over 0.2 seconds and calls
        // DivideTelopEnd when the tween finishes. The lookup depends on the instance keeping the
        // name DivideTelop(Clone).
        GameObject telop = GameObject.Find("DivideTelop(Clone)");
        TweenScale telopscale = TweenScale.Begin(telop, 0.2f, new Vector3(0f, 0f, 0f));
        //送られる側
        EventDelegate finished = new EventDelegate(this, "DivideTelopEnd");
        telopscale.onFinished.Add(finished);

        // The 0.4-second wait gives the break and the banner time to finish before matches formed
        // by the new colours are found, deleted and refilled. OnDivide is cleared only at the end,
        // so a second divide cannot start while this one runs.
        yield return new WaitForSeconds(0.4f);

        List<int[]> deleteIndexList = new List<int[]>();
        CheckDeletePossibleIndex(ref deleteIndexList);

        PieceDelete(deleteIndexList);

        PieceRegenerate(false);
        OnDivide = false;
        yield break;
    }
    #endregion




    /// <summary>
    /// Starts the two-colour effect for the tutorial divide piece at pieceIndex. OnDivide blocks a
    /// second start until the coroutine finishes. Switching the main event to Event_None stops
    /// input handling during the effect.
    /// </summary>
    public void OnTwoColorPieceTutorial(int pieceIndex)
    {
        if (OnDivide)
        {
            return;
        }
        OnDivide = true;
        SetMainEvent(Event_None);

        // 分裂テロップを表示する
        GameObject telopPrefab = Resources.Load("Pazzle/Prefabs/DivideTelop") as GameObject;
        // The banner is created under the puzzle frame of the battle UI. It scales up from zero to
        // full size, and the coroutine later scales it back down and removes it.
        GameObject telop = NGUITools.AddChild(battleManager.transform.Find("Camera/PartsPanel/CounterManager/NumberSprites/TimeGauge/Pazzle_waku").gameObject, telopPrefab);
        TweenScale telopscale = telop.GetComponent<TweenScale>();
        telopscale.ResetToBeginning();
        telopscale.from = Vector3.zero;
        telopscale.to = Vector3.one;
        telopscale.enabled = true;
        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_PUZZLE_DEVIDE);

        StartCoroutine(OnTwoColorDeploymentTutorial(pieceIndex, false));
    }
}
