/*
 * Walks a fireman through attaching what he carries: a main coupler onto a water supply, or a
 * firehose onto a main coupler lying on the ground. Update first watches the approach while a
 * MoveTo is the current task and this task is queued next. It takes over once the fireman is close
 * and nearly still, then waits out the Placing animation length before attaching. Begin starts the
 * animation and, for a supply that has a container, tweens the container door with Attach. End
 * undoes Begin's StopVehicle(true), resets the animator to Idle and runs the Detach tween if the
 * attach did not finish.
 */
using System;
using UnityEngine;

public class AttachHose : UnitTask {
	MainCoupler _targetMainCoupler;
	WaterSupply _targetWaterSupply;
	FiremanAnimator _animator;
	float _timer;
	IMovementAgent _agent;
	
	/// <summary>
	/// The supply constructor also records the supply's fire truck in _firetruck and calls
	/// StopVehicle(true) right away; the coupler constructor does neither.
	/// </summary>
	public AttachHose(Fireman fireman, WaterSupply target) : base(fireman) {
		_targetWaterSupply = target;
		_animator = _fireman.gameObject.GetComponent<FiremanAnimator>();
		_agent = _fireman.GetMovementAgent();
		_firetruck = target.FireTruck;
		StopVehicle(true);
	}
	
	public AttachHose(Fireman fireman, MainCoupler target) : base(fireman) {
		_targetMainCoupler = target;
		_animator = _fireman.gameObject.GetComponent<FiremanAnimator>();
		_agent = _fireman.GetMovementAgent();
	}
	
	public override void Begin() {
		StopVehicle(true);

		if(_targetWaterSupply) {
			_animator.SetStateWithPoint(FiremanAnimator.AnimatedState.Placing, _targetWaterSupply.animationPoint);
			taskCompleted = false;
			
			CarryableObjectContainer container = _targetWaterSupply.GetComponentInChildren<CarryableObjectContainer>();
			if(container != null) {
				container.TweenContainerDoor(_fireman.carriedObject, _fireman.transform, SubContainerLocation.Action.Attach);
			}
		}
		else {
			_animator.CurrentState = FiremanAnimator.AnimatedState.Placing;
		}
		
		_timer = 0.0f;
	}
	
	public override void Update() {
		_timer += Time.deltaTime;
		
		MoveTo move = _fireman.CurrentTask as MoveTo;
		if(move != null && _fireman.NextTask == this) {
			float distance = UnitTask.xyDist(move.MoveTarget, _fireman.transform.position);
			if(distance <= _fireman.containerPickupDistance) {
				// Being within containerPickupDistance is not enough: below 0.05 speed keeps the
				// task from taking over while the agent is still sliding in.
				if(_agent.Velocity.magnitude < 0.05f) {
					Debug.Log(_fireman.containerPickupDistance + " " + _fireman.placeDistance);
					_fireman.CurrentTask = this;
					_fireman.NextTask = null;
				}
			}
			
			// Check if a coupler is still available in the case where the target is a coupler.
			if(_targetMainCoupler != null && _targetMainCoupler.currentState != CarryableObject.State.OnGround) {
				// Both slots are cleared, so the walk and the attach are dropped together once the
				// coupler is no longer OnGround.
				_fireman.CurrentTask = null;
				_fireman.NextTask = null;
			}
		}
		else if(_fireman.CurrentTask == this && _timer >= _animator.GetAnimationLength(FiremanAnimator.AnimatedState.Placing)) {
			// A supply that already has a coupler is left untouched, yet the task still falls
			// through to be marked completed and ended.
			if(_targetWaterSupply && _targetWaterSupply.AttachedMainCoupler == null) {
				MainCoupler coupler = _fireman.carriedObject as MainCoupler;
				if(coupler) {
					coupler.AttachToSupply(_targetWaterSupply, _fireman);
				}
			}
			else if(_targetMainCoupler && _targetMainCoupler.currentState == CarryableObject.State.OnGround) {
				Firehose hose = _fireman.carriedObject as Firehose;
				hose.AttachToCoupler(_targetMainCoupler);
			}
			
			taskCompleted = true;
			_fireman.CurrentTask = null;
		}
	}
	
	public override void End() {
		StopVehicle(false);
		_animator.CurrentState = FiremanAnimator.AnimatedState.Idle;
		// The Detach tween runs only when the attach did not finish, for example when the task was
		// replaced before the Placing animation ran out.
		if(_targetWaterSupply && !taskCompleted) {
			CarryableObjectContainer container = _targetWaterSupply.GetComponentInChildren<CarryableObjectContainer>();
			if(container != null) {
				container.TweenContainerDoor(_fireman.carriedObject, _fireman.transform, SubContainerLocation.Action.Detach);
			}
		}
		_targetWaterSupply = null;
		_targetMainCoupler = null;
	}
}
