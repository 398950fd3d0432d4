using UnityEngine;

namespace Pathfinding {
	/** Number of neighbours for a single node. */
	public enum NumNeighbours {
		/// <summary>
		/// Four has value 0, so an unset field means four neighbours.
		/// </summary>
		Four,
		Eight
	}
}
