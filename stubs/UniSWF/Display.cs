// Stand-in for UniSWF's display list (pumpkin.display, pumpkin.swf, pumpkin.text): clips with no SWF content. A blank
// clip keeps the frame and label the code sets, on one empty frame; a clip that timelines.txt names plays through that
// placeholder timeline of labels on blank frames. A child that the code asks for by name and the clip does not hold is
// made blank on the spot, as the loaded SWF would have held it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using pumpkin.events;
using pumpkin.swf;
using UnityEngine;

namespace LibUniSWF { internal static class Namespace { } }
namespace pumpkin.geom { internal static class Namespace { } }
namespace pumpkin.ui { internal static class Namespace { } }
namespace pumpkin.auth { internal static class Namespace { } }
namespace pumpkin.tweener { internal static class Namespace { } }

namespace pumpkin.display
{
	public enum BlendMode { NORMAL, ADD }

	public class DisplayObject : EventDispatcher
	{
		internal DisplayObjectContainer parent;
		internal bool placeholder;  // made blank by getChildByName

		public string name { get; set; }
		public float alpha { get; set; } = 1f;
		public bool visible { get; set; } = true;
		public BlendMode blendMode { get; set; } = BlendMode.NORMAL;

		public override string ToString() { return "[" + GetType().Name + " " + name + "]"; }
	}

	public class DisplayObjectContainer : DisplayObject
	{
		internal readonly List<DisplayObject> children = new List<DisplayObject>();

		public int numChildren { get { return children.Count; } }

		public virtual DisplayObject addChild(DisplayObject child)
		{
			if (child == null || child == this) return child;
			child.parent?.children.Remove(child);
			child.parent = this;
			children.Add(child);
			return child;
		}

		public virtual DisplayObject removeChild(DisplayObject child)
		{
			if (child != null && children.Remove(child)) child.parent = null;
			return child;
		}

		/// <summary>The child at index, or null when the index is out of range.</summary>
		public DisplayObject getChildAt(int index) { return index >= 0 && index < children.Count ? children[index] : null; }
		public T getChildAt<T>(int index) where T : DisplayObject { return getChildAt(index) as T; }

		public DisplayObject getChildByName(string name)
		{
			return children.Find(c => c.name == name) ?? Blank<MovieClip>(name);
		}

		/// <summary>The named child as T; a blank child made earlier under that name of another type is replaced by a blank T.</summary>
		public T getChildByName<T>(string name) where T : DisplayObject
		{
			var found = children.Find(c => c.name == name && c is T) ?? children.Find(c => c.name == name);
			if (found is T t) return t;
			if (found != null && !found.placeholder) return null;
			var made = Blank<T>(name);
			if (found != null && made != null)
			{
				children.Remove(made);
				children[children.IndexOf(found)] = made;
				found.parent = null;
			}
			return made;
		}

		T Blank<T>(string name) where T : DisplayObject
		{
			T made;
			try { made = (T)Activator.CreateInstance(typeof(T), true); }
			catch (MissingMethodException) { return null; }
			made.name = name;
			made.placeholder = true;
			addChild(made);
			return made;
		}

		/// <summary>Moves every playing clip in this tree on by one frame.</summary>
		internal void Advance()
		{
			if (this is MovieClipPlayer player) player.Step();
			foreach (var c in children.ToArray()) (c as DisplayObjectContainer)?.Advance();
		}
	}

	public class MovieClip : MovieClipPlayer
	{
		public MovieClip() { }
	}

	/// <summary>A clip loaded from a URL: on a later frame it dispatches CEvent.COMPLETE when the URL is a local file
	/// (a path or file:// URL, a file or folder that exists), otherwise ErrorEvent.ERROR.</summary>
	public class WWWMovieClip : MovieClip
	{
		internal readonly string url, symbol;
		internal int requestFrame;

		public WWWMovieClip(string url, string symbol)
		{
			this.url = url;
			this.symbol = symbol;
			swfUri = url;
			SwfLoader.Request(this);
		}

		public void unload()
		{
			SwfLoader.Cancel(this);
			children.Clear();
		}

		internal void Finish()
		{
			string path = url ?? "";
			if (path.StartsWith("file://")) path = path.Substring(7);
			else if (path.Contains("://")) path = null;
			if (!string.IsNullOrEmpty(path) && (File.Exists(path) || Directory.Exists(path))) dispatchEvent(new CEvent(CEvent.COMPLETE));
			else dispatchEvent(new ErrorEvent(ErrorEvent.ERROR, "Couldn't load " + url + (symbol == null ? "" : ":" + symbol)));
		}
	}

	/// <summary>Runs the WWWMovieClip loads from a frame: a script on a kept object, made again after Player.Reset.</summary>
	internal sealed class SwfLoader : MonoBehaviour
	{
		static readonly List<WWWMovieClip> pending = new List<WWWMovieClip>();
		static SwfLoader runner;

		internal static void Request(WWWMovieClip clip)
		{
			if (!runner)
			{
				pending.Clear();
				var go = new GameObject("UniSWF loader");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<SwfLoader>();
			}
			clip.requestFrame = Time.frameCount;
			pending.Add(clip);
		}

		internal static void Cancel(WWWMovieClip clip) { pending.Remove(clip); }

		void Update()
		{
			foreach (var clip in pending.ToArray())
			{
				if (clip.requestFrame >= Time.frameCount || !pending.Remove(clip)) continue;
				try { clip.Finish(); }
				catch (Exception e) { Player.Fail(e); }
			}
		}
	}
}

namespace pumpkin.swf
{
	using pumpkin.display;

	/// <summary>A clip's playhead. A clip that the placeholder timelines (timelines.txt) name plays through that timeline:
	/// its labels in order, each on a few blank frames; a playing clip moves on once a frame, stops on a frame marked
	/// "stop" and goes back to frame 1 after its last. A clip they do not name is blank: it keeps the frame and label
	/// the code sets, with one frame, so a playing blank clip stops on the frame after gotoAndPlay.</summary>
	public class MovieClipPlayer : DisplayObjectContainer
	{
		public static bool _dev_enable_legacySetFrame;

		internal int frame = 1;
		string label;

		public string currentLabel { get { var t = Timeline.Of(name); return t == null ? label : t.LabelAt(frame); } }
		public int totalFrames { get { return Timeline.Of(name)?.Total ?? 1; } }
		public bool isPlaying { get; private set; }
		public string swfUri { get; internal set; } = "";

		/// <summary>Drops a loaded SWF from the cache; there is no cache here.</summary>
		public static void unloadSwf(string uri) { }

		public void gotoAndPlay(object frameOrLabel) { isPlaying = true; Goto(frameOrLabel); }
		public void gotoAndStop(object frameOrLabel) { Goto(frameOrLabel); isPlaying = false; }
		public void setFrame(int frame) { this.frame = frame; }
		public void stop() { isPlaying = false; }

		void Goto(object to)
		{
			var timeline = Timeline.Of(name);
			if (to is string l)
			{
				int start = timeline == null ? -1 : timeline.Start(l);
				if (start < 0) label = l;
				else Enter(start, timeline);
			}
			else if (to != null) Enter(Convert.ToInt32(to), timeline);
		}

		void Enter(int to, Timeline timeline)
		{
			frame = timeline == null ? to : Math.Max(1, Math.Min(to, timeline.Total));
			if (timeline != null && timeline.Stops(frame)) isPlaying = false;
		}

		internal void Step()
		{
			if (!isPlaying) return;
			var timeline = Timeline.Of(name);
			if (timeline != null) Enter(frame < timeline.Total ? frame + 1 : 1, timeline);
			else if (frame < totalFrames) frame++;
			else isPlaying = false;
		}
	}

	/// <summary>A placeholder timeline from timelines.txt (beside Stubs.dll): one line a clip,
	/// "name: Label Label*frames Label stop ...", a label on 3 blank frames unless "*frames" says otherwise, and "stop"
	/// after a label for a stop() on that label's last frame.</summary>
	sealed class Timeline
	{
		static Dictionary<string, Timeline> all;
		readonly List<(string label, int start)> labels = new List<(string, int)>();
		readonly HashSet<int> stops = new HashSet<int>();
		internal int Total;

		internal static Timeline Of(string name)
		{
			if (all == null)
			{
				all = new Dictionary<string, Timeline>();
				string file = Path.Combine(Path.GetDirectoryName(typeof(Timeline).Assembly.Location), "timelines.txt");
				foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
				{
					int colon = line.IndexOf(':');
					if (line.StartsWith("#") || colon < 0) continue;
					var t = new Timeline();
					foreach (string word in line.Substring(colon + 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
					{
						if (word == "stop") { t.stops.Add(t.Total); continue; }
						string[] parts = word.Split('*');
						t.labels.Add((parts[0], t.Total + 1));
						t.Total += parts.Length > 1 ? int.Parse(parts[1]) : 3;
					}
					all[line.Substring(0, colon).Trim()] = t;
				}
			}
			return name != null && all.TryGetValue(name, out var found) ? found : null;
		}

		internal int Start(string label) { return labels.FindIndex(l => l.label == label) is int i && i >= 0 ? labels[i].start : -1; }
		internal bool Stops(int frame) { return stops.Contains(frame); }
		internal string LabelAt(int frame) { return labels.LastOrDefault(l => l.start <= frame).label; }
	}
}

namespace pumpkin.text
{
	public class TextField : pumpkin.display.DisplayObject
	{
		public string text { get; set; } = "";
	}
}
