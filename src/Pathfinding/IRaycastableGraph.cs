/*
 * Declares three Linecast overloads; two accept a Node hint, and the last also returns hit details
 * through GraphHitInfo.
 */
using UnityEngine;

namespace Pathfinding {
	/** Graph which can be raycasted */
	public interface IRaycastableGraph {
		
		bool Linecast (Vector3 start, Vector3 end);
		
		bool Linecast (Vector3 start, Vector3 end, Node hint);
		
		bool Linecast (Vector3 start, Vector3 end, Node hint, out GraphHitInfo hit);
		
	}
}
