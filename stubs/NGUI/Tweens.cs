// Stand-in for NGUI: tweens (UITweener, TweenAlpha, TweenPosition, TweenScale, TweenColor). A tween runs while
// enabled, advancing by Time.deltaTime after its delay; a Once tween that ends applies its end value, disables
// itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public AnimationCurve animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[System.NonSerialized] float _factor;
	[System.NonSerialized] bool _forward = true;
	[System.NonSerialized] bool _started;
	[System.NonSerialized] float _startTime;

	void Update()
	{
		if (!_started)
		{
			_started = true;
			_startTime = Time.time + delay;
		}
		if (Time.time + 1e-4f < _startTime) return;

		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		_factor += _forward ? step : -step;

		if (style == Style.Loop)
		{
			if (_factor > 1f) _factor -= Mathf.Floor(_factor);
			else if (_factor < 0f) _factor += Mathf.Ceil(-_factor);
		}
		else if (style == Style.PingPong)
		{
			if (_factor > 1f) { _factor = 2f - _factor; _forward = !_forward; }
			else if (_factor < 0f) { _factor = -_factor; _forward = !_forward; }
		}

		if (style == Style.Once && (_factor >= 1f || _factor <= 0f))
		{
			_factor = Mathf.Clamp01(_factor);
			Sample(_factor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else Sample(_factor, false);
	}

	/// <summary>Applies the value at factor (through the curve).</summary>
	protected void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (animationCurve != null) val = animationCurve.Evaluate(val);
		OnUpdate(val, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play() { Play(true); }
	public void PlayForward() { Play(true); }
	public void Play(bool forward)
	{
		_forward = forward;
		enabled = true;
	}

	/// <summary>Back to the start of the current direction (restarting the delay), applying that value.</summary>
	public void ResetToBeginning()
	{
		_started = false;
		_factor = _forward ? 0f : 1f;
		Sample(_factor, false);
	}

	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }
	public void AddOnFinished(EventDelegate del) { if (del != null && !onFinished.Contains(del)) onFinished.Add(del); }
	public void RemoveOnFinished(EventDelegate del) { onFinished.Remove(del); }

	/// <summary>The tween of type T on go (added if missing), set to run for duration from the start.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>() ?? go.AddComponent<T>();
		comp._started = false;
		comp._forward = true;
		comp._factor = 0f;
		comp.duration = duration;
		comp.enabled = true;
		return comp;
	}

	/// <summary>After Begin: with no duration the end value is applied at once and the tween stops.</summary>
	protected void BeginDone()
	{
		if (duration > 0f) return;
		_factor = 1f;
		Sample(1f, true);
		enabled = false;
	}

	/// <summary>The first component of type T on go, without making one on a placeholder.</summary>
	internal static T Find<T>(GameObject go) where T : class
	{
		var all = go.GetComponents<T>();
		return all.Length > 0 ? all[0] : null;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	[System.NonSerialized] float _value = 1f;

	/// <summary>The alpha of the widget or panel on this object.</summary>
	public float value
	{
		get { var rect = Find<UIRect>(gameObject); return rect != null ? rect.alpha : _value; }
		set { _value = value; var rect = Find<UIRect>(gameObject); if (rect != null) rect.alpha = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		var comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		comp.BeginDone();
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		var comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		comp.BeginDone();
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		var comp = Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		comp.BeginDone();
		return comp;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	[System.NonSerialized] Color _value = Color.white;

	/// <summary>The colour of the widget on this object.</summary>
	public Color value
	{
		get { var w = Find<UIWidget>(gameObject); return w != null ? w.color : _value; }
		set { _value = value; var w = Find<UIWidget>(gameObject); if (w != null) w.color = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor,
			from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		var comp = Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		comp.BeginDone();
		return comp;
	}
}
