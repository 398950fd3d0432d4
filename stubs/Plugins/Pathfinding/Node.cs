// Replacement for the A* Pathfinding Project's Node, GridNode and NNInfo: a graph node with its
// position, walkability, area (connected region number) and the nodes it links to.
using UnityEngine;

namespace Pathfinding
{
	public abstract class Node
	{
		public Int3 position;
		public bool walkable = true;
		/// <summary>
		/// Number of the connected walkable region, set when the graph is scanned; 0 for blocked nodes.
		/// </summary>
		public int area;
		public Node[] connections = new Node[0];

		/// <summary>
		/// Links this node again to its walkable neighbours, after its walkability changed.
		/// </summary>
		public abstract void UpdateConnections();

		/// <summary>
		/// Links the neighbours again, after this node's walkability changed.
		/// </summary>
		public abstract void UpdateNeighbourConnections();
	}

	/// <summary>
	/// Result of a nearest-node query: the node, and the queried point if it lies on that node's
	/// cell, else the node's position.
	/// </summary>
	public struct NNInfo
	{
		public Node node;
		public Vector3 clampedPosition;

		public NNInfo(Node node, Vector3 clampedPosition)
		{
			this.node = node;
			this.clampedPosition = clampedPosition;
		}
	}
}

namespace Pathfinding.Nodes
{
	/// <summary>
	/// A cell of a GridGraph; its index in GridGraph.nodes is x + z * width.
	/// </summary>
	public class GridNode : Node
	{
		internal GridGraph graph;
		internal int index;

		public int GetIndex()
		{
			return index;
		}

		public override void UpdateConnections()
		{
			graph.CalculateConnections(this);
		}

		public override void UpdateNeighbourConnections()
		{
			graph.CalculateNeighbourConnections(this);
		}
	}
}
