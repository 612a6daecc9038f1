/*
 * Handles board-side piece behaviour for the puzzle manager. The split-piece coroutine waits for a
 * full, settled board. It then either recolours the normal pieces in two random colours or hands
 * them to special replacement, breaks the split piece, clears matches and returns to the main
 * event. Impact handling draws a beam from an impact piece to every piece of one attribute and
 * passes those pieces to a deployment coroutine; PieceBreak can route into it. The remaining
 * methods keep the erosion index list, handle the pause button and fill the pause dialog's stage
 * and count digits.
 */
#define DEBUG_LOG_OVERWRAP

using System.Collections;
using System.Collections.Generic;
using Game.Scripts.Common;
using UnityEngine;
using UnityEngine.SceneManagement;



/// <summary>
/// ピース管理用 Pazzle個性ピース管理格納クラス
/// </summary>
public partial class PazzleManager : MonoBehaviour
{
	IEnumerator OnTwoColorDeployment(int pieceIndex, bool isSpecialReplace = false)
	{
		PieceBase currentPiece = GetPieceBase(pieceIndex);

		// Counts consecutive frames in which the board is full and every piece has stopped, and
		// any moving frame resets it, so the loop needs six settled frames in a row. The counter
		// is not reset between the two loops, so the second loop passes after one more settled
		// frame.
		int stopCount = 0;

		while (true)
		{
			if (pieces.Count == fieldWidth * fieldHeight)
			{
				if (IsStopAll())
				{
					stopCount++;
				}
				else
				{
					stopCount = 0;
				}

				if (stopCount > 5)
				{
					break;
				}
			}

			yield return null;
		}

		while (true)
		{
			if (pieces.Count == fieldWidth * fieldHeight)
			{
				if (IsStopAll())
				{
					stopCount++;
				}
				else
				{
					stopCount = 0;
				}

				if (stopCount > 5)
				{
					break;
				}
			}

			yield return null;
		}

		// Random.Range with ints excludes the upper bound, so the first colour is 1 to 3 and the
		// second is 4 to 6, and the two never match.
		int piecekind = Random.Range(1, 4);
		int piecekind2 = Random.Range(4, 7);
		int piecenum = 0;

		List<PieceBase> deleteList = new List<PieceBase>();

		currentPiece.gameObject.GetComponent<DividePiece>().Out();

		// Waits until no piece is mid-invocation after the split piece starts leaving.
		while (true)
		{
			bool NotWaitFlag = false;
			foreach (PieceBase piece in pieces)
			{
				if (piece == null)
				{
					continue;
				}

				if (piece.IsDuringInvocation())
				{
					NotWaitFlag = true;
				}
			}
			if (!NotWaitFlag)
			{
				break;
			}
			yield return null;
		}

		yield return new WaitForSeconds(0.1f);
		while (true)
		{
			bool NotWaitFlag = false;
			foreach (PieceBase piece in pieces)
			{
				if (piece == null)
				{
					NotWaitFlag = true;
					continue;
				}

				// The wait also continues while the board has 48 or fewer entries, a chain is
				// running or any entry is null, so recolouring only starts on a full, idle board.
				if (pieces.Count <= 48 || chainCount != 0 ||
					!piece.CheckPieceStateFlag(PieceState.Wait) ||
					piece.IsDuringInvocation())
				{
					NotWaitFlag = true;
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
			// Reads the board by rows of seven, from the last row to the first: i = 0 gives row 6
			// and index 42, and i = 8 gives row 5, column 1 and index 36. This mapping assumes a
			// board seven wide with 49 entries.
			PieceChangeRound = 7 - i / 7 - 1;

			int Piecenum = (PieceChangeRound) * 7 + ((i) % 7);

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

			if (piece.SpecialPieceType != SpecialPieceType.Normal)
			{
				continue;
			}

			// Only settled pieces, either waiting or just fallen, are collected; special pieces,
			// the split piece and busy pieces keep their colour.
			if (!piece.CheckPieceStateFlag(PieceState.Wait) &&
				!piece.CheckPieceStateFlag(PieceState.Fallen))
			{
				continue;
			}

			piece.SetAttributeAnimation(PieceBase.PieceAnimation.Wait);
			deleteList.Add(piece);
		}

		if (isSpecialReplace)
		{
			StartCoroutine(ExeReplaceSpecialPieceList(deleteList));
		}
		else
		{
			StageData.PieceAttribute? cacheAttr = null;	//!*1
			foreach (PieceBase piece in deleteList)
			{
				// piecenum counts every list entry, including entries skipped below, so the
				// colours alternate by list position rather than by pieces actually recoloured.
				piecenum++;
				yield return new WaitForSeconds(0.01f);

				if (piece == null)
				{
					continue;
				}

				if (piece.IsDuringInvocation())
				{
					continue;
				}

				if (cacheAttr == null && !piece.IsSpecialAttributes())//!*1
				{
					cacheAttr = piece.Attribute;
				}

				if (!piece.CheckPieceStateFlag(PieceState.Wait))
				{
					continue;
				}

				// Even positions take the first colour and odd positions the second; for example,
				// the first entry (piecenum 1) gets piecekind2.
				if (piecenum % 2 == 0)
				{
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
		// If breaking the split piece throws, the telop is shrunk and the coroutine ends without
		// the match check below.
		try
		{
			PieceBreak(currentPiece);
		}
		catch
		{
			var telop = GameObject.Find("DivideTelop(Clone)");
			if (telop != null)
			{
				var telopscale = TweenScale.Begin(telop, 0.2f, new Vector3(0, 0, 0));
				// EventDelegate finds DivideTelopEnd by name, so renaming that method stops the
				// telop from being removed.
				EventDelegate finished = new EventDelegate(this, "DivideTelopEnd");
				telopscale.onFinished.Add(finished);
			}

			SetMainEvent(MainEvent_Main);
			OnDivide = false;

			yield break;		//!outのとき終わらせる
		}

		var Telops = GameObject.Find("DivideTelop(Clone)");

		if (Telops != null)
		{
			var telopscale = TweenScale.Begin(Telops, 0.2f, new Vector3(0, 0, 0));
			EventDelegate finished = new EventDelegate(this, "DivideTelopEnd");
			telopscale.onFinished.Add(finished);
		}

		yield return new WaitForSeconds(0.4f);

		// Failures in the match check and the refill are swallowed, so the main event is always
		// restored below.
		try
		{
			List<int[]> deleteIndexList = new System.Collections.Generic.List<int[]>();
			CheckDeletePossibleIndex(ref deleteIndexList);

			PieceDelete(deleteIndexList);
			PieceRegenerate();

		}
		catch
		{
		}

		SetMainEvent(MainEvent_Main);
		OnDivide = false;
	}

	void DivideTelopEnd()
	{
		Destroy(GameObject.Find("DivideTelop(Clone)"));
	}


	private void PlayVoiceForPuzzleRoulette(int target)
	{
		Debug.LogError("PlayVoiceForPuzzleRoulette: " + target);

		// Only attributes 1 to 6 have a voice, and the cue is the attribute times 1000; for
		// example, 3 gives cue 3000. Sound errors are swallowed, so a failed cue never stops the
		// impact.
		if (target < 1 || 6 < target)
			return;

		int cueId = 1000 * target;

		try
		{
			Game.Scripts.Common.Global.AppSound.PlayVoiceForPuzzleRoulette(cueId);
			Debug.LogError("AppSound.PlayVoiceForPuzzleRoulette()");
		}
		catch
		{
		}
	}

	public void OnImpactPiece(ImpactPiece impact, PieceBase target = null, StageData.PieceAttribute? targetAttribute = null)
	{
		// Callers must pass a target piece or an attribute; when a target is given, its attribute
		// replaces targetAttribute.
		Debug.Assert(!(target == null && targetAttribute == null), "Nor two parameter");



		List<PieceBase> targetPieceList = new List<PieceBase>();
		impact.SetProvisionalBreak();

		impactflag = true;

		CommonSE.Instance.ChangeSE(CommonSE.SE_GOROULETTE);

		if (target != null)
		{
			targetAttribute = target.Attribute;
		}

		PlayVoiceForPuzzleRoulette((int)targetAttribute);

		for (int i = 0; i < pieces.Count; i++)
		{
			PieceBase piece = pieces[i];

			if (piece == null)
			{
				continue;
			}

			if (piece.IsDuringInvocation())
			{
				continue;
			}

			if (targetAttribute != piece.Attribute)
			{
				continue;
			}

			// Pieces on non-refillable fields are still beamed and listed, but they are not marked
			// for provisional break.
			if (GetField(i).IsRefillable())
			{
				piece.SetProvisionalBreak();
			}

			targetPieceList.Add(piece);

			GameObject target2 = Instantiate(specialPieceList[6]) as GameObject;


			target2.transform.parent = impact.transform;

			target2.transform.localPosition = new Vector3(0f, 0f, 0f);

			// The beam angle is the direction from the impact piece to the target in local
			// coordinates, turned by 180 degrees; a target straight to the right gives 0 and a
			// rotation of -180.
			Vector3 vec = new Vector3(piece.transform.localPosition.x - impact.transform.localPosition.x,
									  piece.transform.localPosition.y - impact.transform.localPosition.y,
									  0.0f);

			// y, xの順番に注意
			float radian = Mathf.Atan2(vec.y, vec.x);

			// RadianをDegreeに変換
			float angle = radian * 180.0f / Mathf.PI;

			Quaternion quaternion = new Quaternion();
			// オイラ角からクォータニオンに変換して代入
			quaternion.eulerAngles = new Vector3(0f, 0f, angle - 180.0f);

			target2.transform.localRotation = quaternion;
			//エネミーとピースの距離によって光線のScaleを変更する
			target2.transform.localScale += new Vector3((Vector3.Distance(piece.transform.localPosition, impact.transform.localPosition) - 80) / 80 * 0.12f, 0, 0);
			target2.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Create");
		}

		// ImpactDeployment receives the collected pieces and runs over later frames.
		StartCoroutine(ImpactDeployment(impact, targetPieceList));
	}

	public void PieceDestroy(PieceBase piece, bool isPieceDeletedBetweenTime = true)
	{
		int index = piece.GetIndex();

		RemoveBreakWaitPiece(piece.gameObject);

		// Drop pieces are removed and destroyed directly, with no destroy callback and no
		// deleted-time mark.
		if (piece.Attribute == StageData.PieceAttribute.DropPiece)
		{
			RemovePiece(GetPieceIndex(piece));
			Destroy(piece.gameObject);
			piece = null;
		}
		else
		{
			piece.ExeDestroyCallback();
			if (isPieceDeletedBetweenTime)
			{
				SetPieceDeletedBetweenTime();
			}

			// When the piece carries a Longinus child, every remaining piece is moved to layer 5
			// before removal.
			if (piece.transform.FindChild("Longinus(Clone)") != null)
			{
				foreach (PieceBase pieceB in pieces)
				{
					if (pieceB == null)
					{
						continue;
					}

					pieceB.gameObject.layer = 5;
				}
			}
			// The board slot is cleared before the object is destroyed, so later scans see null at
			// this index.
			RemovePiece(GetPieceIndex(piece));

			if (piece.SpecialPieceType != SpecialPieceType.Normal)
			{
				Destroy(piece.gameObject);
				piece = null;
			}
			else
			{
				Destroy(piece.gameObject);
				piece = null;
			}
		}
	}

	public void OshimatsuMoving()
	{
		// Does nothing when there is no dynamic entry. Otherwise entry 0 starts its next action on
		// the first call or once its current action has ended, choosing the fever action while
		// _inFeverFlg is set.
		if (YurushitoManDynamic.Count() <= 0) return;
		//??	 「わたすの動作」が次のアニメーションへ遷移できる状態ならば発動する
		if (YurushitoManDynamic.Get(0).NormalAction_end() || YurushitoManDynamic.Get(0).FeverAction_end() || !Isfirstdance)
		{
			if (!Isfirstdance)
				Isfirstdance = true;
			//??	 フィーバー状態のフラグがfalseのとき
			if (!this._inFeverFlg)
				YurushitoManDynamic.Get(0).NormalAction();
			else YurushitoManDynamic.Get(0).FeverAction();

		}
	}

	/// <summary>
	/// impactAttr only selects the impact path; the attribute that is actually beamed comes from
	/// the piece's ImpactPiece.
	/// </summary>
	public void PieceBreak(PieceBase piece, StageData.PieceAttribute? impactAttr = null)
	{
		int index = GetPieceIndex(piece);
		Field field = GetField(index);

		//??	ピースの削除と共に、ピースに当たり判定のエフェクトを装飾してあげる
		var Effects = NGUITools.AddChild(piece.gameObject, pieceDestroyEffectPrefab_Stay);	//ピース削除時のパーティクル
		Effects.transform.localScale = new Vector3(0.013f, 0.013f, 1f);
		Effects.GetComponent<SplineCurveMove>().Initialize(piece.transform.position, piece.transform, SplineCurveMove.PositionType.Position);

		// On a non-refillable field the piece stays: its delete flag is cleared and its collider
		// is re-enabled so it can be touched again.
		if (field != null && !field.IsRefillable())
		{
			piece.DeleteFlag = 0;
			piece.GetComponent<Collider2D>().enabled = true;
		}


		bool isExeBreakCallback = false;

		// Special pieces always run the break callbacks and fully clear a non-refillable field;
		// normal pieces need FieldBreak to return true.
		if (piece.SpecialPieceType != SpecialPieceType.Normal)
		{
			if (field != null && !field.IsRefillable())
			{
				field.FieldAllBreak(piece.gameObject);
			}
			// A special piece hits its field once.
			if (field != null)
			{
				field.FieldBreak(piece.gameObject);
			}
			isExeBreakCallback = true;
		}
		else if (field != null && field.FieldBreak(piece.gameObject))
			isExeBreakCallback = true;

		//?削除時コールバックの実行
		if (isExeBreakCallback)
		{
			//? フィールド上の塊連撃判定がTrueか個性ピースの時処理
			//?個性ピースの被ダメなどの処理
			if (piece.SpecialPieceType == SpecialPieceType.SecondImpact )
			{
				piece.GetComponent<SecondImpactPiece>().OnBreak(0);
			}
			else if (impactAttr == null)//?普通のピースの消滅
			{
				piece.OnBreak();
				if (piece.Attribute != StageData.PieceAttribute.Charge)//?回復
					DispPieceDamage(piece);

				if (piece.SpecialPieceType == SpecialPieceType.Beam)
				{
					// A beam piece is removed from the board and the refill runs at once.
					RemovePiece(index);
					PieceRegenerate(true);
				}
			}
			else
			{
				// Adds one to the impact index, so index 2 beams attribute 3.
				int impactAttrNum1 = piece.GetComponent<ImpactPiece>().GetCurrentIndex() + 1;
				OnImpactPiece(piece.GetComponent<ImpactPiece>(), null, (StageData.PieceAttribute)impactAttrNum1);
			}
		}
	}

	public void AddBreakWaitPiece(GameObject pieceObject)
	{
		breakWaitPieceList.Add(pieceObject);
	}

	public void AddErosionPieceIndex(int field)
	{
		// Each field index is stored at most once, and a repeat is ignored.
		foreach (int data in erosionIndexList)
		{
			if (field == data)
				return;
		}

		erosionIndexList.Add(field);
	}

	public void DeleteErosionPieceIndex(int field)
	{
		foreach (int data in erosionIndexList)
		{
			// Returning right after Remove stops the foreach from continuing over the changed
			// list. An index that is not in the list leaves the erosion flags unchanged.
			if (field == data)
			{
				erosionIndexList.Remove(field);
				breakErosion = true;
				addErosion = 0;
				return;
			}
		}
	}

	public void PushPauseButton()
	{
		CommonSE.Instance.ChangeSE(CommonSE.SE_TOUCHPIECE);

		// Pauses only when the game is not already paused and a move or time count is running, or
		// the counter equals the stage parameter. Any other press goes to PushPauseEnd.
		if ((gameProgressManagementEvent == GameProgressManagementEvent_MoveCount ||
			gameProgressManagementEvent == GameProgressManagementEvent_TimeCount ||
			gameProgressManagementCounter == stageInfo.StageParameter) &&
			!isPause)
		{
			Debug.Log("push pause button");
			NoticeGamePause(true);
		}
		else {
			PauseButton.PushPauseEnd();
		}
	}

	public void SetStageDataForDialog(GameObject baseObj)
	{
		Sprite sprite;
		// Stage IDs ending in 0 use the yuru image for ID/10, and other IDs use the hana image for
		// the next ten: 20 loads yuru02 and 23 loads hana03.
		if (stageInfo.StageID % 10 == 0)
		{
			sprite = Resources.Load("Map/Textures/StageSelect/yuru" + (stageInfo.StageID / 10).ToString("00"), typeof(Sprite)) as Sprite;
		}
		else
		{
			sprite = Resources.Load("Map/Textures/StageSelect/hana" + ((stageInfo.StageID / 10) + 1).ToString("00"), typeof(Sprite)) as Sprite;
		}

		baseObj.transform.FindChild("Enemy").GetComponent<UI2DSprite>().sprite2D = sprite;

		if (stageInfo.StageType == StageData.StageType.MoveLimit)
		{
			baseObj.transform.FindChild("Count/StageTypeText").GetComponent<UILabel>().text = "ターン";
		}
		else {
			baseObj.transform.FindChild("Count/StageTypeText").GetComponent<UILabel>().text = "秒";
		}

		int StageID = stageInfo.StageID;
		// wkNum starts at the place value of the leading digit, so for 123 it is 100, and dividing
		// by ten each step yields the digits 1, 2 and 3.
		int wkDigit = stageInfo.StageID.ToString().Length;
		int wkNum = 1;
		for (int i = 1; i < wkDigit; i++)
		{
			wkNum *= 10;
		}
		{
			for (int i = 0; i < wkDigit; i++)
			{
				var StageNumberBase = NGUITools.AddChild(baseObj.transform.FindChild("Stage/StageGrid").gameObject, Resources.Load("Common/Prefabs/StageNumberBase") as GameObject);
				// Renames the clone to StageNumberBase1, StageNumberBase2 and so on, and the
				// FindChild path two lines down depends on these names.
				StageNumberBase.name = StageNumberBase.name.Replace("(Clone)", (i + 1).ToString());
				StageNumberBase.transform.localPosition += new Vector3(20.0f * i, 0.0f, 0.0f);
				baseObj.transform.FindChild("Stage/StageGrid/StageNumberBase" + (i + 1)).GetComponent<UISprite>().spriteName = "00_no_stage_" + StageID / wkNum;
				StageID -= StageID / wkNum * wkNum;
				wkNum /= 10;
			}
		}
		baseObj.transform.FindChild("Stage/StageGrid").GetComponent<UIGrid>().enabled = true;
		// Moves the stage number left by 17.5 for each extra digit; three digits move it 35.
		baseObj.transform.FindChild("Stage").transform.localPosition -= new Vector3((wkDigit - 1) * 17.5f, 0.0f, 0.0f);

		int StageParameter = stageInfo.StageParameter;
		wkDigit = stageInfo.StageParameter.ToString().Length;
		wkNum = 1;
		for (int i = 1; i < wkDigit; i++)
		{
			wkNum *= 10;
		}
		{
			for (int i = 0; i < wkDigit; i++)
			{
				var StageNumberBase = NGUITools.AddChild(baseObj.transform.FindChild("Count/CountGrid").gameObject, Resources.Load("Common/Prefabs/StageNumberBase") as GameObject);
				StageNumberBase.name = StageNumberBase.name.Replace("(Clone)", (i + 1).ToString());
				// With two or more digits the first sprite moves 15 further left, so two digits
				// land at -15 and +15.
				if (wkDigit > 1 && i == 0)
				{
					StageNumberBase.transform.localPosition += new Vector3(-15.0f, 0.0f, 0.0f);
				}
				StageNumberBase.transform.localPosition += new Vector3(15.0f * i, 0.0f, 0.0f);

				baseObj.transform.FindChild("Count/CountGrid/StageNumberBase" + (i + 1)).GetComponent<UISprite>().spriteName = "00_no_turn_" + StageParameter / wkNum;
				StageParameter -= StageParameter / wkNum * wkNum;
				wkNum /= 10;
			}
		}
	}

	public void SetQuestObjForPauseDialog(GameObject baseObj)
	{
		// Builds the quest gauges from the stage's quest list each time this method is called.
		baseObj.transform.FindChild("QuestGauges").GetComponent<QuestProgressManager>().Initialize(stageInfo.QuestList);
	}
}
