// Stand-in for UniSWF's display list (pumpkin.display, pumpkin.swf, pumpkin.text): clips that keep the frame and label
// the code sets, with no SWF content. A blank clip has one empty frame (totalFrames 1); a child that the code asks for
// by name and the clip does not hold is made blank on the spot, as the loaded SWF would have held it.
using System;
using System.Collections.Generic;
using System.IO;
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

	/// <summary>A clip's playhead. Frames and labels are kept exactly as set: gotoAndX(int) sets the frame and keeps
	/// the label, gotoAndX(string) sets the label. A playing clip moves on once a frame and stops at its last frame,
	/// so a blank clip stops on the frame after gotoAndPlay, still on the label the code set.</summary>
	public class MovieClipPlayer : DisplayObjectContainer
	{
		public static bool _dev_enable_legacySetFrame;

		internal int frame = 1;

		public string currentLabel { get; private set; }
		public int totalFrames { get { return 1; } }
		public bool isPlaying { get; private set; }
		public string swfUri { get; internal set; } = "";

		/// <summary>Drops a loaded SWF from the cache; there is no cache here.</summary>
		public static void unloadSwf(string uri) { }

		public void gotoAndPlay(object frameOrLabel) { Goto(frameOrLabel); isPlaying = true; }
		public void gotoAndStop(object frameOrLabel) { Goto(frameOrLabel); isPlaying = false; }
		public void setFrame(int frame) { this.frame = frame; }
		public void stop() { isPlaying = false; }

		void Goto(object to)
		{
			if (to is string label) currentLabel = label;
			else if (to != null) frame = Convert.ToInt32(to);
		}

		internal void Step()
		{
			if (!isPlaying) return;
			if (frame < totalFrames) frame++;
			else isPlaying = false;
		}
	}
}

namespace pumpkin.text
{
	public class TextField : pumpkin.display.DisplayObject
	{
		public string text { get; set; } = "";
	}
}
