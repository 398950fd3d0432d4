/*
 * Moves an agent along A* paths through an RVOController behind the IMovementAgent interface.
 * Setting Destination unlocks the controller and requests a path. OnPathComplete releases the
 * previous Path, claims the new one, and starts at the waypoint after the nearest segment. Each
 * FixedUpdate picks the current waypoint, blends the heading between the incoming and outgoing
 * segments, turns, and passes a velocity to the controller while the heading is within
 * angleBeforeStartMoving. Arrival, Stop, a failed path or disabling call Reset, which zeroes
 * movement, clears the waypoints and locks the controller.
 */
using Pathfinding;
using UnityEngine;

[RequireComponent(typeof(Seeker))]
[RequireComponent(typeof(RVOController))]

public class AstarRVOAgent : MonoBehaviour, IMovementAgent
{
	public event System.Action DestinationChanged;
	#region Fields
	private Seeker _seeker;
	private RVOController _controller;
	private SimpleSmoothModifier _simpleSmooth;
	private FunnelModifier _funnelModifier;
	private Transform _cachedTransform;
	/// <summary>
	/// Holds the claimed Path object so it can be released when the next one arrives.
	/// _currentVectorPath holds its waypoints as an array.
	/// </summary>
	private Path _currentPath;
	private Vector3[] _currentVectorPath;
	/// <summary>
	/// Waypoints within this horizontal distance are skipped. It also scales StoppingDistance, so
	/// the defaults give 1 * 2 = 2 units.
	/// </summary>
	public float pickNextWaypointDistance = 2f;
	public float targetReached = 1f;
	private int _pathIndex;
	public float rotationSpeed = 2f;
	private float _currentSpeed;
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
		
		_controller = GetComponent<RVOController>();
		if(_controller == null) _controller = gameObject.AddComponent<RVOController>();
		
		_simpleSmooth = GetComponent<SimpleSmoothModifier>();
		if(_simpleSmooth == null) 
		{
			_simpleSmooth = gameObject.AddComponent<SimpleSmoothModifier>();
			_simpleSmooth.smoothType = SimpleSmoothModifier.SmoothType.Simple;
		}
		
		_funnelModifier = gameObject.GetComponent<FunnelModifier>();
		if(_funnelModifier == null)
		{
			_funnelModifier = gameObject.AddComponent<FunnelModifier>();
			// Priority 1 is set only on a funnel modifier added here; an existing one keeps its
			// own settings.
			_funnelModifier.priority = 1;
		}
		
		_cachedTransform = transform;
	}
	
	public bool Init()
	{
		// Offsets the RVO center downward by half the height, so a height of 2 gives a center of
		// (0, -1, 0).
		_controller.center = new Vector3(0f, -1f * (Height/2f), 0f);
		_controller.radius = Radius;
		_controller.wallAvoidForce = 0.5f;
		_controller.falloff = 1f;
		
		return true;
	}
	
	/// <summary>
	/// Movement runs in FixedUpdate, so rotation and acceleration use Time.fixedDeltaTime.
	/// </summary>
	void FixedUpdate()
	{
		if (EndOfPath()) return;
		
		Vector3? currentWaypoint = GetCurrentWaypoint();

		// No value means the last waypoint lies within StoppingDistance.
		if (!currentWaypoint.HasValue)
		{
			ReachedEndOfPath();
			return;
		}
		

		MoveUnit(currentWaypoint.Value);          	
	}

	private bool EndOfPath()
	{
		return _currentVectorPath == null || _pathIndex >= _currentVectorPath.Length || _pathIndex < 0;
	}
	
	private void MoveUnit(Vector3 currentWaypoint)
	{


		Vector3 direction = GetMovementDirection(currentWaypoint);
		
		_remainingDistance = Vector3.Distance(_destination, _cachedTransform.position);

		float angle = Vector3.Angle(direction, _cachedTransform.forward);
		if (!_stopRotation)
		{
			// Slerps toward the blended direction and keeps only yaw so the agent stays upright.
			_cachedTransform.rotation = Quaternion.Slerp(_cachedTransform.rotation, Quaternion.LookRotation(direction), rotationSpeed * Time.fixedDeltaTime);
			_cachedTransform.eulerAngles = new Vector3(0, _cachedTransform.eulerAngles.y, 0);
		}
		
		// The velocity points straight at the waypoint, not along the blended turning direction,
		// and has length _currentSpeed.
		Vector3 seekVelocity = currentWaypoint - _cachedTransform.position;
		seekVelocity.Normalize();
		seekVelocity *= _currentSpeed;
		
		// Walking is not latched here. Whenever the heading is off by angleBeforeStartMoving or
		// more, the controller gets zero velocity. _currentSpeed is kept, so movement resumes at
		// that speed.
		if (angle < angleBeforeStartMoving)
		{
			_hasStartedWalking = true;
		} else {
			_hasStartedWalking = false;
			_controller.Move(Vector3.zero);
		}
		
		if (_hasStartedWalking)
		{
			// Speed reads the controller's maxSpeed, so the ramp aims at that value.
			if (_currentSpeed < Speed)
			{
				_currentSpeed += Acceleration * Time.fixedDeltaTime;
			}
			_controller.Move(seekVelocity);
		}
	}

	private Vector3? GetCurrentWaypoint()
	{
		//--- Get next waypoint and select one to take additional waypoints along 
		// the path if they are not too close to _cachedTransform.position
		Vector3 currentWaypoint = _currentVectorPath[_pathIndex];
		currentWaypoint.y = _cachedTransform.position.y;
		// Same skipping rule as the waypoint loop, using squared distances. With the defaults both
		// thresholds are 2, so reaching past the last waypoint always ends the path. With
		// targetReached 0.5, the stop radius is 1, and a final waypoint 1.5 away stays the target
		// because the index steps back.
		while ((currentWaypoint - _cachedTransform.position).sqrMagnitude < pickNextWaypointDistance * pickNextWaypointDistance)
		{
			//No more waypoints left
			_pathIndex++;
			if (_pathIndex >= _currentVectorPath.Length)
			{
				if ((currentWaypoint - _cachedTransform.position).sqrMagnitude < StoppingDistance*StoppingDistance)
				{
					return null;
				}
				_pathIndex--;
				break;
			}
			currentWaypoint = _currentVectorPath[_pathIndex];
			currentWaypoint.y = _cachedTransform.position.y;
		}

		return currentWaypoint;
	}

	private Vector3 GetMovementDirection(Vector3 currentWaypoint)
	{
		Vector3 direction = currentWaypoint - _cachedTransform.position;
		//Smoothing
		if (_pathIndex+1 < _currentVectorPath.Length && _pathIndex > 0)
		{
			Vector3 previousWaypoint = _currentVectorPath[_pathIndex - 1];
			Vector3 nextWaypoint = _currentVectorPath[_pathIndex + 1];
			
			Vector3 directionIn = currentWaypoint - previousWaypoint;
			Vector3 directionOut = nextWaypoint - currentWaypoint;
			
			Vector3 directionP = nextWaypoint - previousWaypoint;
			Vector3 currentLocation = _cachedTransform.position - previousWaypoint;
			
			Vector3 projection = Vector3.Project(currentLocation, directionP) + previousWaypoint;
			float total = Vector3.Distance(nextWaypoint, previousWaypoint);
			float current = Vector3.Distance(projection, previousWaypoint);
			
			float amount = current / total;
			direction = Vector3.Slerp(directionIn, directionOut, amount);

		}
		return direction;
	}

	#endregion
	
	#region Methods
	public Vector3 Destination {
		get { return _destination; }
		set {
			// Undoes the lock set by Reset so the controller can move again.
			_controller.locked = false; 
			_destination = value; 
			_enabled = true;
			IsPathComplete = false;
			_seeker.StartPath(_cachedTransform.position,Destination,OnPathComplete);
		}
	}
	
	public float StoppingDistance {
		get { return targetReached * pickNextWaypointDistance;}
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
		// Speed is stored on the controller as maxSpeed rather than in _speed.
		get { return _controller.maxSpeed; }
		set { _controller.maxSpeed = value; }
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
			// Disabling clears the path and locks the controller. Enabling alone does not resume
			// movement.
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
		// Claim and Release are A*'s pooling reference count. This agent holds at most one Path,
		// and a failed Path is also claimed and kept until the next arrives.
		if (_currentPath != null)
		{
			_currentPath.Release (this);
		}
		
		_currentPath = p;
		p.Claim(this);
		
		IsPathComplete = true;
		if (p.error)
		{
			Reset();
			return;
		}
		
		_currentVectorPath = p.vectorPath.ToArray();
		
		float shortestDistance = float.PositiveInfinity;
		int noDecrease = 0;

		for (int i = 0; i < _currentVectorPath.Length - 1; i++)
		{
			
			float nearestPointDistance = Mathfx.DistancePointSegmentStrict(_currentVectorPath[i], _currentVectorPath[i+1],_cachedTransform.position);
			
			if (nearestPointDistance < shortestDistance)
			{
				noDecrease = 0;
				shortestDistance = nearestPointDistance;
				// Picks the waypoint after the nearest segment, so a path computed from an older
				// position does not send the agent back to its start.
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
		_controller.Move(Vector3.zero);
		_hasStartedWalking = false;
		_currentSpeed = 0f;
		_currentVectorPath = null;
		_pathIndex = 0;
		// The controller stays locked until the Destination setter clears the flag.
		_controller.locked = true;
	}
	
	#endregion
}
