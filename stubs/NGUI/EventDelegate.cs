// Stand-in for NGUI: EventDelegate (a callback, or a method found by name on a script with its parameters)
// and NGUITools. Written from how the project calls them; no rendering.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public class EventDelegate
{
	public delegate void Callback();

	public class Parameter
	{
		Object _obj;
		object _value;
		bool _hasValue;

		internal Type expectedType = typeof(void);

		public Object obj { get { return _obj; } set { _obj = value; _hasValue = false; } }
		/// <summary>The value passed to the method: the one set, else obj.</summary>
		public object value { get { return _hasValue ? _value : _obj; } set { _value = value; _hasValue = true; } }
	}

	readonly Callback _callback;
	readonly MonoBehaviour _target;
	readonly MethodInfo _method;
	readonly Parameter[] _parameters;

	public EventDelegate(Callback call) { _callback = call; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		_target = target;
		_method = FindMethod(target == null ? null : target.GetType(), methodName);
		if (_method == null)
		{
			Debug.LogError("Could not find method '" + methodName + "' on " + (target == null ? "null" : target.GetType().Name));
			_parameters = new Parameter[0];
			return;
		}
		_parameters = _method.GetParameters().Select(p => new Parameter { expectedType = p.ParameterType }).ToArray();
	}

	public Parameter[] parameters { get { return _parameters; } }

	static MethodInfo FindMethod(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition);
			if (m != null) return m;
		}
		return null;
	}

	/// <summary>Runs the callback, or the target's method with the parameters' values; errors go to Player.Fail.</summary>
	public bool Execute()
	{
		try
		{
			if (_callback != null) { _callback(); return true; }
			if (_method == null || (!_method.IsStatic && !_target)) return false;
			var args = new object[_parameters.Length];
			for (int i = 0; i < args.Length; i++) args[i] = Convert(_parameters[i].value, _parameters[i].expectedType);
			_method.Invoke(_method.IsStatic ? null : _target, args.Length == 0 ? null : args);
			return true;
		}
		catch (TargetInvocationException e) { Player.Fail(e.InnerException ?? e); }
		catch (Exception e) { Player.Fail(e); }
		return false;
	}

	static object Convert(object value, Type type)
	{
		if (value is Object o && !o) value = null;
		if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
		if (type.IsInstanceOfType(value)) return value;
		if (value is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
		if (value is Component c && type == typeof(GameObject)) return c.gameObject;
		return value;
	}

	/// <summary>Clears the list and adds a delegate for the callback.</summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		var d = new EventDelegate(callback);
		list.Clear();
		list.Add(d);
		return d;
	}

	/// <summary>Runs each delegate of (a copy of) the list.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (var d in list.ToArray()) if (d != null) d.Execute();
	}
}

public static class NGUITools
{
	/// <summary>An instance of the prefab under parent, at the prefab's local position, rotation and scale, on parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			go.transform.SetParent(parent.transform, false);  // the local position, rotation and scale stay the prefab's
			go.layer = parent.layer;
		}
		return go;
	}
}
