/*
 * Shows a past day's event ranking in pages of 10 rows that load as the user scrolls near the
 * bottom. Init takes the day number from the owning dialog, clears the rows and fetches the first
 * page. Each response leads to _UpdateRankingList, which reads that page from the
 * EventRepositories cache and appends rows cloned from a template. _isWaiting gates paging: it is
 * false while a request is in flight and after a page shorter than 10 marks the end. ResetList
 * sets it back to true.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using Framework.Utils;
using Game.Scripts.Common.Global;
using Global = Game.Scripts.Common.Global;

namespace Game.Scripts.Main.Event
{
    /// <summary>
    /// ハイスコアランキングリストクラス
    /// </summary>
    public class PastHighScoreRankingList : ListBase
    {
        MainManager _manager;
        ScoreAttackPastRankingDialog _parent;

        HighScoreRankingListItem _originalListItem;
        List<HighScoreRankingListItem> _listItems = new List<HighScoreRankingListItem>();

        int _day = 2;
        /// <summary>
        /// True when another page may be requested; GetRankingData checks it, and the response and
        /// _UpdateRankingList set it.
        /// </summary>
        bool _isWaiting = true;
        
        public override void Start()
        {
            base.Start();
        }

        public override void _InitObjects()
        {
            base._InitObjects();            
            _originalListItem = _listScrollView.transform.Find("Grid/RankingListItem").GetComponent<HighScoreRankingListItem>();
        }

        public void Init(ScoreAttackPastRankingDialog parent, Action<int> callback)
        {
            _manager = SingletonMonoBehaviour<AppDirector>.Instance.runningScene as MainManager;
            _parent = parent;
            // GetPastDay also updates the dialog's previous-day date, which the dialog uses for
            // its label.
            _day = _parent.GetPastDay();
            _InitObjects();
            ResetList();
            
            // The callback runs with the page start and size whether or not the request succeeded.
            // The dialog treats a result of 0 as success.
            GetRankingData(delegate(int result, int start, int count) {
                _UpdateRankingList(start, count);
                callback(result);
            });
        }
        
        /// <summary>
        /// ランキングランキングリストを更新する
        /// </summary>
        protected void _UpdateRankingList(int start, int count)
        {
            var uiGrid = _listScrollView.transform.Find("Grid").GetComponent<UIGrid>();

            int startIndex = start;
            // A negative start is clamped to 0 before the cache is read.
            if(startIndex < 0)
                startIndex = 0;
            Debug.Log("startIndex => " + startIndex);
            List<ScoreAttackRankingData> list = Singleton<EventRepositories>.Instance.GetPastScoreAttackDataByDayLimit(_day, startIndex, count);
            int max = list.Count;
            
            for(int i = 0; i < max; i++) {
                HighScoreRankingListItem listItem = null;
                
                // Only the first row of the first page reuses the template; every other row is a
                // clone, so the template stays first in the grid.
                if(startIndex == 0 && i == 0) {
                    listItem = _originalListItem;
                    _originalListItem.gameObject.SetActive(true);
                    
                }else{
                    
                    var inst = Instantiate(_originalListItem.gameObject) as GameObject;
                    uiGrid.transform.AddChild(inst.transform);
                    listItem = inst.GetComponent<HighScoreRankingListItem>();
                }
                listItem.SetData(list[i]);
                _listItems.Add(listItem);
            }
            
            uiGrid.Reposition();            
            // A page with fewer than 10 entries ends paging. With 23 entries, pages start at 0, 10
            // and 20; the third returns 3 rows and stops further requests.
            if(max < 10) {
                if(_listItems.Count == 0) {
                    // Nothing at all was loaded, so the template is hidden.
                    _originalListItem.gameObject.SetActive(false);
                }
                _isWaiting = false;
            }
        }
        
        public void GetRankingData(Action<int, int, int> callback)
        {
            // Calls made while a request is pending, or after the last page, are ignored without
            // invoking the callback.
            if(!_isWaiting)
                return;
            
            _isWaiting = false;
            // The next page starts at the number of rows already shown.
            int start = _listItems.Count;
            int count = 10;
            
            Global.API.GetScoreAttackEventRankingData(delegate(Global.API.Result result, LitJson.JsonData data) {
                // Reopens paging when the response arrives; _UpdateRankingList may close it again
                // for a short page.
                _isWaiting = true;
                callback((int)result, start, count);
            }, Global.API.ScoreAttackRankingType.PAST, _manager.eventData.eventId, _day, start, count);
        }
        
        public void ResetList()
        {
            if(!_listScrollView)
                return;
            
            var uiGrid = _listScrollView.transform.Find("Grid").GetComponent<UIGrid>();
            // i-- then i++ keeps i at 0, so each pass removes the first entry until the list is
            // empty. Clones are destroyed, while the template object is kept for reuse.
            for (int i = 0; i < _listItems.Count; i--, i++)
            {
                if (_listItems[i] != _originalListItem)
                    GameObject.Destroy(_listItems[i].gameObject);
                _listItems.RemoveAt(i);
            }
            
            uiGrid.Reposition();
            _listItems.Clear();
            _listItems.Capacity = 0;
            // Allows the first page of the next Init to be requested.
            _isWaiting = true;
        }

        /// <summary>
        /// スクロールバー値変更のイベントハンドラ
        /// </summary>
        public void OnValueChange(UIScrollBar target)
        {
            // Near the bottom of the scroll range, a changed previous-day number means the day has
            // rolled over, so the whole dialog is initialised again. Otherwise the next page is
            // requested.
            if(target.value >= 0.9f) {
                int day = _parent.GetPastDay();
                if(day != _day) {
                    _parent.Init(_parent.eventView);
                }else{
                    GetRankingData(delegate(int result, int start, int count) {
                        _UpdateRankingList(start, count);
                    });
                }
            }
        }
    }
}
