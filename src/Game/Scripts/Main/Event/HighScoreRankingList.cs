/*
 * Shows today's high-score ranking for the running event as a grid of rows cloned from one
 * template. Init finds the template and hides the list and the past-ranking button, then requests
 * the TODAY ranking. On success it records the load time, fills rows from the EventRepositories
 * cache, creates the past-ranking dialog and reveals the list. ResetList removes cloned rows so
 * the next Init can refill from the template, and OnClick opens the dialog once it exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Global = Game.Scripts.Common.Global;
using Framework.Utils;

namespace Game.Scripts.Main.Event
{
    /// <summary>
    /// ハイスコアランキングリストクラス
    /// </summary>
    public class HighScoreRankingList : ListBase
    {
        MainManager _manager;
        EventView _parent;
        int _eventId;

        HighScoreRankingListItem _originalListItem;
        GameObject _pastBtnObj;
        ScoreAttackPastRankingDialog _dialog;

        /// <summary>
        /// These are the rows currently in the grid. Index 0 is the template, which
        /// _InitRankingList reuses and clones.
        /// </summary>
        List<HighScoreRankingListItem> _listItems = new List<HighScoreRankingListItem>();
        /// <summary>
        /// Stays at the epoch until a load succeeds; EventView compares it by date with the current
        /// time to decide on a reload.
        /// </summary>
        DateTime _lastUpdateTime = DateUtil.UNIX_EPOCH;

        public override void _InitObjects()
        {
            base._InitObjects();
            _originalListItem = _listScrollView.transform.Find("Grid/EventHighRankingListItem").GetComponent<HighScoreRankingListItem>();
            _listItems.Add(_originalListItem);
            _pastBtnObj = _listScrollView.transform.Find("Grid/Dummy/PastRankingBtn").gameObject;
            // The button stays hidden, and the list stays fully transparent, until a ranking load
            // succeeds.
            _pastBtnObj.SetActive(false);
            GOUtil.SetAlpha(_listScrollView.gameObject, 0f);
        }

        public void Init(EventView parent, Action<int> callback)
        {
            _manager = SingletonMonoBehaviour<AppDirector>.Instance.runningScene as MainManager;
            _parent = parent;
            _eventId = _manager.eventData.eventId;
            _InitObjects();

            // The trailing arguments 1, 0 and 100 sit where PastHighScoreRankingList passes the
            // day, the start index and the page size.
            Global.API.GetScoreAttackEventRankingData(delegate(Global.API.Result result, LitJson.JsonData data) {
                if(result == Global.API.Result.SUCCESS) {
                    _lastUpdateTime = SingletonMonoBehaviour<AppDirector>.Instance.GetCurrentDateTime();
                    _InitRankingList();
                    // A new dialog is created on each successful Init.
                    _dialog = ScoreAttackPastRankingDialog.Create(_parent);
                    GOUtil.SetAlpha(_listScrollView.gameObject, 1f);
                    _pastBtnObj.SetActive(true);
                }
                // The callback runs on success and on failure alike. On failure the list stays
                // transparent and the button stays hidden.
                callback((int)result);
            }, Global.API.ScoreAttackRankingType.TODAY, _eventId, 1, 0, 100);
        }

        /// <summary>
        /// ランキングリストを初期化する
        /// </summary>
        protected void _InitRankingList()
        {
            if(!_listScrollView)
                return;

            var uiGrid = _listScrollView.transform.Find("Grid").GetComponent<UIGrid>();
            List<ScoreAttackRankingData> dataList = Singleton<EventRepositories>.Instance.GetRealScoreAttackRankingData();
            // With no entries the template row is hidden, so no leftover data shows.
            if(dataList.Count == 0) {
                _originalListItem.gameObject.SetActive(false);
                return;
            }
            _originalListItem.gameObject.SetActive(true);

            // Row 0 reuses the template, and each later row is a clone of it parented to the grid.
            // For 3 entries that is the template plus 2 clones, all added to _listItems.
            for(int i = 0, max = dataList.Count; i < max; i++) {
                HighScoreRankingListItem listItem = null;
                if(i == 0) {
                    listItem = _listItems[0];
                }else{
                    var inst = Instantiate(_listItems[0].gameObject) as GameObject;
                    GOUtil.AddChild(uiGrid.transform, inst.transform);
                    listItem = inst.GetComponent<HighScoreRankingListItem>();
                    _listItems.Add(listItem);
                }
                listItem.SetData(dataList[i]);
            }
            // Reposition lays out the grid once all clones are in place.
            uiGrid.Reposition();
        }

        public void ResetList()
        {
            if(!_listScrollView)
                return;

            var uiGrid = _listScrollView.transform.Find("Grid").GetComponent<UIGrid>();
            for (int i = 0; i < _listItems.Count; i++)
            {
                // The template is kept. Each clone is destroyed and removed, and i-- makes the
                // loop revisit the index that the removal shifted down.
                if (_listItems[i] != _originalListItem)
                {
                    GameObject.Destroy(_listItems[i].gameObject);
                    _listItems.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// クリック時の処理
        /// </summary>
        public void OnClick(GameObject go)
        {
            string name = go.gameObject.name;
            switch(name)
            {
                case "PastRankingBtn":
                    // Before a successful load there is no dialog, and the click does nothing.
                    if(_dialog != null) {
                        _dialog.Open();
                    }
                    break;
            }
        }

        public DateTime lastUpdateTime {
            get{ return _lastUpdateTime; }
        }
    }
}
