/*
 * Walks a fireman up to an accident vehicle, plays the examining animation for examiningTime
 * seconds, then reports the vehicle as investigated. Update takes over from the queued MoveTo once
 * its target is within one unit, with no speed check. End calls Investigated only if the timer ran
 * out while this task was current.
 */
using UnityEngine;

public class Examine : UnitTask {
	FiremanAnimator _animator;
	
	float _timer;
	Transform _animationPoint;
	float _maxDistance = 1f;
	bool _examined;
	
	public Examine(Fireman fireman, AccidentVehicle target, Transform animationPoint) : base(fireman) {
		xn = target;
		_animator = _fireman.gameObject.GetComponent<FiremanAnimator>();
		_animationPoint = animationPoint;
		_canHaveMultipleTargetters = false;
	}
	
	public override void Begin() {
		_animator.SetStateWithPoint(FiremanAnimator.AnimatedState.Examining, _animationPoint);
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
			// End checks this flag, so an examination cut short before the timer ran out reports
			// nothing.
			_examined = true;
			_fireman.CurrentTask = null;
		}
	}
	
	public override void End() {
		base.End ();
		if(_examined) {
			((AccidentVehicle) xn).Investigated();
		}
		xn = null;
		_animator.CurrentState = FiremanAnimator.AnimatedState.Idle;
	}
}
