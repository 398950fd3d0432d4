/*
 * Walks a fireman to a patient seated in a vehicle and plays the extraction animation at the
 * seat's extract point, following the same steps as Examine. It takes over once the MoveTo target
 * is within one unit and finishes after examiningTime. End calls ExtractedFromVehicle only when
 * that time elapsed while this task was current, then clears the target and returns the animator
 * to Idle.
 */
using UnityEngine;

public class ExtractVictimFromVehicle : UnitTask {
	FiremanAnimator _animator;
	
	float _timer;
	Transform _animationPoint;
	float _maxDistance = 1f;
	bool _extracted;
	
	public ExtractVictimFromVehicle(Fireman fireman, AbstractPatient target) : base(fireman) {
		xn = target;
		_animator = _fireman.gameObject.GetComponent<FiremanAnimator>();
		// The animation point comes from the patient's seating and is read once, at construction.
		_animationPoint = target.Seating.extractAnimationPoint;
		_canHaveMultipleTargetters = false;
	}
	
	public override void Begin() {
		_animator.SetStateWithPoint(FiremanAnimator.AnimatedState.ExtractingVictimFromVehicle, _animationPoint);
		_timer = 0.0f;
		base.Begin();
	}
	
	public override void Update() {
		_timer += Time.deltaTime;
		
		MoveTo move = _fireman.CurrentTask as MoveTo;
		if(move != null && _fireman.NextTask == this) {
			float distance = UnitTask.xyDist(move.MoveTarget, _fireman.transform.position);
			if(distance <= _maxDistance) {
				_fireman.CurrentTask = this;
				_fireman.NextTask = null;
			}
		}
		else if(_fireman.CurrentTask == this && _timer >= _fireman.examiningTime) {
			// The duration reuses the fireman's examiningTime; no separate extraction time is
			// read.
			_extracted = true;
			_fireman.CurrentTask = null;
		}
	}
	
	public override void End() {
		base.End();
		if(_extracted) {
			((AbstractPatient) xn).ExtractedFromVehicle();
		}
		xn = null;
		_animator.CurrentState = FiremanAnimator.AnimatedState.Idle;
	}
}
