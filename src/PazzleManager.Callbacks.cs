/*
 * Runs the board's turn flow and the work around it. After a swap, the swap callback sorts the two
 * pieces into one of four cases: a pair of special pieces that makes a combination piece, an
 * impact piece that fires, a normal match that is deleted, or an undone swap. Landing callbacks
 * hold off the deletion pass until every piece is back in Wait. Around this the code loads and
 * releases sprites and swf clips, sets up counters when stage data arrives, and handles pause,
 * retry, option toggles, the reward-gated clear and the timed tutorial steps. The pieces list,
 * HintSprite, the current main event and gameEndCallback are shared by all of it.
 */
#define DEBUG_LOG_OVERWRAP

using System;
using System.Collections;
using System.Collections.Generic;
using pumpkin.swf;
using UnityEngine;
using Game.Scripts.Common.Data;

public partial class PazzleManager : MonoBehaviour
{
	/// <summary>
	/// Coroutine that yields one frame at a time until the asynchronous Resources request finishes,
	/// then assigns the loaded asset to the NGUI sprite; the caller must start it with
	/// StartCoroutine.
	/// </summary>
	private IEnumerator SetSpriteLoad(ResourceRequest request, UI2DSprite setSprite)
	{
		while(!request.isDone)
		{
			yield return null;
		}
		
		setSprite.sprite2D = (Sprite)request.asset;
	}
	
	/// <summary>ピース消去後の待ち時間をセットする</summary>
	public void SetPieceDeletedBetweenTime()
	{
		// Restarts the countdown that PieceDeletedWait lowers by Time.deltaTime on each call.
		pieceDeletedWaitTimeCount = pieceDeletedWaitTime;
	}
	
	/// <summary>
	/// Stores the action and runs it at once; passing null stores null and runs nothing.
	/// </summary>
	private void SetPieceDeletedWaitEvent(System.Action setEvent)
	{
		pieceDeletedWaitEvent = setEvent;
		if(null != setEvent)
		{
			setEvent();
		}
	}
	
	/// <summary>ピースが消去した後の待ち</summary>
	private void PieceDeletedWait()
	{
		// The wait ends only when no piece is left in breakWaitPieceList and the countdown has run
		// out; a countdown of 0.3 with 0.1-second frames takes about three decrements before this
		// passes, and any negative remainder is clamped to 0.
		if(breakWaitPieceList.Count == 0 && pieceDeletedWaitTimeCount <= 0)
		{
			pieceDeletedWaitTimeCount = 0;
			isPieceDeletedWait = true;
		}
		else
		{
			// While pieces are still waiting to break, the countdown keeps falling, so it may
			// already be below zero once the list empties.
			pieceDeletedWaitTimeCount -= Time.deltaTime;
			isPieceDeletedWait = false;
		}
	}
	
	/// <summary>
	/// Unloads the swf of every piece's MovieClipBehaviour, plus its children's clips for special
	/// pieces, then drops all board references; the piece GameObjects are not destroyed here.
	/// </summary>
	public void DeletePieceSWF()
	{
		//ピースを破棄する
		foreach (PieceBase piece in pieces)
		{
			if (piece == null)
			{
				continue;
			}
			if (piece.SpecialPieceType == SpecialPieceType.Normal)
			{
				if (piece.GetComponent<MovieClipBehaviour>() != null)
				{
					MovieClipPlayer.unloadSwf(piece.GetComponent<MovieClipBehaviour>().movieClip.swfUri.ToString());
				}
			}
			else
			{
				if (piece.GetComponent<MovieClipBehaviour>() != null)
				{
					MovieClipPlayer.unloadSwf(piece.GetComponent<MovieClipBehaviour>().movieClip.swfUri.ToString());
				}
				MovieClipBehaviour[] childBhvs = piece.GetComponentsInChildren<MovieClipBehaviour>();
				foreach (MovieClipBehaviour childBhv in childBhvs)
				{
					if (childBhv != null)
					{
						MovieClipPlayer.unloadSwf(childBhv.movieClip.swfUri.ToString());
					}
				}
			}
			}
		// Clearing the list and nulling both pool arrays releases the references, so the assets
		// unloaded above are no longer held from here.
		pieces.Clear();

		for (int i = 0; i < normalPieceList.Length; ++i)
		{
			normalPieceList[i] = null;
		}
		for (int i = 0; i < specialPieceList.Length; ++i)
		{
			specialPieceList[i] = null;
		}
	}
	
	public void DeleteTextures()
	{
		//演出エフェクトを削除
		pieceDestroyEffectPrefab_Stay = null;
		
		{
			topicDialogPrefab = null;
			angelDropCutInPrefab = null;
			failureCutInPrefab = null;
			failureDialogPrefab = null;
			retryDialogPrefab = null;
			
			// Every NGUI UISprite under this object is detached from its panel before its atlas
			// sprites are unloaded below.
			UISprite[] sprites = GetComponentsInChildren<UISprite>();
			for (int i = 0; i < sprites.Length; i++)
			{
				sprites[i].RemoveFromPanel();
			}
			
			string piecePath = "Pazzle/Atlases/PieceAtlas_Glitter";
			var tempSprite = default(Sprite);
			// Loads and unloads the numbered glitter sprites from suffix 0 to 16 inclusive, 17 in
			// all; Resources.Load gives the handle that UnloadAsset needs.
			for (int i = 0; i <= 16; ++i)
			{
				tempSprite = (Sprite)Resources.Load( piecePath + "_" + i.ToString(), typeof(Sprite) );
				Resources.UnloadAsset(tempSprite);
				tempSprite = null;
			}
			battleManager.DeletePieceGritter();
			// The un-suffixed sprite is loaded and the reference dropped, which leaves its release
			// to UnloadUnusedAssets at the end.
			tempSprite = (Sprite)Resources.Load ( piecePath, typeof(Sprite) );
			piecePath = string.Empty;
			tempSprite = null;
		}
		// seasonCoreSprites is released only in the boss scene.
		if(Application.loadedLevelName == "Pazzle_Boss")
		{
			Resources.UnloadAsset(seasonCoreSprites);
			seasonCoreSprites = null;
		}
		// Frees every asset no longer referenced, including the prefabs nulled above.
		Resources.UnloadUnusedAssets();
	}
		
	/// <summary>
	/// Runs when the stage data is ready. It reads the base play time and fever time from the item
	/// manager and sets the play time to the base plus the item and skill bonuses. It then hands
	/// the result to the counters and loads the background; MainEvent_Init starts only after the
	/// background coroutine calls back.
	/// </summary>
	private void Callback_CreateField(StageData.StageInformation info)
	{
		stageInfo = info;
		
		Singleton<PazzleResultManager>.Instance.initResult(isEventGame());
		
		_extendPlayTimeOrg = Singleton<PazzleItemManager>.Instance._orgPlayTime;
		// Set for now to the base play time; overwritten below once the bonuses are known.
		stageInfo.StageParameter = Singleton<PazzleItemManager>.Instance._orgPlayTime;
		
		_orgFeverTime = Singleton<PazzleItemManager>.Instance._orgFeverTime;
		_feverTime = _orgFeverTime;
		
		
		AnalyseItemParametors();
		
		
		stageInfo = info;
		
		// Uses whatever _extendPlayTimeByItem and _extendedTimeBySkill hold after
		// AnalyseItemParametors has run; for example, base 60 plus item 10 plus skill 5 gives 75.
		stageInfo.StageParameter = _extendPlayTimeOrg + _extendPlayTimeByItem + _extendedTimeBySkill;
		
		//チュートリアルの場合は時間制限の変更をしない
		if(TutorialController.nowStage != TutorialController.TutorialStage.NONE)
		{
			
		}
		// The experience and oshi point bonuses are cast to int here, so any fractional part is
		// dropped.
		counterManager.Initialize(info.StageType, info.StageParameter, _extendedTimeBySkill, _extendPlayTimeByItem, (int)_experiencePointUpByItem, _feverTimeUpByItem, (int)_oshiPointUpByItem);
		
		int resultNum = 0;
		// resultNum is always 0, so the first background ID in the list is always used.
		StartCoroutine( SetStageBackgroundSprite( stageInfo.StageBackgroundSpriteIDList[resultNum], ()=>{ SetMainEvent(MainEvent_Init); } ) );
	}
	
	/// <summary>
	/// One second after it starts, closes the topic dialog, re-enables the pause button and
	/// reactivates each piece's "BeamPiece(Clone)" child. The loop reads pieces by index up to
	/// fieldWidth * fieldHeight, so the list must be full and hold no null entry.
	/// </summary>
	private IEnumerator StartDelay()
	{
		yield return new WaitForSeconds(1f);
		
		CloseTopicDialog();
		if(pauseButton1 != null)
		{
			pauseButton1.GetComponent<UIButton>().enabled = true;
		}
		for(int i = 0; i < fieldWidth * fieldHeight; i++)
		{
			PieceBase piece = pieces[i];
			Transform pieceTransform = piece.gameObject.transform.Find("BeamPiece(Clone)");
			if(pieceTransform != null)
			{
				pieceTransform.gameObject.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Reads the field index from the first two characters of the piece name: "7_" gives 7 and "23"
	/// gives 23. The name must start with one or two digits, so indices stop at 99.
	/// </summary>
	private int GetPieceFieldIndex(PieceBase piece)
	{
		int fieldIndex = 0;
		string	pieceIndex = piece.name.Substring(0, "00".Length);
		if(pieceIndex.Substring(1) == "_")
		{
			fieldIndex = int.Parse(pieceIndex.Substring(0, 1));
		}
		else
		{
			fieldIndex = int.Parse(pieceIndex);
		}
		
		return fieldIndex;
	}
	
	/// <summary>
	/// ズレたポジションを直す処理．
	/// </summary>
	/// <param name='piece'>
	/// Piece.
	/// </param>
	public void AdjustPosition(PieceBase piece)
	{
		int fieldIndex = GetPieceFieldIndex(piece);
		// Snaps the piece to its field's local position plus a fixed offset; a field at (100, 200)
		// puts the piece at (144, 245).
		piece.transform.localPosition = GetField(fieldIndex).transform.localPosition + new Vector3(44, 45, 0);
	}
	
	/// <summary>
	/// 消去条件のないフリッツの入っていない停止中のピースをすべて取得する
	/// </summary>
	/// <returns>停止中のピースリスト</returns>
	private List<PieceBase> AllStopExceptWithoutFlick()
	{
		float now = Time.time;
		
		List<PieceBase> list = null;
		
		foreach(PieceBase piece in pieces)
		{
			if(piece == null)
			{
				continue;
			}
			if(piece.IsStoppingAsFlick(now))
			{
				if (null == list)
				{
					list = new List<PieceBase>();
				}
				list.Add(piece);
			}
		}
		return list;
	}
	
	/// <summary>
	/// The caller must pass a non-null list.
	/// </summary>
	private void CheckAllFlick(List<PieceBase> pieceList)
	{
		foreach(PieceBase piece in pieceList)
		{
			piece.SetFlickedPieceToNormalPiece();
		}
	}
	
	/// <summary>
	/// 滞在中のピースのチェック
	/// </summary>
	private void CheckStoppedPiece()
	{
		float now = Time.time;
		foreach(PieceBase piece in pieces)
		{
			if(piece != null)
			{
				piece.CheckSameStateTime();
			}
		}
	}
	
	/// <summary>
	/// フリックした店とっていない停止中ピースが消去可能かどうか
	/// </summary>
	/// <returns>フリック可能なピースが若干のどうかのチェック．</returns>
	private bool CheckStoppedFlickPiece()
	{
		CheckStoppedPiece();
		List<PieceBase> list = AllStopExceptWithoutFlick();
		if (null != list)
		{
			CheckAllFlick(list);
			FlowPieceCallback(list[0]);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Runs once the pieces at currentIndex and targetIndex have traded places. It first writes
	/// them into each other's grid slots. When no deletion judgement is asked, it only puts them
	/// back in Wait. Otherwise it picks one outcome: undo the swap, build a combination piece, fire
	/// an impact, or delete matches. Any exception is caught and discarded, so the method stops at
	/// the failing step.
	/// </summary>
	private void PieceReplaceCallback(int currentIndex, int targetIndex, bool isPieceDeleteJudge)
	{
		try
		{
		PieceBase currentPiece = GetPieceBase(currentIndex);
		PieceBase targetPiece = GetPieceBase(targetIndex);
		
		var tempBasePiece = currentPiece;

		currentPiece.DeleteTwnPosCallback();
		targetPiece.DeleteTwnPosCallback();
			
		_finByImpactImact = false;

		// Clears both delete flags and asks for the reverse swap with the deletion judgement
		// turned off.
		System.Action replaceAnimationFinished = delegate()
		{
			currentPiece.DeleteFlag = 0;
			targetPiece.DeleteFlag = 0;
			PieceReplace(targetIndex, currentIndex, false);
		};
		
		// addErosion goes up on every call, before any outcome is chosen.
		addErosion++;
		
			Transform currentPieceTransform = currentPiece.transform;
		// An odd x or y coordinate shows the piece stopped between grid points (143.5 % 2 is 1.5),
		// so it is snapped onto the other slot's field; even integer positions stay as they are.
		if(currentPieceTransform.localPosition.x % 2 != 0 || currentPieceTransform.localPosition.y % 2 != 0)
		{
			currentPieceTransform.localPosition = GetField(targetIndex).transform.localPosition + new Vector3(44, 45, 0);
		}
			Transform targetPieceTransform = targetPiece.transform;
		if(targetPieceTransform.localPosition.x % 2 != 0 || targetPieceTransform.localPosition.y % 2 != 0)
		{
			targetPieceTransform.localPosition = GetField(currentIndex).transform.localPosition + new Vector3(44, 45, 0);
		}
		
		// The SetPiece results are ignored; tempBasePiece is the same object as currentPiece and
		// goes into targetIndex.
		if(!SetPiece(currentIndex, targetPiece))
		{
		}
		if(!SetPiece(targetIndex, tempBasePiece))
		{
		}
		
		// In a time-limit stage, the first swap made while no progress event is running starts the
		// timer.
		if(gameProgressManagementEvent == Event_None && stageInfo.StageType == StageData.StageType.TimeLimit)
		{
			SetGameProgressManagementEvent(GameProgressManagementEvent_TimeCount);
		}
		
		// The non-judging path puts both pieces in Wait; if the recheck reports a game clear, the
		// hint check is skipped.
		if(!isPieceDeleteJudge)
		{
			SetPieceStateWait(currentPiece);
			SetPieceStateWait(targetPiece);
			
			// 無限ループチェック
			bool bIsNoticeGameClear = AfterPieceDeleteReconfirmation();
			if (bIsNoticeGameClear)
			{
				return;
			}
			
			// ピース交換後にヒントをチェックするかどうか
			OnCheckDeletableHint();
			return;
		}
		
		//ピースが飛んでいる場合
		if(targetPiece.pieceOut || currentPiece.pieceOut)
		{
			replaceAnimationFinished();
			return;
		}
		
		//ピースフラグを見て消去可能かチェックする
		if(targetPiece.DeleteFlag > 0 || currentPiece.DeleteFlag > 0
			|| targetPiece.GetTmpDeleteFlg() || currentPiece.GetTmpDeleteFlg())
		{
			replaceAnimationFinished();
			if(targetPiece.GetTmpDeleteFlg())
			{
				targetPiece.SetTmpDeleteFlg(false);
			}
			if(currentPiece.GetTmpDeleteFlg())
			{
				currentPiece.SetTmpDeleteFlg(false);
			}
			return;
		}
		
		//スペシャルピースの組み合わせを判定して対応する処理
		SpecialPieceType type1 = currentPiece.SpecialPieceType;
		SpecialPieceType type2 = targetPiece.SpecialPieceType;
		
		ImpactPiece impactPiece = null;
		PieceBase otherPiece = null;
		if(type1 == SpecialPieceType.Impact)
		{
			impactPiece = currentPiece.GetComponent<ImpactPiece>();
			otherPiece = targetPiece;
		}
		
		//コンビネーションピースだけど効果の無いものはこのフラグで次のターンをスキップするか判定する
		bool isSkipNextTurn = false;
		
		if(type1 != SpecialPieceType.Normal && type2 != SpecialPieceType.Normal)
		{
			// The combination key is the product of the two type values, so swapping A onto B and
			// B onto A give the same case.
			SpecialPieceCombination combType = (SpecialPieceCombination)((int)type1 * (int)type2);
			PieceBase combPiece = null;
			PieceBase combPiece2 = null;
			bool replaceAnimationFinishedCalled = false;
			switch(combType)
			{
			// These pairs do nothing and skip the move count, then fall through to the impact and
			// normal-match handling below.
			case SpecialPieceCombination.SecondImpact_Beam: isSkipNextTurn = true; break; // なにもしない
			case SpecialPieceCombination.SecondImpact_ATField: isSkipNextTurn = true; break; // なにもしない
			case SpecialPieceCombination.SecondImpact_Impact: isSkipNextTurn = true; break; // なにもしない
			case SpecialPieceCombination.SecondImpact_SecondImpact: isSkipNextTurn = true; break; // なにもしない(ダブルセカンド・インパクト)
			case SpecialPieceCombination.SecondImpact_Divide: isSkipNextTurn = true; break; // なにもしない
			case SpecialPieceCombination.Divide_Beam: isSkipNextTurn = true; break; // なにもしない
			case SpecialPieceCombination.Divide_ATField: isSkipNextTurn = true; break; // なにもしない
			case SpecialPieceCombination.Divide_Impact: isSkipNextTurn = true; break; // なにもしない
				
			// replaceAnimationFinishedCalled sends this path to PieceRegenerate(true) instead of
			// placing combPiece in the grid.
			case SpecialPieceCombination.Beam_Beam:
				combPiece = CreateCombinationPiece(targetIndex, currentPiece, CombinationPieceType.CrossBeam);
				replaceAnimationFinishedCalled = true;
				break;
			case SpecialPieceCombination.Beam_ATField:
				combPiece = CreateCombinationPiece(targetIndex, currentPiece, CombinationPieceType.SuperCrossBeam);
				// 何列消すかのリストに格納
				superCrossBeamColumnQueue.Enqueue(targetIndex % fieldWidth);
				
				// 斜め移動ヒントのビームをここで消す
				if (HintSprite != null)
				{
					foreach (GameObject obj in HintSprite)
					{
						Destroy(obj);
					}
					HintSprite.Clear();
				}
				
				replaceAnimationFinishedCalled = true;
				break;
			// An impact paired with a beam, an ATField or another impact only undoes the swap, and
			// no move is counted.
			case SpecialPieceCombination.Beam_Impact:
				replaceAnimationFinished();
				return;
			case SpecialPieceCombination.ATField_ATField:
				// The piece is built at currentIndex but, because replaceAnimationFinishedCalled
				// stays false, SetPiece places it at targetIndex.
				combPiece = CreateCombinationPiece(currentIndex, currentPiece, CombinationPieceType.SuperATField);
				// 斜め移動ヒントのシールドをここで消す
				if (HintSprite != null)
				{
					foreach (GameObject obj in HintSprite)
					{
						Destroy(obj);
					}
					HintSprite.Clear();
				}
				break;
			case SpecialPieceCombination.ATField_Impact:
				replaceAnimationFinished();
				return;
			case SpecialPieceCombination.Impact_Impact:
				replaceAnimationFinished();
				return;
			}
			
			// Both source pieces are destroyed before the combination piece is placed or the board
			// refills.
			if(combPiece != null)
			{
				DirectPieceDestroy(currentPiece, true);
				DirectPieceDestroy(targetPiece, true);
				
				if(!replaceAnimationFinishedCalled)
				{
					SetPieceStateWait(combPiece);
					SetPiece(targetIndex, combPiece);
					if(combPiece2 != null)
					{
						SetPieceStateWait(combPiece2);
						SetPiece(currentIndex, combPiece2);
					}
				} 
				else
				{
					PieceRegenerate(true);
				}
			}
			
			// Every combination that is not a skip case counts a move and ends here, including a
			// product with no matching case.
			if(!isSkipNextTurn)
			{
				AddingMoveCount ();
				return;
			}
		}
		
		// An impact swapped with a drop piece is undone; with any other piece the impact fires and
		// a move is counted.
		if(impactPiece != null)
		{
			if(otherPiece.Attribute == StageData.PieceAttribute.DropPiece)
			{
				replaceAnimationFinished();
				return;
			}
			
			OnImpactPiece(impactPiece, otherPiece);
			AddingMoveCount();
			return;
		}
		
		//距離が列で離れているかをチェックしてエフェクトの方向を設定
		bool vertical = Mathf.Abs(currentIndex - targetIndex) == fieldHeight;
		
		currentPiece.DeleteFlag += vertical ? 10 : 20;
		targetPiece.DeleteFlag += vertical ? 10 : 20;

		// Every piece in a found group gets the temporary delete mark, so a later swap that
		// involves it is undone by the check above.
		List<int[]> deleteList = new List<int[]>();
		CheckDeletePossibleIndex(ref deleteList);

		if(deleteList.Count != 0)
		{
			foreach(int[] indices in deleteList)
			{
				foreach(int index in indices)
				{
					PieceBase piece = GetPieceBase(index);
					piece.SetTmpDeleteFlg(true);
				}
			}
			// After the move is counted, the swapped pieces go to Wait and are checked for drops
			// before PieceDelete runs; if both are still in Wait afterwards, the reverse swap is
			// also requested.
			AddingMoveCount();
			SetPieceStateWait(currentPiece);
			SetPieceStateWait(targetPiece);
			CheckDropPiece(currentPiece);
			CheckDropPiece(targetPiece);
				PieceDelete(deleteList);
				if(currentPiece.CheckPieceStateFlag(PieceState.Wait) && targetPiece.CheckPieceStateFlag(PieceState.Wait))
				{
					replaceAnimationFinished();
				}

			currentPiece.DeleteFlag = 0;
			targetPiece.DeleteFlag = 0;
			PieceRegenerate();
		}
		else
		{
			replaceAnimationFinished();
		}
		
		deleteList.Clear();
		
		if(TutorialController.nowStage == TutorialController.TutorialStage.STAGE1 && !tutorial1dialogflag)
		{
		}
		}
		catch (System.Exception)
		{
		}
	}
	
	/// <summary>
	/// Looks only at the piece directly below, at index + fieldWidth (index 3 with a width of 7
	/// checks 10). It returns true only when that piece is Fallen and has the same attribute. An
	/// empty slot below returns false.
	/// </summary>
	private bool CheckHasFallenPiece(PieceBase fallenPiece)
	{
		int reserveCount = fieldWidth * fieldHeight;
		
		int belowIdx = fallenPiece.GetIndex() + fieldWidth; 
		
		PieceBase fallenPiecebelow = GetPieceBase(belowIdx);
		
		if(null == fallenPiecebelow)
		{
			return false;
		}
		
		if(fallenPiecebelow.CheckPieceStateFlag(PieceState.Fallen) && PieceAttributeSameCheck(fallenPiecebelow.GetIndex(), fallenPiece.GetIndex()))
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Handles one piece landing: it plays the landing effects unless the piece is provisionally
	/// breaking, then drops it from the warp list, checks drops and applies erosion. Unless
	/// initialize is set, it returns while any piece is not yet in Wait, so only the last piece to
	/// land goes on to the warp refill check or the deletion pass.
	/// </summary>
	private void FlowPieceCallback(PieceBase fallenPiece, bool initialize = false)
	{
		//着地した場合
		if(!fallenPiece.CheckPieceStateFlag(PieceState.ProvisionalBreak))
		{
			SetPieceStateWait(fallenPiece);
			
			fallenPiece.SetAttributeAnimation(PieceBase.PieceAnimation.Landing, true);
			
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_LAND); // 落下音
		}
		
		if (warpPieceList.Contains(fallenPiece))
		{
			warpPieceList.Remove(fallenPiece);
		}
		
		fallenPiece.DeleteTwnPosCallback();
		
		CheckDropPiece(fallenPiece);
		
		PieceErosion();
		
		if(!initialize)
		{
			foreach(PieceBase piece in pieces)
			{
				if(piece == null)
				{
					// A null entry ends the scan when the list's last entry is also null, since
					// both compare equal as null; otherwise it is skipped.
					if (piece == pieces[pieces.Count-1])
					{
						break;
					}
					continue;
				}
				else if(!piece.CheckPieceStateFlag(PieceState.Wait))
				{
					return;
				}
			}
		}
		
		//ワープゾーンがある場合は出口ピースのチェック
		if(warpzoneList.Count != 0 && !initialize)
		{
			foreach(StageData.WarpZoneSet warpZoneSet in warpzoneList)
			{
				// The exit column is ExitIndex % 7, so ExitIndex 15 gives column 1, and rows are
				// stepped by fieldHeight. The first refillable empty slot starts regeneration of
				// that column and returns, which postpones the deletion pass.
				int warpExitColumn = warpZoneSet.ExitIndex % 7;
				for(int j = 0; j < fieldHeight; j++)
				{
					if(GetField(warpExitColumn + fieldWidth * j).IsRefillable() && GetPieceBase(warpExitColumn + fieldWidth * j) == null)
					{
						StartCoroutine(PieceRegenerateCoroutine(warpExitColumn));
						return;
					}
				}
			}
		}
		
		StartCoroutine(FlowPieceDelete());
	}
	
	private void FlowDropPieceCallback(PieceBase fallenPiece)
	{
		// The assertion fires only in development builds; the landed drop piece is removed and the
		// board refilled.
		Debug.Assert(fallenPiece is DropPiece, "Illegal Class");
		
		DirectPieceDestroy(fallenPiece, true);
		
		PieceRegenerate();
	}

	/// <summary>
	/// CutScene終了時に呼ばれる
	/// </summary>
	public void CloseTopicDialog()
	{
		// Play resumes in this order: main event, hint check, shuffle flag reset, progress events,
		// then chain-count scoring; the UI camera is then switched to 2D UI events, which needs
		// "Flash Root/Camera" to exist.
		SetMainEvent(MainEvent_Main);
		CheckDeletableHint();
		isInitializeShuffle = false;
		
		GameProgressManagementEventInit();
		SetScoreEvent(ScoreEvent_ChainCount);
		
		GameObject.Find("Flash Root/Camera").GetComponent<UICamera>().eventType = UICamera.EventType.UI_2D;
		
		if(HintSprite != null)
		{
			foreach(GameObject hintObj in HintSprite)
			{
			}
		}
	}
	
	private void OnChangeMap()
	{
		// Both caches are cleared and the in-game flag is dropped before the Main scene loads.
		flashDict.Clear();
		
		YurushitoManDynamic.Clear();
		
		Singleton<TestGlobalData>.Instance.SetIsInGame(false);
		
		SingletonMonoBehaviour<SceneLoadManager>.Instance.gameObject.SetActive(true);
		SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart("Main");
	}
	
	private void OnRetry()
	{
		flashDict.Clear();
		
		YurushitoManDynamic.Clear();
		
		// The regular stage goes back to Main with RetryFlag set; any other puzzle scene reloads
		// Pazzle_Boss directly.
		if(Application.loadedLevelName == "Pazzle")
		{
			Singleton<TestGlobalData>.Instance.RetryFlag = true;
			SingletonMonoBehaviour<SceneLoadManager>.Instance.gameObject.SetActive(true);
			SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart("Main");
		}
		else
		{
			SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart("Pazzle_Boss", SceneLoadManager.AnimMode.FaceIcon, false, false);
		}
	}
	
	public void OnChangeBGM()
	{
		if ( Singleton<OptionRepositories>.Instance.GetBGMOption() )
		{
			Singleton<OptionRepositories>.Instance.SetBGMOption( false );
		} 
		else 
		{
			Singleton<OptionRepositories>.Instance.SetBGMOption( true );
		}
	}
	
	public void OnChangeSE()
	{
		if ( Singleton<OptionRepositories>.Instance.GetSEOption() )
		{
			Singleton<OptionRepositories>.Instance.SetSEOption( false );
		} 
		else 
		{
			Singleton<OptionRepositories>.Instance.SetSEOption( true );
		}
	}
	
	public bool AlertDialogCloseCallback(AlertDialog.CurrentStatus sts, int buttonIndex)
	{
		// Always returns true, whatever the status or button.
		return true;
	}

	private void ShuffleFinished_GameResume()
	{
		// Once an end callback is set, a shuffle that finishes does not restart play.
		if(gameEndCallback != null)
		{
			return;
		}
		SetMainEvent(MainEvent_Main);
		if(stageInfo.StageType == StageData.StageType.TimeLimit)
		{
			SetGameProgressManagementEvent(GameProgressManagementEvent_TimeCount);
		}
		CheckDeletableHint();
	}
	
	public IEnumerator NoticeGameClear()
	{
		Debug.LogError("NoticeGameClearNoticeGameClearNoticeGameClearNoticeGameClear");
		
		// Waits one frame at a time until the reward draw is done or this stage's ball has already
		// been granted; the stage is keyed by its ID as a string.
		while(!IsLotted && !Singleton<TestGlobalData>.Instance.IsGetYuruball[""+stageInfo.StageID])
		{
			yield return null;
		}
		
		Singleton<TestGlobalData>.Instance.SetIsInGame(false);
		
		// The ball is granted once per stage, a super capture ball in the boss scene and a capture
		// ball elsewhere, and is saved so it is not granted again.
		if(!Singleton<TestGlobalData>.Instance.IsGetYuruball[""+stageInfo.StageID] && isGetYuruball)
		{
			if (Application.loadedLevelName == "Pazzle_Boss")
			{
				SingletonMonoBehaviour<ItemDataRepositories>.Instance.AddItem( ItemDataRepositories.SUPER_CAPTURE_BALL, true );
				
				Singleton<TestGlobalData>.Instance.SaveIsGetYuruball(stageInfo.StageID, true);
			}
			else
			{
				SingletonMonoBehaviour<ItemDataRepositories>.Instance.AddItem( ItemDataRepositories.CAPTURE_BALL, true );
				
				Singleton<TestGlobalData>.Instance.SaveIsGetYuruball(stageInfo.StageID, true);
			}
		}
		
		Singleton<TestGlobalData>.Instance.StageID = stageInfo.StageID;
		
		// 移動中に終了したらゲームを終了し終わるのを待つ
		if (gameProgressManagementEvent != Event_None && CheckWaitUntilPiece())
		{
			LockGame();
			
			if(pauseButton1 != null)
			{
				pauseButton1.GetComponent<UIButton>().enabled = false;
			}

			if(gameEndCallback == GameProgressManagementEvent_ShowAngelDropCut_in)
			{
				yield break;
			}
			
			gameEndCallback = GameProgressManagementEvent_ShowAngelDropCut_in;
			ClearCheck();
		}
		else
		{
			StartCoroutine(GetPauseEndCoroutine_AngelDrop());
		}
	}
	
	/// <summary>
	/// Polls each frame until a progress event is running and CheckWaitUntilPiece passes, then
	/// locks the game, sets the angel-drop end callback and runs ClearCheck once.
	/// </summary>
	private IEnumerator GetPauseEndCoroutine_AngelDrop()
	{
		while(true)
		{
			if (gameProgressManagementEvent != Event_None && CheckWaitUntilPiece())
			{
				if(pauseButton1 != null)
				{
					pauseButton1.GetComponent<UIButton>().enabled = false;
				}
				LockGame();

				if(gameEndCallback != GameProgressManagementEvent_ShowAngelDropCut_in)
				{
					gameEndCallback = GameProgressManagementEvent_ShowAngelDropCut_in;
				}
				ClearCheck();
				
				yield break;
			}
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Pausing locks the game, stops the progress event and hides any tutorial dialog, keeping a
	/// reference to it so it can be shown again on resume. The menu opens only when openMenu is
	/// set, and it receives retry, map, BGM and SE callbacks.
	/// </summary>
	public void NoticeGamePause(bool pause, bool openMenu = false)
	{
		if(pause)
		{
			LockGame();
			
			SetGameProgressManagementEvent(Event_None);

			if(GameObject.FindGameObjectWithTag("AlertDialogTutorial") != null)
			{
				Tutorialdialog = GameObject.FindGameObjectWithTag("AlertDialogTutorial");
				Tutorialdialog.SetActive(false);
			}
			
			if(HintSprite != null)
			{
				foreach(GameObject hintObj in HintSprite)
				{
				}
			}

			if(openMenu)
			{

				Debug.Log("notice game pause");
				PauseButton.PushPause(OnRetry, OnChangeMap, OnChangeBGM, OnChangeSE);
				
				isPause = true;
			}
		}
		else 
		{
			UnlockGame();
			
			//チュートリアルで再生中のダイアログがあったら再表示
			if(dialogflag && Tutorialdialog != null)
			{
				Tutorialdialog.SetActive(true);
			}
			if(HintSprite != null)
			{
				foreach(GameObject hintObj in HintSprite)
				{
				}
			}
			
			isPause = false;
			if(stageInfo.StageType == StageData.StageType.TimeLimit)
			{
				// When a shuffle is set to resume the game, restarting the timer is left to it;
				// the timer also stays off while GetNotFlick returns true. Move-count stages
				// always resume counting.
				if(shuffleFinishedCallback != ShuffleFinished_GameResume && !GetNotFlick())
				{
					SetGameProgressManagementEvent(GameProgressManagementEvent_TimeCount);
				}
			}
			else
			{
				SetGameProgressManagementEvent(GameProgressManagementEvent_MoveCount);
			}
		}
	}
	
	private void DebugShowCurrentPiece(int pieceIndex, bool visible)
	{
	}
	
	public void Debug_OnResetButton()
	{
		// Resets the cached stage type to -1 and its parameter to 0, then reloads the regular
		// puzzle scene directly.
		debug_CacheStageType.CacheStageType = -1;
		debug_CacheStageType.CacheStageParameter = 0;

		YurushitoManDynamic.Clear();

		
		Application.LoadLevel("Pazzle");
	}
	
	public void Debug_OnNotGameProgressManagement()
	{
		SetGameProgressManagementEvent(Event_None);
	}

	private void OnApplicationQuit()
	{
		debug_CacheStageType.CacheStageType = -1;
		debug_CacheStageType.CacheStageParameter = 0;
	}
	
	public void AllPieceSetWait()
	{
	}
	
	private void OnApplicationPause(bool paused)
	{
		if(paused)
		{
			// Shows the BlackOut object while the app is paused and hides it on resume; nothing
			// is done when flashDict does not hold the "BlackOut" key.
			GameObject	blackOut;
			if(flashDict.TryGetValue("BlackOut", out blackOut) && blackOut != null)
			{
				blackOut.SetActive(true);
			}
		}
		else
		{
			GameObject	blackOut;
			if(flashDict.TryGetValue("BlackOut", out blackOut) && blackOut != null)
			{
				blackOut.SetActive(false);
			}
		}
	}

	public void YuruballLot()
	{
	}

	/// <summary>
	/// Waits one frame, then forces the impact roulette result: the index passed to SetCurrentPiece
	/// is one below the attribute value, 4 for attribute 5. It then clears the touch flags, resets
	/// both tutorial counters and switches to the tutorial wait event.
	/// </summary>
	private IEnumerator StopRouletteInTutorial(int pieceIndex)
	{
		yield return new WaitForSeconds(0);
		
		PieceBase currentPiece = GetPieceBase(pieceIndex);
		ImpactPiece impact = currentPiece.GetComponent<ImpactPiece>();
		int attr = 5;
		impact.SetCurrentPiece(attr-1);
		OnImpactPiece(impact, null, (StageData.PieceAttribute)attr);
		
		_isInStopRoulette = false;
		isCheckedTapPos = false;
		isTouchControl = false;
		onTapFlag = false;
		SetMainEvent(MainEvent_WaitMoving_Tutorial);
		
		_stopCountForTutorial = 0;
		_startTimeForTutorialMoving = 0.0f;
		
		HideHintArrow();
		CloseTutoriDialog();
	}
	
	private bool isMovableInTutorial(int stage, int startIndex, int endIndex)
	{
		// stage is 1-based: stage 2 reads entry 1, and a pair (10, 11) accepts 10 to 11 as well as
		// 11 to 10.
		stage--;
		PiecePair pair = PiecePairListForTutorial[stage];
		
		int s = pair._index1;
		int e = pair._index2;
		if(s == startIndex && e == endIndex ||
			e == startIndex && s == endIndex)
		{
			return true;
		}
		else
		{
		return false;
		}
	}
	
	private void StartTutrialMoving()
	{
		// Stage 10 and stage 13 each start their own piece effect and lock touch; every other
		// stage performs the swap the player selected.
		if(TutorialController.nowStage == TutorialController.TutorialStage.STAGE10) // 第十段階:分裂の説明
		{
			int index = SearchPieceIndex(0);
			OnTwoColorPieceTutorial(index);
			_isInStopRoulette = true;
			isTouchControl = true;
			SetMainEvent(MainEvent_WaitMoving_DividePiece_Tutorial);
		}
		else if(TutorialController.nowStage == TutorialController.TutorialStage.STAGE13)
		{
			int index = SearchPieceIndex(0);
			PieceBase pieceBase = GetPieceBase(index);
			SecondImpactPiece secondImpact = pieceBase.GetComponent<SecondImpactPiece>();
			secondImpact.BeginBombEffect();
			secondImpact.HideHintForTutorial();
			StartCoroutine(OnSecondImpactInLastBonus((SecondImpactPiece)pieceBase));
			_isInStopRoulette = true;
			isTouchControl = true;
			SetMainEvent(MainEvent_WaitMoving_DividePiece_Tutorial);
		}
		else
		{
			PieceReplaceFlow(prevSelectedPieceIndex, currentSelectedPieceIndex);
			SetMainEvent(MainEvent_WaitMoving_Tutorial);
		}
		
		_stopCountForTutorial = 0;
		_startTimeForTutorialMoving = 0.0f;
		
		CloseTutoriDialog();
	}
	
	private void MainEvent_WaitMoving_DividePiece_Tutorial()
	{
		// After three seconds the tutorial moves to the next stage and touch state is cleared.
		_startTimeForTutorialMoving += Time.deltaTime;
		
		if(_startTimeForTutorialMoving < 3.0f)
		{
			return;
		}
		
		TutorialController.nowStage++;
		isCheckedTapPos = false;
		isTouchControl = false;
		onTapFlag = false;
		BeginTutorial();
		SetMainEvent(MainEvent_Main_Tutorial);
	}
	
	private bool StopCheck()
	{
		// Counts only while the grid is full; any frame with a moving piece resets the count, so
		// this returns true on the 31st call in a row with every piece stopped.
		if(pieces.Count == fieldWidth * fieldHeight)
		{
			if(IsStopAll())
			{
				_stopCountForTutorial++;
			}
			else
			{
				_stopCountForTutorial = 0;
			}
			
			if(_stopCountForTutorial > 30)
			{
				return true;
			}
		}
		return false;
	}
	
	private void MainEvent_WaitMoving_Tutorial()
	{
		_startTimeForTutorialMoving += Time.deltaTime;
		
		// Gives the pieces 0.5 seconds to start moving before the stop check runs.
		if(_startTimeForTutorialMoving < 0.5f)
		{
			return;
		}
		
		if(StopCheck())
		{
			SetMainEvent(MainEvent_Main_Tutorial);
			TutorialController.nowStage++;
			BeginTutorial();
		}
	}
	
	private void StartSecondImpactTutorial()
	{
		// Timeline: white-out at 0 s, dialog closed at 0.5 s, the piece created at 1.5 s, and the
		// white cleared and dialog reopened at 2 s; Invoke needs each named method to exist on
		// this component.
		Invoke("WhiteOutForTutorial", 0.0f);
		Invoke("CloseTutoriDialog", 0.5f);
		Invoke("CreateSecondImapctForTutorial", 1.5f);
		Invoke("WhiteClear", 2.0f);
		Invoke("OpenTutorialDialog", 2.0f);
	}
	
	private void StartDivideTutorial()
	{
		Invoke("WhiteOutForTutorial", 0.0f);
		Invoke("CloseTutoriDialog", 0.5f);
		Invoke("CreateDivideForTutorial", 1.5f);
		Invoke("WhiteClear", 2.0f);
		Invoke("OpenTutorialDialog", 2.0f);
	}
	
	private void DeleteWhite()
	{
		if(_WhiteOutcopyTutorial != null)
		{
			// DestroyImmediate with allowDestroyingAssets set to true; the reference is cleared
			// afterwards in either case.
			DestroyImmediate(_WhiteOutcopyTutorial, true);
		}
		
		_WhiteOutcopyTutorial = null;
	}

		public void WhiteOutForTutorial()
		{
			// Instantiate names the copy "WhiteOutParent(Clone)", which the path lookups below
			// rely on to find the ShortCut fade and restart it from 0 to 1.
			_WhiteOutTutorial = Resources.Load("Pazzle/WhiteOutParent") as GameObject;
			_WhiteOutcopyTutorial = GameObject.Instantiate(_WhiteOutTutorial) as GameObject;
			
			GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().from = 0f;
			GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().to = 1f;
			GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().ResetToBeginning();
			GameObject.Find("WhiteOutParent(Clone)/Camera/ShortCut").GetComponent<TweenAlpha>().enabled = true;
		}
}
