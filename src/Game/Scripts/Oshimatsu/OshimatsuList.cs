/*
 * Gives every list page the shared page scroll view and steps that view one cell back or forward
 * for the banner buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Framework.Base;
using Framework.Components.Helper;

namespace Game.Scripts.Oshimatsu
{
	public class OshimatsuList : MonoBehaviourBase
	{
		[SerializeField]
		protected List<OshimatsuListPage> _pages;

		protected GameObject 		_ScrollView;
		protected OshimatsuManager 	_manager;

		public virtual void Setup( OshimatsuManager manager )
		{
			_manager = manager;

			// Found by scene object name; each page receives its UIScrollView so that icon drags
			// can hand page swipes over to it.
			_ScrollView = GameObject.Find( "OsomatsuScrollView" );

			for( int i = _pages.Count, l = 0; l < i; l++ )
			{
				_pages[ l ].Setup( _manager, _ScrollView.GetComponent<UIScrollView>() );
			}

		}

		public virtual void PagePrev()
		{
			UIScrollViewHelper svHelper = _ScrollView.GetComponent<UIScrollViewHelper>();
			// Moves to the neighbouring cell; keeping the index in range is left to
			// UIScrollViewHelper.ScrollTo.
			svHelper.ScrollTo( svHelper.cellIndex - 1 );
		}

		public virtual void PageNext()
		{
			UIScrollViewHelper svHelper = _ScrollView.GetComponent<UIScrollViewHelper>();
			svHelper.ScrollTo( svHelper.cellIndex + 1 );
		}

	}
}
