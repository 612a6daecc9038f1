/*
 * Builds one page of the character list. The page number comes from the object's name, and the
 * page's characters are fetched by that number. Each character gets an item instance, laid out in
 * a four-column grid inside the page's icon scroll view. The page's drag helper is linked to the
 * outer page scroll view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

using Framework.Base;
using Framework.Objects;

using Game.Scripts.Common.Data;

namespace Game.Scripts.Oshimatsu
{
	public class OshimatsuListPage : MonoBehaviourBase
	{
		protected const string LIST_PAGE_NAME = "OsomatsuListPage_";

		[SerializeField]
		private List<OshimatsuListPageItem> _items;
		protected GameObject		_scrollViewObj;
		protected GameObject		_scrollBarObj;
		protected OshimatsuManager	_manager;

		/// <summary>
		/// Column centres, left to right, as fractions of the clip region's width.
		/// </summary>
		protected static ReadOnlyCollection<float> X_POINTS = Array.AsReadOnly(new float[]{
			-0.71f, -0.23f, 0.23f, 0.71f
		});

		public virtual void Setup( OshimatsuManager manager, UIScrollView pageScrollView )
		{
			_manager 		= manager;
			_scrollViewObj	= transform.Find( "IconScrollView" ).gameObject;
			_scrollBarObj 	= transform.Find( "ScrollBar" ).gameObject;

			UIScrollView 		_iconSV = _scrollViewObj.GetComponent<UIScrollView>();
			UIPanel 			panel 	= _scrollViewObj.GetComponent<UIPanel>();
			float 				svWidth 	= panel.finalClipRegion.w;

			OshimatsuListPageDragScrollView dragScrollView = 
				transform.Find( "DragScroll" ).GetComponent<OshimatsuListPageDragScrollView>();
			
			dragScrollView.pageScrollView = pageScrollView;

			// The page number is the name's numeric suffix: OsomatsuListPage_3 gives 3. A
			// non-numeric suffix makes int.Parse throw.
			int page = int.Parse( name.Replace( LIST_PAGE_NAME, string.Empty ) );

			// リストを作成
			List<OsomatsuInfo> osomatsuInfos = 
				SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuInfoListByType( page );

			int count = osomatsuInfos.Count;

			for( int i = 0; i < count; i++ )
			{
				GameObject target = ResourcseLoader.InstatiateObject( "Oshimatsu/OsomatsuListItem", _scrollViewObj.transform );
				
				// セットアップ
				OshimatsuListPageItem item = target.GetComponent<OshimatsuListPageItem>();
				item.SetData( _manager, page, osomatsuInfos[i], _iconSV, pageScrollView );
				
				// 座標を決定
				Vector2 itemSize 	= item.GetImageSize();
				// Index i sits in column i % 4 and row i / 4, with rows spaced 1.2 item heights
				// downward. For example, i = 5 lands at x = -0.23 × width and y = -1.2 × height.
				target.transform.localPosition = 
					new Vector3( svWidth * OshimatsuListPage.X_POINTS[ i % 4 ], 
					             (i / 4) * -itemSize.y * 1.2f );
			}

			// Reset after every item is placed, so the view starts at the top of the full content.
			_iconSV.ResetPosition();

			// Eight or fewer items fill at most two rows and need no scrolling, so the view and
			// its bar are turned off.
			if( count < 9 )
			{
				_iconSV.enabled = false;
				_scrollBarObj.SetActive( false );
			}
		}
	}
}
