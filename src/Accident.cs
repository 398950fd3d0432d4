/*
 * Runs one accident mission in a scene: each Accident registers itself in a static list, hides its
 * GameObject on Awake and, when started, fills an AccidentData with the patients, fires and
 * accident vehicles found under its root. StartMission randomly switches optional items on or off,
 * keeps only the child objects for the current game version and then polls the completion checks
 * once per second. With a time limit the poll runs inside the play-time counter, which also raises
 * the one-time failure. StopMission cancels the polling, resets every tracked object and hides the
 * mission again. Other systems react through the static events rather than holding a reference to
 * the mission.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Accident : MonoBehaviour
{
    /// <summary>
    /// Describes an accident mission by its GameObject name and description; the constructor fixes
    /// the mission type to Accident.
    /// </summary>
    [Serializable]
    public class TypeData : Mission.TypeData
    {
        public string description;

        public TypeData()
        {
            type = Mission.MissionType.Accident;
        }
    }

    /// <summary>
    /// Name of the child whose objects are shown whatever the current game version is.
    /// </summary>
    private const string CommonMissionObjectsParentName = "Common";

    /// <summary>
    /// Each Accident adds itself in Awake and removes itself in OnDestroy, so the list holds only
    /// the live accidents in the scene.
    /// </summary>
    private static List<Accident> _allAccidents = new List<Accident>();
	public static List<Accident> AllAccidents
	{
		get { return _allAccidents; }
	}

	public static event Action<Accident> MissionStarted;
	public static event Action<Accident> MissionEnded;
    public static event Action<Accident> MissionFailed;
	public static event Action<int> MissionTimeChanged; // the elapsed play-time in seconds
	public static event Action AllFiresExtinguished;
	public static event Action AllPatientsRescued;
	public static event Action AllVehiclesExtracted;
	public static event Action AllVehiclesExamined;
    /// <summary>
    /// Chance, from 0 to 1, that a RandomMissionItem becomes active, used when the item has no
    /// valid chance of its own.
    /// </summary>
    public float chanceForRandomMissionItemToActivate;
    /// <summary>
    /// When set, Awake builds the AccidentData from this component's fields and Initialize ignores
    /// any data passed to it.
    /// </summary>
    public bool useDefaultInstanceData;
	/// <summary>
	/// Holds the name of the repeating play-time invoke while it runs and is empty otherwise, so
	/// StopMission knows whether there is one to cancel.
	/// </summary>
	private string _playTimeCounterName = string.Empty;
	/// <summary>
	/// Makes sure the time-limit failure is reported only once per run; it also decides
	/// AccidentData.didSucceed when the mission ends.
	/// </summary>
	private bool _missionFailed;    
	public int reward;
	public MissionTypes missionTypes;
	public int timeLimit;

    /// <summary>
    /// All the random mission items located in the mission under the root GameObject.
    /// </summary>
    private RandomMissionItem[] _randomMissionItems;
    private int _playTime;
    /// <summary>
    /// Lets StartMission initialize on demand when no one called Initialize first.
    /// </summary>
    private bool _initDone;
    private bool _isRunning;
    /// <summary>
    /// Built in Awake only when useDefaultInstanceData is set.
    /// </summary>
    private AccidentData _defaultData;
    private AccidentData _missionData;

   #region properties

    /// <summary>
    /// Searches every registered accident in turn and returns the first whose data lists this
    /// vehicle, or null if there is none.
    /// </summary>
    public static Accident GetRelatedAccident(AccidentVehicle vehicle)
    {
        foreach(Accident acc in Accident.AllAccidents)
        {
            if(acc.MissionData != null)
            {
                if(acc.MissionData.AccidentVehicles != null)
                {
                    if(acc.MissionData.AccidentVehicles.Exists(veh => veh == vehicle))
                    {
                        return acc;
                    }
                }
            }
        }

        return null;
    }

    public bool IsRunning
    {
        get { return _isRunning; }
    }

    public AccidentData MissionData
    {
        get { return _missionData; }
        protected set { _missionData = value; }
    }
	#endregion properties

    public string description; //gdocs description

    //mission colliders cause problems setting the player to his starting position
    public GameObject[] colliders;

    /// <summary>
    /// Returns a new TypeData each call, filled from the GameObject name and the inspector
    /// description.
    /// </summary>
    public TypeData GetTypeData()
    {
        TypeData typeData = new TypeData();
        typeData.gameobjectName = name;
        typeData.description = description;
        return typeData;
    }

    private void Awake()
    {
        _allAccidents.Add(this);

        // The default data has to exist before Initialize, which reads it in place of its
        // argument.
        if(useDefaultInstanceData)
        {
            _defaultData = CreateInstanceData();
        }
        // The mission stays hidden until StartMission activates it.
        DisableMissionObjects();
    }

    /// <summary>
    /// Removes the replacement handlers that Initialize or HandlePatientUpdated attached, so the
    /// patients do not keep calling back into a destroyed accident.
    /// </summary>
    private void OnDestroy()
    {
        if(MissionData != null)
        {                        
            foreach(AbstractPatient pat in MissionData.Patients)
            {
                if(pat is LegacyPatient)
                {
                    LegacyPatient lpat = pat as LegacyPatient;
                    lpat.PatientUpdated -= HandlePatientUpdated;
                }
            }
        }
        
        _allAccidents.Remove(this);
    }

    private void DisableMissionObjects()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// With useDefaultInstanceData off, the data argument must not be null, because its lists are
    /// assigned right away; StartMission's fallback call with null therefore depends on default
    /// data.
    /// </summary>
    public void Initialize(AccidentData data = null)
    {      
        AccidentData recipient = useDefaultInstanceData ? _defaultData : data;
        MissionData = recipient;
        // The searches include inactive children, which matters because Awake has already
        // deactivated this GameObject.
        recipient.BurningObjects = FindAllBurningObjectsInThisMission();
        recipient.Patients = FindAllPatientsInThisMission();
        recipient.AccidentVehicles = FindAllAccidentVehiclesInThisMission();

        // Legacy patients can be swapped for a new object when taken out of a vehicle, so the
        // mission listens for that in order to keep its list pointing at the live patient.
        foreach(AbstractPatient pat in recipient.Patients)
        {
            if(pat is LegacyPatient)
            {
                LegacyPatient lpat = pat as LegacyPatient;
                lpat.PatientUpdated += HandlePatientUpdated;
            }
        }
        
        // Cached here so ActivateMission can roll the items without searching again.
        _randomMissionItems = transform.GetComponentsInChildren<RandomMissionItem>(true);
        _initDone = true;
    }        
    
    /// <summary>
    /// Replaces the old patient in the list with the new one and moves the subscription to the new
    /// patient, so the rescue checks follow the object that is still in the scene.
    /// </summary>
    private void HandlePatientUpdated(LegacyPatient oldPatient, LegacyPatient newPatient)
    {       
        oldPatient.PatientUpdated -= HandlePatientUpdated;

        for(int i = 0; i < MissionData.Patients.Count; i++)
        {
            if(MissionData.Patients[i] is LegacyPatient)
            {
                LegacyPatient pat = MissionData.Patients[i] as LegacyPatient;
                if(pat == oldPatient)
                {
                    MissionData.Patients[i] = newPatient;
                    newPatient.PatientUpdated += HandlePatientUpdated;
                }
            }
        }
    }

    /// <summary>
    /// Order matters: the data must exist before activation, because activation removes objects
    /// from it, and it must be complete before the timers start polling it.
    /// </summary>
    public void StartMission()
    {
        if(!_initDone)
        {
            Initialize(null);
        }

        ActivateMission();
        _isRunning = true;

        // The waypoint paths are looked up while the mission's BoxColliders are still enabled; the
        // next call disables them.
        DisableCollidingPaths();
        DisableMissionColliders();

        // A positive limit starts the counter, which also checks completion every tick, so only
        // one of the two repeating invokes runs at a time.
        if(MissionData.timeLimit > 0)
        {
            StartCountingTime();
        }
        else
        {
            StartCheckingMissionConditions();
        }

        Mission.RaiseMissionCreated(MissionData);
        if(MissionStarted != null)
        {
            MissionStarted(this);
        }
    }

    private void ActivateMission()
    {
        // Null entries are skipped, so items removed after Initialize do not stop the loop.
        for(int i = 0; i < _randomMissionItems.Length; i++)
        {            
            if(_randomMissionItems[i] == null)
            {
                continue;
            }
            RandomlyActivateMissionItem(_randomMissionItems[i].gameObject, _randomMissionItems[i].changeForItemToActivate);
        }
        ActivateMissionObjects();
        // Runs after ActivateMissionObjects, so the objects for the other game versions are
        // destroyed rather than only left inactive.
        DestroyWrongMissionObjects();
    }

    private void ActivateMissionObjects()
    {
        // The Common group and the group named after the current game version are switched on,
        // then the mission root itself.
        Transform common = transform.FindByName(CommonMissionObjectsParentName, true, true);
        if(common != null)
        {
            common.gameObject.SetActive(true);
        }

        string gameVersion = GameManager.Instance.CurrentGameVersion.ToString();
        Transform mode = this.transform.FindByName(gameVersion, true, true);

        if(mode != null)
        {
            mode.gameObject.SetActive((bool)this);
        }

        gameObject.SetActive(true);
    }

    /// <summary>
    /// For each GameVersion value that has a matching child, removes that child's patients,
    /// vehicles and fires from the mission data and then destroys it, unless it is the current
    /// version.
    /// </summary>
    private void DestroyWrongMissionObjects()
    {
        GameVersion[] versions = Enum.GetValues(typeof(GameVersion)) as GameVersion[];

        foreach (var ver in versions)
        {
            string version = ver.ToString().Trim();
            Transform mode = transform.FindByName(version, true, true);
            if(mode != null)
            {
                if(ver != GameManager.Instance.CurrentGameVersion)
                {
                    // The objects are taken out of the tracking lists first, so the completion
                    // checks never wait on objects that are about to be destroyed.
                    RemovePatients(mode);
                    RemoveAccidentVehicles(mode);
                    RemoveBurningObjects(mode);

                    Destroy(mode.gameObject);                    
                }
            }
        }
    }

    private void RemovePatients(Transform parent)
    {
        AbstractPatient[] patients = parent.GetComponentsInChildren<AbstractPatient>(true);
        for (int i = 0; i < patients.Length; i++)
        {
            _missionData.RemovePatient(patients[i]);
        }
    }

    private void RemoveAccidentVehicles(Transform parent)
    {
        AccidentVehicle[] vehicles = parent.GetComponentsInChildren<AccidentVehicle>(true);
        for (int i = 0; i < vehicles.Length; i++)
        {
            _missionData.RemoveAccidentVehicle(vehicles[i]);
        }
    }

    private void RemoveBurningObjects(Transform parent)
    {
        BurningObject[] burning = parent.GetComponentsInChildren<BurningObject>(true);
        for (int i = 0; i < burning.Length; i++)
        {
            _missionData.RemoveBurningObject(burning[i]);
        }
    }

    /// <summary>
    /// Rolls a value in [0,1]; the item is active if the roll is below its own chance, or below the
    /// accident-wide chance when its own is outside 0–1, as with the default of -1. For example,
    /// with an accident chance of 0.3, an item chance of 0.8 and a roll of 0.5, the item is
    /// activated.
    /// </summary>
    private void RandomlyActivateMissionItem(GameObject missionItem, float change = -1)
    {
		float randomFactor = UnityEngine.Random.Range(0f, 1f);
        bool activate = randomFactor < chanceForRandomMissionItemToActivate;

		if(change.IsBetween(0f, 1f))
		{
			activate = randomFactor < change;
		}

        missionItem.SetActive(activate);

        // An inactive item's objectives are cleared so they cannot block completion.
        if(!activate)
        {
            DisableMissionObjectivesInChildren(missionItem);
        }
    }
    
    /// <summary>
    /// Patients are marked rescued and dropped from the list, and fires are set to a temperature of
    /// 0.
    /// </summary>
    private void DisableMissionObjectivesInChildren(GameObject missionItem)
    {
        AbstractPatient[] patients = missionItem.GetComponentsInChildren<AbstractPatient>(true);
        foreach(var patient in patients)
        {
            patient.IsRescued = true;
            MissionData.Patients.Remove(patient);
        }

        BurningObject[] fires = missionItem.GetComponentsInChildren<BurningObject>(true);
        foreach(var fire in fires)
        {
            fire.temperature = 0;
        }
    }
    
    /// <summary>
    /// Returns the mission to its idle state so it can be started again: everything tracked is
    /// reset, and the time and failure flag are cleared.
    /// </summary>
    public void StopMission()
    {
        _isRunning = false;

		// Both the play-time counter and the repeating IsMissionCompleted invoke from
		// StartCheckingMissionConditions are cancelled here.
		CancelInvoke("IsMissionCompleted");
		if(!string.IsNullOrEmpty(_playTimeCounterName))
		{
			CancelInvoke(_playTimeCounterName);
			_playTimeCounterName = string.Empty;
		}

        foreach(BurningObject obj in MissionData.BurningObjects)
        {
            obj.Reset();
        }

        foreach(AbstractPatient pat in MissionData.Patients)
        {
            pat.Reset();
        }

        foreach(AccidentVehicle veh in MissionData.AccidentVehicles)
        {
            veh.Reset();
        }

        _playTime = 0;
        _missionFailed = false;
        gameObject.SetActive(false);
    }

    private void StartCountingTime()
    {
		// Ticks every second after a one-second delay; the name is stored so StopMission can
		// cancel the invoke.
		InvokeRepeating("IncreasePlayTime", 1f, 1f);
		_playTimeCounterName = "IncreasePlayTime";
    }

    private void StartCheckingMissionConditions()
    {
        InvokeRepeating("IsMissionCompleted", 1f, 1f);
    }

    /// <summary>
    /// Each tick adds one second, checks for completion and checks the limit. With a limit of 120,
    /// the failure fires on the 120th tick and only once, while counting and the completion checks
    /// go on.
    /// </summary>
    private void IncreasePlayTime()
    {
        _playTime++;                
        IsMissionCompleted();

        if(IsTimeLimitExceeded() && !_missionFailed)
        {
            _missionFailed = true;            
            if(Pager.Instance != null)
            {
                Pager.Instance.CreateMissionEndedLine(Language.Get("BEEPER_FAILURE_BANTER_01", "Freeplay"), false);
            }
            if(MissionFailed != null)
            {
                MissionFailed(this);
            }
        }

		// Notify any subscribers.
		if (MissionTimeChanged != null)
		{
			MissionTimeChanged(_playTime);
		}
	}

    /// <summary>
    /// True once the play time reaches the limit, not only after it passes it.
    /// </summary>
    public bool IsTimeLimitExceeded()
    {
        return _playTime >= MissionData.timeLimit;
    }
        
    private List<BurningObject> FindAllBurningObjectsInThisMission()
    {
        return new List<BurningObject>(GetComponentsInChildren<BurningObject>(true));
    }

	private List<AbstractPatient> FindAllPatientsInThisMission()
	{
		return new List<AbstractPatient>(GetComponentsInChildren<AbstractPatient>(true));
	}
    
	private List<AccidentVehicle> FindAllAccidentVehiclesInThisMission()
	{
		return new List<AccidentVehicle>(GetComponentsInChildren<AccidentVehicle>(true));
	}

    /// <summary>
    /// Disables every waypoint path that crosses one of the mission's colliders; objects without a
    /// collider are skipped.
    /// </summary>
    private void DisableCollidingPaths()
    {
        foreach(GameObject col in colliders)
        {
            if(col.collider)
            {
                WaypointPath[] paths = WaypointPath.GetPathsCollidingWith(col.collider);
                if(paths != null)
                {
                    foreach(WaypointPath path in paths)
                    {
                        if(path)
                        {
                            Debug.Log("Disabling Path " + path.name + " (" + name + ")");
                            path.enabled = false;
                        }
                    }
                }
            }
        }
    }

    private void DisableMissionColliders()
    {
        foreach (GameObject col in colliders)
        {
            BoxCollider c = col.GetComponent<BoxCollider>();
            if (c != null)
            {
                c.enabled = false;
            }
        }
    }
    
    /// <summary>
    /// Copies the inspector values into fresh data and takes the map name from the currently loaded
    /// level.
    /// </summary>
    private AccidentData CreateInstanceData()
    {
        AccidentData accidentData = new AccidentData();
        accidentData.reward = this.reward;
        accidentData.missionTypes = this.missionTypes;
        accidentData.timeLimit = this.timeLimit;
        accidentData.mapName = Application.loadedLevelName;
        accidentData.gameobjectName = this.gameObject.name;
        accidentData.type = Mission.MissionType.Accident;

        return accidentData;
    }

    /// <summary>
    /// Completion needs only the fires and the patients; the vehicle checks are not part of it. On
    /// success it records the outcome and cancels all invokes on this component, which also stops
    /// the play-time counter.
    /// </summary>
    public bool IsMissionCompleted()
    {
		bool firesIsExtinguished = AreFiresExtinguished();
		bool patientsAreRescued = ArePatientsRescued();
        bool result = firesIsExtinguished && patientsAreRescued;
        
        // The outcome is stored and the invokes are cancelled only when MissionEnded has
        // subscribers.
        if(result && MissionEnded != null)
        {            
            MissionData.didSucceed = !_missionFailed;
            MissionEnded(this);
            // Stop trying to mark the mission as completed, as it has already succeeded/failed
            CancelInvoke();
        }

        return result;
    }

	/// <summary>
	/// Returns false at the first burning object. An empty list counts as extinguished but raises
	/// no event.
	/// </summary>
	public bool AreFiresExtinguished()
	{
	    foreach(BurningObject burningObj in MissionData.BurningObjects)
        {
			if(burningObj.IsBurning())
			{ 
                return false;
            }
		}

		// Raised on every successful check, which is every second while polling runs, not only the
		// first time.
		if(MissionData.BurningObjects.Count > 0 && AllFiresExtinguished != null)
		{
			AllFiresExtinguished();
		}

        return true;
	}

    /// <summary>
    /// Scans the whole list without stopping early; an empty list counts as rescued and raises no
    /// event.
    /// </summary>
    public bool ArePatientsRescued()
    {
        bool patientsAreRescued = true;
        
        foreach(AbstractPatient patient in MissionData.Patients)
        {
            if(!patient.IsRescued)
            {
                patientsAreRescued = false;
            }
        }

		if(patientsAreRescued && MissionData.Patients.Count > 0 && AllPatientsRescued != null)
		{
			AllPatientsRescued();
		}
		
        return patientsAreRescued;
    }

    /// <summary>
    /// Vehicles count as extracted once opened. Like the fire check, it returns true for an empty
    /// list and raises its event on each successful call.
    /// </summary>
    public bool AreVehiclesExtracted()
    {
        foreach (AccidentVehicle vehicle in MissionData.AccidentVehicles)
        {
            if (!vehicle.hasBeenOpened)
            {
                return false;
            }
        }

        if (MissionData.AccidentVehicles.Count > 0 && AllVehiclesExtracted != null)
        {
            AllVehiclesExtracted();
        }

        return true;
    }

    /// <summary>
    /// Same pattern as AreVehiclesExtracted, but tests hasBeenExamined.
    /// </summary>
    public bool AreVehiclesExamined()
    {
        foreach (AccidentVehicle vehicle in MissionData.AccidentVehicles)
        {
            if (!vehicle.hasBeenExamined)
            {
                return false;
            }
        }

        if (MissionData.AccidentVehicles.Count > 0 && AllVehiclesExamined != null)
        {
            AllVehiclesExamined();
        }

        return true;
    }

	/// <summary>
	/// The play time left in seconds.
	/// </summary>
	/// <returns></returns>
    public int MissionTimeLeft()
    {
        // Turns negative once the limit has passed, because the counter keeps running; a limit of
        // 60 with 65 seconds played gives -5.
        return MissionData.timeLimit - _playTime;
    }
}

/// <summary>
/// Serializable state of one mission run: settings copied from the scene or a type description,
/// plus the live lists of the objects that must be handled.
/// </summary>
[Serializable]
public class AccidentData
{
    public String gameobjectName = string.Empty;
    public string description;    
    public Mission.MissionType type;    
    public string mapName;
    public int reward;
    public int maxBonus;
    public MissionTypes missionTypes = new MissionTypes();
    public int timeLimit;
    public int phase;
    public bool nighttimeMission;
    public bool didSucceed;
    public int parTime;

	public Lights lights = new Lights();
	public Fog fog = new Fog();
	public SkyBox skyBox = new SkyBox();

    /// <summary>
    /// Start empty, and Initialize replaces them with the objects found under the accident.
    /// </summary>
    private List<AbstractPatient> _patients = new List<AbstractPatient>();
    private List<BurningObject> _burningObjects = new List<BurningObject>();
    private List<AccidentVehicle> _accidentVehicles = new List<AccidentVehicle>();

    public AccidentData()
    {
        this.type = Mission.MissionType.Accident;
    }

    /// <summary>
    /// Expects an Accident.TypeData; any other TypeData makes the cast yield null and the first
    /// assignment fails.
    /// </summary>
    public void GenerateRandom(Mission.TypeData typeData)
    {
        Accident.TypeData data = typeData as Accident.TypeData;
        mapName = data.mapName;
        gameobjectName = data.gameobjectName;
        description = data.description;
    }

    public string GetDescription()
    {
        return description;
    }

    /// <summary>
    /// The setters swap the whole list, so a reference taken earlier no longer sees what Initialize
    /// assigns.
    /// </summary>
    public List<AbstractPatient> Patients
    {
        get { return _patients; }
        set { _patients = value; }
    }
    public List<BurningObject> BurningObjects
    {
        get { return _burningObjects; }
        set { _burningObjects = value; }
    }
    public List<AccidentVehicle> AccidentVehicles
    {
        get { return _accidentVehicles; }
        set { _accidentVehicles = value; }
    }

	public bool HasPatient(AbstractPatient patient)
	{
		return _patients.Contains(patient);
	}
	
	public bool RemovePatient(AbstractPatient patient)
	{
		return _patients.Remove(patient);
	}

	public bool HasAccidentVehicle(AccidentVehicle vehicle)
	{
		return _accidentVehicles.Contains(vehicle);
	}
	
	public bool RemoveAccidentVehicle(AccidentVehicle vehicle)
	{
		return _accidentVehicles.Remove(vehicle);
	}

	public bool HasBurningObject(BurningObject burningObject)
	{
		return _burningObjects.Contains(burningObject);
	}
	
	public bool RemoveBurningObject(BurningObject burningObject)
	{
		return _burningObjects.Remove(burningObject);
	}
}
