/*
 * Gives navigation queries against the active A* grid graph through INavigationSystem. It is a
 * lazily created singleton that carries its own Seeker for path requests.
 */
using Pathfinding;
using UnityEngine;

public class AstarGridSystem : MonoBehaviour, INavigationSystem
{

	#region Singleton
	
	private static AstarGridSystem _instance = null;
	public static AstarGridSystem Instance
	{get {
			// The first access builds a new GameObject. Awake runs during AddComponent, so the
			// Seeker exists before the instance is returned.
			if (_instance == null)
			{
				GameObject g = new GameObject("AStarGridSystem");
				_instance = g.AddComponent<AstarGridSystem>();
			} 
			return _instance;
		}
	}
	
	#endregion
	
	#region fields

	private Seeker _seeker;
	
	#endregion

	#region Unity Methods

	void Awake()
	{
		_seeker = GetComponent<Seeker>();
		if(_seeker == null) _seeker = gameObject.AddComponent<Seeker>();
	}
	#endregion
	#region Mehods

	public Vector3[] CalculatePath(Vector3 startPoint, Vector3 endPoint, int passableMask)
	{
		Path path = _seeker.GetNewPath(startPoint, endPoint);
		_seeker.StartPath(path);
		// WaitForPath blocks the caller until the path is computed, so the result comes back in
		// the same call.
		AstarPath.WaitForPath(path);
		// Wait for the path calculation to finish.
		while (!path.IsDone())
		{
			Debug.Log("Waiting for path calculation to finish.");
		}
		if (path.error) return null;
		return path.vectorPath.ToArray();
	}

	public Vector3? GetClosestWalkablePosition(Vector3 position, int walkableMask, float maxDistance)
	{
		// Snaps to the nearest node of the active grid graph and returns that node's position
		// converted to a world Vector3.
		var result = (Vector3)AstarPath.active.astarData.gridGraph.GetNearest(position).node.position;
		return result;
	}

	public bool NavRaycast(Vector3 startPosition, Vector3 endPosition, out NavMeshHit hit, int passableMask)
	{
		hit = new NavMeshHit();
		return false;
	}

	#endregion
}
