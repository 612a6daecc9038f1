/*
 * Builds a horizontally paged list of gacha banners from the gacha list master data and relays
 * page changes to the GachaManager. Setup must run first, because it fills every field the other
 * methods use. For each master entry whose start and end dates include the current time, it
 * creates a page prefab under the scroll view's UIGrid, sets the page up and registers it with the
 * scroll view helper. Once every page is added, it turns on the grid, the wrap content and the
 * pager. UpdateData destroys the current pages and rebuilds them the same way, keeping the
 * callback set in Setup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Framework.Utils;

using Game.Scripts.Common;
using Game.Scripts.Common.Data;

namespace Game.Scripts.Gacha
{
    public class GachaList : Framework.Base.MonoBehaviourBase
    {
        /// <summary>
        /// Found once by name in Setup; UpdateData uses it again to reach the grid and the scroll
        /// view.
        /// </summary>
        private GameObject _scrollViewObject;
        private UIScrollView _scrollView;
        private Framework.Components.Helper.UIScrollViewHelper _scrollViewHelper;

        /// <summary>
        /// Holds the page component of each created prefab, in creation order;
        /// RedrawConsumeItemLabel walks this list and UpdateData destroys its objects.
        /// </summary>
        [SerializeField]
        private List<GachaListPage> _pages = new List<GachaListPage>();
        private List<GameObject> _gameObjs = new List<GameObject>();

        // マスターデータ
        private List<GachaListMst> _gachaListMst = new List<GachaListMst>();

        private GachaManager _manager;

        /// <summary>
        /// Cell index saved at DRAG_BEGIN and compared at MOVE_STOPPED, so a drag that lands on
        /// another page can be told apart from one that returns to the same page.
        /// </summary>
        private int _dragBeginIndex;

        public void Setup( GachaManager manager )
        {
            _gachaListMst = GachaDataRepositories.Instance.GetGachaListMasterData();
            _manager = manager;
            _scrollViewObject = GameObject.Find("GachaScrollView");
            _scrollViewHelper = _scrollViewObject.GetComponent<Framework.Components.Helper.UIScrollViewHelper>();
            _scrollView = _scrollViewObject.GetComponent<UIScrollView>();

            UIGrid uiGrid = _scrollViewObject.GetComponentInChildren<UIGrid>();
            GameObject obj = null;

            for (int i = 0; i < _gachaListMst.Count; i++)
            {
                // The current time is read again for each entry, so every entry is tested against
                // the clock at the moment it is checked.
                DateTime now = AppDirector.Instance.GetCurrentDateTime();
                // Both bounds are inclusive: an entry whose endDate equals the current time is
                // still shown.
                if (DateUtil.DateStringToDateTime(_gachaListMst[i].startDate) <= now &&
                    DateUtil.DateStringToDateTime(_gachaListMst[i].endDate) >= now)
                {
                    // A nonzero consume10 picks the two-button prefab (single and ten-pull); zero
                    // picks the one-button prefab.
                    if (_gachaListMst[i].consume10 != 0)
                    {
                        obj = Framework.Objects.ResourcseLoader.InstatiateObject("Gacha/GachaListPage2Btn", uiGrid.transform);
                    }
                    else
                    {
                        obj = Framework.Objects.ResourcseLoader.InstatiateObject("Gacha/GachaListPage1Btn", uiGrid.transform);
                    }

                    obj.GetComponent<GachaListPage>().Setup(_manager, this, _scrollView, _gachaListMst[i]);
                    // The object is named after the list id, for example id 12 becomes "12".
                    obj.name = _gachaListMst[i].gachaListId.ToString();
                    _pages.Add(obj.GetComponent<GachaListPage>());
                    // Pages go into the helper in the same order as _pages.
                    _scrollViewHelper.AddElement(obj);
                }
            }

            // The grid and wrap content are enabled only after every page is a child, so layout
            // runs over the full set.
            uiGrid.enabled = true;
            uiGrid.GetComponent<UIWrapContent>().enabled = true;
            _scrollViewHelper.SetPager();
            // The callback is assigned only here; UpdateData leaves it in place.
            _scrollViewHelper.onCallback = new Framework.Components.Helper.UIScrollViewHelper.UIScrollViewHelperCallback(this.OnSVHCallback);
            _scrollViewHelper.enabled = true;
        }

        public override void Update()
        {
            base.Update();
            // While the view is being dragged, the leave-voice timer is reset on every frame, on
            // top of the reset at DRAG_BEGIN.
            if (_scrollView != null && _scrollView.isDragging)
            {
                AppDirector.Instance.ResetTimeForLeaveVoice();
            }
        }

        public void RedrawConsumeItemLabel()
        {
            // i holds the count and n is the index, so this visits every page in order.
            for (int i = _pages.Count, n = 0; n< i; n++)
            {
                _pages[n].SetupConsumeItemLabel();
            }
        }

	public void OnSVHCallback( Framework.Components.Helper.UIScrollViewHelper.SVHEventType type, GameObject obj )
	{
        if ( type == Framework.Components.Helper.UIScrollViewHelper.SVHEventType.SCROLL_ENDED)
        {
            // When a scroll ends, the manager gets the helper's current cell index.
            _manager.OnChangedPage( _scrollViewHelper.cellIndex );
        }
        else if ( type == Framework.Components.Helper.UIScrollViewHelper.SVHEventType.DRAG_BEGIN )
        {
            // 1分内にDrag開始した場合はボイス再生を無くす
            AppDirector.Instance.ResetTimeForLeaveVoice();
            _dragBeginIndex = _scrollViewHelper.cellIndex;
        }
        else if ( type == Framework.Components.Helper.UIScrollViewHelper.SVHEventType.MOVE_STOPPED )
        {
            // A drag that snaps back to its starting cell does not notify the manager.
            if ( _dragBeginIndex != _scrollViewHelper.cellIndex )
            {
                // Gacha Manager側へ通知する
                _manager.ChangePageByDrag();
            }
        }
	}

	public void OnClickEvent( GameObject obj )
	{
        // Arrow buttons are matched by GameObject name, and the manager is told before the page
        // moves, as it is for a drag.
        switch( obj.name )
        {
        case "BtnBannerNext":
            _manager.ChangePageByDrag();
            PageNext(); break;
        case "BtnBannerPrev":
            _manager.ChangePageByDrag();
            PagePrev(); break;
        }
	}

    public void PagePrev()
    {
        _scrollViewHelper.Prev();
    }

    public void PageNext()
    {
        _scrollViewHelper.Next();
    }

    public bool isDraggingScrollView
    {
        get
        {
            // Reports the helper's drag state, not the UIScrollView's.
            return _scrollViewHelper.isDragging;
        }
    }

    public void UpdateData()
    {
        UIGrid uiGrid = _scrollViewObject.GetComponentInChildren<UIGrid>();
        // The grid, wrap content and helper are disabled first, so they do not lay out or page
        // while the old pages are removed.
        uiGrid.enabled = false;
        uiGrid.GetComponent<UIWrapContent>().enabled = false;
        _scrollViewHelper.enabled = false;

        // Gacha Page Objectを破棄する
        for (int i = 0; i < _pages.Count; i++)
        {
            // Unity's Destroy takes effect at the end of the frame, so the objects remain until
            // then.
            GameObject.Destroy(_pages[i].gameObject);
        }

        // A new list replaces the old one, and the helper's elements are cleared to match it.
        _pages = new List<GachaListPage>();
        _scrollViewHelper.ClearElements();

        _gachaListMst = GachaDataRepositories.Instance.GetGachaListMasterData();
        _scrollView = _scrollViewObject.GetComponent<UIScrollView>();

        GameObject obj = null;

        for (int i = 0; i < _gachaListMst.Count; i++)
        {
            DateTime now = AppDirector.Instance.GetCurrentDateTime();
            if (DateUtil.DateStringToDateTime(_gachaListMst[i].startDate) <= now &&
                DateUtil.DateStringToDateTime(_gachaListMst[i].endDate) >= now)
            {
                if (_gachaListMst[i].consume10 != 0)
                {
                    obj = Framework.Objects.ResourcseLoader.InstatiateObject("Gacha/GachaListPage2Btn", uiGrid.transform);
                }
                else
                {
                    obj = Framework.Objects.ResourcseLoader.InstatiateObject("Gacha/GachaListPage1Btn", uiGrid.transform);
                }

                obj.GetComponent<GachaListPage>().Setup(_manager, this, _scrollView, _gachaListMst[i]);
                obj.name = _gachaListMst[i].gachaListId.ToString();
                _pages.Add(obj.GetComponent<GachaListPage>());
                _scrollViewHelper.AddElement(obj);
            }
        }

        uiGrid.enabled = true;
        uiGrid.GetComponent<UIWrapContent>().enabled = true;
        // The pager is rebuilt for the new page count; no callback is assigned here.
        _scrollViewHelper.SetPager();
        _scrollViewHelper.enabled = true;
    }
}
}
