// Replacement for the A* Pathfinding Project's AstarPath: the scene's pathfinding object. It holds
// one grid graph (astarData.gridGraph), scans it on Awake and again when Scan is called (the host
// sets the grid's size first), answers GetNearest and runs the searches that Seeker asks for.
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
	public static AstarPath active;

	public AstarData astarData = new AstarData();
	public bool scanOnStartup = true;
	public Heuristic heuristic = Heuristic.Euclidean;
	public float heuristicScale = 1f;
	public PathLog logPathResults = PathLog.Normal;

	void Awake()
	{
		active = this;
		if (scanOnStartup)
			Scan();
	}

	void OnDestroy()
	{
		if (active == this)
			active = null;
	}

	/// <summary>
	/// Paths are searched as soon as they are started, so a started path is already done here.
	/// </summary>
	public static void WaitForPath(Path p)
	{
	}

	public void Scan()
	{
		astarData.gridGraph.Scan();
	}

	/// <summary>
	/// Node nearest to position, walkable or not (A* asks with NNConstraint.None here), so the
	/// station grid finds taken cells too.
	/// </summary>
	public NNInfo GetNearest(Vector3 position)
	{
		return astarData.gridGraph.GetNearestAny(position);
	}

	public void UpdateGraphs(GraphUpdateObject o)
	{
		astarData.gridGraph.UpdateArea(o);
	}
}

namespace Pathfinding
{
	/// <summary>
	/// The graphs of an AstarPath: one grid graph.
	/// </summary>
	public class AstarData
	{
		public GridGraph gridGraph = new GridGraph();
	}
}
