/*
 * A fireman task that kneels by a patient, takes items from the carried medikit, waits the
 * fireman's healTime, and gets up again. Update works through the phases by comparing the timer
 * against sums of animation lengths. It swaps the kit's UsingToolAnimationName and moves the kit
 * off and back onto its holder. The health gain is computed in Begin from a skill multiplier, and
 * End applies it only when the task reached its completion point. End always puts the kit back on
 * its saved parent and goes idle.
 */
using UnityEngine;
using System.Xml.Serialization;

public class Treat : UnitTask
{
    private FiremanAnimator _animator;
    private float _timer;
    private Transform _animationPoint;
    private Transform _savedKitParent;
    /// <summary>
    /// These names are assigned to the kit's UsingToolAnimationName, and their lengths set the
    /// phase boundaries in Update.
    /// </summary>
    public string kneelAnimationName = "paramedic_usage_ready_treatment_01";
    public string takeStuffFromKitAnimationName = "paramedic_ready_medikit_01";
    public string getUpAnimationName = "paramedic_usage_finish_treatment_01";
    /// <summary>
    /// Multiplier from Config.paramedicSkillByLevel, or 1 when the fireman has no character; End
    /// sets it back to 1.
    /// </summary>
    private float _healthModifier;
    private float _healthAddition;
    private float _noModifier = 1.0F;
    private bool _treatmentCompleted = false;
    private float _minDistanceToStart = 1.0f;

    public Treat(Fireman fireman, AbstractPatient target, Transform animationPoint)
        : base(fireman)
    {
        xn = target;
        _animator = _fireman.GetComponent<FiremanAnimator>();
        _animationPoint = animationPoint;

        _canHaveMultipleTargetters = false;

        if (fireman.MyCharacter != null)
        {
            _healthModifier = Config.paramedicSkillByLevel[fireman.MyCharacter.GetSkillLevelIndex()];
        }
        else
        {
            _healthModifier = _noModifier;
        }

    }

    public override void Begin()
    {
        _fireman.carriedObject.UsingToolAnimationName = kneelAnimationName;
        _timer = 0.0f;
        _animator.SetStateWithPoint(FiremanAnimator.AnimatedState.UsingTool, _animationPoint);
        // Saved so the kit can be reattached after it is detached partway through the treatment.
        _savedKitParent = _fireman.carriedObject.transform.parent;
        // Example: healingHealthAddition 10 with a multiplier of 1.5 adds 15 health in End.
        _healthAddition = _fireman.healingHealthAddition * _healthModifier;
        taskCompleted = false;

        base.Begin();

        //End Task, if Patient is already dead
        if (((AbstractPatient)xn).Health <= 0)
        {
            // Marked completed so that End reports the patient as dead instead of healing.
            taskCompleted = true;
            _fireman.CurrentTask = null;
        }
    }

    public override void Update()
    {
        // Example with kneel 2, take-kit 1, healTime 5 and get-up 1.5: kneel until 2; take-kit
        // until 2.5; the kit is detached until 3; heal until 8; the task is completed with the
        // take-kit animation until 8.5; the kit is back until 9; get up until 10.5; then the task
        // ends. The checks go from the largest threshold down, so the first one met wins.
        _timer += Time.deltaTime;

        if (_fireman.CurrentTask as MoveTo != null && _fireman.NextTask == this)
        {
            // Compares the MoveTo target with the fireman's position using xyDist against the 1.0
            // threshold.
            float dist = xyDist((_fireman.CurrentTask as MoveTo).MoveTarget, _fireman.transform.position);
            if ( dist <= _minDistanceToStart)
            {
                _fireman.CurrentTask = this;
                _fireman.NextTask = null;
            }
        }
        else if (_fireman.CurrentTask == this)
        {
            // End task, if the target was destroyed
            // Or the target is removed by a trolley and started driven away
            // The second or is only to shorten-out the running mode.
            // Which in this case is the trolley (or maybe an other sort of rescue cargo) running off with the targetted victim
            if (
                (!xn.gameObject.activeSelf)
                ||
                (
                    (xn.GetComponent<CarryablePatient>()
					&& xn.GetComponent<CarryablePatient>().currentState != CarryableObject.State.OnGround))
				)
            {
                //Move Object back to its original position
                _fireman.carriedObject.transform.parent = _savedKitParent;
                _fireman.carriedObject.transform.localPosition = Vector3.zero;
                _fireman.carriedObject.transform.localRotation = Quaternion.identity;
                
                // Aborting before the completion point skips healing in End, while aborting after
                // it still heals.
                _fireman.CurrentTask = null;
            }

            // See if end of task is reached
            if (_timer >= _fireman.healTime + _animator.GetAnimationLength(kneelAnimationName) + _animator.GetAnimationLength(takeStuffFromKitAnimationName) * 2.0f + _animator.GetAnimationLength(getUpAnimationName))
            {
                _fireman.CurrentTask = null;
            }
            else if (_timer >= _fireman.healTime + _animator.GetAnimationLength(kneelAnimationName) + _animator.GetAnimationLength(takeStuffFromKitAnimationName) * 2.0f)
            {
                _fireman.carriedObject.UsingToolAnimationName = getUpAnimationName;
            }
            else if (_timer >= _fireman.healTime + _animator.GetAnimationLength(kneelAnimationName) + _animator.GetAnimationLength(takeStuffFromKitAnimationName) * 1.5f)
            {
                _fireman.carriedObject.transform.parent = _savedKitParent;
                _fireman.carriedObject.transform.localPosition = Vector3.zero;
                _fireman.carriedObject.transform.localRotation = Quaternion.identity;
            }
            else if (_timer >= _fireman.healTime + _animator.GetAnimationLength(kneelAnimationName) + _animator.GetAnimationLength(takeStuffFromKitAnimationName))
            {
                // From here on, ending the task for any reason applies the healing in End.
                taskCompleted = true;
                
                _fireman.carriedObject.UsingToolAnimationName = takeStuffFromKitAnimationName;
            }
            else if (_timer >= _animator.GetAnimationLength(kneelAnimationName) + _animator.GetAnimationLength(takeStuffFromKitAnimationName))
            {
                // The name stays empty for the whole healTime window.
                _fireman.carriedObject.UsingToolAnimationName = string.Empty;
            }
            else if (_timer >= _animator.GetAnimationLength(kneelAnimationName) + _animator.GetAnimationLength(takeStuffFromKitAnimationName) / 2.0f)
            {
                // Setting the parent to null leaves the kit at its world position, free of its
                // holder.
                _fireman.carriedObject.transform.parent = null;
            }
            else if (_timer >= _animator.GetAnimationLength(kneelAnimationName))
            {
                _fireman.carriedObject.UsingToolAnimationName = takeStuffFromKitAnimationName;
            }
            else
            {
                _fireman.carriedObject.UsingToolAnimationName = kneelAnimationName;
            }
        }
    }

    public override void End()
    {
        base.End();

        // if the task was completed through its healtime
        if (taskCompleted && xn != null)
        {
            string message;
            AbstractPatient hospitalPatient = xn as AbstractPatient;
            // A patient who died during treatment gets the dead message and no health.
            if (hospitalPatient.Health > 0.0f)
            {
                hospitalPatient.Health += _healthAddition;
                string fname = AssetController.Instance.GetNameByFireman(_fireman);
                message = fname + ": " + Language.Get("ACTIONMESSAGE_AM_VICTIMTREATED_01", "ActionLog");
            }
            else
            {
                message = Language.Get("ACTIONMESSAGE_PATIENT_IS_DEAD", "ActionLog");
            }
            ActionLog.Instance.ShowAction(message, ActionLog.Type.Default);
        }

        // return medikit to its original position
        _fireman.carriedObject.transform.parent = _savedKitParent;
        _fireman.carriedObject.transform.localPosition = Vector3.zero;
        _fireman.carriedObject.transform.localRotation = Quaternion.identity;

        _animator.CurrentState = FiremanAnimator.AnimatedState.Idle;

        // Resetting the multiplier and target keeps End's healing step from acting twice.
        _healthModifier = _noModifier;
        xn = null;
    }
}
