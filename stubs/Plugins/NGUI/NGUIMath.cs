// Replacement for NGUI's NGUIMath: measures the widgets under a transform.
using UnityEngine;

public static class NGUIMath
{
	// Bounds, in the local space of root, of the active widgets under root (each widget's rect is its
	// relativeSize placed by its pivot and carried through its transform). Empty bounds at zero when
	// there is no widget.
	public static Bounds CalculateRelativeWidgetBounds(Transform root)
	{
		UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);

		bool first = true;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in widgets)
		{
			Vector2 size = w.relativeSize;
			Vector2 min = PivotMin(w.pivot, size);
			Vector3[] corners =
			{
				new Vector3(min.x, min.y, 0f),
				new Vector3(min.x + size.x, min.y, 0f),
				new Vector3(min.x, min.y + size.y, 0f),
				new Vector3(min.x + size.x, min.y + size.y, 0f),
			};
			Transform wt = w.cachedTransform;
			foreach (Vector3 c in corners)
			{
				Vector3 p = root.InverseTransformPoint(wt.TransformPoint(c));
				if (first)
				{
					b = new Bounds(p, Vector3.zero);
					first = false;
				}
				else
				{
					b.Encapsulate(p);
				}
			}
		}
		return b;
	}

	// The lower-left corner of a widget's rect in its own space.
	static Vector2 PivotMin(UIWidget.Pivot pivot, Vector2 size)
	{
		float x = -0.5f * size.x;
		float y = -0.5f * size.y;
		switch (pivot)
		{
			case UIWidget.Pivot.TopLeft: case UIWidget.Pivot.Left: case UIWidget.Pivot.BottomLeft: x = 0f; break;
			case UIWidget.Pivot.TopRight: case UIWidget.Pivot.Right: case UIWidget.Pivot.BottomRight: x = -size.x; break;
		}
		switch (pivot)
		{
			case UIWidget.Pivot.TopLeft: case UIWidget.Pivot.Top: case UIWidget.Pivot.TopRight: y = -size.y; break;
			case UIWidget.Pivot.BottomLeft: case UIWidget.Pivot.Bottom: case UIWidget.Pivot.BottomRight: y = 0f; break;
		}
		return new Vector2(x, y);
	}
}
