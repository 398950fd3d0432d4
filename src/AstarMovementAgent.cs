/*
 * Drives a CharacterController along A* paths behind the IMovementAgent interface. Setting
 * Destination asks the Seeker for a path, and the OnPathComplete callback stores the waypoints and
 * starts at the one after the segment nearest the agent. Each Update skips waypoints already close
 * by, turns toward the current one, and once the heading is within angleBeforeStartMoving moves
 * forward with speed ramping up toward Speed. Arrival at the last waypoint, Stop, a failed path or
 * disabling all go through Reset, which clears the path, speed and walking flag.
 */
using Pathfinding;
using UnityEngine;

/// <summary>
/// Unity navigation interface for A* system
/// </summary>

[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(Seeker))]
public class AstarMovementAgent : MonoBehaviour, IMovementAgent
{
	public event System.Action DestinationChanged;

	#region Fields

	private Seeker _seeker;
	private CharacterController _controller;
	private SimpleSmoothModifier _simpleSmooth;
	private Transform _cachedTransform;
	private Vector3[] _currentPath;
	/// <summary>
	/// Waypoints closer than this horizontal distance are skipped. It also scales StoppingDistance.
	/// </summary>
	public float pickNextWaypointDistance = 1f;
	/// <summary>
	/// A multiplier, not a distance: StoppingDistance is targetReached * pickNextWaypointDistance,
	/// so the defaults give 1 * 1 = 1 unit.
	/// </summary>
	public float targetReached = 1f;
	private int _pathIndex;
	public float rotationSpeed = 2f;
	private float _currentSpeed;
	/// <summary>
	/// Degrees. The agent turns in place until the waypoint is within this angle of its forward
	/// direction. After that it keeps walking even if the angle grows, until Reset clears the flag.
	/// </summary>
	public float angleBeforeStartMoving = 45;
	private bool _hasStartedWalking = false;
	
	//unity navigation fields
	private bool _enabled = true;
	private bool _isPathComplete = true;
	private Vector3 _destination;
	private Vector3 _velocity;
	private Vector3 _nextPosition;
	private float _remainingDistance;
	private float _speed;
	private float _angularSpeed = 120;
	private float _acceleration = 5;
	private bool _updatePosition;
	private bool _updateRotation;
	private float _radius;
	private float _height;
	private bool _stopRotation;
	
	#endregion
	
	#region Properties
	public bool HasStartedWalking
	{
		get
		{
			return _hasStartedWalking; 
		}
	}
	
	#endregion
	
	#region Unity Methods
	
	void Awake()
	{
		_seeker = GetComponent<Seeker>();
		if(_seeker == null) _seeker = gameObject.AddComponent<Seeker>();
		
		_controller = GetComponent<CharacterController>();
		if(_controller == null) _controller = gameObject.AddComponent<CharacterController>();
		
		_simpleSmooth = GetComponent<SimpleSmoothModifier>();
		if(_simpleSmooth == null) 
		{
			_simpleSmooth = gameObject.AddComponent<SimpleSmoothModifier>();
			_simpleSmooth.smoothType = SimpleSmoothModifier.SmoothType.Simple;
		}
		
		_cachedTransform = transform;
	}

	public bool Init()
	{
		// Puts the capsule center at half the controller's height, so the capsule's base rests at
		// the object's pivot.
		_controller.center = new Vector3(0f, Height/2f, 0f);
		_controller.radius = Radius;
		
		return true;
	}
	
	void Update() 
	{
		// Reset sets the path to null, so a stopped or failed agent stays idle here until a new
		// path arrives.
		if (_currentPath == null || _pathIndex >= _currentPath.Length || _pathIndex < 0)
			return;

		Vector3 currentWaypoint = _currentPath[_pathIndex];
		// The waypoint height is replaced by the agent's own, so every distance and direction
		// check below is horizontal.
		currentWaypoint.y = _cachedTransform.position.y;
		// Skips each waypoint inside pickNextWaypointDistance. Past the last one, the path ends
		// only if that waypoint is inside StoppingDistance; otherwise the index steps back and the
		// last waypoint stays the target. For example, with pickNextWaypointDistance 2 and
		// targetReached 0.5, a final waypoint 1.5 away is skipped but not reached, because it is
		// outside 1.
		while (Vector3.Distance(_cachedTransform.position, currentWaypoint) < pickNextWaypointDistance)
		{
			_pathIndex ++;
			if (_pathIndex >= _currentPath.Length)
			{
				if ((currentWaypoint - _cachedTransform.position).sqrMagnitude < StoppingDistance * StoppingDistance)
				{
					ReachedEndOfPath();
					return;
				}
				_pathIndex--;
				break;
			}
			currentWaypoint = _currentPath[_pathIndex];
			currentWaypoint.y = _cachedTransform.position.y;
		}
		
		// This is the straight-line distance to the destination, including height, not the length
		// left along the path.
		_remainingDistance = Vector3.Distance(_destination, _cachedTransform.position);

		Vector3 direction = currentWaypoint - _cachedTransform.position;

		if (!_stopRotation)
		{
			_cachedTransform.rotation = Quaternion.Slerp(_cachedTransform.rotation, Quaternion.LookRotation(direction), rotationSpeed * Time.deltaTime);
			// Keeps only yaw so the agent stays upright.
			_cachedTransform.eulerAngles = new Vector3(0, _cachedTransform.eulerAngles.y, 0);
		}
		
		Vector3 seekVelocity = _cachedTransform.forward;
		seekVelocity *= _currentSpeed;
		// Forward speed is scaled by the cosine of the angle to the waypoint, clamped at zero.
		// Facing 60 degrees off gives half speed; 90 degrees or more gives none.
		seekVelocity *= Mathf.Clamp01(Vector3.Dot(direction.normalized, _cachedTransform.forward));

		float tempAngle = Vector3.Angle(direction, _cachedTransform.forward);
		if (tempAngle < angleBeforeStartMoving)
		{
			_hasStartedWalking = true;
		}
		
		if (_hasStartedWalking)
		{
			// The speed rises by Acceleration per second while below Speed. For example, 5 per
			// second squared reaches a Speed of 3 in about 0.6 s.
			if (_currentSpeed < Speed)
			{
				_currentSpeed += Acceleration * Time.deltaTime;
			}
			// SimpleMove takes a velocity in units per second and applies gravity itself.
			_controller.SimpleMove(seekVelocity);
		}
	}

	#endregion

	#region Methods
	public Vector3 Destination {
		get { return _destination; }

		// The request is asynchronous, so any current path is followed until OnPathComplete
		// replaces it. IsPathComplete stays false until then.
		set {
			_destination = value; 
			_enabled = true;
			IsPathComplete = false;
			_seeker.StartPath(_cachedTransform.position,_destination,OnPathComplete);
			if (DestinationChanged != null) DestinationChanged();
		}
	}
	
	public float StoppingDistance {
		get { return targetReached * pickNextWaypointDistance; }
		// The setter stores the multiplier, so reading back gives value *
		// pickNextWaypointDistance.
		set { targetReached = value;}
	}

	public Vector3 Velocity {
		get { return _controller.velocity; }
		set { }
	}

	public Vector3 NextPosition {
		get { return _nextPosition; }
		set { _nextPosition  = value;}
	}

	public Vector3 SteeringTarget {
		get { return Vector3.zero; }
	}

	public float RemainingDistance {
		get { return _remainingDistance; }
	}

	public float Speed {
		get { return _speed; }
		set { _speed = value; }
	}

	public float AngularSpeed {
		get { return _angularSpeed; }
		set { _angularSpeed = value; }
	}

	public float Acceleration {
		get { return _acceleration; }
		set { _acceleration = value; }
	}

	public bool UpdatePosition {
		get { return _updatePosition; }
		set { _updatePosition = value; }
	}

	public bool UpdateRotation {
		get { return _updateRotation; }
		set { _updateRotation = value; }
	}

	public float Radius {
		get { return _controller.radius; }
		set	{ _controller.radius = value; }
	}

	public float Height {
		get { return _controller.height; }
		set	{ _controller.height = value; }
	}
	
	public int WalkableMask {
		get { return 0; }
		set { }
	}

	public bool Enabled {
		get { return _enabled; }
		set {
			// Disabling clears the path first. Setting true again does not resume movement; a new
			// Destination is needed.
			if(!value) Reset();
			_enabled = value;}
	}

	public bool IsPathComplete {
		get { return _isPathComplete; }
		private set { _isPathComplete = value; }
	}

	public bool StopRotation {
		get { return _stopRotation; }
		set { _stopRotation = value; }
	}

	public void Stop()
	{
		ReachedEndOfPath();
	}

	public int Priority
	{
		get { return 0; }
		set {  }
	}

	public void MaxSpeed(float speed)
	{
	}
	
	private void OnPathComplete(Path p)
	{
		// This is set true even on error, so callers can see a completed request with no path to
		// follow.
		IsPathComplete = true;
		if (p.error)
		{
			Reset();
			return;
		}

		_currentPath = p.vectorPath.ToArray();

		float shortestDistance = float.PositiveInfinity;
		int noDecrease = 0;
		
		// Starts at the waypoint after the segment nearest the agent, so a path computed from an
		// older position does not send the agent back to the start. If the agent is closest to
		// segment 2–3, _pathIndex becomes 3.
		for (int i = 0; i < _currentPath.Length - 1; i++)
		{
			
			float nearestPointDistance = Mathfx.DistancePointSegmentStrict(_currentPath[i], _currentPath[i+1],_cachedTransform.position);
			
			if (nearestPointDistance < shortestDistance)
			{
				noDecrease = 0;
				shortestDistance = nearestPointDistance;
				_pathIndex = i + 1;
			} else{
				if(noDecrease > 6) break;
			}
		}
	}
	
	private void ReachedEndOfPath()
	{
		Reset();
	}

	private void Reset()
	{
		// Passing a zero velocity still lets SimpleMove apply gravity for this frame.
		_controller.SimpleMove(Vector3.zero);
		_hasStartedWalking = false;
		_currentSpeed = 0f;
		_currentPath = null;
		_pathIndex = 0;
	}

	#endregion
}
