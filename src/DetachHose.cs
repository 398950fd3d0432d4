/*
 * Walks a fireman through undoing a hose connection. With a water supply target it detaches the
 * carried main coupler, and with a main coupler target the carried firehose. Update takes over
 * from the queued MoveTo once within detachHoseDistance and nearly stopped, then acts when the
 * PickingUp animation length has elapsed. The carried object is stored at construction so End can
 * pass the same object to the supply's container door after success.
 */
using System;
using UnityEngine;

public class DetachHose : UnitTask {
	MainCoupler _targetMainCoupler;
	WaterSupply _targetWaterSupply;
	FiremanAnimator _animator;
	float _timer;
	CarryableObject _carriedObject;
	IMovementAgent _agent;
	
	public DetachHose(Fireman fireman, WaterSupply target) : base(fireman) {
		this._targetWaterSupply = target;
		_animator = _fireman.gameObject.GetComponent<FiremanAnimator>();
		// Stored here so End tweens this object rather than reading carriedObject again after
		// Detach.
		_carriedObject = _fireman.carriedObject;
		_agent = _fireman.GetMovementAgent();
	}
	
	public DetachHose(Fireman fireman, MainCoupler target) : base(fireman) {
		this._targetMainCoupler = target;
		_animator = _fireman.gameObject.GetComponent<FiremanAnimator>();
		_carriedObject = _fireman.carriedObject;
		_agent = _fireman.GetMovementAgent();
	}
	
	public override void Begin() {
		taskCompleted = false;
		if(_targetWaterSupply) {
			_animator.SetStateWithPoint(FiremanAnimator.AnimatedState.PickingUp, _targetWaterSupply.animationPoint);
		}
		else {
			_animator.CurrentState = FiremanAnimator.AnimatedState.PickingUp;
		}
		_timer = 0.0f;
	}
	
	public override void Update() {
		_timer += Time.deltaTime;
		
		// if we've gotten close to the hose, send the task back up
		MoveTo move = _fireman.CurrentTask as MoveTo;
		if(move != null && _fireman.NextTask == this) {
			float distance = UnitTask.xyDist(move.MoveTarget, _fireman.transform.position);
			if(distance <= _fireman.detachHoseDistance) {
				if(_agent.Velocity.magnitude < 0.05f) {
					_fireman.CurrentTask = this;
					_fireman.NextTask = null;
				}
			}
		}
		else if(_fireman.CurrentTask == this && _timer >= _animator.GetAnimationLength(FiremanAnimator.AnimatedState.PickingUp)) {
			// The branch depends only on which constructor was used, since each sets just one of
			// the two targets.
			if(_targetWaterSupply) {
				MainCoupler coupler = _fireman.carriedObject as MainCoupler;
				if(coupler) {
					coupler.Detach();
				}
			}
			else if(_targetMainCoupler) {
				Firehose hose = _fireman.carriedObject as Firehose;
				hose.Detach();
			}
			
			taskCompleted = true;
			_fireman.CurrentTask = null;
		}
	}
	
	public override void End() {
		// Unlike AttachHose, the door tween here runs only on success, passing the detached object
		// through the supply's container with the Detach action.
		if (taskCompleted && _targetWaterSupply != null) {
			CarryableObjectContainer container = _targetWaterSupply.GetComponentInChildren<CarryableObjectContainer>();
			if(container != null) {
				container.TweenContainerDoor(_carriedObject, _fireman.transform, SubContainerLocation.Action.Detach);
			}
		}
		_targetWaterSupply = null;
		_targetMainCoupler = null;
		_animator.CurrentState = FiremanAnimator.AnimatedState.Idle;
	}
}
