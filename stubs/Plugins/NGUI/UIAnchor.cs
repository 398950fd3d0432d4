// Replacement for NGUI's UIAnchor: keeps its object's x and y at a side or corner of uiCamera's view
// (the camera of its layer when not set); z stays. depthOffset and halfPixelOffset are only kept.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public Camera uiCamera;
	public Side side = Side.Center;
	public bool halfPixelOffset = true;
	public float depthOffset = 0f;

	void Start()
	{
		if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
	}

	void Update()
	{
		if (uiCamera == null) return;
		float x = 0.5f;
		float y = 0.5f;
		switch (side)
		{
			case Side.BottomLeft: case Side.Left: case Side.TopLeft: x = 0f; break;
			case Side.BottomRight: case Side.Right: case Side.TopRight: x = 1f; break;
		}
		switch (side)
		{
			case Side.BottomLeft: case Side.Bottom: case Side.BottomRight: y = 0f; break;
			case Side.TopLeft: case Side.Top: case Side.TopRight: y = 1f; break;
		}
		Vector3 world = uiCamera.ViewportToWorldPoint(new Vector3(x, y, 0f));
		Vector3 pos = transform.position;
		pos.x = world.x;
		pos.y = world.y;
		transform.position = pos;
	}
}
