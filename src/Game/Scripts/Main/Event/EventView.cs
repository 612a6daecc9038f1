/*
 * Hosts a score-attack event screen with two tabbed lists, point rewards and today's high-score
 * ranking, plus a banner image downloaded on its own. Setup finds the child lists and starts the
 * banner download, then requests event data. On success it initialises the point list and then the
 * ranking list. Only after the ranking list reports back does it show the point tab and pass the
 * event-data result to the caller. Tab clicks go through _ChangeList, which reloads the ranking
 * once the calendar day has moved past its last successful load.
 */
using UnityEngine;
using System;
using Game.Scripts.Common;
using Game.Scripts.Common.Global;
using Global = Game.Scripts.Common.Global;
using Game.Scripts.Common.Data;
using Framework.Net;
using Framework.Utils;

namespace Game.Scripts.Main.Event
{
    /// <summary>
    /// イベントVIEWクラス
    /// </summary>
    public class EventView : Framework.Base.MonoBehaviourBase
    {
        /// <summary>
        /// These are the tabs _ChangeList can show: one list is shown and the other hidden.
        /// </summary>
        enum ListType {
            POINT,
            HIGH_SCORE
        }
        
        MainManager _manager;
        
        GameObject _pointListObj;
        GameObject _highScoreRankingListObj;
        
        PointList _pointList;
        HighScoreRankingList _highScoreRankingList;
        
        public override void Start()
        {
            base.Start();
        }
        
        /// <summary>
        /// オブジェクトの初期化
        /// </summary>
        public virtual void _InitObject()
        {
            _pointListObj = transform.Find("PointList").gameObject;
            _pointList = _pointListObj.GetComponent<PointList>();
            _highScoreRankingListObj = transform.Find("HightScoreRankingList").gameObject;;
            _highScoreRankingList = _highScoreRankingListObj.GetComponent<HighScoreRankingList>();
            
            AppDirector appDirector = SingletonMonoBehaviour<AppDirector>.Instance;
            // The banner request is not awaited, so Setup carries on while the image downloads.
            new NetConnection(appDirector, Global.URL.SCORE_ATTACK_EVENT_BANNER){
                OnDone = delegate(WWW www) {
                    // A destroyed MonoBehaviour compares equal to null in Unity, so a response
                    // that arrives after the view is gone is dropped instead of touching its
                    // transform.
                    if (this == null) return;
                    UITexture banner = transform.Find("Banner").GetComponent<UITexture>();
                    banner.mainTexture = www.texture;
                    banner.MakePixelPerfect();
                }
            }.Request();
        }
        
        /// <summary>
        /// 作成
        /// </summary>
        public virtual void Setup(Action<int> callback)
        {
            // _manager must be the running MainManager; its eventData supplies the event id and
            // kind for the request below.
            _manager = SingletonMonoBehaviour<AppDirector>.Instance.runningScene as MainManager;
            _InitObject();

            Global.API.GetScoreAttackEventData(delegate(Global.API.Result result, LitJson.JsonData data) {
                if(result == Global.API.Result.SUCCESS) {
                    _pointList.Init(this);
                    // The ranking list's own result (result2) is ignored. The caller receives the
                    // event-data result, and only after the ranking request has returned.
                    _highScoreRankingList.Init(this, delegate(int result2) {
                        _ChangeList(ListType.POINT);
                        callback((int)result);
                    });
                }else{
                    // On failure neither list is initialised or shown.
                    callback((int)result);
                }
            }, _manager.eventData.eventId, _manager.eventData.kind);
        }
        
        /// <summary>
        /// リストを変更
        /// </summary>
        void _ChangeList(ListType type)
        {
            if(type == ListType.POINT){
                _pointList.Show();
                _highScoreRankingList.Hide();
            }
            else if(type == ListType.HIGH_SCORE){
                DateTime nowTime = SingletonMonoBehaviour<AppDirector>.Instance.GetCurrentDateTime();
                Debug.Log("nowTime => " + nowTime.DateTimeToDateString("yyyy-MM-dd HH:mm:ss"));
                // This compares dates only. If today is a later day than the last successful
                // ranking load, the cached ranking is cleared and fetched again; on the same day,
                // what is already shown is reused.
                if(DateUtil.CompareWithIgnoreTime(nowTime, _highScoreRankingList.lastUpdateTime) == 1) {
                    // Touch stays locked for the reload and is released only in the Init callback,
                    // which Init calls whatever the result.
                    TouchInterceptor.Lock();
                    Singleton<EventRepositories>.Instance.ResetRealScoreAttackRankingData();
                    _highScoreRankingList.ResetList();
                    _highScoreRankingList.Init(this, delegate(int result2) {
                        TouchInterceptor.Unlock();
                        _pointList.Hide();
                        _highScoreRankingList.Show();
                    });
                }else{
                    _pointList.Hide();
                    _highScoreRankingList.Show();
                }
            }
        }

        /// <summary>
        /// クリック時の処理
        /// </summary>
        public virtual void OnClickEvent(GameObject obj)
        {
            // This runs for every click, even when obj is null. Names other than the two tab
            // buttons are ignored.
            SingletonMonoBehaviour<AppDirector>.Instance.ResetTimeForLeaveVoice();
            if(obj != null){
                string name = obj.gameObject.name;
                switch(name)
                {
                    case "PointListBtn":
                        _ChangeList(ListType.POINT);
                        break;
                    case "HightScoreListBtn":
                        _ChangeList(ListType.HIGH_SCORE);
                        break;
                }
            }
        }
    }
}
