/*
 * Dialog that shows the special event's past high-score ranking. Create loads the prefab and calls
 * Init, which gets the manager's event data, looks up the labels and starts the ranking list. That
 * list's callback retries one frame later until it reports 0, then fills the labels and sets
 * _isReady. Open locks touch, reloads event data when the date has changed since the last
 * successful load, and starts a coroutine that polls _isReady before fading in; _OnOpened releases
 * the lock. Clicking a pull-down item can scroll the list to that item's rank.
 */
using System;
using UnityEngine;
using System.Collections;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Objects;
using Framework.Objects;
using Framework.Utils;
using Game.Scripts.Common.Base;
using Framework.Action;
using System.Collections.Generic;
using Game.Scripts.Common.Global;
using Framework.Net;
using LitJson;
using Game.Scripts.Common;
using Game.Scripts.Main.SpecialEvent.PullDown;

namespace Game.Scripts.Main.SpecialEvent{
    public class SpecialEventRankingDialog : CommonDialog {
        [SerializeField] private GameObject		_pullDownObj;

        protected	UILabel						    _dayLabel;
        protected	UILabel							_remunerationLabel;
        protected	SpecialPastHighScoreRankingList	_rankingList;

        protected	MainManager				        _manager;
        protected	SpecialEventView				_eventView;

        protected	OsomatsuThumbnail				_thumbnail;
        protected	UILabel							_myNicknameLabel;
        protected	UILabel							_myRankLabel;

        protected	EventData						_eventData;
        /// <summary>
        /// Set to the app's current time each time the ranking list reports success; Open compares
        /// it with the current date to decide whether to reload.
        /// </summary>
        protected	DateTime						_lastUpdateTime = DateUtil.UNIX_EPOCH;
        protected	int								_day;
        protected	bool							_isReady = false;
        /// <summary>
        /// Holds the date that GetPastDay last stored; _SetParameters formats it into the day
        /// label.
        /// </summary>
        protected	DateTime						_dayBefore;        
        private		int								startRank;

        public override void Awake() {
            base.Awake ();
        }

        public void Init(SpecialEventView view) {
            // Uses an `as` cast, so the manager is null when the running scene is not a
            // MainManager.
            _manager = AppDirector.Instance.runningScene as MainManager;
            _eventView = view;
            _eventData = _manager.eventData;

            // The pull-down stays hidden until Open activates it.
            _pullDownObj.SetActive(false);

            // Lookups must come first, because _InitRankingList calls into _rankingList.
            _InitObjects();
            _InitRankingList();
        }

        protected void _InitRankingList() {
            MtSceneBase scene = AppDirector.Instance.runningScene;
            // Only a scene named "MainManager" or a null scene lets initialisation go on.
            if (scene != null && scene.name != "MainManager") {
                return;
            }

            // A result of 0 stamps the update time, fills the labels and marks the dialog ready.
            // Any other result schedules the whole init again one frame later, and this repeats
            // until it succeeds.
            _rankingList.Init(this, delegate(int result) {
                if (result == 0) {
                    _lastUpdateTime = AppDirector.Instance.GetCurrentDateTime();
                    _SetParameters();
                    _isReady = true;
                }
                else {
                    Singleton<CustomAction>.Instance.CallWaitForOneFrame(delegate () {
                        _InitRankingList();
                    });
                }
            });
        }
        /// <summary>
        /// UIの引っ張る用
        /// </summary>
        protected void _InitObjects() {
            // All paths are relative to _contentRoot, which comes from CommonDialog.
            _dayLabel					= _contentRoot.transform.Find("DayLabel").GetComponent <UILabel>();
            _remunerationLabel			= _contentRoot.transform.Find("RemunerationLabel").GetComponent <UILabel>();
            _rankingList				= _contentRoot.transform.Find("RankingList").GetComponent <SpecialPastHighScoreRankingList>();
            _thumbnail					= _contentRoot.transform.Find("MyRankingData/Thumbnail").GetComponent<OsomatsuThumbnail>();
            _myNicknameLabel				= _contentRoot.transform.Find("MyRankingData/NameLabel").GetComponent <UILabel>();
            _myRankLabel					= _contentRoot.transform.Find("MyRankingData/RankLabel").GetComponent <UILabel>();
        }

        protected void _SetParameters() {
            // For a _dayBefore of March 5 this reads "3/5のランキング".
            _dayLabel.text				= DateUtil.DateTimeToDateString(_dayBefore, "M/d")+"のランキング";
            _remunerationLabel.text		= Singleton<EventRepositories>.Instance.GetHighScoreRemurationName();

            ScoreAttackRankingData data = Singleton<EventRepositories>.Instance.GetScoreAttackPastMyRankingData();
            _thumbnail.SetCharacterImage(data.characterId, OsomatsuThumbnail.ImageType.THUMBNAIL);
            _thumbnail.SetCharaResize(0.55f);
            _myNicknameLabel.text		= data.nickname;
            // A ranking of -1 means the player did not take part, so no rank number is shown.
            if (data.ranking == -1) {
                _myRankLabel.text			= "未参加";
            }
            else {
                int		localRanking	= data.ranking;
                // Ranks are capped for display, so 1234567 is shown as 999999.
                localRanking	= localRanking > 999999 ? 999999 : localRanking;
                _myRankLabel.text			= "あなたの順位："+localRanking+"位";
            }
        }

        public void Open() {
            // Touch stays locked until _OnOpened; the early return below releases the lock first.
            TouchInterceptor.Lock();
            DateTime now = AppDirector.Instance.GetCurrentDateTime();
            
            Debug.Log("nowTime => " + DateUtil.DateTimeToDateString(now, "yyyy-MM-dd HH:mm:ss"));

            // On a date change _isReady is cleared, so _OpenInner waits; within this class only
            // the _InitRankingList success callback sets it true again.
            if (DateUtil.CompareWithIgnoreTime(now, _lastUpdateTime) == 1) {
                _isReady = false;
                _manager.UpdateSpecialEventData();
                if (_manager.eventData == null) {
                    // マネージャーから強制遷移済みなのでここで処理終了
                    TouchInterceptor.Unlock();
                    return;
                }
            }
            // The pull-down is activated here, before the fade starts.
            _pullDownObj.SetActive(true);
            StartCoroutine(_OpenInner());
        }

        protected	IEnumerator		_OpenInner() {
            // Readiness is polled every 0.5 s, so the dialog appears up to half a second after it
            // becomes ready; it never appears if it stays not ready.
            while (!_isReady) {
                yield return new WaitForSeconds(0.5f);
            }
            // Fade in; base._OnOpened and the touch unlock follow when the dialog finishes
            // opening.
            ShowWithFadeUp(0.4f, 1.0f);
            yield return true;
        }

        protected override void _OnOpened() {
            base._OnOpened();
            TouchInterceptor.Unlock();
        }

        public	DateTime	GetBeforeDate() {
            DateTime now = AppDirector.Instance.GetCurrentDateTime();
            // Yesterday, measured on the app's clock rather than the device clock.
            return	now.AddDays(-1);
        }

        public	int			GetPastDay() {
            _dayBefore = GetBeforeDate();

            // The +1 makes the count start at one, so a difference of zero days gives day 1.
            return	DateUtil.GetDiffDay(_eventData.start, _dayBefore, true) + 1;
        }

		public SpecialEventView eventView {
			get {
				return _eventView;
			}
		}

        public	bool	isReady {
            get {
                return	_isReady;
            }
        }
        
        public override void OnClickEvent(GameObject obj) {
            base.OnClickEvent(obj);

            PullDownListItem listItem = obj.GetComponent<PullDownListItem>();
            if (listItem != null) {
                Debug.Log("listItem :: " +  listItem.master.minRank);

                // A jump needs the threshold to be no larger than the total count and more than 4
                // entries in all; with an allCount of 3 nothing moves.
                if (listItem.master.minRank <= _eventData.allCount) {
                    if (_eventData.allCount > 4) {
                        _rankingList.jumpRanking(listItem.master.minRank);
                    }                    
                }
            }
        }

        public int getAllcount {
            get {
                return _eventData.allCount;
            }
        }

        public static SpecialEventRankingDialog Create(SpecialEventView view) {
            // The prefab comes from Resources, and Init runs before the dialog is returned, so the
            // caller gets it already wired.
            GameObject obj = Instantiate(Resources.Load("Main/SpecialEventRankingDialog")) as GameObject;
            SpecialEventRankingDialog dialog = obj.GetComponent<SpecialEventRankingDialog>();
            dialog.Init(view);
            return	dialog;
        }
    }
}
