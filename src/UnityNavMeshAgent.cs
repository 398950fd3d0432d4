/*
 * Wraps Unity's NavMeshAgent as an IMovementAgent that turns on the spot toward its path before
 * letting the agent drive. Setting Destination computes a path through NavigationType's navigation
 * system and stores a pending target. FixedUpdate rotates toward the path's second corner and,
 * once within angleBeforeStartMoving degrees, enables the NavMeshAgent and hands it the target.
 * With fewer than two corners, it snaps the target to walkable ground within 10 units and retries,
 * reporting no path if that fails. Other properties pass through to the NavMeshAgent; Init runs
 * after Awake to record the current speed as the maximum.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public class UnityNavMeshAgent : MonoBehaviour, IMovementAgent
{

    private NavMeshAgent _agent;
    private CapsuleCollider _collider;
    private Rigidbody _rigidbody;
    /// <summary>
    /// Pending target while the body is still turning; null once handed to the NavMeshAgent or
    /// cancelled.
    /// </summary>
    private Vector3? _targetPoint;
    /// <summary>
    /// Corners of the latest computed path: index 0 is the start, and index 1 is the point the body
    /// turns toward.
    /// </summary>
    private Vector3[] _path;

    private bool stopRotation;

    private float _maxSpeed;

    public float rotationSpeed = 2f;
    public float angleBeforeStartMoving = 45f;

    void Awake()
    {
        _agent = GetComponent<NavMeshAgent>();
        if (_agent == null)
        {
            _agent = gameObject.AddComponent<NavMeshAgent>();
        }

        _rigidbody = GetComponent<Rigidbody>();
        if (_rigidbody == null)
        {
            _rigidbody = gameObject.AddComponent<Rigidbody>();
        }

        // Otherwise the agents push each other around
        _rigidbody.isKinematic = true;
        _rigidbody.useGravity = false;
    }

    public bool Init()
    {
        Acceleration = 100f;

        // Remembered so Destination can restore it after Stop sets Speed to 0.
        _maxSpeed = Speed;

        return true;
    }

    void FixedUpdate()
    {
        if (_targetPoint != null && !this.stopRotation)
        {
            if (_path == null || _path.Length < 2)
            {
                // Mask -1 accepts every area.
                var snappedPoint = UnityNavMeshSystem.Instance.GetClosestWalkablePosition(_targetPoint.Value, -1, 10);

                if (snappedPoint != null)
                {
                    // Re-entering Destination recomputes _path for the snapped point, which the
                    // check below inspects.
                    this.Destination = snappedPoint.Value;
                }
                // If the snapped point equals the current position, Destination has already
                // cleared _targetPoint and no error is shown.
                if (snappedPoint == null || (_targetPoint != null && (_path == null || _path.Length < 2)))
                {
                    ActionLog.Instance.ShowAction(Language.Get("ACTIONMESSAGE_AM_NO_PATH_FOUND_01", "ActionLog"), ActionLog.Type.Error);
                    Debug.LogWarning("No path was found!");
                    _targetPoint = null;
                }
                return;
            }

            var targetPoint = _path[1];

            var directionDiff = targetPoint - transform.position;

            var angle = Vector3.Angle(directionDiff, transform.forward);

            // The angle is measured before this step; with rotationSpeed 2 and a 0.02 s fixed
            // step, each step covers 4% of the remaining turn.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(directionDiff), rotationSpeed * Time.fixedDeltaTime);
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

            if (angle < angleBeforeStartMoving)
            {
                // The NavMeshAgent stays disabled while turning, so it cannot move the body early.
                Enabled = true;

                _agent.destination = _targetPoint.Value;
                _targetPoint = null;
            } else
            {
                Enabled = false;
            }
        }
    }

    public Vector3 Destination
    {
        get { return _agent.destination; }
        set 
        {
            // Targeting the current position is how Stop halts the agent: no path is computed and
            // any pending turn is cancelled.
            if (value == transform.position)
            {
                _agent.destination = value;
                _targetPoint = null;
            } else
            {
                // Speed 0 is what Stop leaves behind; restoring the remembered maximum lets the
                // next move start.
                if (Speed == 0)
                {
                    Speed = _maxSpeed;
                }

                _targetPoint = value;
                INavigationSystem navSystem = NavigationType.Instance.NavigationSystem;
                _path = navSystem.CalculatePath(transform.position, value, -1);

            }


            if (DestinationChanged != null)
            {
                DestinationChanged();
            }
        }
    }

    public float StoppingDistance
    {
        get { return _agent.stoppingDistance; }
        set { _agent.stoppingDistance = value; }
    }

    public Vector3 Velocity
    {
        get { return _agent.velocity; }
        set { _agent.velocity = value; }
    }

    public Vector3 NextPosition
    {
        get { return _agent.nextPosition; }
        set { _agent.nextPosition = value; }
    }

    public Vector3 SteeringTarget
    {
        get { return _agent.steeringTarget; }
    }

    public float RemainingDistance
    {
        get { return _agent.remainingDistance; }
    }

    public float Speed
    {
        get { return _agent.speed; }
        set { _agent.speed = value; }
    }

    public float AngularSpeed
    {
        get { return _agent.angularSpeed; }
        set { _agent.angularSpeed = value; }
    }

    public float Acceleration
    {
        get { return _agent.acceleration; }
        set { _agent.acceleration = value; }
    }

    public bool UpdatePosition
    {
        get { return _agent.updatePosition; }
        set { _agent.updatePosition = value; }
    }

    public bool UpdateRotation
    {
        get { return _agent.updateRotation; }
        set { _agent.updateRotation = value; }
    }

    public float Radius
    {
        get { return _agent.radius; }
        set { _agent.radius = value; }
    }

    public float Height
    {
        get { return _agent.height; }
        set { _agent.height = value; }
    }

    public int WalkableMask
    {
        get { return _agent.walkableMask; }
        set { _agent.walkableMask = value;}
    }

    public bool Enabled 
    {
        get { return _agent.enabled; }
        set { _agent.enabled = value; }
    }

    public bool IsPathComplete
    {
        get
        {
            return true;
        }
    }

    public bool StopRotation
    {
        get
        {
            return stopRotation;
        }
        set
        {
            stopRotation = value;
        }
    }

    public int Priority
    {
        get { return _agent.avoidancePriority; }
        set { _agent.avoidancePriority = value; }
    }

    public void Stop()
    {
        Enabled = true;
        // The agent is enabled first because a NavMeshAgent's destination can only be set while it
        // is active.
        this.Destination = this.transform.position;
        this.Velocity = Vector3.zero;
        this.Speed = 0f;
    }

    public event System.Action DestinationChanged;

    public void MaxSpeed(float speed)
    {
        _maxSpeed = speed;
        this.Speed = speed;
    }
}
