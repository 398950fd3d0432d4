/*
 * A fireman task in which a second fireman takes the free end of a stretcher. Once a preceding
 * MoveTo gets within one unit of its target, the task plays the pick-up animation at the
 * stretcher's second-carrier node. After the full animation length it registers the fireman as
 * SecondCarrier and goes idle, but stays current. If the fireman later loses that slot, it plays
 * the placing animation and ends when that finishes.
 */
using UnityEngine;

public class TakeOtherEndOfStretcher : UnitTask
{
    private FiremanAnimator _animator;
    private float _timer;
    private Transform _animationPoint;
    private bool _takenOtherEnd;

    public TakeOtherEndOfStretcher(Fireman fireman, Stretcher target)
        : base(fireman)
    {
        xn = target;
        _animator = _fireman.GetComponent<FiremanAnimator>();
        // The node is taken at construction, so the animation point stays fixed even if the
        // stretcher moves before Begin.
        _animationPoint = target.secondCarrierNode;

        _canHaveMultipleTargetters = false;
    }

    public override void Begin()
    {
        _animator.SetStateWithPoint(FiremanAnimator.AnimatedState.PickingUp, _animationPoint);
        _timer = 0.0f;

        base.Begin();
    }

    public override void Update()
    {
        Stretcher stretcher = xn as Stretcher;
        _timer += Time.deltaTime;

        if (_fireman.CurrentTask as MoveTo != null && _fireman.NextTask == this)
        {
            if ((((_fireman.CurrentTask as MoveTo).MoveTarget - (_fireman.transform.position)).magnitude <= 1.0f))
            {
                _fireman.CurrentTask = this;
                _fireman.NextTask = null;
            }
        }
        else if (_fireman.CurrentTask == this)
        {
            // start animation if it isnt started and not finished
            if (_timer >= _animator.GetAnimationLength(FiremanAnimator.AnimatedState.PickingUp) && !_takenOtherEnd)
            {
                // Runs once, when the full pick-up length has passed; _takenOtherEnd keeps it from
                // repeating.
                stretcher.SecondCarrier = _fireman;
                _animator.CurrentState = FiremanAnimator.AnimatedState.Idle;
                _takenOtherEnd = true;
            }
            else
            {
                // Once the end is taken, losing the SecondCarrier slot starts the put-down
                // sequence; PlaceObject, for example, clears that slot before storing a stretcher.
                if (_takenOtherEnd && (stretcher.SecondCarrier != _fireman))
                {
                    // The first frame of the put-down switches the animation and restarts the
                    // timer. Later frames wait for one placing-animation length.
                    if (_animator.CurrentState != FiremanAnimator.AnimatedState.Placing)
                    {
                        _animator.CurrentState = FiremanAnimator.AnimatedState.Placing;
                        // start animation timer to break stretcher when animation is finished
                        _timer = 0.0f;
                    }
                    else if (_timer >= _animator.GetAnimationLength(FiremanAnimator.AnimatedState.Placing))
                    {
                        // this is for breaking of the stretcher when the were holding off the stretcher, no connection to this task
                        _fireman.CurrentTask = null;
                    }
                }
                else if (_timer >= _animator.GetAnimationLength(FiremanAnimator.AnimatedState.PickingUp) / 2.0f)
                {
                    // carried audience never forgets their friend ;(
                    foreach (AnimationState state in stretcher.Carrier.animation)
                    {
                        // Runs every frame past half the pick-up length while this fireman holds
                        // the end. It undoes the zero speed that PutPatientOnStretcher applies.
                        state.speed = 1.0f;   
                    }
                }
            }

        }
    }

    public override void End()
    {
        base.End();
        _animator.CurrentState = FiremanAnimator.AnimatedState.Idle;
    }
}
