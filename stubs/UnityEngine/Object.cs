// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour). No renderer: objects, hierarchy, components and their messages only. Objects made by the
// stand-in for scene or prefab content ("placeholders") answer look-ups as a loaded scene would, with blank
// objects (see Player).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object u ? this == u : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object o) { if (o) Player.QueueDestroy(o); }
		public static void DestroyImmediate(Object o) { Player.DestroyNow(o); }
		/// <summary>
		/// The allowDestroyingAssets argument is ignored, so both overloads destroy at once. Unity
		/// refuses to destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object o, bool allowDestroyingAssets) { Player.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o is Component c ? c.gameObject : o as GameObject;
			if (go) go.transform.root.gameObject.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in Player.objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (type == typeof(GameObject)) return go;
				foreach (var c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			}
			return null;
		}

		public static Object Instantiate(Object original) { return Player.Clone(original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Player.Clone(original);
			Transform t = o is GameObject g ? g.transform : (o as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return o;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Player.Clone(original); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform _transform;
		internal bool _active = true;
		internal bool keep;         // DontDestroyOnLoad
		internal bool placeholder;  // blank scene or prefab content made by the stand-in
		internal bool isAsset;      // a prefab from Resources: not in the scene, gets no messages

		public int layer;
		/// <summary>
		/// Any string is taken as a tag here, and FindGameObjectWithTag just finds nothing for an
		/// unknown one. Unity throws when a tag is not defined.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false, false) { }
		public GameObject(string name, params Type[] types) : this(name)
		{
			foreach (var t in types) AddComponent(t);
		}
		internal GameObject(string name, bool placeholder, bool isAsset)
		{
			this.name = name;
			this.placeholder = placeholder;
			this.isAsset = isAsset;
			_transform = new Transform();
			_transform.go = this;
			components.Add(_transform);
			if (!isAsset) Player.objects.Add(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy
		{
			get { return _active && !isAsset && !destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (_active == value) return;
			bool was = activeInHierarchy;
			_active = value;
			if (was != activeInHierarchy) Player.ActiveChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return _transform;
			// RequireComponent and DisallowMultipleComponent are not honoured here. Unity adds the
			// required components and refuses a second disallowed one.
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Player.Added(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			// On a placeholder, a missing component is added and returned (see Player.Fill). Unity
			// returns null.
			return placeholder ? Player.Fill(this, type) : null;
		}
		public Component GetComponent(string type)
		{
			foreach (var c in components) if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>()
		{
			foreach (var c in Descendants(this, false)) if (c is T t) return t;
			return placeholder ? (T)(object)Player.Fill(this, typeof(T)) : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Descendants(this, includeInactive).OfType<T>().ToArray(); }
		public T GetComponentInParent<T>()
		{
			Transform top = _transform;
			for (Transform t = _transform; t != null; t = t.parent)
			{
				foreach (var c in t.gameObject.components) if (c is T found && !c.destroyed) return found;
				if (t.gameObject.placeholder) top = t;
			}
			return placeholder ? (T)(object)Player.Fill(top.gameObject, typeof(T)) : default(T);
		}

		static IEnumerable<Component> Descendants(GameObject go, bool includeInactive)
		{
			if (!includeInactive && !go._active) yield break;
			foreach (var c in go.components.ToArray()) if (!c.destroyed) yield return c;
			foreach (var child in go._transform.children.ToArray())
				foreach (var c in Descendants(child.gameObject, includeInactive)) yield return c;
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public static GameObject Find(string name) { return Player.Find(name); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Player.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go._transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		public Collider collider { get { return go.collider; } }
		public Collider2D collider2D { get { return go.collider2D; } }
		public Renderer renderer { get { return go.renderer; } }
		public AudioSource audio { get { return go.audio; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				Player.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnableSent;

		public void Invoke(string methodName, float time) { Player.AddInvoke(this, methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Player.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Player.invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { Player.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
		public bool IsInvoking(string methodName) { return Player.invokes.Any(i => i.owner == this && i.method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Player.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
			return Player.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { Player.coroutines.RemoveAll(c => c.owner == this && c.methodName == methodName); }
		public void StopCoroutine(Coroutine routine) { Player.coroutines.Remove(routine); }
		public void StopAllCoroutines() { Player.coroutines.RemoveAll(c => c.owner == this); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Made with new, so no Awake or OnEnable is sent. Unity's CreateInstance sends both and
		/// needs no public parameterless constructor.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p) { SetParent(p, true); }
		/// <summary>
		/// With worldPositionStays, only the world position is kept here. Unity also keeps the
		/// world rotation and scale.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			bool was = gameObject.activeInHierarchy;
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) position = world;
			if (was != gameObject.activeInHierarchy) Player.ActiveChanged(gameObject, !was);
		}

		public Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }

		/// <summary>
		/// World position here adds up the parents' positions and ignores their rotation and scale.
		/// A child at local (1,0,0) under a parent at the origin scaled by 2 is at x = 1 here and
		/// at x = 2 in Unity.
		/// </summary>
		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			// Setting rotation (or eulerAngles) stores the value as the local rotation, so under a
			// rotated parent the world rotation differs from the one set. Unity converts it.
			set { localRotation = value; }
		}
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get { return _parent == null ? localScale : new Vector3(_parent.lossyScale.x * localScale.x, _parent.lossyScale.y * localScale.y, _parent.lossyScale.z * localScale.z); }
		}
		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Transform FindChild(string name) { return Find(name); }
		/// <summary>
		/// A missing part under a placeholder is made as a blank child and the walk goes on. Unity
		/// returns null.
		/// </summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (var part in name.Split('/'))
			{
				Transform next = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
				if (next == null)
				{
					if (!t.gameObject.placeholder) return null;
					next = Player.Blank(part, t).transform;
				}
				t = next;
			}
			return t;
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t._parent) if (t == p) return true;
			return false;
		}
		/// <summary>
		/// Root objects always report index 0, and SetAsLastSibling leaves them alone. Unity orders
		/// roots within the scene.
		/// </summary>
		public int GetSiblingIndex() { return _parent == null ? 0 : _parent.children.IndexOf(this); }
		public void SetAsLastSibling() { if (_parent != null) { _parent.children.Remove(this); _parent.children.Add(this); } }
	}
}
