using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A path through its child transforms, in order.
/// </summary>
public class WaypointPath : MonoBehaviour {

	private static List<WaypointPath> _allPaths = new List<WaypointPath>();

	void Awake() {
		_allPaths.Add(this);
	}

	void OnDestroy() {
		_allPaths.Remove(this);
	}

	/// <summary>
	/// The paths with a leg running through the collider's bounds.
	/// </summary>
	public static WaypointPath[] GetPathsCollidingWith(Collider collider) {
		return _allPaths.FindAll(path => path.CollidesWith(collider.bounds)).ToArray();
	}

	private bool CollidesWith(Bounds bounds) {
		for(int i = 1; i < transform.childCount; i++) {
			Vector3 from = transform.GetChild(i - 1).position;
			Vector3 to = transform.GetChild(i).position;
			float distance;
			if(bounds.IntersectRay(new Ray(from, to - from), out distance) && distance <= Vector3.Distance(from, to)) {
				return true;
			}
		}
		return false;
	}
}
