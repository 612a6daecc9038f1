//------------------------------------------------------------------------
// TapTheCat2.0
//
// イベントバトルパスト順位ダイアログクラスのソースです。
//------------------------------------------------------------------------

using UnityEngine;
using Object = UnityEngine.Object;

using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

using Framework;
using Framework.Base;
using Framework.Objects;
using Framework.Net;
using Framework.Utils;

using Game.Scripts.Common;
using Game.Scripts.Common.Base;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Objects;

using Game.Scripts.Main.Event;

using LitJson;

namespace Game.Scripts.Main.Event {
	/// <summary>
	/// イベントバトルパスト順位ダイアログクラス
	/// </summary>
	public class ScoreAttackPastRankingDialog : CommonDialog {
		/// <summary>
		/// 日付ラベルオブジェクト
		/// </summary>
		protected UILabel _dayLabel;

		/// <summary>
		/// 報酬ラベルオブジェクト
		/// </summary>
		protected UILabel _remunerationLabel;

		/// <summary>
		/// ランキングリストオブジェクト
		/// </summary>
		protected PastHighScoreRankingList _rankingList;

		/// <summary>
		/// マネージャークラスオブジェクト
		/// </summary>
		protected MainManager _manager;

		/// <summary>
		/// イベントビューオブジェクト
		/// </summary>
		protected EventView _eventView;

		/// <summary>
		/// 自分のキャラアイコンオブジェクト
		/// </summary>
		protected OsomatsuThumbnail _thumbnail;

		/// <summary>
		/// 自分のユーザーネームラベルオブジェクト
		/// </summary>
		protected UILabel _myNicknameLabel;

		/// <summary>
		/// 自分の順位ラベル
		/// </summary>
		protected UILabel _myRankLabel;

		/// <summary>
		/// 開催中のイベント情報クラス
		/// </summary>
		protected EventData _eventData;

		/// <summary>
		/// Day index within the event; it is not read in this class.
		/// </summary>
		protected int _day;

		/// <summary>
		/// 準備完了フラグ
		/// </summary>
		protected bool _isReady;

		/// <summary>
		/// The last load failed; Open gives up on it and the next Open loads again.
		/// </summary>
		protected bool _isFailed;

		/// <summary>
		/// 前日の日付
		/// </summary>
		protected DateTime _dayBefore;

		/// <summary>
		/// The epoch default makes the first Open always count as a new day.
		/// </summary>
		protected DateTime _lastUpdateTime = DateUtil.UNIX_EPOCH;

		/// <summary>
		/// Awake処理
		/// </summary> 
		public override void Awake() {
			
			base.Awake();
		}

		/// <summary>
		/// オブジェクト初期化
		/// </summary>
		protected void _InitObjects() {
			_dayLabel = _contentRoot.transform.Find("DayLabel").GetComponent<UILabel>();
			_remunerationLabel = _contentRoot.transform.Find("RemunerationLabel").GetComponent<UILabel>();

			_rankingList = _contentRoot.transform.Find("RankingList").GetComponent<PastHighScoreRankingList>();

			_thumbnail = _contentRoot.transform.Find ("MyRankingData/Thumbnail").GetComponent<OsomatsuThumbnail>();
			_myNicknameLabel = _contentRoot.transform.Find("MyRankingData/NameLabel").GetComponent<UILabel>();
			_myRankLabel = _contentRoot.transform.Find("MyRankingData/RankLabel").GetComponent<UILabel>();
		}

		public void Init(EventView view) {
			_manager = SingletonMonoBehaviour<AppDirector>.Instance.runningScene as MainManager;
			_eventView = view;
			_eventData = _manager.eventData;
			
			_InitObjects();
			_InitRankingList();
		}

		/// <summary>
		/// ランキングリストを初期化する。
		/// </summary>
		protected void _InitRankingList(){
			MtSceneBase scene = SingletonMonoBehaviour<AppDirector>.Instance.runningScene;
			// Skips loading when the running scene is not the main scene, for example after
			// navigating away during a retry.
			if (scene != null && scene.name != "MainManager")
				return;

			// ランキング
			_rankingList.Init (this, delegate(int result) {
				if(result == 0){
					_lastUpdateTime = SingletonMonoBehaviour<AppDirector>.Instance.GetCurrentDateTime();
					_SetParameters();
                    _isReady = true;
                }else{
                    // A failed load is not sent again: _lastUpdateTime keeps the last successful
                    // load, so the next Open loads again.
                    _isFailed = true;
				}
			});
		}
		
		/// <summary>
		/// パラメータをセットする
		/// </summary>
		protected void _SetParameters(){
			// _dayBefore is set by GetPastDay, which the ranking list's Init calls before this
			// callback runs.
			_dayLabel.text = _dayBefore.DateTimeToDateString("M/d") + "のランキング";
			_remunerationLabel.text = Singleton<EventRepositories>.Instance.GetHighScoreRemurationName();
			ScoreAttackRankingData rankingData = Singleton<EventRepositories>.Instance.GetScoreAttackPastMyRankingData();
			_thumbnail.SetCharacterImage(rankingData.characterId, OsomatsuThumbnail.ImageType.THUMBNAIL);
			_thumbnail.SetCharaResize(0.55f);
			_myNicknameLabel.text = rankingData.nickname;
			// The rank -1 means the player did not take part that day.
			if(rankingData.ranking == -1)
				_myRankLabel.text = "未参加";
			else
				_myRankLabel.text = "あなたの順位：" + rankingData.ranking.ToString() + "位";
		}

		public void Open(){
			// Touch stays locked until _OnOpened or a failed load. The early return below releases
			// the lock first.
			TouchInterceptor.Lock();
			var nowTime = SingletonMonoBehaviour<AppDirector>.Instance.GetCurrentDateTime();
			Debug.Log("nowTime => " + nowTime.DateTimeToDateString("yyyy-MM-dd HH:mm:ss"));
			// Reloads when the calendar day is later than the last successful load, so yesterday's
			// ranking stays current.
			if(DateUtil.CompareWithIgnoreTime(nowTime, _lastUpdateTime) == 1) {
				if(_rankingList != null) {
					_rankingList.ResetList();
				}
				_isReady = false;
				_isFailed = false;
				_manager.UpdateEventData();
				if(_manager.eventData != null) {
					Init(_eventView);
				} else {
                    TouchInterceptor.Unlock();
                    return;
                }
			}
			StartCoroutine(_OpenInner());
		}
		
		protected IEnumerator _OpenInner() {
			// Polls every 0.5 s until the ranking list has loaded; a failed load releases the touch
			// lock and the dialog stays closed.
			while(!_isReady){
				if(_isFailed){
					TouchInterceptor.Unlock();
					yield break;
				}
				yield return new WaitForSeconds(0.5f);
			}
			ShowWithFadeUp(0.4f, 1);
			yield return true;
		}
		
		public DateTime GetBeforeDate(){
			DateTime nowTime = SingletonMonoBehaviour<AppDirector>.Instance.GetCurrentDateTime();
			return nowTime.AddDays(-1);
		}

		public int GetPastDay(){
			_dayBefore = GetBeforeDate();
			// This is a 1-based day number: if the event starts on the day before today, it
			// returns 1 (the difference plus one), assuming GetDiffDay counts whole days.
			return DateUtil.GetDiffDay(_eventData.start, _dayBefore, true) + 1;
		}
		
		public EventView eventView {
			get{ return _eventView; }
		}
		
		///////////////////////////////////////////////////////////////////
		// 以下オーバーライドして使用する
		///////////////////////////////////////////////////////////////////

		/// <summary>
		/// 表示後処理
		/// </summary>
		protected override void _OnOpened() {
			base._OnOpened();
            TouchInterceptor.Unlock();
        }

		public bool isReady{
			get{ return _isReady; }
		}
        
		/// <summary>
		/// 作成
		/// </summary>
		/// <param name="view"></param>
		/// <returns></returns>
		public static ScoreAttackPastRankingDialog Create(EventView view){

			// Each call instantiates a new dialog from the Resources prefab, which starts loading
			// immediately.
			var go = (GameObject)Instantiate(Resources.Load("Main/ScoreAttackPastRankingDialog"));
			ScoreAttackPastRankingDialog dialog = go.GetComponent<ScoreAttackPastRankingDialog>();
			dialog.Init(view);

			return dialog;
		}
	}
}
