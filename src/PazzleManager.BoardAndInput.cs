/*
 * Builds and runs the match-three board. StartEvent lays out fields, drop markers, warp markers
 * and pieces. It takes them from stage tables when SetPieceTable returns one, and otherwise rolls
 * random pieces again until none completes a match. After the opening cut-ins it hands control to
 * the event delegates. MainEvent_Main reads the mouse or touch each frame. A press on an impact,
 * second-impact or two-colour piece sets off that piece, and a drag past _mouseTapThreshold swaps
 * the piece with its neighbour along the drag's main axis. Blasts are gathered per exploding piece
 * in bombedPieceListDic by BombedPiece, then resolved by BombedPieceDelete, which breaks the
 * pieces, scores them, reports damage and refills the board.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

 

/// <summary>
/// パズル面管理パズル制御クラス
/// </summary>
public partial class PazzleManager : MonoBehaviour
{
    
    /// <summary>
    /// Coroutine that builds the board in a fixed order: skill icons first, then the opening cut-in
    /// outside tutorials, then the counters and every cell, and last the shuffle and start
    /// sequence.
    /// </summary>
    private IEnumerator StartEvent()
    {
        //スキルアイコンマネージャーの初期化
        SkillIconManager.Instance.Initialize();

        //パズル生成前のカットイン
        if (TutorialController.nowStage == TutorialController.TutorialStage.NONE)
        {
            // Waits until the cut-in coroutine has finished, so the board is only built after it.
            yield return StartCoroutine("ShowCutIn");
        }

        //stageの総量をコピー
        gameProgressManagementCounter = stageInfo.StageParameter;
        // Pushes the stage total, copied into gameProgressManagementCounter, to the counter
        // display before any piece exists.
        SetCounterManagerCount();        

        //特殊ピースのインデックス配列を取得
        int[] specialPieceIndexArray = GetSpecialPieceIndexArray();

        //フィールド・ピース生成
        for (int y = 0; y < fieldHeight; y++)
        {
            // y is the outer loop and x the inner one, so createIndex runs row by row from the
            // bottom-left cell. Each cell's y position grows with its row.
            for (int x = 0; x < fieldWidth; x++)
            {
                //フィールド生成時に確認するインデックスを生成
                int createIndex = y * fieldWidth + x;
                //フィールド生成時に拾ってくるインデックスの生成
                int parseIndex = (fieldHeight - 1 - y) * fieldWidth + x;

                //フィールド生成
                GameObject fieldObj = NGUITools.AddChild(fieldsParent, fieldBase);
                Transform fieldTrs = fieldObj.transform;
                //データを元に座標を決定
                fieldTrs.localPosition = new Vector2((createIndex % fieldWidth) * pieceSize, (createIndex / fieldWidth) * pieceSize + 2f);
                Field fieldScript = fieldObj.GetComponent<Field>();
                // The field gets its board index but takes its data from the row-flipped index.
                // With fieldWidth 7 and fieldHeight 9, cell y=0, x=2 has createIndex 2 but reads
                // stage entry (9-1-0)*7+2 = 58, so the bottom board row comes from the last data
                // row.
                fieldScript.Initialize(createIndex, stageInfo.FieldList[parseIndex], this, null);
                // Exactly one field is added per cell in creation order, so when the list starts
                // empty, fields[createIndex] is this field.
                fields.Add(fieldScript);

                if (!fieldScript.IsSlippedThroughFallenPiece())
                {
                    // Records cells that a falling piece may not pass through, by board index.
                    impossibleSlippedThroughIndexList.Add(createIndex);
                }

                //フィールド最上段は最初から落下用ピースにしておく
                if (createIndex >= fieldWidth * (fieldHeight - 1))
                {
                    // A null slot is reserved in finallyGeneratedPieceList for each cell past this
                    // threshold.
                    finallyGeneratedPieceList.Add(null);
                }

                //デッドゾーンを除外しつつドロップ位置のマーカ生成
                if (!fieldScript.IsDeadZone() && fieldBottomList != null)
                {
                    //最初に見つかったフィールドのインデックスをリストへ格納
                    if (!fieldBottomList[x].HasValue)
                    {
                        // y rises from 0, so the first usable cell seen in a column is its lowest
                        // one. The column's slot is filled only then, which gives each column
                        // exactly one drop marker.
                        fieldBottomList[x] = createIndex;
                        GameObject marker = NGUITools.AddChild(dropPieceMarkerParent, dropPieceMarker);
                        // The marker sits at the column's x and at y * pieceSize, without the
                        // field's extra 2f offset.
                        marker.transform.localPosition = new Vector2(fieldTrs.localPosition.x,(y * pieceSize));
                    }
                }

                //ピースの配置可否
                if (!fieldScript.IsCanExistPiece())
                {
                    // A null placeholder keeps pieces aligned with fields for cells that cannot
                    // hold a piece. The continue then skips warp markers and piece creation for
                    // that cell.
                    pieces.Add(null);
                    continue;
                }

                GameObject warp = null;//ワープゾーンendゾーンの座標決定
                if (warpzoneList != null)
                {
                    foreach (StageData.WarpZoneSet warpzone in warpzoneList)
                    {
                        // Both tests run for every warp set. When a cell matches an entrance and
                        // an exit, warp ends up holding the exit marker.
                        if (warpzone.EntranceIndex == y * fieldWidth + x)
                        {
                            // The marker is parented to the field's "Background" child and pushed
                            // 5 units along z.
                            warp = NGUITools.AddChild(fieldObj.transform.FindChild("Background").gameObject, warpZone_In);
                            warp.layer = 5;
                            warp.transform.localPosition += new Vector3(0, 0, 5);
                        }
                        if (warpzone.ExitIndex == y * fieldWidth + x)
                        {
                            warp = NGUITools.AddChild(fieldObj.transform.FindChild("Background").gameObject, warpZone_Out);
                            warp.layer = 9;
                            warp.transform.localPosition += new Vector3(0, 0, 5);
                        }
                    }
                }

                PieceBase piece = null;

                //フィールド最上段は最初から落下用ピースにしておく
                if (createIndex >= fieldWidth * (fieldHeight - 1))
                {
                    finallyGeneratedPieceList.Add(piece);
                }

                // A non-null table means the stage fixes every piece. The same call decides later
                // whether the opening shuffle runs.
                if (SetPieceTable() != null)//テーブルを使っているか
                {
                    int[] pieceTable = SetPieceTable();
                    // The piece table is indexed by parseIndex, the same flipped index the field
                    // data uses.
                    int testPiece = pieceTable[parseIndex];

                    // The state table is also indexed by parseIndex. Each byte is cast to a
                    // PieceState.
                    byte[] pieceStateTable = SetPieceStateTable();

                    SpecialPieceType type = SpecialPieceType.Normal;

                    PieceBase spPiece = null;
                    int beamDirection = -1;
                    // The tens band of the table value picks the special type and the remainder is
                    // the attribute. For example, 43 gives Impact with attribute 3, 25 gives Beam
                    // with beamDirection 20 and attribute 5, and 7 stays Normal with attribute 7.
                    // A value of exactly 40 falls into the band below it and becomes ATField with
                    // attribute 10.
                    if (testPiece > 40)
                    {
                        testPiece -= 40;
                        type = SpecialPieceType.Impact;
                    }
                    else if (testPiece > 30)
                    {
                        testPiece -= 30;
                        type = SpecialPieceType.ATField;
                    }
                    else if (testPiece > 20)
                    {
                        testPiece -= 20;
                        beamDirection = 20;
                        type = SpecialPieceType.Beam;
                    }
                    else if (testPiece > 10)
                    {
                        testPiece -= 10;
                        beamDirection = 10;
                        type = SpecialPieceType.Beam;
                    }


                    // A normal piece is always created first, even for special cells, because
                    // CreateSpecialPiece is built from it. Its tween is turned off and its
                    // position is set directly.
                    piece = CreateNormalPiece(createIndex, (StageData.PieceAttribute)testPiece, fieldTrs.localPosition, true);
                    piece.GetComponent<TweenPosition>().enabled = false;
                    // The layout uses 7 columns of 80 units. createIndex 9 is placed at x = 44 +
                    // 2*80 = 204 and y = 45 + 1*80 = 125.
                    piece.gameObject.transform.localPosition = new Vector3((44.0f + (createIndex % 7 * 80.0f)), (45.0f + (createIndex / 7 * 80.0f)), 0.0f);
                    piece.gameObject.transform.localScale = new Vector3(80.0f * activeMag, 80.0f * activeMag, 1.0f);
                    PieceBase pazzlePiece = piece;
                    // SetPieceStateActive ignores a null piece, and the table state is applied
                    // before the hint check below reads it.
                    SetPieceStateActive(pazzlePiece, (PieceState)pieceStateTable[parseIndex]);

                    // Pieces in the Wait or TutorialWait_hint state become hint cells. Their
                    // indices are collected, and the first one becomes tutorialfirstpiece in every
                    // tutorial stage except STAGE5. HintSprite is created on first need.
                    if (pazzlePiece.CheckPieceStateFlag(PieceState.Wait) || pazzlePiece.CheckPieceStateFlag(PieceState.TutorialWait_hint))
                    {
                        showDeleteHintList.Add(createIndex);
                        if(TutorialController.nowStage != TutorialController.TutorialStage.STAGE5
                           && tutorialfirstpiece==null)
                        {
                            tutorialfirstpiece = pazzlePiece;
                        }
                        if(HintSprite == null)
                        {
                            HintSprite = new List<GameObject>();
                        }
                    }

                    // For beams only, the band offset (10 or 20) is carried into the special piece
                    // through DeleteFlag. The source piece is then destroyed and nulled, so only
                    // the special piece is added.
                    if (type != SpecialPieceType.Normal)
                    {
                        if(beamDirection != -1)
                        {
                            pazzlePiece.DeleteFlag = beamDirection;
                        }
                        spPiece = CreateSpecialPiece(createIndex, pazzlePiece, type, true);
                        Destroy(piece.gameObject);
                        piece = null;
                    }

                    if (spPiece == null)
                    {
                        pieces.Add(piece);
                    }
                    else
                    {
                        pieces.Add(spPiece);
                    }
                }
                else
                {
                    // Random layout: a piece is drawn, and if it completes a match it is thrown
                    // away and another is drawn. isContinue marks a retry.
                    bool isContinue = false;
                    PieceBase spPiece = null;

                    while (true)
                    {

                        if (!isContinue)
                        {
                            piece = CreateNormalPiece(createIndex, GetRandomPieceAttribute(), fieldTrs.localPosition, true);
                        }
                        else
                        {
                            //前に生成したピースは破棄
                            pieces.Remove(piece);
                            Destroy(piece.gameObject);

                            piece = CreateNormalPiece(createIndex, GetRandomPieceAttribute(), fieldTrs.localPosition, true);
                        }
                        
                        // Cells are built left to right and bottom to top, so only the neighbours
                        // to the left and below exist yet. The four checks look along the new
                        // cell's row and column, and the loop ends only when none of them reports
                        // a match, so the board starts without ready-made matches.
                        if (CheckHorizon(createIndex) || CheckHorizon( createIndex - 1) || CheckVertical( createIndex - fieldWidth) || CheckVertical (createIndex))
                        {
                            isContinue = true;
                            continue;
                        }
                        else
                        {
                            // Same 80-unit grid as the table path, here scaled by activeMag along
                            // with the piece size.
                            piece.gameObject.transform.localPosition = new Vector3((44.0f + (createIndex % 7 * 80.0f * activeMag)), (45.0f + (createIndex / 7 * 80.0f * activeMag)), 0.0f);
                            piece.transform.localScale = new Vector3(80.0f * activeMag, 80.0f * activeMag, 1.0f);
                            isContinue = false;

                            // Cells listed by the stage as special get a Beam built from the
                            // chosen piece. Its "BeamPiece(Clone)" child is hidden when present,
                            // and the beam is tracked in existSpecialPieceList.
                            if (specialPieceIndexArray != null && checkSpecialPieceIndex(specialPieceIndexArray, createIndex))
                            {
                                spPiece = CreateSpecialPiece(createIndex, piece, SpecialPieceType.Beam, true);

                                Transform pieceTransform = spPiece.gameObject.transform.Find("BeamPiece(Clone)");
                                if (pieceTransform != null)
                                {
                                    pieceTransform.gameObject.SetActive(false);
                                }
                                Destroy(piece.gameObject);
                                existSpecialPieceList.Add(spPiece);

                                piece = null;
                            }

                            // Stocked skills turn the first finished cell into a skill piece.
                            // CreateSpPiece stops a second one in the same build. Impact is tested
                            // first, so it wins when both counts are positive, and each use takes
                            // one from SkillStockCount and flashes the icon.
                            if (piece != null && _impactImpactCountBySkill > 0 && !CreateSpPiece)
                            {
                                CreateSpPiece = true;
                                SkillIconManager.Instance.SkillStockCount--;
                                SkillIconManager.Instance.SkillFlushOn();
                                spPiece = CreateSpecialPiece(createIndex, piece, SpecialPieceType.SecondImpact, true);
                                Destroy(piece.gameObject);
                                piece = null;
                            }
                            else if (piece != null && _divideBlockCountbySkill > 0 && !CreateSpPiece)
                            {
                                CreateSpPiece = true;
                                SkillIconManager.Instance.SkillStockCount--;
                                SkillIconManager.Instance.SkillFlushOn();
                                spPiece = CreateSpecialPiece(createIndex, piece, SpecialPieceType.DividePiece, true);
                                Destroy(piece.gameObject);
                                piece = null;
                            }

                            // Whichever piece survived, normal or special, takes this cell's slot.
                            if (spPiece == null)
                            {
                                pieces.Add(piece);
                            }
                            else
                            {
                                pieces.Add(spPiece);
                            }
                            break;
                        }

                    }
                }//テーブルを使っていない部分
                // Once the piece exists, a piece on a warp exit is moved to the same layer, 9,
                // that the exit marker uses.
                foreach (StageData.WarpZoneSet warpZone in warpzoneList) //ワープゾーンexitのレイヤーを決定
                {
                    if (x + fieldWidth * y == warpZone.ExitIndex)
                    {
                        if(warpzoneList.Count!=0)
                        {
                        pieces[pieces.Count - 1].gameObject.layer = 9;
                        }
                    }
                }
            }
        }//ここまでがフィールド生成の部分

        //各種デリゲートに初期用メソッドを設定
        SetMainEvent(Event_None);
        // MainEvent_Main later compares gameProgressManagementEvent with Event_None to decide
        // whether a time-limit count still has to start.
        SetGameProgressManagementEvent(Event_None);

        if(SetPieceTable() == null)
        {
            // Only random boards are shuffled at start. isInitializeShuffle marks this shuffle as
            // the opening one; table boards keep their fixed layout.
            isInitializeShuffle = true;
            StartShuffle();
        }

        //パズル生成後のカットイン
        if (TutorialController.nowStage == TutorialController.TutorialStage.NONE)
        {
            // Outside tutorials the Ready-Go cut-in finishes first, then the skill cut-in
            // animation starts, then the start delay runs. Tutorials go straight to the delay.
            yield return StartCoroutine("ShowReadyGo");
            Skill_ItemCutIn.Instance.OnAnimGo();
            yield return StartCoroutine("StartDelay");
         }
         else
         {

            yield return StartCoroutine("StartDelay");
         }
    }

    /// <summary>
    /// ピースの入れ替え操作を行う。
    /// </summary>
    /// <param name="currentIndex">現在のピースの位置</param>
    /// <param name="targetIndex">操作を行うピースの位置</param>
    private bool PieceReplaceFlow2(int currentIndex, ref int targetIndex)
    {
        //移動先のフィールドが侵入可能か判定
        if (!CheckPieceMovable(targetIndex))
        {
            // A target that cannot be entered rejects the swap. targetIndex is left unchanged and
            // no piece moves.
            return false;
        }

        bool fourDirectionFlag = false;

        #region 現在のインデックスと操作対象が4方向かをチェック

        //現在のインデックスと操作対象が4方向かどうかのチェックリスト
        List<int> checkPosList = new List<int>
        {
            currentIndex - 1,
            currentIndex + 1,
            currentIndex - fieldWidth,
            currentIndex + fieldWidth
        };

        //チェックリストから現在と対象の４方向探索
        for (int i = 0; i < checkPosList.Count; ++i)
        {
            // Direct hit: the target is one of the four index neighbours.
            if (targetIndex != checkPosList[i])
            {
                continue;
            }

            fourDirectionFlag = true;
            break;
        }

        #endregion//現在のインデックスと操作対象が4方向かをチェック

        //４方向でない場合は近い方向選択
        if (!fourDirectionFlag)
        {
            //現在と対象の盤面上の座標
            int currentPosX = currentIndex % fieldWidth;
            // Otherwise the target is snapped to the nearest neighbour along the axis with the
            // smaller gap. With fieldWidth 7 and current 10 (x3, y1), target 25 (x4, y3) gives
            // distX 1 and distY 2, so targetIndex becomes 10 + 7 = 17. Target 26 (x5, y3) gives 2
            // and 2, a diagonal, and is rejected. Because targetIndex is passed by ref, the caller
            // sees the chosen index.
            int targetPosX = targetIndex % fieldWidth;
            int currentPosY = currentIndex / fieldWidth;
            int targetPosY = targetIndex / fieldWidth;

            //差分を計算
            int distX = Mathf.Abs(targetPosX - currentPosX);
            int distY = Mathf.Abs(targetPosY - currentPosY);

            //差が少ない方を選択
            if (distX == distY)
            {
                return false;	//斜め方向にあるピースは操作しない
            }
            else if (distX < distY)
            {
                //操作を検知した方に置換する
                if (currentIndex > targetIndex)
                {
                    targetIndex = currentIndex - fieldWidth;
                }
                else
                {
                    targetIndex = currentIndex + fieldWidth;
                }
            }
            else
            {
                if (currentIndex > targetIndex)
                {
                    targetIndex = currentIndex - 1;
                }
                else
                {
                    targetIndex = currentIndex + 1;
                }
            }
        }

        #region 操作対象と移動先のピースが斜めの位置なら操作しない

        // Index arithmetic can pair cells on different rows, for example currentIndex - 1 in
        // column 0, which lands on the last cell of the row below. Such pairs differ in both x and
        // y positions and are rejected here.
        if (GetPieceBase(currentIndex).transform.localPosition.x != GetPieceBase(targetIndex).transform.localPosition.x)
        {
            if (GetPieceBase(currentIndex).transform.localPosition.y != GetPieceBase(targetIndex).transform.localPosition.y)
            {
                return false;
            }
        }

        #endregion//操作対象と移動先のピースが斜めの位置なら操作しない

        //ピースの移動実行
        PieceReplace(currentIndex, targetIndex);

        // True only after PieceReplace has been called for the two cells.
        return true;
    }

    /// <summary>
    /// 回転している衝撃ピースを止める。
    /// </summary>
    /// <param name="pieceIndex">衝撃ピースのインデックス</param>
    private IEnumerator StopRoulette(int pieceIndex)
    {                
        //パズル盤面のピースを取得
        PieceBase currentPiece = GetPieceBase(pieceIndex);
        //ピースから衝撃ピースのコンポーネントを取得
        ImpactPiece impact = currentPiece.GetComponent<ImpactPiece>();

        // Runs only after MainEvent_Main has marked the impact piece as explored. A piece not yet
        // marked stops the coroutine at once.
        if (!impact.IsExplored())
        {
            yield break;
        }
                
        // Waits one frame before reading the roulette.
        yield return null;

        //現在のルーレットの回転子から決定した属性を取得
        int attr = impact.GetCurrentIndex() + 1;

        //衝撃演出
        OnImpactPiece(impact, null, (StageData.PieceAttribute)attr);
        // The roulette index is zero-based and the attribute is one higher, so index 0 sets off
        // attribute 1. The tap flags are cleared here because the release that came during the
        // roulette skipped its own reset while _isInStopRoulette was true.
        _isInStopRoulette = false;

        #region 衝撃発生時のタップ状態を初期化

        //起動してしまったタップを初期状態へ戻す
        isCheckedTapPos = false;
        isTouchControl = false;
        onTapFlag = false;

        #endregion//衝撃発生時のタップ状態を初期化
    }

    /// <summary>
    /// 回転している衝撃ピースに触れると第二の衝撃が発生し、回転を停止する
    /// </summary>
    /// <param name="pieceIndex">衝撃ピースのインデックス</param>
	private void StartSecondImpact(int pieceIndex)
	{        
		// Assumes the piece carries SecondImpactPiece; MainEvent_Main only calls this after
		// IsSecondImpactPiece returned true.
		PieceBase currentPiece = GetPieceBase(pieceIndex);
		SecondImpactPiece secondImpact = currentPiece.GetComponent<SecondImpactPiece>();
		secondImpact.BeginBombEffect();
        // The blast runs as its own coroutine. The roulette flag and tap state are cleared at
        // once, without waiting for it to end.
        StartCoroutine(OnSecondImpact(secondImpact));
        _isInStopRoulette = false;

        #region 衝撃発生時のタップ状態を初期化

        //起動してしまったタップを初期状態へ戻す
        isCheckedTapPos = false;
        isTouchControl = false;
        onTapFlag = false;

        #endregion//衝撃発生時のタップ状態を初期化
    }

    /// <summary>
    /// 衝撃ピースかどうか判定する。
    /// </summary>
    /// <param name="pieceIndex">ピースのインデックス</param>
    /// <returns>判定結果</returns>
    private bool IsImpactPiece(int pieceIndex)
    {
        PieceBase currentPiece = GetPieceBase(pieceIndex);

        // An empty cell logs an error and counts as not special, so callers can pass any index
        // that GetPieceBase accepts.
        if (currentPiece == null)
        {
            Debug.LogError("IsImpactPiece is null !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            return false;
        }

        return currentPiece.IsImpact();
    }

    /// <summary>
    /// 第二の衝撃ピースかどうか判定する。
    /// </summary>
    /// <param name="pieceIndex">ピースのインデックス</param>
    /// <returns>判定結果</returns>
    private bool IsSecondImpactPiece(int pieceIndex)
    {
        PieceBase currentPiece = GetPieceBase(pieceIndex);

        // Same null handling as IsImpactPiece.
        if (currentPiece == null)
        {
            Debug.LogError("IsSecondImpactPiece is null !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            return false;
        }

        return currentPiece.IsSecondImpact();
    }

    /// <summary>
    /// 2色ピースかどうか判定する。
    /// </summary>
    /// <param name="pieceIndex">ピースのインデックス</param>
    /// <returns>判定結果</returns>
    private bool IsDividePiece(int pieceIndex)
    {
        PieceBase currentPiece = GetPieceBase(pieceIndex);

        // Same null handling as IsImpactPiece.
        if (currentPiece == null)
        {
            Debug.LogError("IsDividePiece is null !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            return false;
        }

        return currentPiece.IsDivide();
    }

    /// <summary>
    /// メインイベント
    /// </summary>
    private void MainEvent_Main()
    {
        //チュートリアルならイベントを切り替える
        if(TutorialController.nowStage != TutorialController.TutorialStage.NONE)
        {
            //最初だけ処理
            if(!isFirstEventForTutorial)
            {
                // The tutorial is notified once, on the first frame only.
                isFirstEventForTutorial = true;
                NotifyFirstEventForTutorial();
            }           
            
            //イベントチェンジ
            SetMainEvent(MainEvent_Main_Tutorial);
            return;
        }

        //通常
        CheckStoppedFlickPiece();

        //左クリックしているか                       //タッチが開始している
        if (Input.GetMouseButton(0))
        {
            // isTouchControl means the current gesture has already acted or been rejected. Input
            // is ignored until the button is released.
            if (isTouchControl)
            {
                return;
            }

            // While a two-colour deployment is running, OnDivide blocks all board input.
            if (OnDivide == true)
            {
                return;
            }

            // On the first held frame, the start position is recorded and the press is hit-tested
            // once. Later frames only measure the drag.
            if (!isCheckedTapPos)
            {
                #region 初回のみの処理

                //タッチ開始時のスクリーン座標を保持する
                isCheckedTapPos = true;
                _startTapPos = Input.mousePosition;

                // The hit test uses the world point under the pointer. Nothing hit, the pause
                // button, or any object not tagged "Piece" rejects the whole gesture.
                Collider2D collider = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                if (collider == null)
                {
                    //ヌルってしたので触れない
                    isTouchControl = true;
                    return;
                }

                if (collider.gameObject.tag == "Pause")
                {
                    Debug.Log("check:pause push");

                    //はみ出てるので触れない
                    isTouchControl = true;
                    return;
                }

                if (collider.gameObject.tag != "Piece")
                {
                    //違うものを取っているので触れない
                    isTouchControl = true;
                    return;
                }

                //タッチしたピースのインデックスを検索
                prevSelectedPieceIndex = pieces.FindIndex(a => a==null?false:a.name == collider.name);
                PieceBase selectedPiece = GetPieceBase(prevSelectedPieceIndex);

                // Locked or non-flickable cells reject the gesture, except second-impact pieces,
                // which can still be tapped.
                if (!CheckPieceMovable(prevSelectedPieceIndex) || (!GetField(prevSelectedPieceIndex).IsFlickPossible()))
                {
                    if (!IsSecondImpactPiece(prevSelectedPieceIndex))
                    {
                        //操作不可の場合は触れない
                        isTouchControl = true;
                        return;
                    }
                }

                // se
                if(!onTapFlag)
                {
                // The tap sound plays unless onTapFlag is already set.
                SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_TOUCHPIECE);
                }
                #endregion//初回のみの処理

                // With isForeverLock set, the press is recorded but sets nothing off and cannot
                // swap.
                if (isForeverLock)
                {
                    return;
                }

                // The first touch on an impact piece marks it explored and starts the roulette
                // stop. A second touch on an already explored piece only ends the gesture.
                if (IsImpactPiece(prevSelectedPieceIndex))
                {
                    PieceBase impact = GetPieceBase(prevSelectedPieceIndex);

                    ImpactPiece impactPiece = impact.GetComponent<ImpactPiece>();
                    if (!impactPiece.IsExplored())
                    {
                        impactPiece.SetIsExplored(true);
                        _isInStopRoulette = true;
                        isTouchControl = true;//短い間だけ二重タップを防ぐように
                        StartCoroutine(StopRoulette(prevSelectedPieceIndex));
                        
                        
                    }
                    else
                    {
                        isTouchControl = true;//短い間だけ二重タップを防ぐように
                        return;
                    }
                  }
                else if (IsSecondImpactPiece(prevSelectedPieceIndex))
                {
// A second-impact tap also starts the time-limit count when no progress event is running yet, so
// the timer can begin from this tap.
_isInStopRoulette = true;
isTouchControl = true;//短い間だけ二重タップを防ぐように
                    if (gameProgressManagementEvent == Event_None && stageInfo.StageType == StageData.StageType.TimeLimit)
                    {                    
                        SetGameProgressManagementEvent(GameProgressManagementEvent_TimeCount);                              
                    }
                    StartSecondImpact(prevSelectedPieceIndex);
                }
                else if (IsDividePiece(prevSelectedPieceIndex))
                {
                    
                    // The selection is cleared, and isTouchControl stops the same gesture from
                    // going on to swap.
                    OnTwoColorPiece(prevSelectedPieceIndex);
                    prevSelectedPieceIndex = -1;
isTouchControl = true;//短い間だけ二重タップを防ぐように
                    if (gameProgressManagementEvent == Event_None && stageInfo.StageType == StageData.StageType.TimeLimit)
                    {                    
                        SetGameProgressManagementEvent(GameProgressManagementEvent_TimeCount);                              
                    }
                }

            }
            else
            {
                //タッチ開始時のスクリーン座標からの移動をチェック
                float distX = Mathf.Abs(_startTapPos.x - Input.mousePosition.x);
                float distY = Mathf.Abs(_startTapPos.y - Input.mousePosition.y);
                if (isForeverLock)
                {
                    return;
                }
                if (distX > distY)
                {
                    #region 横に動かしているなら横を優先

                    // Past the threshold, isTouchControl is set before the neighbour is checked. A
                    // blocked target still ends the gesture, so one gesture swaps at most once.
                    if (distX > _mouseTapThreshold)
                    {
                        isTouchControl = true;//短い間だけ二重タップを防ぐように
                        if (_startTapPos.x > Input.mousePosition.x)
                        {
                            currentSelectedPieceIndex = prevSelectedPieceIndex - 1;
                        }
                        else
                        {
                            currentSelectedPieceIndex = prevSelectedPieceIndex + 1;
                        }
                        PieceBase movePiece = GetPieceBase(currentSelectedPieceIndex);
                        Field movePieceField = GetField(currentSelectedPieceIndex);
                        if (movePieceField != null && !movePieceField.IsFlickPossible())
                        {
                            return;
                        }
                        PieceBase nowPiece = GetPieceBase(prevSelectedPieceIndex);
                        // A swap needs both pieces, an origin that is not an impact piece, and
                        // neither piece flagged for temporary deletion.
                        if (nowPiece != null && movePiece != null && !IsImpactPiece(prevSelectedPieceIndex) && !(nowPiece.GetTmpDeleteFlg()) && !(movePiece.GetTmpDeleteFlg()))
                        {
                            //ピースの入れ替え
                            PieceReplaceFlow(prevSelectedPieceIndex, currentSelectedPieceIndex);
                        }
                    }

                    #endregion//横に動かしているなら横を優先
                }
                else
                {
                    #region 縦に動かしているなら縦を優先

                    if (distY > _mouseTapThreshold)
                    {
                        isTouchControl = true;
                        // Board rows rise upward, so dragging down (start y above the current y)
                        // picks the cell fieldWidth lower in index.
                        if (_startTapPos.y > Input.mousePosition.y)
                        {
                            currentSelectedPieceIndex = prevSelectedPieceIndex - fieldWidth;
                        }
                        else
                        {
                            currentSelectedPieceIndex = prevSelectedPieceIndex + fieldWidth;
                        }
                        PieceBase movePiece = GetPieceBase(currentSelectedPieceIndex);
                        Field movePieceField = GetField(currentSelectedPieceIndex);
                        if (movePieceField != null && !movePieceField.IsFlickPossible())
                        {
                            return;
                        }
                        PieceBase nowPiece = GetPieceBase(prevSelectedPieceIndex);
                        if (nowPiece != null && movePiece != null && !IsImpactPiece(prevSelectedPieceIndex) && !(nowPiece.GetTmpDeleteFlg()) && !(movePiece.GetTmpDeleteFlg()))
                        {
                            //ピースの入れ替え
                            PieceReplaceFlow(prevSelectedPieceIndex, currentSelectedPieceIndex);
                        }
                    }

                    #endregion//縦に動かしているなら縦を優先
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            #region タッチフリック

            // Covers a flick whose distance first passes the threshold on the release frame, which
            // the held branch never saw. Gestures that already acted or were rejected are skipped.
            if (!isForeverLock && !isTouchControl)
            {
                //タッチ開始時のスクリーン座標からの移動をチェック
                float distX = Mathf.Abs(_startTapPos.x - Input.mousePosition.x);
                float distY = Mathf.Abs(_startTapPos.y - Input.mousePosition.y);

                if (distX > distY)
                {
                    #region 横に動かしているなら横を優先

                    if (distX > _mouseTapThreshold)
                    {
                        isTouchControl = true;
                        if (_startTapPos.x > Input.mousePosition.x)
                        {
                            currentSelectedPieceIndex = prevSelectedPieceIndex - 1;
                        }
                        else
                        {
                            currentSelectedPieceIndex = prevSelectedPieceIndex + 1;
                        }
                        PieceBase movePiece = GetPieceBase(currentSelectedPieceIndex);
                        Field movePieceField = GetField(currentSelectedPieceIndex);
                        if (movePieceField != null && !movePieceField.IsFlickPossible())
                        {
                            return;
                        }
                        PieceBase nowPiece = GetPieceBase(prevSelectedPieceIndex);
                        if (nowPiece != null && movePiece != null && !IsImpactPiece(prevSelectedPieceIndex) && !(nowPiece.GetTmpDeleteFlg()) && !(movePiece.GetTmpDeleteFlg()))
                        {
                            //ピースの入れ替え
                            PieceReplaceFlow(prevSelectedPieceIndex, currentSelectedPieceIndex);
                        }
                    }

                    #endregion//横に動かしているなら横を優先
                }
                else
                {
                    #region 縦に動かしているなら縦を優先

                    if (distY > _mouseTapThreshold)
                    {
                        isTouchControl = true;
                        if (_startTapPos.y > Input.mousePosition.y)
                        {
                            currentSelectedPieceIndex = prevSelectedPieceIndex - fieldWidth;
                        }
                        else
                        {
                            currentSelectedPieceIndex = prevSelectedPieceIndex + fieldWidth;
                        }
                        PieceBase movePiece = GetPieceBase(currentSelectedPieceIndex);
                        Field movePieceField = GetField(currentSelectedPieceIndex);
                        if (movePieceField != null && !movePieceField.IsFlickPossible())
                        {
                            return;
                        }
                        PieceBase nowPiece = GetPieceBase(prevSelectedPieceIndex);
                        if (nowPiece != null && movePiece != null && !IsImpactPiece(prevSelectedPieceIndex) && !(nowPiece.GetTmpDeleteFlg())  && !(movePiece.GetTmpDeleteFlg()))
                        {
                            //ピースの入れ替え
                            PieceReplaceFlow(prevSelectedPieceIndex, currentSelectedPieceIndex);
                        }
                    }

                    #endregion//縦に動かしているなら縦を優先
                }
            }

            //ルーレット演出中以外はタッチ状態をリセットする
            if (!_isInStopRoulette)
            {
                // Tap state is reset on release, except while a roulette stop is pending;
                // StopRoulette clears it itself in that case.
                isCheckedTapPos = false;
                isTouchControl = false;
onTapFlag = false;
            }

            #endregion//タッチフリック
        }
    }
    /// <summary>
    /// パズル盤面から特殊ピースを削除する。
    /// </summary>
    /// <param name="specialPiece">削除する特殊ピース</param>
    public void RemoveExistSpecialPieceList(PieceBase specialPiece)
    {
        // Only special pieces are expected here. Removing a piece that is not in the list leaves
        // it unchanged.
        Debug.Assert(specialPiece.SpecialPieceType != SpecialPieceType.Normal, "Types other than SpecialPiece !");
        existSpecialPieceList.Remove(specialPiece);
    }
    /// <summary>
    /// ピースの状態をWaitの状態にする
    /// </summary>
    /// <param name="piece">ピースオブジェクト</param>
    public void SetPieceStateWait(PieceBase piece)
    {
        // The Wait state is set only through this method, because SetPieceStateActive asserts
        // against Wait.
        piece.SetPieceStateFlag(PieceState.Wait);
    }

    /// <summary>
    /// ピースの状態を指定したものにセットする
    /// </summary>
    /// <param name="piece">セットするピース</param>
    /// <param name="state">セットする状態(１つのみ指定可能)</param>
    public void SetPieceStateActive(PieceBase piece, PieceState state)
    {
		// A null piece is ignored, so callers may pass empty cells.
		if (piece == null)
		{
			return;
		}

		Debug.Assert(state != PieceState.Wait, "Set PieceState.Wait !");
        piece.SetPieceStateFlag(state);
    }

    //---------------------------------------------------------------------------------------//

    /// <summary>
    /// 爆破するピースをリストに格納する
    /// </summary>
    /// <param name="explosionPiece">爆破元ピース</param>
    /// <param name="bombedPiece">爆破リストに格納する爆破対象ピース</param>
    public void BombedPiece(PieceBase explosionPiece, PieceBase bombedPiece)
    {

        // The whole body sits in an empty catch, so any exception, such as a null bombedPiece,
        // ends the call silently with nothing added.
        try
        {
            //第二の衝撃ピースはスルー
            if (bombedPiece.SpecialPieceType == SpecialPieceType.SecondImpact)
            {
                return;
            }

            #region 暗黒ピースはスルー

            if (bombedPiece.SpecialPieceType == SpecialPieceType.Impact)
            {
                return;
            }

            #endregion//暗黒ピースはスルー

            //リストを確認し、なければ生成する
            if (!bombedPieceListDic.ContainsKey(explosionPiece))
            {
                // The first call for an exploding piece disables its collider and creates its
                // list. This also happens when bombedPiece is the exploding piece itself, so a
                // blast can register with an empty list.
                explosionPiece.GetComponent<Collider2D>().enabled = false;
                bombedPieceListDic.Add(explosionPiece, new List<PieceBase>());
            }

            //同じPieceは格納しない
            if (explosionPiece == bombedPiece)
            {
                return;
            }

            //召喚中のカードは格納しない
            if (bombedPiece.IsDuringInvocation())
            {
                return;
            }

            //リフィルピースは格納しない
            if (bombedPiece.Attribute == StageData.PieceAttribute.DropPiece)
            {                
                return;
            }

            //Impact,ATFは別で処理する為、格納しない
            if (bombedPiece.SpecialPieceType == SpecialPieceType.Normal)
            {
                // A normal piece already breaking, or marked for provisional break, is not
                // collected again, so overlapping blasts do not count it twice.
                if (bombedPiece.CheckPieceStateFlag(PieceState.Break) || bombedPiece.CheckPieceStateFlag(PieceState.ProvisionalBreak))
                {
                    return;
                }
            }

            int bombPieceIndex = GetPieceIndex(bombedPiece);
            // A piece not found on the board is dropped.
            if (bombPieceIndex == -1)
            {
                return;
            }

            if (GetField(bombPieceIndex).IsRefillable())
            {
                // On refillable cells the piece is marked for provisional break at once. Its
                // collider is then disabled so it cannot be touched before it breaks.
                bombedPiece.SetProvisionalBreak();
            }

            bombedPiece.GetComponent<Collider2D>().enabled = false;

            //発火したピースに追加
            bombedPieceListDic[explosionPiece].Add(bombedPiece);
        }
        catch
        {
        }
    }

    /// <summary>
    /// 爆破リストに格納されたピースを破壊する
    /// </summary>
    /// <param name="explosionPiece">爆破元ピース</param>
    public IEnumerator BombedPieceDelete(PieceBase explosionPiece)
    {
        //リストを確認、なければ単体を破壊
        if (!bombedPieceListDic.ContainsKey(explosionPiece))
        {
            // With no collected list, only the exploding piece breaks and the board is refilled
            // through PieceRegenerate(true).
            PieceBreak(explosionPiece);
            PieceRegenerate(true);

            yield break;
        }

        //指定ピースに添付されたリストを取得
        List<PieceBase> bombedPieceList = bombedPieceListDic[explosionPiece];

        //破壊リストに入っているすべてのピースを判別し、消滅させる

        //スコア判別に必要な情報をコピーしておく

        #region コピー

        StageData.PieceAttribute explosionAttr = explosionPiece.Attribute; 
        // Index, attribute and shape are copied before PieceBreak acts on the exploding piece. The
        // shape code picks the obstacle-clearing pattern below: 0 for a non-horizontal beam, 1 for
        // a horizontal beam, 2 and 3 for the cross beams, 4 and 5 for the AT fields. An AT field
        // check overrides an earlier beam code, and -1 clears nothing.
        int explosionPieceIndex = explosionPiece.GetIndex(); 
        int explosionPieceDir = -1; 

        BeamPiece beampiece = explosionPiece.GetComponent<BeamPiece>();
        if (beampiece != null)
        {
            if (beampiece.direction == BeamPiece.Direction.Horizon)
            {
                explosionPieceDir = 1;
            }
            else
            {
                explosionPieceDir = 0;
            }
        }
        else if (explosionPiece.GetComponent<CrossBeamPiece>() != null)
        {
            explosionPieceDir = 2;
        }
        else if (explosionPiece.GetComponent<SuperCrossBeamPiece>() != null)
        {
            explosionPieceDir = 3;
        }

        if (explosionPiece.GetComponent<ATFieldPiece>() != null)
        {
            explosionPieceDir = 4;
        }
        else if (explosionPiece.GetComponent<SuperATFieldPiece>() != null)
        {
            explosionPieceDir = 5;
        }

        #endregion//コピー

        //破壊ピースのリストを消去し、パズル面の補充を行う
        bombedPieceListDic.Remove(explosionPiece);

        PieceBreak(explosionPiece);

        //爆破リストの破壊したピースの数、専門するコンボ数をコンボ数に加算
        AddingChainCount(bombedPieceList);

        PlayComboVoice(explosionPiece);

        //爆発したピースからピースを削除、状態変更
        foreach (PieceBase piece in bombedPieceList)
        {
            //幻覚でオブジェクトがnullなので無視

            if (piece == null)
            {
                // Null entries, pieces still being summoned and two-colour pieces are skipped.
                continue;
            }

            //召喚演出中は無視
            if (piece.IsDuringInvocation())
            {
                continue;
            }

            //2色ピースは無視
            if (piece.IsDivide())
            {
                continue;
            }

            if (piece.SpecialPieceType == SpecialPieceType.Impact)
            {
                // Impact pieces caught in the blast take the exploding piece's attribute; every
                // other piece breaks with none.
                PieceBreak(piece, explosionAttr);
            }
            else
            {
                PieceBreak(piece, null);
            }
        }

        switch (explosionPieceDir)
        {
            case 0:
                DeleteConcreteOrErosionBeam(explosionPieceIndex);
                break;
            case 1:
                DeleteConcreteOrErosionBeam(explosionPieceIndex, true);
                break;
            case 2:
                DeleteConcreteOrErosionCrossBeam(explosionPieceIndex);
                break;
            case 3:
                DeleteConcreteOrErosionCrossBeam(explosionPieceIndex, true);
                break;
            case 4:
                DeleteConcreteOrErosionATF(explosionPieceIndex);
                break;
            case 5:
                DeleteConcreteOrErosionATF(explosionPieceIndex, true);
                break;
        }

        //得点に破壊したピースの数をわたす
        scoreManager.Add(bombedPieceList.Count, chainCount, Singleton<TestGlobalData>.Instance.gameDifficulty, _inScoreUpTimeBySkill,_inFeverFlg);

        CheckFeverMode(1);

        //バトルマネージャーにダメージを通知する
        battleManager.AddDamage(bombedPieceList, chainCount, chargeCount);
        ResetChargePieceCount();
        
        //爆破リストを初期化
        bombedPieceList.Clear();
        
		//ピースの補充
		PieceRegenerate();
    }
   
    
    /// <summary>
    /// 二色ピースに触れると二色ピースが開き、ゲージに展開する
    /// </summary>
    /// <param name="pieceIndex">展開した二色ピースのインデックス</param>
    public void OnTwoColorPiece(int pieceIndex)
    {
        // OnDivide lets only one deployment run at a time. Setting Event_None for the main event
        // stops board input meanwhile.
        if (OnDivide)
        {
            return;
        }

        OnDivide = true;
        SetMainEvent(Event_None);

        //テロップ生成
        GameObject telop = Resources.Load("Pazzle/Prefabs/DivideTelop") as GameObject;
        // The telop is attached under the Pazzle_waku object found in battleManager's hierarchy.
        // Its scale tween is restarted from zero to one.
        GameObject result = NGUITools.AddChild(battleManager.transform.Find("Camera/PartsPanel/CounterManager/NumberSprites/TimeGauge/Pazzle_waku").gameObject, telop);
        TweenScale ts = result.GetComponent<TweenScale>();
        ts.ResetToBeginning();
        ts.from = Vector3.zero;
        ts.to = Vector3.one;
        ts.enabled = true;

        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_PUZZLE_DEVIDE);
        // Plays the sound, then runs the deployment as a coroutine for the touched cell.
        StartCoroutine( OnTwoColorDeployment(pieceIndex));
    }

    //---------------------------------------------------------------------------------------//

    //---------------------------------------------------------------------------------------//
}
