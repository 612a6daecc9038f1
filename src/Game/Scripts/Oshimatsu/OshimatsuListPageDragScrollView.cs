/*
 * Routes each drag gesture either to the page scroll view or to the icon scroll view. The choice
 * is fixed for the whole gesture until OnDragEnd clears it.
 */
using UnityEngine;
using Game.Scripts.Common.Objects;
using Game.Scripts.Common;
using Game.Scripts.Common.Global;

namespace Game.Scripts.Oshimatsu
{
public class OshimatsuListPageDragScrollView : UIDragScrollView
{
	private enum DragState {
		NONE,
		HORIZONTAL,
		VERTICAl
	}

	private DragState 		_dragState;
	private UIScrollView 	_pageScrollView;

	public UIScrollView pageScrollView { set { _pageScrollView = value; } }

	/// <summary>
	/// Clears the locked direction and releases the page scroll view if this gesture pressed it.
	/// </summary>
	public void OnDragEnd()
	{
		_dragState = DragState.NONE;

		if( _pageScrollView != null && _pageScrollView.isDragging )
		{
			_pageScrollView.Press( false );
		}
	}

	protected override void OnDrag( Vector2 delta )
	{
		// userActionLogのリセット
		AppDirector.Instance.ResetTimeForLeaveVoice();
		
		// A delta where x outweighs y locks the gesture as VERTICAl and drives the page scroll
		// view, pressing it first, unless the gesture is already HORIZONTAL.
		if( _dragState != DragState.HORIZONTAL && Mathf.Abs( delta.x ) > Mathf.Abs( delta.y ) )
		{
			_dragState = DragState.VERTICAl;

			if( _pageScrollView != null )
			{
				if( ! _pageScrollView.isDragging )
				{
					_pageScrollView.Press( true );
				}

				_pageScrollView.Drag();
			}
		}
		else if( _dragState != DragState.VERTICAl )
		{
			_dragState = DragState.HORIZONTAL;
			base.OnDrag( delta );
		}
	}
}
}
