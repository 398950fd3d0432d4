using Pathfinding;

/** Callback for when a graph has been updated.
 * \param graph the graph that was updated
 */
public delegate void OnGraphDelegate(NavGraph graph);
