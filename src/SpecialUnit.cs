/*
 * A group unit that parents several units under one transform, stops their own movement and hides
 * them from selection. Initialize builds it around an owner. The group runs MoveTo and
 * PutInContainer itself through its two task slots and passes every other command to the owner. A
 * container drop-off is a MoveTo followed by a queued PlaceObjectSpecialUnit, which hands the
 * final order back to the owner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SpecialUnit : Unit {
	
	public Unit owner;
	
	public Transform unitTransform;
	public CarryableObject carriedObject;
	public List<Transform> childs = new List<Transform>();
	public List<Unit> ignoreList = new List<Unit>(); 
	
	protected override void Awake ()
	{
		base.Awake();
		unitTransform = transform;
	}
	protected override void Start()
	{
		base.Start();
	}

	private void Update ()
	{
		// NextTask is ticked before CurrentTask because the queued drop-off step reads the current
		// MoveTo to decide when to fire.
		if (NextTask != null) {
			NextTask.Update();
		}
		if (CurrentTask != null) {
			CurrentTask.Update();
		}
	}

	private void FixedUpdate()
	{
		// Turns the owner's movement agent off again on every physics step whenever it has been
		// re-enabled.
		if (owner != null && owner.GetMovementAgent().Enabled)
		{
			owner.GetMovementAgent().Stop();
			owner.GetMovementAgent().Enabled = false;
		}
	}




	public void Initialize(List<Transform> childList, Unit owner)
	{
		this.owner = owner;
		childs = childList;
		Vector3 ownerPosition = owner.transform.position;
		Vector3 newIndicatorSize = Vector3.zero;
		float indicatorIterationAmount = 0f;
		
		unitTransform.rotation = owner.transform.rotation;
		unitTransform.position = ownerPosition;

		for (int i = 0; i < childs.Count; i++)
		{
			childs[i].parent = unitTransform; // IMPORTANT !! first make children and then make changes such as collider etc.
			Unit unit = childs[i].GetComponent<Unit>();

			if (unit)
			{
				if (unit != owner)
				{
					// This is overwritten for each child, so only the last non-owner unit in the
					// list sets the size. Example: a unit 4 to the right of the owner gives offset
					// (4,0,0) and amount 4.
					newIndicatorSize = childs[i].position - ownerPosition;
					indicatorIterationAmount = Vector3.Distance(childs[i].position, ownerPosition);
				}
				unit.GetMovementAgent().Stop();
				unit.GetMovementAgent().Enabled = false;
				ignoreList.Add(unit);
			}
		}
		
		// Transfer units to their new locations as we have set the size. Also calculate new size indicator here so that position makes sense when changing the size
		newIndicatorSize.y = 0f;
		// In that example the owner is shifted by (-2,0,0) and the group by (2,0,0). The indicator
		// then grows by 4 on x and y, and a capsule collider gains 2 radius and 4 height.
		owner.transform.position -= newIndicatorSize / 2f;
		unitTransform.position += newIndicatorSize / 2f;
		
		
		// Update selection indicator size
		selectionIndicator.transform.localScale += new Vector3(indicatorIterationAmount, indicatorIterationAmount, 0);
		// Update unit collider size 
		if (unitTransform.collider is CapsuleCollider)
		{
			(unitTransform.collider as CapsuleCollider).radius += indicatorIterationAmount / 2f;
			(unitTransform.collider as CapsuleCollider).height += indicatorIterationAmount;
		}



		SelectionSystem.Instance.IgnoreSpecificUnits(ignoreList);
	}	
	
	
	public void PutInContainer(CommandParameter param)
	{
		if (carriedObject != null)
		{
			Nullable<Vector3> target;
			target = new Nullable<Vector3>();
			CarryableObjectContainer container = param.target.GetComponentInChildren<CarryableObjectContainer>();
			
			// The drop-off step is queued before the move so it is waiting when the MoveTo starts.
			// param.target needs a CarryableObjectContainer among its children. With no ground
			// position, the drop-off step becomes the current task instead.
			NextTask = new PlaceObjectSpecialUnit(this, param, owner);
			target = owner.GetPositionOnGround(container.GetPlaceLocation(carriedObject, transform));
			if (target.HasValue)
			{
				CurrentTask = new MoveTo(this, target.Value, null);
			}
			else 
			{
				CurrentTask = NextTask;
				NextTask = null;
			}
		}
	}
	public void MoveTo (CommandParameter param)
	{
		// Stops following the old waypoint path when the new order is not a waypoint move or uses
		// a different waypoint system. Clearing NextTask below cancels any pending drop-off.
		if ((!param.wayPoint && followingWaypoint && waypointSystem != null) || 
			(param.wayPoint && followingWaypoint && waypointSystem != null && waypointSystem != param.WaypointSystem))
		{
			waypointSystem.DoneWithThePath();
			followingWaypoint = false;
		}

		CurrentTask = new MoveTo(this, param.point, param.target ? param.target.transform : null, 0f, param.wayPoint, param.id, param.WaypointSystem);
		NextTask = null;
	}

	public void DestroyUnit()
	{
		SelectionSystem.Instance.DeselectSpecificUnit(this);

		// Children are unparented first so they are not destroyed along with the group object.
		foreach (Transform child in childs)
		{
			child.parent = null;
		}
		childs.Clear();
		Destroy(gameObject);
		SelectionSystem.Instance.RemoveIgnoredUnits(ignoreList);
		ignoreList.Clear();
	}

	protected override void OnDestroy() {
		base.OnDestroy();
	}
	
	public override void SendCommand (CommandType type, CommandParameter param)
	{
		Debug.Log("SpecialUnit SendCommand: " + type);
		if (CheckIfCommandExists(type))
		{
			base.SendCommand(type,param);
		}
		else 
		{
			// Commands the group cannot run go to the owner, which must be set.
			owner.SendCommand(type,param);
		}
	}
	
	// these are the commands the special unit can execute
	public bool CheckIfCommandExists(CommandType type)
	{
		if (type == CommandType.MoveTo)
		{
			return true;
		}
		else if (type == CommandType.PutInContainer)
		{
			return true;
		}
		return false;
	}

	public override Command[] GetAvailableCommands()
	{
		var options = new List<Command>();
		
		if (owner != null)
		{
			return owner.GetAvailableCommands();
		}
		
		options.Add(new Command(CommandType.MoveTo, null));
		
		return options.ToArray();
	}	
}
