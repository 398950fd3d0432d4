// Replacement for the A* Pathfinding Project's NavGraph, GridGraph, GraphUpdateObject and
// GraphHitInfo: a flat grid of width x depth square cells of nodeSize around center. A cell is
// blocked where a collider of collisionMask stands on it (if a mask is set) or where the game sets
// walkable to false; walkable cells link to their 4 or 8 walkable neighbours (no corner cutting).
using System.Collections.Generic;
using Pathfinding.Nodes;
using UnityEngine;

namespace Pathfinding
{
	public abstract class NavGraph
	{
		public abstract void Scan();
		public abstract NNInfo GetNearest(Vector3 position);
	}

	/// <summary>
	/// Area to update: its nodes get setWalkability if modifyWalkability is set, after the
	/// collision check is done again if updatePhysics is set.
	/// </summary>
	public class GraphUpdateObject
	{
		public Bounds bounds;
		public bool modifyWalkability;
		public bool setWalkability;
		public bool updatePhysics = true;

		public GraphUpdateObject(Bounds b)
		{
			bounds = b;
		}
	}

	public struct GraphHitInfo
	{
		public Vector3 point;
		public Node node;
	}

	public class GridGraph : NavGraph, IUpdatableGraph, IRaycastableGraph
	{
		// Neighbour offsets: the four straight ones first, then the diagonals.
		private static readonly int[] _dx = { 0, 1, 0, -1, 1, 1, -1, -1 };
		private static readonly int[] _dz = { -1, 0, 1, 0, -1, 1, 1, -1 };

		public int width = 10;
		public int depth = 10;
		public float nodeSize = 1f;
		public Vector3 center;
		public NumNeighbours neighbours = NumNeighbours.Eight;
		/// <summary>
		/// Layers whose colliders block cells when scanning; 0 leaves every cell walkable.
		/// </summary>
		public int collisionMask;
		public float collisionHeight = 2f;
		/// <summary>
		/// Diameter of the collision check as a part of nodeSize.
		/// </summary>
		public float collisionDiameter = 0.8f;
		public GridNode[] nodes;

		private Vector3 Corner
		{
			get { return center - new Vector3(width * nodeSize * 0.5f, 0f, depth * nodeSize * 0.5f); }
		}

		public override void Scan()
		{
			nodes = new GridNode[width * depth];
			Vector3 corner = Corner;
			for (int z = 0; z < depth; z++)
			{
				for (int x = 0; x < width; x++)
				{
					GridNode node = new GridNode();
					node.graph = this;
					node.index = x + z * width;
					Vector3 position = corner + new Vector3((x + 0.5f) * nodeSize, 0f, (z + 0.5f) * nodeSize);
					node.position = (Int3)position;
					node.walkable = !CheckCollision(position);
					nodes[node.index] = node;
				}
			}
			UpdateAllConnections();
		}

		private bool CheckCollision(Vector3 position)
		{
			if (collisionMask == 0)
				return false;
			float radius = collisionDiameter * nodeSize * 0.5f;
			Vector3 bottom = position + Vector3.up * (radius + 0.05f);
			Vector3 top = position + Vector3.up * Mathf.Max(radius + 0.05f, collisionHeight - radius);
			return Physics.CheckCapsule(bottom, top, radius, collisionMask);
		}

		private GridNode GetNode(int x, int z)
		{
			if (x < 0 || z < 0 || x >= width || z >= depth)
				return null;
			return nodes[x + z * width];
		}

		private bool IsWalkable(int x, int z)
		{
			GridNode node = GetNode(x, z);
			return node != null && node.walkable;
		}

		public void CalculateConnections(GridNode node)
		{
			if (!node.walkable)
			{
				node.connections = new Node[0];
				return;
			}
			int x = node.index % width;
			int z = node.index / width;
			int count = neighbours == NumNeighbours.Eight ? 8 : 4;
			List<Node> connections = new List<Node>(count);
			for (int i = 0; i < count; i++)
			{
				int nx = x + _dx[i];
				int nz = z + _dz[i];
				if (!IsWalkable(nx, nz))
					continue;
				// A diagonal step needs both straight cells beside it free.
				if (i >= 4 && (!IsWalkable(nx, z) || !IsWalkable(x, nz)))
					continue;
				connections.Add(GetNode(nx, nz));
			}
			node.connections = connections.ToArray();
		}

		public void CalculateNeighbourConnections(GridNode node)
		{
			int x = node.index % width;
			int z = node.index / width;
			for (int i = 0; i < 8; i++)
			{
				GridNode other = GetNode(x + _dx[i], z + _dz[i]);
				if (other != null)
					CalculateConnections(other);
			}
		}

		private void UpdateAllConnections()
		{
			for (int i = 0; i < nodes.Length; i++)
				CalculateConnections(nodes[i]);
			FloodFill();
		}

		/// <summary>
		/// Numbers the connected walkable regions from 1 up.
		/// </summary>
		private void FloodFill()
		{
			for (int i = 0; i < nodes.Length; i++)
				nodes[i].area = 0;
			int area = 0;
			Stack<Node> stack = new Stack<Node>();
			for (int i = 0; i < nodes.Length; i++)
			{
				if (!nodes[i].walkable || nodes[i].area != 0)
					continue;
				area++;
				nodes[i].area = area;
				stack.Push(nodes[i]);
				while (stack.Count > 0)
				{
					Node node = stack.Pop();
					foreach (Node other in node.connections)
					{
						if (other.walkable && other.area == 0)
						{
							other.area = area;
							stack.Push(other);
						}
					}
				}
			}
		}

		/// <summary>
		/// The walkable node nearest to position (the cell under it when that is walkable); the
		/// cell under it when no cell is walkable; no node before the first scan.
		/// </summary>
		public override NNInfo GetNearest(Vector3 position)
		{
			if (nodes == null || nodes.Length == 0)
				return new NNInfo(null, position);
			Vector3 corner = Corner;
			int x = Mathf.Clamp(Mathf.FloorToInt((position.x - corner.x) / nodeSize), 0, width - 1);
			int z = Mathf.Clamp(Mathf.FloorToInt((position.z - corner.z) / nodeSize), 0, depth - 1);
			GridNode cell = GetNode(x, z);
			if (cell.walkable)
				return new NNInfo(cell, IsOnCell(cell, position) ? position : (Vector3)cell.position);
			GridNode nearest = null;
			float nearestDistance = float.PositiveInfinity;
			foreach (GridNode node in nodes)
			{
				if (!node.walkable)
					continue;
				float distance = ((Vector3)node.position - position).sqrMagnitude;
				if (distance < nearestDistance)
				{
					nearestDistance = distance;
					nearest = node;
				}
			}
			if (nearest == null)
				nearest = cell;
			return new NNInfo(nearest, (Vector3)nearest.position);
		}

		/// <summary>
		/// The cell under position (clamped to the grid), walkable or not, like A*'s NNConstraint.None;
		/// no node before the first scan.
		/// </summary>
		public NNInfo GetNearestAny(Vector3 position)
		{
			if (nodes == null || nodes.Length == 0)
				return new NNInfo(null, position);
			Vector3 corner = Corner;
			int x = Mathf.Clamp(Mathf.FloorToInt((position.x - corner.x) / nodeSize), 0, width - 1);
			int z = Mathf.Clamp(Mathf.FloorToInt((position.z - corner.z) / nodeSize), 0, depth - 1);
			GridNode cell = GetNode(x, z);
			return new NNInfo(cell, IsOnCell(cell, position) ? position : (Vector3)cell.position);
		}

		private bool IsOnCell(GridNode node, Vector3 position)
		{
			Vector3 offset = position - (Vector3)node.position;
			float half = nodeSize * 0.5f;
			return Mathf.Abs(offset.x) <= half && Mathf.Abs(offset.z) <= half;
		}

		public void UpdateArea(GraphUpdateObject o)
		{
			if (nodes == null)
				return;
			Vector3 min = o.bounds.min;
			Vector3 max = o.bounds.max;
			foreach (GridNode node in nodes)
			{
				Vector3 position = (Vector3)node.position;
				if (position.x < min.x || position.x > max.x || position.z < min.z || position.z > max.z)
					continue;
				if (o.updatePhysics)
					node.walkable = !CheckCollision(position);
				if (o.modifyWalkability)
					node.walkable = o.setWalkability;
			}
			UpdateAllConnections();
		}

		public bool Linecast(Vector3 start, Vector3 end)
		{
			GraphHitInfo hit;
			return Linecast(start, end, null, out hit);
		}

		public bool Linecast(Vector3 start, Vector3 end, Node hint)
		{
			GraphHitInfo hit;
			return Linecast(start, end, hint, out hit);
		}

		/// <summary>
		/// True when the straight line from start to end crosses a blocked cell or leaves the grid.
		/// Every cell the line touches is checked, both side cells where it passes through a corner.
		/// </summary>
		public bool Linecast(Vector3 start, Vector3 end, Node hint, out GraphHitInfo hit)
		{
			hit = new GraphHitInfo();
			if (nodes == null)
				return false;
			Vector3 corner = Corner;
			float x0 = (start.x - corner.x) / nodeSize;
			float z0 = (start.z - corner.z) / nodeSize;
			float x1 = (end.x - corner.x) / nodeSize;
			float z1 = (end.z - corner.z) / nodeSize;
			int x = Mathf.FloorToInt(x0);
			int z = Mathf.FloorToInt(z0);
			int endX = Mathf.FloorToInt(x1);
			int endZ = Mathf.FloorToInt(z1);
			float dx = x1 - x0;
			float dz = z1 - z0;
			int stepX = dx > 0 ? 1 : -1;
			int stepZ = dz > 0 ? 1 : -1;
			// Line parameter (0 at start, 1 at end) at which the next cell border is crossed.
			float deltaX = dx != 0 ? Mathf.Abs(1f / dx) : float.PositiveInfinity;
			float deltaZ = dz != 0 ? Mathf.Abs(1f / dz) : float.PositiveInfinity;
			float nextX = dx > 0 ? (x + 1 - x0) * deltaX : dx < 0 ? (x0 - x) * deltaX : float.PositiveInfinity;
			float nextZ = dz > 0 ? (z + 1 - z0) * deltaZ : dz < 0 ? (z0 - z) * deltaZ : float.PositiveInfinity;
			int steps = Mathf.Abs(endX - x) + Mathf.Abs(endZ - z) + 2;
			for (int i = 0; i < steps; i++)
			{
				if (!IsWalkable(x, z))
					return Hit(x, z, out hit);
				if (x == endX && z == endZ)
					return false;
				if (nextX < nextZ - 0.0001f)
				{
					nextX += deltaX;
					x += stepX;
				}
				else if (nextZ < nextX - 0.0001f)
				{
					nextZ += deltaZ;
					z += stepZ;
				}
				else
				{
					if (!IsWalkable(x + stepX, z))
						return Hit(x + stepX, z, out hit);
					if (!IsWalkable(x, z + stepZ))
						return Hit(x, z + stepZ, out hit);
					nextX += deltaX;
					nextZ += deltaZ;
					x += stepX;
					z += stepZ;
				}
			}
			return false;
		}

		private bool Hit(int x, int z, out GraphHitInfo hit)
		{
			hit = new GraphHitInfo();
			hit.node = GetNode(x, z);
			hit.point = Corner + new Vector3((x + 0.5f) * nodeSize, 0f, (z + 0.5f) * nodeSize);
			return true;
		}
	}
}
