/*
 * A fireman task that marks a patient as triaged after working beside them for the fireman's
 * healTime. It takes over from a preceding MoveTo within 1.0 of the move target and hides the
 * carried object while working. It stops without triaging if the patient is deactivated, already
 * triaged, or a carryable patient leaves the ground. End shows the object again and goes idle.
 * Only a completed run sets Triaged and logs the fireman's name.
 */
using UnityEngine;

public class Triage : UnitTask
{
    private FiremanAnimator _animator;
    private float _timer;
    private Transform _animationPoint;
    private float _minDistanceToStart = 1.0f;

    public Triage(Fireman fireman, AbstractPatient target, Transform animationPoint)
        : base(fireman)
    {
        xn = target;
        _animator = _fireman.GetComponent<FiremanAnimator>();
        _animationPoint = animationPoint;

        _canHaveMultipleTargetters = false;
    }

    public override void Begin()
    {
        // hide the first aid kit temeporarily(Patch)
        if (_fireman.carriedObject)
        {
            // Hidden is restored in End on every exit, as long as an object is still carried.
            _fireman.carriedObject.Hidden = true;
        }
        _animator.SetStateWithPoint(FiremanAnimator.AnimatedState.Triaging, _animationPoint);
        _timer = 0.0f;
        taskCompleted = false;

        base.Begin();
    }

    public override void Update()
    {
        _timer += Time.deltaTime;

        if (_fireman.CurrentTask as MoveTo != null && _fireman.NextTask == this)
        {
			float dist = xyDist((_fireman.CurrentTask as MoveTo).MoveTarget, _fireman.transform.position);
            if ( dist <= _minDistanceToStart)
            {
                _fireman.CurrentTask = this;
                _fireman.NextTask = null;
            }
        }
        else if (_fireman.CurrentTask == this)
        {
            // Checked before the timer. A patient triaged by someone else during the wait ends
            // this task without a second log entry.
            if ( 
                !xn.gameObject.activeSelf 
                || (xn as AbstractPatient).Triaged
                || 	(
					xn.GetComponent<CarryablePatient>()
					&& xn.GetComponent<CarryablePatient>().currentState != CarryableObject.State.OnGround
				)
			)
            {
                _fireman.CurrentTask = null;
            }
            else if (_timer >= _fireman.healTime)
            {
                // healTime alone sets the duration; there is no animation-length condition.
                taskCompleted = true;
                _fireman.CurrentTask = null;
            }
        }
    }

    public override void End()
    {
        base.End();

        // return the first aid kit
        if (_fireman.carriedObject)
        {
            _fireman.carriedObject.Hidden = false;
        }

        _animator.CurrentState = FiremanAnimator.AnimatedState.Idle;

        //Triage the target if end of task reached
        if (taskCompleted)
        {
            (xn as AbstractPatient).Triaged = true;
            
            // The log line is the fireman's name, a colon, and the localized message.
            string fname = AssetController.Instance.GetNameByFireman(_fireman);
            string message = fname + ": " + Language.Get("ACTIONMESSAGE_AM_VICTIMTRIAGED_01", "ActionLog");

            ActionLog.Instance.ShowAction(message, ActionLog.Type.Default);
            taskCompleted = false;
        }

        xn = null;
    }
}
