using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class FireTruck : Unit {

	private enum Task {
		Nothing,
		MoveTo,
		Extinguish,
		StayPut
	}

	/// <summary>
	/// How many people this truck can transport in inside it's body
	/// </summary>
	public int vehicleCapacity;
	
	private Fireman[] _firemenInside;
	private NavigatingHose _attachedHydraulicHose;
	public Transform pressureAttachPoint;

	private bool _stopVehicle;
	
	private BurningObject _extinguishTarget;
	private Task currentTask;
	private Task nextTask;

	private Waterturret _turret;

	private bool goingAwayForSomething = false;
	public static event Action<FireTruck> UnitEnteredOrExittedVehicle;
	public static event Action<FireTruck> PatientPlacedOrRemovedFromVehicle;
	private Vector3 goAwayStartingPoint;

    /// <summary>
    /// Array of GameObects. The doors lead to equipment inside the vehicle. 
    /// Similiar to Medical equiptment and Fireman ExitAccess
    /// </summary>
    public GameObject[] accessDoors;
	/// <summary>
	/// Area in which firemen leaving the truck are placed.
	/// </summary>
	public BoxCollider spawnBox;
	/// <summary>
	/// The support vehicle identifier. The issue here, is, that support vehicles have no
	/// items like: VehicleModelname or Striping, so this id is used to link the support 
	/// vehicle to the asset controllers
	/// </summary>
	public string supportVehicleId;

    /// <summary>
    /// vehicle controlling the unit
    /// </summary>
    private Vehicle _vehicle;
	
	public FireTruck() { }

	public Vehicle MyVehicle { 
		get { return _vehicle; } 
		set {
			_vehicle = value;
			// Support units inside are counted into the new vehicle; assigning MyVehicle again
			// counts them again, because nothing is subtracted first.
			if(MyVehicle != null && MyVehicle.IsSupportUnit) {
				// Relies on Awake having created _firemenInside; setting the vehicle before Awake
				// would iterate a null array.
				foreach(Fireman firemen in _firemenInside) {
					if(firemen != null && firemen.isSupportUnit) {
						MyVehicle.IncreaseSupportUnitsIn();
					}
				}
			}
		}
	}

	private WaterSupply _waterSupply;

	private bool _isExitingPersonnel;
	public Fireman[] FiremenInside {
		get { return _firemenInside; }
		set { _firemenInside = value; }
	}
	public NavigatingHose AttachedHydraulicHose {
		get { return _attachedHydraulicHose; }
		set { _attachedHydraulicHose = value; }
	}

	public bool HasBeenCommandedAwayFromStart { get; set; }

	public bool StopVehicle {
		get { return _stopVehicle; }
		set { _stopVehicle = value; }
	}

	public bool GoingAwayForSomething {
		get {
			return goingAwayForSomething;
		}
	}

	public Vector3 GoAwayStartingPoint {
		get {
			return goAwayStartingPoint;
		}
	}

	public WaterSupply WaterSupply {
		get {
			return _waterSupply;
		}
	}

	public int PatientsInVehicleAmount { 
		get {
			int amount = 0;
			Stretcher[] stretchers = ContainedStretchers();
			if (stretchers != null)
			{
				foreach (Stretcher s in stretchers)
				{
					if (s.PatientCarried != null) 
						amount++;
				}
			}
			return amount;
		}
	}

	public int AmountOfFreePatientSlots {
		get {
			int amount = 0;
			Stretcher[] stretchers = ContainedStretchers();
			if (stretchers != null) {
				foreach (Stretcher s in stretchers) {
					if (s.PatientCarried == null)
						amount++;
				}
			}
			return amount;
		}
	}

	private int _maximumPatientsInVehicle;

	public int MaximumPatientsInVehicle {
		get {
			return _maximumPatientsInVehicle;
		}
		set {
			_maximumPatientsInVehicle = value;
		}
	}

	public List<AbstractPatient> PatientsInside {
		get {
			List<AbstractPatient> patientsInside = new List<AbstractPatient>();
			Stretcher[] stretchers = ContainedStretchers();
			if (stretchers != null)
			{
				foreach (Stretcher s in stretchers)
				{
					if (s.PatientCarried != null)
						patientsInside.Add(s.PatientCarried);
				}
			}
			return patientsInside;
		}
	}

	protected override void InitNavigationAgent() {
		if (gameObject.GetComponent<UnityNavMeshAgent2>() == null) {
			agent = gameObject.AddComponent<UnityNavMeshAgent2>();
		}
	}

	protected override bool SetNavigationAgent() {
		if (agent == null)
			return false;

		agent.WalkableMask = VehicleConfig.Instance.walkableMask;

		return base.SetNavigationAgent();
	}

	protected override void Awake() {
		base.Awake();

		if (VehicleConfig.Instance.useDestructableVehicles) {
			MakeVehicleDestructable();
		}

		//waterturret
		_turret = GetComponentInChildren<Waterturret>();

		Transform lights = transform.FindByName("Lights");
		if (lights != null) {
			foreach (Transform child in lights) {
				GameObject lightObject = child.gameObject;
				EmergencyLightsFlicker01 flicker = lightObject.GetComponent<EmergencyLightsFlicker01>();
				if (flicker == null)
					lightObject.AddComponent<EmergencyLightsFlicker01>();
			}
		}
		
		// Size is fixed from vehicleCapacity at Awake; changing vehicleCapacity later does not
		// resize the seats.
		_firemenInside = new Fireman[vehicleCapacity];
	}
	
	private void MakeVehicleDestructable(){
		BurningObject bo = GetComponent<BurningObject>();			
		if (bo == null){
			bo = gameObject.AddComponent<BurningObject>();					
		}
			
		bo.fireEffectPrefab = VehicleConfig.Instance.fireEffectPrefab;
		bo.mass = VehicleConfig.Instance.mass;
		bo.fullyAshedWhenMassReducedBy = VehicleConfig.Instance.fullyAshedWhenMassReducedBy;
		bo.burningMaterial = VehicleConfig.Instance.burningMaterial;
		bo.ashedObject = VehicleConfig.Instance.ashedObject;
		bo.maxTemperatureRise = VehicleConfig.Instance.maxTemperatureRise;
		bo.extinguishMethod = VehicleConfig.Instance.extinguishMethod;
		bo.ashing = VehicleConfig.Instance.ashing;
		bo.ashingUntilShowObject = VehicleConfig.Instance.ashingUntilShowObject;
		bo.changeMaterialWhenAshed = VehicleConfig.Instance.changeMaterialWhenAshed;
		
		gameObject.AddComponent<BurningVehicle>();
	}
	
	protected override void Start() {
		base.Start();
		if(MyVehicle == null) {
			MyVehicle = Config.BuyVehicleForDebugPurpose(gameObject.name);
		}
		
		_waterSupply = GetComponent<WaterSupply>();

        // Read once at start, so the maximum is the number of stretchers that are empty when the
        // truck spawns, not the total.
        MaximumPatientsInVehicle = AmountOfFreePatientSlots;

		if(AssetController.Instance.Station != null && !_vehicle.IsSupportUnit) {
			// Runs only for non-support units with a station present; _vehicle must be set by now,
			// which the debug purchase above makes sure of.
			float maxStationSpeed =  this.agent.Speed * 0.5f;
			float mainteinanceLevel =  AssetController.Instance.Station.GetMaintenanceLevel();
			// Caps speed by maintenance level: the cap loses up to half the base speed. With speed
			// 10 and level 60, 10 - (5 - 5*0.6) = 8; at level 100 the full speed stays, at level 0
			// half remains.
			agent.MaxSpeed(agent.Speed - (maxStationSpeed - maxStationSpeed * (mainteinanceLevel / 100)));
			Debug.Log("Maximum speed atm " + agent.Speed);
		}	

		agent.DestinationChanged += HandleDestinationChanged;
	}

	private void HandleDestinationChanged() {
		// Any destination other than the refill point cancels the going-back-to-station state, so
		// ReturnToStation must set the destination before IsGoingBackToStation.
		if (IsGoingBackToStation && agent.Destination != EnterExitPoint.Instance.GetRefillPoint().position) {
			IsGoingBackToStation = false;
		}
	}

	protected override void OnSelected(bool selected)
	{
		base.OnSelected(selected);
	}

	public void ExitPersonnel(CommandParameter param)
	{
		StartCoroutine(DoExitPersonnel(param));
	}

	public void ExitPerson(CommandParameter param, Character exitThisPerson)
	{
		// Guard blocks a single exit while any exit is running; ExitPersonnel has no such guard
		// and can run alongside.
		if(!_isExitingPersonnel)
			StartCoroutine(DoExitPersonnel(param, exitThisPerson));
	}

	/// <summary>
	/// Two passes: the first places each fireman outside and still needs the array entries, the
	/// second clears the seats afterwards, so a wait inside the first pass never sees a
	/// half-emptied array.
	/// </summary>
	private IEnumerator DoExitPersonnel(CommandParameter param, Character exitThisPerson = null)
	{
		_isExitingPersonnel = true;
		for (int i = 0; i < _firemenInside.Length; i++) {
			if (_firemenInside [i] != null)
			{
				if(exitThisPerson == null || exitThisPerson == _firemenInside[i].MyCharacter)
				{
					// Collider is solid while the spawn search runs so IsFreeSpawnpoint can skip
					// it by identity; it is made a trigger again in the second pass.
					_firemenInside[i].collider.isTrigger = false;
					// Waits for the spawn search, which can span several frames, and then reads
					// the result from the shared spawnPointHolder field.
					yield return StartCoroutine(GetSpawnPoint(_firemenInside[i]));
					_firemenInside [i].transform.position = spawnPointHolder;
					_firemenInside [i].transform.parent = null;
					_firemenInside [i].gameObject.SetActive (true);

					// ensure the fireman is not selected and also is not ignored anymore
					_firemenInside [i].Selected = false;
					IMovementAgent firemanAgent = _firemenInside [i].GetMovementAgent ();
					if (firemanAgent != null)
					{
						firemanAgent.Destination = _firemenInside [i].transform.position;
					}
					SelectionSystem.Instance.RemoveIgnoredUnit(_firemenInside[i]);

					// remove fireman from summary, if counted from summary
					if (MyVehicle != null && _firemenInside[i].MyCharacter != null) {
						MyVehicle.CharactersIn.Remove (_firemenInside[i].MyCharacter);
					} else if(MyVehicle != null && MyVehicle.IsSupportUnit) {
						MyVehicle.DecreaseSupportUnitsIn();
					}

					if(UnitEnteredOrExittedVehicle != null) {
						UnitEnteredOrExittedVehicle(this);
					}

					TweenAccessDoors();
					// With a single person requested, stops after the first match so one character
					// leaves even if it sits in several seats.
					if(exitThisPerson != null)
						break;
				}
			}
		}
		
		for (int i = 0; i < _firemenInside.Length; i++) {
			if (_firemenInside [i] != null) {
				if(exitThisPerson == null || exitThisPerson == _firemenInside[i].MyCharacter) {
					_firemenInside [i].collider.isTrigger = true;
					_firemenInside [i] = null;
				}
			}
		}

		_isExitingPersonnel = false;
	}

	private bool IsFreeSpawnpoint(Vector3 point, Fireman spawned)
	{
		Debug.DrawRay(point, Vector3.up, Color.red, 60.0f);
		// Casts a sphere of the fireman's radius from 1000 units above straight down through
		// everything but the Floor layer; any solid collider other than the fireman's own marks
		// the point as taken.
		float radiusOfSpawned = (spawned.GetComponent(typeof(IMovementAgent)) as IMovementAgent).Radius;
		Ray downRay = new Ray(point + 1000.0f * Vector3.up, Vector3.down);
		LayerMask searchMask = ~(1 << LayerMask.NameToLayer("Floor"));
		RaycastHit[] hits = Physics.SphereCastAll(downRay, radiusOfSpawned, float.PositiveInfinity, searchMask);
		foreach (RaycastHit hit in hits) {
			if(!hit.collider.isTrigger && hit.collider != spawned.collider) {
				return false;
			}
		}
		return true;
	}

	private Vector3 spawnPointHolder;

	/// <summary>
	/// Tries the box centre first, then scans a grid of cells one radius wide, spreading out from
	/// the middle. Example: a box 4 by 6 with radius 0.5 gives 8 by 12 cells of 0.5.
	/// </summary>
	private IEnumerator GetSpawnPoint(Fireman spawned) {
		
		IMovementAgent spawnedAgent = spawned.GetComponent(typeof(IMovementAgent)) as IMovementAgent;
		if(spawnedAgent == null) {
			Debug.LogError("Could not found any component which implements the IMovementAgent interface!");
			yield break;
		}
		
		float radiusOfSpawned = spawnedAgent.Radius;
		
		Debug.Log("radiusOfSpawned: " + radiusOfSpawned);

		Vector3 pos = Vector3.zero;
		
		//convert into global space
		if(IsFreeSpawnpoint(spawnBox.transform.TransformPoint(pos), spawned)) {
			spawnPointHolder = spawnBox.transform.TransformPoint(pos);

		} else {
			//otherwise, if the player is crazy and parked the vehicles in a complicated way, search for the closes spawnpoint
			int xdivcount = Mathf.FloorToInt(spawnBox.size.x / radiusOfSpawned);
			int zdivcount = Mathf.FloorToInt(spawnBox.size.z / radiusOfSpawned);
			
			Debug.Log("xzdiv: " + xdivcount + ", " + zdivcount);
			
			float xdivsize = spawnBox.size.x / xdivcount;
			float zdivsize = spawnBox.size.z / zdivcount;
			
			Debug.Log("xzdivsize: " + xdivsize + ", " + zdivsize);
			
			Vector3 newPos = new Vector3();

			//start from the middle
			int zstart = zdivcount / 2;
			int xstart = xdivcount / 2;

			bool changez = false;
			bool changex = false;

			int x = xstart;
			int z = zstart;


			for(int zdiv = 0; zdiv < zdivcount; zdiv++) {
				
				if(changez) {
					// Alternates sides of the middle row: zdiv 0,1,2,3 gives z = mid, mid, mid-1,
					// mid+1, so the same row can be tested twice.
					z = zstart + (zdiv / 2);
				} else {
					z = zstart - (zdiv / 2);
				}

				// changex keeps its state across rows, so the starting side of the x sweep
				// alternates from row to row.
				changez = !changez;

				for(int xdiv = 0; xdiv < xdivcount; xdiv++) {
					
					if(changex) {
						x = xstart + (xdiv / 2);
					} else {
						x = xstart - (xdiv / 2);
					}

					changex = !changex;

					// Cell indices are turned into box-local coordinates centred on the box; the y
					// of the centre point is kept.
					newPos.Set(x * xdivsize - spawnBox.size.x / 2 ,
										 pos.y,
										 z * zdivsize - spawnBox.size.z / 2);
					
					//convert into global space
					if(IsFreeSpawnpoint(spawnBox.transform.TransformPoint(newPos), spawned)) {
						spawnPointHolder = spawnBox.transform.TransformPoint(newPos);
						yield break;
					}

				}
				// Yields once per row so a full search is spread over frames instead of stalling
				// one.
				yield return 0;
			}
			
			//no free anywhere!? other player parked so? default set, the fireman stays in the body of the vehicle
			spawnPointHolder = spawnBox.transform.TransformPoint(pos);
		}

	}
	
	/// <summary>
	/// Fills the first empty seat only; with all seats taken the call does nothing, so callers
	/// should check RoomForFireman first.
	/// </summary>
	public void EnterFireman(Fireman fireman) {
		for (int i = 0; i < _firemenInside.Length; i++) {
			if (_firemenInside [i] == null) {
				_firemenInside[i] = fireman;
				// ensure the fireman is not selected and also is not ignored anymore
				_firemenInside [i].Selected = false;
				_firemenInside [i].transform.parent = transform;
				_firemenInside [i].gameObject.SetActive (false);
				// Non-support vehicles record the character, support vehicles only bump a counter;
				// ExitPersonnel undoes this by checking the character.
				if(MyVehicle != null && !MyVehicle.IsSupportUnit) {
					MyVehicle.CharactersIn.Add (fireman.MyCharacter);
				} else if(MyVehicle != null && MyVehicle.IsSupportUnit) {
					MyVehicle.IncreaseSupportUnitsIn();
				}

				if(UnitEnteredOrExittedVehicle != null) {
					UnitEnteredOrExittedVehicle(this);
				}

				TweenAccessDoors();
				break;
			}
		}
	}
	
	public bool RoomForFireman(){
		for (int i = 0; i < _firemenInside.Length; i++) {
			if (_firemenInside [i] == null) {
				return true;
			}
		}
		return false;
	}

	public void RemoveCharacterFromVehicle(Character character){
		if(!IsCharacterInside(character)){
			return;
		}
		// Reached only when IsCharacterInside was true, which means MyVehicle is not null.
		MyVehicle.CharactersIn.Remove(character);
		for (int i = 0; i < FiremenInside.Length; i++) {
			if (FiremenInside[i] != null && FiremenInside[i].MyCharacter == character) {
				//Destroy the Fireman and Firemen array reference
				Destroy(FiremenInside[i]);
				FiremenInside[i] = null;
			}
		}
	}

	public void UpdateEvent() {
		if(PatientPlacedOrRemovedFromVehicle != null) {
			PatientPlacedOrRemovedFromVehicle(this);
		}
	}

	private void Update() {
		//if the attached hose gets destroyed (destroyed through collision for example), the FireTruck still has reference to the hose
		if (_attachedHydraulicHose && !_attachedHydraulicHose.gameObject.activeInHierarchy)
			_attachedHydraulicHose = null;
			
		//if the vehicle is connected to a hydrant, he can't do anything until he is seperated, so he stops any command heor she has
		if ((this.WaterSupply && this.WaterSupply.AttachedMainCoupler) || _attachedHydraulicHose) {
			currentTask = Task.Nothing;
		}

		//stop driving path
		if(!CheckIfNothingIsConnected()) {
			// Ends the path only while following one with a waypoint system present.
			if(followingWaypoint && waypointSystem != null) {
				waypointSystem.DoneWithThePath();
				followingWaypoint = false;
			}
		}


	}

	private void FixedUpdate() {
		MoveToTask();
		ExtinguishTask();
		WaterSupplyIndicator();

		if(CheckIfNothingIsConnected()) {
			// Free trucks get priority 2, connected ones 1, which changes how agents give way
			// while the truck is tied down.
			GetMovementAgent().Priority = 2;
		} else {
			GetMovementAgent().Priority = 1;
		}
		
	}

	/// <summary>
	/// checks if the given character is inside this fire truck
	/// </summary>
	/// <returns><c>true</c> if this instance is character inside the specified character; otherwise, <c>false</c>.</returns>
	/// <param name="character">Character.</param>
	public bool IsCharacterInside(Character character){
		return character != null && MyVehicle != null && MyVehicle.CharactersIn.Contains(character);
	}

	private void MoveToTask() {
		if (currentTask == Task.MoveTo) {
			if (nextTask == Task.Extinguish) {
				MoveToExtinguish();
			} else if (wayPointFollow) {
				MoveToWayPoint();
			}
		}
	}
	
	private void MoveToExtinguish() {
		Vector3 pos = _extinguishTarget.transform.position;
		
		if (_extinguishTarget.extinguishMethod.useAlternativeDetection)
		{
			RaycastHit colliderInSight = new RaycastHit();

			Vector3 muzzlePos = _turret.gameObject.transform.position;
			Vector3 direction = (pos - muzzlePos);
			// Vehicles, characters, burning objects and extinguishant are excluded from the
			// line-of-sight ray so only scenery can block the turret.
			int layerMask = (1 << LayerMask.NameToLayer("Vehicle") | 
			                (1 << LayerMask.NameToLayer("Character") | 
			                 (1 << LayerMask.NameToLayer("BurningObject") | 
			                  (1 << LayerMask.NameToLayer("Extinguishant")))));

			bool hit = Physics.Raycast(muzzlePos, direction, out colliderInSight, _turret.ExtinguishingDistance, ~layerMask);
			Debug.DrawLine(muzzlePos, colliderInSight.point);

			Vector3 hitdirection = Vector3.zero;
			float hitdot = 0;
			if (hit) {
				hitdirection = colliderInSight.point - pos;
				Vector3 muzzledirection = muzzlePos - pos;
				// A non-negative dot means the blocker lies on the muzzle side of the target; if
				// it is also outside the target's bounds the shot is treated as blocked and the
				// truck keeps driving.
				hitdot = Vector3.Dot (muzzledirection, hitdirection);
			}

			pos.y = transform.position.y;
			float dist = (pos - transform.position).magnitude;
			
			if (hit && !CollisionCheck(hitdirection, _extinguishTarget.transform.lossyScale) && hitdot >= 0)
			{
				//not in reach if the player got sneaky!
			}
			else if (dist <= _turret.ExtinguishingDistance &&
			    dist > _turret.ExtinguishingDistance*0.35f)
			{
				StartExtinguishing();
			}
		}
		else
		{
			pos.y = transform.position.y;
			float distance = (pos - transform.position).magnitude;
			if (distance <= _turret.ExtinguishingDistance &&
			    distance > _turret.ExtinguishingDistance*0.35f)
			{
				StartExtinguishing();
			}
		}
	}

	/// <summary>
	/// True when the point lies within half the size on each axis, an axis-aligned box test that
	/// ignores rotation.
	/// </summary>
	private bool CollisionCheck(Vector3 vector, Vector3 size) {
		float xdistance = Mathf.Abs(vector.x);
		float ydistance = Mathf.Abs(vector.y);
		float zdistance = Mathf.Abs(vector.z);

		if (size.x / 2 > xdistance && 
		    size.y / 2 > ydistance && 
		    size.z / 2 > zdistance) {
			
			return true;
		}
		return false;
	}

	private void StartExtinguishing() {
		agent.Stop();
		currentTask = Task.Extinguish;
		nextTask = Task.Nothing;
	}
	
	
	private void MoveToWayPoint() {

		agent.Destination = wayPoint;

		// Within 1 unit the next waypoint is requested; the task ends only when none is left and
		// the truck is within 0.2.
		if(Vector3.Distance(transform.position, wayPoint) <= 1.0f) {
			if(!waypointSystem.GetAnotherWayPoint(wayPointIndex, this) && Vector3.Distance(transform.position, wayPoint) <= 0.2f) {
				currentTask = Task.Nothing;
			} else {
				agent.Destination = wayPoint;
			}
		}		
	}
	
	private void ExtinguishTask() {
		if (currentTask == Task.Extinguish) {
			if (_turret)
			{
				// A target cooled below 80% of its smoking temperature counts as put out, as does
				// a lost target or a supply that says stop.
				if(!_extinguishTarget || 
				   _extinguishTarget.temperature < _extinguishTarget.burningMaterial.smokingTemperature * 0.8f || 
				   _waterSupply.stopExtinguishing) {

					_extinguishTarget = null;
					_turret.Target = null;
					currentTask = Task.Nothing;
					nextTask = Task.Nothing;

					if(!_waterSupply.stopExtinguishing) {
						List<Collider> colliderList = new List<Collider>();
						
						colliderList.AddRange(Physics.OverlapSphere(transform.position, _turret.ExtinguishingDistance));
						// Sorts by distance, but the later pick uses highest temperature only, so
						// order just breaks ties toward the nearest.
						colliderList.Sort((x, y) => maxCamera.OverOneOrZero((Vector3.Distance(x.transform.position, transform.position) - 
						                                                             Vector3.Distance(y.transform.position, transform.position))));

						float highestTemperature = 0;
						BurningObject burningobject = null;
						
						foreach(Collider collider in colliderList) {
							BurningObject bo = collider.GetComponent<BurningObject>();
							//take the object with the highest temperature
							if(bo && bo.temperature > highestTemperature && bo.temperature >= bo.burningMaterial.smokingTemperature) {
								burningobject = bo;
								highestTemperature = bo.temperature;
							}
						}
						
						if(burningobject != null) {
							Extinguish(new CommandParameter(burningobject.transform.position, burningobject.gameObject));
						}
					}
				}
				_turret.Target = _extinguishTarget;
				
				if(_extinguishTarget) {
					//rotate to target
					
					//rotate
					tmpVec.Set(transform.forward.x, 0, transform.forward.z);
					tmpVec2 = (_extinguishTarget.transform.position - transform.position).normalized;
					tmpVec2.y = 0;
					
					// Turns the truck in place only when the target is more than 100° off its
					// heading, presumably where the turret cannot aim.
					if (Vector3.Angle(tmpVec, tmpVec2) > 100.0f) {
						transform.forward = Vector3.RotateTowards(transform.forward, tmpVec2, agent.AngularSpeed * Mathf.Deg2Rad * Time.deltaTime, 0.0f);

					}
				}
			}
		} else if(_turret && _turret.Target) {
			_turret.Target = null;
		}
	}

	private Vector3 tmpVec;
	private Vector3 tmpVec2;

	private bool wayPointFollow = false;
	private int wayPointIndex;
	private Vector3 wayPoint;

	private float _waterSupplyIndicatorBlinkTimer;
	private float _waterSupplyAmount;
	private bool waterSoundPlayed = false;

	private void WaterSupplyIndicator() {
		//disable if water supply component is gone
		if (_waterSupply == null)
			return;

		//nothing changed
		if(!GUIActionMode.Instance.IsWaterIndicatorActive(this) && _waterSupply.waterAmount >= _waterSupply.StartingWaterAmount)
			return;

		if(GUIActionMode.Instance.IsWaterIndicatorActive(this) && _waterSupply.waterAmount >= _waterSupply.StartingWaterAmount && CheckIfNothingIsConnected())
		{
			GUIActionMode.Instance.DisableWaterIndicator(this);
		}

		if (_waterSupply.waterAmount < _waterSupply.StartingWaterAmount || !CheckIfNothingIsConnected()) {
			float waterAmount;
			
			//ui framework cannot handle infinity 
			if (_waterSupply.startingWaterAmount == float.PositiveInfinity || _waterSupply.waterAmount == float.PositiveInfinity) {
				waterAmount = 1.0f;
			} else {
				waterAmount = _waterSupply.waterAmount / _waterSupply.StartingWaterAmount;
			}
			
			GUIActionMode.Instance.UpdateWaterMeter(this, waterAmount);
			
			waterAmount = _waterSupply.waterAmount / _waterSupply.StartingWaterAmount;
			
			//blink if close to empty.
			if (waterAmount <= VehicleConfig.Instance.waterSupplyAmountNeededToBlink && _waterSupplyAmount > waterAmount) {
				
				if (_waterSupplyIndicatorBlinkTimer < Time.time) {
					
					if(GUIActionMode.Instance.IsWaterIndicatorActive(this)) {
						GUIActionMode.Instance.DisableWaterIndicator(this);
					} else {
						GUIActionMode.Instance.AddWaterTankIndicator(this);	
					}
					
					//+ no need to calculate time twice
					_waterSupplyIndicatorBlinkTimer = Time.time + VehicleConfig.Instance.waterSupplyIndicatorBlinkTime;
				}

				// Warning voice and log line play once per low phase; the flag is reset only when
				// the indicator is shown again above the threshold or while filling.
				if(!waterSoundPlayed) {
					waterSoundPlayed = true;
					ActionLog.Instance.ShowAction(GetVehicleName() + " " + Language.Get("ACTIONMESSAGE_AM_WATERLEVEL_LOW_01", "ActionLog"));

					SoundManager.Instance.PlayVoice(SoundManager.VoiceEvent.WaterTankLow);
				}


			} else if (!GUIActionMode.Instance.IsWaterIndicatorActive(this)) {
				//not near empty? then show tankstate

				if(waterAmount > VehicleConfig.Instance.waterSupplyAmountNeededToBlink || _waterSupplyAmount <= waterAmount) {
					GUIActionMode.Instance.AddWaterTankIndicator(this);	
					waterSoundPlayed = false;
				}
			}
			
			_waterSupplyAmount = waterAmount;
		}

		
	}

	/// <summary>
	/// Checks if vehicle has any connections (water supply or hydraulic hose), that disable moving the vehicle
	/// </summary>
	/// <returns><c>false</c> when any connection is active <c>true</c> if no connection is active</returns>
	public bool CheckIfNothingIsConnected() {
		if (!this.WaterSupply || !this.WaterSupply.AttachedMainCoupler) {
			if(!_attachedHydraulicHose) {
				return true;
			}
		}
		return false;
	}
	private BurningObject tooCloseToBurningObject = null;
	public void TellFireTruckToBackOff(Vector3 position, BurningObject burningObject) {
		// The message repeats at most once per 3 seconds, with the pending Invoke acting as the
		// cooldown; the empty method exists only as that Invoke target.
		if(!IsInvoking("AllowTellPlayerToBackOffFireTruck") && Vector3.Distance(position, transform.position) < 4) {

			tooCloseToBurningObject = burningObject;
			ActionLog.Instance.ShowAction(GetVehicleName() + " : " + Language.Get("TOOLTIP_VEHICLE_ON_FIRE", "IngameTooltips"));
			Invoke("AllowTellPlayerToBackOffFireTruck", 3.0f);

		} 
		//only disable invoke if the player driveto-ed back loin from the burning object so it is no problem anymore
		else if(IsInvoking("AllowTellPlayerToBackOffFireTruck") && Vector3.Distance(position, transform.position) > 4 && tooCloseToBurningObject == burningObject) {
			tooCloseToBurningObject = null;
			CancelInvoke("AllowTellPlayerToBackOffFireTruck");
		}
	}

	protected void AllowTellPlayerToBackOffFireTruck() {
	}

	public override void SendCommand(Unit.CommandType type, CommandParameter param)
	{
		goingAwayForSomething = false;
		base.SendCommand(type, param);

		// Remeber this fire truck has been commanded away from its start position.
		// This allows us to test if the player has move the vehile before attempting to pickup or 
		// drop off personnel
		if (agent.Enabled)
			HasBeenCommandedAwayFromStart = true;
	}

	/// <summary>
	/// send command to fire truck to leave next waypoint
	/// </summary>
	/// <param name="param">Destination</param>
	public void MoveTo(CommandParameter param) {
		if (CheckIfNothingIsConnected() && !_stopVehicle) {
			//Send to skid action needs to know if the fire truck is following a path
			if(!param.wayPoint && followingWaypoint && waypointSystem != null || 
			    param.wayPoint && followingWaypoint && waypointSystem != null && waypointSystem != param.WaypointSystem) {
				waypointSystem.DoneWithThePath();
				followingWaypoint = false;
			}

			agent.Enabled = true;
			agent.Destination = param.point;

			wayPoint = param.point;
			wayPointFollow = param.wayPoint;
			wayPointIndex = param.id;
			waypointSystem = param.WaypointSystem;

			if(wayPointFollow) {
				followingWaypoint = true;
			}
			currentTask = Task.MoveTo;
			nextTask = Task.Nothing;
		} else if(param.WaypointSystem != null) {
			param.WaypointSystem.DoneWithThePath();
		}
	}
	
	/// <summary>
	/// send command to fire truck to extinguish next target
	/// </summary>
	/// <param name="param">Parameter</param>
	public void Extinguish(CommandParameter param) {
		if(_turret) {
			print("TruckExtinguish");
			currentTask = Task.MoveTo;
			nextTask = Task.Extinguish;
			_extinguishTarget = param.target.GetComponent<BurningObject>();
			if (CheckIfNothingIsConnected() && !_stopVehicle) {
				agent.Enabled = true;
				//line instead of dot

				if(Vector3.Distance(transform.position, _extinguishTarget.transform.position) > _turret.ExtinguishingDistance*0.8f ) {
					agent.Destination = _extinguishTarget.transform.position;
				} else {
					Vector3 tpos = _extinguishTarget.transform.position;
					Vector3 mypos = transform.position;
					tpos.y = mypos.y;

					// Example: range 20 and target 10 away gives a move of 16 - 10 = 6 units
					// further from the target.
					Vector3 extinguishPosition = mypos + (_turret.ExtinguishingDistance * 0.8f - (mypos - tpos).magnitude) * (mypos - tpos).normalized;
					agent.Destination = extinguishPosition;

				}
			}
		}
	}

	/// <summary>
	/// Sets the destination before the flag; HandleDestinationChanged would otherwise clear it.
	/// </summary>
	public void ReturnToStation(CommandParameter ParamedicKit) {
		Transform spawnPointTransform = EnterExitPoint.Instance.GetRefillPoint();
		agent.Enabled = true;
		agent.Destination = spawnPointTransform.position;
		goingAwayForSomething = false;
		IsGoingBackToStation = true;
	}

	public void TransportToHospital(CommandParameter param) {
		Debug.Log("FireTruck.TransportToHospital");
		agent.Enabled = true;
		agent.Destination = EnterExitPoint.Instance.GetPatientTransformPoint().position;
		currentTask = Task.MoveTo;

		goingAwayForSomething = true;
		goAwayStartingPoint = transform.position;
	}

	public void RefillWater(CommandParameter param) {
		Debug.Log("FireTruck.RefillWater");
		agent.Enabled = true;
		agent.Destination = EnterExitPoint.Instance.GetRefillPoint().position;
		currentTask = Task.MoveTo;

		goingAwayForSomething = true;
		goAwayStartingPoint = transform.position;
	}

	public override Command[] GetAvailableCommands() {

		List<Command> commands = new List<Command>();
		
		Command[] unitSpecificCommands = base.GetAvailableCommands();
		commands.AddRange(unitSpecificCommands);
		

		// adding dismiss command. Not included in base GetAvailableCommands(), because it dosent acted emergency situations
		if(GameManager.Instance.CurrentGameState == GameMode.FreePlay) {
			commands.Add(new Command(CommandType.ReturnToStation, new CommandParameter(transform.position, gameObject)));
		}

		if(_turret && CheckIfNothingIsConnected() && !_stopVehicle) {
			// Extinguish is added only when not already present and water or extinguishant
			// remains; otherwise every Extinguish command is removed, including the base one.
			if(!commands.Exists(rtmd => rtmd.type == CommandType.Extinguish) &&
			   ( _waterSupply.waterAmount > 0f || _turret.extinguisher.includedExtinguishant > 0f )) {
				commands.Add(new Command(CommandType.Extinguish, null));
			} else {
				commands.RemoveAll(cmd => cmd.type == CommandType.Extinguish);
			}
		}
		
		bool containsAFireman = false;
		for(int i = 0; i < _firemenInside.Length; i++) {
			if(_firemenInside[i] != null) {
				containsAFireman = true;
				break;
			}
		}

		// Exit is offered only for a selected truck standing still with someone inside.
		if(containsAFireman && Selected && !IsVehicleMoving()) {
			//add exit command to list
			if (!commands.Exists (rtmd => rtmd.type == CommandType.ExitPersonnel)) {
				commands.Add (new Command (CommandType.ExitPersonnel, null));
			}
		} else {
			// EVO-192 remove for this fire truck only
			commands.RemoveAll(cmd => cmd.type == CommandType.ExitPersonnel);
		}

		bool hasPatientInside = false;
		Stretcher [] stretchers = ContainedStretchers();
		if (stretchers != null) {
			foreach (Stretcher s in stretchers) {
				if (s.PatientCarried) {
					hasPatientInside = true;
					break;
				}
			}
		}

		if (hasPatientInside && Selected && !IsVehicleMoving()) {
			//add exit command to list
			
			if (!commands.Exists (rtmd => rtmd.type == CommandType.TransportToHospital)) {
				commands.Add (new Command (CommandType.TransportToHospital, null));
			}
		} else {
			// EVO-192 remove for this fire truck only
			commands.RemoveAll(cmd => cmd.type == CommandType.TransportToHospital);
		}
		if(GetComponent<WaterSupply>() && CheckIfNothingIsConnected()){
			commands.Add(new Command(CommandType.RefillWater, null));
		}
		
		
		return commands.ToArray();
	}

	
	private bool IsVehicleMoving()
	{
		if(agent.Velocity.magnitude > 0 && agent.Enabled) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns null, not an empty array, when there is no container or no stretchers; callers must
	/// check for null.
	/// </summary>
	public Stretcher[] ContainedStretchers ()
	{
		Stretcher[] containedStretchers = null;
		//Get all potential CarryableObjectContainers
		CarryableObjectContainer searchCO = GetComponentInChildren<CarryableObjectContainer> ();
		//Hand them over to the Stretcher types so we can manipulate the display over time
		if (searchCO)
		{
			//For Stretchers only
			List<CarryableObject> searchList = searchCO.AllObjects ().FindAll (co => co.GetType () == typeof(Stretcher));
			List<Stretcher> tempStretchers = new List<Stretcher> ();
			//Fill the array:
			for (int i = 0; i < searchList.Count; i++)
			{
				Stretcher stretcher = searchList[i] as Stretcher;
				if (stretcher)
					tempStretchers.Add (stretcher);
			}
			if (tempStretchers.Count > 0)
			{
				containedStretchers = tempStretchers.ToArray();
			}
		}
		return containedStretchers;
	}

	public static void SetTextureRecursively(GameObject go, Texture texture, string materialName = null, bool includeCurrent = true){
		if (go == null || texture == null) {
			return;
		}
		//Set current object:
		if (includeCurrent) {
			//The GO itself conatains the source material that should be searched
			go.transform.renderer.material.mainTexture = texture;
		}
		if (materialName == null) {
			//get Default base material, with corresponding name
			materialName = go.transform.renderer.material.name;
		}

		//Search for all transformations in go
		foreach (Transform tr in go.transform) {
			Renderer render = tr.renderer;
			if (render != null) {
				Material mat = render.material;
				if (mat != null) {
					// Contains already covers Equals; a null materialName from the first call is
					// replaced by the root's material name, so the root must have a renderer.
					if (mat.name.Contains (materialName) || mat.name.Equals (materialName)) {
						//apply the texture only on a certain object. So, we can separate ego elements from the truck:
						render.material.mainTexture = texture;
						// Queue 2501 draws just after the default geometry queue.
						render.material.renderQueue = 2501;
					}
				}
			}
			//So we can get more than one element searching through materials:
			SetTextureRecursively (tr.gameObject, texture, materialName, false);
		}
	}

	public static GameObject GetVehicleModelByGameObject(GameObject vehicleGO, Vehicle vehicle = null){
		string searchStr = string.Empty;
		FireTruck ft = vehicleGO.GetComponent<FireTruck>();
		if(ft != null && vehicle == null){
			vehicle = ft.MyVehicle;
			if(vehicle == null){
				vehicle = AssetController.Instance.GetVehicleById(ft.supportVehicleId);
			}
		}
		// Without a vehicle from any source there is no model to look up.
		if(vehicle == null){
			return null;
		}
		
		//Get ModelName if set, otherwise use the vehicles type
		if (!string.IsNullOrEmpty(vehicle.ModelName)){
			searchStr = vehicle.ModelName;
		}else{
			searchStr = vehicle.Type.ToString();
		}

		//FindByName: searchingActive, activeOnly
		Transform modelGameObjectTransform = vehicleGO.transform.FindByName(searchStr, ft != null, false);
		if(modelGameObjectTransform == null){
			return null;
		}
		return modelGameObjectTransform.gameObject;
	}

	public static Texture GetTextureByVehicle(Vehicle vehicle, int stripingIndex = -1){
		if (vehicle == null || vehicle.IsSupportUnit) {
			return null;
		}
		if(AssetController.Instance.ModelTextures == null){
			Debug.LogError("No textures loaded for " + vehicle.ModelName + " check \"Resources/Textures/Vehicles\". ");
			return null;
		}
		
		if(stripingIndex < 0){
			// Striping counts from 1, the texture list from 0.
			stripingIndex = vehicle.Striping - 1;
		}
		return AssetController.Instance.ModelTextures[vehicle.ModelName][stripingIndex];
	}

	public string GetVehicleName() {
		//shows license plate
		string vehicleName = MyVehicle.UnitType;
		if(MyVehicle.Data != null) {
			// Vehicle id is padded to two digits, for example 7 gives "-07".
			vehicleName += "-" + MyVehicle.Data.GetAsInt("vehicleid", 0).ToString("D2");
		}
		return vehicleName;
	}

	protected override void OnDisable()
	{
		base.OnDisable ();
		if(GUIActionMode.Instance != null) {
			GUIActionMode.Instance.RemoveWaterIndicator(this);
		}
	}

	protected override void OnDestroy()
	{
		// unregister owned event handler, to prevent warnings concerning actions handlers not removed properly
		base.OnDestroy();
		agent.DestinationChanged -= HandleDestinationChanged;
	}

	public int GetFiremenInsideAmount()
	{
		int count = 0;
		Fireman[] currFiremen = System.Array.FindAll(_firemenInside, (obj) => obj != null);
		if(currFiremen != null)
		{
			count = currFiremen.Length;
		}
		return count;

	}
	//Opens the right doors of any vehicle:
	private void TweenAccessDoors()
	{
		// search source and add to cather, if missing
		if(accessDoors != null && accessDoors.Length > 0)
		{
			// calc current index:
			int curFiremenAmount = GetFiremenInsideAmount();
			// fit to index
			int curIndex = Mathf.Clamp(curFiremenAmount - 1, 0, accessDoors.Length - 1);
			// load componente from index
			ContainerDoor cDoor = accessDoors[curIndex].GetComponent<ContainerDoor>();
			// exit if missing
			if (cDoor != null)
			{
				// open all doors from door container
				cDoor.OpenDoor();
			}
		}
	}
}
