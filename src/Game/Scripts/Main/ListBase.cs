/*
 * Base for scrolling list panels: _InitObjects looks up the panel, the "List" scroll view and the
 * "DragScroll" collider. Show and Hide then switch all three together, and Update resets the
 * leave-voice timer while the list is being dragged.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework.Base;
using Game.Scripts.Common;
using Game.Scripts.Common.Data;

namespace Game.Scripts.Main 
{
	public class ListBase : MonoBehaviourBase {

		protected UIPanel _uiPanel;
		protected UIScrollView _listScrollView;
		protected UIDragScrollView _dragScrollView;

		public override void Start () {

			base.Start();
		}

		/// <summary>
		/// Must run before Show or Hide, since both use these fields without null checks.
		/// </summary>
		public virtual void _InitObjects()
		{
			_uiPanel = GetComponent<UIPanel>();
			_listScrollView = transform.Find("List").GetComponent<UIScrollView>();
			_dragScrollView = transform.Find("DragScroll").GetComponent<UIDragScrollView>();
		}

		public override void Update () {

			if(_listScrollView != null &&
			   _listScrollView.isDragging)
			{
				AppDirector.Instance.ResetTimeForLeaveVoice();
			}
		}

		public virtual void Show(){

			_uiPanel.depth = 2;
			_listScrollView.gameObject.SetActive (true);
			_dragScrollView.collider.enabled = true;
		}

		public virtual void Hide(){

			_uiPanel.depth = 0;
			_listScrollView.gameObject.SetActive(false);
			_dragScrollView.collider.enabled = false;
		}
	}
}
