/*
 * A fireman task that loads a patient onto the stretcher the fireman carries. It takes over from a
 * preceding MoveTo when within half a unit horizontally. Halfway through the using-tool animation
 * it assigns the patient to the stretcher and freezes the fireman's animations.
 */
using UnityEngine;

public class PutPatientOnStretcher : UnitTask
{
    private FiremanAnimator _animator;
    private float _timer;

    public PutPatientOnStretcher(Fireman fireman, AbstractPatient target)
        : base(fireman)
    {
        xn = target;
        _animator = _fireman.GetComponent<FiremanAnimator>();

        _canHaveMultipleTargetters = false;
    }

    public override void Begin()
    {
        _animator.CurrentState = FiremanAnimator.AnimatedState.UsingTool;
        _timer = 0.0f;

        base.Begin();
    }

    public override void Update()
    {
        _timer += Time.deltaTime;

        if (_fireman.CurrentTask as MoveTo != null && _fireman.NextTask == this)
        {
            Vector3 targetPos = (_fireman.CurrentTask as MoveTo).MoveTarget;
            // Heights are zeroed so only the horizontal distance is compared with 0.5.
            targetPos.y = 0.0f;
            Vector3 pos = _fireman.transform.position;
            pos.y = 0.0f;
            float distance = (targetPos - pos).magnitude;
            if (distance <= 0.5f)
            {
                _fireman.CurrentTask = this;
                _fireman.NextTask = null;
            }
        }
        else if (_fireman.CurrentTask == this)
        {
            // if we reach half of our animation timer and our target is not null set the animation speed to normal and set the patient as carried
            if (_timer >= _animator.GetAnimationLength(FiremanAnimator.AnimatedState.UsingTool) / 2.0f && xn != null)
            {
                (_fireman.carriedObject as Stretcher).PatientCarried = xn as AbstractPatient;
                
                // Clearing xn makes the assignment happen once. Nothing in this task clears
                // CurrentTask afterwards.
                xn = null;

                foreach (AnimationState state in _fireman.animation)
                {
                    // TakeOtherEndOfStretcher later sets the speed of the stretcher carrier's
                    // animations back to 1.
                    state.speed = 0.0f;   // freez audience!
                }
            }
        }
    }

    public override void End()
    {
        base.End();
        xn = null;
        _animator.CurrentState = FiremanAnimator.AnimatedState.Idle;
    }
}
