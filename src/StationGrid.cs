/*
 * Builds, once in Start, a two-dimensional mirror of the active A* grid graph, with one
 * StationNode per graph node. It groups those nodes into StationRoom components keyed by the area
 * number each graph node carried. A short downward raycast under every node lets WalkableSetter
 * colliders override walkability, and the parent of a hit collider supplies the room. Other code
 * reaches the grid through the static Instance, which stays null until Start finishes. Through it,
 * callers map world positions to single nodes or blocks of nodes, and nodes to rooms.
 */
using System.Collections.Generic;
using Pathfinding;
using Pathfinding.Nodes;
using UnityEngine;

public class StationGrid : MonoBehaviour
{
    private static StationGrid _instance;

    public GameObject roomIconPrefab;
    
    /// <summary>
    /// Indexed [x, z], with x in 0..width-1 and z in 0..depth-1 of the graph.
    /// </summary>
    private StationNode[,] _nodes;
    private GridGraph _gridGraph;
    /// <summary>
    /// Keyed by the graph area number copied into StationNode.roomId; the first node of an area
    /// that finds a room registers it here.
    /// </summary>
    private Dictionary<int, StationRoom> _rooms = new Dictionary<int, StationRoom>();
    
    public class StationNode
    {
        public Node astarNode;
        /// <summary>
        /// Stays -1 until Start copies the graph node's area number into it.
        /// </summary>
        public int roomId = -1;
        public StationGridObject occupyingObject;
        public int x, z;

        public StationNode(int x, int z)
        {
            this.x = x;
            this.z = z;
        }

        // Returns whether StationNode is free to occupy.
        public bool IsFree()
        {
            // A node without a linked graph node is never free.
            if (occupyingObject == null && astarNode != null && astarNode.walkable) 
                return true;
            return false;
        }
    }

    void Start()
    {
        _gridGraph = AstarPath.active.astarData.gridGraph;
        Node[] nodes = _gridGraph.nodes;
        _nodes = new StationNode[_gridGraph.width,_gridGraph.depth];
        // Graph nodes are stored row by row, so index i maps to x = i % width and z = i / width;
        // with width 10, i = 23 gives x 3, z 2.
        for (int i = 0; i < nodes.Length; i++)
        {
            int currentx = i % _gridGraph.width;
            int currentz = i / _gridGraph.width;
            _nodes[currentx, currentz] = new StationNode(currentx, currentz);
            _nodes[currentx, currentz].astarNode = nodes[i];
            _nodes[currentx, currentz].roomId = nodes[i].area;
            // The area number is taken over as the room id and then cleared on the graph node.
            nodes[i].area = 0;
            // The ray starts one unit above the node and reaches 1.5 units, so it finds colliders
            // from one unit above to half a unit below the node.
            Vector3 start = (Vector3) _nodes[currentx, currentz].astarNode.position + Vector3.up*1;
            Vector3 end = start + Vector3.down * 1.5f;
            RaycastHit[] raycastHits = Physics.RaycastAll(start, (end - start).normalized, 1.5f);
            foreach (RaycastHit raycastHit in raycastHits)
            {
                WalkableSetter walkableSetter = raycastHit.collider.GetComponent<WalkableSetter>();
                if (walkableSetter)
                {
                    _nodes[currentx, currentz].astarNode.walkable = walkableSetter.isWalkable;
                    // Connections of this node and its neighbours are refreshed so pathfinding
                    // sees the new walkability; each setter is destroyed once applied.
                    _nodes[currentx, currentz].astarNode.UpdateConnections();
                    _nodes[currentx, currentz].astarNode.UpdateNeighbourConnections();
                    walkableSetter.DestroyWalkableSetter();
                }
            }
            // Only a walkable node whose hit collider has a parent can register a room; otherwise
            // the id stays unregistered and a later node with the same id may register it.
            if (!_rooms.ContainsKey(_nodes[currentx, currentz].roomId))
            {
                foreach (RaycastHit raycastHit in raycastHits)
                {
                    if (_nodes[currentx,currentz].astarNode.walkable && raycastHit.collider.transform.parent)
                    {
                        GameObject roomObject = raycastHit.collider.transform.parent.gameObject;
                        StationRoom room = roomObject.GetComponent<StationRoom>();
                        if (room == null)
                        {
                            // Falls back to a StationRoom higher up the parents, and adds one to
                            // the parent object if none is found.
                            room = NGUITools.FindInParents<StationRoom>(roomObject);
                            if (room == null)
                                room = roomObject.AddComponent<StationRoom>();
                        }
                        // The icon component is added only when a room id is registered for the
                        // first time.
                        AddRoomIcon addRoomIcon = room.gameObject.AddComponent<AddRoomIcon>();
                        addRoomIcon.iconPrefab = roomIconPrefab;
                        room.nodes.Add(_nodes[currentx, currentz]);
                        _rooms.Add(_nodes[currentx, currentz].roomId, room);
                        break;
                    }
                }
            }
            else
            {
                // Nodes of an already registered room are added whether or not they are walkable.
                _rooms[_nodes[currentx, currentz].roomId].nodes.Add(_nodes[currentx,currentz]);
            }
        }
        // Set last, so Instance is null before this grid's Start has run.
        _instance = this;
    }

    private StationNode StationNodeFromGridNode(GridNode node)
    {
        // Same row-major index mapping as in Start.
        int index = node.GetIndex();
        int x = index % _gridGraph.width;
        int z = index / _gridGraph.width;
        return _nodes[x, z];
    }

    // Returns the nearest StationNode to pos
    public StationNode GetNearest(Vector3 pos)
    {
        NNInfo nnInfo = AstarPath.active.GetNearest(pos);
        GridNode node = nnInfo.node as GridNode;
        if (node != null)
            return StationNodeFromGridNode(node);
        return null;
    }

    // Returns nodes of nearest area centered around pos.
    public StationNode[,] GetNearestArea(Vector3 pos,int areaWidth, int areaHeight)
    {
        NNInfo nnInfo = AstarPath.active.GetNearest(pos);
        
        GridNode node = nnInfo.node as GridNode;
        if (node != null)
        {
            StationNode[,] areaNodes = new StationNode[areaWidth,areaHeight];
            int index = node.GetIndex();
            int x = index % _gridGraph.width;
            int z = index / _gridGraph.width;
            // Moves to the lower corner so the block is centred on the nearest node; width 3 moves
            // x back by 1, and width 2 also moves it back by 1, leaving the nearest node at index
            // 1.
            x -= areaWidth / 2;
            z -= areaHeight / 2;
            for (int i = x; i < x + areaWidth; i++)
            {
                // Cells outside the grid stay null in the result; a block around x 0 with width 3
                // has a null first column.
                if (i >= 0 && i < _nodes.GetLength(0))
                {
                    for (int j = z; j < z + areaHeight; j++)
                    {
                        if (j >= 0 && j < _nodes.GetLength(1))
                        {
                            areaNodes[i - x, j - z] = _nodes[i, j];
                        }
                    }
                }
            }
            return areaNodes;
        }
        // Null when the nearest graph node is not a GridNode.
        return null;
    }

    public static StationGrid Instance
    {
        get { return _instance; }
    }

    public StationRoom RoomOfNode(StationNode node)
    {
        StationRoom room;
        // Returns null when no room was registered under the node's room id.
        _rooms.TryGetValue(node.roomId, out room);
        return room;
    }
}
