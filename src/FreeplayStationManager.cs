/*
 * Runs the fire station for free play. It keeps a display model of each rostered vehicle in a free
 * VehicleEnterPoint slot, swaps that model for a drivable truck with firemen on dispatch, and
 * marks returning trucks and firemen OnStation again. Roster state lives in FreePlayController's
 * dictionaries, while this class tracks only the models in _vehicles. Models with no known prefab
 * load asynchronously and are matched to their records in request order through _pendingModels and
 * ModelImporter.ObjectLoaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FreeplayStationManager : MonoBehaviour
{
	/// <summary>
	/// Links a roster vehicle to the model standing in its station slot; prefab holds the spawned
	/// instance and is null while an asynchronous load is pending.
	/// </summary>
	public class SpawnedVehicleModel
	{
		public Vehicle vehicle;
		public GameObject prefab;
		public Transform slot;
		
		public SpawnedVehicleModel()
		{
			
		}
		
		public SpawnedVehicleModel(Vehicle vehicle, GameObject go, Transform slot)
		{
			this.vehicle = vehicle;
			this.prefab = go;
			this.slot = slot;
		}
	}

	public class SpawnedCharacter {
		public Character character;
		public GameObject prefab;
		
		public SpawnedCharacter() {
			
		}
	}
	
	/// <summary>
	/// One record per vehicle model standing in a slot; DispatchVehicle and RemoveVehicleFromRoster
	/// find records by vehicle.
	/// </summary>
	private List<SpawnedVehicleModel> _vehicles = new List<SpawnedVehicleModel>();
	/// <summary>
	/// Records waiting for an asynchronous model, in request order; SpawnModel fills them in the
	/// order the loads complete.
	/// </summary>
	private Queue<SpawnedVehicleModel> _pendingModels = new Queue<SpawnedVehicleModel>();

	private void Awake()
	{
		RegisterEventHandlers();
	}

	private void OnDestroy() {
		UnregisterEventHandlers();
	}
	
	private void RegisterEventHandlers() {
		VehicleGridStationItem.VehicleManagePressed += ManageVehicle;
		AssemblyRoster.AddVehiclePressed += SpawnVehicleModel;
		AssemblyRoster.RemoveVehiclePressed += RemoveVehicleFromRoster;
		EnterExitPoint.UnitReturnsToStation += HandleUnitReturnsToStation;
	}

	private void HandleUnitReturnsToStation(Unit unit) {
		// Only FireTruck units are handled; other returning units are ignored here.
		if (unit is FireTruck) {
			TryToReturnVehicleToStation(unit as FireTruck);
		}
	}

	private void UnregisterEventHandlers() {
		VehicleGridStationItem.VehicleManagePressed -= ManageVehicle;
		AssemblyRoster.AddVehiclePressed -= SpawnVehicleModel;
		AssemblyRoster.RemoveVehiclePressed -= RemoveVehicleFromRoster;
		EnterExitPoint.UnitReturnsToStation -= HandleUnitReturnsToStation;
	}
	
	private void OnTriggerEnter(Collider other) {
		FireTruck firetruck = other.gameObject.GetComponent<FireTruck>();
		Fireman fireman = other.gameObject.GetComponent<Fireman>();
		// A collider can carry both components, and then both the truck path and the character
		// path run.
		if (firetruck != null)
		{
			TryToReturnVehicleToStation(firetruck);
		}
		
		if (fireman != null)
		{
			ReturnCharacterToStation(other.gameObject, fireman.MyCharacter);
		}
	}
	
	private void TryToReturnVehicleToStation(FireTruck firetruck) {
		string error = null;
		if(!ReturnVehicleToStation(firetruck, out error)) {
			ActionLog.Instance.ShowAction(error, ActionLog.Type.Error);
		}
	}
	
	private void ManageVehicle(Vehicle vehicle)
	{
		// Vehicles that are not in the roster or already out are ignored, so repeated presses
		// dispatch only once.
		if(FreePlayController.Instance.VehicleRoster.ContainsKey(vehicle)) {
			if(FreePlayController.Instance.VehicleRoster[vehicle] == FreePlayController.RosterStatus.OnMission) {
				return;
			}
			FreePlayController.Instance.VehicleRoster[vehicle] = FreePlayController.RosterStatus.OnMission;
			DispatchVehicle(vehicle);
		}
	}
	
	private bool ReturnVehicleToStation(FireTruck truck, out string errorMessage) {
		errorMessage = null;
		
		// Trucks with patients aboard are refused with a localized error and stay in the world.
		if (truck.PatientsInVehicleAmount > 0) {
			errorMessage = Language.Get("ERROR_FP_RETURN_PATIENT_TO_FIRESTATION", "ErrorMessages");
			return false;
		}
		
		// FindFreeSlot is tested for being non-null, so this only checks that some slot is
		// available. The new model takes the first available slot, which can differ from the one
		// the truck left.
		if(FreePlayController.Instance.VehicleRoster.ContainsKey(truck.MyVehicle) && FindFreeSlot()) {
			ReturnCharactersInsideVehicleToStation(truck);
			
			FreePlayController.Instance.VehicleRoster[truck.MyVehicle] = FreePlayController.RosterStatus.OnStation;
			
			SpawnVehicleModel(truck.MyVehicle);
			// The truck object is destroyed at the end of this frame through DestroyInTime.
			StartCoroutine(DestroyInTime(truck.gameObject));
			return true;
		} else {
			errorMessage = "Unknown error occured.";
			return false;
		}
	}
	
	private void ReturnCharactersInsideVehicleToStation(FireTruck truck) {
		// Null entries pad FiremenInside up to the slot count, so they are skipped.
		foreach (Fireman fireman in truck.FiremenInside)
		{
			if (fireman == null) {
				continue;
			}
			
			Character character = fireman.MyCharacter;
			
			if (truck.IsCharacterInside(character))
			{
				if (FreePlayController.Instance.CharacterRoster.ContainsKey(character)) {
					FreePlayController.Instance.CharacterRoster[character] = FreePlayController.RosterStatus.OnStation;
				}
				
				truck.RemoveCharacterFromVehicle(character);
			}
		}
	}
	
	private void ReturnCharacterToStation(GameObject go, Character character) {
		// Only rostered characters are marked and removed; other characters stay in the scene.
		if (FreePlayController.Instance.CharacterRoster.ContainsKey(character)) {
			FreePlayController.Instance.CharacterRoster[character] = FreePlayController.RosterStatus.OnStation;
			StartCoroutine(DestroyInTime(go));
		}
	}
	
	private IEnumerator DestroyInTime(GameObject go) {
		// Defers destruction to the end of the frame in which the return was handled.
		yield return new WaitForEndOfFrame();
		Destroy(go);
	}
	
	private void DispatchVehicle(Vehicle vehicle)
	{
		// cmd.slot is read before the null check further down, so a dispatch needs an existing
		// model record for the vehicle.
		SpawnedVehicleModel cmd = _vehicles.Find( delegate(SpawnedVehicleModel model){ return model.vehicle == vehicle; } );
		VehicleEnterPoint enterPoint = cmd.slot.GetComponent<VehicleEnterPoint>();
		GameObject prefab = PrefabHolder.Instance.GetVehicleById(vehicle.Id);
		// Falls back to a fixed resource when no prefab is registered for the vehicle id.
		if(prefab == null) {
			prefab = Resources.Load("Test/VEHMOD") as GameObject;
		}
		GameObject newGo = Instantiate(prefab, enterPoint.transform.position, Quaternion.identity) as GameObject;
		
		FireTruck truck = newGo.GetComponent<FireTruck>();
		ModdedFireTruck modTruck = newGo.GetComponent<ModdedFireTruck>();
		// Modded trucks receive the standing model, the new truck's transform and the vehicle;
		// other trucks only get the vehicle assigned.
		if (modTruck != null) {
			modTruck.SetFireTruck(cmd.prefab, newGo.transform, vehicle);
		} else {
			newGo.GetComponent<FireTruck>().MyVehicle = vehicle;
		}
		if(cmd != null)
		{
			// The standing model is destroyed and its record dropped because the truck now
			// represents the vehicle, and the slot is freed below.
			Destroy(cmd.prefab);
			_vehicles.Remove(cmd);
		}
		enterPoint.Available = true;
		newGo.transform.LookAt(enterPoint.ExitWaypoint);
		// The door is flattened so it opens at once; CloseDoor waits one second and then scales it
		// back over one second.
		enterPoint.door.transform.localScale = new Vector3(1,1,0.2f);
		truck.SendCommand(Unit.CommandType.MoveTo, new Unit.CommandParameter(enterPoint.ExitWaypoint, null));
		StartCoroutine(CloseDoor(enterPoint.door));
		// A kinematic, gravity-free body with frozen rotation is added only when the prefab has no
		// Rigidbody.
		if(newGo.GetComponent<Rigidbody>() == null){
			Rigidbody body = newGo.AddComponent<Rigidbody>();
			body.freezeRotation = true;
			body.useGravity = false;
			body.isKinematic = true;
		}
		InstantiateCharactersInsideVehicle(truck, vehicle);
	}
	
	private IEnumerator CloseDoor(GameObject door) {
		yield return new WaitForSeconds(1f);
		if(door != null) {
			iTween.ScaleTo(door, new Vector3(1,1,1), 1f);
		}
	}
	
	private void InstantiateCharactersInsideVehicle(FireTruck fireTruck, Vehicle vehicle) {
		var firemen = new List<Fireman>();
		// Creates one inactive fireman per character riding in the vehicle and parents it to the
		// truck.
		foreach (Character character in vehicle.CharactersIn) {
			Fireman fireman = PrefabHolder.Instance.GetActionmodeCharacterByCharacter(character, vehicle);
			if (fireman == null) {
				Debug.LogError("No character found!");
				Debug.Break();
			}
			var go = Instantiate(fireman.gameObject) as GameObject;
			if (go.GetComponent<Rigidbody>() == null) {
				Rigidbody rigidbody = go.AddComponent<Rigidbody>();
				rigidbody.freezeRotation = true;
				rigidbody.useGravity = false;
			}
			Fireman newFireman = go.GetComponent<Fireman>();
			newFireman.MyCharacter = character;
			newFireman.gameObject.SetActive(false);
			newFireman.transform.parent = fireTruck.transform;
			firemen.Add(newFireman);
		}
		
		// Pads with nulls so the array length equals CharacterSlots; for example, two characters
		// in a four-slot vehicle give two firemen followed by two nulls.
		while (firemen.Count < vehicle.CharacterSlots) {
			firemen.Add(null);
		}
		
		fireTruck.FiremenInside = firemen.ToArray();
	}
	
	/// <summary>
	/// Callback for an asynchronously loaded model; it fills the oldest pending record and
	/// unsubscribes itself once no record is pending.
	/// </summary>
	private void SpawnModel (GameObject loaded)
	{
		// Dequeue needs a pending record; the handler is subscribed only while the queue is
		// non-empty.
		SpawnedVehicleModel record = _pendingModels.Dequeue();
		VehicleEnterPoint baseTransform = record.slot.GetComponent<VehicleEnterPoint>();
		baseTransform.Available = false;			
		loaded.transform.parent = baseTransform.transform;
		loaded.transform.position = baseTransform.transform.position;			 
		// Asynchronous models are turned 180 degrees around Y, while prefab models keep identity
		// rotation.
		loaded.transform.localRotation = Quaternion.Euler(0,180,0);
		record.prefab = loaded;
		if (_pendingModels.Count == 0) {
			ModelImporter.ObjectLoaded -= SpawnModel;
		}
	}
	
	private void SpawnVehicleModel(Vehicle vehicle) {
		// Takes the first available slot, whose transform the new record stores.
		VehicleEnterPoint baseTransform = FindFreeSlot();
		_vehicles.Add(new SpawnedVehicleModel());
		_vehicles[_vehicles.Count-1].vehicle = vehicle;
		_vehicles[_vehicles.Count-1].prefab = null;
		_vehicles[_vehicles.Count-1].slot = baseTransform.transform;
		
		GameObject prefab = PrefabHolder.Instance.GetVehicleModelPrefab(vehicle.ModelName);
		
		if (prefab == null) {
			ModdedFireTruck.LoadCustomVehicleModel(vehicle.PathToXml);
			// The model arrives later through SpawnModel; the slot is marked as taken now so
			// later vehicles skip it.
			baseTransform.Available = false;
			// Subscribes only when the queue goes from empty to non-empty, so SpawnModel is
			// attached once per batch and detaches itself when the batch is drained.
			if (_pendingModels.Count == 0) {
				ModelImporter.ObjectLoaded += SpawnModel;
			}
			_pendingModels.Enqueue(_vehicles[_vehicles.Count-1]);
			return;
		}
		
		GameObject newGo = Instantiate(prefab) as GameObject;
		newGo.transform.parent = baseTransform.transform;
		newGo.transform.position = baseTransform.transform.position;			 
		newGo.transform.localRotation = Quaternion.identity;
		_vehicles[_vehicles.Count-1].prefab = newGo;
		
		baseTransform.Available = false;
	}
	
	private void RemoveVehicleFromRoster(Vehicle vehicle)
	{
		// Frees the slot and destroys the model; the controller's roster entry is not changed
		// here.
		SpawnedVehicleModel cmd = _vehicles.Find( delegate(SpawnedVehicleModel model){ return model.vehicle == vehicle; } );
		
		if(cmd != null)
		{
			VehicleEnterPoint ep = cmd.slot.GetComponent<VehicleEnterPoint>();
			ep.Available = true;
			_vehicles.Remove(cmd);
			Destroy(cmd.prefab);
		}
	}
	
	private void RemoveCharacterFromRoster(Character character) {
		
	}
	
	private VehicleEnterPoint FindFreeSlot()
	{
		// Searches every VehicleEnterPoint in the scene and returns the first available one in
		// FindObjectsOfType order, or null.
		UnityEngine.Object[] candidates = UnityEngine.Object.FindObjectsOfType(typeof(VehicleEnterPoint));
		foreach (var candidate in candidates)
		{
			VehicleEnterPoint ep = candidate as VehicleEnterPoint;
			if(ep.Available)
			{
				return ep;
			}
		}
		return null;
	}
}
