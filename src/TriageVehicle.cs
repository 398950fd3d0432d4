/*
 * A fireman task that examines an accident vehicle and reports it triaged. The duration grows with
 * the vehicle's victim count. Triaged is called in End only if the timer ran out, not when the
 * task ends early.
 */
using UnityEngine;

public class TriageVehicle : UnitTask
{
    private FiremanAnimator _animator;
    private float _timer;
    private Transform _animationPoint;
    private float _triageTime;
    private bool _triaged;
	private float _maxDistance = 1.0f;

    public TriageVehicle(Fireman fireman, AccidentVehicle target, Transform animationPoint)
        : base(fireman)
    {
        xn = target;
        _animator = _fireman.GetComponent<FiremanAnimator>();
        _animationPoint = animationPoint;

        _canHaveMultipleTargetters = false;
    }

    public override void Begin()
    {
        _animator.SetStateWithPoint(FiremanAnimator.AnimatedState.Examining, _animationPoint);
        _timer = 0.0f;
       // Example: triageTime 3 with four victims gives 12 seconds. Zero victims gives 0, so the
       // task finishes on its first active frame.
       _triageTime = _fireman.triageTime*(xn as AccidentVehicle).GetVictimCount();
        base.Begin();
    }

    public override void Update()
    {
        _timer += Time.deltaTime;

        if (_fireman.CurrentTask as MoveTo != null && _fireman.NextTask == this)
        {
			float dist = xyDist((_fireman.CurrentTask as MoveTo).MoveTarget, _fireman.transform.position);
            if ( dist <= _maxDistance)
            {
                _fireman.CurrentTask = this;
                _fireman.NextTask = null;
            }
        }
        else if (_fireman.CurrentTask == this)
        {
            // The timer counts from Begin, and the whole duration must pass while this task is
            // current.
            if (_timer >= _triageTime)
            {
                _triaged = true;
                _fireman.CurrentTask = null;
            }
        }
    }

    public override void End()
    {
        base.End();

        if (_triaged)
        {
            (xn as AccidentVehicle).Triaged();
            // xn is cleared only after a successful triage.
            xn = null;
        }

        _animator.CurrentState = FiremanAnimator.AnimatedState.Idle;
    }
}
