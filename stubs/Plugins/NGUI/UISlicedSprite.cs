// Replacement for NGUI's UISlicedSprite: a nine-sliced sprite; border is the sprite's
// outer-minus-inner margin in pixels (left, bottom, right, top). Nothing is rendered.
using UnityEngine;

public class UISlicedSprite : UISprite
{
	public Vector4 border
	{
		get
		{
			UIAtlas.Sprite s = sprite;
			if (s == null) return Vector4.zero;
			return new Vector4(s.inner.xMin - s.outer.xMin, s.inner.yMin - s.outer.yMin,
				s.outer.xMax - s.inner.xMax, s.outer.yMax - s.inner.yMax);
		}
	}
}
