using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implemented by graphs that can give funnel portals for path smoothing.
/// </summary>
public interface IFunnelGraph {
	/** Returns the Portals between path[sIndex] and path[eIndex] and adds them to the left and right lists.
	  * \param path The path to get the portals from
	  * \param left List which portal vertices are added to (left side)
	  * \param right List which portal vertices are added to (right side)
	  * \param sIndex Start index in the \a path list
	  * \param eIndex End index in the \a path list. \a sIndex is expected to be smaller than eIndex
	  */
	void BuildFunnelCorridor (List<Pathfinding.Node> path, int sIndex, int eIndex, List<Vector3> left, List<Vector3> right);
	
	/// <summary>
	/// Appends the shared edge between two adjacent nodes to the left and right lists; both lists
	/// grow together, one vertex each.
	/// </summary>
	void AddPortal (Pathfinding.Node n1, Pathfinding.Node n2, List<Vector3> left, List<Vector3> right);
}
