/*
 * Collects a laid hose by walking its stuck points back in reverse order, then hands off to a
 * follow-up pair of tasks. The constructor copies the hose's StuckPoints and picks a mode: detach
 * from a coupler, detach from a supply, or place into a container. Update alternates between two
 * roles. As the current task, it queues a MoveTo to the last remaining point with itself as next.
 * As the next task, it drops that point on arrival and becomes current again. When one point is
 * left, it sets the MoveTo with the DetachHose or PlaceObject pair for the chosen mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoveAndPickUpOrPlaceObject : UnitTask {
	NavigatingHose hose;
	bool DetachHoseFromCoupler;
	bool DetachHoseFromSupply;
	
	//When a coupler has been put in the supply we will directly switch the detach to detach from supply
	
	List<Vector3> stuckPoints;
	IMovementAgent _agent;
	float hosePickUpDistance = 1.0f;
	//The other target
	MainCoupler _couplerTarget;
	WaterSupply _waterSupply;
	CarryableObjectContainer _containerPlaceTarget;
	
	public MoveAndPickUpOrPlaceObject(Fireman fireman, CarryableObject target, MainCoupler couplerTarget = null, WaterSupply waterSupply = null, CarryableObjectContainer containerPlaceTarget = null) : base(fireman) {
		xn = target;
		_couplerTarget = couplerTarget;
		_containerPlaceTarget = containerPlaceTarget;

		_waterSupply = waterSupply;
		hose = target.gameObject.GetComponentInChildren<NavigatingHose>();
		// This is a new list, so removing points here leaves the hose's own StuckPoints untouched.
		stuckPoints = new List<Vector3>(hose.StuckPoints);
		
		// Example: only a coupler target gives DetachHoseFromCoupler; a supply without a container
		// gives DetachHoseFromSupply; any container leaves both flags false, so the place branch
		// runs.
		if(waterSupply == null && containerPlaceTarget == null) {
			DetachHoseFromCoupler = true;
		}
		else if(containerPlaceTarget == null) {
			DetachHoseFromSupply = true;
		}
		
		_agent = _fireman.GetMovementAgent();
		_canHaveMultipleTargetters = false;
	}
	
	public override void Begin() {
	}
	
	public override void Update() {
		if(_fireman.CurrentTask == this) {
			// While more than one point remains, the fireman walks to the last one with a 0.2
			// stopping distance; the final remaining point is never walked to here.
			if(stuckPoints.Count > 1) {
				_fireman.CurrentTask = new MoveTo(_fireman, stuckPoints[stuckPoints.Count - 1], null, 0.2f);
				_fireman.NextTask = this;
			}
			else {
				_fireman.CurrentTask = null;
				if(DetachHoseFromCoupler) {
					_fireman.CurrentTask = new MoveTo(_fireman, _couplerTarget.gameObject.transform.position, _couplerTarget.gameObject.transform, hosePickUpDistance);
					_fireman.NextTask = new DetachHose(_fireman, _couplerTarget);
				}
				else if(DetachHoseFromSupply) {
					_fireman.CurrentTask = new MoveTo(_fireman, _waterSupply.animationPoint.position, _waterSupply.animationPoint, hosePickUpDistance);
					_fireman.NextTask = new DetachHose(_fireman, _waterSupply);
				}
				else {
					//To place the hose on the ground use the hose otherwise use the placed coupler position.
					Firehose hose = xn.gameObject.GetComponent<Firehose>();
					Vector3? location = null;
					if (hose && hose.AttachedToCoupler) {
						location = hose.AttachedToCoupler.transform.position;
					}
					else {
						// Without an attached coupler, the container chooses where the object
						// goes, and that spot is projected onto the ground.
						location = _fireman.GetPositionOnGround(_containerPlaceTarget.GetPlaceLocation((CarryableObject) xn, _fireman.transform));
					}
					
					if (location != null) {
						_fireman.CurrentTask = new MoveTo(_fireman, location.Value, null, hosePickUpDistance);
						_fireman.NextTask = new PlaceObject(_fireman, _containerPlaceTarget);
					}
					else {
						_fireman.CurrentTask = _fireman.NextTask;
						_fireman.NextTask = null;
					}
				}
			}
		}
		else if(_fireman.NextTask == this) {
			// If the current task is not a MoveTo, this task takes the current slot back directly.
			MoveTo move = _fireman.CurrentTask as MoveTo;
			if(move != null && _fireman.NextTask == this) {
				if(stuckPoints.Count > 1) {
					float distance = (stuckPoints[stuckPoints.Count - 1] - _fireman.transform.position).magnitude;
					// A point counts as reached within hosePickUpDistance or, while at most two
					// points remain, once the agent has nearly stopped, for example because it
					// cannot get any closer.
					if(distance <= hosePickUpDistance || (stuckPoints.Count <= 2 && _agent != null && _agent.Velocity.magnitude < 0.05f)) {
						stuckPoints.RemoveAt(stuckPoints.Count - 1);
						_fireman.CurrentTask = this;
					}
				}
			}
			else _fireman.CurrentTask = this;
		}
	}
	
	public override void End() {
		
	}
}
