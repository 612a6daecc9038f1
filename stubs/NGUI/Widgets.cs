// Stand-in for NGUI: rectangles and widgets (UIRect, UIWidget, UILabel, sprites, textures), atlases, UIPanel,
// UIRoot and UICamera. State only: nothing is drawn. Settings live in serialized fields, so Instantiate copies them.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>An edge's offset from its anchor; nothing is laid out here.</summary>
	public class AnchorPoint
	{
		public int absolute;
	}

	[System.NonSerialized] public AnchorPoint leftAnchor = new AnchorPoint();
	[System.NonSerialized] public AnchorPoint rightAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] Color _color = Color.white;
	[SerializeField] Pivot _pivot = Pivot.Center;
	[SerializeField] int _width = 100;
	[SerializeField] int _height = 100;
	[SerializeField] int _depth;

	public Color color { get { return _color; } set { _color = value; } }
	public override float alpha { get { return _color.a; } set { _color.a = value; } }
	public Pivot pivot { get { return _pivot; } set { _pivot = value; } }
	public int width { get { return _width; } set { _width = value; } }
	public int height { get { return _height; } set { _height = value; } }
	public int depth { get { return _depth; } set { _depth = value; } }
	public virtual Vector2 localSize { get { return new Vector2(_width, _height); } }

	/// <summary>Nothing to fit: there is no art.</summary>
	public virtual void MakePixelPerfect() { }
	/// <summary>Nothing to remove: no panel draws it.</summary>
	public void RemoveFromPanel() { }
}

public class UILabel : UIWidget
{
	[SerializeField] string _text = "";

	public string text { get { return _text; } set { _text = value ?? ""; } }
}

public abstract class UIBasicSprite : UIWidget
{
	[SerializeField] float _fillAmount = 1f;

	public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
}

public class UISpriteData
{
	public string name = "";
	public int width;
	public int height;
}

/// <summary>A sprite atlas: named sprite entries; a name it does not hold is blank art (0 by 0).</summary>
public class UIAtlas : Object
{
	[SerializeField] List<UISpriteData> _sprites = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		var data = _sprites.Find(s => s.name == name);
		if (data == null) _sprites.Add(data = new UISpriteData { name = name });
		return data;
	}
}

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas _atlas;
	[SerializeField] string _spriteName = "";

	public UIAtlas atlas { get { return _atlas; } set { _atlas = value; } }
	public string spriteName { get { return _spriteName; } set { _spriteName = value ?? ""; } }

	/// <summary>The atlas entry of spriteName; null without an atlas or a name.</summary>
	public UISpriteData GetAtlasSprite() { return _atlas == null ? null : _atlas.GetSprite(_spriteName); }
}

public class UI2DSprite : UIBasicSprite
{
	[SerializeField] Sprite _sprite;

	public Sprite sprite2D { get { return _sprite; } set { _sprite = value; } }
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture _texture;

	public Texture mainTexture { get { return _texture; } set { _texture = value; } }
}

public class UIPanel : UIRect
{
	[SerializeField] float _alpha = 1f;
	[SerializeField] int _depth;
	[SerializeField] int _sortingOrder;
	[SerializeField] Vector2 _clipOffset;
	[SerializeField] Vector4 _baseClipRegion;

	public override float alpha { get { return _alpha; } set { _alpha = value; } }
	public int depth { get { return _depth; } set { _depth = value; } }
	public int sortingOrder { get { return _sortingOrder; } set { _sortingOrder = value; } }
	public Vector2 clipOffset { get { return _clipOffset; } set { _clipOffset = value; } }
	/// <summary>Clip region as (centre x, centre y, width, height).</summary>
	public Vector4 baseClipRegion { get { return _baseClipRegion; } set { _baseClipRegion = value; } }
	/// <summary>The base clip region moved by the clip offset.</summary>
	public Vector4 finalClipRegion
	{
		get { return new Vector4(_baseClipRegion.x + _clipOffset.x, _baseClipRegion.y + _clipOffset.y, _baseClipRegion.z, _baseClipRegion.w); }
	}
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

	// The project's layout is 640 wide; the height is the stand-in screen's (640 x 1136).
	public Scaling scalingStyle = Scaling.ConstrainedOnMobiles;
	public int manualWidth = 640;
	public int manualHeight = 1136;

	/// <summary>The height of the UI in virtual pixels: the manual height, or the screen's when flexible.</summary>
	public int activeHeight { get { return scalingStyle == Scaling.Flexible ? Screen.height : manualHeight; } }
}

public class UICamera : MonoBehaviour
{
	public enum EventType { World_3D, UI_3D, World_2D, UI_2D }

	public EventType eventType = EventType.UI_3D;
}
