/*
 * Moves a GameObject toward destinations on a grid map by spawning one marker object per
 * destination and steering toward the newest one. Setting Destination instantiates the
 * GridMapTarget prefab at the point and points its GridPositionFixed at the "GridMap" object.
 * Update hands the last marker to NavigatorFixed, then turns and moves the transform toward the
 * navigator's current waypoint until it is within stopping distance. Awake has to run before
 * Destination is set, since it finds GridMap. Most other IMovementAgent members just store values
 * that Update never reads, or return constants.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class GridMovementAgent : MonoBehaviour, IMovementAgent
{
    public GridPositionFixed _gridPosition;

    public NavigatorFixed _navigator;
    public Vector3 _destination;
    public Vector3 _velocity;
    public Vector3 _nextPosition;
    public Vector3 _steeringTarget;
    public float _remainingDistance;
    public float _speed;
    public float _angularSpeed;
    public float _acceleration;
    public bool _updatePosition;
    public bool _updateRotation;
    public float _radius;
    public float _height;

    /// <summary>
    /// Grows by one marker per Destination set; only the last is followed, and earlier ones stay
    /// until Clear.
    /// </summary>
    public List<GameObject> _targets = new List<GameObject>();

    GameObject GridMap;

    public float _stoppingDistance = 4;

    private bool _stopRotation = false;

    public bool _gotoTarget = true;

    public bool Init()
    {
        return true;
    }

    void Update()
    {

        if (_gotoTarget && _targets.Count > 0)
        {
            // A destroyed marker compares equal to null under Unity's overloaded equality, so
            // movement pauses instead of throwing.
            if (_targets.Last() != null)
            {
                _navigator.Target = _targets.Last().transform;
                _navigator.NavigateTarget = _gotoTarget;

                float distance = Vector3.Distance(_targets.Last().transform.position, transform.position);

                // Stops moving once within _stoppingDistance (default 4) of the marker, or while
                // the navigator reports SlowToStop.
                if (!_navigator.SlowToStop && distance > _stoppingDistance)
                {
                    // Turn rate and speed are fixed: at 60 fps each frame covers about 12% of the
                    // remaining turn (7 × 1/60), and the body advances 9 units per second
                    // regardless of Speed.
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(_navigator.CurrentTargetWaypoint - transform.position), 7 * Time.deltaTime);
                    transform.position += transform.forward * 9 * Time.deltaTime;
                    // Keeps only yaw, so a waypoint above or below does not tilt the body.
                    transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
                }
            }
        }
    }

    public void Clear()
    {
        foreach (GameObject go in _targets)
        {
            // Markers are destroyed at once rather than at frame end, and only then is the list
            // emptied.
            UnityEngine.Object.DestroyImmediate(go);
        }
        _targets.Clear();
    }

    public Vector3 Destination
    {
        get { return _destination; }
        set 
        {
            _destination = value; 
            _targets.Add(Instantiate(Resources.Load("ActionMode/GridMapTarget")) as GameObject);
            _targets.Last().transform.position = _destination;
            _targets.Last().GetComponent<GridPositionFixed>().Grid = this.GridMap.transform;
        }
    }

    public float StoppingDistance
    {
        get { return _stoppingDistance; }
        set { _stoppingDistance = value; }
    }

    public Vector3 Velocity
    {
        get { return _velocity; }
        set { _velocity = value; }
    }

    public Vector3 NextPosition
    {
        get { return _nextPosition; }
        set { _nextPosition = value; }
    }

    public Vector3 SteeringTarget
    {
        get { return _steeringTarget; }
    }

    public float RemainingDistance
    {
        get { return _remainingDistance; }
    }

    public float Speed
    {
        get { return _speed; }
        set { _speed = value; }
    }

    public float AngularSpeed
    {
        get { return _angularSpeed; }
        set { _angularSpeed = value; }
    }

    public float Acceleration
    {
        get { return _acceleration; }
        set { _acceleration = value; }
    }

    public bool UpdatePosition
    {
        get { return _updatePosition; }
        set { _updatePosition = value; }
    }

    public bool UpdateRotation
    {
        get { return _updateRotation; }
        set { _updateRotation = value; }
    }

    public float Radius
    {
        get { return _radius; }
        set { _radius = value; }
    }

    public float Height
    {
        get { return _height; }
        set { _height = value; }
    }

    public int WalkableMask
    {
        get { return 0; }
        set { }
    }

    public bool Enabled { get; set;}

    public bool StopRotation
    {
        get
        {
            return _stopRotation;
        }
        set
        {
            _stopRotation = value;
        }
    }

    public bool IsPathComplete
    {
        get
        {
            return true;
        }
    }

    public void Stop()
    {
    }

    public int Priority { get { return 0; } set { } }

    public event System.Action DestinationChanged;

    void Awake()
    {
        GridMap = GameObject.Find("GridMap");
        _navigator = GetComponent<NavigatorFixed>();
        // When a NavigatorFixed already exists, no GridPositionFixed is added here, so
        // _gridPosition must already be assigned for the lines below.
        if (_navigator == null)
        {
            _navigator = gameObject.AddComponent<NavigatorFixed>();
            _gridPosition = gameObject.AddComponent<GridPositionFixed>();
        }

        _navigator.PathSpeed = 80;

        _gridPosition.AxisHeight = 0;
        _navigator.Grid = GridMap.transform;
        _gridPosition.Grid = GridMap.transform;
    }

    public void MaxSpeed(float speed)
    {

    }

}
