/*
 * Ends a puzzle round. Once the board settles, leftover special pieces fire one at a time, skill
 * beam pieces may be added, and the result is then sent to the server through an API callback.
 * Success leads to WhiteOut and then PrepareResultDialog, which builds the result dialog and loads
 * its background. Failure opens a retry/cancel dialog that either sends again or returns to the
 * Main scene. Waiting is done by coroutines that start a fresh copy of themselves each frame until
 * their checks pass, then run their callback. Many steps are deferred by name with Invoke, so each
 * method name must match its string exactly.
 */
#define DEBUG_LOG_OVERWRAP

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Framework.Objects;
using Framework.Utils;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Data;

using Random = UnityEngine.Random;

#pragma warning disable 618

public partial class PazzleManager : MonoBehaviour
{
	// 送信結果完了メッセージを閉じる
	private void HideSendResultMessage()
	{
		// Touch is released before the null check, so it is unlocked even when no message window
		// exists.
		TouchInterceptor.Unlock();
		if (_sendResultMessageObject == null) {
			return;
		}
		MessageWindow messageWindow = _sendResultMessageObject.GetComponent<MessageWindow>();
		messageWindow.CloseWithFadeDown(); ;
		
		TouchInterceptor.Unlock();
		// Clearing the reference makes a later call only unlock and return.
		_sendResultMessageObject = null;
	}

	// 結果送信
	void SendResult()
	{
		
		// All values are read from the PazzleResultManager singleton at call time, so a retry
		// sends whatever it holds at that moment.
		int oshimatsuLevelAfter = Singleton<PazzleResultManager>.Instance._oshimatsuLevelAfter;
		int oshimatsuGetLevelCountAfter = Singleton<PazzleResultManager>.Instance._oshimatsuGetLevelCountAfter;
		int userRankAfter = Singleton<PazzleResultManager>.Instance._userRankAfter;
		int userExperienceTotalAfter = Singleton<PazzleResultManager>.Instance._userExperienceTotalAfter;
		
		int scoreMaxAll = Singleton<PazzleResultManager>.Instance._resultScore;
		// The matsu count sent is the oshimatsu count plus the user count after the round.
		int osomatsuGetMatsuCount = Singleton<PazzleResultManager>.Instance._oshimatsuGetMatsuCountAfter + Singleton<PazzleResultManager>.Instance._userGetMatsuCountAfter;
		
		try {
			// Scheduled by name with a 3 second delay, and each outcome of the call below then
			// runs EndSendResultMessage.
			Invoke("StartSendResultMessage", 3);
			
			API.UpdateAtFinishedPuzzle((API.Result result1, LitJson.JsonData data) => {
				// On OK the white-out starts 0.5 s later and the result dialog is built at 3 s.
				// Any other result opens the retry dialog after 0.5 s.
				if(result1 == API.Result.OK) {
					EndSendResultMessage();
					
					Invoke("WhiteOut", 0.5f);
					Invoke("PrepareResultDialog", 3f);
				}else{
					EndSendResultMessage();
					Invoke("ShowSendingErrorAlert", 0.5f);
				}
			},oshimatsuLevelAfter,oshimatsuGetLevelCountAfter,userRankAfter,userExperienceTotalAfter,osomatsuGetMatsuCount,scoreMaxAll);
			
		} catch (Exception) {
			
			// Only exceptions thrown while starting the call land here. No retry dialog is
			// scheduled from this path.
			EndSendResultMessage();
			Debug.LogError("Send Exception");
		}
		
	}

	// 結果送信 イベント用
	void SendResultEvent()
	{

		// Gathers the same inputs as SendResult, for the event call.
		int oshimatsuLevelAfter = Singleton<PazzleResultManager>.Instance._oshimatsuLevelAfter;
		int oshimatsuGetLevelCountAfter = Singleton<PazzleResultManager>.Instance._oshimatsuGetLevelCountAfter;
		int userRankAfter = Singleton<PazzleResultManager>.Instance._userRankAfter;
		int userExperienceTotalAfter = Singleton<PazzleResultManager>.Instance._userExperienceTotalAfter;

		int scoreMaxAll = Singleton<PazzleResultManager>.Instance._resultScore;
		int osomatsuGetMatsuCount = Singleton<PazzleResultManager>.Instance._oshimatsuGetMatsuCountAfter + Singleton<PazzleResultManager>.Instance._userGetMatsuCountAfter;

		Debug.LogError("Before Send Event");

		try {
			Invoke("StartSendResultMessage", 3);

			// On success the event point is updated from the selected items, difficulty, fever
			// count, friend count and event flag. This happens before the white-out, which starts
			// sooner here, at 0.3 s.
			API.FinishEventPuzzle((API.Result result1, LitJson.JsonData data) => {
				// result1: 0 (OK) 
				if(result1 == API.Result.OK) {
					EndSendResultMessage();

					//ここだけ特殊処理（松詰め修正処理）「PazzleResultManager.cs」から100％でここをいじる
					Singleton<PazzleResultManager>.Instance.updateResultEventPoint( 
						Singleton<TestGlobalData>.Instance.SelectedItems, 
						Singleton<TestGlobalData>.Instance.gameDifficulty, 
						_feverCount,
						Singleton<PlayerRepositories>.Instance.friendCount,
						isEventGame()
					);

					Invoke("WhiteOut", 0.3f);
					Invoke("PrepareResultDialog", 3f);
				}else{
					EndSendResultMessage();
					Debug.LogError("Send Failure Event");
					Invoke("ShowSendingErrorAlert", 0.5f);
				}
			}, oshimatsuLevelAfter,oshimatsuGetLevelCountAfter,userRankAfter,userExperienceTotalAfter,osomatsuGetMatsuCount,scoreMaxAll);

		} catch (Exception) {

			EndSendResultMessage();
			Debug.LogError("Send Exception Event");
		}

	}



	// 送信失敗ダイアログ表示
	void ShowSendingErrorAlert()
	{
		// The choice is cast to int. 2 sends again, 1 discards the result and returns to Main, and
		// any other value also sends again.
		CommonDialog.Open(DialogType.SIZE_L_OC,
			"通信に失敗しました。\n\n電波状況をご確認いただき\n再度、通信環境の良い場所で\nOKを押してリトライしてください。\n\nキャンセルを押すと通信を終了し\nパズルの結果は破棄されます。\n",
			result => {
			switch ((int)result) {
				// Retry
				case 2:
					// A resend picks the event or normal send by isEventGame and runs 0.3 s later.
					if(isEventGame()){
						Invoke("SendResultEvent", 0.3f);
					}else{
						Invoke("SendResult", 0.3f);	
					}
					break;
				// Cancel
				case 1:
					Invoke("LoadStart", 0.3f);
					break;

				default:
					if(isEventGame()){
						Invoke("SendResultEvent", 0.3f);
					}else{
						Invoke("SendResult", 0.3f);	
					}
						
					break;
			}

			// Touch control comes back after any choice.
			isTouchControl = true;
		});
	}

	// メインシーンへ移行
	public void LoadStart()
	{
		// The scene-load object is shown only if one is assigned, then the Main scene load starts
		// through the SceneLoadManager singleton.
		if (_sceneLoadManager != null) {
			_sceneLoadManager.SetActive(true);
		}
		SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart("Main", SceneLoadManager.AnimMode.Normal, false, true);

	}

	//ホワイトアウト
	public void WhiteOut()
	{
		try{

			// If loading or instantiating the WhiteOutParent prefab throws, the exception is
			// swallowed and HideOshimatsu is not scheduled.
			_WhiteOut = Resources.Load ("Pazzle/WhiteOutParent") as GameObject;
			_WhiteOutcopy = Instantiate (_WhiteOut) as GameObject;

			Invoke("HideOshimatsu", 1.0f);
		
		} catch {
			
		}
	}

	//リザルト画面", o_damageanimationの非表示
	public void HideOshimatsu(){
		battleManager.HideOshimatsu ();
	}


	public bool isEventGame(){
		// Event and normal rounds differ in the send call, the retry target and the result dialog
		// component.
		if (Singleton<TestGlobalData>.Instance.isPuzzleEvent) {
			return true;
		}
		return false;
	}

	public void PrepareResultDialog()
	{
		// StageNum stays 0, so the first entry of StageBackgroundSpriteIDList picks the result
		// background.
		int StageNum = 0;

		GameObject resultDialogInstance = (GameObject)Instantiate(clearResultPrefab);
		
		// Both dialog components get the same stage ID, score, callbacks and objects; only the
		// component type depends on the mode.
		if (isEventGame()) {
			resultDialogInstance.GetComponent<ClearResultInEvent> ().PrepareDialog(stageInfo.StageID, scoreManager.Score, OnChangeMap, OnRetry,this, _sceneLoadManager,resultDestroyObjects);
		} else {
			resultDialogInstance.GetComponent<ClearResult>().PrepareDialog(stageInfo.StageID, scoreManager.Score, OnChangeMap, OnRetry,this, _sceneLoadManager,resultDestroyObjects);
		}

		// The flag set here is what the string overload of SetResultBackgroundSprite waits for.
		AppSound.SetupPuzzleResultVoices ( 
			name => { 
				_setupPuzzleResultVoices = true;
			}
		);
		
		// The background sprite is found under the child path Camera/Root/Background of the new
		// dialog.
		StartCoroutine(SetResultBackgroundSprite(stageInfo.StageBackgroundSpriteIDList[StageNum], resultDialogInstance.transform.FindChild("Camera/Root/Background").GetComponent<UI2DSprite>()));

	}

	private IEnumerator SetResultBackgroundSprite(int stageBackgroundSpriteID, UI2DSprite resultBackgroundSprite)
	{
		// Counts from when PrepareResultDialog runs, which is itself 3 s after a successful send.
		yield return new WaitForSeconds(2.8f);

		// {0:d3} pads to three digits, so ID 7 gives StageBackground_PazzleBack_007.
		string path = string.Format("Pazzle/StageBackground/StageBackground_PazzleBack_{0:d3}", stageBackgroundSpriteID);

		ResourceRequest request = Resources.LoadAsync<Sprite>(path);
		yield return StartCoroutine(SetSpriteLoad(request, resultBackgroundSprite));

		yield return null;
		// Garbage is collected one frame after the sprite is set.
		GC.Collect();

	}


	private void StartWaitUntilPieceStop(Action callback)
	{
		// The progress handler becomes the empty Event_None while waiting; the callback sets the
		// next step.
		SetGameProgressManagementEvent(Event_None);
		// In the freeze state, only deletion and reconfirmation are awaited. The per-piece Wait
		// check and the PieceDeletedWait handler are skipped.
		if (_isFreezedStsInPieceInvocation) {
			StartCoroutine(WaitUntilPieceStopInFreeze(callback));
		} else {
			SetPieceDeletedWaitEvent(PieceDeletedWait);
			StartCoroutine(WaitUntilPieceStop(callback));
		}
	}

	private void StartExistingSpecialPieceInvocation(Action callback)
	{
		SetGameProgressManagementEvent(Event_None);
		SetPieceDeletedWaitEvent(PieceDeletedWait);
		StartCoroutine(ExistingSpecialPieceInvocation(callback));
	}



	private void LockGame()
	{
		// The deletable hint is locked only when no shuffle callback is pending. Both clear checks
		// null that callback first, so there it is always locked.
		SetMainEvent(Event_None);

		isForeverLock = true;
		if (shuffleFinishedCallback == null) {
			LockDeletableHint();
		}
	}

	private void UnlockGame()
	{
		// Reverses LockGame: the main event returns, the lock flag clears and the hint is checked
		// again.
		SetMainEvent(MainEvent_Main);
		isForeverLock = false;
		CheckDeletableHint();
	}


	private void ClearCheckFromLastBonusBySkill()
	{
		// Skill-bonus path: after the board settles it goes straight to the result, with no
		// SecondImpact or beam step.
		shuffleFinishedCallback = null;
		LockGame();

		// ① 先に放置ピース削除
		StartWaitUntilPieceStop(() => {
			
			// ④ ゲームの終了
			SetGameProgressManagementEvent(GameProgressManagementEvent_ShowResult);
		});

	}

	private void ClearCheck()
	{
		shuffleFinishedCallback = null;
		LockGame();

		// ① 先に放置ピース削除
		StartWaitUntilPieceStop(() => {

			// Priority order: a SecondImpact piece first, then skill-gauge beam pieces, and only
			// then the result.
			PieceBase secondImpactPiece = HasSpecialPiece(SpecialPieceType.SecondImpact);
			if (secondImpactPiece != null) {
				StartCoroutine(BeginSecondImpact());
			} else if (HasSpecialPieceBySkill()) {
				// ④ ロングタップ発動追加ゲージ分の特殊ピース作成
				StartCoroutine(PreCreateResultBeamPiece());
			} else {
				// ⑤ ゲーム終了
				SetGameProgressManagementEvent(GameProgressManagementEvent_ShowResult);
			}

		});

	}

	private bool CheckWaitUntilPiece()
	{
		// Null slots are skipped, so an empty or all-null list counts as settled.
		foreach (PieceBase piece in pieces) {
			if (piece == null) {
				continue;
			}
			if (!piece.CheckPieceStateFlag(PieceState.Wait)) {
                return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Waits 3 s once during a SecondImpact explosion. Its relaunches start WaitUntilPieceStop, so
	/// the delay is never repeated.
	/// </summary>
	private IEnumerator WaitUntilPieceStop2(System.Action callback)
	{
		// 1体ピース削除から2体ピース削除のインターバルがあるため一定時間待機
		if (isSecondImpactDuringExplosion) {
			yield return new WaitForSeconds(3f);
		}

		// Each failed check yields one frame, starts a new coroutine and ends this one, so only
		// one copy polls at a time.
		if (shuffleFinishedCallback == null && isPieceDeletedWait) {
			if (!CheckWaitUntilPiece())
			{
				yield return null;
				StartCoroutine(WaitUntilPieceStop(callback));
				yield break;
			}
		} else {
			yield return null;
			StartCoroutine(WaitUntilPieceStop(callback));
			yield break;
		}

		// The body always breaks on its first pass, so this loop acts as an if.
		while (isDeletePiece) {
			yield return null;
			StartCoroutine(WaitUntilPieceStop(callback));
			yield break;
		}
		

		// The handler is cleared only once every piece waits and no deletion is pending.
		SetPieceDeletedWaitEvent(null);

		// Without ejection it pauses one frame; otherwise it loops while
		// AfterPieceDeleteReconfirmation returns true.
		if (!battleManager.CheckEjection()) {
			yield return null;
		} else {
			while (AfterPieceDeleteReconfirmation()) {
				yield return null;
			}
		}

		callback();
	}

	private IEnumerator WaitUntilPieceStop(Action callback)
	{
		// It proceeds only when no shuffle is pending and the deletion-wait flag is set; otherwise
		// it polls each frame.
		if (shuffleFinishedCallback == null && isPieceDeletedWait) {
			if (!CheckWaitUntilPiece())
			{
				yield return null;
				StartCoroutine(WaitUntilPieceStop(callback));
				yield break;
			}
		} else {
			yield return null;
			StartCoroutine(WaitUntilPieceStop(callback));
			yield break;
		}

		while (isDeletePiece) {
			yield return null;
			StartCoroutine(WaitUntilPieceStop(callback));
			yield break;
		}

		SetPieceDeletedWaitEvent(null);

		if (!battleManager.CheckEjection()) {
			yield return null;
		} else {
			while (AfterPieceDeleteReconfirmation()) {
				yield return null;
			}
		}

		callback();
	}

	private IEnumerator WaitUntilPieceStopInFreeze(Action callback)
	{
		// Freeze variant: only isDeletePiece and reconfirmation gate the callback.
		while (isDeletePiece) {
			yield return null;
			StartCoroutine(WaitUntilPieceStopInFreeze(callback));
			yield break;
		}
		
		SetPieceDeletedWaitEvent(null);
		
		if (!battleManager.CheckEjection()) {
			yield return null;
		} else {
			while (AfterPieceDeleteReconfirmation()) {
				yield return null;
			}
		}
		
		callback();
	}

	private int CheckWaitUntilPieceInLast()  // 削除ありなら1 / 固まっているなら-1
	{
		// isFreezePieces(3f) is checked before each piece, so -1 wins as soon as it reports true.
		// An empty list returns 0 without calling it.
		foreach (PieceBase piece in pieces) {
			if (isFreezePieces (3f)) {
				return -1;
			} else if (piece != null && !piece.CheckPieceStateFlag(PieceState.Wait)) {
				return 1;
			}
		}
		return 0;
	}

	private IEnumerator ExistingSpecialPieceInvocation(Action callback)
	{
		yield return null;
		
		// 全ピース保留中
		if (isPieceDeletedWait && existSpecialPieceList.Count == 0) {

			// Only 1 retries; the frozen result -1 is treated like 0 and goes on.
			int sts = CheckWaitUntilPieceInLast();
			if (sts == 1)
			{
				yield return null;
				StartCoroutine(ExistingSpecialPieceInvocation(callback));
				yield break;
			}

			if (AfterPieceDeleteReconfirmation()) {
				yield return null;
				StartCoroutine(ExistingSpecialPieceInvocation(callback));
				yield break;
			}

			// Reached when no special pieces remain and all deletion has settled. The end callback
			// is set to the angel-drop cut-in before the callback runs.
			SetPieceDeletedWaitEvent(null);

			// ガチ拍手発動
			gameEndCallback = GameProgressManagementEvent_ShowAngelDropCut_in;
			callback();

			yield break;
		}

		// Shuffled in place, so the first element below is a random pick, or null when the list is
		// empty.
		ListValueShuffle(ref existSpecialPieceList);
		
		PieceBase piece = null;
		bool isBreak = false;
		
		foreach (PieceBase existSpecialPiece in existSpecialPieceList) {
			piece = existSpecialPiece;
			break;
		}

		if (piece != null) {
			isBreak = true;

			// A piece that is already invoking is not broken again, but it is still waited on and
			// removed.
			if (!piece.IsDuringInvocation()) {
				if (piece.SpecialPieceType == SpecialPieceType.Impact) {
					// An Impact piece waits for the board to settle unless pieces are frozen,
					// running the whole loop again as a nested coroutine.
					if (!CheckWaitUntilPiece() && !_isFreezedStsInPieceInvocation) {
						yield return StartCoroutine(ExistingSpecialPieceInvocation(callback));
						yield break;
					}
						
					// Each group's count is one more than its pieces, since the first piece is
					// added when the list is made and again below. Every group gets the same extra
					// one, so the ranking is unchanged.
					var pieceAttrDic = new Dictionary<StageData.PieceAttribute, List<PieceBase>>();
					for (int i = 0; i < pieces.Count; ++i) {
						var checkPiece = pieces[i];
						if (checkPiece == null) {
							continue;
						}
						if (!pieceAttrDic.ContainsKey(checkPiece.Attribute)) {
							var pieceList = new List<PieceBase>();
							pieceList.Add(checkPiece);
							pieceAttrDic.Add(checkPiece.Attribute, pieceList);
						}
						pieceAttrDic[checkPiece.Attribute].Add(checkPiece);
					}
					
					var orderPieceAttrDic = from pair in pieceAttrDic
						orderby pair.Value.Count descending
						select pair;
					
					// The groups sharing the second-largest count are kept. With counts 8, 8, 5, 5
					// and 3, targetAttrNum becomes 5 and the two groups of 5 remain.
					int targetAttrNum = -1;
					var targetAttrList = orderPieceAttrDic.Where(a => {
						if (a.Value.Count < orderPieceAttrDic.First().Value.Count && targetAttrNum == -1) {
							targetAttrNum = a.Value.Count;
						}
						return a.Value.Count == targetAttrNum;
					}).ToList();
					
					// A random one of those tied groups becomes the target attribute for the
					// Impact break.
					if (targetAttrList.Count == 0) {
						targetAttrList = orderPieceAttrDic.ToList();
					}
					ListValueShuffle(ref targetAttrList);
					if (targetAttrList.Count > 0) {
						PieceBreak(piece, targetAttrList.First().Key);
					} else {
						PieceBreak(piece);
					}
				} else {
					PieceBreak(piece);
				}

			}
			
			// An ATField piece is awaited only until its explosion phase reaches Second.
			// Other pieces reset the freeze counters first and wait for Break.
			if (existSpecialPieceList.Count > 0 && piece.SpecialPieceType == SpecialPieceType.ATField) {
				yield return StartCoroutine(ATFieldCheckFirstExplosionFinish(piece.GetComponent<ATFieldPiece>()));
				
			} else {
				// 準備中のフリーズを解除する為、カウントを初期化
				initPiecesForFreeds ();
				yield return StartCoroutine(SpecialPieceInvocationWait2(piece));
			}

			RemoveExistSpecialPieceList(piece);
		}

		// After a chain above 1 it waits until the chain resets to 0; after a break it waits a
		// fixed time; otherwise one frame. Then the loop starts again.
		if (chainCount > 1) {
			yield return StartCoroutine(ChainFinishWait());
		} else if (isBreak) {
			yield return new WaitForSeconds(specialPieceInvocationAfterWaitTime);
		} else {
			// ビーム発動で削除ありならwait
			yield return null;
		}

		StartCoroutine(ExistingSpecialPieceInvocation(callback));
	}

	private IEnumerator SpecialPieceInvocationWait(PieceBase piece)
	{
		// Ends when the piece is destroyed, since Unity objects compare equal to null then, or
		// when it is flagged Break.
		while (piece != null) {
			if (piece.CheckPieceStateFlag(PieceState.Break)) {
				break;
			}
			
			yield return null;
		}
	}

	private IEnumerator SpecialPieceInvocationWait2(PieceBase piece)
	{
		while (true) {
			// The freeze check also ends the wait, with a 4 s argument here.
			if (isFreezePieces (4f)) {
				break;
			}

			if (piece == null) {
				break;
			}
			if (piece.CheckPieceStateFlag(PieceState.Break)) {
				break;
			}
			
			yield return null;
		}
	}

	private IEnumerator SpecialPieceBlastWaitUntilFinish(PieceBase piece)
	{
		Debug.Assert(!(piece is BeamPiece) || !(piece is ATFieldPiece), "Parameter is illegal class!");

		while (piece != null) {
			// Ends when the open blast reports finished or the piece is gone.
			if (piece.IsOpenBlastFinish) {
				break;
			}
			
			yield return null;
		}
	}

	private IEnumerator ATFieldCheckFirstExplosionFinish(ATFieldPiece piece)
	{
		while (piece != null) {
			// The comparison follows the declared order of ExplosionPhase values.
			if (piece.explosionPhase >= ATFieldPiece.ExplosionPhase.Second) {
				break;
			}
			
			yield return null;
		}
	}

	private IEnumerator ChainFinishWait()
	{
		while (true) {
			// chainCount returns to 0 when ScoreEvent_ChainCount lets the chain window expire.
			if (chainCount == 0) {
				break;
			}
			
			yield return null;
		}
	}

	private IEnumerator PreCreateResultBeamPiece()
	{
		// Random slots are drawn, and checkOverlap records each tried index so it is judged only
		// once.
		int createNum = _lastBonusSpecialPieceCountBySKill;
		Queue<PieceIndexSet> tmp = new Queue<PieceIndexSet>();
		List<int> checkOverlap = new List<int>();

		while (createNum > 0) {
			int index = UnityEngine.Random.Range(0, pieces.Count);
			PieceBase piece = GetPieceBase(index);
			Field field = GetField(index);

			// Once every index has been tried, each further pass lowers createNum and yields. The
			// loop therefore ends even when fewer slots qualify than requested.
			if (checkOverlap.Count >= pieces.Count) {
				// ループしない
				createNum--;
				yield return null;
			}
			
			// Empty slots, drop pieces, existing special pieces and fields that are not
			// normal-only are marked tried but not used.
			if (checkOverlap.Contains(index)) {
				// カウントしない
			} else if (piece == null) {
				checkOverlap.Add(index);
			} else if (piece.Attribute == StageData.PieceAttribute.DropPiece) {
				checkOverlap.Add(index);
			} else if (piece.SpecialPieceType != SpecialPieceType.Normal) {
				checkOverlap.Add(index);
			} else if (!field.IsNormalOnly()) {
				checkOverlap.Add(index);
			} else {
				// Range(0, 2) gives 0 or 1, so DeleteFlag grows by 10 or 20 with equal chance.
				piece.DeleteFlag += UnityEngine.Random.Range(0, 2) == 0 ? 10 : 20;
				// Each beam is made hidden and queued with its index, to be used later.
				PieceBase spPiece = CreateSpecialPiece(index, piece, SpecialPieceType.Beam, true);
				tmp.Enqueue(new PieceIndexSet(index, spPiece));
				spPiece.gameObject.SetActive(false);

				checkOverlap.Add(index);
				createNum--;
				
				SingletonMonoBehaviour<SkillIconManager>.Instance.SkillFlushOn();
				yield return null;
			}
		}
		
		preResultBeamPieceInfoQueue = new Queue<PieceIndexSet>(tmp);

		// シャッフル後状態チェック追加
		if (clearedSpecialPiece)
		{
			// After a special-piece clear, the shuffled indices of normal non-drop pieces are
			// queued, and the SetResultBeamPiece step is set.
			var canCreatePieceIndexList = pieces.Where(piece => piece != null && piece.SpecialPieceType == SpecialPieceType.Normal && piece.Attribute != StageData.PieceAttribute.DropPiece).Select(piece => GetPieceIndex(piece)).ToList();
			ListValueShuffle(ref canCreatePieceIndexList);
			canCreateResultBeamPieceIndexQueue = new Queue<int>(canCreatePieceIndexList);

			SetGameProgressManagementEvent(GameProgressManagementEvent_SetResultBeamPiece);
		}
	}

	private void SetScoreEvent(Action setEvent)
	{
		scoreEvent = setEvent;
	}

	private void SetCancelCheckDeletableHint(bool isCancel)
	{
		cancelCheckDeletableHint = isCancel;
	}

	private bool IsCancelCheckDeletableHint()
	{
		return cancelCheckDeletableHint;
	}

	private void ScoreEvent_ChainCount()
	{
		// Time.deltaTime makes this a per-frame counter. The timer restarts whenever the chain
		// grew since the last call, and passing chainAllowedTime ends the chain. For example, with
		// an allowed time of 1.5 s and no new chain, about 1.5 s of frames zeroes the counts,
		// resets charge, applies damage and re-enables the hint.
		if (chainCount > 0) {
			SetCancelCheckDeletableHint(true);

			if (prevChainCount < chainCount) {
				chainAllowedTimeCounter = 0;
			}
			
			if (chainAllowedTimeCounter > chainAllowedTime) {
				chainCount = prevChainCount = 0;
				chainAllowedTimeCounter = 0f;

				ResetChargePieceCount();
				battleManager.ProcDamage();
				SetCancelCheckDeletableHint(false);
				OnCheckDeletableHint();
			}

			// Time does not advance while any special piece is in ProvisionalBreak.
			if (existSpecialPieceList.Find(index => index.CheckPieceStateFlag(PieceState.ProvisionalBreak)) == null) {
				// 仮想融合中はカウント停止
				chainAllowedTimeCounter += Time.deltaTime;
			}
			
			prevChainCount = chainCount;

		}
		
		debug_ChainCounter.text = chainCount.ToString();
	}

	private void AddingChainCount(IEnumerable<PieceBase> deletePieces)
	{
		// Each deleted group adds one chain, and chargeCount is replaced by that group's Charge
		// pieces.
		chainCount += 1;
		ResetChargePieceCount();
		AddingChargePieceCount(deletePieces);
	}

	private PieceBase GetPlayComboPiece(IEnumerable<PieceBase> deletePieces)
	{
		// Only chains 3, 5 and 7 yield a piece: the first one in the group.
		if (chainCount != 3 && chainCount != 5 && chainCount != 7) {
			return null;
		}

		if (deletePieces != null) {
			foreach (PieceBase piece in deletePieces) {
				return piece;
			}
		}

		return null;
	}

	private void PlayComboVoice(PieceBase piece)
	{
		if (chainCount != 3 && chainCount != 5 && chainCount != 7) {
			return;
		}

		// The default voice index is the oshimatsu type. A piece attribute from 1 to 6 replaces
		// it, so attribute 4 gives voiceID 4000.
		int voiceIndex = Singleton<PazzleResultManager>.Instance._oshimatsuTypeNoForResource;
		if (piece != null) {
			int attribute = (int)piece.Attribute;
			if (attribute >= 1 && attribute <= 6) {
				voiceIndex = attribute;
			}
		}

		int voiceID = voiceIndex * 1000;
		
		if (chainCount == 3) {
			Debug.LogError ("AppSound.PlayVoiceForPuzzleCombo3 : " + voiceID);
			AppSound.PlayVoiceForPuzzleCombo3(voiceID);
			Debug.LogError ("AppSound.PlayVoiceForPuzzleCombo3 : " + voiceID);
		}else if (chainCount == 5) {
			Debug.LogError ("AppSound.PlayVoiceForPuzzleCombo5 : " + voiceID);
			AppSound.PlayVoiceForPuzzleCombo5(voiceID);
			Debug.LogError ("AppSound.PlayVoiceForPuzzleCombo5 : " + voiceID);
		}else if (chainCount == 7) {
			Debug.LogError ("AppSound.PlayVoiceForPuzzleCombo7 : " + voiceID);
			AppSound.PlayVoiceForPuzzleCombo7(voiceID);
			Debug.LogError ("AppSound.PlayVoiceForPuzzleCombo7 : " + voiceID);
		}
	}

	private void AddingChargePieceCount(IEnumerable<PieceBase> deletePieces)
	{
		// chargeCount is replaced, not added to.
		chargeCount = deletePieces.Where(a => a.Attribute == StageData.PieceAttribute.Charge).Count();
	}

	private void ResetChargePieceCount()
	{
		chargeCount = 0;
	}
	
	public void SendDeletePieceToQuestProgress(PieceBase piece)
	{
		int pieceIndex = GetPieceIndex(piece);
		// A piece that is not on the board (index -1) is ignored unless it is a Beam. Otherwise
		// every drop info counts a deletion.
		if (pieceIndex == -1 && piece.SpecialPieceType != SpecialPieceType.Beam) {
			return;
		}
		
		if (dropPieceInfoList != null) {
			foreach (DropPieceInfo info in dropPieceInfoList) {
				info.DeleteCount();
			}
		}
	}

	public void SendDeleteHindranceFieldToQuestProgress(StageData.FieldType deleteType)
	{
	
	}

	public void DeleteBackground()
	{
		// Unloads the sprite asset of the puzzle background.
		Resources.UnloadAsset (pazzleBackgroundSprite.sprite2D);
		
	}

	public void SendGetScoreToQuestProgress(int getScore)
	{
		
	}
	
	// --------
	private void Event_None()
	{}
	

	private void ListValueShuffle<T>(ref List<T> list)
	{
		// Fisher–Yates shuffle from the end, swapping with a random index in 0..count. For three
		// items, count 2 swaps with 0 to 2, then count 1 swaps with 0 or 1.
		var rnd = new System.Random();
		var count = list.Count;
		
		while(count > 1) {
			count--;
			
			int i = rnd.Next(count + 1);
			T temp = list[i];
			list[i] = list[count];
			list[count] = temp; 
		}
	}

	private IEnumerator SetStageBackgroundSprite(string stageBackgroundSpriteID, Action finishedCallback)
	{
		OsomatsuInfo osomatsuInfo =  SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetMyOshimatsu ();

		string path = "Pazzle/StageBackground/bg01" + stageBackgroundSpriteID;

		// The path depends only on the event flag and whether the level before the round is at
		// most 99. An event round at level 100 loads bg09; a normal round at level 50 loads bg01.
		if( Singleton<TestGlobalData>.Instance.isPuzzleEvent ){

			//松
			if (Singleton<PazzleResultManager>.Instance._oshimatsuLevelBefore <= 99) {
				path = "Pazzle/StageBackground/bg02";
			}else{
				path = "Pazzle/StageBackground/bg09";
			}
		}else{
			if (Singleton<PazzleResultManager>.Instance._oshimatsuLevelBefore <= 99) {
				path = "Pazzle/StageBackground/bg01";
			}else{
				path = "Pazzle/StageBackground/bg08";
			}
		}

		ResourceRequest request = Resources.LoadAsync<Sprite>(path);
		request = Resources.LoadAsync<Sprite>(path);
		yield return StartCoroutine(SetSpriteLoad(request, pazzleBackgroundSprite));

		// Runs only after the sprite load has been applied to pazzleBackgroundSprite.
		finishedCallback();
	}
	
	private IEnumerator SetResultBackgroundSprite(string stageBackgroundSpriteID, UI2DSprite resultBackgroundSprite)
	{
		// Starts the load, collects garbage after a frame, then holds until PrepareResultDialog's
		// voice setup has set _setupPuzzleResultVoices.
		string path = "Pazzle/StageBackground/StageBackground_PazzleBack_" + stageBackgroundSpriteID;

		ResourceRequest request = Resources.LoadAsync<Sprite>(path);

		yield return null;
		GC.Collect();

		while( !_setupPuzzleResultVoices ){
			yield return null;
		}
	}
}
