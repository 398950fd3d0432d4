using UnityEngine;
using Pathfinding;

/** Accuracy of the Heuristic.
  * This matters when using multi-level graphs for example.
  *
  * If the heuristic accuracy is set high (approximately 1.0), the heuristic value can be trusted more and
  * the pathfinder will search through fewer nodes.
  * If the accuracy is set low (approximately 0), the heuristic will have very little meaning
  * and the pathfinder will have to search many more nodes to make sure that the shortest path is found.
  * 
  * Note that the heuristic cannot be set higher than 1, because then the Heuristic would no longer be "admissible"
  * and the paths found would not always be the shortest possible paths in the graph.
  */
public enum Heuristic {
	/// <summary>
	/// The order decides the integer values, so append new heuristics rather than inserting them.
	/// </summary>
	Manhattan,			/**< Manhattan distance or L1-Norm */
	DiagonalManhattan,	/**< Diagonal Manhattan distance */
	Euclidean,			/**< Euclidean distance or L2-Norm */
	/// <summary>
	/// With no heuristic the search rests on path cost alone and visits more nodes.
	/// </summary>
	None
}
