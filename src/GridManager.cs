/*
 * On start, reads every node of the grid graph from the AstarPath on this object and casts a ray
 * straight down through it; a collider with a WalkableSetter sets the node's walkable flag and
 * refreshes its connections, then its DestroyWalkableSetter is called, and a hit on an object
 * named "_NavPlane" makes the node unwalkable.
 */
using UnityEngine;
using Pathfinding;

[RequireComponent(typeof(AstarPath))]
public class GridManager : MonoBehaviour {

	private AstarPath _astarPath;
	private GridGraph _gridGraph;

	// Use this for initialization
	void Start () {
	
		_astarPath = GetComponent<AstarPath>();

		_gridGraph = _astarPath.astarData.gridGraph;

		var nodes = _gridGraph.nodes;
		int nodesCount= nodes.Length;

		for (int i = 0; i < nodesCount; i++)
		{
			nodes[i].area = 0;

			// The ray starts 1 unit above the node and covers 1.5 units, so it reaches 0.5 below
			// it.
			Vector3 startRaycast = (Vector3)nodes[i].position + Vector3.up * 1f;
			Vector3 endRaycast = startRaycast + Vector3.down * 1.5f;

			// RaycastAll returns hits in no guaranteed order, so among several setters the last
			// one processed decides.
			RaycastHit[] raycastHits = Physics.RaycastAll(startRaycast, (endRaycast - startRaycast).normalized, 1.5f);
			bool hitNavPlane = false;

			foreach (RaycastHit raycastHit in raycastHits)
			{
				WalkableSetter walkableSetter = raycastHit.collider.GetComponent<WalkableSetter>();

				if (walkableSetter)
				{
					nodes[i].walkable = walkableSetter.isWalkable;
					nodes[i].UpdateConnections();
					nodes[i].UpdateNeighbourConnections();

					walkableSetter.DestroyWalkableSetter();
				}

				if (raycastHit.collider.gameObject.name == "_NavPlane")
				{
					// Also applied after all hits, so a "_NavPlane" hit always leaves the node
					// unwalkable.
					nodes[i].walkable = false;
					hitNavPlane = true;
				}
			}

			if (hitNavPlane)
			{
				nodes[i].walkable = false;
			}

		}
	}
}
