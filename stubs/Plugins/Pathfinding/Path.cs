// Replacement for the A* Pathfinding Project's Path: one search from a start point to an end
// point. Calculate runs A* over the graph's node connections (cost = distance between nodes,
// heuristic as AstarPath sets it) from the walkable node nearest the start to the one nearest the
// end; path holds the nodes, vectorPath their positions with the exact start and end points where
// those lie on the first and last node's cell.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public class Path
	{
		public Vector3 startPoint;
		public Vector3 endPoint;
		public Node startNode;
		public Node endNode;
		public List<Node> path = new List<Node>();
		public List<Vector3> vectorPath = new List<Vector3>();
		public bool error;
		public string errorLog = "";
		public OnPathDelegate callback;

		private PathCompleteState _completeState = PathCompleteState.NotCalculated;

		public Path(Vector3 start, Vector3 end, OnPathDelegate callback)
		{
			startPoint = start;
			endPoint = end;
			this.callback = callback;
		}

		public PathCompleteState CompleteState
		{
			get { return _completeState; }
		}

		public bool IsDone()
		{
			return _completeState != PathCompleteState.NotCalculated;
		}

		// Paths are not pooled and reused here, so claiming one only documents that it is in use.
		public void Claim(object o)
		{
		}

		public void Release(object o)
		{
		}

		public void Error(string message)
		{
			error = true;
			errorLog += message;
			_completeState = PathCompleteState.Error;
			if (AstarPath.active == null || AstarPath.active.logPathResults != PathLog.None)
				Debug.LogWarning("Path Failed : " + message);
		}

		public void Calculate(AstarPath astar)
		{
			NavGraph graph = astar.astarData.gridGraph;
			NNInfo start = graph.GetNearest(startPoint);
			NNInfo end = graph.GetNearest(endPoint);
			startNode = start.node;
			endNode = end.node;
			if (startNode == null || endNode == null || !startNode.walkable || !endNode.walkable)
			{
				Error("No walkable node near the start or end point.");
				return;
			}

			Dictionary<Node, float> costs = new Dictionary<Node, float>();
			Dictionary<Node, Node> parents = new Dictionary<Node, Node>();
			HashSet<Node> closed = new HashSet<Node>();
			PriorityQueue<Node, float> open = new PriorityQueue<Node, float>();
			costs[startNode] = 0f;
			open.Enqueue(startNode, GetHeuristic(astar, startNode));
			bool found = false;
			while (open.Count > 0)
			{
				Node node = open.Dequeue();
				if (!closed.Add(node))
					continue;
				if (node == endNode)
				{
					found = true;
					break;
				}
				Vector3 position = (Vector3)node.position;
				foreach (Node other in node.connections)
				{
					if (!other.walkable || closed.Contains(other))
						continue;
					float cost = costs[node] + Vector3.Distance(position, (Vector3)other.position);
					float oldCost;
					if (costs.TryGetValue(other, out oldCost) && oldCost <= cost)
						continue;
					costs[other] = cost;
					parents[other] = node;
					open.Enqueue(other, cost + GetHeuristic(astar, other));
				}
			}
			if (!found)
			{
				Error("No path from the start to the end node.");
				return;
			}

			for (Node node = endNode; node != startNode; node = parents[node])
				path.Add(node);
			path.Add(startNode);
			path.Reverse();
			foreach (Node node in path)
				vectorPath.Add((Vector3)node.position);
			vectorPath[0] = start.clampedPosition;
			if (path.Count == 1)
				vectorPath.Add(end.clampedPosition);
			else
				vectorPath[vectorPath.Count - 1] = end.clampedPosition;
			_completeState = PathCompleteState.Complete;
		}

		private float GetHeuristic(AstarPath astar, Node node)
		{
			Vector3 d = (Vector3)node.position - (Vector3)endNode.position;
			float x = Mathf.Abs(d.x);
			float y = Mathf.Abs(d.y);
			float z = Mathf.Abs(d.z);
			float h;
			switch (astar.heuristic)
			{
				case Heuristic.Manhattan:
					h = x + y + z;
					break;
				case Heuristic.DiagonalManhattan:
					h = Mathf.Max(x, z) + (Mathf.Sqrt(2f) - 1f) * Mathf.Min(x, z) + y;
					break;
				case Heuristic.Euclidean:
					h = d.magnitude;
					break;
				default:
					h = 0f;
					break;
			}
			return h * astar.heuristicScale;
		}
	}
}
