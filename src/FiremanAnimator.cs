using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Chooses and crossfades the fireman's animation from horizontal speed, current state and any
/// carried object, and can slide the body into an animation point.
/// </summary>
public class FiremanAnimator : MonoBehaviour
{
	public enum AnimatedState
	{
		Idle = 0,
		Moving,
		Running,
		PickingUp,
		Placing,
		Examining,
		Triaging,
		ExtractingVictimFromVehicle,
		UsingTool
	}
	
	public string idleAnimName = "fireman_idle_01";
	
	public string moveAnimName = "fireman_walk_01";
	
	public string runAnimName = "fireman_jog_01";
	
	public string pickupOrPlaceAnimName = "fireman_pickup_tool_01";

	public string examineAnimName = "fireman_usage_examine_01";

	public string triageAnimationName = "paramedic_usage_triage_01";

	public string extractVictimFromVehicleAnimationName = "fireman_usage_examine_01";
	
	public float speedThreshold = 0.25f;
	
	private float _sqrSpeedThreshold;
	
	private AnimatedState _prevAnimatedState;
	
	private AnimatedState _animatedState;
	
	private String _currentAnimationName = string.Empty;
	
	IMovementAgent _agent;
	
	CharacterController _characterController;
	
	private float _moveToAnimationTime = 0.5f;
	
	private float _rotateToAnimationSpeed = 1f;

	private float _moveToAnimationSpeed = 5f;
	
	Fireman _fireman;
	
	Transform _animationPoint;
	

	private void CrossfadeTo(string animationName, float fadeLength = 0.15f)
	{
		_currentAnimationName = animationName;
		
		base.animation.CrossFade( animationName, fadeLength, PlayMode.StopAll );
	}

	/// <summary>
	/// By calling this function the fireman is put into one of its animated states.
	/// You can use the other setters below, but leave the CurrentState of the animator
	/// unchanged then, use them only to retroactively change the aniamtion, but not the state.
	/// </summary>
	/// <value>The state of the current.</value>
	public AnimatedState CurrentState
	{
		get
		{
			return _animatedState;
		}
		set
		{
			// Idle and Moving are chosen from the actual speed instead of by name; the previous
			// state sets the idle fade length.
			_prevAnimatedState = _animatedState;
			_animatedState = value;
			_animationPoint = null;
			
			if (_animatedState == AnimatedState.Idle || _animatedState == AnimatedState.Moving)
			{
				MoveOrIdle();
			} else
			{
				CrossfadeTo(GetAnimationNameForState(_animatedState), 0.15f);
			}
		}
	}
	
	/// <summary>
	/// Sets the current animation state to the given state, 
	/// but with a small moving animation from the firefighter's position to the given point.
	/// This is not part of the finite state machine. The finite state starts after the moving animation.
	/// </summary>
	/// <param name="state">State.</param>
	/// <param name="point">Point.</param>
	public void SetStateWithPoint(AnimatedState state, Transform point)
	{
		// The field is set directly so the setter does not run; that keeps the animation point,
		// which the setter would clear.
		_animatedState = state;
		CrossFadeWithPoint (GetAnimationNameForState (CurrentState), 0.15f, PlayMode.StopAll, point);
	}
	
	private void CrossFadeWithPoint(string animationName, float fadeLength, PlayMode playMode, Transform animationPoint)
	{
		CrossfadeTo(animationName, fadeLength);
		
		_timer = 0f;
		_moveToAnimationTime = fadeLength;
		_animationPoint = animationPoint;
		
		// Set up turn speed for rotation
		_rotateToAnimationSpeed = Quaternion.Angle( transform.rotation, _animationPoint.rotation ) / _moveToAnimationTime;
		
		// Set up move speed
		_moveToAnimationSpeed = Vector3.Distance( transform.position, _animationPoint.position ) / _moveToAnimationTime;
	}
	
	private Vector3 _velocity { 
		get { 
			//Check if the firefighter is performing an action with the other end of the stretcher.
			if (_fireman && _fireman.OtherCarriedObject != null && _fireman.OtherCarriedObject.specialUnit != null)
			{
				IMovementAgent specialUnitAgent = _fireman.OtherCarriedObject.specialUnit.GetMovementAgent();
				return specialUnitAgent.Velocity;
			}
			
			//Check if the firefighter is performing an action with the carriedObject.
			if (_fireman && _fireman.carriedObject != null && _fireman.carriedObject.specialUnit != null)
			{
				IMovementAgent specialUnitAgent = _fireman.carriedObject.specialUnit.GetMovementAgent();
				return specialUnitAgent.Velocity;
			}
			
			//If not, the firefighter uses the movement of its own body.
			if (_agent != null) 
				return _agent.Velocity;
			
			if (_characterController != null)
				return _characterController.velocity;
			
			//If not, return 0f
			return Vector3.zero;
		}
	}
	
	private float _timer = -1f;
	
	private string GetAnimationNameForState(AnimatedState state)
	{
		// Prio animation given by the object the fireman carries / uses
		if (_fireman && _fireman.OtherCarriedObject)
		{
			return _fireman.OtherCarriedObject.GetAnimationNameForState(state);
		}
		if (_fireman && _fireman.carriedObject && _fireman.carriedObject.GetAnimationNameForState(state) != null && _fireman.carriedObject.GetAnimationNameForState(state).Length > 0)
		{
			return _fireman.carriedObject.GetAnimationNameForState(state);
		}

		switch(state)
		{
		case AnimatedState.Examining:
			return examineAnimName;
		case AnimatedState.Idle:
			return idleAnimName;
		case AnimatedState.Moving:
			return moveAnimName;
		case AnimatedState.Running:
			return runAnimName;
		case AnimatedState.PickingUp:
			return pickupOrPlaceAnimName;
		case AnimatedState.Placing:
			return pickupOrPlaceAnimName;
		case AnimatedState.Triaging:
			return triageAnimationName;
		case AnimatedState.ExtractingVictimFromVehicle:
			return extractVictimFromVehicleAnimationName;
		case AnimatedState.UsingTool:
			return string.Empty;
		default:
			return string.Empty;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		_agent = GetComponent( typeof( IMovementAgent ) ) as IMovementAgent;
		if( _agent == null )
		{
			_characterController = GetComponent<CharacterController>();
		}

		MoveOrIdle();

		// Speed is compared as a squared value to avoid a square root; a threshold of 0.25 becomes
		// 0.0625.
		_sqrSpeedThreshold = speedThreshold * speedThreshold;
		
		_fireman = GetComponent<Fireman>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( _agent != null || _characterController != null )
		{
			Vector3 velocity = new Vector3(_velocity.x,0f,_velocity.z);
			float speed = velocity.sqrMagnitude;

			// This part will check which Animation should be played.
			if( speed > _sqrSpeedThreshold )
			{
				if(_fireman!=null)
				{
					// Units that are not carrying anything switch to running the first time they
					// move. A unit carrying something is forced to walk, even if it was already
					// running.
					if( CurrentState != AnimatedState.Running && CurrentState != AnimatedState.Moving 
					   && !(IsCarryingSomething() ) )
					{
						_fireman.SetRunningFireman(true);
						CurrentState = AnimatedState.Running;
					} else if (_fireman.carriedObject != null || _fireman.OtherCarriedObject != null)
					{
						//If the volunteer is carrying something, it has to walk.

						_fireman.SetRunningFireman(false);
						CurrentState = AnimatedState.Moving;
					}
				} else
				{
					CurrentState = AnimatedState.Moving;
				}
			}
			else if (CurrentState == AnimatedState.Moving || CurrentState == AnimatedState.Running)
			{
				CurrentState = AnimatedState.Idle;
			}
		}
		
		if( _animationPoint )
		{
			// Disable rotation from NavMesh, we want to control rotation ourselves
			if( _agent != null )
			{
				_agent.UpdateRotation = false;
			}
			
			if( Quaternion.Angle( transform.rotation, _animationPoint.rotation ) > 0f )
			{
				transform.rotation = Quaternion.RotateTowards( transform.rotation, _animationPoint.rotation,
					                                               _rotateToAnimationSpeed * Time.deltaTime );
			}
			
			if( _timer >= 0f )
			{
				_timer += Time.deltaTime;
				// The slide runs 0.1 s past the fade so the MoveTowards steps can finish; after
				// that the timer is disabled.
				if( _timer >= _moveToAnimationTime + 0.1f )
				{
					_timer = -1f;
				} else
				{
					transform.position = Vector3.MoveTowards( transform.position, _animationPoint.position,
						                                         _moveToAnimationSpeed * Time.deltaTime);
				}
			}
		} else
		{
			_timer = -1f;
			if( _agent != null )
			{
				_agent.UpdateRotation = true;
			}
		}
		
		//If the name of the animation that is currently played is not the name of 
		//the animation that should be played, the current animation is crossfaded 
		//with a new one.
		if(_currentAnimationName != GetAnimationNameForState(_animatedState))
		{
			CrossfadeTo(GetAnimationNameForState(_animatedState), 0.15f);
		}
	}
	
	private bool IsCarryingSomething()
	{
		return (_fireman.carriedObject != null || _fireman.OtherCarriedObject != null) ? true : false;
	}
	
	private void MoveOrIdle()
	{
		
		if( _agent != null || _characterController != null )
		{
			Vector3 velocity = new Vector3(_velocity.x,0f,_velocity.z);
			float speed = velocity.sqrMagnitude;
			
			
			
			// This part will check which Animation should be played.
			if( speed > _sqrSpeedThreshold )
			{
				CrossfadeTo( GetAnimationNameForState(AnimatedState.Moving), 0.15f);
			}
			else
			{
				// Going to idle from Moving fades quickly, in 0.25 s; going to idle from any other
				// state fades in 1 s.
				CrossfadeTo( GetAnimationNameForState(AnimatedState.Idle), _prevAnimatedState == AnimatedState.Moving ? 0.25f : 1f);
			}
		}
	}
	
	public float GetAnimationLength(AnimatedState state)
	{
		string name = GetAnimationNameForState( state );
		// An empty name, such as the one UsingTool has without a tool, has length 0.
		if( name.Length > 0 )
		{
			return base.animation[name].length;
		}
		return 0f;
	}
	
	public float GetAnimationLength(string animationName)
	{
		if( animationName.Length > 0 )
		{
			return base.animation[animationName].length;
		}
		return 0f;
	}
}
