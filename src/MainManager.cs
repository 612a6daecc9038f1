/*
 * Drives the main menu scene. Initialize wires up the item-select panel, the character details,
 * the ranking list and the no-life dialog. It then chains asynchronous requests: the ranking list,
 * then the friend list, then the event master when it is needed. Once setup completes, _OnSetuped
 * picks which event button to show and, after a retried puzzle, jumps straight to the matching
 * item-select view. Button clicks reach OnClickEvent, which dispatches on the clicked object's
 * name. ChangeView toggles every panel and button for each ViewType, and the cached _eventData
 * decides whether event views can open at all.
 */
#define DEBUG_LOG_OVERWRAP

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Framework.Base;
using Framework.Objects;
using Framework.Utils;
using Qualaro.Unity.Media;
using Game.Scripts.Main.Event;
using Game.Scripts.Main.SpecialEvent;
using Game.Scripts.Common;
using Game.Scripts.Common.Base;
using Game.Scripts.Common.Objects;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Objects.Dialog;



/// <summary>
/// Main scene manager.
/// </summary>
public class MainManager : Game.Scripts.Common.Base.MtSceneBase
{
	//---------------------------
	// データメンバ
	//---------------------------

	// ビュー制御
	public enum ViewType
	{
		NORMAL = 0,
		ITEM_SELECT,
		EVENT,
		SPECIAL_EVENT,
		EVENT_ITEM_SELECT,
	}

	/// <summary>
	/// Static, so the value outlives a single scene instance. Initialize sets it from
	/// TestGlobalData.RetryFlag, and _OnSetuped reads it and then clears it.
	/// </summary>
	public static bool isRetry = false;

	public override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Plain substring match on SystemInfo.deviceModel, so any model string containing "iPad"
	/// counts.
	/// </summary>
	public bool isIPad()
	{
		/*
		Returns whether or not the running device is an iPad.
		*/
		string deviceType = SystemInfo.deviceModel;
		return deviceType.Contains("iPad");
	}

	public override void Start() {
		base.Start();

		// Looked up by full hierarchy path, so that exact path must exist in the scene.
		GameObject mainimage = GameObject.Find("TopRoot/Panel_Main/NormalView/OsomatsuDetails/OsimatsuLabel").gameObject;


		// On iPad the label moves to a fixed position and shrinks to 80% scale before Initialize
		// runs.
		if (isIPad())
		{
			mainimage.transform.localPosition = new Vector3(-243f, 64f, 4f);
			mainimage.transform.localScale = new Vector3(0.8f, 0.8f, 1f);

		}
		Initialize();

	}
    
	public override bool Initialize ()
	{
		// If the base class declines, none of the panels, components or requests below are set up.
		if (!base.Initialize ()) {
			return false;
		}

		// Components are added at runtime rather than found. eventType 0 is the non-special value;
		// ChangeView sets it to 1 for special events, and BackNormalBtn resets it to 0.
		itemSelect      = GameObject.Find("Panel_ItemSelect").AddComponent<ItemSelect>();
		itemSelect.Init();
		itemSelect.eventType = 0;

		osomatsuDetails = GameObject.Find("OsomatsuDetails").AddComponent<OsomatsuDetails>();
		osomatsuDetails.Init();
		osomatsuDetails.SetParamater();

		// The dialog comes from the serialized _noLifeDialogObj, which must carry a NoLifeDialog
		// component.
		nolifeDialog = _noLifeDialogObj.GetComponent<NoLifeDialog>();
		nolifeDialog.Init();

		//ミスパズル再挑戦フラグ取得
		isRetry = Singleton<TestGlobalData>.Instance.RetryFlag;
		// The retry flag is consumed here: it is copied into isRetry and then cleared, so a later
		// visit to this scene is not redirected again.
		Singleton<TestGlobalData>.Instance.RetryFlag = false;
		
		//ライフアイテムの所持によってキャンセルボタンの表示を切り替え
		ItemInfo lifeItemInfo = SingletonMonoBehaviour<ItemDataRepositories>.Instance.GetItemInfoAtId(3);
		// BtnCancelHidden passes its flag straight to SetActive, so holding at least one of item 3
		// shows the cancel button and a count of 0 hides it.
		if(lifeItemInfo.count > 0){
			nolifeDialog.BtnCancelHidden(true);
		} else {
			nolifeDialog.BtnCancelHidden(false);
		}

		// GameObject.Find returns only active objects, so all these buttons must be active and
		// uniquely named when Initialize runs.
		playBtn         = GameObject.Find("PlayBtn").gameObject;			//通常プレイボタン
		eventBtn        = GameObject.Find("EventBtn").gameObject;			//イベント表示ボタン
		eventOffBtn     = GameObject.Find("EventOffBtn").gameObject;		//イベント表示ボタン
		backNormalBtn   = GameObject.Find("BackNormalBtn").gameObject; 	//通常画面に戻るボタン
		eventPlayBtn    = GameObject.Find("EventPlayBtn").gameObject;		//プレイボタン
		eventRuleBtn    = GameObject.Find("EventRuleBtn").gameObject;		//ルール確認ボタン
		goPuzzleBtn     = GameObject.Find("GoPazzleBtn").gameObject;		//通常プレイボタン
		backMainBtn     = GameObject.Find("BackBtn").gameObject;			//通常画面に戻るボタン

		//ランキングデータリストをリセット
		Singleton<RankingRepositories>.Instance.ResetRankingList();

		//ランキング取得
		API.GetRankingList((result, data) => {
			//RankingList生成
			rankingList = GameObject.Find("RankingList").AddComponent<RankingList>();
			// rankingList is created only inside this callback, and ChangeView uses it. The first
			// ChangeView therefore has to wait here, after the ranking response.
			rankingList.Init();

			//画面切り替え処理
			ChangeView(ViewType.NORMAL);

			//フレンドリスト更新
			Singleton<PlayerRepositories>.Instance.ResetFriendData();
			// Only an OK friend-list result moves on to event data. Any other result raises
			// Error1001, and the setup chain stops without reaching finishInitialize.
			API.GetFriendList((result2, data2) => {
				//イベントデータ処理へ移る
				if(result2 == API.Result.OK)
					_GetEventData();
				else
					Alert.Error1001();
			}, API.GetFriendListType.ALL);
			
		}, API.GetRankingTypeList.SCORE_ATTACK);

		// Returns at once; the rest of the setup finishes later through the callbacks above.
		return true;
	}

	private void _GetEventData()
	{
		// The event master is fetched when it is not yet marked as fetched or when the repository
		// asks for a refresh; otherwise setup goes straight to completion.
		if (!_isGettedEventData || Singleton<EventRepositories>.Instance.CheckGetEventData()) {
			API.GetEventMaster((result, data) => {
				if (result == API.Result.OK) {
					// On OK, the repository is marked as fetched and _eventData is refreshed from
					// it before continuing. On failure, Error1001 is raised and the chain stops.
					Singleton<EventRepositories>.Instance.SetEventDataGetted();

					// イベントデータ更新
					UpdateEventData();

					_CompleteGetEventData();
				} else {
					Alert.Error1001();
				}
			});
		} else {
			_CompleteGetEventData();
		}
	}

	private void _CompleteGetEventData()
	{
		MtSceneBase scene = SingletonMonoBehaviour<AppDirector>.Instance.runningScene;
		// If another scene is running by the time the responses arrive, nothing more is done. A
		// null running scene lets setup continue.
		if (scene != null && scene.name != "MainManager") {
			return;
		}

		// With an event loaded, the view for its kind must finish its own Setup before _OnSetuped
		// runs. A non-success result calls this method again, which repeats the setup. The
		// special-event path also refreshes the details panel, whose second skill line depends on
		// special events.
		if (_eventData != null) {
			if (_eventData.kind != (int)EventData.Kind.SPECIAL_EVENT) {
				_eventViewObj.GetComponent<EventView>().Setup((result) => {
					if (result == (int)API.Result.Success) {
						_OnSetuped();
					} else {
						_CompleteGetEventData();
					}
				});
			} else {
				_specialEventViewObj.GetComponent<SpecialEventView>().Setup((result) => {
					if (result == (int)API.Result.Success) {
						osomatsuDetails.SetParamater();
						_OnSetuped();
					} else {
						_CompleteGetEventData();
					}
				});
			}
		} else {
			_OnSetuped();
		}
	}

	private void _OnSetuped()
	{
		// Finishing steps run in order: the event button is chosen, the retry redirect is applied,
		// the shared puzzle flags are cleared, and finishInitialize runs only once the main voices
		// are set up.
		_SetEventBtn (true);

		if(isRetry == true){
			//リトライならそれぞれのパズルに移行する
			if(Singleton<TestGlobalData>.Instance.isPuzzleEvent) {
				ChangeView(ViewType.EVENT_ITEM_SELECT);
			} else {
				ChangeView(ViewType.ITEM_SELECT);
			}
		}
		isRetry = false;
		Singleton<TestGlobalData>.Instance.isPuzzleEvent = false;
		Singleton<TestGlobalData>.Instance.eventId = 0;

		AppSound.SetupMainVoices((name) => { finishInitialize();});
	}

	private void _SetEventBtn(bool display) {
		if(display) {
			// With display true, EventOffBtn is shown whenever no event is loaded or a tutorial
			// stage is active, even if an event exists; EventBtn appears only otherwise. With
			// display false, both are hidden.
			if(_eventData == null || TutorialController.nowStage != TutorialController.TutorialStage.NONE) {
				//EventOffBtnのラベルを切り替え
				eventOffBtn.SetActive(true);
				eventBtn.SetActive(false);

				osomatsuDetails.SetParamater();
			} else {
				eventOffBtn.SetActive(false);
				eventBtn.SetActive(true);
			}
		} else {
			eventOffBtn.SetActive(false);
			eventBtn.SetActive(false);
		}
	}

	public override void Update ()
	{
		base.Update();
	}

    /// <summary>
    /// OnClickにて発行
    /// ボタンオブジェクトを引数として処理されます。
    /// </summary>
	public void OnClickEvent(GameObject obj)
	{
		// 放置ボイス用タイマーをリセット
        SingletonMonoBehaviour<AppDirector>.Instance.ResetTimeForLeaveVoice();

		// The idle-voice timer is reset on every call. A null obj then does nothing, and names
		// with no case fall through to default.
		if(obj != null){
			switch(obj.gameObject.name){
				case "FriendBtn" :
					SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNCANCEL);
					rankingList.RankingControl(true);
					break;
				case "PlayerBtn" :
					SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNCANCEL);
					rankingList.RankingControl(false);
					break;
				case "PlayBtn":
					// During a tutorial, Play skips item select. Touches stay locked until the
					// voice reports ENDED; then input unlocks and the puzzle scene loads.
					if(TutorialController.nowStage != TutorialController.TutorialStage.NONE) {
						//チュートリアル中はアイテムセレクトは表示せず松画面へ持っていく
						TouchInterceptor.Lock();
						AppSound.PlayVoiceForPlayPuzzle((QUALARO_AudioEventType type, QUALARO_AudioEventTarget target) => {
							if (type == QUALARO_AudioEventType.ENDED) {
								TouchInterceptor.Unlock();
								SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart(MtSceneBase.SN_PUZZLE, SceneLoadManager.AnimMode.Normal);
							}
						});
					} else 	{
						ChangeView(ViewType.ITEM_SELECT);
					}
					break;
				case "BackBtn":
					ChangeView(ViewType.NORMAL);
					break;
				case "ItemGetBtn":
					CommonDialog.Open(
						DialogType.SIZE_S_OC, "ショップへ移動しますか？",
						(result) => {
							if (result == DialogResult.OK) {
								SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart(MtSceneBase.SN_SHOP, SceneLoadManager.AnimMode.Normal);
							}
						});
					break;
				case "GoPazzleBtn":
					// The start-of-puzzle record is sent in its tutorial or normal form first,
					// then the same lock, voice and scene-load sequence follows.
					if(TutorialController.nowStage == TutorialController.TutorialStage.NONE) {
						//パズル開始記録作成リクエスト
						API.UpdateForStartPuzzle();
					} else {
						API.UpdateForStartPuzzleInTutorial();
					}
					TouchInterceptor.Lock();
					AppSound.PlayVoiceForPlayPuzzle((QUALARO_AudioEventType type, QUALARO_AudioEventTarget target) => {
						if (type == QUALARO_AudioEventType.ENDED) {
							TouchInterceptor.Unlock();
							SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart(MtSceneBase.SN_PUZZLE, SceneLoadManager.AnimMode.Normal);
						}
					});
					break;
				case "BtnMatsu":
					//松アイテム使用
					StartCoroutine(MatsuItemControll());
					break;
				case "BtnLife":
					//ライフアイテム使用
					StartCoroutine(LifeItemControll());
					break;
				case "":
					break;
				case "EventBtn":
					// EventBtn is made visible only by _SetEventBtn, and only while _eventData is
					// non-null, so this handler expects an event to be loaded.
					if(_eventData.kind == (int)EventData.Kind.SPECIAL_EVENT) {
						ChangeView(ViewType.SPECIAL_EVENT);
					} else {
						ChangeView(ViewType.EVENT);
					}
					break;
				case "BackNormalBtn":
					itemSelect.eventType = 0;
					// From the event top screen, back returns to the normal view. From event item
					// select, it returns to the event screen of the current event's kind.
					if (_eventViewState == EventViewState.TOP) {
						ChangeView(ViewType.NORMAL);
					} else {
						if (_eventData.kind == (int)EventData.Kind.SPECIAL_EVENT) {
							ChangeView(ViewType.SPECIAL_EVENT);
						} else {
							ChangeView(ViewType.EVENT);
						}
					}
					break;
				case "EventOffBtn":
					// This button reports only when no event is loaded; with _eventData set, the
					// click is ignored. The message shows the next event's start as month/day with
					// no zero padding or year, or a fixed wait text when there is no next event.
					if(_eventData != null) {
						break;
					}
					string nextStr = "次回イベント開催までおまちください。";
					EventData nextEvent = Singleton<EventRepositories>.Instance.GetNextEventData(EventData.Kind.ALL);
					if(nextEvent != null) {
						nextStr = "次回イベントは" + nextEvent.start.Month + "/" + nextEvent.start.Day + "より開催予定です。";
					}
					CommonDialog.Open(DialogType.SIZE_L_OK, nextStr);
					break;
				case "EventPlayBtn":
					// From the event top screen, Play opens event item select. From item select,
					// once the voice ends it sets isPuzzleEvent and eventId on TestGlobalData,
					// sends the start record and loads the puzzle; those flags drive the retry
					// redirect in _OnSetuped.
					if(_eventViewState == EventViewState.TOP) {
						ChangeView(ViewType.EVENT_ITEM_SELECT);
					} else {
						TouchInterceptor.Lock();
						AppSound.PlayVoiceForPlayPuzzle((QUALARO_AudioEventType type, QUALARO_AudioEventTarget target) => {
							if (type == QUALARO_AudioEventType.ENDED) {
								TouchInterceptor.Unlock();
								Singleton<TestGlobalData>.Instance.isPuzzleEvent = true;
								Singleton<TestGlobalData>.Instance.eventId = _eventData.eventId;
								API.UpdateForStartPuzzle();
								SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart(MtSceneBase.SN_PUZZLE, SceneLoadManager.AnimMode.Normal);
							}
						});
					}
					break;
				case "EventRuleBtn":
					Singleton<PluginManager>.Instance.ShowWebView(URL.SCORE_ATTACK_EVENT_RULE);
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Tracks whether the event area shows its top screen or its item select; BackNormalBtn and
	/// EventPlayBtn branch on it.
	/// </summary>
	private enum EventViewState
	{
		TOP = 0,
		ITEM_SELECT,
	}
	//---------------------------
	// Change View
	//---------------------------
	public void ChangeView(ViewType type)
	{
		// Every branch sets each panel and button explicitly, so the result does not depend on the
		// view shown before.
		if(type == ViewType.NORMAL)
		{
			Debug.Log("通常画面");
			// OsomatsuDetails.Hidden passes its flag to SetActive, so true shows the details here
			// and false hides them in the other views.
			osomatsuDetails.Hidden(true);
			rankingList.Hidden(true);
			playBtn.SetActive(true);
			_SetEventBtn(true);

			_normalViewObj.SetActive(true);
			
			backNormalBtn.SetActive(false);
			eventPlayBtn.SetActive(false);
			eventRuleBtn.SetActive(false);

			_eventViewObj.SetActive(false);
			_specialEventViewObj.SetActive(false);
			
			itemSelect.Hidden(false);
			goPuzzleBtn.SetActive(false);
			backMainBtn.SetActive(false);
		}
		else if(type == ViewType.ITEM_SELECT)
		{
			Debug.Log("アイテム選択画面");

			//ライフが1以上あるかチェック
			if(Singleton<LifeRepositories>.Instance.GetAvailableLifeCount() <= 0)
			{
				//ライフがない場合は
				//nolifeDialogを開く
				ChangeView(ViewType.NORMAL);
				// Without lives, the normal view is applied first and the no-life dialog then
				// fades in over it.
				nolifeDialog.ShowWithFadeUp(0.4f, 1f);
			}
			else
			{
				//ライフがある場合はアイテムセレクト画面を開く
				osomatsuDetails.Hidden(false);
				rankingList.Hidden(false);
				playBtn.SetActive(false);
				_SetEventBtn(false);

				_normalViewObj.SetActive(false);
				_eventViewObj.SetActive(false);
				_specialEventViewObj.SetActive(false);

				backNormalBtn.SetActive(false);
				eventPlayBtn.SetActive(false);
				eventRuleBtn.SetActive(false);

				itemSelect.Hidden(true);
				goPuzzleBtn.SetActive(true);
				backMainBtn.SetActive(true);
			}
		}
		else
		{
			// Any event view type falls back to the normal view when _eventData is null on entry.
			if (_eventData == null) {
				ChangeView(ViewType.NORMAL);
				return;
			}
			// The current event id is kept before the refresh so a switch of the active event can
			// be detected. UpdateEventData can also leave _eventData null once the period has
			// ended.
			int currentEventId = _eventData.eventId;
			UpdateEventData();

			// ゲットしているイベントデータがなくなっている場合
			if (_eventData == null) {
				ChangeView(ViewType.NORMAL);
				return;
			}

			// ゲットしているイベントと現在のイベントが異なる場合
			if (currentEventId != _eventData.eventId) {
				// こちらではどうしようもないので、戻す
				TouchInterceptor.Lock();
				// When the event changed, the event view is set up again under a touch lock while
				// the normal view is shown. Whatever the result, the requested view is tried again
				// afterwards.
				_eventViewObj.GetComponent<EventView>().Setup((result) => {
					TouchInterceptor.Unlock();
					ChangeView(type);
				});
				ChangeView(ViewType.NORMAL);
				return;
			}

			//---------------------------
			// イベント管理
			//---------------------------
			if (type == ViewType.SPECIAL_EVENT)
			{
				Debug.Log("特攻イベント画面");

				// Opening an event top screen resets the state to TOP. Only the special branch
				// sets itemSelect.eventType to 1.
				_eventViewState = EventViewState.TOP;

				osomatsuDetails.Hidden(false);
				rankingList.Hidden(false);
				playBtn.SetActive(false);
				_SetEventBtn(false);

				backNormalBtn.SetActive(true);
				eventPlayBtn.SetActive(true);
				eventRuleBtn.SetActive(true);

				_normalViewObj.SetActive(false);
				_eventViewObj.SetActive(false);
				_specialEventViewObj.SetActive(true);

				itemSelect.eventType = 1;
				itemSelect.Hidden(false);

				goPuzzleBtn.SetActive(false);
				backMainBtn.SetActive(false);
			}
			else if (type == ViewType.EVENT)
			{
				Debug.Log("イベント画面");
				
				_eventViewState = EventViewState.TOP;
				
				osomatsuDetails.Hidden(false);
				rankingList.Hidden(false);
				playBtn.SetActive(false);
				_SetEventBtn(false);
				
				backNormalBtn.SetActive(true);
				eventPlayBtn.SetActive(true);
				eventRuleBtn.SetActive(true);
				
				_normalViewObj.SetActive(false);
				_eventViewObj.SetActive(true);
				_specialEventViewObj.SetActive(false);
				
				itemSelect.Hidden(false);
				
				goPuzzleBtn.SetActive(false);
				backMainBtn.SetActive(false);
			}
			else if (type == ViewType.EVENT_ITEM_SELECT)
			{
				//ライフが1以上あるかチェック
				Debug.Log("イベントアイテム選択画面");
				// Without lives, the screen returns to the event screen of the matching kind
				// before the no-life dialog opens.
				if(Singleton<LifeRepositories>.Instance.GetAvailableLifeCount() <= 0)
				{
					//ライフがない場合は
					//nolifeDialogを開く
					if (_eventData.kind != (int)EventData.Kind.SPECIAL_EVENT) {
						ChangeView(ViewType.EVENT);
					} else {
						ChangeView(ViewType.SPECIAL_EVENT);
					}
					nolifeDialog.ShowWithFadeUp(0.4f, 1f);
				}
				else
				{
					//おしまつチェック
					OsomatsuInfo info = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetMyOshimatsu();
					// For non-special events, the player's character type must equal kindSub.
					// Otherwise a dialog names the required character and the view stays as it
					// was. Special events skip this check.
					if(_eventData.kindSub != info.masterData.type && _eventData.kind != (int)EventData.Kind.SPECIAL_EVENT){
						CommonDialog.Open(DialogType.SIZE_L_OK, "イベントに参加するには\n" + "推し松を「" + OsomatsuRepositories.GetMatsuName(_eventData.kindSub) + "」に\n設定してください。");
						return;
					}

					_eventViewState = EventViewState.ITEM_SELECT;

					osomatsuDetails.Hidden(false);
					rankingList.Hidden(false);
					playBtn.SetActive(false);
					_SetEventBtn(false);

					backNormalBtn.SetActive(true);
					eventPlayBtn.SetActive(true);
					eventRuleBtn.SetActive(true);

					_normalViewObj.SetActive(false);
					_eventViewObj.SetActive(false);
					_specialEventViewObj.SetActive(false);

					if(_eventData.kind == (int)EventData.Kind.SPECIAL_EVENT) {
						// Regular events keep whatever eventType was set before, which Initialize
						// and BackNormalBtn leave at 0.
						itemSelect.eventType = 1;
					}

					itemSelect.Hidden(true);
					goPuzzleBtn.SetActive(false);
					backMainBtn.SetActive(false);
				}
			}
		}
	}
    
	private IEnumerator MatsuItemControll()
	{
		//nolifeDialogが消えるまで待機
		nolifeDialog.CloseWithFadeDown(null);
		// The no-life dialog is closed first, and the coroutine waits frame by frame while it is
		// still animating, so the confirm dialog opens only after the fade.
		while(nolifeDialog.isRunningAction)
		{
			yield return null;
		}

		//保有松の数チェック
		CommonDialog.Open(
			DialogType.SIZE_S_OC, "松1でライフを全回復しますか？",
			(result) => {
				if (result == DialogResult.OK) {
					// The owned count is checked only after the player confirms. Zero leads to a
					// purchase offer instead of the recovery request. The success message appears
					// only on an OK API result.
					if(Singleton<PlayerRepositories>.Instance.matsuAllCount > 0) {
						API.RecoverLifeByMatsu((apiResult, data) => {
							if(apiResult == API.Result.OK) {
								CommonDialog.Open(
									DialogType.SIZE_S_OK, "松1でライフが全回復しました。");
							}
						});
					} else {
						CommonDialog.Open(
							DialogType.SIZE_S_OC, "松が不足しています。\n購入しますか？",
							(result2) => {
								if (result2 == DialogResult.OK) {
									_OpenBuyMatsuDialog();
								}
							});
					}
				}
			});
	}
    
	private IEnumerator LifeItemControll()
	{
		//nolifeDialogが消えるまで待機
		nolifeDialog.CloseWithFadeDown(null);
		while(nolifeDialog.isRunningAction)
		{
			yield return null;
		}
		
		//保有ライフアイテムの数チェック
		ItemInfo itemInfo = SingletonMonoBehaviour<ItemDataRepositories>.Instance.GetItemInfoAtId(3);
		// The count shown is capped for display, so 1500 held shows as 999.
		int itemCount = itemInfo.count > 999 ? 999 : itemInfo.count;

		CommonDialog.Open(
			DialogType.SIZE_S_OC, "ライフアイテムでライフを1つ\n" +
			"回復しますか？(所持数："+ itemCount + ")",
			(result) => {
				switch(result) {
				case DialogResult.OK:
					// The success dialog opens right after the request call; RecoverLifeByItem
					// takes no callback here.
					API.RecoverLifeByItem();
					CommonDialog.Open(DialogType.SIZE_S_OK, "ライフが1つ回復しました。");
					break;
				default:
					break;
				}
			});

		yield return null;
	}

	private void _OpenBuyMatsuDialog()
	{
		BuyMatsuDialog.Open();
	}

	public void UpdateEventData()
	{
		// A score-attack event within its period takes precedence; the first one listed is used.
		// Only when none exists does UpdateSpecialEventData pick the first special event within
		// its period, or leave null.
		List<EventData> l = Singleton<EventRepositories>.Instance.GetEventDataWithinPeriod(EventData.Kind.SCORE_ATTACK);
		if(l.Count != 0) {
			_eventData = l[0];
		} else {
			_eventData = null;
			UpdateSpecialEventData();
		}
	}

	public void UpdateSpecialEventData()
	{
		List<EventData> l = Singleton<EventRepositories>.Instance.GetEventDataWithinPeriod(EventData.Kind.SPECIAL_EVENT);
		if(l.Count != 0) {
			_eventData = l[0];
		} else {
			_eventData = null;
		}
	}

	public EventData eventData
	{
		get {
			return _eventData;
		}
	}

	// フラグ
	private bool _isGettedEventData = false;

	// データ
	private EventData _eventData = null;

	// ビュー状態
	private EventViewState _eventViewState = EventViewState.TOP;

	//画面オブジェクト
	[SerializeField]
	private GameObject _normalViewObj = null;

	/// <summary>
	/// Its EventView is set up in _CompleteGetEventData and again in ChangeView when the event id
	/// changes.
	/// </summary>
	[SerializeField]
	private GameObject _eventViewObj = null;

	/// <summary>
	/// Its SpecialEventView is set up in _CompleteGetEventData for special events.
	/// </summary>
	[SerializeField]
	private GameObject _specialEventViewObj = null;

	[SerializeField]
	private GameObject _noLifeDialogObj = null;

	// コンポーネント系
	private ItemSelect      itemSelect;
	/// <summary>
	/// Filled in Initialize; rankingList stays null until the ranking response arrives.
	/// </summary>
	private OsomatsuDetails osomatsuDetails;
	private RankingList     rankingList;
	private NoLifeDialog    nolifeDialog;


	private GameObject playBtn;			//通常プレイボタン
	private GameObject eventBtn;		//イベント表示ボタン
	private GameObject eventOffBtn;		//イベント非表示ボタン
	private GameObject backNormalBtn;  	//通常画面に戻るボタン
	private GameObject eventPlayBtn;	//プレイボタン
	private GameObject eventRuleBtn;	//ルール確認ボタン
	/// <summary>
	/// goPuzzleBtn and backMainBtn are shown only in the ITEM_SELECT view.
	/// </summary>
	private GameObject goPuzzleBtn;		//プレイボタン
	private GameObject backMainBtn;		//メイン画面に戻るボタン
}
