/*
 * A fireman task that cuts an accident vehicle with the hydraulic tool. After a MoveTo ends within
 * 1.0 of its target, the task plays one using-tool animation. CutWithJaws is called in End only if
 * that animation's full length has passed.
 */
using UnityEngine;

public class UseHydraulicRescueTool : UnitTask
{
    private FiremanAnimator _animator;
    private float _timer;
    private Transform _animationPoint;
    private bool _cutted;
	private float _maxDistance = 1.0f;

    public UseHydraulicRescueTool(Fireman fireman, AccidentVehicle target, Transform animationPoint)
        : base(fireman)
    {
        xn = target;
        _animator = _fireman.GetComponent<FiremanAnimator>();
        _animationPoint = animationPoint;

        _canHaveMultipleTargetters = false;
    }

    public override void Begin()
    {
        _animator.SetStateWithPoint(FiremanAnimator.AnimatedState.UsingTool, _animationPoint);
        _timer = 0.0f;

        base.Begin();
    }

    public override void Update()
    {
        _timer += Time.deltaTime;

        // Compares the exact type, so subclasses of MoveTo do not match. Calling GetType here
        // requires CurrentTask to be non-null.
        if ( _fireman.CurrentTask.GetType() == typeof(MoveTo) && _fireman.NextTask == this)
        {
            var moveTask = _fireman.CurrentTask as MoveTo;
			float dist = xyDist(moveTask.MoveTarget, _fireman.transform.position);
            if ( dist <= _maxDistance)
            {
                _fireman.CurrentTask = this;
                _fireman.NextTask = null;
            }
        }
        else if (_fireman.CurrentTask == this)
        {
            // The cut takes one using-tool animation length, counted from Begin.
            if (_timer >= _animator.GetAnimationLength(FiremanAnimator.AnimatedState.UsingTool))
            {
                _cutted = true;
                _fireman.CurrentTask = null;
            }
        }
    }

    public override void End()
    {
        base.End();

        // An early end leaves the vehicle uncut and xn still set.
        if (_cutted)
        {
            (xn as AccidentVehicle).CutWithJaws();

            xn = null;

        }

        _animator.CurrentState = FiremanAnimator.AnimatedState.Idle;
    }
}
