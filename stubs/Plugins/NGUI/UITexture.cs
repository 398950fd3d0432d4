// Replacement for NGUI's UITexture: a widget showing a whole texture, taken from its material when
// it has one. MakePixelPerfect scales it to the texture's size. Nothing is rendered.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Texture _mainTexture;

	public override Texture mainTexture
	{
		get
		{
			Material mat = material;
			if (mat != null && mat.mainTexture != null) return mat.mainTexture;
			return _mainTexture;
		}
		set
		{
			_mainTexture = value;
			base.mainTexture = value;
		}
	}

	public override void MakePixelPerfect()
	{
		Texture2D tex = mainTexture as Texture2D;
		if (tex != null)
		{
			Vector3 scale = cachedTransform.localScale;
			scale.x = tex.width;
			scale.y = tex.height;
			cachedTransform.localScale = scale;
		}
		base.MakePixelPerfect();
	}
}
