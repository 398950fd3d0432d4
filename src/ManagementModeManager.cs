/*
 * Runs the fire station management scene. Awake gathers the StationRoom components under the
 * fireStation object and zeroes a performance value for each assignment. Start then unlocks rooms
 * by player level, places vehicle models, puts saved props onto the station grid, maps assignments
 * to rooms, spawns and assigns the characters, and autosaves. Each Ticker tick advances the day
 * and sums each assignment's character performance, which Config level tables turn into effects:
 * dispatch units, canteen morale, maintenance, fitness, skill and fatigue removal. Each vehicle
 * model is stored with its slot so that selling the vehicle frees the slot again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Singleton scene component: Instance points at the live manager, and the static
/// ExtraUnitsToDispatch and GlobalMoraleBoostFromCanteen hold the latest effect levels for other
/// code to read.
/// </summary>
public class ManagementModeManager : MonoBehaviour {

    //This struct is needed, because we have to keep log of the connection between vehicle model objects and vehicle slot objects in scene. Keeping track of these connectionis is needed when removing vehicle from station.
    public struct VehicleModelSlotConnection { public Vehicle vehicle; public GameObject model; public GameObject slot; public VehicleModelSlotConnection(Vehicle vehicle, GameObject model, GameObject slot) { this.vehicle = vehicle; this.model = model; this.slot = slot; } }

    /// <summary>
    /// Room names that SetRoomsRelatedToAssignment passes to StationRoom.GetRoomByName; a room
    /// whose name is not found is left out of every assignment.
    /// </summary>
    private static string MAINTENANCE_ROOM_NAME = "Maintenanceroom";
    private static string BATHROOM_NAME = "Bathroom";
    private static string CANTEEN_NAME = "Canteen";
    private static string CORRIDOR_NAME = "Corridor";
    private static string DORMITORY_NAME = "Dormitory";
    private static string LECTURE_ROOM_NAME = "Lectureroom";
    private static string OFFICE_NAME = "Office";
    private static string STAFF_ROOM_NAME = "Staffroom";
    private static string VEHICLEBAY_NAME = "Vehiclebay";
    private static string GYM_NAME = "Gym";
    private static string FDMUSEUM_NAME = "Firedepartmentmuseum";
    private static string LAVATORY_NAME = "Lavatory";
    private static string GARAGE_NAME = "Garage";

    /// <summary>
    /// Reset to 0 whenever it reaches 1, so every tick counts as a day change.
    /// </summary>
    private int _ticksSinceStart;
    /// <summary>
    /// Has a key for every Assignment except Any, added in Awake. TickOccured overwrites the values
    /// each tick, and the Count*Performance methods read them.
    /// </summary>
    private Dictionary<Character.Assignment, float> _assignmentPerformances; //Contains values of current room performance.
    /// <summary>
    /// Number of VehicleSlot components found under the "vehicleslots" object in InitVehicleModels.
    /// </summary>
    private int _numberOfVehicleSlots;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before Awake and after the
    /// manager is destroyed.
    /// </summary>
    private static ManagementModeManager _instance;
    /// <summary>
    /// Canteen level index from Config.CanteenPerformanceLevel, rewritten every tick; being static,
    /// it keeps its last value after the scene ends.
    /// </summary>
    public static int GlobalMoraleBoostFromCanteen;
    /// <summary>
    /// Command center level index from Config.CommandCenterPerformanceLevel, rewritten every tick
    /// like the canteen value.
    /// </summary>
    public static int ExtraUnitsToDispatch;
    /// <summary>
    /// One entry per placed vehicle model; RemoveVehicleModel looks entries up by vehicle
    /// reference.
    /// </summary>
    private List<VehicleModelSlotConnection> _vehModSlotCon = new List<VehicleModelSlotConnection>();

    /// <summary>
    /// Built in Start only when still null. It has no key for Any, so any lookup with Any throws; a
    /// list may be empty when none of its rooms exist in the scene.
    /// </summary>
    public Dictionary<Character.Assignment, List<StationRoom>> roomsRelatedToAssignment; //Dictionary for keeping track of different assignments and which room it applies to.
    public GameObject commandSystem; //reference to prefab which contains command system needed in players first armored module
    public GameObject fireStation; //Set this to firestation holding firestationprops
    public PauseMenu pauseMenu = null;

    //-------ROOMS--------
    public int maxNumberOfVehicles = 3;
    /// <summary>
    /// Width of the spawn grid in AddCharacterToScene; each further row is placed one unit further
    /// back on z.
    /// </summary>
    public int maxUnitsInRow = 6;
    /// <summary>
    /// Only direct children of fireStation are scanned, so this array holds only StationRooms on
    /// those children.
    /// </summary>
    private StationRoom[] _rooms;
    private StationRoom _selectedRoom;
    private StationRoom.Area _roomType;
    private int _numberOfMenusOpen;
    //--------------------

    //---FIREMAN OBJECTS---
    private List<FiremanOnStation> _firemanObjects;
    public bool teleportDirectlyToProp = true;
    //---------------------

    //---EVENTS---
    public static event System.Action<ManagementModeManager> CharacterAssignedForAJob; //NOTE! this event is for sound use only
    /// <summary>
    /// Raised at the end of Start, once rooms, vehicles, props and characters are set up, and
    /// before a pending mission is launched.
    /// </summary>
    public static event System.Action<ManagementModeManager> InitializationDone;
    //------------

    //---PROPERTIES---
    public static ManagementModeManager Instance { get { return _instance; } }
    public int VehicleSlots { get { return _numberOfVehicleSlots; } }
    public StationRoom SelectedRoom { get { return _selectedRoom; } set { _selectedRoom = value; } }
    public StationRoom.Area RoomType { get { return _roomType; } set { _roomType = value; } }
    public int NumberOfMenusOpen { get { return _numberOfMenusOpen; } }
    public StationRoom[] FireStationRooms { get { return _rooms; } }
    //---------------

    void Awake()
    {
        // Assigned first, so other components can reach the manager through Instance once this
        // Awake has run.
        _instance = this;
        _firemanObjects = new List<FiremanOnStation>(); 
        // Returns false only when fireStation is unassigned; then _rooms stays null and only an
        // error is logged.
        if (!SetFireStationRoomsArray()) { Debug.LogError("FireStation is not set to AssetManager! Drag firestation GameObject on AssetManager's Fire Station variable."); }
        SetupRoomPerformancesDictionary();
    }

    /// <summary>
    /// Adds one zero entry per enum value except Any, so CountRoomPerformances can later overwrite
    /// every value through the indexer.
    /// </summary>
    private void SetupRoomPerformancesDictionary()
    {
        _assignmentPerformances = new Dictionary<Character.Assignment, float>();
        foreach (Character.Assignment assignment in System.Enum.GetValues(typeof(Character.Assignment)))
        {
            if (assignment != Character.Assignment.Any)
            {
                _assignmentPerformances.Add(assignment, 0);
            }
        }
    }

    /// <summary>
    /// Undoes the tick subscription made in Start and the statusChanged subscriptions made in
    /// AddCharacterToScene.
    /// </summary>
    void OnDisable()
    {
        Ticker.Instance.tick -= TickOccured;
        foreach (Character character in AssetController.Instance.PlayersCharacters)
        {
            character.statusChanged -= ShowCharacterStatus;
        }
    }

    void OnDestroy() { _instance = null; }

    /// <summary>
    /// The totals cover every room of each related assignment, not just the given room. For the
    /// vehicle bay, which maps only to Maintenance, both counts sum the maintenance room, vehicle
    /// bay and garage. totalSlots is raw capacity, takenSlots is occupants.
    /// </summary>
    public void GetSlotsForAssignmentOfRoom(StationRoom room, out int takenSlots, out int totalSlots)
    {
        takenSlots = 0;
        totalSlots = 0;
        List<Character.Assignment> currentAssignments = GetAssignmentsRelatedToRoom(room);
        foreach (Character.Assignment assignment in currentAssignments)
        {
            takenSlots += GetTakenSlotsForAssingment(assignment);
            totalSlots += GetAvailableSlotsForAssingment(assignment, true);
        }
    }

    /// <summary>
    /// Returns each assignment whose room list contains the room, or an empty list when the room is
    /// mapped to none.
    /// </summary>
    private List<Character.Assignment> GetAssignmentsRelatedToRoom(StationRoom room)
    {
        List<Character.Assignment> currentAssignments = new List<Character.Assignment>();
        foreach (KeyValuePair<Character.Assignment, List<StationRoom>> assignment in roomsRelatedToAssignment)
        {
            if (assignment.Value.Contains(room) && !currentAssignments.Contains(assignment.Key))
            {
                currentAssignments.Add(assignment.Key);
            }
        }
        return currentAssignments;
    }

    /// <summary>
    /// Canteen, CommandCenter, Gym and LectureRoom each get at most one room. Maintenance can get
    /// up to three rooms and Standby up to six. A room missing from the scene is skipped, so a list
    /// can end up empty, and then that assignment has zero slots.
    /// </summary>
    private void SetRoomsRelatedToAssignment()
    {
        roomsRelatedToAssignment = new Dictionary<Character.Assignment, List<StationRoom>>();
        StationRoom canteen = StationRoom.GetRoomByName(CANTEEN_NAME);
        StationRoom corridor = StationRoom.GetRoomByName(CORRIDOR_NAME);
        StationRoom office = StationRoom.GetRoomByName(OFFICE_NAME);
        StationRoom gym = StationRoom.GetRoomByName(GYM_NAME);
        StationRoom lectureRoom = StationRoom.GetRoomByName(LECTURE_ROOM_NAME);
        StationRoom maintenance = StationRoom.GetRoomByName(MAINTENANCE_ROOM_NAME);
        StationRoom vehiclebay = StationRoom.GetRoomByName(VEHICLEBAY_NAME);
        StationRoom garage = StationRoom.GetRoomByName(GARAGE_NAME);
        StationRoom staffRoom = StationRoom.GetRoomByName(STAFF_ROOM_NAME);
        StationRoom lavatory = StationRoom.GetRoomByName(LAVATORY_NAME);
        StationRoom dormitory = StationRoom.GetRoomByName(DORMITORY_NAME);
        StationRoom bathroom = StationRoom.GetRoomByName(BATHROOM_NAME);
        StationRoom fdMuseum = StationRoom.GetRoomByName(FDMUSEUM_NAME);

        List<StationRoom> forCanteen = new List<StationRoom>(); if (canteen != null) { forCanteen.Add(canteen); }
        roomsRelatedToAssignment.Add(Character.Assignment.Canteen, forCanteen);

        List<StationRoom> forCommandCenter = new List<StationRoom>(); if (office != null) { forCommandCenter.Add(office); }
        roomsRelatedToAssignment.Add(Character.Assignment.CommandCenter, forCommandCenter);

        List<StationRoom> forGym = new List<StationRoom>(); if (gym != null) { forGym.Add(gym); }
        roomsRelatedToAssignment.Add(Character.Assignment.Gym, forGym);

        List<StationRoom> forLectureRoom = new List<StationRoom>(); if (lectureRoom != null) { forLectureRoom.Add(lectureRoom); }
        roomsRelatedToAssignment.Add(Character.Assignment.LectureRoom, forLectureRoom);

        List<StationRoom> forMaintenance = new List<StationRoom>(); if (maintenance != null) { forMaintenance.Add(maintenance); }
        if (vehiclebay != null) { forMaintenance.Add(vehiclebay); }
        if (garage != null) { forMaintenance.Add(garage); }
        roomsRelatedToAssignment.Add(Character.Assignment.Maintenance, forMaintenance);

        List<StationRoom> forStandby = new List<StationRoom>();
        if (staffRoom != null) { forStandby.Add(staffRoom); }
        if (lavatory != null) { forStandby.Add(lavatory); }
        if (dormitory != null) { forStandby.Add(dormitory); }
        if (corridor != null) { forStandby.Add(corridor); }
        if (bathroom != null) { forStandby.Add(bathroom); }
        if (fdMuseum != null) { forStandby.Add(fdMuseum); }
        roomsRelatedToAssignment.Add(Character.Assignment.Standby, forStandby);
    }

    /// <summary>
    /// Enumerating a Transform yields only its direct children, so rooms nested deeper are not
    /// collected; the order follows the hierarchy.
    /// </summary>
    private bool SetFireStationRoomsArray()
    {
        if (fireStation == null) { return false; }
        List<StationRoom> rooms = new List<StationRoom>();

        foreach (Transform child in fireStation.transform)
        {
            StationRoom room = child.GetComponent<StationRoom>();
            if (room != null)
            {
                rooms.Add(room);
            }
        }
        _rooms = rooms.ToArray();
        return true;
    }

    void Start()
    {
        // Every player vehicle starts the station scene with no characters recorded in it.
        foreach (Vehicle vehicle in AssetController.Instance.PlayersVehicles)
        {
            vehicle.CharactersIn.Clear();
        }

        _numberOfMenusOpen = 0;
        _ticksSinceStart = 0;
        // TickOccured drives day changes and assignment effects. It is removed again in OnDisable.
        Ticker.Instance.tick += TickOccured;
        Ticker.Instance.tick += AssetController.Instance.RandomizeStartIndex;
        // A rank whose mission count is reached is given on entering the station, before the
        // rooms, vehicles and crew are set up, so its rewards show in the scene.
        ExperienceLevel.Instance.CheckIncrease();
        // The order matters: InitCharacters calls AssignCharacterToJob, which indexes
        // roomsRelatedToAssignment and needs placed props, so the map and props must exist first.
        ActivateRooms();
        InitVehicleModels();
        InitStationProps();
        if (roomsRelatedToAssignment == null) { SetRoomsRelatedToAssignment(); }
        InitCharacters();
        // Stores the current scene name as the previous scene before the autosave runs.
        AssetController.Instance.PreviousScene = Application.loadedLevelName;
        Autosave.DoAutoSave();

        if (InitializationDone != null) { InitializationDone(this); } //used for sound handling

        // A pending mission is started only after initialization has finished and listeners have
        // been told.
        if (AssetController.Instance.CurrentPlayerData.IsMissionOn) { MissionLauncher.Instance.NextMission(); }
    }

    /// <summary>
    /// Each character is spawned and then sent back to its stored assignment. A false result from
    /// AssignCharacterToJob is not acted on here.
    /// </summary>
    private void InitCharacters()
    {
        foreach (Character character in AssetController.Instance.PlayersCharacters)
        {
            AddCharacterToScene(character);
            AssignCharacterToJob(character, character.CurrentAssignment);
        }
        AssetController.Instance.SetRecentThoughts();
    }

    /// <summary>
    /// For each saved StationProp this creates the grid object for the prop id and sets its
    /// rotation. It then occupies the size×size grid area nearest the saved position and links the
    /// object back to the StationProp. A prop that cannot be resolved only logs an error.
    /// </summary>
    private void InitStationProps()
    {
        foreach (StationProp stationProp in AssetController.Instance.StationProps)
        {
            Prop prop = stationProp.GetProp();

            if (prop != null)
            {
                GameObject station_gridobject_go = PrefabHolder.Instance.GetStationGridObjectById(prop.Id).gameObject;
                GameObject station_gridobject = Instantiate(station_gridobject_go) as GameObject;

                StationGridObject stationGridObject = station_gridobject.GetComponent<StationGridObject>();
                stationGridObject.Rotation = stationProp.GetDirection();
                Vector3 position = stationProp.GetPosition();
                int size = stationGridObject.Size;
                // For an even size the lookup point is shifted by 0.25 on x and z. For example, a
                // size 2 object saved at (3,0,5) looks up the area at (3.25,0,5.25).
                if (stationGridObject.Size % 2 == 0)
                {
                    position.x += 0.25f;
                    position.z += 0.25f;
                }
                StationGrid.StationNode[,] nearestArea = StationGrid.Instance.GetNearestArea(position, size, size);
                stationGridObject.Occupy(nearestArea);
                stationProp.AddStationGridObject(stationGridObject);
            }
            else
            {
                Debug.LogError("Error placing the prop");
            }
        }
    }

    /// <summary>
    /// A room becomes available exactly when the player's level is at least Config's level for its
    /// area type. For example, level 2 against a required 3 leaves it unavailable. It is public so
    /// it can be run again after the level changes.
    /// </summary>
    public void ActivateRooms()
    {
        foreach (StationRoom room in _rooms)
        {
            int playersExperienceLevel = AssetController.Instance.CurrentPlayerData.ExperienceLevel;
            int availableLevel = Config.GetRoomAvailableLevel(room._areaType);
            room.SetRoomAvailable(playersExperienceLevel >= availableLevel);
        }

    }

    /// <summary>
    /// Puts one model per player vehicle into the first empty VehicleSlot and marks that slot as
    /// taken. If no slot is empty, the model keeps its spawn position and no connection is recorded
    /// for it.
    /// </summary>
    private void InitVehicleModels()
    {
        GameObject go = GameObject.Find("vehicleslots");
        if (go == null)
        {
            Debug.LogError("Couldn't find GameObject called vehicleslots from scene. This GameObject should be under your station.");
        }
        VehicleSlot[] slots = go.GetComponentsInChildren<VehicleSlot>();
        _numberOfVehicleSlots = slots.Length;

        GameObject washingSlot = GameObject.Find("Vehiclebay/washingslot");
        if (washingSlot == null)
        {
            Debug.LogError("Scene is missing washingslot gameObject which should be placed in the Garage. ");
        }

        int slotCounter = 0;
        int vehicleAmount = AssetController.Instance.PlayersVehicles.Count;
        // Picks the index of the one vehicle shown at the washing slot. With 3 vehicles the index
        // is 0, 1 or 2.
        int givenInvalidParticleSlotCounter = Random.Range(0, vehicleAmount); //Max slot is exclusive

        foreach (Vehicle vehicle in AssetController.Instance.PlayersVehicles)
        {
            GameObject prefab = PrefabHolder.Instance.GetVehicleModelPrefab(vehicle.ModelName);
            GameObject model = Instantiate(prefab) as GameObject;
            Texture texture = FireTruck.GetTextureByVehicle(vehicle, -1);
            FireTruck.SetTextureRecursively(model, texture, null, true);
            foreach (VehicleSlot vehSlot in slots)
            {
                if (vehSlot.IsEmpty)
                {
                    if (slotCounter == givenInvalidParticleSlotCounter)
                    {
                        // Only the position is copied here, so this model keeps the prefab's
                        // rotation. It still takes and records the slot it found.
                        model.transform.position = washingSlot.transform.position;
                    }
                    else
                    {
                        model.transform.position = vehSlot.transform.position;
                        Vector3 rotationValue = vehSlot.transform.localEulerAngles;
                        // Keeps the slot's y and z local angles and forces x to -90.
                        rotationValue.x = -90;
                        model.transform.localEulerAngles = rotationValue;
                    }

                    vehSlot.IsEmpty = false;
                    AddVehicleModel(vehicle, model, vehSlot.gameObject);
                    break;
                }
            }
            // Counts vehicles, not slots, so it matches the random index drawn above.
            slotCounter++;
        }
    }

    /// <summary>
    /// Because the counter resets once it reaches 1, HandleDayChanged runs on every tick.
    /// Performances are recomputed before the effects, since ApplyAssignmentEffects reads the
    /// values stored by CountRoomPerformances.
    /// </summary>
    private void TickOccured(Ticker obj)
    {
        _ticksSinceStart++;
        if (_ticksSinceStart >= 1)
        {
            AssetController.Instance.Time.HandleDayChanged();
            _ticksSinceStart = 0;
        }
        CountRoomPerformances();
        ApplyAssignmentEffects();
    }

    /// <summary>
    /// The scene object is created only when AssetController accepts the hire. No job is assigned
    /// here.
    /// </summary>
    public bool HireCharacter(Character character)
    {
        if (AssetController.Instance.HireCharacter(character, true))
        {
            AddCharacterToScene(character);
            return true;
        }
        return false;
    }

    public void AddCharacterToScene(Character character)
    {
        //Instantiate character object based on the character's profession
        FiremanOnStation prefab = PrefabHolder.Instance.GetManagmentmodeCharacter(character.CurrentProfession);
        FiremanOnStation instance = (Instantiate(prefab.gameObject) as GameObject).GetComponent<FiremanOnStation>(); ;
        //Set character object to appropriate position
        Vector3 spawnPoint = GameObject.Find("CharacterCreationPoint").transform.position;
        // Characters spawn in rows of maxUnitsInRow. For example, with 6 per row and 8 already
        // spawned: rowOffset 1, positionInRow 2, so the offset is (2,0,-1).
        int rowOffset = (_firemanObjects.Count / maxUnitsInRow);
        int positionInRow = _firemanObjects.Count - (maxUnitsInRow * rowOffset);
        int positionBehind = -rowOffset;
        spawnPoint += new Vector3(positionInRow, 0f, positionBehind);
        instance.transform.position = spawnPoint;
        //Add character to list and reset tools active state
        instance.MyCharacter = character;
        _firemanObjects.Add(instance);
        instance.HideTools();
        //get character information floating text
        Transform nameTag = instance.transform.FindByName("FloatingNamePosition", true);
        if (nameTag != null)
        {
            GameObject floatingName = GUIHelper.Instance.AddFloatingNameForCharacter(character, nameTag.gameObject, Color.white, Vector3.one, UILabel.Effect.Outline);
            // Clicking the floating name runs OnClickSelectCharacter, which selects this fireman.
            UIEventListener.Get(floatingName).onClick += OnClickSelectCharacter;
        }

        //If the Character has a position (saved persistent position in station), then set FiremanOnStation object to match the Character's position
        if (character.Position != Vector3.zero)
        {
            instance.transform.position = character.Position;
        }

        // Each status change shows a temporary icon through ShowCharacterStatus. OnDisable removes
        // this subscription.
        character.statusChanged += ShowCharacterStatus;
    }

    /// <summary>
    /// Follows the floating text to its target and looks for FiremanOnStation on the target's
    /// parent. It does nothing if any link in that chain is missing.
    /// </summary>
    void OnClickSelectCharacter(GameObject go)
    {
        FloatingText text = go.GetComponent<FloatingText>();
        if (text == null) { return; }
        GameObject target = text.Target;
        if (target == null) { return; }
        FiremanOnStation fireman = target.transform.parent.GetComponent<FiremanOnStation>();
        if (fireman != null) { MMCommandSystem.Instance.SelectFireman(fireman); }
    }

    /// <summary>
    /// AssetController performs the purchase and returns null on failure. The new model goes into
    /// the first empty slot. True is returned even when no slot was empty and the model stays
    /// unplaced.
    /// </summary>
    public bool BuyVehicle(Vehicle vehicle)
    {
        Vehicle newVehicle = AssetController.Instance.BuyVehicle(vehicle);
        if (newVehicle == null) { return false; }

        GameObject prefab = PrefabHolder.Instance.GetVehicleModelPrefab(newVehicle.ModelName);
        GameObject model = Instantiate(prefab) as GameObject;
        Texture texture = FireTruck.GetTextureByVehicle(newVehicle, -1);
        FireTruck.SetTextureRecursively(model, texture, null, true);

        VehicleSlot[] slots = GameObject.Find("vehicleslots").GetComponentsInChildren<VehicleSlot>();

        foreach (VehicleSlot slot in slots)
        {
            if (slot.IsEmpty)
            {
                model.transform.position = slot.transform.position;

                Vector3 rotationValue = slot.transform.localEulerAngles;
                rotationValue.x = -90;
                model.transform.localEulerAngles = rotationValue;
                slot.IsEmpty = false;
                AddVehicleModel(newVehicle, model, slot.gameObject);
                break;
            }
        }
        return true;
    }

    /// <summary>
    /// Spawns a preview of the vehicle model in the _3DView object. Its texture uses SelectStriping
    /// - 1 as the index, while the station models use -1.
    /// </summary>
    public void ShowVehicle(Vehicle vehicle)
    {
        GameObject prefab = PrefabHolder.Instance.GetVehicleModelPrefab(vehicle.ModelName);
        GameObject _3Dview = GameObject.Find("_3DView");
        GameObject instantiated = _3Dview.GetComponent<View3D>().SpawnTarget(prefab, true);

        Texture texture = FireTruck.GetTextureByVehicle(vehicle, vehicle.SelectStriping - 1);
        FireTruck.SetTextureRecursively(instantiated, texture, null, true);
    }

    /// <summary>
    /// Matches GameObject names ignoring case and returns null when none match.
    /// GetFreePropInAssignment passes CurrentArea.ToString(), so area names must equal room object
    /// names apart from case.
    /// </summary>
    public StationRoom GetRoomByName(string name)
    {
        return System.Array.Find(_rooms, (room) => room.name.ToLower() == name.ToLower());
    }

    /// <summary>
    /// Sums over all rooms of the assignment, counting full capacity when getAllSlots is true and
    /// free capacity otherwise. For example, capacities 4 and 2 holding 3 and 2 characters give 6
    /// or 1. The float total is truncated to int, and Any gives 0.
    /// </summary>
    public int GetAvailableSlotsForAssingment(Character.Assignment assignment, bool getAllSlots = false)
    {
        if (assignment == Character.Assignment.Any)
        {
            return 0;
        }

        float totalAmountOfSlots = 0;

        foreach (StationRoom room in roomsRelatedToAssignment[assignment])
        {
            if (room != null)
            {
                if (getAllSlots)
                {
                    totalAmountOfSlots += room.GetRoomCapacity();
                }
                else
                {
                    totalAmountOfSlots += room.GetRoomCapacity() - AssetController.Instance.GetCharactersInRoom(room.CurrentArea.ToString()).Length;
                }
            }
        }
        return (int)totalAmountOfSlots;
    }

    /// <summary>
    /// Occupants are counted per room by its area name. Unlike the method above, this one has no
    /// guard for Any.
    /// </summary>
    public int GetTakenSlotsForAssingment(Character.Assignment assignment)
    {
        float totalAmountOfSlots = 0;
        
        foreach (StationRoom room in roomsRelatedToAssignment[assignment])
        {
            if (room != null)
            {
                totalAmountOfSlots += AssetController.Instance.GetCharactersInRoom(room.CurrentArea.ToString()).Length;
            }
        }
        return (int)totalAmountOfSlots;
    }

    /// <summary>
    /// Picks a random prop this character can use in any room of its current assignment and sends
    /// the fireman there. It returns false when there is none, or when the prop has no
    /// AnimationStartingPoint child.
    /// </summary>
    public bool TryToUseAnotherProp(Character character)
    {
        StationProp prop = GetAvailableUsableProp(character.CurrentAssignment, character);
        if (prop != null)
        {
            FiremanOnStation fireman = GetFiremanObjectByCharacter(character);
            StationGridObject targetGridObject = prop.GetGridObject();
            Transform target = targetGridObject.transform.FindByName("AnimationStartingPoint", true);
            if (target != null)
            {
                ChangeFiremansJob(fireman, character, prop, target);
            }
            else
            {
                Debug.LogError("Prop " + prop.GetProp().Name + " doesn't have child called AnimationStartingPoint! This is needed for character animation. File a bugreport about this.");
                return false;
            }

            GUIHelper.Instance.UpdateCharactersTooltip(character);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only rooms with at least one free slot are candidates. One of them is picked uniformly at
    /// random, and AssetController returns a free prop in it other than propToExclude. The result
    /// is null when no room has space, or when the picked room has no such prop, even if another
    /// room has one.
    /// </summary>
    private StationProp GetFreePropInAssignment(Character.Assignment assignment, string propToExclude = null)
    {
        List<string> roomStringsFromRelevantAssignment = new List<string>();
        foreach (StationRoom sRoom in roomsRelatedToAssignment[assignment])
        {
            // Add room for assignment if it has room for character going to assignment
            if (GetAvailableSlotsInRoom(sRoom) > 0)
            {
                roomStringsFromRelevantAssignment.Add(sRoom.CurrentArea.ToString());
            }
        }
        string[] availableCountOfRooms = roomStringsFromRelevantAssignment.ToArray();

        // Return if there are no free rooms for assignment
        if (roomStringsFromRelevantAssignment.Count == 0) { return null; }

        int foundRoomIndex = Random.Range(0, availableCountOfRooms.Length);
        string foundRoomString = availableCountOfRooms[foundRoomIndex];
        StationProp prop = AssetController.Instance.GetFreePropInRoom(GetRoomByName(foundRoomString), propToExclude);

        return prop;
    }

    /// <summary>
    /// Standby with no free slots always succeeds, using a usable prop or no target. Asking again
    /// for the current assignment when it is full tries another prop. Any other full assignment
    /// shows a notification and fails. Otherwise the character takes a free prop other than its
    /// last one.
    /// </summary>
    public bool AssignCharacterToJob(Character character, Character.Assignment assignment)
    {
        int availableSlots = GetAvailableSlotsForAssingment(assignment);
        int allSlots = GetAvailableSlotsForAssingment(assignment, true);

        FiremanOnStation fireman = GetFiremanObjectByCharacter(character);

        if (assignment == Character.Assignment.Standby && GetAvailableSlotsForAssingment(Character.Assignment.Standby) < 1)
        {
            StationProp prop = GetAvailableUsableProp(assignment, character);
            Transform sceneProp = null;
            if (prop != null)
            {
                StationGridObject gridObject = null;
                gridObject = prop.GetGridObject();
                if (gridObject != null) { sceneProp = gridObject.transform.FindByName("AnimationStartingPoint", true); }
            }
            ChangeFiremansJob(fireman, character, prop, sceneProp);
            character.CurrentAssignment = assignment;
            if (CharacterAssignedForAJob != null) { CharacterAssignedForAJob(this); } //used for sound
            return true;
        }
        else if (character.CurrentAssignment == assignment && availableSlots == 0)
        {
            return TryToUseAnotherProp(character);
        }
        
        if (assignment != Character.Assignment.Standby && availableSlots < 1)
        {
            string notificationStringKey = string.Empty;
            bool showNotification = true;
            // The message is chosen in order. Switching into an assignment that has capacity gives
            // "full". If the player's level is below the assignment's required level, it is
            // "locked". Anything else is "no props". For example, an assignment with zero total
            // slots and a requirement of 3 at player level 1 shows "locked".
            if (character.CurrentAssignment != assignment && allSlots > 0) { notificationStringKey = "ACTIONMESSAGE_MM_CAPACITY_FULL_01"; }
            else if (Config.AssignmentAvailableDictionary[assignment] > AssetController.Instance.CurrentPlayerData.ExperienceLevel)
            {
                notificationStringKey = "ACTIONMESSAGE_MM_CAPACITY_LOCKED_01";
            }
            else
            {
                notificationStringKey = "ACTIONMESSAGE_MM_CAPACITY_NOPROPS_01";
            }
            if (showNotification)
            { ActionLog.Instance.ShowAction(Language.Get(notificationStringKey, "ActionLog"), ActionLog.Type.Default); }
            return false;
        }

        // Passing lastProp keeps the character from being sent back to the prop it used last.
        StationProp nextProp = GetFreePropInAssignment(assignment, character.lastProp);
        if (nextProp != null)
        {
            StationGridObject targetGridObject = nextProp.GetGridObject();
            Transform target = targetGridObject.transform.FindByName("AnimationStartingPoint", true);
            if (target != null)
            {
                ChangeFiremansJob(fireman, character, nextProp, target);
            }
            else
            {
                Debug.LogError("Prop " + nextProp.GetProp().Name + " doesn't have child called AnimationStartingPoint! This is needed for character animation. File a bugreport about this.");
                return false;
            }
            character.CurrentAssignment = assignment;

            GUIHelper.Instance.UpdateCharactersTooltip(character);

            if (CharacterAssignedForAJob != null) { CharacterAssignedForAJob(this); } //used for sound
            
            // ShowIconAndDestroy shows StandBy as the standby icon and NewAssignment as the arrow
            // icon.
            if (assignment == Character.Assignment.Standby)
            {
                character.Status = Character.CharacterStatus.StandBy;
            }
            else
            {
                character.Status = Character.CharacterStatus.NewAssignment;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// prop and child can be null on the standby overflow path. The character leaves its current
    /// prop before starting the new one, and only a non-null prop is started.
    /// </summary>
    private void ChangeFiremansJob(FiremanOnStation fireman, Character character, StationProp prop, Transform child)
    {
        fireman.moveToTarget = child;
        fireman.nextPropToUse = prop;
        fireman.LockProp(prop);
        fireman.newProp = true;

        character.StopUsingCurrentProp();
        if (prop != null) { character.StartUsingProp(prop); }
    }

    /// <summary>
    /// Gathers the props this character can use from every room of the assignment and returns one
    /// uniformly at random, or null if there are none.
    /// </summary>
    private StationProp GetAvailableUsableProp(Character.Assignment assignment, Character character)
    {
        List<StationProp> props = new List<StationProp>();
        foreach (StationRoom room in roomsRelatedToAssignment[assignment])
        {
            props.AddRange(room.GetAvailableUsablePropsInThisRoom(character));
        }

        if (props.Count == 0) { return null; }
        int randomIndex = Random.Range(0, props.Count);
        return props[randomIndex];
    }

    /// <summary>
    /// Stores each assignment's summed performance for this tick. Any is skipped because it has no
    /// key in the dictionary.
    /// </summary>
    private void CountRoomPerformances()
    {
        foreach (Character.Assignment assignment in System.Enum.GetValues(typeof(Character.Assignment)))
        {
            if (assignment == Character.Assignment.Any)
            {
                continue;
            }
            float performancePoints = CalculateRoomPerformance(assignment);
            _assignmentPerformances[assignment] = performancePoints;
        }
    }

    /// <summary>
    /// Sum of CountPerformance for every character in the assignment; 0 when nobody is assigned.
    /// </summary>
    public float CalculateRoomPerformance(Character.Assignment assignment)
    {
        float totalPerformancePoints = 0;
        Character[] characters = AssetController.Instance.GetCharactersInAssignment(assignment);

        foreach (Character character in characters)
        {
            totalPerformancePoints += character.CountPerformance(assignment);
        }
        return totalPerformancePoints;
    }

    /// <summary>
    /// Runs one effect per assignment value. Any is skipped, and any value without a branch has no
    /// effect.
    /// </summary>
    private void ApplyAssignmentEffects()
    {
        foreach (Character.Assignment assignment in System.Enum.GetValues(typeof(Character.Assignment)))
        {
            if (assignment == Character.Assignment.Any) //Nothing assigned to this value
            {
                continue;
            }
            else if (assignment == Character.Assignment.Canteen)
            {
                CountCanteenPerformance();
            }
            else if (assignment == Character.Assignment.CommandCenter)
            {
                CountCommandCenterPerformance();
            }
            else if (assignment == Character.Assignment.Gym)
            {
                GymEffect();
            }
            else if (assignment == Character.Assignment.Maintenance)
            {
                CountMaintenancePerformance();
            }
            else if (assignment == Character.Assignment.Standby)
            {
                StandbyEffect();
            }
            else if (assignment == Character.Assignment.LectureRoom)
            {
                LectureRoomEffect();
            }
        }
    }

    /// <summary>
    /// Returns the last index whose threshold the value reaches, which is the highest level when
    /// the table ascends. For example, table {0,10,25}: 12 gives 1, 30 gives 2, and a value below
    /// every entry gives 0.
    /// </summary>
    private int GetPerformanceLevel(float[] table, float value)
    {
        int level = 0;
        for (int i = 0; i < table.Length; i++)
        {
            if (value >= table[i])
            {
                level = i;
            }
        }
        return level;
    }

    /// <summary>
    /// At the last index this shows the maxed text; otherwise it shows the threshold of the next
    /// level.
    /// </summary>
    private string GetNextEffectValue(float[] table, int level)
    {
        if (level + 1 >= table.Length) { return Language.Get("MM_CHARACTERROSTER_EFFECT_MAXED"); }
        else { return Language.Get("MM_CHARACTERROSTER_EFFECT_NEXT") + " " + table[level + 1].ToString(); }
    }

    /// <summary>
    /// Each character gets its own line, "\nName: performance"; the result is empty when nobody is
    /// assigned.
    /// </summary>
    private string GetCharactersInAssignmentDetails(Character.Assignment assignment)
    {
        string description = string.Empty;
        foreach (Character character in AssetController.Instance.GetCharactersInAssignment(assignment))
        {
            description += "\n" + character.FirstName + ": " + character.CountPerformance(assignment);
        }
        return description;
    }

    /// <summary>
    /// The effect text key is key plus the level number. For example, a key ending in "_" at level
    /// 2 reads the entry with suffix "_2". It is followed by the per-character lines, the sum and
    /// the next threshold.
    /// </summary>
    public string GetAssignmentEffectString(string key, float[] effectTable, Character.Assignment assignment)
    {
        float performance = CalculateRoomPerformance(assignment);
        int level = GetPerformanceLevel(effectTable, performance);
        string nextLevelEffect = GetNextEffectValue(effectTable, level);
        string description = Language.Get(key + level);
        description += "\n" + GetCharactersInAssignmentDetails(assignment);
        description += "\n" + Language.Get("MM_CHARACTERROSTER_EFFECT_SUM") + " " + performance;
        description += "\n" + nextLevelEffect;

        return description;
    }

    public string GetMaintenanceEffectString()
    {
        Character.Assignment maintenance = Character.Assignment.Maintenance;
        float maintenancePerformance = CalculateRoomPerformance(maintenance);
        int level = GetPerformanceLevel(Config.MaintenancePerformanceLevel, maintenancePerformance);
        string nextLevelEffect = GetNextEffectValue(Config.MaintenancePerformanceLevel, level);

        // The shown amount drops by 0.2 for each owned vehicle. For example, a table value of 1.5
        // with 3 vehicles is shown as "0.90".
        float amount = Config.MaintenanceIncreaseAmount[level] - 0.2f * AssetController.Instance.PlayersVehicles.Count;

        string description = Language.Get("MM_CHARACTERROSTER_MAINTENANCE_EFFECT_GENERAL") + " " + amount.ToString("0.00");
        description += "\n" + GetCharactersInAssignmentDetails(maintenance);

        description += "\n" + Language.Get("MM_CHARACTERROSTER_EFFECT_SUM") + " " + maintenancePerformance;
        description += "\n" + nextLevelEffect;
        return description;
    }

    /// <summary>
    /// Thin wrappers that pick the matching Config threshold table for GetPerformanceLevel.
    /// </summary>
    private int GetCommandCenterPerformanceLevel(float performance)
    {
        return GetPerformanceLevel(Config.CommandCenterPerformanceLevel, performance);
    }

    private int GetMaintenancePerformanceLevel(float maintenancePerformance)
    {
        return GetPerformanceLevel(Config.MaintenancePerformanceLevel, maintenancePerformance);
    }

    private int GetCanteenPerformanceLevel(float canteenPerformance)
    {
        return GetPerformanceLevel(Config.CanteenPerformanceLevel, canteenPerformance);
    }

    /// <summary>
    /// Uses the performance cached this tick and publishes the level as the static dispatch bonus.
    /// </summary>
    private void CountCommandCenterPerformance()
    {
        Character.Assignment commandCenter = Character.Assignment.CommandCenter;
        int level = GetCommandCenterPerformanceLevel(_assignmentPerformances[commandCenter]);
        ExtraUnitsToDispatch = level;
    }

    /// <summary>
    /// Publishes the canteen level, computed from this tick's cached performance, as the static
    /// morale boost.
    /// </summary>
    private void CountCanteenPerformance()
    {
        Character.Assignment canteen = Character.Assignment.Canteen;
        int level = GetCanteenPerformanceLevel(_assignmentPerformances[canteen]);
        GlobalMoraleBoostFromCanteen = level;
    }

    /// <summary>
    /// Adds the table amount for the current level to the station's maintenance on every tick.
    /// MaintenanceIncreaseAmount needs an entry for every index of MaintenancePerformanceLevel.
    /// </summary>
    private void CountMaintenancePerformance()
    {
        Character.Assignment maintenance = Character.Assignment.Maintenance;
        int level = GetMaintenancePerformanceLevel(_assignmentPerformances[maintenance]);
        AssetController.Instance.Station.IncreaseMaintenanceLevel(Config.MaintenanceIncreaseAmount[level]);
    }

    /// <summary>
    /// Athletic adds 1 to the fitness gain. Unmotivated is checked second and overwrites that, so
    /// the gain becomes 0. For example, with an amount of 2: a plain character gains 2, athletic
    /// gains 3, and unmotivated gains 0 even when also athletic.
    /// </summary>
    private void GymEffect()
    {
        foreach (Character character in AssetController.Instance.PlayersCharacters)
        {
            if (character.CurrentAssignment == Character.Assignment.Gym)
            {
                int variableToAddMethodsValue = 0;
                int variationValue = Config.amountToIncreaseFitness;
                if (character.HasTraitNamed("athletic"))
                {
                    variableToAddMethodsValue = 1;
                }
                if (character.HasTraitNamed("unmotivated"))
                {
                    variableToAddMethodsValue = -variationValue;
                }
                variationValue += variableToAddMethodsValue;
                character.IncreaseFitnessValue(variationValue);
            }
        }
    }

    /// <summary>
    /// Each tick, every standby character gets a chance to lose the "fatigued" trait through
    /// TryToRemoveTrait with 0.2. On success the log shows the character's name and the trait name,
    /// wrapped in NGUI colour tags.
    /// </summary>
    private void StandbyEffect()
    {
        foreach (Character character in AssetController.Instance.PlayersCharacters)
        {
            if (character.CurrentAssignment == Character.Assignment.Standby)
            {
                bool fatigueWasRemoved = character.TryToRemoveTrait("fatigued", 0.2f);
                if (fatigueWasRemoved)
                {
                    string tiredness = Language.Get("TRAIT_STATUS_004_NAME", "Traits");
                    ActionLog.Instance.ShowAction("[00CC00]" + character.FirstName + " " + character.LastName + "[-] - [CC0000]" + tiredness + "[-]", ActionLog.Type.Default);
                }
            }
        }
    }

    /// <summary>
    /// Motivated doubles the skill gain. Unmotivated is checked last and brings it to 0, even for a
    /// character that is also motivated. For example, with an amount of 3 the gains are 3, 6 and 0.
    /// </summary>
    private void LectureRoomEffect()
    {
        foreach (Character character in AssetController.Instance.PlayersCharacters)
        {
            if (character.CurrentAssignment == Character.Assignment.LectureRoom)
            {
                int variableToAddMethodsValue = 0;
                int variationValue = Config.amountToIncreaseSkill;
                if (character.HasTraitNamed("motivated"))
                {
                    variableToAddMethodsValue = variationValue;
                }
                if (character.HasTraitNamed("unmotivated"))
                {
                    variableToAddMethodsValue = -variationValue;
                }
                variationValue += variableToAddMethodsValue;
                character.IncreaseSkillValue(variationValue);
            }
        }
    }

    /// <summary>
    /// Capacity is truncated to int before occupants are subtracted. The result can go below zero
    /// when a room holds more characters than its capacity.
    /// </summary>
    private int GetAvailableSlotsInRoom(StationRoom room)
    {
        int maxAmount = (int)room.GetRoomCapacity();
        int charactersHere = AssetController.Instance.GetCharactersInRoom(room.CurrentArea.ToString()).Length;
        return maxAmount - charactersHere;
    }

    /// <summary>
    /// Adds up the Salary of every player character; 0 when there are none.
    /// </summary>
    public float GetTotalSalaryCosts()
    {
        float result = 0f;
        List<Character> characters = AssetController.Instance.PlayersCharacters;
        foreach (Character chararter in characters)
        {
            result += chararter.Salary;
        }
        return result;
    }

    public bool RemoveVehicle(Vehicle vehicle)
    {
        // The model and its slot are released before the sale is tried, so they are gone even when
        // the method returns false.
        RemoveVehicleModel(vehicle);

        //If vehicle has been removed from the list of vehicles
        if (vehicle.Data.removeFromList() && AssetController.Instance.SellVehicle(vehicle))
        {
            float transaction_amount = vehicle.Price * 0.5f;
            AssetController.Instance.Economy.AddFunds(transaction_amount);
            AssetController.Instance.Economy.IncreaseTransactionData(PlayerEconomy.TransactionType.ItemSales, transaction_amount);
            ActionLog.Instance.ShowAction(Language.Get("ACTIONMESSAGE_MM_VEHICLE_SOLD", "ActionLog"), ActionLog.Type.Default);
            return true;
        }
        return false;
    }

    public void SetCommandSystemActive(bool state)
    {
        NGUITools.SetActive(commandSystem, state);
    }

    /// <summary>
    /// Stores the vehicle together with its model and slot so RemoveVehicleModel can later free
    /// that slot.
    /// </summary>
    public void AddVehicleModel(Vehicle vehicle, GameObject model, GameObject slot)
    {
        _vehModSlotCon.Add(new VehicleModelSlotConnection(vehicle, model, slot));
    }

    public void RemoveVehicleModel(Vehicle vehicle)
    {
        // The vehicle must have a connection. List.Find returns a default struct with null fields
        // when nothing matches.
        VehicleModelSlotConnection connection = _vehModSlotCon.Find((VehicleModelSlotConnection item) => item.vehicle == vehicle);
        VehicleSlot slot = connection.slot.GetComponent<VehicleSlot>();
        slot.IsEmpty = true;
        Destroy(connection.model);
        // Remove on a struct list compares by value and deletes the first entry equal to the one
        // found.
        _vehModSlotCon.Remove(connection);
    }

    /// <summary>
    /// The selection is cleared first so MMCommandSystem no longer holds a character whose object
    /// is about to be destroyed. The result reports whether the fireman was removed from the list.
    /// </summary>
    public bool RemoveCharacterFromScene(Character character)
    {
        if (MMCommandSystem.Instance.SelectedCharacter == character) { MMCommandSystem.Instance.SelectedCharacter = null; }
        FiremanOnStation fireman = _firemanObjects.Find((FiremanOnStation fm) => fm.MyCharacter == character);
        Destroy(fireman.gameObject);
        return _firemanObjects.Remove(fireman);
    }

    /// <summary>
    /// Returns null when the character has no object in this scene.
    /// </summary>
    public FiremanOnStation GetFiremanObjectByCharacter(Character character)
    {
        return _firemanObjects.Find((FiremanOnStation fireman) => fireman.MyCharacter == character);
    }

    /// <summary>
    /// Only clears the floating name entries kept by GUIHelper.
    /// </summary>
    public void ChangeLevel()
    {
        GUIHelper.Instance.ClearFloatingNameDictionary();
    }

    public void ShowCharacterStatus(Character character)
    {
        // UnityEngine.Object's equality makes a destroyed manager compare equal to null, so a late
        // status event starts no coroutine.
        if (this != null)
            StartCoroutine(ShowIconAndDestroy(character));
    }

    /// <summary>
    /// Each listed status maps to an icon sprite; any other status keeps the bare "char_icon_"
    /// name. The icon is destroyed after IconExpiryTime, and the coroutine stops early when there
    /// is no icon position or no icon is created.
    /// </summary>
    IEnumerator ShowIconAndDestroy(Character character)
    {
        FiremanOnStation fireman = GetFiremanObjectByCharacter(character);
        Transform iconPosition = fireman.transform.FindByName("FloatingIconPosition", true);
        if (iconPosition == null) { yield break; }
        GameObject go = iconPosition.gameObject;
        string spriteName = "char_icon_";
        switch (character.Status)
        {
            case Character.CharacterStatus.StandBy:
                spriteName += "standby";
                break;
            case Character.CharacterStatus.NewAssignment:
                spriteName += "arrow";
                break;
            case Character.CharacterStatus.Happy:
                spriteName += "positive";
                break;
            case Character.CharacterStatus.Disappointed:
                spriteName += "negative";
                break;
            case Character.CharacterStatus.EventOccured:
                spriteName += "question";
                break;
        }

        GameObject icon = GUIHelper.Instance.CreateFloatingIcon(spriteName, go, new Vector3(1f, 1f, 1f));
        if (icon == null) { yield break; }
        yield return new WaitForSeconds(GUIHelper.Instance.IconExpiryTime);
        Destroy(icon);
    }
}
