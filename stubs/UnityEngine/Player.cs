// Stand-in for the Unity player loop: messages found by reflection (Awake, OnEnable, Start, Update, LateUpdate,
// OnDisable, OnDestroy, OnApplicationPause, OnLevelWasLoaded), Invoke by name, coroutines, a fixed time step,
// scene loading from a table that the host fills, and blank placeholders for scene and prefab content.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		public const float FrameTime = 1f / 30f;

		/// <summary>Scene table: name to a builder that makes the scene's root objects (see BuildRoot).</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		/// <summary>What the stand-ins were asked to do outside the program (a URL opened, a sound, a native call).</summary>
		public static readonly List<string> Events = new List<string>();
		/// <summary>Exceptions thrown by the project's code inside messages, coroutines and callbacks.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		public static Action<string> Output;
		/// <summary>Called for each component as it is added, before its Awake: the host fills in the inspector values of
		/// the scene or prefab that would hold it.</summary>
		public static Action<Component> Adding;
		/// <summary>Serialized fields ("Class.field") that the scene leaves empty: they are not filled with blank objects.</summary>
		public static readonly HashSet<string> LeftEmpty = new HashSet<string>();
		/// <summary>Names that no scene holds an object of (a prefab's child): GameObject.Find of one that is not there finds nothing.</summary>
		public static readonly HashSet<string> NotInScene = new HashSet<string>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int building;
		internal static string sceneName = "";
		internal static AsyncOperation pendingLoad;
		public static bool QuitRequested;

		public static void Record(string what)
		{
			Events.Add(what);
			Output?.Invoke("> " + what);
		}

		// ---- scenes -------------------------------------------------------------------------------------

		/// <summary>A scene root as the scene file would hold it: a placeholder with the given components.</summary>
		public static GameObject BuildRoot(string name, params Type[] components)
		{
			var go = new GameObject(name, true, false);
			foreach (var t in components) go.AddComponent(t);
			return go;
		}

		public static void LoadScene(string name)
		{
			if (!Scenes.TryGetValue(name, out var build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (var go in objects.ToArray())
				if (go.transform.parent == null && !go.keep) DestroyNow(go);
			sceneName = name;
			building++;
			try { build(); }
			catch (Exception e) { Fail(e); }
			finally { building--; }
			AwakePending();
			int index = Scenes.Keys.ToList().IndexOf(name);
			foreach (var b in Behaviours()) if (b.gameObject.activeInHierarchy) Send(b, "OnLevelWasLoaded", index);
		}

		// ---- the frame ----------------------------------------------------------------------------------

		public static void Run(float seconds)
		{
			int frames = Mathf.CeilToInt(seconds / FrameTime);
			for (int i = 0; i < frames && !QuitRequested; i++) Frame();
		}

		public static void Frame()
		{
			WWW.Settle();
			StartPending();
			Physics2D.Step();
			Physics.Step();
			foreach (var b in Behaviours()) if (Live(b) && b.started) Send(b, "Update");
			foreach (var inv in invokes.ToArray())
			{
				if (inv.time > Time.time + 1e-4f || !invokes.Contains(inv)) continue;
				if (!inv.owner) { invokes.Remove(inv); continue; }
				if (inv.repeat < 0) invokes.Remove(inv); else inv.time += inv.repeat;
				var m = FindMethod(inv.owner.GetType(), inv.method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
				else Call(inv.owner, m);
			}
			StepCoroutines(false);
			foreach (var b in Behaviours()) if (Live(b) && b.started) Send(b, "LateUpdate");
			StepCoroutines(true);
			foreach (var o in destroyQueue.ToArray()) DestroyNow(o);
			destroyQueue.Clear();
			if (pendingLoad != null)
			{
				var op = pendingLoad;
				op.progress = Math.Min(0.9f, op.progress + 0.3f);
				if (op.allowSceneActivation && op.progress >= 0.9f)
				{
					pendingLoad = null;
					LoadScene(op.level);
					op.progress = 1f;
					op.isDone = true;
				}
			}
			Time.frameCount++;
			Time.time += FrameTime;
		}

		/// <summary>Sends OnApplicationPause to every live script, as the device does on leaving or resuming the app.</summary>
		public static void Pause(bool paused)
		{
			foreach (var b in Behaviours()) if (b.gameObject.activeInHierarchy) Send(b, "OnApplicationPause", paused);
		}

		/// <summary>Drops every object, coroutine and invoke: a fresh start of the program (tests).</summary>
		public static void Reset()
		{
			foreach (var go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); pendingAwake.Clear();
			assets.Clear(); Events.Clear(); Errors.Clear();
			sceneName = ""; pendingLoad = null; QuitRequested = false;
			Time.time = 0; Time.frameCount = 0;
			PlayerPrefs.Reload();
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (var go in objects.ToArray())
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour b && !b.destroyed) yield return b;
		}

		static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		static void StartPending()
		{
			for (int round = 0; round < 10; round++)
			{
				var todo = Behaviours().Where(b => Live(b) && b.awoken && !b.started).ToList();
				if (todo.Count == 0) return;
				foreach (var b in todo)
				{
					if (b.started || !Live(b)) continue;
					b.started = true;
					Send(b, "Start");
				}
			}
		}

		// ---- components coming and going ---------------------------------------------------------------

		internal static void Added(Component c)
		{
			if (!(c is MonoBehaviour b) || c.gameObject.isAsset) return;
			Adding?.Invoke(c);
			pendingAwake.Add(b);
			if (building == 0) AwakePending();
		}

		static void AwakePending()
		{
			while (pendingAwake.Count > 0)
			{
				var b = pendingAwake[0];
				pendingAwake.RemoveAt(0);
				if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
				Wake(b);
			}
		}

		static void Wake(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				if (b.gameObject.placeholder) FillFields(b);
				Send(b, "Awake");
			}
			if (b.enabled && !b.onEnableSent && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.onEnableSent = true;
				Send(b, "OnEnable");
			}
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			var list = new List<MonoBehaviour>();
			Collect(go, list);
			foreach (var b in list)
			{
				if (nowActive)
				{
					if (building > 0 && !b.awoken) { if (!pendingAwake.Contains(b)) pendingAwake.Add(b); }
					else Wake(b);
				}
				else
				{
					coroutines.RemoveAll(c => c.owner == b);
					if (b.onEnableSent) { b.onEnableSent = false; Send(b, "OnDisable"); }
				}
			}
		}

		static void Collect(GameObject go, List<MonoBehaviour> list)
		{
			if (go != null && !go._active) return;
			foreach (var c in go.components) if (c is MonoBehaviour b && !b.destroyed) list.Add(b);
			foreach (var t in go.transform.children.ToArray()) Collect(t.gameObject, list);
		}

		internal static void EnabledChanged(Behaviour bh)
		{
			if (!(bh is MonoBehaviour b) || !b.gameObject.activeInHierarchy || !b.awoken) return;
			if (b.enabled && !b.onEnableSent) { b.onEnableSent = true; Send(b, "OnEnable"); }
			else if (!b.enabled && b.onEnableSent) { b.onEnableSent = false; Send(b, "OnDisable"); }
		}

		internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (var t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
				foreach (var c in go.components.ToArray()) if (c is MonoBehaviour b) Gone(b);
				foreach (var c in go.components) c.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (o is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour b) Gone(b);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Gone(MonoBehaviour b)
		{
			if (b.destroyed) return;
			if (b.onEnableSent) { b.onEnableSent = false; Send(b, "OnDisable"); }
			if (b.awoken) Send(b, "OnDestroy");
			b.destroyed = true;
			coroutines.RemoveAll(c => c.owner == b);
			invokes.RemoveAll(i => i.owner == b);
		}

		// ---- messages ----------------------------------------------------------------------------------

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			var key = (type, name, args);
			if (methods.TryGetValue(key, out var m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
				if (m != null) break;
			}
			return methods[key] = m;
		}

		/// <summary>Sends a Unity message by name; with one argument, a method without parameters takes it too.</summary>
		public static void Send(MonoBehaviour b, string message, params object[] args)
		{
			var m = FindMethod(b.GetType(), message, args.Length);
			if (m == null && args.Length == 1) { m = FindMethod(b.GetType(), message, 0); args = new object[0]; }
			if (m != null) Call(b, m, args);
		}

		internal static object Call(object target, MethodInfo m, params object[] args)
		{
			try { return m.Invoke(m.IsStatic ? null : target, args.Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Fail(e.InnerException ?? e); return null; }
		}

		public static void Fail(Exception e)
		{
			Errors.Add(e);
			Debug.LogException(e);
			Output?.Invoke("! " + e.GetType().Name + ": " + e.Message);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
		}

		// ---- coroutines ----------------------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, methodName = name };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done || !coroutines.Contains(co)) continue;
				if ((co.wait is WaitForEndOfFrame) != endOfFrame) continue;
				if (Ready(co)) Step(co);
			}
		}

		static bool Ready(Coroutine co)
		{
			switch (co.wait)
			{
				case WaitForSeconds w: return Time.time + 1e-4f >= co.resumeAt;
				case WaitForEndOfFrame _: return true;
				case Coroutine c: return c.done || !coroutines.Contains(c);
				case WWW w: return w.isDone;
				case AsyncOperation a: return a.isDone;
				default: return Time.frameCount > co.frame;
			}
		}

		static void Step(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				var top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Fail(e); moved = false; co.stack.Clear(); break; }
				if (!moved) { co.stack.Pop(); continue; }
				object cur = top.Current;
				if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = cur;
				co.frame = Time.frameCount;
				if (cur is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
				if (co.destroyedOwner()) break;
				return;
			}
			co.done = true;
			coroutines.Remove(co);
		}

		// ---- blank placeholders -------------------------------------------------------------------------

		/// <summary>A blank child object, as a scene or prefab holds it.</summary>
		internal static GameObject Blank(string name, Transform parent)
		{
			var go = new GameObject(name, true, parent != null && parent.gameObject.isAsset);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		/// <summary>The component that a scene or prefab object would have held (placeholders only).</summary>
		internal static Component Fill(GameObject go, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) return null;
			var c = go.AddComponent(type);
			if (c is MonoBehaviour b && !b.awoken) FillFields(b);  // on an inactive object: its values are there before Awake
			return c;
		}

		/// <summary>The scripts whose fields are being filled: a field of one of their types refers back to it (a cycle of
		/// references in the scene), not to a new object.</summary>
		static readonly List<MonoBehaviour> filling = new List<MonoBehaviour>();

		static void FillFields(MonoBehaviour b)
		{
			filling.Add(b);
			try { FillFieldsOf(b); } finally { filling.Remove(b); }
		}

		static void FillFieldsOf(MonoBehaviour b)
		{
			foreach (var f in SerializedFields(b.GetType()))
			{
				if (f.GetValue(b) != null || LeftEmpty.Contains(b.GetType().Name + "." + f.Name)) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(b, "");
				else if (t.IsArray) f.SetValue(b, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(b, Activator.CreateInstance(t));
				else if (t == typeof(GameObject)) f.SetValue(b, Blank(f.Name, b.transform));
				else if (filling.LastOrDefault(t.IsInstanceOfType) is MonoBehaviour owner) f.SetValue(b, owner);
				else if (typeof(Component).IsAssignableFrom(t)) f.SetValue(b, t == typeof(Transform) ? Blank(f.Name, b.transform).transform : Fill(Blank(f.Name, b.transform), t));
				else if (typeof(Object).IsAssignableFrom(t) && !t.IsAbstract) { var o = (Object)Activator.CreateInstance(t, true); o.name = f.Name; f.SetValue(b, o); }
			}
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized) yield return f;
		}

		/// <summary>A blank asset of the asked type, one per path, as Resources holds it.</summary>
		internal static Object Asset(string path, Type type)
		{
			type = type ?? typeof(GameObject);
			string key = type.FullName + ":" + path;
			if (assets.TryGetValue(key, out var o)) return o;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(GameObject) || type == typeof(Object)) o = new GameObject(name, true, true);
			else if (typeof(Component).IsAssignableFrom(type)) o = Fill(new GameObject(name, true, true), type);
			else if (type.IsAbstract) return null;
			else { o = (Object)Activator.CreateInstance(type, true); o.name = name; }
			return assets[key] = o;
		}

		// ---- finding -----------------------------------------------------------------------------------------

		internal static GameObject Find(string path)
		{
			if (path.Contains('/'))
			{
				string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
				var roots = objects.Where(g => g.transform.parent == null && g.name == parts[0] && !g.destroyed).ToList();
				GameObject root = roots.FirstOrDefault(g => g.activeInHierarchy);
				// A path that does not start with '/' may start from a child, as in Unity.
				if (root == null && !path.StartsWith("/"))
				{
					Transform held = objects.Where(g => g.name == parts[0] && !g.destroyed && g.activeInHierarchy)
						.Select(g => parts[1].Split('/').Aggregate(g.transform, (t, n) => t?.children.FirstOrDefault(c => c.name == n && !c.destroyed))).FirstOrDefault(t => t != null);
					if (held != null) return held.gameObject;
				}
				if (root == null)
				{
					if (roots.Count > 0 || parts[0].EndsWith("(Clone)")) return null;
					root = Blank(parts[0], null);
				}
				Transform t = root.transform.Find(parts[1]);
				return t != null ? t.gameObject : null; // under an active root, a path finds an inactive child too, as in Unity
			}
			var named = objects.Where(g => g.name == path && !g.destroyed).ToList();
			var found = named.FirstOrDefault(g => g.activeInHierarchy);
			if (found != null || named.Count > 0) return found;
			// A copy made by Instantiate is never part of a scene, nor is a name in NotInScene: asking for one that is not
			// there finds nothing.
			return path.EndsWith("(Clone)") || NotInScene.Contains(path) ? null : Blank(path, null);
		}

		// ---- Instantiate ---------------------------------------------------------------------------------------

		internal static Object Clone(Object original)
		{
			if (original is GameObject go) return CloneTree(go);
			if (original is Component c)
			{
				var map = new Dictionary<Object, Object>();
				var copy = CloneTree(c.gameObject, map);
				return (Object)map[c];
			}
			var asset = (Object)Activator.CreateInstance(original.GetType(), true);
			foreach (var f in original.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) f.SetValue(asset, f.GetValue(original));
			asset.destroyed = false;
			asset.name = original.name + "(Clone)";
			return asset;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map = null)
		{
			map = map ?? new Dictionary<Object, Object>();
			building++;
			GameObject copy;
			try
			{
				copy = Copy(src, null, map);
				copy.name = src.name + "(Clone)";
				foreach (var pair in map.ToArray())
					if (pair.Key is Component sc && !(sc is Transform))
						foreach (var f in SerializedFields(sc.GetType())) f.SetValue(pair.Value, Remap(f.GetValue(sc), map));
			}
			finally { building--; }
			if (building == 0) AwakePending();
			return copy;
		}

		static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, src.placeholder, false) { layer = src.layer, tag = src.tag, _active = src._active };
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localScale = src.transform.localScale;
			go.transform.localRotation = src.transform.localRotation;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var nc = go.AddComponent(c.GetType());
				if (c is Behaviour sb) ((Behaviour)nc).enabled = sb.enabled;
				if (c is BoxCollider2D sbox) { var box = (BoxCollider2D)nc; box.isTrigger = sbox.isTrigger; box.size = sbox.size; box.offset = sbox.offset; }
				map[c] = nc;
			}
			foreach (var t in src.transform.children.ToArray()) Copy(t.gameObject, go.transform, map);
			return go;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out var n) ? n : o;
			if (value is Array a)
			{
				var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
				return na;
			}
			if (value is IList l && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(value.GetType());
				foreach (var x in l) nl.Add(Remap(x, map));
				return nl;
			}
			return value;
		}
	}

	internal sealed class InvokeEntry
	{
		public MonoBehaviour owner;
		public string method;
		public float time, repeat;
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal float resumeAt;
		internal bool done;
		internal bool destroyedOwner() { return !owner || !owner.gameObject.activeInHierarchy; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal string level;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object _asset;
		public Object asset { get { return _asset; } }
	}
}
