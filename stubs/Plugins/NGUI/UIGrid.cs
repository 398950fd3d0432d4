// Replacement for NGUI's UIGrid: lays its children out in cells of cellWidth x cellHeight, in rows
// (Horizontal) or columns (Vertical), maxPerLine to a line (0: one line), at Start, when Reposition
// runs and when repositionNow is set. Inactive children are skipped when hideInactive; sorted
// orders them by name.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		List<Transform> children = LayoutChildren(transform, hideInactive, sorted);

		int x = 0;
		int y = 0;
		foreach (Transform child in children)
		{
			Vector3 pos = child.localPosition;
			if (arrangement == Arrangement.Horizontal)
			{
				pos.x = cellWidth * x;
				pos.y = -cellHeight * y;
			}
			else
			{
				pos.x = cellWidth * y;
				pos.y = -cellHeight * x;
			}
			child.localPosition = pos;
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}

	// The children a grid or table lays out: active ones only when hideInactive, by name when sorted.
	internal static List<Transform> LayoutChildren(Transform parent, bool hideInactive, bool sorted)
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child != null && (!hideInactive || child.gameObject.activeSelf)) children.Add(child);
		}
		if (sorted) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return children;
	}
}
