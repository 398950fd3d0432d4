using System.IO;
using UnityEngine;

public static class Toolkit
{
	// True when no argument is null; a destroyed engine object counts as null, as Unity compares it.
	public static bool AreAllAttributesNotNull(params object[] attributes)
	{
		foreach (object attribute in attributes)
		{
			if (attribute == null || (attribute is Object && (Object)attribute == null))
			{
				return false;
			}
		}
		return true;
	}

	// Loads an image file (a path or a file:// url) and gives null when there is no such file. mipmap was an
	// import setting of the engine's texture; the stand-in's textures have no mip levels.
	public static Texture2D LoadTextureFromPath(string path, bool mipmap)
	{
		string filePath = path.StartsWith("file://") ? path.Substring("file://".Length) : path;
		if (!File.Exists(filePath))
		{
			Debug.LogWarning("No texture file at " + filePath);
			return null;
		}
		return new WWW("file://" + filePath).texture;
	}

	// Puts texture on the material of every renderer of go and of all objects below it.
	public static void SetTextureRecursively(GameObject go, Texture texture)
	{
		if (go == null)
		{
			return;
		}
		if (go.renderer != null)
		{
			go.renderer.material.mainTexture = texture;
		}
		foreach (Transform child in go.transform)
		{
			SetTextureRecursively(child.gameObject, texture);
		}
	}
}
