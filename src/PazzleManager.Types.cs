/*
 * The part of the puzzle manager that the other partial files use but none declares: the kinds of
 * special piece and their combinations, the piece states, the tags of the deletable hints, the
 * debug stage cache, and four board steps: the per-column refill, the damage shown for a broken
 * piece, and the second impact (the all-clear bomb) in play and in the last bonus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class PazzleManager : MonoBehaviour
{
	/// <summary>
	/// Kind of special piece. Normal is 1; the special kinds follow the order of specialPieceList
	/// from 2, so the emblem of a kind is specialPieceList[value - 2] (Beam 0, ATField 1,
	/// Impact 2, SecondImpact 7, DividePiece 8). The combination pieces take the values between
	/// (see CombinationPieceType).
	/// </summary>
	public enum SpecialPieceType
	{
		Normal = 1,
		Beam = 2,
		ATField = 3,
		Impact = 4,
		SecondImpact = 9,
		DividePiece = 10,
	}

	/// <summary>
	/// Piece made from two swapped special pieces; its emblem is specialPieceList[value - 2]
	/// (CrossBeam 3, SuperCrossBeam 4, SuperATField 5).
	/// </summary>
	public enum CombinationPieceType
	{
		CrossBeam = 5,
		SuperCrossBeam = 6,
		SuperATField = 7,
	}

	/// <summary>
	/// Two swapped special pieces: the value is the product of their SpecialPieceType values, so
	/// either order of the pair gives the same member.
	/// </summary>
	public enum SpecialPieceCombination
	{
		Beam_Beam = (int)SpecialPieceType.Beam * (int)SpecialPieceType.Beam,
		Beam_ATField = (int)SpecialPieceType.Beam * (int)SpecialPieceType.ATField,
		Beam_Impact = (int)SpecialPieceType.Beam * (int)SpecialPieceType.Impact,
		ATField_ATField = (int)SpecialPieceType.ATField * (int)SpecialPieceType.ATField,
		ATField_Impact = (int)SpecialPieceType.ATField * (int)SpecialPieceType.Impact,
		Impact_Impact = (int)SpecialPieceType.Impact * (int)SpecialPieceType.Impact,
		SecondImpact_Beam = (int)SpecialPieceType.SecondImpact * (int)SpecialPieceType.Beam,
		SecondImpact_ATField = (int)SpecialPieceType.SecondImpact * (int)SpecialPieceType.ATField,
		SecondImpact_Impact = (int)SpecialPieceType.SecondImpact * (int)SpecialPieceType.Impact,
		SecondImpact_SecondImpact = (int)SpecialPieceType.SecondImpact * (int)SpecialPieceType.SecondImpact,
		SecondImpact_Divide = (int)SpecialPieceType.SecondImpact * (int)SpecialPieceType.DividePiece,
		Divide_Beam = (int)SpecialPieceType.DividePiece * (int)SpecialPieceType.Beam,
		Divide_ATField = (int)SpecialPieceType.DividePiece * (int)SpecialPieceType.ATField,
		Divide_Impact = (int)SpecialPieceType.DividePiece * (int)SpecialPieceType.Impact,
	}

	/// <summary>
	/// State of a piece. A piece holds one state at a time (SetPieceStateFlag replaces it);
	/// CheckPieceStateFlag tests the bit. The tutorial's state table gives 1 for Wait.
	/// </summary>
	[System.Flags]
	public enum PieceState
	{
		Wait = 0x1,
		Fallen = 0x2,
		Break = 0x4,
		ProvisionalBreak = 0x8,
		Flicking = 0x10,
		Temporary = 0x20,
		TutorialWait = 0x40,
		TutorialWait_hint = 0x80,
		BeamPieceWait = 0x100,
	}

	/// <summary>
	/// Positions in a run of three cells when looking for a hint: the run's first cell, the middle
	/// one and the far one.
	/// </summary>
	private enum TriplePieceType
	{
		TARGET = 0,
		CENTER = 1,
		NEXT = 2,
	}

	/// <summary>
	/// Why a cell became a hint candidate.
	/// </summary>
	private enum DeletableHintTag
	{
		AdjacentSameAttribute,
		CenterDifferAttribute,
		AdjacentSpecialPiece,
		Impact,
	}

	/// <summary>
	/// One hint candidate: its tag and the board indices it is made of.
	/// </summary>
	private struct DeletableHintInfo
	{
		public DeletableHintTag tag;
		public List<int> deletablePieceIndexReserveList;
	}

	/// <summary>
	/// Stage type and parameter cached by the debug menu; -1 and 0 mean none.
	/// </summary>
	[System.Serializable]
	public struct DebugCacheStageType
	{
		public int CacheStageType;
		public int CacheStageParameter;
	}

	/// <summary>
	/// Refills column x from the bottom up. An empty refillable cell takes the nearest piece above
	/// it in the column when nothing stops it on the way: a field that pieces cannot fall through,
	/// or a piece that is neither waiting nor already falling, leaves the cell empty (the diagonal
	/// slip check fills it later). A cell with only empty cells above it gets a new piece, made
	/// above the top of the column (in the tutorial from its table of colours, else at random),
	/// the new pieces of one refill stacked in order. Each piece falls to its cell and lands
	/// through FlowPieceCallback.
	/// The refill waits while pieces break or a blast is under way, so the cells a blast takes are
	/// refilled with the rest in one pass, the columns from the left; a column holding a piece that
	/// is going off is left to the refill that follows its end.
	/// </summary>
	private IEnumerator PieceRegenerateCoroutine(int x)
	{
		while (breakWaitPieceList.Count != 0 || bombedPieceListDic.Count != 0)
		{
			yield return null;
		}
		for (int y = 0; y < fieldHeight; y++)
		{
			PieceBase piece = GetPieceBase(y * fieldWidth + x);
			if (piece != null && piece.IsDuringInvocation())
			{
				yield break;
			}
		}

		int newPieceCount = 0;
		for (int y = 0; y < fieldHeight; y++)
		{
			int index = y * fieldWidth + x;
			if (GetPieceBase(index) != null || !GetField(index).IsRefillable())
			{
				continue;
			}

			PieceBase fallPiece = null;
			bool isBlocked = false;
			for (int upperIndex = index + fieldWidth; upperIndex < fieldWidth * fieldHeight; upperIndex += fieldWidth)
			{
				PieceBase upperPiece = GetPieceBase(upperIndex);
				if (upperPiece != null)
				{
					if (GetField(upperIndex).IsRefillable() &&
						(upperPiece.CheckPieceStateFlag(PieceState.Wait) || upperPiece.CheckPieceStateFlag(PieceState.Fallen)))
					{
						fallPiece = upperPiece;
					}
					else
					{
						isBlocked = true;
					}
					break;
				}
				if (!GetField(upperIndex).IsSlippedThroughFallenPiece())
				{
					isBlocked = true;
					break;
				}
			}
			if (isBlocked)
			{
				continue;
			}

			if (fallPiece == null)
			{
				StageData.PieceAttribute attribute = GetRandomPieceAttribute();
				if (FlowPieceTable != null && FlowNum < FlowPieceTable.Length)
				{
					attribute = (StageData.PieceAttribute)FlowPieceTable[FlowNum++];
				}
				newPieceCount++;
				Vector3 createPosition = GetField((fieldHeight - 1) * fieldWidth + x).transform.localPosition + new Vector3(44, 45 + pieceSize * newPieceCount, 0);
				fallPiece = CreateNormalPiece(index, attribute, createPosition);
				fallPiece.transform.localPosition = createPosition;
			}
			else
			{
				RemovePiece(GetPieceIndex(fallPiece));
			}

			SetPiece(index, fallPiece);
			SetPieceStateActive(fallPiece, PieceState.Fallen);

			Vector3 targetPosition = GetField(index).transform.localPosition + new Vector3(44, 45, 0);
			EventDelegate fallCallback = new EventDelegate(this, "FlowPieceCallback");
			fallCallback.parameters[0].value = fallPiece;
			fallPiece.TwnPosBegin(GetFlowPieceAnimationSpeed(fallPiece.transform.localPosition, targetPosition), targetPosition, fallCallback);
		}
		yield break;
	}

	/// <summary>
	/// The damage number of a broken piece, from the battle version of the board. This game deals
	/// no damage (BattleManager's damage is 0), so nothing is shown.
	/// </summary>
	private void DispPieceDamage(PieceBase piece)
	{
	}

	/// <summary>
	/// The second impact set off in play: input stops and the hint is hidden while it goes off
	/// (isSecondImpactDuringExplosion holds the hint checks, the shuffle and the time-up), then
	/// input comes back unless the game has been locked meanwhile.
	/// </summary>
	private IEnumerator OnSecondImpact(SecondImpactPiece secondImpact)
	{
		isSecondImpactDuringExplosion = true;
		LockDeletableHint();
		SetMainEvent(Event_None);

		yield return StartCoroutine(OnSecondImpactInLastBonus(secondImpact));

		isSecondImpactDuringExplosion = false;
		if (!isForeverLock)
		{
			SetMainEvent(MainEvent_Main);
		}
	}

	/// <summary>
	/// The second impact (the all-clear bomb) going off: every other piece on the board that is
	/// not going off already breaks, as one clear for chain, score, fever and damage, and the
	/// concrete and erosion fields break, and the board refills around the bomb. After
	/// secondImpactEndWaitTime the bomb itself breaks and its column refills.
	/// </summary>
	private IEnumerator OnSecondImpactInLastBonus(SecondImpactPiece secondImpact)
	{
		List<PieceBase> deleteList = new List<PieceBase>();
		foreach (PieceBase piece in pieces)
		{
			if (piece == null || piece == secondImpact || piece.IsDuringInvocation())
			{
				continue;
			}
			deleteList.Add(piece);
		}

		foreach (PieceBase piece in deleteList)
		{
			PieceBreak(piece);
		}
		DeleteConcreteOrErosionAll();

		AddingChainCount(deleteList);
		PlayComboVoice(secondImpact);
		scoreManager.Add(deleteList.Count, chainCount, Singleton<TestGlobalData>.Instance.gameDifficulty, _inScoreUpTimeBySkill, _inFeverFlg);
		CheckFeverMode(1);
		battleManager.AddDamage(deleteList, chainCount, chargeCount);
		PieceRegenerate();

		yield return new WaitForSeconds(secondImpactEndWaitTime);

		secondImpact.OnBreak();
		PieceRegenerate();
	}
}
