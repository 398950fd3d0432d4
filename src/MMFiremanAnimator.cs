/*
 * Switches the fireman's Animation component between looping idle and walk clips as the
 * MoveFiremanInStation component on the same object reports that walking started or stopped. Awake
 * fetches the components and starts idle. OnEnable and OnDisable hook and unhook the two walking
 * events. PlayAnimation records the new state and the started clip's length, which the public
 * properties expose to other code.
 */
using UnityEngine;

/// <summary>
/// Plays animations of the fireman object in management mode.
/// </summary>
public class MMFiremanAnimator : MonoBehaviour
{
	// options
	public string animNameIdle = "idle";

	/// <summary>
	/// Both clip names must exist on the Animation component, because PlayAnimation looks the clip
	/// up to read its length.
	/// </summary>
	public string animNameWalk = "walk";


    // state
    private MMAnimationState _state;

    /// <summary>
    /// Length in seconds of the clip most recently started by PlayAnimation.
    /// </summary>
    private float _currentAnimationLength;

    private Animation _animation;

    private CharacterController _characterController;

    // Use this for initialization
	void Awake()
	{
		// This requires a MoveFiremanInStation component on the same object. Without an Animation,
		// OnEnable does not subscribe, and the unsubscribe in OnDisable is then a no-op.
		_animation = GetComponent<Animation>();
        _characterController = GetComponent<CharacterController>();

        if (_animation == null)
		{
			Debug.LogError("There is no animation component attached to the fireman!");
            return;
		}

        // Starting in looping idle also sets _state to Idle before any walking event arrives.
        PlayAnimation(animNameIdle, WrapMode.Loop, MMAnimationState.Idle);
    }

    private void OnEnable()
    {
        if (_animation == null)
            return;
        GetComponent<MoveFiremanInStation>().firemanStartedWalking += CharacterStartsMoving;
        GetComponent<MoveFiremanInStation>().firemanStoppedWalking += CharacterStopsMoving;
    }
	
    private void OnDisable()
    {
        GetComponent<MoveFiremanInStation>().firemanStartedWalking -= CharacterStartsMoving;
        GetComponent<MoveFiremanInStation>().firemanStoppedWalking -= CharacterStopsMoving;
    }

    private void CharacterStartsMoving(MoveFiremanInStation obj)
    {
        // The guard keeps repeated start events from restarting the walk crossfade each time.
        if(_state != MMAnimationState.Walk)
        {
            PlayAnimation(animNameWalk, WrapMode.Loop, MMAnimationState.Walk);
        }
    }

    private void CharacterStopsMoving(MoveFiremanInStation obj)
    {
        // Only a Walk state returns to idle, so a stop event during UseProp leaves that state and
        // its clip alone.
        if (_state == MMAnimationState.Walk)
        {
            PlayAnimation(animNameIdle, WrapMode.Loop, MMAnimationState.Idle);
        }
    }

    public void PlayAnimation(string animation, WrapMode wrapMode, MMAnimationState state)
    {
        _state = state;
        _animation.wrapMode = wrapMode;
        // Crossfades over 0.1 seconds and stops every other playing clip; the wrap mode is set on
        // the component just before, for the clip being started.
        _animation.CrossFade(animation, 0.1f, PlayMode.StopAll);
        _currentAnimationLength = _animation.GetClip(animation).length;
    }

    public MMAnimationState CurrentState
    {
        get { return _state; }
        // The setter changes only the recorded state without playing a clip, and the walking
        // handlers then compare against the value set here.
        set { _state = value; }
    }

    public float CurrentAnimationLength
    {
        get { return _currentAnimationLength; }
    }

    /// <summary>
    /// Velocity of the CharacterController, or zero when the object has none.
    /// </summary>
    private Vector3 _velocity
    {
        get {
            if (_characterController)
                return _characterController.velocity;
            return Vector3.zero;
        }
    }

    public enum MMAnimationState
    {
        Idle,
        Walk,
        UseProp
    }

}
