/*
 * Requires implementers to expose a settable Int3 vertex array and BBTree.
 */
namespace Pathfinding {
	public interface INavmesh {
		Int3[] vertices { get; set; }
		BBTree bbTree { get; set; }
	}
}
