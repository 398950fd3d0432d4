/*
 * Spawns the dispatched vehicles one at a time at a route's entry point and sends each to a queue
 * slot near that route's end. Start sorts DispatchData's vehicles fastest first into two parallel
 * waiting lists and computes one navigation path per entry/drive-to pair. FixedUpdate then tries
 * the head of those lists on each physics step unless the game is paused, and
 * SpawnIfEnterpointFree instantiates it only when CanSpawn finds the entry clear. GetDrivetoPoint
 * hands out slots farther and farther back along the path through _usedDistanceFromDriveTo, which
 * shrinks again as trucks are commanded elsewhere. CreateSupportUnit appends support units later,
 * after a configured delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The <see cref="DispatchedCreator"/> class takes car creating the trucks that start on the scene.
/// These trucks will automatically start to drive from <see cref="enterExitPoint"/> to <see cref="driveToPoint"/>.
/// These trucks will be intantiated when one of these trucks is in <see cref="lineupDistance"/> of <see cref="enterExitPoint"/>.
/// </summary>
public class DispatchedCreator : MonoBehaviour {
  private struct VehicleStruct {
    public Vehicle vehicle;
    public GameObject prefab;
    public float maxSpeed;

    public VehicleStruct(Vehicle vehicle, GameObject prefab, float maxSpeed) {
      this.vehicle = vehicle;
      this.prefab = prefab;
      this.maxSpeed = maxSpeed;
    }
  }

  /// <summary>
  /// Sorts by descending maxSpeed, so speeds 12, 8 and 10 come out as 12, 10, 8. Equal speeds
  /// compare as 0, and List.Sort is not stable, so their order is not fixed.
  /// </summary>
  private class VehicleOrderingClass : IComparer<VehicleStruct> {
    public int Compare(VehicleStruct x, VehicleStruct y) {
      if (x.maxSpeed == y.maxSpeed) {
        return 0;
      }
      else if (x.maxSpeed > y.maxSpeed) {
        return -1;
      }
      else {
        return 1;
      }
    }
  }

  public static DispatchedCreator OfCurrentScene { get; private set; }

  public List<Transform> enterExitPoints = new List<Transform>(); //store last used spawnpositions for each route
  public List<Transform> driveToPoints = new List<Transform>(); //store last used driveToPositions for each route

  [Obsolete] // use List<Transform> enterExitPoints
  public Transform enterExitPoint;

  [Obsolete] // use List<Transform> driveToPoints
  public Transform driveToPoint;

  /// <summary>
  /// Spacing in world units between queued trucks along the path. It is also the step by which
  /// _usedDistanceFromDriveTo grows and shrinks.
  /// </summary>
  public float lineupDistance = 8f;

  /// <summary>
  /// Distance back from the path's end at which the next truck is told to stop.
  /// </summary>
  private float _usedDistanceFromDriveTo = 0f;

  #region private variables
  private bool _isPause;

  private List<Vector3[]> _path = new List<Vector3[]>();

  private INavigationSystem _navigationSystem;

  /// <summary>
  /// Kept in step with _vehiclesWaitingToSpawn: index 0 of both is the next vehicle, and both are
  /// removed together.
  /// </summary>
  private List<GameObject> _prefabsWaitingToSpawn = new List<GameObject>();
  #region other variables
  private GameObject _lastSpawned;

  /// <summary>
  /// Trucks still holding a lineup slot; each is dropped once it has been commanded away.
  /// </summary>
  private List<FireTruck> _spawnedVehicles = new List<FireTruck>();

  private List<VehicleStruct> _vehiclesWaitingToSpawn = new List<VehicleStruct>();
  #endregion
  #endregion

  private void Awake() {

    MissionContainer missionContainer = GameManager.Instance.GetMissionContainer();
    if (missionContainer == null) {
      Debug.LogError("Cannot find MissionContainer");
    }

    AccidentData curr = missionContainer.GetCurrentMissionInstanceData();

    if (curr == null) {
      Debug.Log("ERROR");
    }
    _navigationSystem = NavigationType.Instance.NavigationSystem;
  }

  private void Start() {
    OfCurrentScene = this;
    PauseMenu.gamePaused += checkPause;

    // The campaign's current mission is the accident of this map that carries its name.
    AccidentData current = GameManager.Instance.GetMissionContainer().GetCurrentMissionInstanceData();
    Accident accident = current == null ? null : Accident.AllAccidents.Find(a => a.name == current.gameobjectName);
    if (accident != null) {
      accident.Initialize(current);
      accident.StartMission();
    }


    foreach (Vehicle vehicle in DispatchData.Instance.Vehicles) {
      GameObject prefab = PrefabHolder.Instance.GetVehicleById(vehicle.Id);
       
      Unit prefabUnit = prefab.GetComponent<Unit>();
      // A prefab without a Unit is sorted as if its max speed were 8.
      float maxSpeed = prefabUnit != null ? prefabUnit.maxSpeed : 8f;
      _vehiclesWaitingToSpawn.Add(new VehicleStruct(vehicle, prefab, maxSpeed));
    }

    _vehiclesWaitingToSpawn.Sort(new VehicleOrderingClass());

    foreach (var struc in _vehiclesWaitingToSpawn) {
      _prefabsWaitingToSpawn.Add(struc.prefab);
    }

    if (_prefabsWaitingToSpawn.Count > 0) {
      // The obsolete single points, when set, become route 0.
      if (enterExitPoint) {
        enterExitPoints.Insert(0, enterExitPoint);
      }

      if (driveToPoint) {
        driveToPoints.Insert(0, driveToPoint);
      }

      // Each entry point needs a driveToPoints entry at the same index. Paths are computed only
      // when something is waiting to spawn.
      for (int i = 0; i < enterExitPoints.Count; i++) {
        _path.Add(null);
        _path[i] = _navigationSystem.CalculatePath(enterExitPoints[i].position, driveToPoints[i].position, -1);
      }
    }

    // The arrival message and voice are skipped on the freeplay01 level.
    if (Application.loadedLevelName != "freeplay01") {
      ActionLog.Instance.ShowAction(Language.Get("ACTIONMESSAGE_ARRIVING_ON_SCENE_01", "ActionLog"), ActionLog.Type.Default);
      SoundManager.Instance.PlayVoice(SoundManager.VoiceEvent.Arrival);
    }
  }

  private void OnDestroy() {
    PauseMenu.gamePaused -= checkPause;
  }

  private void checkPause(PauseMenu obj) {
    _isPause = obj.GetPauseState();
  }

  private bool IsFreeSpawnpoint(Vector3 point, float radiusOfSPawned) {
    Collider[] cols = Physics.OverlapSphere(point, radiusOfSPawned);
    foreach (Collider col in cols) {
      if (!col.isTrigger && col.GetType() != typeof(TerrainCollider)) {
        return false;
      }
    }
    return true;
  }

  /// <summary>
  /// Walks back from the last path point by _usedDistanceFromDriveTo. Example: for a path P0, P1,
  /// P2 with a distance of 5 from P2 to P1 and a used distance of 8, the loop subtracts 5 and stops
  /// at i = 1, giving the point 3 units from P1 toward P0. The loop never uses up the first
  /// segment, so a distance longer than the path lands beyond P0 on that line. The path needs at
  /// least two points.
  /// </summary>
  private Vector3 GetDrivetoPoint(float radiusOfSpawned, int driveIndex = 0) {
    float distance = _usedDistanceFromDriveTo;

    int i = _path[driveIndex].Length - 1;
    for (; i > 1 && distance > Vector3.Distance(_path[driveIndex][i], _path[driveIndex][i - 1]); distance -= Vector3.Distance(_path[driveIndex][i], _path[driveIndex][i - 1]), i--) {
    }
    _usedDistanceFromDriveTo += lineupDistance;

    Vector3 drivePoint = _path[driveIndex][i] + distance * (_path[driveIndex][i - 1] - _path[driveIndex][i]).normalized;
    return drivePoint;
  }

  private void FixedUpdate() {
    // Only route 0 is used here, and nothing spawns while the game is paused.
    if (_prefabsWaitingToSpawn.Count > 0 && !_isPause) {
      GameObject prefab = _prefabsWaitingToSpawn[0];
      Vehicle vehicle = _vehiclesWaitingToSpawn[0].vehicle;
      Debug.Log("Trying to spawn vehicle: " + prefab.name);
      SpawnIfEnterpointFree(prefab, vehicle);
    }

    if (_spawnedVehicles.Count > 0) {
      // The lineup shrinks by one slot only when the newest spawned truck has left, once per
      // FixedUpdate, before the list is pruned.
      if (_spawnedVehicles[_spawnedVehicles.Count - 1].HasBeenCommandedAwayFromStart) {
        _usedDistanceFromDriveTo -= lineupDistance;
      }
    }

    _spawnedVehicles.RemoveAll(sptruck => sptruck.HasBeenCommandedAwayFromStart);
  }

  private void SpawnIfEnterpointFree(GameObject vehiclePrefab, Vehicle vehicle, int spawnIndex = 0) {
    if (CanSpawn(vehiclePrefab, spawnIndex)) {
      GameObject truck = Instantiate(vehiclePrefab, enterExitPoints[spawnIndex].position, enterExitPoints[spawnIndex].rotation) as GameObject;
      FireTruck script = truck.GetComponent<FireTruck>();
      script.MyVehicle = vehicle;

      GameObject vehicleModel = FireTruck.GetVehicleModelByGameObject(truck);
      Texture texture = FireTruck.GetTextureByVehicle(vehicle);
      FireTruck.SetTextureRecursively(vehicleModel, texture);
      _lastSpawned = truck;

      if (vehicle.IsSupportUnit) {
        SupportUnitCreator.Instance.InstantiateCharactersToSupportVehicle(script, vehicle);
      }
      else if (vehicle.CharactersIn != null && vehicle.CharactersIn.Count > 0) {
        InstantiateFiremenInsideVehicle(script, vehicle);
      }

      script.SendCommand(Unit.CommandType.MoveTo, new Unit.CommandParameter(GetDrivetoPoint(lineupDistance, spawnIndex), null));
      // Cleared after the lineup MoveTo is sent, so the truck counts as still holding its slot.
      script.HasBeenCommandedAwayFromStart = false;
      _prefabsWaitingToSpawn.RemoveAt(0);
      _vehiclesWaitingToSpawn.RemoveAt(0);
      _spawnedVehicles.Add(script);
    }
  }

  private bool CanSpawn(GameObject vehiclePrefab, int spawnIndex = 0) {

    BoxCollider boxCollider = vehiclePrefab.GetComponent<BoxCollider>();
    // Example: if the prefab's BoxCollider is 6 deep, the last spawned truck must be more than 9
    // units from the entry point, and a sphere there with the length of the box extents as its
    // radius must touch only triggers or terrain. Without a BoxCollider, the distance test is
    // skipped and the sphere has radius 0.
    return (_lastSpawned == null || boxCollider == null || (_lastSpawned.transform.position - enterExitPoints[spawnIndex].position).magnitude > boxCollider.size.z * 1.5f) && IsFreeSpawnpoint(enterExitPoints[spawnIndex].position, boxCollider != null ? boxCollider.extents.magnitude : 0f);
  }

  /// <summary>
  /// Creates one inactive Fireman per character and pads the array with nulls up to CharacterSlots.
  /// A character without a prefab is logged, pauses the editor through Debug.Break, and is skipped.
  /// </summary>
  private void InstantiateFiremenInsideVehicle(FireTruck fireTruck, Vehicle vehicle) {
    List<Fireman> instances = new List<Fireman>();

    foreach (Character character in vehicle.CharactersIn) {
      Fireman prefabFireman = PrefabHolder.Instance.GetActionmodeCharacterByCharacter(character, vehicle);

      if (prefabFireman == null) {
        Debug.LogError("No character found!");
        Debug.Break();
        continue;
      }

      Fireman script = (Instantiate(prefabFireman.gameObject) as GameObject).GetComponent<Fireman>();
      script.MyCharacter = character;
      script.gameObject.SetActive(false);
      instances.Add(script);
    }
    while (instances.Count < vehicle.CharacterSlots) {
      instances.Add(null);
    }
    fireTruck.FiremenInside = instances.ToArray();
  }

  public void CreateSupportUnit(GameObject prefab) {
    StartCoroutine(WaitAndCreateSupportUnit(prefab));
  }
  private IEnumerator WaitAndCreateSupportUnit(GameObject prefab) {
    
    var truckpref = (prefab.GetComponent<FireTruck>());
    var supportUnitId = truckpref.supportVehicleId;

    // A missing support vehicle id or a negative configured delay means nothing is spawned.
    if (string.IsNullOrEmpty(supportUnitId)) {
      yield break;
    }

    var timeBeforeSpawn = Config.GetTimeBeforeSpawnSupportUnit(supportUnitId);

    if (timeBeforeSpawn < 0) {
      yield break;
    }

    yield return new WaitForSeconds(timeBeforeSpawn);

    // If Start left route 0 missing, it is built from the obsolete enterExitPoint and driveToPoint
    // fields, so those must be set in that case.
    if (_path.Count == 0 || _path[0] == null) { //Needed for mission 1 scene, where path index 0 is built ingame from data.
      if (_path.Count == 0) { _path.Add(null); } //If path is not created we create an empty one.
      _path[0] = _navigationSystem.CalculatePath(enterExitPoint.position, driveToPoint.position, -1);
    }

    var vehicleInfo = Language.GetAllBeginningWith(truckpref.supportVehicleId, "Vehicles");
    var tempVehicle = new Vehicle(vehicleInfo, truckpref.supportVehicleId);
    var vehicle = new Vehicle(tempVehicle, false, null);

    _prefabsWaitingToSpawn.Add(prefab);
    // Appended with speed 0 and not re-sorted, so it spawns after every vehicle already waiting.
    _vehiclesWaitingToSpawn.Add(new VehicleStruct(vehicle, prefab, 0));

    var vehicleName = vehicle.Name;

    ActionLog.Instance.ShowAction(vehicleName + " " + Language.Get("ACTIONMESSAGE_ARRIVING_ON_SCENE_01", "ActionLog"), ActionLog.Type.Default);
    SoundManager.Instance.PlayVoice(SoundManager.VoiceEvent.Arrival);
  }
}
