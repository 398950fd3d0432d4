// Replacement for NGUI's UIAtlas: a texture atlas holding named sprites (outer/inner rects in pixels
// of the atlas texture). Hosts fill spriteList; nothing is rendered.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
	}

	public Material spriteMaterial;
	public List<Sprite> spriteList = new List<Sprite>();

	public Texture texture
	{
		get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; }
	}

	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (Sprite s in spriteList)
		{
			if (s.name == name) return s;
		}
		return null;
	}

	public BetterList<string> GetListOfSprites()
	{
		BetterList<string> names = new BetterList<string>();
		foreach (Sprite s in spriteList)
		{
			names.Add(s.name);
		}
		return names;
	}
}
