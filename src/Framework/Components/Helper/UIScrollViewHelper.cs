using System.Collections.Generic;
using UnityEngine;
using Qualaro.Unity.Display.Pager;

namespace Framework.Components.Helper
{
	/// <summary>
	/// Pages a scroll view: each added element is a page, the helper moves page by page, shows the page on
	/// its pager, and reports scroll ends, drag starts and stops to onCallback.
	/// </summary>
	public class UIScrollViewHelper : MonoBehaviour
	{
		public enum SVHEventType
		{
			SCROLL_ENDED,
			DRAG_BEGIN,
			MOVE_STOPPED,
		}

		public delegate void UIScrollViewHelperCallback(SVHEventType type, GameObject obj);

		[SerializeField] private QUALARO_Pager _pager;

		public UIScrollViewHelperCallback onCallback;

		private List<GameObject> _elements = new List<GameObject>();
		private int _cellIndex = 0;
		private bool _wasDragging = false;

		public int cellIndex
		{
			get { return _cellIndex; }
		}

		public bool isDragging
		{
			get {
				UIScrollView scrollView = GetComponent<UIScrollView>();
				return scrollView != null && scrollView.isDragging;
			}
		}

		public void AddElement(GameObject element)
		{
			_elements.Add(element);
		}

		/// <summary>
		/// Forgets the pages added so far, for a list that builds its pages again.
		/// </summary>
		public void ClearElements()
		{
			_elements.Clear();
		}

		/// <summary>
		/// Sets the pager up for the pages added so far.
		/// </summary>
		public void SetPager()
		{
			if (_pager == null) return;
			_pager.SetMax(_elements.Count);
			_pager.SetEnabledIndex(_cellIndex);
		}

		/// <summary>
		/// Moves to the page, kept within the pages there are.
		/// </summary>
		public void ScrollTo(int index)
		{
			if (_elements.Count == 0) return;
			_cellIndex = Mathf.Clamp(index, 0, _elements.Count - 1);
			GameObject element = _elements[_cellIndex];
			transform.localPosition = new Vector3(-element.transform.localPosition.x, -element.transform.localPosition.y, transform.localPosition.z);
			if (_pager != null) _pager.SetEnabledIndex(_cellIndex);
			if (onCallback != null) onCallback(SVHEventType.SCROLL_ENDED, element);
		}

		public void Prev()
		{
			ScrollTo(_cellIndex - 1);
		}

		public void Next()
		{
			ScrollTo(_cellIndex + 1);
		}

		void Update()
		{
			bool dragging = isDragging;
			if (dragging != _wasDragging && onCallback != null) {
				onCallback(dragging ? SVHEventType.DRAG_BEGIN : SVHEventType.MOVE_STOPPED, gameObject);
			}
			_wasDragging = dragging;
		}
	}
}
