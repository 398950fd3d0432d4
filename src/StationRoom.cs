/*
 * Each room adds itself to a shared static list on Start and removes itself on destroy. It draws a
 * translucent copy of its floor mesh tinted by area type, toggles its "Available" and
 * "Unavailable" child objects, and counts the station props assigned to it. The first room to
 * start fills the static color table that every room reads. The tint material is created in Start,
 * so the CurrentArea setter can only recolor after that. The prop queries walk
 * AssetController.Instance.StationProps and keep only props in this room whose areas include the
 * room's current area.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StationRoom : MonoBehaviour
{
	
	
#region Events of MonoBehaviours
	
	private void Start()
	{
		// Rooms are registered in Start, so a room whose Start has not run yet is absent from
		// AllRooms, GetRoomByName and the HilightsEnabled broadcast.
		_allRooms.Add(this);
		
		if (areaColor == null)
		{
			// One color per Area value, indexed by the enum's integer. Each channel is drawn from
			// 0.5 to 1 so tints stay light, and alpha 0.3 keeps them see-through; colors differ
			// from run to run.
			areaColor = new Color[System.Enum.GetValues(typeof(Area)).Length];
			
			for (int i = 0; i < areaColor.Length; i++)
			{
				Vector3 color = new Vector3(
					UnityEngine.Random.Range(0.5f, 1.0f),
					UnityEngine.Random.Range(0.5f, 1.0f),
					UnityEngine.Random.Range(0.5f, 1.0f)
					);
				
				areaColor[i] = new Color(color.x, color.y, color.z, .3f);
			}
		}
		
		// Without a child named "floor" no material is made, and Update never draws a highlight
		// for this room.
		floor = transform.FindChild("floor");
		if (floor)
		{
			print("floori");
			floorMesh = floor.GetComponent<MeshFilter>().mesh;
			// The floor's material is copied, so tinting and reshading this copy leaves the
			// floor's own renderer unchanged.
			areaMat = new Material(floor.renderer.material);
			areaMat.color = areaColor[(int)_areaType];
			areaMat.shader = Shader.Find("Transparent/Diffuse");

		}
		
		// If either child is missing, SetRoomAvailable returns false and changes nothing.
		_available = transform.FindByName("Available");
		_unavailable = transform.FindByName("Unavailable");

	}

	private void Update()
	{
		if (floor && HilightsEnabled)
		{
			// The mesh is redrawn 3 units above the floor with the floor's rotation and scale.
			// Graphics.DrawMesh only renders for the current frame, so it must be issued every
			// frame while highlights are on.
			Matrix4x4 matrix = Matrix4x4.TRS(floor.position + Vector3.up * 3.0f, floor.rotation, floor.lossyScale);
			Graphics.DrawMesh(floorMesh, matrix, areaMat, LayerMask.NameToLayer("Default"));
		}
	}
  
	#endregion

	#region Room Handling Logic
	/// <summary>
	/// On success exactly one of the two children is active and IsRoomAvailable matches the
	/// argument.
	/// </summary>
	public bool SetRoomAvailable(bool isAvailable)
	{
		if (_available == null || _unavailable == null)
		{
			return false;
		}

		_isRoomAvailable = isAvailable;
		_available.gameObject.SetActive(isAvailable);
		_unavailable.gameObject.SetActive(!isAvailable);

		return true;
	}
	#endregion

	#region Area Name

	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so this runs only while the table is still null.
	/// </summary>
	private static void PopulateFunctionalTypeOfArea()
	{
		_functionalTypeOfArea = new Dictionary<Area, RoomFunctionalType>();

		_functionalTypeOfArea.Add(Area.NotAssigned, RoomFunctionalType.None);		
		_functionalTypeOfArea.Add(Area.Bathroom, RoomFunctionalType.Facilities);
		_functionalTypeOfArea.Add(Area.Canteen, RoomFunctionalType.Facilities);
		_functionalTypeOfArea.Add(Area.Corridor, RoomFunctionalType.Common);
		_functionalTypeOfArea.Add(Area.Dormitory, RoomFunctionalType.Recreation);
		_functionalTypeOfArea.Add(Area.FireDepartmentMuseum, RoomFunctionalType.Training);
		_functionalTypeOfArea.Add(Area.Gym, RoomFunctionalType.Training);
		_functionalTypeOfArea.Add(Area.Lavatory, RoomFunctionalType.Facilities);
		_functionalTypeOfArea.Add(Area.LectureRoom, RoomFunctionalType.Training);
		_functionalTypeOfArea.Add(Area.MaintenanceRoom, RoomFunctionalType.Work);
		_functionalTypeOfArea.Add(Area.Office, RoomFunctionalType.Work);
		_functionalTypeOfArea.Add(Area.StaffRoom, RoomFunctionalType.Recreation);
		_functionalTypeOfArea.Add(Area.VehicleBay, RoomFunctionalType.Common);
		_functionalTypeOfArea.Add(Area.Garage, RoomFunctionalType.Common);
		
		_functionalTypeOfArea.Add(Area.AllRooms, RoomFunctionalType.Common);
	}

	public static RoomFunctionalType GetRoomFunctionalTypeForArea(Area area)
	{
		if (_functionalTypeOfArea == null)
		{
			PopulateFunctionalTypeOfArea();
		}

		// All 15 Area values are mapped, so the indexer throws KeyNotFoundException only for
		// integers cast to Area outside the enum.
		return _functionalTypeOfArea[area];
	}
	#endregion

	#region Public Variables

	public bool IsRoomAvailable
	{
		get { return _isRoomAvailable; }
	}

	/// <summary>
	/// Before Start, areaMat is null, so the setter only stores the value, and Start applies the
	/// matching color later.
	/// </summary>
	public Area CurrentArea {
		get {
			return _areaType;
		}
		set {
			_areaType = value;
			
			if (areaMat)
			{
				areaMat.color = areaColor[(int)_areaType];
			}
		}
	}
	
	public List<StationGrid.StationNode> nodes = new List<StationGrid.StationNode>();

	/// <summary>
	/// Start uses this value as an index into areaColor, so it must stay within the enum's range.
	/// </summary>
	public Area _areaType = Area.NotAssigned;

	public enum Area
	{
		NotAssigned = 0,
		Corridor,
		Office,
		MaintenanceRoom,
		Dormitory,
		StaffRoom,
		LectureRoom,
		Gym,
		FireDepartmentMuseum,
		Lavatory,
		Bathroom,
		Canteen,
		VehicleBay,
		AllRooms,
		Garage
	}
	
	public enum RoomFunctionalType
	{
		None,
		Work,
		Recreation,
		Facilities,
		Common,
		Training
	}
	
	public static Color[] areaColor = null;
	#endregion
	private Transform floor;
	private Mesh floorMesh;
	private Material areaMat;
	private static bool _hilightsEnabled = false;
	/// <summary>
	/// Highlighting is one static switch for all rooms; setting it sends "RoomIconChanged" with the
	/// new value to each registered room, and Update draws tints only while it is true.
	/// </summary>
	public static bool HilightsEnabled
	{
		get { return _hilightsEnabled; }
		set { _hilightsEnabled = value;
			foreach (StationRoom room in _allRooms)
			{
				room.SendMessage("RoomIconChanged", value);
			}
		}
	}

	#region Private Fields

	private Transform _available;
	private Transform _unavailable;
	private bool _isRoomAvailable = true;
	private static Dictionary<Area, RoomFunctionalType> _functionalTypeOfArea;

	private static List<StationRoom> _allRooms = new List<StationRoom>();
	public static List<StationRoom> AllRooms
	{
		get {return _allRooms;}
	}
	#endregion
    
	
	
	#region Utility METHODS
	
	/// <summary>
	/// Gets the room by name and returns null if room not found. 
	/// </summary>
	/// <returns>The room by name.</returns>
	/// <param name="name">Name.</param>
	public static StationRoom GetRoomByName(string name)
	{
		// Compares against the GameObject name and returns the first registered match.
		return _allRooms.Find(room => room.name == name);
	}
	
	/// <summary>
	/// Gets returns the capacity of this room, i.e number of key propos in this room.
	/// Those key propos also needs to be usable.
	/// </summary>
	/// <returns>The room capacity.</returns>
	public float GetRoomCapacity()
	{                                      
		// Only whole steps are added, so the float result is always a whole number of key props.
		float noOfUsablePropos = 0;
		
		foreach (var station_prop in AssetController.Instance.StationProps)
		{
			if (DoesPropIncreaseRoomCapacity(station_prop))
				noOfUsablePropos++;
		}
		
		return noOfUsablePropos;
	}
	
	/// <summary>
	/// Returns the number of usable props in this room
	/// </summary>
	public int NumberOfUsablePropsInRoom()
	{
		int count = 0;
		
		foreach (var station_prop in AssetController.Instance.StationProps)
		{
			if(IsPropUsableInThisRoom(station_prop))
				count++;
		}
		
		return count;
	}
	
	/// <summary>
	/// Gets the available usable props in this. Also takes into account the propos already in use
	/// </summary>
	/// <returns>The available usable propos in this.</returns>
	public List<StationProp> GetAvailableUsablePropsInThisRoom(Character character)
	{
		List<StationProp> usablePropos = new List<StationProp>();
		
		foreach (var station_prop in AssetController.Instance.StationProps)
		{
			// A prop qualifies if nobody is using it or the given character is, so a character's
			// own prop stays in its list.
			var usedBy = AssetController.Instance.IsSomeOneUsingProp(station_prop);
			if(IsPropUsableInThisRoom(station_prop))
			{
				if(usedBy == null || usedBy == character)
					usablePropos.Add(station_prop);
			}
		}
		
		return usablePropos;
	}

	#endregion

	public string GetRoomHandleName() {
		// The sprite name depends on both the area and the availability flag, so it changes when
		// either does.
		return Config.GetSpriteNameForStationRoomArea(CurrentArea, _isRoomAvailable);
	}

	private void OnDestroy()
	{
		// Keeps the static list and the HilightsEnabled broadcast free of destroyed rooms.
		_allRooms.Remove(this);
	}

	#region Private METHODS
	
	/// <summary>
	/// Room is checked first, so stationProp.Room.CurrentArea is this room's area; GetAreas(false)
	/// must include it and the prop must report usable.
	/// </summary>
	private bool IsPropUsableInThisRoom(StationProp stationProp)
	{
		return stationProp.Room == this &&
			stationProp.GetAreas(false).Exists(area => area == stationProp.Room.CurrentArea)
				&& stationProp.IsUsable();
	}
	
	/// <summary>
	/// Gets a values indicating whether this <see cref="StationRoom"/> propery increases room capacity.
	/// </summary>
	/// <value><c>true</c> if room capacity; otherwise, <c>false</c>.</value>
	/// 
	/// <remarks>
	/// <para>Station Props marked as Key props affect the room capacity.
	/// Key props with-in the area only.</para>
	/// </remarks>
	private bool DoesPropIncreaseRoomCapacity(StationProp stationProp)
	{
		// Same room and area test as IsPropUsableInThisRoom, but it requires the key-prop flag in
		// place of IsUsable.
		return stationProp.Room == this &&
			stationProp.GetAreas(false).Exists(area => area == stationProp.Room.CurrentArea) &&
				stationProp.GetProp().IsKeyProp;
	}
	
	#endregion
}
