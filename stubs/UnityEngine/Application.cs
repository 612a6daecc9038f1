// Stand-in for Unity's Application, Resources, PlayerPrefs, Time, Debug, Random, Input, Screen, 2D hit tests and trigger messages
// (Physics2D, no forces) and device facts.
// The data folder comes from the GAME_DATA environment variable (default: ./data), so each run can start clean.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static string DataFolder
		{
			get { return Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA") ?? "data"); }
		}

		static string Folder(string sub)
		{
			string path = Path.Combine(DataFolder, sub);
			Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>
		/// Always Android in this stub, whereas Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }
		/// <summary>The app's internal files folder (the activity's getFilesDir()).</summary>
		public static string filesDir { get { return Folder("files"); } }
		public static int targetFrameRate { get; set; }
		public static string loadedLevelName { get { return Player.sceneName; } }

		public static void LoadLevel(string name)
		{
			Player.pendingLoad = new AsyncOperation { level = name, progress = 0.9f };
		}
		public static AsyncOperation LoadLevelAsync(string name)
		{
			return Player.pendingLoad = new AsyncOperation { level = name };
		}
		public static void OpenURL(string url) { Player.Record("open url " + url); }
		public static void Quit() { Player.QuitRequested = true; }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Player.Asset(path, null); }
		public static Object Load(string path, Type type) { return Player.Asset(path, type); }
		public static T Load<T>(string path) where T : Object { return (T)Player.Asset(path, typeof(T)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return new ResourceRequest { _asset = Player.Asset(path, typeof(T)), isDone = true, progress = 1 };
		}
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			var all = new List<T>();
			foreach (var go in Player.objects.ToArray())
			{
				if (go is T g) all.Add(g);
				foreach (var c in go.components) if (c is T t && !c.destroyed) all.Add(t);
			}
			return all.ToArray();
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }
		/// <summary>
		/// Does nothing here; Unity unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object asset) { }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;
		static string File { get { return Path.Combine(Application.DataFolder, "PlayerPrefs.json"); } }

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null)
					values = System.IO.File.Exists(File)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File))
						: new Dictionary<string, JsonElement>();
				return values;
			}
		}

		internal static void Reload() { values = null; }

		static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		/// <summary>Writes the file, as the device does on Save and when the app quits (the host saves at quit).</summary>
		public static void Save()
		{
			Directory.CreateDirectory(Application.DataFolder);
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue)
		{
			return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}
	}

	/// <summary>Fixed-step time: every frame lasts Player.FrameTime, so runs are repeatable.</summary>
	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>
		/// Fixed and unaffected by timeScale, unlike Unity, whose deltaTime scales with it;
		/// realtimeSinceStartup below likewise follows game time rather than a real clock.
		/// </summary>
		public static float deltaTime { get { return Player.FrameTime; } }
		public static float realtimeSinceStartup { get { return time; } }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public static class Debug
	{
		/// <summary>
		/// Always false here; Unity gives true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }

		static void Write(string level, object message)
		{
			try
			{
				Directory.CreateDirectory(Application.DataFolder);
				System.IO.File.AppendAllText(Path.Combine(Application.DataFolder, "player.log"), level + message + Environment.NewLine);
			}
			catch (IOException) { }
			if (Environment.GetEnvironmentVariable("GAME_LOG") == "1") Console.Error.WriteLine(level + message);
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void Assert(bool condition, string message) { if (!condition) Write("Assertion failed: ", message); }
	}

	public static class Random
	{
		static System.Random rng = new System.Random(Environment.GetEnvironmentVariable("GAME_SEED") is string s ? int.Parse(s) : Environment.TickCount);
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>
		/// Never returns max, since NextDouble stays below 1, while Unity's float Range can return
		/// max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static float value { get { return (float)rng.NextDouble(); } }
	}

	public static class Input
	{
		static bool held;
		static int downFrame = -1, upFrame = -1;

		public static Vector3 mousePosition { get; set; }
		/// <summary>
		/// Only button 0 ever reads as pressed in this stub; Unity also reports the other mouse
		/// buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && (held || Time.frameCount == downFrame); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Time.frameCount == downFrame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Time.frameCount == upFrame; }

		/// <summary>The host's touch: the button goes down at the given screen point on the next frame.</summary>
		public static void Press(Vector3 at) { mousePosition = at; held = true; downFrame = Time.frameCount; }
		/// <summary>The touch ends at the given point on the next frame (the frame after the press, at the soonest).</summary>
		public static void Release(Vector3 at) { mousePosition = at; held = false; upFrame = Math.Max(Time.frameCount, downFrame + 1); }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed size here, where Unity reports the device's actual screen.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in device"; } }
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
	}

	public static class LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		/// <summary>
		/// An unknown name is added and gets the next index here, whereas Unity returns -1 for a
		/// layer that is not defined.
		/// </summary>
		public static int NameToLayer(string name)
		{
			if (!names.Contains(name)) names.Add(name);
			return names.IndexOf(name);
		}
	}

	public static class Physics2D
	{
		/// <summary>The enabled 2D box under the point; where boxes overlap, the one whose centre is nearest.</summary>
		public static Collider2D OverlapPoint(Vector2 point)
		{
			BoxCollider2D hit = null;
			float best = float.MaxValue;
			foreach (var box in Boxes())
			{
				var (at, half) = Extent(box);
				float dx = Math.Abs(point.x - at.x), dy = Math.Abs(point.y - at.y);
				if (dx > half.x || dy > half.y || dx * dx + dy * dy >= best) continue;
				best = dx * dx + dy * dy;
				hit = box;
			}
			return hit;
		}

		static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

		/// <summary>
		/// The physics step (no forces): a trigger box that comes to overlap a box of another object (not its own parent or
		/// child) sends OnTriggerEnter2D to the scripts of both objects.
		/// </summary>
		internal static void Step()
		{
			var boxes = Boxes();
			if (!boxes.Any(b => b.isTrigger)) { touching.Clear(); return; }
			var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			foreach (var a in boxes.Where(b => b.isTrigger))
				foreach (var b in boxes)
					if (a != b && !now.Contains((b, a)) && !a.transform.IsChildOf(b.transform) && !b.transform.IsChildOf(a.transform) && Overlap(a, b)) now.Add((a, b));
			foreach (var (a, b) in now.Where(pair => !touching.Contains(pair)).ToList()) Physics.Tell("OnTriggerEnter2D", a, b);
			touching = now;
		}

		static List<BoxCollider2D> Boxes()
		{
			BoxCollider2D.all.RemoveAll(box => box.destroyed);
			return BoxCollider2D.all.Where(box => box.enabled && box.gameObject.activeInHierarchy).ToList();
		}

		/// <summary>A box's centre and half size in the world: its object's position, the box scaled by the object's scale,
		/// turned a quarter where the object is.</summary>
		static (Vector3 at, Vector2 half) Extent(BoxCollider2D box)
		{
			Vector3 scale = box.transform.lossyScale, at = box.transform.position;
			var half = new Vector2(Math.Abs(box.size.x * scale.x) / 2, Math.Abs(box.size.y * scale.y) / 2);
			// Rotation is rounded to the nearest quarter turn, so a box turned 30 degrees is
			// tested as unturned, while Unity tests the rotated box exactly.
			float turn = box.transform.eulerAngles.z % 180;
			if (Math.Abs(turn - 90) < 45) half = new Vector2(half.y, half.x);
			return (new Vector3(at.x + box.offset.x * scale.x, at.y + box.offset.y * scale.y, at.z), half);
		}

		static bool Overlap(BoxCollider2D a, BoxCollider2D b)
		{
			var (pa, ha) = Extent(a);
			var (pb, hb) = Extent(b);
			return Math.Abs(pa.x - pb.x) < ha.x + hb.x && Math.Abs(pa.y - pb.y) < ha.y + hb.y;
		}
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

	public sealed class TouchScreenKeyboard { }
}

// Namespaces the code only imports: a namespace exists for another assembly only through a type in it.
namespace UnityEngine.SceneManagement { internal static class Namespace { } }
namespace UnityEngine.EventSystems { internal static class Namespace { } }
namespace UnityEngine.SocialPlatforms { internal static class Namespace { } }
