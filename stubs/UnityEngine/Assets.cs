// Stand-in for Unity's assets and built-in components: blank art (sprites, textures, materials, clips), colliders,
// renderers, camera, animator and audio. Nothing is drawn or heard; a sound that plays is recorded (Player.Events).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class Sprite : Object
	{
		public Texture2D texture { get; set; }
		public Rect rect { get; set; }
	}
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; }
	}
	public class TextAsset : Object
	{
		internal string _text = "";
		public string text { get { return _text; } }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(_text); } }
	}
	public class RuntimeAnimatorController : Object { }
	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}
	public enum AudioType { UNKNOWN = 0, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

	public class AssetBundle : Object
	{
		internal byte[] data;
		public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return new AssetBundle { data = binary }; }
		public Object Load(string name, Type type)
		{
			// Any name gives a fresh blank object here, whereas Unity returns null for a name not
			// in the bundle.
			if (type == typeof(GameObject)) return new GameObject(name, true, true);
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}
	public class BoxCollider : Collider
	{
		/// <summary>Every box made, for the 3D trigger stand-in (Physics; destroyed ones are dropped as it meets them).</summary>
		internal static readonly List<BoxCollider> all = new List<BoxCollider>();
		public BoxCollider() { all.Add(this); }

		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}
	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
	}
	public class BoxCollider2D : Collider2D
	{
		/// <summary>Every box made, for the 2D physics stand-in (destroyed ones are dropped as it meets them).</summary>
		internal static readonly List<BoxCollider2D> all = new List<BoxCollider2D>();
		public BoxCollider2D() { all.Add(this); }

		public Vector2 size { get; set; } = Vector2.one;
		public Vector2 offset { get; set; }
	}
	public class Rigidbody : Component { }

	public class Renderer : Component
	{
		Material _material;
		public bool enabled { get; set; } = true;
		public Material material { get { return _material ?? (_material = new Material { name = name }); } set { _material = value; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		/// <summary>
		/// Only the first material is kept, while Unity keeps every material in the array.
		/// </summary>
		public Material[] sharedMaterials { get { return new[] { material }; } set { material = value.Length > 0 ? value[0] : null; } }
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
		public Sprite sprite { get; set; }
	}

	public class Camera : Behaviour
	{
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
		/// <summary>
		/// Returns the point unchanged; Unity maps it through the camera's view and projection.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		float _until = -1;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; }
		public bool isPlaying { get { return clip != null && (loop ? _until >= 0 : Time.time < _until); } }

		public void Play()
		{
			if (clip == null) return;
			_until = Time.time + clip.length;
			Player.Record("play " + clip.name);
		}
		public void PlayOneShot(AudioClip c)
		{
			if (c != null) Player.Record("play " + c.name);
		}
		public void Stop() { _until = -1; }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		/// <summary>
		/// string.GetHashCode can differ from one .NET process to the next, while Unity's hash of a
		/// name is the same on every run.
		/// </summary>
		public static int StringToHash(string name) { return name.GetHashCode(); }
		public void SetTrigger(string name) { }
		public void ResetTrigger(string name) { }
		public void SetInteger(string name, int value) { }
		public void SetBool(string name, bool value) { }
		public void Play(string stateName) { }
	}

	public class Animation : Behaviour
	{
		public bool Play() { return true; }
		public bool Play(string animation) { return true; }
		public void Stop() { }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public virtual string text { get; set; }
	}
}
