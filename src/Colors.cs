using System;
using UnityEngine;

public static class Colors
{
	// NGUI colour markup, e.g. "[00FF00]" for green; alpha is not written.
	public static string ColorToHexInNGUIFormat(Color color)
	{
		return "[" + ToHexByte(color.r) + ToHexByte(color.g) + ToHexByte(color.b) + "]";
	}

	static string ToHexByte(float channel)
	{
		return ((int)Math.Round(Math.Max(0f, Math.Min(1f, channel)) * 255f)).ToString("X2");
	}
}
