using UnityEngine;

namespace Pathfinding {
	/** Interface for graphs supporting the UpdateArea functions. */
	public interface IUpdatableGraph {
		void UpdateArea (GraphUpdateObject o);
	}
}
