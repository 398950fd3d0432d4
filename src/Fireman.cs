/*
 * Turns player commands into a pair of tasks for a firefighter unit: CurrentTask, usually a MoveTo
 * that approaches the target, and NextTask, the action to run there (pick up, attach hose,
 * extinguish, examine and so on). FixedUpdate calls Update on both tasks every physics step, and
 * also watches for a unit running in place near its destination. Update watches the hose the unit
 * is laying and pulls the unit back along it when it is stretched past its length, runs a sound
 * cooldown timer, and walks the unit out of a vehicle it has collided with. Movement speed comes
 * from the character's fitness level through Config. While OtherCarriedObject is set, the unit's
 * agent is disabled, and both commands and available commands go to that object instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Fireman : Unit
{
	/// <summary>
	/// Set only through MyCharacter, which also attaches the name tooltip.
	/// </summary>
	private Character _character;
	
	private SupportCharacter _supportCharacter;

	public Transform carriedObjectAttachPoint;
	
	public CarryableObject carriedObject;

	public NavigatingHose currentHose;

	public bool isSupportUnit;
	
	public string supportCharacterId;

	public string[] carryableObjectTypes;

	/// <summary>
	/// Halved to give the MoveTo stopping distance for container pickups and hose attaching; the
	/// default 3 gives 1.5.
	/// </summary>
	public float containerPickupDistance = 3f;

	public float detachHoseDistance = 1f;

	/// <summary>
	/// Halved for the approach before placing an object into a container.
	/// </summary>
	public float placeDistance = 3f;

	public float getInDistance = 3f;

	public float examiningTime = 5f;

	public float healTime = 10f;

	public float triageTime = 5f;

	public float healingHealthAddition = 5f;

	/// <summary>
	/// Set by MoveToAHoseStuckPoint and cleared in Update once the hose has length to spare again,
	/// so an overstretched hose starts only one retreat rather than one per frame.
	/// </summary>
	public bool returnBack;

	private CarryableObject _otherCarriedObject;

	/// <summary>
	/// Set by SetupSupplyhose and cleared at the start of every SendCommand.
	/// </summary>
	public bool attachCouplerOnPickup;

	/// <summary>
	/// Base walking speed taken from Config.speedByLevel; SetRunningFireman doubles it while
	/// running.
	/// </summary>
	private float _speedByRank;

	private float runningSpeed;

	public int soundWaitingTime = 2;

	/// <summary>
	/// Update adds frame time to this; while the total is below soundWaitingTime, soundIsOnCoolDown
	/// stays true.
	/// </summary>
	public float playSoundTimer;

	public bool soundIsOnCoolDown;

	/// <summary>
	/// Position captured when a stationary-running check is scheduled, and zeroed when the check is
	/// cancelled.
	/// </summary>
	private Vector3 lastPosition = Vector3.zero;


	public Character MyCharacter
	{
		get
		{
			return _character;
		}
		set
		{
			// The value must be non-null, since its first and last name are read at once for the
			// tooltip.
			_character = value;

			string name = _character.FirstName + " " + _character.LastName;
			// A new ShowTooltip component is added on each assignment, placed with offset (0, 50).
			ShowTooltip shO = this.gameObject.AddComponent<ShowTooltip>();
			shO.SetTooltip(gameObject,name,new Vector2(0,50));
		}
	}

	public SupportCharacter CurrentSupportCharacter
	{
		get
		{
			return _supportCharacter;
		}
		set
		{
			_supportCharacter = value;
		}
	}

	public CarryableObject OtherCarriedObject
	{
		get
		{
			return _otherCarriedObject;
		}
		set
		{
			// Comparing with the current value keeps a repeated assignment from toggling the
			// agent; a non-null object disables the agent, and null enables it again.
			if (_otherCarriedObject != value)
			{
				agent.Enabled = value != null ? false : true;
				_otherCarriedObject = value;
			}
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();

		// Order matters: InitDebugCharacter must supply a character before InitCharacterSpeed
		// reads its fitness level, and support units skip both and use the default level.
		InitDebugCharacter();
		InitSupportCharacter();
		InitCharacterSpeed();
	}

	protected void InitCharacterSpeed()
	{
		int index = Config.defaultLevelIndex;
		if (!isSupportUnit)
		{
			index = _character.GetFitnessLevelIndex();
		}
		_speedByRank = Config.speedByLevel[index];
		SetFiremanSpeed(_speedByRank);
	}

	private void InitDebugCharacter()
	{
		if (MyCharacter == null && !isSupportUnit)
		{
			MyCharacter = Config.HireCharacterForDebugPurpose(Character.Profession.Firefighter);
		}
	}

	private void InitSupportCharacter()
	{
		if (isSupportUnit)
		{
			// Collects the "SupportUnits" language entries that begin with the upper-cased id;
			// these build the support character.
			Dictionary<string, string> info = Language.GetAllBeginningWith(supportCharacterId.ToUpper(), "SupportUnits");
			CurrentSupportCharacter = new SupportCharacter(info, supportCharacterId);
		}
	}

	public void SetRunningFireman(bool isRunning)
	{
		if (isRunning)
		{
			// With a base speed of 3, running gives 6.
			runningSpeed = _speedByRank*2;
		} else
		{
			runningSpeed = _speedByRank;
		}
		SetFiremanSpeed(runningSpeed);
	}

	public void SetFiremanSpeed(float speed)
	{
		agent.Speed = speed;
		SetFiremanAnimationSpeed(speed);
	}

	private void SetFiremanAnimationSpeed(float speed)
	{
		// Runs after SetFiremanSpeed has assigned agent.Speed, so this is the requested speed over
		// the agent's stored speed, clamped to 0.75–1.25; a ratio of 2 becomes 1.25.
		float fitnessGrade = speed / agent.Speed;
		fitnessGrade = Mathf.Min(Mathf.Max(0.75f, fitnessGrade), 1.25f);
		
		// The factor multiplies the walk clip's current speed, so each call scales on top of the
		// last.
		animation["fireman_walk_01"].speed *= fitnessGrade;
	}

	void Update()
	{
		if (currentHose)
		{
			// Straight-line offset from the hose's last fixed point to the unit.
			Vector3 start = transform.position - currentHose.GetLastStuckPoint();
			
			// Length left is the hose's remaining length minus that distance; with 20 remaining
			// and 22 walked it is -2, meaning overstretched.
			float leftLength = currentHose.GetMaxLengthFromCurretStuckpoint() - start.magnitude;
			
			if (leftLength< 0f)
			{
				// An active waypoint path is ended, otherwise it would keep pulling the unit
				// further out.
				if (followingWaypoint)
				{
					waypointSystem.DoneWithThePath();
					followingWaypoint = false;
				}
				if (CurrentTask != null)
				{
					#region Fire truck missing debug fix

					// Used when no character is assigned, as with support units.
					string actionLogText = "Error : Could not find character.";
					if (MyCharacter != null)
					{
						actionLogText = MyCharacter.LastName + " " + Language.Get("ACTIONMESSAGE_AM_HOSE_MAX_01", "ActionLog");
					}
					ActionLog.Instance.ShowAction(actionLogText, ActionLog.Type.Default);

					#endregion
				}
				if (!returnBack)
				{
					MoveToAHoseStuckPoint();
				}
			} else
			{
				returnBack = false;
			}
		}

		playSoundTimer += Time.deltaTime;

		if (playSoundTimer < soundWaitingTime)
		{
			soundIsOnCoolDown = true;
		} else
		{
			soundIsOnCoolDown = false;
		}

		CheckIfInsideAVehicle();
	}

	/// <summary>
	/// When a volunteer clicks a vehicle and place is inside it, that character can 
	/// stuck in the vehicle with no way to escape (especially if the exit point in a 
	/// truck is blocked). This is a reaction to this situation.
	/// </summary>
	private void CheckIfDoingStationaryRunning()
	{
		// The test passes only while the agent is enabled, moving, and within 1 unit of its
		// destination. A single 0.5 s check is scheduled at a time, and leaving that state cancels
		// any pending check.
		if (agent.Enabled && agent.Velocity != Vector3.zero && Vector3.Distance(transform.position, agent.Destination) < 1)
		{
			if (!IsInvoking("StationaryRunningCheck"))
			{
				lastPosition = transform.position;
				Invoke("StationaryRunningCheck", 0.5f);
			}
		} else
		{
			if (IsInvoking("StationaryRunningCheck"))
			{
				CancelInvoke("StationaryRunningCheck");
			}
			lastPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// Reaction to when a volunteer clicks a vehicle and place is inside it. This 
	/// is what examines is the fireman runs in-place (basically stuck in the vehicle).
	/// </summary>
	private void StationaryRunningCheck()
	{
		// Moving less than 0.075 in 0.5 s counts as running in place, so the agent is re-enabled
		// and its destination set to where it stands, which ends the walk.
		if (Vector3.Distance(transform.position, lastPosition) < 0.075f)
		{
			agent.Enabled = true;
			agent.Destination = transform.position;
		}
	}

	void FixedUpdate()
	{
		// NextTask is updated before CurrentTask each physics step.
		if (NextTask != null)
		{
			NextTask.Update();
		}
		if (CurrentTask != null)
		{
			CurrentTask.Update();
		}

		CheckIfDoingStationaryRunning();
	}

	public void MoveToAHoseStuckPoint()
	{
		// If the unit is more than 0.5 from the last fixed point, it walks back to that point. If
		// it is already there and the hose has more than two fixed points, it walks to the
		// second-last one instead. Any queued NextTask is dropped.
		if (Vector3.Distance(transform.position, currentHose.GetLastStuckPoint()) > 0.5f)
		{
			CurrentTask = new MoveTo(this, currentHose.GetLastStuckPoint(), null, 0.2f);
		} else
		{
			if (currentHose.StuckPoints.Count > 2)
			{
				CurrentTask = new MoveTo(this, currentHose.GetSecondLastStuckPoint(), null, 0.2f);
			} else
			{
				CurrentTask = new MoveTo(this, currentHose.GetLastStuckPoint(), null, 0.2f);
			}
		}
		NextTask = null;
		returnBack = true;
	}

	public void CheckIfInsideAVehicle()
	{
		// isColliding and collidingWith come from the base Unit, and a reaction happens only while
		// the unit has no tasks.
		if (isColliding && collidingWith != null)
		{
			if (CurrentTask == null && NextTask == null)
			{
				// A hose with more than one fixed point is followed back instead of stepping away
				// from the vehicle.
				if (currentHose && currentHose.StuckPoints.Count > 1)
				{
					MoveToAHoseStuckPoint();
				}
				else
				{
					//if the firefighter walked into a vehicle, he should walk out
					//for that he walks a little bit ahead from the point, where he is standing then towards the colliding vehicle
					//and he has to walk back.
					Vector3 vehicleWitoutY = collidingWith.transform.position;
					Vector3 characterWitoutY = transform.position;
					
					//It can occur that both positions are the same.
					//In this case the firefighter has walked into the middle
					//of a firetruck. Then we make sure that the firefighter moves 
					//in a different direction.
					vehicleWitoutY.y = characterWitoutY.y;
					// When the flattened positions are under 0.03 apart, the vehicle point is
					// shifted by (0.25, 0, 0.25) so the direction away from it is not a zero
					// vector.
					if (Vector3.Distance(vehicleWitoutY, characterWitoutY) < 0.03f)
					{
						vehicleWitoutY = vehicleWitoutY + new Vector3(0.25f, 0f, 0.25f); 
					}

					// The target sits along the vehicle-to-unit line, always 3 units from the
					// flattened vehicle point: at distance 1 the unit moves 2 outward, and at
					// distance 4 it moves 1 inward.
					Vector3 way = characterWitoutY + (3f - (characterWitoutY-vehicleWitoutY).magnitude) * ((characterWitoutY-vehicleWitoutY).normalized);

					CurrentTask = new MoveTo(this, way, null, 0.2f);
				}
			}
		}
	}

	public override void SendCommand( CommandType type, CommandParameter param )
	{
		// Cleared before each command so only SetupSupplyhose leaves it set.
		attachCouplerOnPickup = false;

		Debug.Log("Fireman SendCommand: " + type);
		// While carrying the other end of an object, the command goes to that object's Carrier.
		if(OtherCarriedObject != null)
		{
			OtherCarriedObject.Carrier.SendCommand(type, param);
		}
		else
		{
			base.SendCommand(type, param);
		}
	}

	#region Movement

	public void MoveTo( CommandParameter param )
	{
		// The current waypoint path ends when the new move is not a waypoint move, or uses a
		// different waypoint system.
		if( (!param.wayPoint && followingWaypoint && waypointSystem != null)
		    || (param.wayPoint && followingWaypoint && waypointSystem != null && waypointSystem != param.WaypointSystem))
		{
			waypointSystem.DoneWithThePath();
			followingWaypoint = false;
		}
		CurrentTask = new MoveTo( this, param.point, param.target ? param.target.transform : null, 0f, param.wayPoint, param.id, param.WaypointSystem );
		NextTask = null;
	}

	#endregion Movement

	#region Extinguish

	public void Extinguish( CommandParameter param )
	{
		// The unit must be carrying an object with an Extinguisher child, and the target must have
		// a BurningObject.
		Extinguisher extinguisher = carriedObject.GetComponentInChildren<Extinguisher>();
		BurningObject burningObject = param.target.GetComponent<BurningObject>();

		if (burningObject.extinguishMethod.useAlternativeDistance)
		{
			Vector3 start = param.target.transform.position;
			Vector3 end = transform.position;
			
			start.y = end.y;
			
			//Check if the firefighter is to close and has to go backwards first.
			if ((end - start).magnitude <= burningObject.extinguishMethod.minDistance)
			{
				//We have to walk away first until we have a valid distance.
				//But we must add a little bit to the minimal distance, so that after the character 
				//walks away, it has the right distance
				
				//No we calculate the position, in which we want the firefighter to move to first.
				Vector3 way = end + (burningObject.extinguishMethod.minDistance + 1f - (end-start).magnitude) * ((end-start).normalized);
				
				// With minDistance 4 and the unit 2 away, it moves 3 outward along the line,
				// ending 5 away, one past the minimum.
				CurrentTask = new MoveTo( this, way, param.target.transform, burningObject.extinguishMethod.minDistance);
			} else
			{
				// Otherwise it approaches until within the method's maximum distance.
				CurrentTask = new MoveTo( this, param.target.transform.position, param.target.transform, burningObject.extinguishMethod.maxDistance);
			}
			
			
		} else
		{
			// Without an alternative distance, the extinguisher's own range is the stopping
			// distance.
			CurrentTask = new MoveTo( this, param.target.transform.position, param.target.transform, extinguisher.extinguishingDistance);
		}
		// The clicked point is passed relative to the target's position.
		NextTask = new Extinguish( this, extinguisher, burningObject, param.point - param.target.transform.position);
	}

	#endregion Extinguish

	#region Hose usage

	public void SetupSupplyhose( CommandParameter param )
	{
		CarryableObjectContainer container = param.target.GetComponentInChildren<CarryableObjectContainer>();
		attachCouplerOnPickup = true;
		// The container type comes from the command, and attachCouplerOnPickup marks this pickup
		// for coupling.
		NextTask = new PickObjectFromContainer( this, container, param.containerPickupObjectType );
		CurrentTask = new MoveTo(this, container.transform.position, container.transform, containerPickupDistance * 0.5f);
	}

	public void AttachHoseToSupply( CommandParameter param )
	{
		WaterSupply supply = param.target.GetComponent<WaterSupply>();
		// If no ground position is found below the attach point, the attach task starts at once.
		Vector3? position = GetPositionOnGround(supply.attachPoint.position);

		// Queued before the branch so it can be promoted to CurrentTask at once when no ground
		// point is found.
		NextTask = new AttachHose( this, supply );
		if (position != null)
		{
			CurrentTask = new MoveTo(this, position.Value, null, containerPickupDistance * 0.5f);
		} else
		{
			CurrentTask = NextTask;
			NextTask = null;
		}
	}

	public void AttachHoseToCoupler( CommandParameter param )
	{
		MainCoupler mainCoupler = param.target.GetComponent<MainCoupler>();
		NextTask = new AttachHose( this, mainCoupler );
		CurrentTask = new MoveTo(this, mainCoupler.transform.position, mainCoupler.transform, containerPickupDistance * 0.5f);
	}

	public void DetachHoseFromSupply( CommandParameter param )
	{
		WaterSupply supply = param.target.GetComponent<WaterSupply>();
		// Does nothing when the target has no WaterSupply.
		if( supply ) {
			NextTask = null;
			CurrentTask = new MoveAndPickUpOrPlaceObject( this, carriedObject, null, supply );
		}
	}

	public void DetachHoseFromCoupler( CommandParameter param )
	{
		MainCoupler couplerObject = param.target.GetComponent<MainCoupler>();
		if( couplerObject ) {
			NextTask = null;
			CurrentTask = new MoveAndPickUpOrPlaceObject( this, carriedObject, couplerObject, null );
		}
	}

	public void SetupFirehose( CommandParameter param )
	{
		Transform target = null;
		// The type is checked exactly, so a subclass of Firehose also leads to fetching one from
		// the container first. When the unit already holds one, it goes to the supply's attach
		// point instead.
		if (!carriedObject || carriedObject.GetType() != typeof(Firehose))
		{
			NextTask = new PickObjectFromContainer(this, param.target.GetComponentInChildren<CarryableObjectContainer>(), typeof(Firehose));
			target = param.target.GetComponentInChildren<CarryableObjectContainer>().transform;
		} else
		{
			NextTask = new AttachHose(this, param.target.GetComponent<WaterSupply>());
			target = param.target.GetComponent<WaterSupply>().attachPoint;
		}

		CurrentTask = new MoveTo( this, target.position, target, containerPickupDistance * 0.5f );
	}
	#endregion Hose usage

	#region CarryableObject handling

	public void PutInContainer( CommandParameter param )
	{
		Vector3? position;
		position = null;
		
		CarryableObjectContainer container = param.target.GetComponentInChildren<CarryableObjectContainer>();

		// Hose pieces and high-pressure hoses use one combined move-and-place task with the
		// container.
		if( carriedObject is _HosePiece || carriedObject is HighPressureHose )
		{
			CurrentTask = new MoveAndPickUpOrPlaceObject(this, carriedObject, null, null, container);
		} else {
			Firehose fh = carriedObject.GetComponent<Firehose>();
			// A firehose that is coupled is placed at its coupler's position; any other object
			// goes to the container's place location, dropped to the ground.
			if (fh && fh.AttachedToCoupler)
			{
				NextTask = new PlaceObject( this, container, fh.AttachedToCoupler);
				position = fh.AttachedToCoupler.transform.position;
			} else
			{
				NextTask = new PlaceObject( this, container, null );
				position = GetPositionOnGround(container.GetPlaceLocation( carriedObject, transform));
			}

			// With no ground position, the place task runs immediately.
			if (position != null)
			{
				CurrentTask = new MoveTo( this, position.Value, null, placeDistance * 0.5f );
			} else
			{
				CurrentTask = NextTask;
				NextTask= null;
			}
		}
	}

	public void PickUp( CommandParameter param )
	{
		Vector3? position;
		position = null;
		
		CarryableObjectContainer container = param.target.GetComponentInChildren<CarryableObjectContainer>();
		// A target with a container gives a pickup from the container at its pickup location;
		// otherwise the target itself is lifted from the ground at its position.
		if( container )
		{
			NextTask = new PickObjectFromContainer( this, container, param.containerPickupObjectType );
			position = GetPositionOnGround((Vector3?)container.GetPickupLocation(param.containerPickupObjectType, transform));
		} else
		{
			NextTask = new PickObjectFromGround( this, param.target.GetComponent<CarryableObject>());
			position = param.target.transform.position;
		}

		if (position != null)
		{
			CurrentTask = new MoveTo( this, position.Value , null, containerPickupDistance * 0.5f );
		} else
		{
			CurrentTask = NextTask;
			NextTask = null;
		}
	}

	public void PutOnGround( CommandParameter param )
	{
		// Plays the move effect at the clicked point before walking there to drop the carried
		// object.
		ParticleHelper.PlayMoveEffect(moveCommandEffect, param.point );
		CurrentTask = new MoveTo( this, param.point, param.target ? param.target.transform : null );
		NextTask = new PlaceObject( this );
	}

	public void PlaceHoseCoupler( CommandParameter param )
	{
		CurrentTask = new MoveTo( this, param.point, null );
		NextTask = new PlaceObject( this );
	}

	#endregion CarryableObject handling

	#region FireTruck handling

	public void GetInVehicle( CommandParameter param )
	{
		// 0.8 of getInDistance, which is 2.4 with the default.
		CurrentTask = new MoveTo( this, param.target.transform.position, param.target.transform, getInDistance*0.8f );
		NextTask = new GetInVehicle( this, param.target.GetComponent<FireTruck>() );
	}

	#endregion FireTruck handling

	#region AccidentVehicle handling

	public void Examine( CommandParameter param )
	{
		// Uses the examine point nearest to the unit; with no point found the command does
		// nothing.
		Transform spot = param.target.GetComponent<AccidentVehicle>().GetExaminePointNearestTo(transform.position);

		if( spot != null ) {
			CurrentTask = new MoveTo(this, spot.position, spot, 0f);
			NextTask = new Examine(this, param.target.GetComponent<AccidentVehicle>(), spot);
		}
	}

	public void TriageVehicle( CommandParameter param )
	{
		Transform spot = param.target.GetComponent<AccidentVehicle>().GetExaminePointNearestTo(transform.position);
		
		if( spot != null ) {
			CurrentTask = new MoveTo(this, spot.position, spot, 0f);
			NextTask = new TriageVehicle(this, param.target.GetComponent<AccidentVehicle>(), spot);
		}
	}

	public void UseHydraulicRescueTool( CommandParameter param )
	{
		Transform spot = param.target.GetComponent<AccidentVehicle>().GetJawsUsagePointNearestTo(transform.position);

		if(spot != null)
		{
			CurrentTask = new MoveTo(this, spot.position, spot, 0f);
			NextTask = new UseHydraulicRescueTool(this, param.target.GetComponent<AccidentVehicle>(), spot);
		}
	}

	public void Triage( CommandParameter param )
	{
		// The patient is looked up through the hierarchy, and the unit walks to its triage point
		// with stopping distance 0.
		Transform spot = param.target.transform.GetComponentInHierarchy<AbstractPatient>().GetTriagePoint();
		
		if( spot != null ) {
			CurrentTask = new MoveTo(this, spot.position, spot, 0f);
			NextTask = new Triage(this, param.target.transform.GetComponentInHierarchy<AbstractPatient>(), spot);
		}
	}

	public void Treat( CommandParameter param )
	{
		AbstractPatient patient = param.target.transform.GetComponentInHierarchy<AbstractPatient>();
		
		Transform spot = patient.GetHealPoint();
		
		if( spot != null ) {
			CurrentTask = new MoveTo(this, spot.position, spot, 0f);
			NextTask = new Treat(this, param.target.transform.GetComponentInHierarchy<AbstractPatient>(), spot);
		}
	}

	public void PutPatientOnStretcher( CommandParameter param )
	{
		// Walks to the clicked point while tracking the target, then puts the patient on the
		// stretcher.
		CurrentTask = new MoveTo( this, param.point, param.target.transform );
		NextTask = new PutPatientOnStretcher( this, param.target.transform.GetComponentInHierarchy<AbstractPatient>() );
	}

	public void TakeOtherEndOfStretcher( CommandParameter param )
	{
		Stretcher stretcher = param.target.GetComponent<Stretcher>();

		// Walks to the stretcher's second carrier node, then takes that end.
		CurrentTask = new MoveTo( this, stretcher.secondCarrierNode.position, stretcher.secondCarrierNode );
		NextTask = new TakeOtherEndOfStretcher(this, stretcher);
	}

	public void ExtractVictimFromVehicle( CommandParameter param )
	{
		CurrentTask = new MoveTo( this, param.point, null );
		NextTask = new ExtractVictimFromVehicle( this, param.target.transform.GetComponentInHierarchy<AbstractPatient>());
	}

	#endregion AccidentVehicle handling

	#region Pointer handling

	public override Command[] GetAvailableCommands()
	{
		// While carrying another object's end, only that object's commands are offered.
		if (OtherCarriedObject != null)
			return OtherCarriedObject.GetAvailableCommands ();
		List<Command> commands = new List<Command>();
		if( carriedObject )
		{
			Command[] carriedCommands = carriedObject.GetAvailableCommands();
			// The carried object's commands are copied once each, skipping duplicates.
			foreach(Command carriedCommand in carriedCommands)
			{
				if (!commands.Contains(carriedCommand))
				{
					commands.Add(carriedCommand);
				}
			}
		}
		else
		{
			Command[] myCommands = base.GetAvailableCommands ();
			
			commands.AddRange( myCommands );
			
			if( carryableObjectTypes != null && carryableObjectTypes.Length > 0 )
			{
				// One PickUp command per configured type name, resolved with Type.GetType; without
				// configured types a single untyped PickUp is offered.
				foreach(string type in carryableObjectTypes)
				{
					commands.Add( new Command(CommandType.PickUp, new CommandParameter( Vector3.zero, null, -1, System.Type.GetType(type), 1 )));
				}
			} else
			{
				commands.Add( new Command(CommandType.PickUp, null));
			}

			commands.Add(new Command(CommandType.GetInVehicle, null));

		}
		return commands.ToArray ();

	}

	#endregion Pointer handling

	void OnDrawGizmos()
	{
		if( agent != null )
		{
			// Destination sphere of radius 0.3, white while the agent updates position and red
			// otherwise.
			Gizmos.color = agent.UpdatePosition ? Color.white : Color.red;
			Gizmos.DrawSphere( agent.Destination, 0.3f );
		}
	}


}
