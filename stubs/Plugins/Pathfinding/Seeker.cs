// Replacement for the A* Pathfinding Project's Seeker: the component that asks AstarPath for a
// path. GetNewPath only builds the path; StartPath runs the search at once (no worker thread),
// then the path modifiers on this object (highest priority first), and hands the path to the
// callback before it returns.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class Seeker : MonoBehaviour
{
	public Path GetNewPath(Vector3 start, Vector3 end)
	{
		return new Path(start, end, null);
	}

	public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback = null)
	{
		return StartPath(GetNewPath(start, end), callback);
	}

	public Path StartPath(Path p, OnPathDelegate callback = null)
	{
		p.callback = callback;
		if (AstarPath.active == null)
			p.Error("There is no AstarPath object in the scene.");
		else
			p.Calculate(AstarPath.active);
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
