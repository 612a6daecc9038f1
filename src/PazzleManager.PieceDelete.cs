/*
 * Finds runs of matching pieces, clears them, refills the board and lets new runs cascade.
 * CheckDeletePieceRetention collects runs into index arrays. PieceDelete clears each run, turns
 * long runs into beam, impact or AT-field pieces, and passes chain, score, fever and damage on.
 * PieceRegenerate queues column refills once every breaking piece has finished.
 * PieceDiagonalSlipCheck then fills gaps that a blocking field keeps from a straight refill, and
 * FlowPieceDelete with AfterPieceDeleteReconfirmation looks for new runs once every piece is idle.
 * Warp zones, drop items, impacts and erosion share the pieces array, breakWaitPieceList, the
 * per-column refill queues and the isExclusivePieceDiagonalSlip flag.
 */
#define DEBUG_LOG_OVERWRAP

using System;
using System.Collections;
using System.Collections.Generic;
using LibUniSWF;
using UnityEngine;

public partial class PazzleManager : MonoBehaviour
{
    /// <summary>
    /// Called for one adjacent pair of cells at a time while walking a line.
    /// deleteIndexListTemporary holds the run grown so far and deleteIndexList the stored runs.
    /// Because a set ignores duplicates, the cell shared by two successive pairs is stored once, so
    /// pairs (a,b) then (b,c) make a run of three.
    /// </summary>
    private void CheckDeletePieceRetention(int nowPieceIndex, int nextPieceIndex, ref HashSet<int> deleteIndexListTemporary, ref List<int[]> deleteIndexList)
    {
        // A pair that differs in attribute, holds a special-attribute piece or holds a piece that
        // cannot be deleted ends the current run; the temporary set is cleared so the next
        // matching pair starts a new one.
        if (!PieceAttributeSameCheck(nowPieceIndex, nextPieceIndex) || GetPieceBase(nowPieceIndex).IsSpecialAttributes() || GetPieceBase(nextPieceIndex).IsSpecialAttributes() || !CheckPieceDeletable(nowPieceIndex) || !CheckPieceDeletable(nextPieceIndex))
        {
            deleteIndexListTemporary.Clear();
            return;
        }
        deleteIndexListTemporary.Add(nowPieceIndex);
        deleteIndexListTemporary.Add(nextPieceIndex);
        // Runs shorter than three stay only in the temporary set and never reach deleteIndexList.
        if (3 <= deleteIndexListTemporary.Count)
        {
            int[] array = new int[deleteIndexListTemporary.Count];
            deleteIndexListTemporary.CopyTo(array, 0);
            // When the last stored run is shorter than the current set, it is taken to be the same
            // run grown by one cell and is replaced instead of added. Example: a,b,c is stored
            // with length 3; the pair (c,d) makes the set 4 long, so a,b,c are decremented, the
            // entry becomes a,b,c,d and all four are incremented, leaving each with one count for
            // this run.
            if (deleteIndexList.Count != 0 && deleteIndexList[deleteIndexList.Count - 1].Length < deleteIndexListTemporary.Count)
            {
                foreach (int num in deleteIndexList[deleteIndexList.Count - 1])
                {
                    GetPieceBase(num).DeleteFlag--;
                }

                deleteIndexList[deleteIndexList.Count - 1] = array;
            }
            else
            {
                deleteIndexList.Add(array);
            }

            // DeleteFlag counts how many stored runs a piece belongs to. PieceDelete reads it:
            // values such as 2 or 12 mark an AT-field candidate, and a value above 10 fixes where
            // a run's special piece appears.
            foreach (int num2 in deleteIndexList[deleteIndexList.Count - 1])
            {
                GetPieceBase(num2).DeleteFlag++;
            }
        }
    }

    ///<summary>
    /// ピースの消去処理
    /// deleteIndex・・・consecutiveIndexListで連続で並んでいる数
    /// nowPieceIndex・・・途中参照で用いるピースのindex値
    ///</summary>
    private void PieceDelete(List<int[]> deleteIndexList)
    {
        // Maps each special piece created in this call to its board index, so later runs can tell
        // a piece created in this call from one that was already on the board.
        Dictionary<PieceBase, int> createSpecialPieceDic = new Dictionary<PieceBase, int>();
        // Beam pieces hit by a run are collected here and broken only after every run has been
        // scored.
        List<PieceBase> laterBreakBeamPieceList = new List<PieceBase>();
        // True when DeleteFlag minus 2 is a multiple of 10, for example a DeleteFlag of 2 or 12.
        Func<PieceBase, bool> isATPiece = (PieceBase checkPiece) => (checkPiece.DeleteFlag - 2) % 10 == 0;
        // The tutorial stage shortens the hint timer, but when hint sprites exist the block below
        // resets the timer to _hintTime afterwards.
        if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE7)
        {
            showHintTime = 0.1f;
        }

        // Any hint on screen is removed once pieces are cleared, and the hint countdown restarts.
        if (HintSprite != null)
        {
            foreach (GameObject gameObject in HintSprite)
            {
                Destroy(gameObject);
            }

            HintSprite.Clear();
            showHintTime = _hintTime;
        }

        // Plain removal of one piece. Beams are deferred to the end. Other pieces show damage
        // unless they are Charge pieces, then break and crack neighbouring concrete or erosion
        // fields.
        Action<PieceBase> PieceNormalDelete = delegate (PieceBase deletePiece)
        {
            if (deletePiece.SpecialPieceType == SpecialPieceType.Beam)
            {
                laterBreakBeamPieceList.Add(deletePiece);
            }
            else
            {
                if (deletePiece.Attribute != StageData.PieceAttribute.Charge)
                {
                    DispPieceDamage(deletePiece);
                }

                PieceBreak(deletePiece);
                DeleteConcreteOrErosion(deletePiece);
            }
        };

        foreach (int[] array in deleteIndexList)
        {
            // Direction for a beam made from a four-run; it stays null for runs of other lengths.
            BeamPiece.Direction? freeFallBeamPieceDir = null;
            // num is the position inside the run where a special piece will be created. -1 means
            // none, and -2 is a short-lived marker meaning creation is cancelled for this run.
            int num = -1;
            int[] amberDeletedIndexArray = new int[array.Length];
            // Only runs of four or more can produce a special piece; runs of three always clear
            // plainly.
            if (4 <= array.Length)
            {
                for (int j = 0; j < array.Length; j++)
                {
                    // In a four-run, touching a cell that already received a special piece in this
                    // call cancels creation, so two crossing four-runs do not both spawn one. Runs
                    // of five or more ignore this.
                    if (array.Length < 5 && createSpecialPieceDic.ContainsValue(array[j]))
                    {
                        num = -2;
                        break;
                    }

                    PieceBase pieceBase = GetPieceBase(array[j]);
                    // A four-run that contains an AT-field candidate creates no beam, leaving that
                    // cell to the AT-field piece.
                    if (pieceBase != null && array.Length <= 4 && isATPiece(pieceBase))
                    {
                        num = -2;
                        break;
                    }

                    if (pieceBase == null)
                    {
                        continue;
                    }

                    // A piece whose DeleteFlag is above 10 chooses the spot for the special piece,
                    // overriding the default position.
                    if (10 < pieceBase.DeleteFlag)
                    {
                        num = j;
                        break;
                    }
                }

                if (num == -1)
                {
                    // Default spots are the second cell of a four-run or the middle of a longer
                    // run, such as index 2 of 5 or index 3 of 6.
                    if (array.Length == 4)
                    {
                        num = 1;
                        if (array.Length == 4)
                        {
                            // The gap between the first two indices picks the beam direction: 1
                            // gives Vertical, fieldHeight gives Horizon, and any other gap leaves
                            // it null.
                            var diff = Mathf.Abs(array[0] - array[1]);
                            if (diff == 1)
                                freeFallBeamPieceDir = BeamPiece.Direction.Vertical;
                            else if (diff == fieldWidth)
                                freeFallBeamPieceDir = BeamPiece.Direction.Horizon;
                        }
                    }
                    else if (5 <= array.Length)
                    {
                        num = array.Length / 2;
                    }
                }
                else if (num == -2)
                {
                    num = -1;
                }
            }

            // Every non-null piece in the run goes into this set, including pieces that cannot
            // move, so chain count, combo voice and damage see the whole run.
            HashSet<PieceBase> hashSet = new HashSet<PieceBase>();
            for (int k = 0; k < array.Length; k++)
            {
                int index = array[k];
                PieceBase deletePiece = GetPieceBase(index);
                if (deletePiece == null)
                {
                    continue;
                }

                hashSet.Add(deletePiece);
                // Pieces that cannot move are counted but neither removed nor replaced.
                if (!CheckPieceMovable(index))
                {
                    continue;
                }

                SpecialPieceType type = SpecialPieceType.Normal;
                // Only one cell per run becomes the beam or impact piece, because num is reset
                // after use. The AT-field test runs only while no spot is pending, that is in runs
                // without a special spot or for cells after it.
                if (num != -1)
                {
                    if (k == num)
                    {
                        type = (array.Length == 4 ? SpecialPieceType.Beam : SpecialPieceType.Impact);
                        num = -1;
                    }
                }
                else if (isATPiece(deletePiece))
                {
                    type = SpecialPieceType.ATField;
                }

                // Builds the special piece for this cell and records it with its index. For a
                // four-run, the beam direction is first added to the source piece's DeleteFlag
                // before CreateSpecialPiece is handed that piece.
                Func<PieceBase> createBoostPieceFunc = delegate
                {
                    if (freeFallBeamPieceDir.HasValue)
                    {
                        deletePiece.DeleteFlag += (int)freeFallBeamPieceDir.Value;
                    }

                    PieceBase pieceBase2 = CreateSpecialPiece(index, deletePiece, type);
                    createSpecialPieceDic.Add(pieceBase2, index);
                    return pieceBase2;
                };

                PieceBase pieceBase;
                // The cell holds a special piece created by an earlier run in this call. A Normal
                // one is left alone. Otherwise it is replaced only when the new type's enum value
                // is not lower, and the old creation is destroyed and swapped out on the board.
                if (createSpecialPieceDic.ContainsKey(deletePiece))
                {
                    if (deletePiece.SpecialPieceType == SpecialPieceType.Normal)
                    {
                        continue;
                    }

                    if ((int)type < (int)deletePiece.SpecialPieceType)
                    {
                        continue;
                    }

                    createSpecialPieceDic.Remove(deletePiece);
                    pieceBase = createBoostPieceFunc();
                    DirectPieceDestroy(deletePiece, false);
                    SetPiece(index, pieceBase);
                }
                else
                {
                    if (type != SpecialPieceType.Normal)
                    {
                        pieceBase = createBoostPieceFunc();
                    }
                    else
                    {
                        pieceBase = null;
                    }

                    // Marks cells standing on amber fields with their index and other cells with
                    // -1. Slots for pieces skipped earlier keep the array default of 0.
                    if (GetField(index).IsAmber())
                    {
                        amberDeletedIndexArray[k] = index;
                        Debug.Log("check:amber " + index);
                    }
                    else
                    {
                        amberDeletedIndexArray[k] = -1;
                    }

                    // If the matched piece was already special, the new piece is discarded and the
                    // old special piece breaks normally, so its own effect runs. Otherwise the
                    // plain piece counts for quest progress and is swapped in place for the new
                    // special piece.
                    if (pieceBase != null)
                    {
                        if (deletePiece.SpecialPieceType != SpecialPieceType.Normal)
                        {
                            DirectPieceDestroy(pieceBase, false);
                            PieceNormalDelete(deletePiece);
                        }
                        else
                        {
                            SendDeletePieceToQuestProgress(deletePiece);
                            DeleteConcreteOrErosion(deletePiece);
                            DirectPieceDestroy(deletePiece, false);
                            SetPiece(index, pieceBase);
                        }
                    }
                    else
                    {
                        // No special piece is involved, so the piece is simply removed.
                        PieceNormalDelete(deletePiece);
                    }
                }
            }

            // Counts slots that are not -1, meaning amber cells plus any slots left at 0.
            int num2 = 0;
            foreach (int num3 in amberDeletedIndexArray)
            {
                if (num3 == -1)
                {
                    continue;
                }

                num2++;
            }

            // When that count is exactly one less than the run length and the run is longer than
            // three, the same run is deleted again one frame later. Example: a five-run with four
            // counted slots triggers a second pass.
            if (num2 + 1 == array.Length && 3 < array.Length)
            {
                List<int[]> list = new List<int[]>();
                list.Add(array);
                StartCoroutine(PieceDeleteCoroutine(list));
            }

            // Chain, combo voice, score, fever and damage are applied once per run, so two runs in
            // one call are scored separately, each with the chain count as it stands at that
            // point.
            AddingChainCount(hashSet);
            var comboPiece = GetPlayComboPiece(hashSet);
            PlayComboVoice(comboPiece);
            scoreManager.Add(array.Length, chainCount, Singleton<TestGlobalData>.Instance.gameDifficulty, _inScoreUpTimeBySkill, _inFeverFlg);
            CheckFeverMode(1);
            battleManager.AddDamage(hashSet, chainCount, chargeCount);
        }

        // Deferred beams fire last, after every run has been resolved and scored.
        if (laterBreakBeamPieceList.Count != 0)
        {
            foreach (PieceBase piece in laterBreakBeamPieceList)
            {
                PieceBreak(piece);
            }
        }
    }

    /// <summary>
    /// Waits one frame before deleting, so the resulting breaks start after the current PieceDelete
    /// call has returned.
    /// </summary>
    private IEnumerator PieceDeleteCoroutine(List<int[]> deleteList)
    {
        yield return null;
        this.PieceDelete(deleteList);
        yield break;
    }

    private void MoveEndPieceDamage(GameObject numgrid)
    {
        Destroy(numgrid.gameObject);
        numgrid = null;
    }

    ///<summary>
    /// 落下後再度ピースに消去できるものがあるか調査
    ///</summary>
    private bool AfterPieceDeleteReconfirmation()
    {
        // Searches the settled board for runs. If any exist, they are deleted and a refill starts,
        // and isDeletePiece records whether a cascade is under way.
        List<int[]> list = new List<int[]>();
        CheckDeletePossibleIndex(ref list);
        if (list.Count != 0)
        {
            PieceDelete(list);
            PieceRegenerate();
            list.Clear();
            isDeletePiece = true;
            return true;
        }
        isDeletePiece = false;
        return false;
    }

    /// <summary>
    /// Returns the absolute vertical distance divided by flowPieceAnimationSpeed, so the tween
    /// value grows with the height of the drop. Example: moving from y 300 to y 120 with a speed of
    /// 900 gives 0.2. Horizontal distance is ignored.
    /// </summary>
    private float GetFlowPieceAnimationSpeed(Vector2 currentPosition, Vector2 targetPosition)
    {
        float ret = (currentPosition.y - targetPosition.y) / flowPieceAnimationSpeed;
        if (ret < 0)
        {
            ret *= -1;
        }
        return ret;
    }
    /// <summary>
    /// Polls every frame until no piece is waiting to finish breaking, then runs the callback, so
    /// refills never start while break animations are pending.
    /// </summary>
    private IEnumerator PieceRegenerateBreakWait(Action callback)
    {
        while (breakWaitPieceList.Count != 0)
        {
            yield return null;
        }
        callback();
        yield break;
    }
    /// <summary>
    /// Sets up an initial drop. Each piece is lifted by an offset that grows by 30 per column, so
    /// columns further right start higher and fall longer. It is then tweened to its field, with
    /// FlowPieceCallback given the piece and true.
    /// </summary>
    private void PieceRegenerateStart()
    {
        for (int y = 0; y < fieldHeight; y++)
        {
            for (int x = 0; x < fieldWidth; x++)
            {
                int pieceIndex = y * fieldWidth + x;
                Field field = GetField(pieceIndex);
                PieceBase newPiece = this.pieces[x + y * fieldWidth];
                if (newPiece == null)
                {
                    continue;
                }
                newPiece.transform.localPosition += new Vector3(44, x * 30 + pieceSize * fieldHeight / 2f, 0);
                this.SetPiece(pieceIndex, newPiece);
                this.SetPieceStateActive(newPiece, PieceState.Fallen);

                Vector3 targetPosition = field.transform.localPosition + new Vector3(44, 45, 0);
                EventDelegate fallCallback = new EventDelegate(this, "FlowPieceCallback");
                fallCallback.parameters[0].value = newPiece;
                fallCallback.parameters[1].value = true;
                newPiece.TwnPosBegin(GetFlowPieceAnimationSpeed(newPiece.transform.localPosition, targetPosition),
                                  targetPosition,
                                  fallCallback);
            }
        }
    }

    /// <summary>
    /// Endless per-column worker. It runs PieceRegenerateCoroutine for each queued request and
    /// dequeues only after that run completes, so a non-empty queue also means the column is busy.
    /// It then waits a frame and starts a fresh copy of itself.
    /// </summary>
    private IEnumerator PieceRegenerateCoroutineWait(int x)
    {
        while (pieceRegenerateQueueList[x].Count > 0)
        {
            yield return StartCoroutine(PieceRegenerateCoroutine(x));
            pieceRegenerateQueueList[x].Dequeue();
        }
        yield return null;
        StartCoroutine(PieceRegenerateCoroutineWait(x));
    }

    /// <summary>
    /// Queues one refill request per column and starts the diagonal slip check unless one is
    /// already running. Unless isNotWait is set, it first waits until every breaking piece has
    /// finished.
    /// </summary>
    private void PieceRegenerate(bool isNotWait = false)
    {
        Action afterConfirmPieceActionProc = () =>
        {
            LockDeletableHint();
            int num = -1;
            // One column taken from superCrossBeamColumnQueue excludes itself and both neighbours
            // from this round; for example, 3 skips columns 2, 3 and 4. Only one entry is consumed
            // per call.
            if (superCrossBeamColumnQueue.Count != 0)
            {
                num = superCrossBeamColumnQueue.Dequeue();
            }
            for (int x2 = 0; x2 < fieldWidth; x2++)
            {
                if (num == -1 || (num - 1) > x2 || num + 1 < x2)
                {
                    pieceRegenerateQueueList[x2].Enqueue(x2);
                }
            }
            // isExclusivePieceDiagonalSlip keeps a second slip check from starting while one is in
            // progress.
            if (!isExclusivePieceDiagonalSlip)
            {
                StartCoroutine(PieceDiagonalSlipCheckWait());
            }
        };
        if (isNotWait)
        {
            afterConfirmPieceActionProc();
        }
        else
        {
            StartCoroutine(PieceRegenerateBreakWait(afterConfirmPieceActionProc));
        }
    }

    private IEnumerator PieceDiagonalSlipCheckWait()
    {
        // The flag is set before any waiting, so PieceRegenerate calls made meanwhile do not start
        // another check.
        isExclusivePieceDiagonalSlip = true;
        int i = 0;
        do
        {
            if (pieceRegenerateQueueList[i].Count > 0)
            {
                i = 0;
                yield return null;
            }
            else
            {
                i++;
            }
        }
        while (i < fieldWidth);
        yield return StartCoroutine(PieceDiagonalSlipCheck());
        yield break;
    }

    /// <summary>
    /// Steps through the board from pieceIndex in strides of fieldWidth up to the last cell.
    /// Returns true if any field on that path stops falling pieces from passing through.
    /// </summary>
    private bool HasBlockedPiece(int pieceIndex)
    {
        for (int nowIndex = pieceIndex; nowIndex < fieldWidth * fieldHeight; nowIndex += fieldWidth)
        {
            Field checkField = GetField(nowIndex);
            if (!checkField.IsSlippedThroughFallenPiece())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Fills one empty refillable cell whose straight refill is blocked, using a piece beside the
    /// cell above it, then ends the pass. Columns come from impossibleSlippedThroughIndexList.
    /// slipPieceIndex ends as -1 for no slip, -2 when the chosen piece was still breaking, or the
    /// index the piece moved from.
    /// </summary>
    private IEnumerator PieceDiagonalSlipCheck()
    {
        yield return null;
        int prevX = -1;
        int removeSlipPiece = -1;
        int slipPieceIndex = -1;

        foreach (int slippedThroughPieceIndex in impossibleSlippedThroughIndexList)
        {
            int x2 = slippedThroughPieceIndex % fieldWidth;

            // If an entry's column no longer contains any blocking field, the entry is stale: it
            // is kept in removeSlipPiece, the scan stops, and the entry is removed from the list
            // at the end.
            for (int y = 0; y < fieldHeight; y++)
            {
                int currentIndex = y * fieldWidth + x2;
                Field field = GetField(currentIndex);
                if (!field.IsSlippedThroughFallenPiece())
                {
                    removeSlipPiece = currentIndex;
                }
            }
            if (removeSlipPiece == -1)
            {
                removeSlipPiece = slippedThroughPieceIndex;
                break;
            }
            removeSlipPiece = -1;

            // A column already handled for the previous entry is not scanned twice in a row.
            if (x2 == prevX)
            {
                continue;
            }

            int y2 = 0;
            while (y2 < fieldHeight)
            {
                int currentIndex = y2 * fieldWidth + x2;
                // Only empty cells on refillable fields are gaps. A slip is needed only when the
                // cell above is empty or blocking and has a blocker in its column.
                if (GetPieceBase(currentIndex) == null && GetField(currentIndex).IsRefillable())
                {
                    int upperIndex = currentIndex + fieldWidth;
                    if (upperIndex < fieldWidth * fieldHeight && (GetPieceBase(upperIndex) == null || !GetField(upperIndex).IsSlippedThroughFallenPiece()) && HasBlockedPiece(upperIndex))
                    {
                        // flag true tries the left neighbour of the upper cell and false the right
                        // one. Indices outside that row are rejected, so a slip never wraps into
                        // another row. The loop ends early on the first neighbour holding a piece
                        // on a refillable field.
                        bool flag = true;
                        int upperIndex_Y = upperIndex / fieldWidth;
                        do
                        {
                            slipPieceIndex = upperIndex + (flag ? -1 : 1);

                            if (slipPieceIndex < upperIndex_Y * fieldWidth || slipPieceIndex >= upperIndex_Y * fieldWidth + fieldWidth)
                            {
                                slipPieceIndex = -1;
                            }

                            if (slipPieceIndex != -1 && GetField(slipPieceIndex).IsRefillable() && GetPieceBase(slipPieceIndex) != null)
                            {
                                break;
                            }

                            if (warpzoneList.Count != 0)
                            {
                                foreach (StageData.WarpZoneSet warpzone in warpzoneList)
                                {
                                    if (warpzone.ExitIndex % 7 == slipPieceIndex % 7)
                                    {
                                        slipPieceIndex = -1;
                                    }
                                }
                            }
                            slipPieceIndex = -1;

                            flag = !flag;
                        }
                        while (!flag);

                        if (slipPieceIndex != -1)
                        {
                            PieceBase slipPiece = GetPieceBase(slipPieceIndex);

                            // Waits frame by frame until the chosen piece is idle. If it is
                            // breaking, slipPieceIndex becomes -2, and the piece's destroy
                            // callback clears the exclusivity flag and requests a new refill,
                            // taking over the retry.
                            while (slipPiece == null || !slipPiece.CheckPieceStateFlag(PieceState.Wait))
                            {
                                if (slipPiece != null)
                                {
                                    if (slipPiece.CheckPieceStateFlag(PieceState.ProvisionalBreak) || slipPiece.CheckPieceStateFlag(PieceState.Break))
                                    {
                                        slipPieceIndex = -2;
                                        slipPiece.SetDestroyCallback(delegate ()
                                        {
                                            isExclusivePieceDiagonalSlip = false;
                                            PieceRegenerate();
                                        });
                                    }
                                }

                                yield return null;
                                slipPiece = GetPieceBase(slipPieceIndex);
                            }

                            // With -2, the slip is abandoned if the empty cell has been filled in
                            // the meantime.
                            if (slipPieceIndex == -2 && pieces[currentIndex] != null)
                            {
                                break;
                            }

                            // The board arrays move the piece first; the fall animation follows
                            // only if the piece is idle.
                            SetPiece(currentIndex, slipPiece);
                            RemovePiece(slipPieceIndex);
                            if (slipPiece.CheckPieceStateFlag(PieceState.Wait))
                            {
                                PieceDiagonalSlip(currentIndex);
                            }
                            break;
                        }
                    }
                }
                y2++;
            }

            if (slipPieceIndex != -1)
            {
                break;
            }

            prevX = x2;
        }

        // A stale entry is removed and the whole check restarts. Otherwise, unless a breaking
        // piece has taken over the retry, the flag is cleared, and a completed slip triggers an
        // immediate refill so the cell it left is filled.
        if (removeSlipPiece != -1)
        {
            impossibleSlippedThroughIndexList.Remove(removeSlipPiece);
            StartCoroutine(PieceDiagonalSlipCheck());
        }
        else if (slipPieceIndex != -2)
        {
            isExclusivePieceDiagonalSlip = false;
            if (slipPieceIndex != -1)
            {
                PieceRegenerate(true);
            }
        }
        yield break;
    }

    /// <summary>
    /// Animates a piece that has already been moved in the board arrays. Its old tween callback is
    /// dropped so it cannot fire, and it is tweened to its new field with FlowPieceCallback.
    /// </summary>
    private void PieceDiagonalSlip(int slipPieceIndex)
    {
        LockDeletableHint();
        PieceBase piece = GetPieceBase(slipPieceIndex);
        piece.SetAttributeAnimation(PieceBase.PieceAnimation.Idling);
        piece.DeleteTwnPosCallback();
        ///<summary>
        /// 落下したアニメーションのコールバック
        ///</summary>

        SetPieceStateActive(piece, PieceState.Fallen);
        Vector3 targetPosition = GetField(slipPieceIndex).transform.localPosition + new Vector3(44, 45, 0);
        EventDelegate pieceSlipCallback = new EventDelegate(this, "FlowPieceCallback");
        pieceSlipCallback.parameters[0].value = piece;
        piece.TwnPosBegin(GetFlowPieceAnimationSpeed(piece.transform.localPosition, targetPosition), targetPosition, pieceSlipCallback);
    }

    /// <summary>
    /// Runs one frame later and continues only when every piece is in the Wait state, so runs are
    /// looked for only on a settled board.
    /// </summary>
    private IEnumerator FlowPieceDelete()
    {
        yield return null;

        foreach (PieceBase piece in pieces)
        {
            if (piece == null)
            {
                continue;
            }
            if (!piece.CheckPieceStateFlag(PieceState.Wait))
            {
                yield break;
            }
        }

        // Applies the state table to non-null pieces in board order. parseIndex advances only for
        // non-null pieces, and an entry of 1 leaves that piece's state unchanged.
        int parseIndex = 0;
        byte[] pieceStateTable = SetPieceStateTable();
        if (SetPieceStateTable() != null)
        {
            foreach (PieceBase piece2 in pieces)
            {
                if (piece2 != null)
                {
                    if (pieceStateTable[parseIndex] != 1)
                    {
                        SetPieceStateActive(piece2, (PieceState)pieceStateTable[parseIndex]);
                    }
                    parseIndex++;
                }
            }
        }

        if (AfterPieceDeleteReconfirmation())
        {
            yield break;
        }
        yield break;
    }

    /// <summary>
    /// ピースの属性判断
    /// </summary>
    private bool PieceAttributeSameCheck(int checkIndex, int targetIndex)
    {
        // Two cells match only when both hold a piece, both fields can hold pieces and the
        // attributes are equal; an empty cell never matches.
        PieceBase checkPiece = GetPieceBase(checkIndex);
        PieceBase targetPiece = GetPieceBase(targetIndex);
        if (checkPiece == null || targetPiece == null)
        {
            return false;
        }

        if (GetField(checkIndex).IsCanExistPiece() && GetField(targetIndex).IsCanExistPiece() && checkPiece.Attribute == targetPiece.Attribute)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True only when both fields can hold pieces and both pieces are special, that is not Normal.
    /// </summary>
    private bool SpecialPieceAdjacentCheck(int checkIndex, int targetIndex)
    {
        if (GetField(checkIndex).IsCanExistPiece() && GetField(targetIndex).IsCanExistPiece() && GetPieceBase(checkIndex).SpecialPieceType != SpecialPieceType.Normal && GetPieceBase(targetIndex).SpecialPieceType != SpecialPieceType.Normal)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Waits until the impact's outCount reaches 14, then breaks the impact. It either clears the
    /// affected pieces itself or hands them to ExeReplaceSpecialPieceList, and finally waits 0.3
    /// seconds and refills.
    /// </summary>
    private IEnumerator ImpactDeployment(ImpactPiece impact, List<PieceBase> deleteList, bool isSpecialReplace = false)
    {
        while (14 > impact.outCount)
        {
            yield return 1;
        }
        if (impact != null)
        {
            PieceBreak(impact);
        }
        if (!isSpecialReplace)
        {
            // The first non-special attribute found becomes the target attribute for every later
            // impact piece in the list; impacts met before one is found receive null. Pieces that
            // are already firing are skipped.
            StageData.PieceAttribute? checkAttribute = null;
            foreach (PieceBase piece in deleteList)
            {
                if (piece == null)
                {
                    continue;
                }

                if (piece.IsDuringInvocation())
                {
                    continue;
                }

                if (checkAttribute == null && !piece.IsSpecialAttributes())
                {
                    checkAttribute = piece.Attribute;
                }

                if (piece.SpecialPieceType == SpecialPieceType.Impact)
                {
                    PieceBreak(piece, checkAttribute);
                }
                else
                {
                    PieceBreak(piece);
                    DeleteConcreteOrErosion(piece);
                }
            }

            // The whole list counts as one clear for chain, score, fever and damage.
            AddingChainCount(deleteList);
            PlayComboVoice(impact);
            scoreManager.Add(deleteList.Count, chainCount, Singleton<TestGlobalData>.Instance.gameDifficulty, _inScoreUpTimeBySkill, _inFeverFlg);
            CheckFeverMode(1);
            battleManager.AddDamage(deleteList, chainCount, chargeCount);
            impactflag = false;
        }
        else
        {
            // This coroutine is started but not awaited, so the refill below can begin while
            // replacements are still firing; impactflag stays set until that coroutine ends.
            StartCoroutine(ExeReplaceSpecialPieceList(deleteList));
        }
        yield return new WaitForSeconds(0.3f);
        PieceRegenerate();
        yield break;
    }

    ///<summary>
    /// 特殊ピースの交換時、下から順に芸を落として発動する
    ///</summary>
    private IEnumerator ExeReplaceSpecialPieceList(List<PieceBase> exeSpecialPieceList)
    {
        // Fires the listed special pieces one at a time, scanning from the highest row index down
        // and left to right within each row. Each waits until its blast has finished before the
        // next. Pieces not in the list or already firing are skipped, and the list is cleared
        // afterwards.
        for (int y = fieldHeight - 1; y >= 0; y--)
        {
            for (int x = 0; x < fieldWidth; x++)
            {
                int index = y * fieldWidth + x;
                PieceBase piece = GetPieceBase(index);
                if (piece == null)
                {
                    continue;
                }
                if (!exeSpecialPieceList.Contains(piece))
                {
                    continue;
                }
                if (piece.IsDuringInvocation())
                {
                    continue;
                }
                PieceBreak(piece);
                yield return StartCoroutine(SpecialPieceBlastWaitUntilFinish(piece));
            }
        }
        exeSpecialPieceList.Clear();
        impactflag = false;
        yield break;
    }

    ///<summary>
    /// ImpactPiece爆発時に起動する衝撃ピースの発動処理
    ///</summary>
    public void OnSecondImpactByBreak(SecondImpactPiece explosionPiece)
    {
        // Hands the follow-up impact to the OnSecondImpact coroutine so the caller returns at
        // once.
        StartCoroutine(OnSecondImpact(explosionPiece));
    }

    ///<summary>
    /// ドロップタイプが on_clear のものが落ちきった時、クリアさせるかチェック
    ///</summary>
    private void CheckDropPiece(PieceBase piece)
    {
        // A drop piece resting on an index listed in fieldBottomList is marked Break. It is added
        // to the break-wait list so refills hold off, and tweened down by one pieceSize to
        // FlowDropPieceCallback. Null entries in the list never match.
        if (fieldBottomList == null)
        {
            return;
        }
        if (piece.GetComponent<PieceBase>().Attribute == StageData.PieceAttribute.DropPiece)
        {
            int? num = fieldBottomList.Find((int? index) => index.GetValueOrDefault() == this.GetPieceIndex(piece) && index != null);
            if (num != null)
            {
                piece.SetPieceStateFlag(PieceState.Break);

                this.AddBreakWaitPiece(piece.gameObject);
                EventDelegate fallCallback = new EventDelegate(this, "FlowDropPieceCallback");
                fallCallback.parameters[0].value = piece;
                Transform pieceTransform = piece.transform;
                Vector2 targetPosition = new Vector2(pieceTransform.localPosition.x, pieceTransform.localPosition.y - pieceSize);
                piece.TwnPosBegin(this.GetFlowPieceAnimationSpeed(pieceTransform.localPosition, targetPosition), targetPosition, fallCallback);
                return;
            }
        }
    }

    /// <summary>
    /// Polls every frame. If the piece has left the board arrays, the refill for entranceIndex % 7
    /// restarts at once. Otherwise it waits until the piece sits idle exactly on the entrance field
    /// position with no bombed pieces pending, then warps it and restarts that refill.
    /// </summary>
    private IEnumerator WaitPieceWarp(PieceBase piece, int entranceIndex, int exitIndex, int startingIndex, int checkIndex)
    {
        while (true)
        {
            if (!pieces.Contains(piece))
            {
                StartCoroutine(PieceRegenerateCoroutine(entranceIndex % 7));
                yield break;
            }
            if (piece.transform.localPosition == GetField(entranceIndex).transform.localPosition + new Vector3(44, 45, 0) && piece.CheckPieceStateFlag(PieceState.Wait) && bombedPieceListDic.Count == 0)
            {
                break;
            }
            yield return null;
        }
        PieceWarp(piece, entranceIndex, exitIndex, startingIndex, checkIndex);
        StartCoroutine(PieceRegenerateCoroutine(entranceIndex % 7));
    }

    /// <summary>
    /// Does nothing when checkIndex is occupied. Otherwise the board arrays change at once: the
    /// entrance is cleared, the piece is set at startingIndex and checkIndex is cleared when
    /// different. Meanwhile the piece falls one pieceSize and shrinks to zero over 0.1 seconds, and
    /// WarpMove_Fall receives all five values when the fall ends.
    /// </summary>
    private void PieceWarp(PieceBase piece, int entranceIndex, int exitIndex, int startingIndex, int checkIndex)
    {
        if (GetPieceBase(checkIndex) != null)
        {
            return;
        }

        Transform pieceTransform = piece.transform;
        SetPieceStateActive(piece, PieceState.Fallen);
        EventDelegate fallCallback = new EventDelegate(this, "WarpMove_Fall");
        fallCallback.parameters[0].value = piece;
        fallCallback.parameters[1].value = entranceIndex;
        fallCallback.parameters[2].value = exitIndex;
        fallCallback.parameters[3].value = startingIndex;
        fallCallback.parameters[4].value = checkIndex;

        // Plays the Warp clip of the entrance field's warp-in animation, found by its child path.
        fieldsParent.transform.FindChild(entranceIndex + "_2/Background/WarpZone_In(Clone)/Swf").GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Warp");
        Vector2 targetPosition = new Vector2(pieceTransform.localPosition.x, pieceTransform.localPosition.y - pieceSize);

        piece.DeleteTwnPosCallback();
        piece.TwnPosBegin(GetFlowPieceAnimationSpeed(pieceTransform.localPosition, targetPosition), targetPosition, fallCallback);

        TweenScale.Begin(piece.gameObject, 0.1f, Vector3.zero);

        RemovePiece(entranceIndex);
        SetPiece(startingIndex, piece);

        if (startingIndex != checkIndex)
        {
            RemovePiece(checkIndex);
        }
    }

    /// <summary>
    /// Spreads erosion by at most one cell per call while addErosion is positive. If breakErosion
    /// is set, this call spreads nothing and only resets the flag.
    /// </summary>
    private void PieceErosion()
    {
        if (addErosion == 0)
        {
            return;
        }

        if (!breakErosion && (erosionIndexList.Count > 0))
        {
            int prevIndex = 0;
            int index = 0;
            int num2 = 0;
            Field checkField = null;
            PieceBase checkPiece = null;
            int checkIndex2 = 0;
            Field checkField2 = null;
            PieceBase checkPiece2 = null;
            int checkIndex3 = 0;
            Field checkField3 = null;
            PieceBase checkPiece3 = null;
            int checkIndex4 = 0;
            Field checkField4 = null;
            PieceBase checkPiece4 = null;

            foreach (int i in erosionIndexList)
            {
                prevIndex = i;
                // Flips the row order for stageInfo.FieldList: i 3 gives 6*7+3 = 45 and i 45 gives
                // 0*7+3 = 3. Only the first entry is taken, and it serves as the template for
                // every new erosion field.
                index = (6 - (i / 7)) * 7 + (i % 7);

                if (erosionField.Count == 0)
                {
                    erosionField.Add(stageInfo.FieldList[index]);
                }

                // Neighbours are tried in the order below, left, right, above. The first one
                // holding a piece on a refillable field loses its piece, becomes an erosion field
                // and ends the search.
                num2 = i - 7;
                ///<summary>
                /// 下側
                ///</summary>   
                if (num2 >= 0)
                {
                    checkField = GetField(num2);
                    checkPiece = GetPieceBase(num2);
                    if (checkPiece != null && checkField.IsRefillable() && num2 > 0)
                    {
                        RemovePiece(num2);
                        PieceDestroy(checkPiece, false);
                        checkField.SetErosionField();
                        checkField.Initialize(num2, erosionField[0], this);

                        addErosion--;
                        break;
                    }
                }

                checkIndex2 = i - 1;
                ///<summary>
                /// 左側
                ///</summary>   
                if (checkIndex2 >= 0)
                {
                    checkField2 = GetField(checkIndex2);
                    checkPiece2 = GetPieceBase(checkIndex2);
                    // i % 7 != 0 stops the left step from wrapping into the previous row; the
                    // right check below uses i % 7 != 6 in the same way.
                    if (checkPiece2 != null && checkField2.IsRefillable() && i % 7 != 0 && checkIndex2 > 0)
                    {
                        RemovePiece(checkIndex2);
                        PieceDestroy(checkPiece2, false);
                        checkField2.SetErosionField();
                        checkField2.Initialize(checkIndex2, erosionField[0], this);

                        addErosion--;
                        break;
                    }
                }

                checkIndex3 = i + 1;
                ///<summary>
                /// 右側
                ///</summary>   
                checkField3 = GetField(checkIndex3);
                checkPiece3 = GetPieceBase(checkIndex3);
                if (checkPiece3 != null && checkField3.IsRefillable() && i % 7 != 6 && checkIndex3 < fieldHeight * fieldWidth)
                {
                    RemovePiece(checkIndex3);
                    PieceDestroy(checkPiece3, false);
                    checkField3.SetErosionField();
                    checkField3.Initialize(checkIndex3, erosionField[0], this);

                    addErosion--;
                    break;
                }

                checkIndex4 = i + 7;
                ///<summary>
                /// 上側
                ///</summary>   
                checkField4 = GetField(checkIndex4);
                checkPiece4 = GetPieceBase(checkIndex4);
                if (checkPiece4 != null && checkField4.IsRefillable() && checkIndex4 < fieldHeight * fieldWidth)
                {
                    RemovePiece(checkIndex4);
                    PieceDestroy(checkPiece4, false);
                    checkField4.SetErosionField();
                    checkField4.Initialize(checkIndex4, erosionField[0], this);

                    addErosion--;
                    break;
                }
            }
            // The entry visited last moves to the end of the list, so a source that just spread
            // goes behind the others: [10, 20] becomes [20, 10] after 10 spreads. When nothing
            // spread, the last entry is moved and the order stays the same.
            erosionIndexList.Remove(prevIndex);
            erosionIndexList.Add(prevIndex);
            OnCheckDeletableHint();
        }
        else
        {
            breakErosion = false;
        }
    }

    /// ピースを消す振りをするフィールド
    private void DeleteConcreteOrErosion(PieceBase deletePiece)
    {
        // Reads the board index from the first two characters of the piece's object name: "5_"
        // gives 5 and "23" gives 23. It then cracks any concrete or erosion field directly above,
        // below, left or right of it.
        int pieceIndex = 0;
        string objName = deletePiece.name.Substring(0, 2);
        if (objName.Substring(1) == "_")
        {
            pieceIndex = int.Parse(objName.Substring(0, 1));
        }
        else
        {
            pieceIndex = int.Parse(objName);
        }

        ///<summary>
        /// 上下
        ///</summary>
        Field UpField = GetField(pieceIndex + 7);
        Field BottomField = GetField(pieceIndex - 7);
        ///<summary>
        /// 左右
        ///</summary>   
        Field RightField = GetField(pieceIndex + 1);
        Field LeftField = GetField(pieceIndex - 1);

        if (UpField != null)
        {
            if (UpField.IsConcrete() || UpField.IsErosion())
            {
                UpField.FieldBreak(UpField.gameObject);
            }
        }

        if (BottomField != null)
        {
            if (BottomField.IsConcrete() || BottomField.IsErosion())
            {
                BottomField.FieldBreak(BottomField.gameObject);
            }
        }

        // The row-edge checks stop a piece at index % 7 == 6 from cracking the next row's first
        // cell (index 13 skips 14), and a piece at index % 7 == 0 from cracking the previous row's
        // last cell.
        if (RightField != null)
        {
            if (RightField.IsConcrete() || RightField.IsErosion())
            {
                if ((pieceIndex + 1) % 7 != 0)
                {
                    RightField.FieldBreak(RightField.gameObject);
                }
            }
        }

        if (LeftField != null)
        {
            if (LeftField.IsConcrete() || LeftField.IsErosion())
            {
                if ((pieceIndex - 1) % 7 != 6)
                {
                    LeftField.FieldBreak(LeftField.gameObject);
                }
            }
        }
    }

    ///<summary>
    ///(強制)ピースを消す振りをするフィールド
    ///</summary>
    private void DeleteConcreteOrErosionAll()
    {
        // Breaks every concrete or erosion field whose index is in erosionIndexList, with no
        // adjacency needed; null fields are skipped.
        foreach (int i in erosionIndexList)
        {
            Field checkField = GetField(i);

            if (checkField != null)
            {
                if (checkField.IsConcrete() || checkField.IsErosion())
                {
                    checkField.FieldBreak(checkField.gameObject);
                }
            }
        }
    }
}
