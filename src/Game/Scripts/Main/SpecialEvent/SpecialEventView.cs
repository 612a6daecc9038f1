/*
 * Shows the special event screen: a banner image fetched over the network and two lists the player
 * switches between, a point list and a high-score ranking list. Setup finds the child objects,
 * starts the banner request, then asks the server for score-attack event data using the running
 * main scene's event id and kind. On success it initializes both lists and shows the high-score
 * tab before reporting back. Tab buttons go through _ChangeList, which reloads the high-score list
 * when the day has changed since that list's last update. Setup must run before any click, because
 * _ChangeList uses the list fields it assigns.
 */
using System;
using UnityEngine;
using Game.Scripts.Main.Event;
using Game.Scripts.Common.Data;
using Game.Scripts.Common;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Base;
using LitJson;
using Framework.Utils;
using Framework.Net;
using Osomatsu.Manager;

namespace Game.Scripts.Main.SpecialEvent{
    public class SpecialEventView : EventView {
        private enum ListType {
            POINT,
            HIGH_SCORE
        }

        /// <summary>
        /// Set in Setup from the running scene; its eventData supplies the id and kind sent with
        /// the event data request.
        /// </summary>
        MainManager					_manager;

        GameObject					_pointListObj;
        GameObject					_highScoreRankingListObj;

        SpecialPointList			_pointList;
        SpecialHighScoreRankingList	_highScoreRankingList;

        #region - Override Methods -

        public override void Start() {
            base.Start ();
        }

        /// <summary>
        /// オブジェクト初期化用
        /// </summary>
        public override void _InitObject() {
            // Both lists are found by child name, so these strings must match the object names in
            // the prefab exactly.
            _pointListObj				= transform.Find("PointList").gameObject;
            _pointList					= _pointListObj.GetComponent<SpecialPointList>();

            _highScoreRankingListObj	= transform.Find("HightScoreRankingList").gameObject;
            _highScoreRankingList		= _highScoreRankingListObj.GetComponent<SpecialHighScoreRankingList>();

            // 本番接続画像の置かれている場所を指定
            AppDirector appDirector = AppDirector.Instance;
            // The banner loads on its own; the texture is set whenever the request finishes, apart
            // from the setup below.
            new NetConnection(appDirector, URL.SCORE_ATTACK_EVENT_BANNER) {OnDone = delegate(WWW www) {
                // Unity's overloaded equality makes this true once the view is destroyed, so a
                // late response leaves the destroyed view untouched.
                if (this == null) return;
                UITexture texture = transform.Find("Banner").GetComponent<UITexture>();
                texture.mainTexture = www.texture;

                // Resizes the widget to the downloaded texture's own pixel size.
                texture.MakePixelPerfect();
            }}.Request();
        }

        public override void Setup(System.Action<int> callback) {
            _manager = AppDirector.Instance.runningScene as MainManager;
          
            _InitObject();

            API.GetScoreAttackEventData(delegate(API.Result result, JsonData data) {
                if (result == API.Result.SUCCESS) {
                    _pointList.Init(this);
                    // The high-score tab is shown first and the caller is told the result only
                    // after that list has loaded; the point list's own load is not awaited.
                    _highScoreRankingList.Init(this, delegate(int result2) {
                        _ChangeList(ListType.HIGH_SCORE);
                        // The value passed is the outer API result, which is SUCCESS on this path;
                        // result2 from the list load is not forwarded.
                        callback((int)result);
                    });
                }
                else {
                    // On failure neither list is initialized and no tab is shown.
                    callback((int)result);
                }
            }, _manager.eventData.eventId, _manager.eventData.kind);
        }

        private void _ChangeList(ListType type) {

            // The point tab switches at once, with no day check or reload.
            if (type == ListType.POINT) {
                _pointList.Show();
                _highScoreRankingList.Hide();
            }
            else if (type == ListType.HIGH_SCORE) {
                DateTime now = AppDirector.Instance.GetCurrentDateTime();
                // A new day clears the cached score-attack data and rebuilds the list, with touch
                // locked until it is done.
                if (DateUtil.CompareWithIgnoreTime(now, _highScoreRankingList.lastUpdateTime) == 1) {
                    TouchInterceptor.Lock();
                    Singleton<EventRepositories>.Instance.ResetRealScoreAttackRankingData();
                    _highScoreRankingList.ResetList();
                    _highScoreRankingList.Init(this, delegate(int result2) {
                        TouchInterceptor.Unlock();
                        _pointList.Hide();
                        _highScoreRankingList.Show();
                    });
                }
                else {
                    _pointList.Hide();
                    _highScoreRankingList.Show();
                }
            }
        }

        /// <summary>
        /// Onclicks the event.
        /// </summary>
        /// <param name="obj">Object.</param>
        public override void OnClickEvent (GameObject obj){
            // Every click resets the idle timer, even one that matches no button.
            AppDirector.Instance.ResetTimeForLeaveVoice ();
            if (obj != null)
            {
                var objName = obj.gameObject.name;

                // Buttons are told apart by GameObject name; any other name does nothing.
                switch (objName)
                {
                case "PointListBtn":
                    _ChangeList(ListType.POINT);
                    break;
                case "HightScoreListBtn":
                    _ChangeList(ListType.HIGH_SCORE);
                    break;
                default:
                    break;
                }
            }
        }

        #endregion

    }
}
