/*
 * Chooses which character animation clip to play at a prop and steps the prop's own Animation and
 * sound along with it. With looping off, AnimationSequence returns the first using clip. With
 * looping on, it returns a starting clip, then using clips, with a reaction clip after a random
 * number of uses. StopUsingProp plays the prop's end animation, stops sound, resets the sequence
 * and returns an ending clip. The private _state keeps the sequence position between calls, while
 * the ref parameter reports it to the caller.
 */
using UnityEngine;

public class AnimationStartingPoint : MonoBehaviour 
{
	public enum State
	{
		Start,
		Use,
		Leave
	}

	/// <summary>
	/// Clip names; the index picked into startingAnimations or usingAnimations is stored in
	/// _animationToPlay and reused for later using and ending clips.
	/// </summary>
	public string[] startingAnimations, usingAnimations, reactAnimationName, endingAnimations;
	public bool loopAnimation;
	public string propStartAnimation, propUseAnimation, propEndAnimation;
	/// <summary>
	/// Bounds for Random.Range on ints, whose upper bound is exclusive: min 2 and max 5 give 2, 3
	/// or 4 uses before a reaction clip.
	/// </summary>
	public int minNumberOfUseAnimationsBeforeReactAnimation, maxNumberOfUseAnimationsBeforeReactAnimation;
	public string rightHandToolName;
	public string leftHandToolName;
	public State whenToEnableRightHandTool;
	public State whenToEnableLeftHandTool;
	/// <summary>
	/// _numberOfLoops is the drawn target, and zero means not yet drawn; _loopsAlreadyPerformed
	/// counts using clips returned since the last draw.
	/// </summary>
	private int _numberOfLoops, _loopsAlreadyPerformed;
	private Animation _anim;
	private int _animationToPlay;
	private AudioSource _audio;
	private State _state;
    private SoundPlayer _soundPlayer;
    private float _timeAnimationStarted;

	void Start()
	{	
		_state = State.Start;
		_anim = this.transform.parent.GetComponentInChildren<Animation>();
		if(_anim == null)
		{
			print("There is no animation in prop " + this.transform.parent.name);
		}
	    _soundPlayer = GetComponent<SoundPlayer>();
	}

    public float TimeCurrentAnimationStarted
    {
        get { return _timeAnimationStarted; }
    }

    public string AnimationSequence(out bool stopAnimationSequence, ref State state)
    {
        // Non-looping props skip the state machine: the caller is told to stop after this one
        // clip, the reported state is Start, and _state is left unchanged.
        if( !loopAnimation )
        {
            stopAnimationSequence = true;
            state = State.Start;

            if (_anim != null && !string.IsNullOrEmpty(propUseAnimation))
            {
                _anim.wrapMode = WrapMode.Once;
                _anim.Play(propUseAnimation);
            }

            _timeAnimationStarted = Time.time;

            if (_soundPlayer)
            {
                _soundPlayer.StartPlayingSound();
            }

            return usingAnimations[0];
        }

        stopAnimationSequence = false;

        // A new sequence first rewinds every clip of the character and prop so they play from
        // their first frame.
        if (_state == State.Start)
        {
			RewindAllAnimations();

			if (startingAnimations.Length > 0)
			{
                _animationToPlay = Random.Range(0, startingAnimations.Length);

                if (propStartAnimation.Length > 0)
                {
                    if (_anim != null && !string.IsNullOrEmpty(propStartAnimation))
                    {
                        _anim.wrapMode = WrapMode.Once;
                        _anim.Play(propStartAnimation);
                    }
                    else
                    {
                        Debug.LogError("There is no Animation component attached to this GameObject!");
                    }
                }

                if (_soundPlayer)
                {
                    _soundPlayer.StartPlayingStartingSound();
                }

                // The internal state moves to Use but the caller is told Start, so the next call
                // takes the Use branch below and returns a using clip.
                _state = State.Use;
                _timeAnimationStarted = Time.time;

                state = State.Start;

                return startingAnimations[_animationToPlay];
            }
			else
			{
				//No starting animations at all, so play using anim instead!
				_animationToPlay = Random.Range(0, usingAnimations.Length);
				_state = State.Use;
				_numberOfLoops = Random.Range(minNumberOfUseAnimationsBeforeReactAnimation, maxNumberOfUseAnimationsBeforeReactAnimation);
                // Set to one because this call already returns a using clip, which counts toward
                // the drawn target.
                _loopsAlreadyPerformed=1;
                Debug.LogWarning("There were no starting animation! We played using animation instead. Was this intentional?");
                _timeAnimationStarted = Time.time;

                if (_anim != null && !string.IsNullOrEmpty(propUseAnimation))
                {
                    _anim.wrapMode = WrapMode.Loop;
                    _anim.Play(propUseAnimation);
                }

                if (_soundPlayer)
                {
                    _soundPlayer.StartPlayingSound();
                }

                state = State.Use;
				return usingAnimations[_animationToPlay];
			}
		}
		//There were starting animations and we are currently in use state
		//meaning we have already played our start animation and need to now play random using animation.
        if (_state == State.Use)
        {
            if (_soundPlayer)
            {
                _soundPlayer.StartPlayingSound();
            }

            // A zero target is drawn afresh. With a target of 2, two calls return the using clip
            // and raise the count to 2; the third returns a random reaction clip and zeroes the
            // target; the fourth draws a new target. Without reaction clips the using clip keeps
            // repeating.
            if (_numberOfLoops == 0)
            {
                _numberOfLoops = Random.Range(minNumberOfUseAnimationsBeforeReactAnimation, maxNumberOfUseAnimationsBeforeReactAnimation);
                _loopsAlreadyPerformed = 0;
            }

            string returnValue;

            if (_loopsAlreadyPerformed >= _numberOfLoops && reactAnimationName.Length > 0)
            {
                _numberOfLoops = 0;
                returnValue = reactAnimationName[Random.Range(0, reactAnimationName.Length)];
            }
            else
            {
                _loopsAlreadyPerformed++;
                returnValue = usingAnimations[_animationToPlay];
            }
                

            if (propUseAnimation.Length > 0)
            {
                if (_anim != null && !string.IsNullOrEmpty(propUseAnimation))
                {
                    _anim.wrapMode = WrapMode.Loop;
                    _anim.Play(propUseAnimation);
                }
                else
                {
                    Debug.LogError("There is no Animation component attached to this GameObject!");
                }
            }

            _timeAnimationStarted = Time.time;

            state = State.Use;

            
            return returnValue;
        }

        return null;
    }

	/// <summary>
	/// Rewinds by name every clip in the four arrays on the first Animation under this object, then
	/// the three prop clips on the prop's Animation, skipping empty prop names.
	/// </summary>
	private void RewindAllAnimations()
	{
		//Handling of Animation objects, which animates own children

        var animation = GetComponentInChildren<Animation>();
        if (animation != null)
        {
            foreach (string anim in startingAnimations)
                animation.Rewind(anim);
            foreach (string anim in usingAnimations)
                animation.Rewind(anim);
            foreach (string anim in endingAnimations)
                animation.Rewind(anim);
            foreach (string anim in reactAnimationName)
                animation.Rewind(anim);
        }

        //Handling of prop animation 

        if(_anim != null)
        {
            if( !string.IsNullOrEmpty(propStartAnimation) )
            {
                _anim.Rewind(propStartAnimation);
            }

            if( !string.IsNullOrEmpty(propUseAnimation) )
            {
                _anim.Rewind(propUseAnimation);
            }

            if( !string.IsNullOrEmpty(propEndAnimation) )
            {
                _anim.Rewind(propEndAnimation);
            }
        }
    }

    /// <summary>
    /// Ends the sequence: _state returns to Start and both counters are cleared, so the next
    /// AnimationSequence call begins with a starting clip again.
    /// </summary>
    public string StopUsingProp()
    {
        if(_anim != null)
        {
            if( !string.IsNullOrEmpty(propEndAnimation) )
            {
                _anim.wrapMode = WrapMode.Once;
                _anim.Play(propEndAnimation);
            }
            else if( _anim.isPlaying )
            {
                // With no end clip, a playing prop animation is rewound and then stopped 0.1
                // seconds later by DelayedAnimationStop, which Invoke calls by name.
                _anim.Rewind();
                Invoke("DelayedAnimationStop", 0.1f);
            }
        }

        if( _soundPlayer != null )
        {
            _soundPlayer.StopPlayingSound();
        }

        _state = State.Start;
        _numberOfLoops = 0;
        _loopsAlreadyPerformed = 0;

        // Prefers the ending clip at the same index as the chosen clip and falls back to the first
        // one. Index 2 with a single ending clip returns endingAnimations[0]; with no ending clips
        // the method returns null.
        if (_animationToPlay < endingAnimations.Length && endingAnimations[_animationToPlay] != null)
        {
            _timeAnimationStarted = Time.time;
            string endingAnimation = endingAnimations[_animationToPlay];
            _animationToPlay = 0;

            return endingAnimation;
        }

        if ( endingAnimations.Length > 0 )
        {
            _timeAnimationStarted = Time.time;
            _animationToPlay = 0;

            return endingAnimations[0];
        }

        return null;
    }

    private void DelayedAnimationStop()
    {
        if(_anim != null)
        {
            _anim.Stop();
        }
    }
}
