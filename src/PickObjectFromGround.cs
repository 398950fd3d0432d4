using UnityEngine;
using System.Linq;

/// <summary>
/// Picks a carryable object up off the ground once the fireman has walked within pickup distance
/// and the pick-up animation has played through.
/// </summary>
public class PickObjectFromGround : UnitTask
{
    private FiremanAnimator _animator;
    private float _timer;

    public PickObjectFromGround(Fireman fireman, CarryableObject target)
        : base(fireman)
    {
        // xn holds the target and is checked for destruction every frame, so the task can abort if
        // the object disappears.
        xn = target;
        _animator = _fireman.GetComponent<FiremanAnimator>();

        _canHaveMultipleTargetters = false;
    }

    public override void Begin()
    {
        _animator.CurrentState = FiremanAnimator.AnimatedState.PickingUp;
        ((CarryableObject)xn).StartedPickup(_fireman);
        _timer = 0.0f;

        base.Begin();
    }

    public override void Update()
    {
        var co = (CarryableObject)xn;

        _timer += Time.deltaTime;

        // While a MoveTo runs with this task queued next, this block only decides whether to abort
        // the walk or switch to performing the task.
        if (_fireman.CurrentTask as MoveTo != null && _fireman.NextTask == this)
        {
            // Stop moving if the targeted object is destroyed or modified in a way that means we can't / shouldn't pick it up
            if (!xn || !xn.gameObject.activeSelf || co.currentState == CarryableObject.State.Carried ||
                co.currentState == CarryableObject.State.PartOfOther)
            {
                _fireman.CurrentTask = null;
                _fireman.NextTask = null; // remove ourselves from the task chain
            }
            else
            {
                float dist = (xn.transform.position - _fireman.transform.position).magnitude;
                // Uses containerPickupDistance for ground pickups too, so both kinds of pickup
                // share one reach setting.
                if (dist <= _fireman.containerPickupDistance)
                {
                    // In range, start performing the task
                    _fireman.CurrentTask = this;
                    _fireman.NextTask = null;
                }
            }
        }

        // Checked again each frame during the animation, because another unit may grab the object
        // before the animation ends.
        if (_fireman.CurrentTask == this)
        {
            // Stop if the target is no longer available or is being operated
            if (!xn || !xn.gameObject.activeSelf || co.currentState == CarryableObject.State.Carried ||
                co.currentState == CarryableObject.State.PartOfOther ||
                (xn is MainCoupler && (xn as MainCoupler).hosePoints.Exists(m => m.attachedHose != null)))
            {
                _fireman.CurrentTask = null;
                _fireman.NextTask = null; // remove ourselves off the task chain
            }
            else if (_timer >= _animator.GetAnimationLength(FiremanAnimator.AnimatedState.PickingUp))
            {
                co.PickedUpBy(_fireman);
                _fireman.CurrentTask = null;
                _fireman.NextTask = null;
            }
        }
    }

    public override void End()
    {
        base.End();
        _animator.CurrentState = FiremanAnimator.AnimatedState.Idle;
    }
}
