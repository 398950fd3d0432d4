// Replacement for the A* Pathfinding Project's path modifiers SimpleSmoothModifier and
// FunnelModifier: components beside a Seeker that change a found path before it is handed back.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

namespace Pathfinding
{
	public abstract class PathModifier : MonoBehaviour
	{
		/// <summary>
		/// Modifiers with a higher priority run first.
		/// </summary>
		public int priority;

		public abstract void Apply(Path p);
	}
}

/// <summary>
/// Keeps the path's points as they are: rounding the corners only changes how the walk looks, and
/// could cut into blocked cells.
/// </summary>
public class SimpleSmoothModifier : PathModifier
{
	public enum SmoothType
	{
		Simple
	}

	public SmoothType smoothType;

	public override void Apply(Path p)
	{
	}
}

/// <summary>
/// Pulls the path straight: drops every point that can be skipped because the straight line past
/// it crosses only walkable cells, then puts points back along the straight lines one node apart,
/// so that agents which aim a few points ahead still turn at the corners.
/// </summary>
public class FunnelModifier : PathModifier
{
	public override void Apply(Path p)
	{
		if (AstarPath.active == null || p.vectorPath.Count < 3)
			return;
		GridGraph graph = AstarPath.active.astarData.gridGraph;
		List<Vector3> points = p.vectorPath;
		List<Vector3> result = new List<Vector3>();
		result.Add(points[0]);
		int from = 0;
		while (from < points.Count - 1)
		{
			int to = points.Count - 1;
			while (to > from + 1 && graph.Linecast(points[from], points[to]))
				to--;
			int parts = Mathf.Max(1, Mathf.CeilToInt(Vector3.Distance(points[from], points[to]) / graph.nodeSize));
			for (int i = 1; i <= parts; i++)
				result.Add(Vector3.Lerp(points[from], points[to], i / (float)parts));
			from = to;
		}
		p.vectorPath = result;
	}
}
