/*
 * Runs free play as a lazily created singleton. Once started, HandleMissionLogic runs every
 * second; while missions are unpaused it counts seconds and starts a random accident whenever the
 * count is a multiple of the current interval. Accidents move from an inactive pool to an active
 * list of at most five, and the pager announces each one with a random line for its type. Success
 * adds points and may change the interval, each run's failure is counted once, and the fourth
 * failure stops everything and raises FreePlayEnded. It also holds the vehicle and character
 * rosters that the station manager reads and writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Action = System.Action;

public class FreePlayController : MonoBehaviour
{
	/// <summary>
	/// Where a roster entry currently is; the station manager flips entries between these states on
	/// dispatch and return.
	/// </summary>
	public enum RosterStatus {
		OnStation,
		OnMission
	}

	/// <summary>
	/// Raised with the accumulated points when free play fails, and checked for null because it may
	/// have no listeners.
	/// </summary>
	public static event Action<int> FreePlayEnded;

	private const string MissionLogicMethodName = "HandleMissionLogic";
	
	private static FreePlayController _instance;
	
	private bool _isMissionRunning = false;
	private int _playTime;
	private List<Accident> _inactiveAccidents;
	private List<Accident> _activeAccidents;
	private int _timeBetweenMissions;
	private int _completedMissions;
	private int _failedMissions;
	private int _points;
	/// <summary>
	/// Accidents already counted as failed in their current run; an accident's mark is cleared when
	/// it starts again.
	/// </summary>
	private HashSet<Accident> _failedAccidents = new HashSet<Accident>();
	
	private List<String> _fireMessageLines;
	private List<String> _medicalMessageLines;
	private List<String> _rescueMessageLines;
	
	/// <summary>
	/// Public fields filled by the lazy properties below on first access; code that reads the
	/// fields directly can see null.
	/// </summary>
	public Dictionary<Character, RosterStatus> _characterRoster;
	public Dictionary<Vehicle, RosterStatus> _vehicleRoster;

	private RescueMod[] _mods;
	
	/// <summary>
	/// Creates a new GameObject with this component on the first read; _instance is set only here,
	/// so an instance placed in a scene is not picked up.
	/// </summary>
	public static FreePlayController Instance
	{
		get {
			if (_instance == null)
			{
				var go = new GameObject("FreePlayController");
				_instance = go.AddComponent<FreePlayController>();
			}
			return _instance;
		}
	}
	
	public Dictionary<Character, RosterStatus> CharacterRoster {
		get {
			if (_characterRoster == null) {
				_characterRoster = new Dictionary<Character, RosterStatus>();
			}
			
			return _characterRoster;
		}
	}
	
	public Dictionary<Vehicle, RosterStatus> VehicleRoster {
		get {
			if (_vehicleRoster == null) {
				_vehicleRoster = new Dictionary<Vehicle, RosterStatus>();
			}
			
			return _vehicleRoster;
		}
	}
	
	private void Start()
	{
		Init();
		RegisterEventListeners();
		// HandleMissionLogic runs once per second, so _playTime counts running seconds.
		InvokeRepeating(MissionLogicMethodName, 1f, 1f);
	}
	
	private void OnDestroy() {
		UnregisterEventListeners();
	}
	
	private void Init() {
		_inactiveAccidents = new List<Accident>();
		_activeAccidents = new List<Accident>();
		_fireMessageLines = new List<string>();
		_medicalMessageLines = new List<string>();
		_rescueMessageLines = new List<string>();
		_playTime = 0;
		// A new mission starts every 240 running seconds at first; TryToIncreaceDifficulty
		// replaces this value when completions reach configured counts.
		_timeBetweenMissions = 240;
		
		_completedMissions = 0;
		_failedMissions = 0;
		_points = 0;
		
		PopulateInactiveMissionsList();
		PopulateMessageLineLists();
		InitializeMods();
	}
	
	private void RegisterEventListeners() {
		Accident.MissionEnded += HandleMissionEnded;
		Accident.MissionFailed += HandleMissionFailed;
	}
	
	private void UnregisterEventListeners() {
		Accident.MissionEnded -= HandleMissionEnded;
		Accident.MissionFailed -= HandleMissionFailed;
	}
	
	private void InitializeMods(){
		RescueMod.FindAllMods();
		RescueMod officialMod = new RescueMod("Rescue 2013", "Offical rescue content ");
		RescueMod.AllRescueMods.Add(officialMod);
	
	}
	
	private void HandleMissionFailed(Accident obj) {
		// Add returns false when this run was already counted, so the counter and the end check
		// are skipped.
		if (!_failedAccidents.Add(obj)) {
			return;
		}
		_failedMissions++;
		if(DidFreePlayFail()) {
			FreePlayFailed();
		}
	}

	/// <summary>
	/// A failed mission is counted once per run of an accident, whether HandleMissionFailed, this
	/// method, or both see it.
	/// </summary>
	private void HandleMissionEnded(Accident accident) 
	{
		AccidentData data = accident.MissionData;
		bool missionSuccess = data.didSucceed;
		if (missionSuccess) {
			_completedMissions++;
			// The completed count is raised before TryToIncreaceDifficulty, so the lookup already
			// includes this mission.
			_points+=accident.reward;
			Pager.Instance.CreateMissionEndedLine(Language.Get("BEEPER_SUCCESS_BANTER_01", "Freeplay"),true);

			TryToIncreaceDifficulty();
		}else
		{
			HandleMissionFailed(accident);
		}
		
		// Both outcomes stop the accident and drop it from the active list; it stays out of the
		// inactive pool until the pool is rebuilt.
		accident.StopMission();
		_activeAccidents.Remove(accident);
	}
	
	private void TryToIncreaceDifficulty() {
		// Only exact completion counts listed in the config change the interval. For example, an
		// entry for 5 applies on the fifth success, and later counts without entries keep that
		// value.
		if (FreePlayConfig.DifficultyTimeDictionary.ContainsKey(_completedMissions)) {
			_timeBetweenMissions = FreePlayConfig.DifficultyTimeDictionary[_completedMissions];
		}
	}
	
	private bool DidFreePlayFail() {
		// Free play ends on the fourth failure.
		return _failedMissions > 3;
	}
	
	/// <summary>
	/// Pausing and cancelling the repeating call stop new missions, and active ones are stopped
	/// before listeners hear the end.
	/// </summary>
	private void FreePlayFailed() {
		ActionLog.Instance.ShowAction("FreePlay failed!", ActionLog.Type.Error);
		StartOrPauseMission(false);
		CancelInvoke(MissionLogicMethodName);
		StopAllActiveMissions();
		
		if (FreePlayEnded != null) {
			FreePlayEnded(_points);
		}
	}
	
	private void StopAllActiveMissions() {
		foreach (Accident accident in _activeAccidents) {
			accident.StopMission();
		}
		
		_activeAccidents.Clear();
	}
	
	public void StartOrPauseMission(bool isMissionRunning)
	{
		_isMissionRunning = isMissionRunning;
	}

	private void HandleMissionLogic() {
		if(_isMissionRunning) {
			// With 240, missions start at seconds 0, 240, 480 and so on, and the first running
			// tick starts one at once. Switching to 180 at second 300 makes the next start at 360.
			if(_playTime % _timeBetweenMissions == 0) {
				StartNewMission();
			}
			_playTime++;
		}
	}
	
	private void StartNewMission()
	{	
		// Refills the pool from all accidents that are not active once it runs dry.
		if(_inactiveAccidents.Count <= 0) {
			PopulateInactiveMissionsList();
		}
		
		// At most five accidents run at once; otherwise this start is skipped with only a warning,
		// and the next try comes at the next interval multiple.
		if(_inactiveAccidents.Count > 0 && _activeAccidents.Count < 5) {
			_activeAccidents.Add(StartRandomAccident());
		} else {
			Debug.LogWarning("All missions are active of max amount of active missions reached!");
		}
	}
	
	private Accident StartRandomAccident()
	{
		// Integer Range excludes its upper bound, so with the non-empty pool checked by the caller
		// the index is always valid.
		int randomIndex = UnityEngine.Random.Range(0, _inactiveAccidents.Count);
		Accident accident = _inactiveAccidents[randomIndex];
		_inactiveAccidents.Remove(accident);
	
		
		string message = null;
		message = RandomizeMessage(accident.missionTypes);
		
		// The first set flag chooses the pager category, in the same fire, medical, rescue order
		// that RandomizeMessage uses. An accident with no flag set starts without a pager line.
		if(accident.missionTypes.fireMission)
		{
			Pager.Instance.CreateMessageLine(message, Pager.MissionType.Fire);
		}
		else if(accident.missionTypes.medicalMission)
		{
			Pager.Instance.CreateMessageLine(message, Pager.MissionType.Medical);
		}
		else if(accident.missionTypes.rescueMission)
		{
			Pager.Instance.CreateMessageLine(message, Pager.MissionType.Rescue);
		}
		
		// Clearing the failed mark lets a new run of the same accident be counted as failed again.
		_failedAccidents.Remove(accident);
		accident.StartMission();
		
		return accident;
	}

	private string RandomizeMessage(MissionTypes missionType)
	{
		// Stays the empty string when no mission-type flag is set.
		string result = string.Empty;
		
		int randomMessageIndex = 0;
		
		if(missionType.fireMission)
		{
			randomMessageIndex = UnityEngine.Random.Range(0, _fireMessageLines.Count);
			result = _fireMessageLines[randomMessageIndex];
		}else if(missionType.medicalMission)
		{
			randomMessageIndex = UnityEngine.Random.Range(0, _medicalMessageLines.Count);
			result = _medicalMessageLines[randomMessageIndex];
		}else if(missionType.rescueMission)
		{
			randomMessageIndex = UnityEngine.Random.Range(0, _rescueMessageLines.Count);
			result = _rescueMessageLines[randomMessageIndex];
		}
		
		return result;
	}
	
	private void PopulateInactiveMissionsList()
	{
		// Rebuilds rather than appends, so the pool never holds an accident that is currently
		// active.
		_inactiveAccidents.Clear();
		
		foreach(Accident accident in Accident.AllAccidents)
		{
			if(!_activeAccidents.Contains(accident))
			{
				_inactiveAccidents.Add(accident);
			}
		}
	}
	
	private void PopulateMessageLineLists()
	{
		_fireMessageLines.Add(Language.Get("BEEPER_FIRE_BANTER_01", "Freeplay"));
		_fireMessageLines.Add(Language.Get("BEEPER_FIRE_BANTER_02", "Freeplay"));
		_fireMessageLines.Add(Language.Get("BEEPER_FIRE_BANTER_03", "Freeplay"));
		
		_medicalMessageLines.Add(Language.Get("BEEPER_MEDICAL_BANTER_01", "Freeplay"));
		_medicalMessageLines.Add(Language.Get("BEEPER_MEDICAL_BANTER_02", "Freeplay"));
		
		_rescueMessageLines.Add(Language.Get("BEEPER_RESCUE_BANTER_01", "Freeplay"));
		_rescueMessageLines.Add(Language.Get("BEEPER_RESCUE_BANTER_02", "Freeplay"));
		_rescueMessageLines.Add(Language.Get("BEEPER_RESCUE_BANTER_03", "Freeplay"));
	}
	
	public int GetPlayTime() {
		return _playTime;
	}
	
	/// <summary>
	/// Returns null when the mod has no vehicle list. Otherwise returns the mod's vehicles whose
	/// Type appears in types, which may be an empty array.
	/// </summary>
	public Vehicle[] GetModVehicles(Vehicle.VehicleType[] types, RescueMod mod) {
		if (mod.ModVehicles == null) {
			return null;
		}
		
		Vehicle[] modVehicles = mod.ModVehicles.FindAll(obj => System.Array.Exists<Vehicle.VehicleType>(types, obj2 => obj2 == obj.Type)).ToArray();
		return modVehicles;
	}
}
