// Stand-in for NGUI: controls that take input (UIButton, UIEventTrigger, UIToggle, UIProgressBar, UISlider,
// UIScrollBar, UIInput). The host sends OnClick / OnPress on a touch; typed text goes to UIInput.value.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>A click runs onClick while the button is enabled.</summary>
	void OnClick()
	{
		if (enabled) EventDelegate.Execute(onClick);
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnPress(bool pressed)
	{
		if (enabled) EventDelegate.Execute(pressed ? onPress : onRelease);
	}

	void OnClick()
	{
		if (enabled) EventDelegate.Execute(onClick);
	}
}

public class UIToggle : MonoBehaviour
{
	[SerializeField] bool _value;

	public bool value { get { return _value; } set { _value = value; } }
}

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float _value = 1f;

	/// <summary>0 to 1.</summary>
	public float value { get { return _value; } set { _value = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UIProgressBar
{
	[SerializeField] float _barSize = 1f;

	/// <summary>The bar's share of the track, 0 to 1.</summary>
	public float barSize { get { return _barSize; } set { _barSize = Mathf.Clamp01(value); } }
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	[SerializeField] string _value = "";

	/// <summary>The text typed; the label, if any, shows it.</summary>
	public string value
	{
		get { return _value; }
		set
		{
			_value = value ?? "";
			if (label != null) label.text = _value;
		}
	}
}
