// The start: sets up the data folder, makes sure the game's server stand-in runs (unless http_proxy already points
// the game's hosts at one), builds the first scene (Login) and runs frames, playing Unity's part.
// Commands on standard input, one a line, replace touch and screen:
//   click <object name or path>   type <object> <text>   drag <object> <object>   wait <seconds>   show   quit
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Environment.SetEnvironmentVariable("GAME_DATA", Application.DataFolder);
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("http_proxy")))
		{
			var server = GameServer.Start(0, Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? "server-data");
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
		}
		Natives.Install(typeof(BindAdTool).Assembly);
		Scenes.Register();
		Player.Output = Console.WriteLine;
		Player.LoadScene("Login");

		var commands = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) commands.Add(line);
		}) { IsBackground = true }.Start();

		while (!Player.QuitRequested)
		{
			if (commands.TryTake(out string command, (int)(Player.FrameTime * 1000))) Execute(command.Trim());
			else Player.Frame();
		}
		PlayerPrefs.Save();
		return 0;
	}

	public static void Execute(string command)
	{
		string[] words = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		switch (words[0])
		{
			case "click": Click(words.Length > 1 ? string.Join(" ", words.Skip(1)) : ""); break;
			case "type": TypeText(words[1], words.Length > 2 ? words[2] : ""); break;
			case "drag": Drag(words[1], words.Length > 2 ? words[2] : ""); break;
			case "wait": Player.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
			case "show": Show(); break;
			case "quit": Player.QuitRequested = true; break;
			default: Console.WriteLine("unknown command: " + words[0]); break;
		}
	}

	/// <summary>An active object by name, or by the end of its path; a puzzle piece rather than the field of the same name
	/// under it (a field is named by its index and kind, as a piece by its index and colour).</summary>
	public static GameObject Lookup(string name)
	{
		return Objects().Where(g => Path(g) == name || Path(g).EndsWith("/" + name) || g.name == name)
			.OrderBy(g => g.GetComponents<Component>().Any(c => c is Field)).FirstOrDefault();
	}

	static GameObject[] Objects()
	{
		return Resources.FindObjectsOfTypeAll<GameObject>().Where(g => g.activeInHierarchy).ToArray();
	}

	static string Path(GameObject g)
	{
		return g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;
	}

	/// <summary>
	/// A tap: the mouse button goes down and up on the object (for code that polls Input), and what NGUI sends: OnClick to the object's scripts (UIButton, UIEventTrigger run their onClick lists).
	/// Where the blank scene holds no such wiring, the tap goes where the scene's inspector wiring sends it:
	/// OnClickEvent(GameObject) of the nearest script above the object that has one, else of the dialog opened last
	/// (a prefab instance, which covers the screen), else of the scene's manager. A button the blank scene does not
	/// hold is made under that receiver (or under the object its path names), as the scene would hold it.
	/// </summary>
	public static void Click(string name)
	{
		GameObject go = Lookup(name);
		GameObject parent = go == null && name.Contains('/') ? Lookup(name.Substring(0, name.LastIndexOf('/'))) : null;
		Vector3 at = go == null ? Input.mousePosition : go.transform.position;
		Input.Press(at);
		Input.Release(at);
		MonoBehaviour receiver = null;
		for (Transform t = go != null ? go.transform : parent?.transform; t != null && receiver == null; t = t.parent)
			receiver = t.GetComponents<MonoBehaviour>().FirstOrDefault(HasOnClickEvent);
		GameObject root = Lookup(Scenes.Root(Application.loadedLevelName) ?? "");
		receiver = receiver
			?? Objects().Where(g => g.transform.root.name.EndsWith("(Clone)")).SelectMany(g => g.GetComponents<MonoBehaviour>()).LastOrDefault(HasOnClickEvent)
			?? (root == null ? null : root.GetComponents<MonoBehaviour>().FirstOrDefault(HasOnClickEvent));
		if (go == null)
		{
			if (receiver == null) { Console.WriteLine("no object " + name); return; }
			go = new GameObject(parent == null ? name : name.Substring(name.LastIndexOf('/') + 1));
			go.transform.parent = parent == null ? receiver.transform : parent.transform;
		}
		bool handled = false;
		foreach (var b in go.GetComponents<MonoBehaviour>())
		{
			if (b is UIButton button && button.onClick.Count == 0) continue;
			if (b is UIEventTrigger trigger && trigger.onClick.Count == 0) continue;
			if (b.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) continue;
			Player.Send(b, "OnClick");
			handled = true;
		}
		if (handled) return;
		if (receiver == null) { Console.WriteLine("nothing takes a click on " + name); return; }
		Player.Send(receiver, "OnClickEvent", go);
	}

	static bool HasOnClickEvent(MonoBehaviour b)
	{
		return b.GetType().GetMethod("OnClickEvent", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(GameObject) }, null) != null;
	}

	/// <summary>
	/// A drag: the mouse button goes down on the first object, moves to the second a few frames later and is released there,
	/// read through Input as the puzzle reads it (screen points are world points here: the camera stand-in maps them as they are),
	/// and what NGUI sends the object pressed: OnPress(true), OnDrag(the move) and OnPress(false).
	/// </summary>
	public static void Drag(string from, string to)
	{
		GameObject a = Lookup(from), b = Lookup(to);
		if (a == null || b == null) { Console.WriteLine("no object " + (a == null ? from : to)); return; }
		Vector3 start = a.transform.position, end = b.transform.position;
		Input.Press(start);
		Notify(a, "OnPress", true);
		Player.Frame(); Player.Frame();
		Input.mousePosition = end;
		Notify(a, "OnDrag", new Vector2(end.x - start.x, end.y - start.y));
		Player.Frame(); Player.Frame();
		Input.Release(end);
		Notify(a, "OnPress", false);
		Player.Frame();
	}

	static void Notify(GameObject go, string message, object arg)
	{
		foreach (var b in go.GetComponents<MonoBehaviour>()) Player.Send(b, message, arg);
	}

	public static void TypeText(string name, string text)
	{
		GameObject go = Lookup(name);
		if (go == null) { Console.WriteLine("no object " + name); return; }
		go.GetComponent<UIInput>().value = text;
	}

	/// <summary>The screen: the scene's name, the text of its active labels, the names of the sprites the code set, and a
	/// puzzle board's pieces by their names ("index_colour", the special ones with their kind), top row first.</summary>
	public static void Show()
	{
		Console.WriteLine("scene: " + Application.loadedLevelName);
		foreach (var g in Objects())
		{
			foreach (var label in g.GetComponents<UILabel>())
				if (label.enabled && !string.IsNullOrEmpty(label.text)) Console.WriteLine(Path(g) + ": " + label.text.Replace("\n", "\\n"));
			foreach (var sprite in g.GetComponents<UISprite>())
				if (sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) Console.WriteLine(Path(g) + ": [" + sprite.spriteName + "]");
		}
		var board = UnityEngine.Object.FindObjectOfType<PazzleManager>();
		if (board == null) return;
		int width = (int)typeof(PazzleManager).GetField("fieldWidth", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(board);
		var pieces = Objects().SelectMany(g => g.GetComponents<PieceBase>())
			.Where(p => p.name.Contains('_') && int.TryParse(p.name.Substring(0, p.name.IndexOf('_')), out _))
			.Select(p => (index: p.GetIndex(), text: p.name + (p is NormalPiece ? "" : "(" + p.GetType().Name + ")"))).OrderBy(p => p.index).ToArray();
		foreach (var row in pieces.GroupBy(p => p.index / Math.Max(width, 1)).OrderByDescending(r => r.Key))
			Console.WriteLine("board row " + row.Key + ": " + string.Join(" ", row.Select(p => p.text)));
	}
}
