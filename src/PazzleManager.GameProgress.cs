/*
 * Runs the end-of-stage flow of the puzzle board through a per-frame progress event that each
 * handler swaps out with SetGameProgressManagementEvent, plus coroutines for the slower steps.
 * After a clear, the board is left to settle. Divide, second-impact and other special pieces are
 * then fired, leftover turns or skill stock are turned into beam pieces one at a time, and the
 * clear result is sent. Several coroutines share one settle check, which passes on a full board
 * that stays stopped for a few frames or on a snapshot of the piece list that stays unchanged for
 * four seconds. Countdown handlers drive the clear and failure cut-ins, and helpers handle the
 * banners, the counter and the send-progress window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using StageData;
using Framework.Utils;

public partial class PazzleManager : MonoBehaviour {
    // ===== 使いまわしたり進行に注目したり難易度での表示変化などを分けたりのごちゃまぜ領域 =====

	#region 最後の三色ラッシュ
	private IEnumerator OnTwoColorPieceInLastBonus(int pieceIndex) {
        yield return new WaitForSeconds(0.01f);
        int piecenum = 0;
        List<PieceBase> deleteList = new List<PieceBase>();
        PieceBase currentPiece = GetPieceBase(pieceIndex);
        // The divide piece that started this bonus is broken before the board is scanned.
        PieceBreak(currentPiece);
        GameObject DivideTelop = Resources.Load("Pazzle/Prefabs/DivideTelop") as GameObject;
        // The banner is parented under the gauge frame and scaled in from zero; it is found again
        // by its clone name once recolouring is done.
        GameObject telop = NGUITools.AddChild(battleManager.transform.Find("Camera/PartsPanel/CounterManager/NumberSprites/TimeGauge/Pazzle_waku").gameObject, DivideTelop);
        TweenScale telopscale = telop.GetComponent<TweenScale>();
        telopscale.ResetToBeginning();
        telopscale.from = Vector3.zero;
        telopscale.to = Vector3.one;
        telopscale.enabled = true;
        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_PUZZLE_DEVIDE);
        // Walks the board one row of seven at a time, from the last row back to the first: i =
        // 0..6 gives indices 42..48, and i = 8 gives 5*7+1 = 36. Only Normal pieces that are not
        // firing and are in Wait or Fallen are collected, and each is set to the wait animation.
        for(var i=0;i<pieces.Count;i++){
				int PieceChangeRound = 7-i/7-1;
			    int Piecenum = PieceChangeRound*7 + i%7;
                PieceBase piece = pieces[Piecenum];
                if (piece == null) continue;
                if (piece.IsDuringInvocation()) continue;
                if (piece.SpecialPieceType != SpecialPieceType.Normal) continue;
                if (!piece.CheckPieceStateFlag(PieceState.Wait) && !piece.CheckPieceStateFlag(PieceState.Fallen)) continue;
                piece.SetAttributeAnimation(PieceBase.PieceAnimation.Wait, false, 1);
                deleteList.Add(piece);
        }
        // Unity's integer Random.Range excludes its upper bound, so the two attributes come from
        // 1–2 and from 4–6 and can never match.
        int piecekind = UnityEngine.Random.Range(1, 3);
        int piecekind2 = UnityEngine.Random.Range(4, 7);
		StageData.PieceAttribute? cacheAttr = null;
        foreach (PieceBase piece in deleteList) {
            // piecenum counts every list entry, including those skipped below, so the alternation
            // follows list position: entry 1 gets piecekind2, entry 2 gets piecekind, and so on.
            piecenum++;
            yield return new WaitForSeconds(0.01f);
            if (piece == null)
            {
            }
            else
            {
                // A piece can start firing or change state during the 0.01 s waits, so it is
                // checked again before it is recoloured.
                if (piece.IsDuringInvocation()) continue;
                if (cacheAttr == null && !piece.IsSpecialAttributes()) {
                    cacheAttr = piece.Attribute;
                }
                if (!piece.CheckPieceStateFlag(PieceState.Wait) && !piece.CheckPieceStateFlag(PieceState.Fallen)) continue;
                if (piecenum % 2 == 0)
                {
                        // The piece is re-initialised at its own index with the new attribute,
                        // then its look is changed and it is put back to Wait.
                        piece.GetComponent<PieceBase>().Initialize(piece.GetComponent<PieceBase>().GetIndex(), (StageData.PieceAttribute)piecekind, this);
                        piece.GetComponent<PieceBase>().ChangePieceAtrribute(piecekind);
                        piece.GetComponent<PieceBase>().SetPieceStateFlag(PieceState.Wait);
                }
                else
                {
                        piece.GetComponent<PieceBase>().Initialize(piece.GetComponent<PieceBase>().GetIndex(), (StageData.PieceAttribute)piecekind2, this);
                        piece.GetComponent<PieceBase>().ChangePieceAtrribute(piecekind2);
                        piece.GetComponent<PieceBase>().SetPieceStateFlag(PieceState.Wait);
                }
            }
        }
        GameObject telop2 = GameObject.Find("DivideTelop(Clone)");
        // Shrinks the banner to zero over 0.2 s and calls DivideTelopEnd when that finishes; the
        // 0.4 s wait lets it close before matches are resolved.
        TweenScale telopscale2 = TweenScale.Begin(telop2, 0.2f, new Vector3(0f, 0f, 0f));
        EventDelegate finished = new EventDelegate(this, "DivideTelopEnd");
        telopscale2.onFinished.Add(finished);
        yield return new WaitForSeconds(0.4f);


        // Recolouring can form matches, so matching runs are found, deleted and refilled before
        // the board is left to settle.
        List<int[]> deleteIndexList = new List<int[]>();

        CheckDeletePossibleIndex(ref deleteIndexList);

        PieceDelete(deleteIndexList);

        PieceRegenerate(false);

		// stopCount moves only while the board is full. It grows on each frame where every piece
		// is stopped and resets on any frame where one is not. The loop ends on the sixth such
		// frame in a row, or after four seconds with no change.
		int stopCount = 0;
		// ピースが落ちきるまで待ち
		initPiecesForFreeds();
		while (true) {
			if (isFreezePieces(4.0f)) {
				break;
			}

			if (pieces.Count == fieldWidth * fieldHeight) {
				if (IsStopAll()) {
					stopCount++;
				} else {
					stopCount = 0;
				}
				
				if (stopCount > 5) {
					break;
				}
			}

			yield return null;
		}
		yield return new WaitForSeconds(1.0f);
    }

	/// <summary>
	/// An empty list passes. A null slot, a piece outside Wait and both tutorial wait states, or an
	/// exception while reading a piece makes the board count as moving.
	/// </summary>
	bool IsStopAll() {
		foreach (PieceBase p in pieces) {
			try {
				if (p == null) {
					return false;
				}

				if (!p.CheckPieceStateFlag(PieceState.Wait) 
					&& !p.CheckPieceStateFlag(PieceState.TutorialWait) 
					&& !p.CheckPieceStateFlag(PieceState.TutorialWait_hint)) {
					return false;
				}
			} catch {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// The snapshot copies piece references, not their fields, and the freeze timer restarts at
	/// zero.
	/// </summary>
	void initPiecesForFreeds() {
		_durationForFreezeCheck = 0.0f;
		_piecesForFreezeCheck = new List<PieceBase>(pieces.Count);
		_piecesForFreezeCheck.AddRange(pieces);
	}
	
	/// <summary>
	/// Compares slot by slot on special type, state and attribute. The snapshot holds the same
	/// objects as the live list, so a slot differs only when it now holds another object or null,
	/// or when the lengths differ.
	/// </summary>
	bool isSameFields(List<PieceBase> pieces1,List<PieceBase> pieces2) {
		if (pieces1.Count != pieces2.Count) return false;
		int cnt = 0;
		foreach (PieceBase p1 in pieces1) {
			PieceBase p2 = pieces2[cnt];
			if (p1 == null && p2 == null) {
				cnt++;
				continue;
			} else if(p1 == null || p2 == null) {
				return false;
			}

			if (p1.SpecialPieceType != p2.SpecialPieceType
			   || p1.state != p2.state
			   || p1.Attribute != p2.Attribute) {
				return false;
			}
			cnt++;
		}
		return true;
	}
	
	/// <summary>
	/// Any non-null piece whose state is not exactly Wait is set back to Wait.
	/// </summary>
	void correctFreeze() {
		foreach (PieceBase p in pieces) {
			if (p != null) {
				if (p.state != PieceState.Wait) {
					p.SetPieceStateFlag(PieceState.Wait);
				}
			}
		}
	}
	
	/// <summary>
	/// Adds frame time while the board matches the snapshot, and any difference takes a new
	/// snapshot and restarts the timer. Past waitSecond it sets _isFreezedStsInPieceInvocation and
	/// returns true, which the settle loops take as a reason to stop waiting.
	/// </summary>
	bool isFreezePieces(float waitSecond = 4.0f) {
		if (isSameFields(pieces, _piecesForFreezeCheck)) {
			_durationForFreezeCheck += Time.deltaTime;

			if (_durationForFreezeCheck > waitSecond) {
				_isFreezedStsInPieceInvocation = true;
				return true;
			}
		} else {
			initPiecesForFreeds();
		}
		
		return false;
	}

	/// <summary>
	/// Fires divide pieces one at a time. After each settle and delay it looks for one and runs the
	/// recolouring bonus on it, repeating until none is left. Only then are the remaining special
	/// pieces fired, with ClearCheck as the follow-up.
	/// </summary>
	IEnumerator BeginStartExistingSpecialPieceInvocation() {
		initPiecesForFreeds();

		while (true) {
			// stopCount is reset on every pass, so the settling after one divide piece does not
			// count toward the next.
			int stopCount = 0;
			
			// ピースが落ちきるまで待ち
			while (true) {
				if (isFreezePieces(4.0f)) {
					break;
				}

				if (pieces.Count == fieldWidth * fieldHeight) {
					if (IsStopAll()) {
						stopCount++;
					} else {
						stopCount = 0;
					}
					
					if (stopCount > 5) {
						break;
					}
				}

				yield return null;
			}

			yield return new WaitForSeconds(_waitStartExistingSpecialPieceInvocation);

			{
				PieceBase piece = HasSpecialPiece(SpecialPieceType.DividePiece);
				if (piece != null) {
					yield return new WaitForSeconds(_waitStartExistingSpecialPieceInvocation);

					yield return StartCoroutine(OnTwoColorPieceInLastBonus(piece.GetIndex()));
				} else {
					break;
				}
			}
		}
		
		StartExistingSpecialPieceInvocation(ClearCheck);
	}
	/// <summary>
	/// Handles second-impact pieces one by one in the same way. It waits for the board to settle,
	/// starts the piece's bomb effect and runs its bonus. It then fires any other special pieces
	/// and waits for that to finish before it looks for the next one.
	/// </summary>
	private IEnumerator BeginSecondImpact()
	{
		yield return new WaitForSeconds(0.0f);

		while (true) {
			PieceBase piece = HasSpecialPiece(SpecialPieceType.SecondImpact);

			initPiecesForFreeds();

			if (piece != null) {
				int stopCount = 0;
				
				// ピースが落ちきるまで待ち
				while (true) {
					if (isFreezePieces(4.0f)) {
						break;
					}

					if (pieces.Count == fieldWidth * fieldHeight) {
						if (IsStopAll()) {
							stopCount++;
						} else {
							stopCount = 0;
						}
						
						if (stopCount > 5) {
							break;
						}
					}

					yield return null;
				}
				
				SecondImpactPiece impact = piece.GetComponent<SecondImpactPiece>();
				impact.BeginBombEffect();

				yield return StartCoroutine(OnSecondImpactInLastBonus((SecondImpactPiece)piece));
			} else {
				break;
			}

			yield return new WaitForSeconds(2.0f);

			// The per-frame event is cleared and the deleted-piece wait installed before firing.
			// The flag is raised so the loop below polls each frame until the invocation's
			// callback lowers it.
			SetGameProgressManagementEvent(()=> Event_None());

			SetPieceDeletedWaitEvent(()=> PieceDeletedWait());

			_stopByPieceInvocationInSecondImpactInLastBonus = true;

			StartCoroutine(ExistingSpecialPieceInvocation(()=> {
					_stopByPieceInvocationInSecondImpactInLastBonus = false;
				}));

			while (true) {
				if (_stopByPieceInvocationInSecondImpactInLastBonus) {
					yield return null;
				} else {
					break;
				}
			}

			yield return new WaitForSeconds(0.1f);
		}
		// Once no second-impact piece is left, remaining specials fire with ClearCheck. If there
		// are none, skill beam pieces are built; if there are none of those either, the result
		// appears after 3 s.
		if (existSpecialPieceList.Count != 0) {
			StartExistingSpecialPieceInvocation(ClearCheck);
		} else if (HasSpecialPieceBySkill()) {
			yield return StartCoroutine(PreCreateResultBeamPiece());
		} else {
			yield return new WaitForSeconds(3.0f);
			
			SetGameProgressManagementEvent(() => GameProgressManagementEvent_ShowResult());
		}
    }
	
	private void BeginStartExistingSpecialPieceInvocationFromLastBonusBySkill() {
		StartExistingSpecialPieceInvocation(ClearCheckFromLastBonusBySkill);
	}

	private void GameProgressManagementEvent_WaitStartExistingSpecialPieceInvocation() {
		// Clearing the event first makes this handler run once before the coroutine is started by
		// name.
		SetGameProgressManagementEvent(()=> Event_None());
		StartCoroutine("BeginStartExistingSpecialPieceInvocation");
	}

	private void GameProgressManagementEvent_AddSpecialPieceBySkill() {
		SetGameProgressManagementEvent(()=> Event_None());
		// Invoke by name delays the firing of the skill's special pieces by the same delay used
		// before special pieces fire.
		Invoke("BeginStartExistingSpecialPieceInvocationFromLastBonusBySkill", _waitStartExistingSpecialPieceInvocation);
	}

	private bool HasSpecialPieceBySkill() {
		if (0 >= _lastBonusSpecialPieceCountBySKill) {
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Polled each frame, it does nothing while the clear movie is still on its "Start" label. It
	/// then picks the first bonus that applies: firing specials when any exist in the list, on the
	/// board or as skill stock, else building skill beam pieces, else showing the result.
	/// </summary>
	private void GameProgressManagementEvent_InShowLastBonus() {
		if (_stageClearMovie.currentLabel == "Start") {
			return;
		}

		if (existSpecialPieceList.Count > 0
		    || SkillIconManager.Instance.SkillStockCount > 0
		    || HasSpecialPiece(SpecialPieceType.DividePiece)
		    || HasSpecialPiece(SpecialPieceType.SecondImpact)
		    || HasSpecialPiece(SpecialPieceType.Beam)
		    || HasSpecialPiece(SpecialPieceType.ATField)) {
			SetGameProgressManagementEvent(()=> GameProgressManagementEvent_WaitStartExistingSpecialPieceInvocation());
		} else if (HasSpecialPieceBySkill()) {
			SetGameProgressManagementEvent(()=> Event_None());

			StartCoroutine(PreCreateResultBeamPiece());
		} else {
			SetGameProgressManagementEvent(()=> GameProgressManagementEvent_ShowResult());
		}
	}

	private void GameProgressManagementEvent_ShowResult() {
		ShowClearResult();
		SetGameProgressManagementEvent(()=> Event_None());
	}

	/// <summary>
	/// Decides whether the clear banner and bonus run at all. Skill stock counts here only when
	/// _oshimatsuTypeNoForResource is 4, 5 or 6, while the handler above counts any stock.
	/// </summary>
	private bool HasLastBonus() {
		if (HasSpecialPieceBySkill()) {
			return true;
		}

		if (existSpecialPieceList.Count > 0){
			return true;
		}

		if (SkillIconManager.Instance.SkillStockCount > 0) {
			if (Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource == 4
                || Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource == 5
                || Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource == 6) {
				return true;
			}
		}

		if (HasSpecialPiece(SpecialPieceType.DividePiece)
		    || HasSpecialPiece(SpecialPieceType.SecondImpact)
		    || HasSpecialPiece(SpecialPieceType.Beam)
		    || HasSpecialPiece(SpecialPieceType.ATField)) {
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// States are compared exactly here. Temporary and Fallen also count as stopped, while the
	/// tutorial wait states do not.
	/// </summary>
	bool IsStopAllForShowResult() {
		foreach (PieceBase p in pieces) {
			try {
				if (p == null) {
					return false;
				}
				
				if (p.state != PieceState.Wait && p.state != PieceState.Temporary && p.state != PieceState.Fallen) {
					return false;
				}
			} catch {
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// There is no freeze timeout here. It ends only when the full board stays stopped for eleven
	/// frames in a row, and a board that is not full never advances the count.
	/// </summary>
	IEnumerator WaitPieceStopBeforeShowResult() {
		int stopCount = 0;
		
		while (true) {
			if (pieces.Count == fieldWidth * fieldHeight) {
				if (IsStopAllForShowResult()) {
					stopCount++;
				} else {
					stopCount = 0;
				}
				
				if (stopCount > 10) {
					break;
				}
			}
			
			yield return null;
		}

		// With a bonus, the clear banner and sound play and the bonus handler takes over; without
		// one, the result is shown directly.
		if (HasLastBonus()) {
			ShowStageClear();

			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_PUZZLE_BONUS);
			
			SetGameProgressManagementEvent(()=> GameProgressManagementEvent_InShowLastBonus());
		} else {
			SetGameProgressManagementEvent(()=> GameProgressManagementEvent_ShowResult());
		}
	}

	/// <summary>
	/// Polled each frame, it waits for _angelDropState to reach AngelDropStatusUp2.
	/// alreadyWaitPieceStop makes sure the wait coroutine is started only once.
	/// </summary>
	private void GameProgressManagementEvent_InShowTimeUp() {
		if (_angelDropState != AngelDropStatus.AngelDropStatusUp2) {
			return;
		}
		
		if (alreadyWaitPieceStop) {
			return;
		}
		alreadyWaitPieceStop = true;
		StartCoroutine("WaitPieceStopBeforeShowResult");

	}
	/// <summary>
	/// Waits for the explosion flag to drop, then 2 s more, then for the pieces to stop, before it
	/// raises the banner and hands over to the time-up handler.
	/// </summary>
	public IEnumerator WaitSecondImpactDuringExplosionFin() {
		while (true) {
			if (!isSecondImpactDuringExplosion) {
				break;
			}
			
			yield return null;
		}
		
		yield return new WaitForSeconds(2.0f);
		
		this.StartWaitUntilPieceStop(()=>{
			TelopUp();
			SetGameProgressManagementEvent(()=> GameProgressManagementEvent_InShowTimeUp());
		});
	}
	#endregion
	#region 手数制限、時間制限モードに関する進行管理
	/// <summary>
	/// Returns while turns remain. At zero or below it sets the clear cut-in as the end callback
	/// and runs ClearCheck.
	/// </summary>
	private void GameProgressManagementEvent_MoveCount() {
		if (0 < gameProgressManagementCounter) {
			return;
		}

		gameEndCallback = ()=> {
			GameProgressManagementEvent_ShowAngelDropCut_in();
		};
		ClearCheck();
	}

	/// <summary>
	/// Counts angelDropCut_inDisplayTimeCount down by frame time. On a frame where the count is at
	/// or above the display time, the banner is raised and the stage type decides what gets
	/// prepared. Once the count reaches zero or below, it is clamped to 0, the event is cleared and
	/// special pieces fire, followed by the result on time-limit stages or beam pieces otherwise.
	/// If the count starts at 3.0, the banner rises on the first frame and firing starts about
	/// three seconds later.
	/// </summary>
	private void GameProgressManagementEvent_ShowAngelDropCut_in() {
		if (angelDropCutInPrefab == null) {
			angelDropCutInPrefab = (GameObject)Resources.Load("Pazzle/Prefabs/AngelDropCut_in");
		}

		// The remaining turns are copied so FixedCountScroll can count them down on screen without
		// touching the real counter.
		gameClearCounter = gameProgressManagementCounter;

		breakErosion = true;
		addErosion = 0;

		// In the first tutorial stage the bonus is replaced by a dialog, and Tutorial1Endflag
		// keeps that dialog from opening a second time.
		if (TutorialController.nowStage == TutorialController.TutorialStage.STAGE1
			&& Tutorial1Endflag == false) {
			NoticeGamePause(true);
			AlertDialog.Instance.OpenDialogFlexible(TutorialBonusEndCallback, AlertDialog.ButtonType.OK, 
								"やったね！ゲームクリア！\n" +
								"左上の「ターン」が\n" +
								"残っていると\n" +
								"ターンボーナスが発動！\n" +
								"残っているターン数が\n" +
								"ビームピースに変化するぞ！",
								600);
			TutorialController.Tutorial1EndBonusflag = 1;
			Tutorial1Endflag = true;
			return;
		}
		
		if(stageInfo.StageType == StageData.StageType.MoveLimit) {
			if (_finByImpactImact) {
				angelDropCut_inDisplayTime = 3.0f;
			} else {
				angelDropCut_inDisplayTime = 3.0f;				
			}
		}

		if (angelDropCut_inDisplayTimeCount >= angelDropCut_inDisplayTime) {
			TelopUp();

			if (stageInfo.StageType == StageData.StageType.MoveLimit) {
				clearedSpecialPiece = true;
			} else {
				preResultBeamPieceInfoQueue = new Queue<PieceIndexSet>();
			}
		} else if (0 >= angelDropCut_inDisplayTimeCount) {
			angelDropCut_inDisplayTimeCount = 0;

			SetGameProgressManagementEvent(()=> Event_None());

            StartExistingSpecialPieceInvocation(()=>{
                if (stageInfo.StageType == StageType.TimeLimit){
                    ShowClearResult();
                }
                else{
                    StartCoroutine(PreCreateResultBeamPiece());
                }
            });

			return;
		}

		angelDropCut_inDisplayTimeCount -= Time.deltaTime;
	}

	/// <summary>
	/// First waits until the shown count is above the real counter, then drops it by one. After
	/// that it drops one per step, waiting the beam interval or 0.1 s, whichever is longer, and
	/// shows each value after the wait. From 5 with a real counter of 4, the display reads 4, then
	/// 3, 2, 1, 0.
	/// </summary>
	IEnumerator FixedCountScroll() {
		while (true) {
			if (gameClearCounter > gameProgressManagementCounter) {
				gameClearCounter--;
				SetCounterManagerCount_Clear();
				break;
			}

			yield return null;
		}
		while (0 < gameClearCounter) {
			if (setResultBeamPieceWaitTime >= 0.1f) {
				gameClearCounter--;
				yield return new WaitForSeconds(setResultBeamPieceWaitTime);
			} else {
				gameClearCounter--;
				yield return new WaitForSeconds(0.1f);
			}
			
			SetCounterManagerCount_Clear();
			
			if (0 >= gameClearCounter) {
				break;
			}
		}
	}

	/// <summary>
	/// Polled each frame. While the skill count remains, each time the timer passes
	/// setResultBeamPieceWaitTime one queued beam piece replaces the board piece at its index and
	/// joins existSpecialPieceList, using up one stock and one count. The interval then shrinks by
	/// a fraction of itself, so 0.5 with a divisor of 5 becomes 0.4, then 0.32. When the count is
	/// used up, it waits setResultBeamPieceBreakWaitTime, clears the event and schedules the firing
	/// of special pieces.
	/// </summary>
	private void GameProgressManagementEvent_SetResultBeamPiece() {
		if (0 >= _lastBonusSpecialPieceCountBySKill) {
			if (setResultBeamPieceWaitTimeCount >= setResultBeamPieceBreakWaitTime) {
				setResultBeamPieceWaitTimeCount = 0;

				SetGameProgressManagementEvent(()=> Event_None());

				Invoke("BeginStartExistingSpecialPieceInvocationFromLastBonusBySkill", _waitStartExistingSpecialPieceInvocation);
				return;
			}

			setResultBeamPieceWaitTimeCount += Time.deltaTime;
			return;
		} else if (setResultBeamPieceWaitTimeCount >= setResultBeamPieceWaitTime) {
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_SKILLFLUSH);

			SkillIconManager.Instance.SkillStockCount --;

			setResultBeamPieceWaitTimeCount = 0;

			// An empty queue still uses up the stock and the count, so the loop always ends.
			if (preResultBeamPieceInfoQueue.Count > 0) {
				PieceIndexSet set = preResultBeamPieceInfoQueue.Dequeue();
				
				DirectPieceDestroy(GetPieceBase(set.Index), false);
				
				set.Piece.gameObject.SetActive(true);
				
				SetPiece(set.Index, set.Piece);
				
				existSpecialPieceList.Add(set.Piece);
			}
			
			_lastBonusSpecialPieceCountBySKill --;

			setResultBeamPieceWaitTime = setResultBeamPieceWaitTime - setResultBeamPieceWaitTime / setResultBeamPieceWaitTimeDivisor;
		}
		
		setResultBeamPieceWaitTimeCount += Time.deltaTime;
	}
	
	/// <summary>
	/// Called back by the tween chain that TurnOut starts. After the scale-up to 1.6, count 0
	/// shrinks the banner to 0.7, count 1 returns it to 1, and the third call only increments,
	/// which ends the pulse. EventDelegate.Set replaces the listener, so each tween calls back
	/// once.
	/// </summary>
	public void onFinishTurnOut() {
        if(_turnOutCount == 0)
        {
            TweenScale ts1 = TweenScale.Begin(_turnOut, 0.3f, new Vector3(0.7f, 0.7f, 1.0f));
            ts1.style = UITweener.Style.Once;
            EventDelegate.Set(ts1.onFinished, onFinishTurnOut);
        }
        if(_turnOutCount == 1)
        {
            TweenScale ts2 = TweenScale.Begin(_turnOut, 0.3f, new Vector3(1f, 1f, 1f));
            ts2.style = UITweener.Style.Once;
            EventDelegate.Set(ts2.onFinished, onFinishTurnOut);
        }
        _turnOutCount ++; 
	}
	
	/// <summary>
	/// Shows the banner fully opaque and scales it from 1 to 1.6; the duration passed to Begin is
	/// replaced with 0.2 s right after.
	/// </summary>
	public void TurnOut() {
        _turnOutCount = 0;
		_turnOut.SetActive(true);
		UI2DSprite sp = _turnOut.GetComponent<UI2DSprite>();
		sp.alpha = 1f;
		TweenScale ts = TweenScale.Begin(_turnOut, 0.3f, new Vector3(1.6f, 1.6f, 1.0f));
        ts.duration = 0.2f;
        ts.from = new Vector3(1f, 1f, 1f);
		ts.style = UITweener.Style.Once;
        EventDelegate.Set(ts.onFinished, onFinishTurnOut);
	} 

    public void onClearTurnOut()
    {
        _turnOut.SetActive(false);
    }

    /// <summary>
    /// Fades the banner out over 0.1 s, then deactivates it through onClearTurnOut.
    /// </summary>
    public void ClearTurnOut()
    {
        TweenAlpha alpha = TweenAlpha.Begin(_turnOut, 0.1f, 0f);
        alpha.ResetToBeginning();
        EventDelegate.Set(alpha.onFinished, onClearTurnOut);

    }

    /// <summary>
    /// Runs the same three-step pulse as onFinishTurnOut, counted by _timeUpCount for the time-up
    /// banner.
    /// </summary>
    public void onFinishTimeUp()
    {
        if(_timeUpCount == 0)
        {
            TweenScale ts1 = TweenScale.Begin(_timeUp, 0.3f, new Vector3(0.7f, 0.7f, 1.0f));
            ts1.style = UITweener.Style.Once;
            EventDelegate.Set(ts1.onFinished, onFinishTimeUp);
        }
        if(_timeUpCount == 1)
        {
            TweenScale ts2 = TweenScale.Begin(_timeUp, 0.3f, new Vector3(1f, 1f, 1f));
            ts2.style = UITweener.Style.Once;
            EventDelegate.Set(ts2.onFinished, onFinishTimeUp);
        }
        _timeUpCount++; 
    }

    public void TimeUp() {
        _timeUpCount = 0;
		_timeUp.SetActive(true);
		UI2DSprite sp = _timeUp.GetComponent<UI2DSprite>();
		sp.alpha = 1f;
		TweenScale ts = TweenScale.Begin(_timeUp, 0.3f, new Vector3(1.6f, 1.6f, 1.0f));
        ts.duration = 0.2f;
        ts.from = new Vector3(1f, 1f, 1f);
		ts.style = UITweener.Style.Once;
        EventDelegate.Set(ts.onFinished, onFinishTimeUp);
	} 

    public void onClearTimeUp()
    {
        _timeUp.SetActive(false);
    }

    public void ClearTimeUp()
    {
        TweenAlpha alpha = TweenAlpha.Begin(_timeUp, 0.1f, 0f);
        alpha.ResetToBeginning();
        EventDelegate.Set(alpha.onFinished, onClearTimeUp);
    }

	/// <summary>
	/// Works as a countdown like the clear cut-in. On a frame where the count is at or above the
	/// display time, prefabs are loaded once and the pause button and every BoxCollider2D under
	/// "Origin" are disabled, so the board takes no taps. The banner for the stage type is then
	/// centred, and a tap on DialogBack is wired to slide it away. When the count drops below zero,
	/// it is reset to the display time and the event is cleared.
	/// </summary>
	private void GameProgressManagementEvent_ShowFailureCut_In() {
		if (failureCut_InDisplayTimeCount >= failureCut_InDisplayTime){
 
			if (failureCutInPrefab == null) {
				failureCutInPrefab = (GameObject)Resources.Load("Pazzle/Prefabs/FailureCut_In");
			}
			if (failureDialogPrefab == null) {
				failureDialogPrefab = (GameObject)Resources.Load("Pazzle/Prefabs/FailureDialog");
			}
			if (retryDialogPrefab == null) {
				retryDialogPrefab = (GameObject)Resources.Load("Pazzle/Prefabs/RetryDialog");
			}
			
			if (pauseButton1 != null) {
				pauseButton1.GetComponent<UIButton>().enabled = false;
			}
			
			BoxCollider2D[] allColliders = GameObject.Find("Origin").GetComponentsInChildren<BoxCollider2D>();	
			foreach (BoxCollider2D collider in allColliders) {
				collider.enabled = false;
			}
			
			if (stageInfo.StageType == StageData.StageType.TimeLimit) {
				_timeUp.transform.localPosition = new Vector3(0f, 0f, 0f);
			} else {
				_turnOut.transform.localPosition = new Vector3(0f, 0f, 0f);
			}
			
			GameObject dialogBack = flashDict["DialogBack"];
			dialogBack.SetActive(true);
			// The handler is bound by name with the banner as its one parameter, so the tap moves
			// the right banner.
			EventDelegate EventD = new EventDelegate(this, "OnTapAnimation");
			if (stageInfo.StageType == StageData.StageType.TimeLimit) {
				EventD.parameters[0].obj = _timeUp;
			} else {
				EventD.parameters[0].obj = _turnOut;
			}
 
			dialogBack.GetComponentInChildren<UIEventTrigger>().onClick.Add(EventD);
		} else if (0 > failureCut_InDisplayTimeCount){
			failureCut_InDisplayTimeCount = failureCut_InDisplayTime;
			SetGameProgressManagementEvent(()=> Event_None());
			return;
		}
			failureCut_InDisplayTimeCount -= Time.deltaTime;
	}
		 
	/// <summary>
	/// Slides the banner up to y 420 over 0.5 s; old finish listeners are cleared first so that
	/// only OnTweenEnd runs.
	/// </summary>
	private void OnTapAnimation(GameObject noTimeDialog) {
		TweenPosition.Begin(noTimeDialog, 0.5f, new Vector3(0f,420f,0f));
		noTimeDialog.GetComponent<TweenPosition> ().onFinished.Clear ();
		EventDelegate EventD = new EventDelegate(this, "OnTweenEnd");
		noTimeDialog.GetComponent<TweenPosition> ().onFinished.Add (EventD);
	}

	/// <summary>
	/// Removes every DialogBack click handler, so later taps do not start the slide again.
	/// </summary>
	private void OnTweenEnd() {
		GameObject dialogBack = flashDict["DialogBack"];
		dialogBack.GetComponentInChildren<UIEventTrigger> ().onClick.Clear ();
	}
	#endregion
	
	#region 手数制限、時間制限に関わらず、TURNあるいはTIMEを操作する関数
	/// <summary>
	/// Only move-limit stages spend a turn here.
	/// </summary>
	private void AddingMoveCount() {
		if (stageInfo.StageType != StageData.StageType.MoveLimit) {
			return;
		}
		
		gameProgressManagementCounter--;
		SetCounterManagerCount();
	}
	
	private void GameProgressManagementEventInit() {
		if (stageInfo.StageType == StageData.StageType.MoveLimit) {
			SetGameProgressManagementEvent(()=> GameProgressManagementEvent_MoveCount());
		}
	}
	#endregion
	
	#region TURN、TIMEを画面表示するための、うえのうえのカウンターマネージャーのハンドリング
	/// <summary>
	/// Skipped until the tutorial is finished. The count is rounded up to a whole number. The
	/// effect starts only on the update that first reaches 5, because prevCount stops a repeated 5
	/// from restarting it, and only while battleManager.CheckEjection() is false.
	/// </summary>
	private void SetCounterManagerCount() {
		if (TutorialController.nowStage != TutorialController.TutorialStage.FIN) {
			return;
		}
		
		int counterNum = (int)Mathf.Ceil(gameProgressManagementCounter);
		
		counterManager.SetCount(counterNum, this);
		if (5 == counterNum && 5 != prevCount && battleManager.CheckEjection() == false) {
			StartCoroutine(SetCounterManagerCount_Effect());
		}
		
		prevCount = counterNum;
	}

	private void SetCounterManagerCount_Clear() {
		int counterNum = (int)Mathf.Ceil(gameClearCounter);
		
		counterManager.SetCount(counterNum, this);
	}

	IEnumerator SetCounterManagerCount_Effect() {
		yield return new WaitForSeconds(0.4f);   
	}
	#endregion

	#region トピックダイアログに関するメソッド
	void ShowTopic () {
		GameObject obj = (GameObject)Instantiate(topicDialogPrefab);

		obj.GetComponent<Topic>().PrepareDialog(stageInfo, CloseTopicDialog);
	}
	#endregion
	
	#region 結果表示に関するメソッド
	/// <summary>
	/// Updates the result data and event bonus points on every call. The result is sent only when
	/// no clear-result clone exists yet, by the event or the normal path, and then the player is
	/// marked as out of the game.
	/// </summary>
	private void ShowClearResult() {
		Game.Scripts.Common.Global.AppSound.RemoveVoiceAll();

		Singleton<PazzleResultManager>.Instance.updateResult(
		    Singleton<TestGlobalData>.Instance.SelectedItems,
		    Singleton<TestGlobalData>.Instance.gameDifficulty,
		    _feverCount,
		    Singleton<Game.Scripts.Common.Data.PlayerRepositories>.Instance.friendCount,
		    isEventGame());

		Singleton<TestGlobalData>.Instance.eventBonusPoint = Singleton<PazzleResultManager>.Instance._resultEventBonusPoint;

		if (GameObject.Find(clearResultPrefab + "(Clone)") != null) {
			return;
		}
		
		if (isEventGame()) {
			SendResultEvent();
		} else {
			SendResult();
		}

		Singleton<TestGlobalData>.Instance.SetIsInGame(false);
	}

	// リザルト送信の遅延対応
	private void StartSendResultMessage() {
		// Only one send-progress window is open at a time, and touch interception is released once
		// it has opened.
		if (_sendResultMessageObject != null) {
			return;
		}

		_sendResultMessageObject = Framework.Objects.MessageWindow.Open(
			Framework.Objects.MessageWindow.WindowType.SIZE_L,
			"パズルの結果をサーバーに送信中です。" +
			"\n\n" +
			"時間がかかっている場合は\n" +
			"電波状況をご確認いただき\n" +
			"通信環境の良い場所でお試しください。" +
			"\n\n" +
			"電波状況が良いにも関わらず\n" +
			"通信が終わらない場合は、通信が\n" +
			"混雑している可能性がございます。\n" +
			"通信が終了するまでお待ちください。");

		if (_sendResultMessageObject.GetComponent<Framework.Objects.MessageWindow>() != null) {
			_sendResultMessageObject.GetComponent<Framework.Objects.MessageWindow>().onOpened = () => {
				Framework.Utils.TouchInterceptor.Release();
			};
		}
	}

	private void EndSendResultMessage() {
		// Cancels a pending delayed StartSendResultMessage so the window does not open after the
		// send, unlocks touch, and hides the window half a second later.
		CancelInvoke("StartSendResultMessage");
		
		TouchInterceptor.Unlock();

		Invoke("HideSendResultMessage", 0.5f);
	}
	#endregion
}
