/*
 * Places a square footprint of cells on the StationGrid and keeps that footprint in step with a
 * four-way rotation. Each cell is marked Taken, NotTaken or Walkable. The unrotated layout lives
 * in _nodeTake, RotateObject derives _rotatedNodes from it, and GetRotatedNodeTake reads the
 * rotated layout for CanOccupyNode, Occupy and the gizmos. Occupy records this object in grid
 * nodes and blocks Taken cells for pathfinding, and LeaveGrid, also run on destroy, undoes that.
 * Objects already in the scene are checked and placed on the first frame, before LateUpdate sets
 * the player-data flag that ends that check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StationGridObject : MonoBehaviour
{
    /// <summary>
    /// The default value is Taken, and the numeric order also picks the gizmo colour from
    /// gizmoColor.
    /// </summary>
    public enum NodeTakeType
    {
        Taken,
        NotTaken,
        Walkable
    };

    /// <summary>
    /// Indexed by NodeTakeType: Taken green, NotTaken yellow, Walkable blue.
    /// </summary>
    protected static Color[] gizmoColor = {Color.green, Color.yellow, Color.blue};

    public enum Direction
    {
        North,
        East,
        South,
        West
    }

    public enum Status
    {
        Normal,
        BeingPlaced
    }

    [HideInInspector] public GameObject particleObject;

    public AreaField areas;

    [Serializable]
    public class AreaField
    {
        public bool notAssigned;
        public bool corridor;
        public bool office;
        public bool maintenanceRoom;
        public bool dormitory;
        public bool staffRoom;
        public bool lectureRoom;
        public bool gym;
        public bool fireDepartmentMuseum;
        public bool lavatory;
        public bool bathroom;
        public bool canteen;
        public bool vehicleBay;
        public bool allRooms;
        public bool garage;

        public bool CanBePlacedTo(StationRoom.Area area)
        {
            switch (area)
            {
                // NotAssigned ignores allRooms, so only the notAssigned flag allows it.
                case StationRoom.Area.NotAssigned:
                    return notAssigned;

                case StationRoom.Area.Corridor:
                    return corridor || allRooms;

                case StationRoom.Area.Office:
                    return office || allRooms;

                case StationRoom.Area.MaintenanceRoom:
                    return maintenanceRoom || allRooms;

                case StationRoom.Area.Dormitory:
                    return dormitory || allRooms;

                case StationRoom.Area.StaffRoom:
                    return staffRoom || allRooms;

                case StationRoom.Area.LectureRoom:
                    return lectureRoom || allRooms;

                case StationRoom.Area.Gym:
                    return gym || allRooms;

                case StationRoom.Area.FireDepartmentMuseum:
                    return fireDepartmentMuseum || allRooms;

                case StationRoom.Area.Lavatory:
                    return lavatory || allRooms;

                case StationRoom.Area.Bathroom:
                    return bathroom || allRooms;

                case StationRoom.Area.Canteen:
                    return canteen || allRooms;

                case StationRoom.Area.VehicleBay:
                    return vehicleBay || allRooms;

                case StationRoom.Area.Garage:
                    return garage || allRooms;

                // A room whose area is AllRooms accepts only objects with the allRooms flag.
                case StationRoom.Area.AllRooms:
                    return allRooms;

                default:
                    return false;
            }
        }

        public List<StationRoom.Area> GetAllAllowedAreas(bool includeAllRooms = true)
        {
            // Lists the individually flagged areas; notAssigned is never listed on its own.
            List<StationRoom.Area> allAreas = new List<StationRoom.Area>();

            if (corridor)
                allAreas.Add(StationRoom.Area.Corridor);
            if (office)
                allAreas.Add(StationRoom.Area.Office);
            if (maintenanceRoom)
                allAreas.Add(StationRoom.Area.MaintenanceRoom);
            if (dormitory)
                allAreas.Add(StationRoom.Area.Dormitory);
            if (staffRoom)
                allAreas.Add(StationRoom.Area.StaffRoom);
            if (lectureRoom)
                allAreas.Add(StationRoom.Area.LectureRoom);
            if (gym)
                allAreas.Add(StationRoom.Area.Gym);
            if (fireDepartmentMuseum)
                allAreas.Add(StationRoom.Area.FireDepartmentMuseum);
            if (lavatory)
                allAreas.Add(StationRoom.Area.Lavatory);
            if (bathroom)
                allAreas.Add(StationRoom.Area.Bathroom);
            if (canteen)
                allAreas.Add(StationRoom.Area.Canteen);
            if (vehicleBay)
                allAreas.Add(StationRoom.Area.VehicleBay);
            if (garage)
                allAreas.Add(StationRoom.Area.Garage);
            if (includeAllRooms)
            {
                // With allRooms set, every value of StationRoom.Area, NotAssigned and AllRooms
                // included, is appended after the individual flags, so an area that also has its
                // own flag appears twice.
                if (allRooms)
                    foreach (StationRoom.Area area in Enum.GetValues(typeof (StationRoom.Area)))
                        allAreas.Add(area);
            }

            return allAreas;
        }
    }

    /// <summary>
    /// Edge length of the square footprint in cells.
    /// </summary>
    [SerializeField, HideInInspector] protected int _size = 1;
    /// <summary>
    /// Unrotated footprint, with cell (x, z) at index x + Size * z, so x varies fastest.
    /// </summary>
    [SerializeField, HideInInspector] protected NodeTakeType[] _nodeTake = new NodeTakeType[1];
    /// <summary>
    /// Footprint after rotation, rebuilt by RotateObject; for East and West it must be read through
    /// GetRotatedNodeTake, which swaps x and z.
    /// </summary>
    [SerializeField, HideInInspector] protected NodeTakeType[] _rotatedNodes = new NodeTakeType[1];

    public Direction _rotation;
    protected Direction _startingRotation;
    protected StationGrid.StationNode[,] _occupiedNodes;
    protected Status _status;

    public virtual int Size
    {
        get { return _size; }
        set
        {
            if (_size != value)
            {
                // Values below 1 become 1; the footprint is rebuilt only when the value changes,
                // and rebuilding resets every cell to Taken.
                _size = value > 0 ? value : 1;
                RecreateNodeTake();
            }
        }
    }

    public Color placingColor = new Color(0, 1, 0, 0.3f);
    protected List<Material> _savedMaterials = new List<Material>();
    
    protected virtual void RecreateNodeTake()
    {
        // Holds Size * Size grid cells plus Size spare entries; Size 2 gives 6 entries, of which
        // indexes 0 to 3 form the grid.
        NodeTakeType[] newNodeTake = new NodeTakeType[_size + _size*_size];
        for (int i = 0; i < _size; i++)
        {
            for (int j = 0; j < _size; j++)
            {
                newNodeTake[i + _size*j] = NodeTakeType.Taken;
            }
        }
        // _rotatedNodes is not rebuilt here, so it keeps the old layout until SetNodeTake or
        // Rotation runs.
        _nodeTake = newNodeTake;
    }

    public void SetNodeTake(int x, int z, NodeTakeType type)
    {
        _nodeTake[x + Size*z] = type;
        // Recomputes the rotated layout so the change shows at the current rotation.
        RotateObject(_rotation);
    }

    protected void RotateObject(Direction direction)
    {
        _rotatedNodes = new NodeTakeType[_nodeTake.Length];
        for (int i = 0; i < _size; i++)
        {
            for (int j = 0; j < _size; j++)
            {
                switch (direction)
                {
                    case Direction.North:
                        _rotatedNodes[i + _size*j] = _nodeTake[i + _size*j];
                        break;

                    case Direction.East:
                        // Mirrors each row in x; with the swap in GetRotatedNodeTake, cell (x, z)
                        // reads source cell (Size-1-z, x), a quarter turn. With Size 3, cell (0,
                        // 0) reads source (2, 0).
                        _rotatedNodes[i + _size*j] = _nodeTake[Size - 1 - i + Size*j];
                        break;

                    case Direction.South:
                        // Equals index (Size-1-i) + Size*(Size-1-j), a half turn; with Size 3,
                        // cell (0, 0) reads index 8, which is cell (2, 2).
                        _rotatedNodes[i + _size*j] = _nodeTake[_size*_size - j*_size - i - 1];
                        break;

                    case Direction.West:
                        // The modulo leaves Size-1-j unchanged, so this mirrors in z; with the
                        // swap in GetRotatedNodeTake, cell (x, z) reads source cell (z, Size-1-x).
                        // With Size 3, cell (0, 0) reads source (0, 2).
                        _rotatedNodes[i + _size*j] = _nodeTake[((Size - 1 - j)%Size)*Size + i];
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Reads the unrotated layout, whatever the current rotation.
    /// </summary>
    public NodeTakeType GetNodeTake(int x, int z)
    {
        return _nodeTake[x + Size*z];
    }

    public NodeTakeType GetRotatedNodeTake(int x, int z)
    {
        // East and West layouts are stored transposed by RotateObject, so x and z are swapped on
        // read.
        if (_rotation == Direction.East || _rotation == Direction.West)
            return _rotatedNodes[z + Size*x];
        return _rotatedNodes[x + Size*z];
    }

    public Direction Rotation
    {
        get { return _rotation; }
        set
        {
            // Faces the transform along the world axis for the direction, then rebuilds the
            // rotated footprint.
            _rotation = value;
            switch (_rotation)
            {
                case Direction.North:
                    transform.forward = Vector3.forward;
                    break;
                case Direction.East:
                    transform.forward = Vector3.right;
                    break;
                case Direction.South:
                    transform.forward = Vector3.back;
                    break;
                case Direction.West:
                    transform.forward = Vector3.left;
                    break;
            }
            RotateObject(value);
        }
    }

    public int GridX
    {
        get
        {
            // Grid x of footprint cell (0, 0), or -1 when the object holds no nodes, as after
            // LeaveGrid or before Occupy fills the array Awake created.
            if (_occupiedNodes != null && _occupiedNodes.GetLength(0) > 0 && _occupiedNodes.GetLength(1) > 0 && _occupiedNodes[0, 0] != null)
                return _occupiedNodes[0, 0].x;
            return -1;
        }
    }

    public int GridZ
    {
        get
        {
            if (_occupiedNodes != null && _occupiedNodes.GetLength(0) > 0 && _occupiedNodes.GetLength(1) > 0 && _occupiedNodes[0, 0] != null)
                return _occupiedNodes[0, 0].z;
            return -1;
        }
    }

    public Status CurrentStatus
    {
        get { return _status; }
        set
        {
            _status = value;
            if (_status == Status.BeingPlaced)
            {
                // Gives every child renderer a transparent copy of its material, tinted with
                // placingColor.
                Renderer[] renderers = GetComponentsInChildren<Renderer>();
                foreach (Renderer rend in renderers)
                {
                    Material newMat = new Material(rend.material);
            
                    newMat.shader = Shader.Find("Transparent/Diffuse");
                    newMat.color = placingColor;
                    rend.material = newMat;
            
                }
            }
            else
            {
                // Restores the materials saved in Awake by position, so the child renderers must
                // be the same ones, in the same order, as then.
                Renderer[] renderers = GetComponentsInChildren<Renderer>();
                for(int i=0;i<renderers.Length;i++)
                {
                    renderers[i].material = _savedMaterials[i];
                }
            }
        }
    }

    protected virtual void Awake()
    {
        // Remembers the rotation set in the inspector and starts the footprint logic from North;
        // Update applies the remembered rotation to pre-placed objects.
        _startingRotation = _rotation;
        _rotation = Direction.North;
        // All entries are null, so GridX and GridZ report -1 until Occupy.
        _occupiedNodes = new StationGrid.StationNode[Size,Size];
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in renderers)
        {
            Material savedMaterial = rend.sharedMaterial;
            // Changing the shader on sharedMaterial changes that material for every renderer that
            // uses it, not only for this object.
            savedMaterial.shader = Shader.Find("Unlit/Texture");
            _savedMaterials.Add(savedMaterial);
        }
    }

    protected virtual void Update()
    {
        // Runs only until LateUpdate sets the flag, which happens after every Update of the first
        // frame, so each object present then is checked once.
        if (!AssetController.Instance.CurrentPlayerData.ArePreplacedPropsPlaced)
        {
            _rotation = Direction.North;
            Rotation = _startingRotation;
            // A Size by Size block centred on the object's current position; off-grid cells come
            // back null and fail the check.
            StationGrid.StationNode[,] possibleNodes = StationGrid.Instance.GetNearestArea(transform.position,Size,Size);
            bool canMove = true;
            for (int i = 0; i < possibleNodes.GetLength(0); i++)
            {
                for (int j = 0; j < possibleNodes.GetLength(1); j++)
                {
                    StationGrid.StationNode currentNode = possibleNodes[i, j];
                    if (currentNode != null)
                    {
                        if (!CanOccupyNode(currentNode, i, j))
                        {
                            canMove = false;
                        }
                    }
                    else
                    {
                        canMove = false;
                    }
                }
            }

            if (canMove)
            {
                Occupy(possibleNodes);
                // Registers the prop in the room of footprint cell (0, 0), using the object's name
                // as the prop id.
                StationProp stationProp = new StationProp(AssetController.Instance.GetPropById(this.name),transform.position,Rotation,StationGrid.Instance.RoomOfNode(possibleNodes[0,0]),this);
                AssetController.Instance.StationProps.Add(stationProp);
                UIRoot.Broadcast("PropPlaced",AssetController.Instance.GetPropById(this.name));
            }
            else
            {
                Debug.LogError("Pre-placed station prop in wrong place, prop name: " + this.name);
                // A pre-placed object whose footprint cannot be occupied is removed from the
                // scene.
                Destroy(gameObject);
            }
        }
    }

    void LateUpdate()
    {
        if (!AssetController.Instance.CurrentPlayerData.ArePreplacedPropsPlaced)
            AssetController.Instance.CurrentPlayerData.ArePreplacedPropsPlaced = true;
    }

    public void MoveToPosition(StationGrid.StationNode zeroNode)
    {
        // Offsets by a quarter unit per extra cell, half the 0.5 cell spacing the gizmos draw, so
        // a Size 3 object moves 0.5 along x and z and sits over its middle cell.
        transform.position = (Vector3) zeroNode.astarNode.position + Vector3.right*0.25f*(Size - 1) + Vector3.forward*0.25f*(Size - 1);
    }

    public void Occupy(StationGrid.StationNode[,] newNodes)
    {
        // Releases the previous nodes first, so moving an object leaves no stale owner behind.
        LeaveGrid();
        int xLength = newNodes.GetLength(0);
        int zLength = newNodes.GetLength(1);
        for (int x = 0; x < xLength; x++)
        {
            for (int z = 0; z < zLength; z++)
            {
                // Taken and Walkable cells both record this object as owner, but only Taken cells
                // block pathfinding. NotTaken cells are never touched, so their entries may be
                // null.
                if(GetRotatedNodeTake(x,z) != NodeTakeType.NotTaken)
                    newNodes[x, z].occupyingObject = this;
                if (GetRotatedNodeTake(x,z) == NodeTakeType.Taken)
                    newNodes[x, z].astarNode.walkable = false;
            }
        }
        _occupiedNodes = newNodes;
        transform.position = (Vector3) _occupiedNodes[0, 0].astarNode.position + Vector3.right*0.25f*(Size - 1) + Vector3.forward*0.25f*(Size - 1);
        // Restores the saved materials after placement mode.
        CurrentStatus = Status.Normal;

        gameObject.SetActive(true);

        var saunaSteam = gameObject.transform.Find("sauna/SteamEffects");
        var showerCubicleWater = gameObject.transform.Find("showercubicle/WaterEffect");
        // Keeps the sauna steam child if present, otherwise the shower water child, otherwise
        // null.
        particleObject = saunaSteam != null ? saunaSteam.gameObject : showerCubicleWater != null ? showerCubicleWater.gameObject : null;
    }

    /// <summary>
    /// Returns whether StationNode's NodeTake == NodeTakeType.NotTaken or
    /// if NodeTake is Taken, is occupyingObject == this, station node is walkable and station node is
    /// in correct area for object.
    /// Returns true if StationNode can be occupied (free).
    /// </summary>
    public bool CanOccupyNode(StationGrid.StationNode node, int x, int z, bool isObjectDoorBlocker = false)
    {
        // A node with no room fails unless its cell is NotTaken.
        bool roomExists = StationGrid.Instance.RoomOfNode(node) != null;
        bool roomIsAvailable = false;
        if (roomExists)
        {
            roomIsAvailable = StationGrid.Instance.RoomOfNode(node).IsRoomAvailable;
        }
        NodeTakeType nodeTake = GetRotatedNodeTake(x, z);
        bool nodeIsFreeForThisObject = IsNodeFreeForThisObject(node, x, z);
        // NotTaken cells pass whatever the node holds; door blockers skip only the room
        // availability test, not the area test.
        return nodeTake == NodeTakeType.NotTaken
            ||
            (
                nodeIsFreeForThisObject && roomExists && (isObjectDoorBlocker || roomIsAvailable) &&
                    areas.CanBePlacedTo(StationGrid.Instance.RoomOfNode(node).CurrentArea)
            );
    }

    protected bool IsNodeFreeForThisObject(StationGrid.StationNode node, int x, int z)
    {
        StationGridObject occupyingObject = node.occupyingObject;
        // A Taken cell this object already holds is unwalkable after Occupy, so checking the same
        // spot again fails unless LeaveGrid ran first.
        return node.astarNode.walkable && (occupyingObject == this || occupyingObject == null);
    }

    public void LeaveGrid()
    {
        if (_occupiedNodes == null)
            return;
        foreach (StationGrid.StationNode node in _occupiedNodes)
        {
            // Only nodes this object still owns are released; nodes now held by another object are
            // left alone.
            if (node != null && node.occupyingObject == this)
            {
                node.occupyingObject = null;
                // Walkability is also set to true for Walkable cells, which Occupy never changed.
                node.astarNode.walkable = true;
            }
        }
        // Clearing the array makes GridX and GridZ return -1 and makes a repeat call do nothing.
        _occupiedNodes = null;
    }

    void OnDestroy()
    {
        LeaveGrid();
    }

    void OnDrawGizmos()
    {
        // Inverse of the MoveToPosition offset, giving the world position of footprint cell (0,
        // 0).
        Vector3 zeroNodePos = -(Vector3.right*0.25f*(Size - 1) + Vector3.forward*0.25f*(Size - 1) -
                               transform.position);

        int xLength = _size;
        int zLength = _size;
        if (_rotation == Direction.East || _rotation == Direction.West)
        {
            xLength = _size;
            zLength = _size;
        }

        for (int x = 0; x < xLength; x++)
        {
            for (int z = 0; z < zLength; z++)
            {
                // The sphere marks cell (0, 0); cells are drawn 0.5 units apart in their take-type
                // colour.
                Gizmos.color = gizmoColor[(int) GetRotatedNodeTake(x, z)];
                if (x == 0 && z == 0)
                    Gizmos.DrawWireSphere(zeroNodePos + 0.25f*Vector3.up + 0.5f*(x)*Vector3.right + 0.5f*(z)*Vector3.forward, 0.25f);
                else
                    Gizmos.DrawWireCube(zeroNodePos + 0.25f*Vector3.up + 0.5f*(x)*Vector3.right + 0.5f*(z)*Vector3.forward, Vector3.one*0.5f);
            }
        }
    }
}
