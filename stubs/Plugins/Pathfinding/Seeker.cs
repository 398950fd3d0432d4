// Replacement for the A* Pathfinding Project's Seeker: the component that asks AstarPath for a
// path. The search runs at once (no worker thread): GetNewPath returns a finished path, and
// StartPath also runs the path modifiers on this object (highest priority first) and hands the
// path to the callback before it returns.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class Seeker : MonoBehaviour
{
	public Path GetNewPath(Vector3 start, Vector3 end)
	{
		Path p = new Path(start, end, null);
		if (AstarPath.active == null)
			p.Error("There is no AstarPath object in the scene.");
		else
			p.Calculate(AstarPath.active);
		return p;
	}

	public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback = null)
	{
		Path p = GetNewPath(start, end);
		p.callback = callback;
		if (!p.error)
		{
			List<PathModifier> modifiers = new List<PathModifier>(GetComponents<PathModifier>());
			modifiers.Sort(delegate(PathModifier a, PathModifier b) { return b.priority.CompareTo(a.priority); });
			foreach (PathModifier modifier in modifiers)
				modifier.Apply(p);
		}
		if (callback != null)
			callback(p);
		return p;
	}
}
