/*
 * A fireman task that sets down the carried object in one of four ways: into a container, onto the
 * ground, onto a hose coupler, or by taking a coupler from a container and then storing. The
 * constructor picks the subtask from the targets it was given. Begin may switch it to a detach
 * variant and starts the container door tween. While a MoveTo runs with this task queued next,
 * Update takes over once the fireman is close and nearly still. From then on, CheckSubTasks starts
 * the placing animation and acts once the animation stops playing. End tweens the door again after
 * a finished detach placement and sets the animator to idle.
 */
using UnityEngine;
using System.Linq;

public class PlaceObject : UnitTask
{
    private FiremanAnimator _animator;
    private CarryableObjectContainer _containerPlaceTarget;
    private Subtask _subtask;
    private MainCoupler _couplerTarget;
    private IMovementAgent _agent;
    private CarryableObject _carryObject;

    /// <summary>
    /// Each value selects one branch in CheckSubTasks; PickHoseCoupler turns into
    /// PutObjectInContainer part way through.
    /// </summary>
    private enum Subtask
    {
        PutObjectInContainer,
        PickHoseCoupler,
        PlaceObjectOnGround,
        AttachFireHoseToCoupler,
        DetachOnPlaceObject
    }

    public PlaceObject(Fireman fireman, CarryableObjectContainer containerPlaceTarget = null, MainCoupler couplerTarget = null)
        : base(fireman)
    {
        _animator = _fireman.GetComponent<FiremanAnimator>();
        _containerPlaceTarget = containerPlaceTarget;
        _couplerTarget = couplerTarget;
        _agent = _fireman.GetMovementAgent();
        // Begin reads this again, so the door tweens use the object carried when the task starts.
        _carryObject = _fireman.carriedObject;

        // Container plus coupler takes the coupler from the container. A coupler alone attaches
        // the carried hose to it. A container alone stores the object, and neither drops it on the
        // ground.
        if (_containerPlaceTarget)
        {
            if (_couplerTarget)
            {
                _subtask = Subtask.PickHoseCoupler;
            }
            else
            {
                _subtask = Subtask.PutObjectInContainer;
            }
        }
        else if (_couplerTarget)
        {
            _subtask = Subtask.AttachFireHoseToCoupler;
        }
        else
        {
            _subtask = Subtask.PlaceObjectOnGround;
        }


        _canHaveMultipleTargetters = false;
    }

    public override void Begin()
    {
        _carryObject = _fireman.carriedObject;
       
        if (_subtask == Subtask.PutObjectInContainer)
        {
            // An attachable object places the same way as a stored one, but End then runs the door
            // tween with the Detach action.
            if (CarryableObject.AttachableObject(_carryObject))
            {
                _subtask = Subtask.DetachOnPlaceObject;
            }

            _containerPlaceTarget.TweenContainerDoor(_carryObject, _fireman.transform, SubContainerLocation.Action.Place);
        }
    }

    public override void Update()
    {
        if (_fireman.CurrentTask as MoveTo != null && _fireman.NextTask == this)
        {
            float distance = ((_fireman.CurrentTask as MoveTo).MoveTarget - _fireman.transform.position).magnitude;
            // Distance is measured to the MoveTo target. Taking over also needs the agent to be
            // moving slower than 0.05, after which it is stopped. NextTask is left as it is here.
            if (distance <= _fireman.placeDistance)
            {
                if (_agent.Velocity.magnitude < 0.05f)
                {
                    _fireman.CurrentTask = this;
                    _agent.Stop();
                }
            }
        }
        else if (_fireman.CurrentTask == this)
        {
            CheckSubTasks();
        }
    }

    public void CheckSubTasks()
    {
        string _actionMessageName = "ACTIONMESSAGE_AM_CONTAINER_";

        if (_subtask == Subtask.PutObjectInContainer || _subtask == Subtask.DetachOnPlaceObject)
        {
            // These checks run on every call while storing, including during the animation. A
            // container that has no space, or the wrong container, stops the task with an action
            // log message.
            if (!_containerPlaceTarget.HasSpaceForObject(_fireman.carriedObject))
            {
                // A stretcher that carries a patient gets its own full-container message.
                if (_fireman.carriedObject is Stretcher && (_fireman.carriedObject as Stretcher).PatientCarried != null)
                {
                    StopCurrentTask(Language.Get(_actionMessageName + "PATIENT_FULL_01", "ActionLog"));
                }
                else
                {
                    StopCurrentTask(Language.Get(_actionMessageName + "FULL_01", "ActionLog"));
                }

                return;
            }
            else if (!CheckIfItemCanBePlacedInContainer())
            {
                StopCurrentTask(Language.Get(_actionMessageName + "WRONGTOOL_01", "ActionLog"));
                return;
            }
        }

        // The first call starts the placing animation, and later calls wait for the animation
        // component to stop playing.
        if (_animator.CurrentState != FiremanAnimator.AnimatedState.Placing)
        {
            _animator.CurrentState = FiremanAnimator.AnimatedState.Placing;

            _fireman.carriedObject.StartedPlacing();

            if (_containerPlaceTarget != null)
            {
                var tempVehicle = _fireman.carriedObject;
                // Clears the stretcher's second carrier before it goes into a container, which
                // TakeOtherEndOfStretcher reacts to.
                if (tempVehicle is Stretcher)
                {
                    (tempVehicle as Stretcher).SecondCarrier = null;     // remove the carriers from the stretcher
                }
            }
        }
        else
        {
            if (!_animator.animation.isPlaying)
            {
                
                if (_subtask == Subtask.PutObjectInContainer || _subtask == Subtask.DetachOnPlaceObject)
                {
                    // Space is checked once more at the moment of placing. Without space nothing
                    // is placed, yet the task is still marked completed, which End reads.
                    if (_containerPlaceTarget.HasSpaceForObject(_fireman.carriedObject))
                    {
                        _fireman.carriedObject.Place(_containerPlaceTarget);
                    }

                    taskCompleted = true;

                    SetCurrentAndNextTaskToNull();
                }
                else if (_subtask == Subtask.PickHoseCoupler)     // if we pick up hose from the truck
                {
                    (_fireman.carriedObject as Firehose).Detach();

                    if (_couplerTarget.NoHosesAttached() && CheckIfAttachedWaterSupplyIsTheSameAsContainers())
                    {
                        _couplerTarget.PickedUpBy(_fireman);
                    }

                    Vector3 positionToPlace = (_containerPlaceTarget.GetPickupLocation(_couplerTarget, _fireman.transform));

                    {
                        Vector3? validGroundPosition = _fireman.GetPositionOnGround(positionToPlace);
                        if (validGroundPosition != null)
                        {
                            // NextTask is not touched. If it still refers to this task, Update's
                            // first branch takes over again at the new spot, now running as
                            // PutObjectInContainer.
                            _fireman.CurrentTask = new MoveTo(_fireman, validGroundPosition.Value, null, _fireman.containerPickupDistance);
                        }
                        else
                        {
                            _fireman.CurrentTask = _fireman.NextTask;
                            _fireman.NextTask = null;
                        }
                    }

                    _subtask = Subtask.PutObjectInContainer;
                }
                else if (_subtask == Subtask.PlaceObjectOnGround)
                {
                    // Both task slots are cleared before Place, and Place runs only if something
                    // is still carried.
                    SetCurrentAndNextTaskToNull();
                    if (_fireman.carriedObject)
                    {
                        _fireman.carriedObject.Place();
                    }
                }
                else if (_subtask == Subtask.AttachFireHoseToCoupler)
                {
                    (_fireman.carriedObject as Firehose).AttachToCoupler(_couplerTarget);
                    SetCurrentAndNextTaskToNull();
                }

                // Idle is set only when nothing took over. After the coupler branch has made a
                // MoveTo current, the animator state is left alone.
                if (_fireman.CurrentTask == null)
                {
                    _animator.CurrentState = FiremanAnimator.AnimatedState.Idle;
                }
            }
        }
    }

    /// <summary>
    /// Objects with ids 8, 14 and 15 may only go back into the container they were last stored in,
    /// compared by transform instance id. Every other id fits any container.
    /// </summary>
    public bool CheckIfItemCanBePlacedInContainer()
    {
        switch(_fireman.carriedObject.id)
        {
            case 8:
            case 14:
            case 15:
                if (_fireman.carriedObject.lastStorage.transform.GetInstanceID() == _containerPlaceTarget.transform.GetInstanceID())
                {
                    return true;
                }
                else
                {
                    return false;
                }

            default:                            
                return true;
        }

    }

    public void SetCurrentAndNextTaskToNull()
    {
        _fireman.CurrentTask = null;
        _fireman.NextTask = null;
    }

    /// <summary>
    /// True when the coupler's water supply is the first WaterSupply found under the container's
    /// root object.
    /// </summary>
    public bool CheckIfAttachedWaterSupplyIsTheSameAsContainers()
    {
        if (_couplerTarget.AttachedWaterSupply == _containerPlaceTarget.transform.root.GetComponentInChildren<WaterSupply>())
        {
            return true;
        }
        else 
        {
            return false;
        }
    }

    /// <summary>
    /// Logs the reason in the action log and clears both task slots, so nothing is placed.
    /// </summary>
    private void StopCurrentTask(string Reason)
    {
        ActionLog.Instance.ShowAction(Reason, ActionLog.Type.Default);
        SetCurrentAndNextTaskToNull();
    }

    public override void End()
    {
        // Only a finished detach placement runs the Detach door tween. Every way out sets the
        // animator back to idle.
        if (taskCompleted && _subtask == Subtask.DetachOnPlaceObject)
        {
            _containerPlaceTarget.TweenContainerDoor(_carryObject, _fireman.transform, SubContainerLocation.Action.Detach);
        }

        _animator.CurrentState = FiremanAnimator.AnimatedState.Idle;
    }
}
