// Replacement for NGUI's UISprite: a widget showing one sprite of an atlas. It keeps its atlas and
// sprite name; MakePixelPerfect scales it to the sprite's pixel size. Nothing is rendered.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas _atlas;
	[SerializeField] string _spriteName;

	public UIAtlas atlas
	{
		get { return _atlas; }
		set { _atlas = value; }
	}

	public string spriteName
	{
		get { return _spriteName; }
		set { _spriteName = value; }
	}

	public UIAtlas.Sprite sprite
	{
		get { return _atlas != null ? _atlas.GetSprite(_spriteName) : null; }
		set { _spriteName = value != null ? value.name : null; }
	}

	public override Material material
	{
		get { return _atlas != null ? _atlas.spriteMaterial : base.material; }
		set { base.material = value; }
	}

	public override Texture mainTexture
	{
		get { return _atlas != null ? _atlas.texture : base.mainTexture; }
		set { base.mainTexture = value; }
	}

	// The sprite's outer rect in UV space (0..1 of the atlas texture).
	public Rect outerUV
	{
		get
		{
			UIAtlas.Sprite s = sprite;
			if (s == null) return new Rect(0f, 0f, 1f, 1f);
			Texture2D tex = mainTexture as Texture2D;
			if (tex == null || tex.width == 0 || tex.height == 0) return s.outer;
			return new Rect(s.outer.x / tex.width, s.outer.y / tex.height, s.outer.width / tex.width, s.outer.height / tex.height);
		}
	}

	public override void MakePixelPerfect()
	{
		UIAtlas.Sprite s = sprite;
		if (s != null)
		{
			Vector3 scale = cachedTransform.localScale;
			scale.x = Mathf.Abs(s.outer.width);
			scale.y = Mathf.Abs(s.outer.height);
			cachedTransform.localScale = scale;
		}
		base.MakePixelPerfect();
	}
}
