// Replacement for NGUI's UITable: lays its children out in a table, columns to a row (0: one row),
// each cell as large as the widest item of its column and the tallest of its row (measured with
// NGUIMath.CalculateRelativeWidgetBounds) plus padding on each side, from the top left downwards.
// It runs at Start, on Reposition and when repositionNow is set.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public int columns = 0;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		List<Transform> children = UIGrid.LayoutChildren(transform, hideInactive, sorted);
		if (children.Count == 0) return;

		int cols = columns > 0 ? columns : children.Count;
		int rows = (children.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[children.Count];
		float[] widths = new float[cols];
		float[] heights = new float[rows];
		for (int i = 0; i < children.Count; i++)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(children[i]);
			Vector3 scale = children[i].localScale;
			b.min = Vector3.Scale(b.min, scale);
			b.max = Vector3.Scale(b.max, scale);
			bounds[i] = b;
			widths[i % cols] = Mathf.Max(widths[i % cols], b.size.x);
			heights[i / cols] = Mathf.Max(heights[i / cols], b.size.y);
		}

		float y = 0f;
		for (int r = 0; r < rows; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols; c++)
			{
				int i = r * cols + c;
				if (i >= children.Count) break;
				Vector3 pos = children[i].localPosition;
				pos.x = x + padding.x - bounds[i].min.x;
				pos.y = -(y + padding.y) - bounds[i].max.y;
				children[i].localPosition = pos;
				x += widths[c] + padding.x * 2f;
			}
			y += heights[r] + padding.y * 2f;
		}
	}
}
