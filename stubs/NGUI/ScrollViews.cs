// Stand-in for NGUI: scrolling lists (UIScrollView, UIDragScrollView, UIGrid, UICenterOnChild, UIWrapContent).
// A drag moves the scroll view's content with the touch (Input.mousePosition, as NGUI follows UICamera's touch),
// with no momentum and no spring back.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onMomentumMove;

	[System.NonSerialized] bool _pressed;
	[System.NonSerialized] bool _dragging;
	[System.NonSerialized] Vector3 _touch;

	public bool isDragging { get { return _pressed && _dragging; } }

	/// <summary>A touch goes down (true) or up (false) on the view; letting go ends a drag.</summary>
	public void Press(bool pressed)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		if (pressed)
		{
			_pressed = true;
			_dragging = false;
			_touch = Input.mousePosition;
			return;
		}
		bool wasDragging = _pressed && _dragging;
		_pressed = false;
		_dragging = false;
		if (wasDragging && onDragFinished != null) onDragFinished();
	}

	/// <summary>The pressed touch moves: the first move starts a drag; the content goes as far as the touch went.</summary>
	public void Drag()
	{
		if (!enabled || !gameObject.activeInHierarchy || !_pressed) return;
		transform.position = transform.position + (Input.mousePosition - _touch);
		_touch = Input.mousePosition;
		if (_dragging) return;
		_dragging = true;
		if (onDragStarted != null) onDragStarted();
	}

	/// <summary>Back to the start of the content; the content never moves here, so nothing to do.</summary>
	public void ResetPosition() { }
}

public class UIDragScrollView : MonoBehaviour
{
	/// <summary>The view that drags on this object pass to; when unset, the nearest one above.</summary>
	[System.NonSerialized] public UIScrollView scrollView;

	UIScrollView Target()
	{
		if (scrollView != null) return scrollView;
		for (Transform t = transform; t != null; t = t.parent)
		{
			var found = t.GetComponents<UIScrollView>();
			if (found.Length > 0) return found[0];
		}
		return null;
	}

	void OnPress(bool pressed)
	{
		var sv = Target();
		if (enabled && gameObject.activeInHierarchy && sv != null) sv.Press(pressed);
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		var sv = Target();
		if (enabled && gameObject.activeInHierarchy && sv != null) sv.Drag();
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	/// <summary>Lists in this project run down the screen, so a grid lays out a column unless told otherwise.</summary>
	public Arrangement arrangement = Arrangement.Vertical;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	[System.NonSerialized] bool _repositionNow;

	/// <summary>On being enabled (the first time too), the grid lays out its children in its next Update.</summary>
	void OnEnable() { _repositionNow = true; }

	void Update()
	{
		if (!_repositionNow) return;
		_repositionNow = false;
		Reposition();
	}

	/// <summary>Places the active children one cell apart, in their order: a column going down or a row going right.</summary>
	public virtual void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			float z = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Vertical ? new Vector3(0f, -cellHeight * i, z) : new Vector3(cellWidth * i, 0f, z);
			i++;
		}
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	[System.NonSerialized] GameObject _centered;

	/// <summary>The child last centred on; until CenterOn, as NGUI's Recenter picks it from the list's position: the active
	/// child nearest the centre of the scroll view's panel (the view's position moved by its clip region), else of this object.</summary>
	public GameObject centeredObject
	{
		get
		{
			if (_centered != null) return _centered;
			Transform view = transform;
			while (view != null && view.GetComponents<UIScrollView>().Length == 0) view = view.parent;
			Vector3 centre = transform.position;
			if (view != null) { Vector4 clip = view.GetComponent<UIPanel>().finalClipRegion; centre = view.position + new Vector3(clip.x, clip.y); }
			GameObject nearest = null;
			foreach (Transform child in transform)
				if (child.gameObject.activeSelf && (nearest == null || Vector3.Distance(child.position, centre) < Vector3.Distance(nearest.transform.position, centre))) nearest = child.gameObject;
			return nearest;
		}
	}

	/// <summary>Centres the list on target: it becomes centeredObject and onCenter hears of it.</summary>
	public void CenterOn(Transform target)
	{
		if (target == null) return;
		_centered = target.gameObject;
		if (onCenter != null) onCenter(_centered);
	}
}

/// <summary>Reuses list items as they scroll out of view; no scrolling here, so it only exists to be enabled or not.</summary>
public class UIWrapContent : MonoBehaviour { }
