/*
 * Drives a vehicle-like body along NavMesh paths with its own speed and turn model, using the
 * NavMeshAgent only to plan the route. Destination computes a path, decides whether to reverse
 * first and whether to brake near the end, and stores a pending target. FixedUpdate hands that
 * target to the NavMeshAgent with Speed 0, then each step turns the yaw toward the next corner at
 * a capped rate and moves the transform by cSpeed along its heading. cSpeed rises toward _maxSpeed
 * and is cut by turn, lookahead and end braking. Init derives every limit from the agent's speed,
 * so it must run after that speed is set.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.Collections.Generic;

public class UnityNavMeshAgent2 : MovementAgentBase
{

    private NavMeshAgent _agent;
    private CapsuleCollider _collider;
    private Rigidbody _rigidbody;
    private Vector3? _targetPoint;
    private Vector3[] _path;

    private float _maxSpeed;

    public float rotationSpeed = 2f;
    public float angleBeforeStartMoving = 45f;

    private GameObject[] pathIndicators = new GameObject[0];

    /// <summary>
    /// Set by Destination to reverse before driving off; cleared by FixedUpdate after one final
    /// backward step, which also starts reverse momentum.
    /// </summary>
    private bool backOff = false;
    private bool backing = false;
    private bool slowStop = true;
    /// <summary>
    /// Set within 10 units of the path end, where it disables corner-lookahead and turn braking.
    /// </summary>
    private bool breakingReductionStop = false;
    private bool tooClose = false;
    private float timeToBackOff = 0f;
    /// <summary>
    /// Current speed in world units moved per FixedUpdate step; negative while reversing.
    /// </summary>
    private float cSpeed = 0f;
    /// <summary>
    /// Yaw cap in degrees per step; maxAngleNow is the cap in force and grows by angleAcceleration
    /// during large turns.
    /// </summary>
    private float maxAngle = 1.5f;
    private float maxAngleNow = 0f;
    private float angleAcceleration = 0.025f;

    public override event System.Action DestinationChanged;

    protected override void Awake()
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

        if (GetComponent<FireTruck>())
        {
            // Lower avoidance priority numbers take precedence in Unity's avoidance, so fire
            // trucks get right of way over other agents.
            _agent.avoidancePriority = 1;
        }

        body = transform;
    }

    public override bool Init()
    {
        maxSpeed = this.Speed;
        maxStoppingDistance = 5;
        stopping = 1;
        Acceleration = 100f;
        angle = transform.eulerAngles.y;
        // Example: with Speed 8, _maxSpeed is 8 / 45.7 ≈ 0.175 units per step and acceleration is
        // 8 / 32 = 0.25 (the expression reduces to Speed / 32). FixedUpdate scales that to 0.0075
        // per step, so reaching full speed takes about 23 steps.
        _maxSpeed = (float)this.Speed / 45.7f;
        acceleration = 0.25f - (0.25f - (this.Speed / 32f));
        return true;
    }

    void FixedUpdate()
    {
        if (_targetPoint != null && !this.stopRotation)
        {
            if (_path == null || _path.Length < 2)
            {
                Vector3 requestedPoint = _targetPoint.Value;
                // The pending target is replaced by the snapped point; a null result, or one equal
                // to the request, counts as no path.
                _targetPoint = UnityNavMeshSystem.Instance.GetClosestWalkablePosition(_targetPoint.Value, -1, 10);

                if (_targetPoint.HasValue && _targetPoint.Value != requestedPoint)
                {
                    this.Destination = _targetPoint.Value;
                }
                else
                {
                    ActionLog.Instance.ShowAction(Language.Get("ACTIONMESSAGE_AM_NO_PATH_FOUND_01", "ActionLog"), ActionLog.Type.Error);
                    Debug.LogWarning("No path was found!");
                    _targetPoint = null;
                }
                return;
            }
            
            // The agent receives the target so it plans agent.path, while Speed 0 and a tiny
            // angular speed keep it from moving or turning the body, which this method drives
            // itself.
            Enabled = true;

            _agent.destination = _targetPoint.Value;
            _targetPoint = null;
            
            Speed = 0f;
            AngularSpeed = 0.1f;

        }

        // Driving needs a complete path with at least two corners: corners[1] is the next point to
        // head for, and the last corner is the end.
        if (_agent.path.status.Equals(NavMeshPathStatus.PathComplete) && _agent.path.corners.Length > 1)
        {
            int cornersCount = _agent.path.corners.Length;
            float distanceToNext = Vector3.Distance(body.position, _agent.path.corners[1]);
            float distanceToEndPoint = Vector3.Distance(body.position, _agent.path.corners[cornersCount-1]);

            //if close to destination
            if (distanceToNext < 0.2f || (cSpeed < 0.02 && distanceToNext < 1f))
            {
                // Halts only when the next corner is the final one; with cSpeed left at 0 and that
                // corner within 1 unit, later steps return here too.
                if (cornersCount == 2)
                {
                    cSpeed = 0f;
                    maxAngleNow = maxAngle * 0.2f;
                    return;
                }
            }

            angle = body.eulerAngles.y;
            // Per-step terms derived from acc: with acceleration 0.25, acc is 0.0075, breaking
            // 0.01125, accLoss 0.0087 and accLossReduction 0.0001875.
            float acc = acceleration * 0.03f;

            float breakingReductionNow = 0f;
            float breaking = acc + (acc * 0.5f);
            float accLoss = acc + (acc * 0.16f);
            float breakingReduction = 0f;

            float accLossReduction = acc * 0.025f;

            // Turns on within 10 units of the end unless the target was close from the start, and
            // turns off again beyond 10 units.
            if (!tooClose && !breakingReductionStop && distanceToEndPoint < 10f)
            {
                breakingReductionStop = true;
            }
            else if (breakingReductionStop && distanceToEndPoint > 10f)
            {
                breakingReductionStop = false;
            }

            // Corner lookahead: above 60% of max speed, within 10 units of the next corner and not
            // near the end, it sums heading errors to upcoming corners spaced under 7 units apart.
            // A total over 20° brakes by acc + accLossReduction.
            if (cornersCount > 2)
            {
                if (distanceToNext < 10f && (cSpeed / _maxSpeed) > 0.6f && !breakingReductionStop)
                {
                    List<float> targetRots = new List<float>();
                    float x = 0f;
                    float z = 0f;
                    int corner = 1;
                    float zDiff = _agent.path.corners[corner].z - body.position.z;
                    float xDiff = _agent.path.corners[corner].x - body.position.x;
                    float targetRot = Mathf.Atan2(xDiff, zDiff) * Mathf.Rad2Deg;

                    targetRots.Add(targetRot - angle);

                    while (targetRots[targetRots.Count - 1] > 180)
                    {
                        targetRots[targetRots.Count - 1] -= 360;
                    }
                    while (targetRots[targetRots.Count - 1] < -180)
                    {
                        targetRots[targetRots.Count - 1] += 360;
                    }

                    Vector3[] corners = _agent.path.corners;
                    for (int i = 0; i < 5; i++)
                    {
                        if (corners.Length > 3 + i)
                        {
                            if (Vector3.Distance(corners[corner + i], corners[corner + i + 1]) < 7f)
                            {
                                zDiff = (corners[corner + i + 1].z - body.position.z);
                                xDiff = (corners[corner + i + 1].x - body.position.x);
                                targetRot = Mathf.Atan2(xDiff, zDiff) * Mathf.Rad2Deg;

                                targetRots.Add(targetRot - angle);

                                while (targetRots[targetRots.Count - 1] > 180)
                                {
                                    targetRots[targetRots.Count - 1] -= 360;
                                }
                                while (targetRots[targetRots.Count - 1] < -180)
                                {
                                    targetRots[targetRots.Count - 1] += 360;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }

                    float totalAngle = 0f;
                    for (int i = 0; i < targetRots.Count; i++)
                    {
                        totalAngle += Mathf.Abs(targetRots[i]);
                    }

                    if (totalAngle > 20f)
                    {
                        breakingReduction = acc + accLossReduction;
                    }

                }
            }

            float zDiff2 = (_agent.path.corners[1].z) - (body.position.z);
            float xDiff2 = (_agent.path.corners[1].x) - body.position.x;

            float targetRot1 = Mathf.Atan2(xDiff2, zDiff2) * Mathf.Rad2Deg;
            angle = (body.eulerAngles.y);

            float rot = (targetRot1 - angle);

            while (rot > 180)
            {
                rot -= 360;
            }
            while (rot < -180)
            {
                rot += 360;
            }

            float rotAbs = Mathf.Abs(rot);
            if (rot > maxAngleNow)
            {
                rot = maxAngleNow;
            }
            if (rot < -maxAngleNow)
            {
                rot = -maxAngleNow;
            }

            angle += rot;
            rot = Mathf.Abs(rot);

            // Share of the full turn rate used this step: a 0.675° turn gives 0.675 / 1.5 = 0.45.
            float multi = rot / maxAngle;

            body.eulerAngles = new Vector3(body.eulerAngles.x, angle, body.eulerAngles.z);

            if (cSpeed < _maxSpeed)
            {
                cSpeed += acc;
            }
            else
            {
                cSpeed -= accLossReduction - (accLossReduction * multi);
            }

            // Errors over 5° widen the cap by 0.025° per step up to 1.5°, about 33 steps from
            // 0.675°; small errors reset it to 0.675° (45%).
            if (rotAbs > 5f)
            {
                if (maxAngleNow < maxAngle)
                {
                    maxAngleNow += angleAcceleration;
                }
                else
                {
                    maxAngleNow = maxAngle;
                }
            }
            else
            {
                maxAngleNow = maxAngle * 0.45f;
            }

            breakingReductionNow = 0f;

            if (multi > 0.3f && !breakingReductionStop)
            {
                breakingReductionNow = accLoss;
            }

            if (slowStop) {
                // The braking window grows with speed: at cSpeed 0.175 it is 5 × (2 + 3.94) ≈ 29.7
                // units, and 10 units from the end b = 0.01125 × (1 − 10 / 29.7) ≈ 0.0075. Outside
                // the window b is 0.00001.
                float stoppingMulti = 2 + (cSpeed * 22.5f);
                float maxStopping = maxStoppingDistance * stoppingMulti;
                float b = distanceToEndPoint  < maxStopping ? breaking - (breaking * (distanceToEndPoint / maxStopping)) : 0.00001f;
                breakingReductionNow += b < 0f ? 0f : b;
            }

            cSpeed -= breakingReductionNow + breakingReduction;
            // Speed is floored at 0 except while backing, which keeps reverse momentum until it
            // climbs back to 0.
            if (cSpeed < 0f && !backing)
            {
                cSpeed = 0f;
            }
            else if (cSpeed >= 0f)
            {
                backing = false;
            }

            float r = angle * Mathf.Deg2Rad;
            zDiff2 = cSpeed * Mathf.Cos(r);
            xDiff2 = cSpeed * Mathf.Sin(r);

            // While backOff holds and the target is over 70° off, the body reverses; once within
            // 70°, it takes one last backward step and keeps 30% of its speed as reverse momentum.
            // Without backOff, an error over 70° inside the half-second window leaves the body in
            // place.
            if (backOff && rotAbs > 70f)
            {
                body.position -= new Vector3(xDiff2, 0f, zDiff2);
            }
            else if (timeToBackOff < Time.time || rotAbs <= 70f)
            {
                if (backOff)
                {
                    body.position -= new Vector3(xDiff2, 0f, zDiff2);
                    cSpeed = -(cSpeed * 0.3f);
                    backOff = false;
                    backing = true;
                }
                else
                {
                    body.position += new Vector3(xDiff2, 0f, zDiff2);
                }
            }



        }

    }

    public override Vector3 Destination
    {
        get { return _agent.destination; }
        set 
        {
            // As in Stop, targeting the current position skips path computation and cancels any
            // pending target.
            if (value == transform.position)
            {
                _agent.destination = value;
                _targetPoint = null;
            } else
            {
                _targetPoint = value;
                INavigationSystem navSystem = NavigationType.Instance.NavigationSystem;
                _path = navSystem.CalculatePath(transform.position, value, -1);
                // This local, not the inherited stopping field, is true when the target lies more
                // than 8 units away.
                bool stopping = Vector3.Distance(transform.position, value) > 8;

                float targetDirectionZ = (value.z) - (body.position.z);
                float targetDirectionX = (value.x) - body.position.x;

                float targetRot = Mathf.Atan2(targetDirectionX, targetDirectionZ) * Mathf.Rad2Deg;
                angle = (body.eulerAngles.y);

                float rot = (targetRot - angle);

                while (rot > 180)
                {
                    rot -= 360;
                }
                while (rot < -180)
                {
                    rot += 360;
                }

                // Reversing is armed only at or below 25% of max speed, e.g. cSpeed 0.04 of 0.175,
                // and only when the target is over 70° off or more than 8 units away.
                if (cSpeed / _maxSpeed <= 0.25f)
                {
                    if (Mathf.Abs(rot) > 70f || stopping)
                    {
                        backOff = true;
                        timeToBackOff = Time.time + 0.5f;
                    }
                }

                if (!stopping)
                {
                    slowStop = false;
                    tooClose = true;
                } else
                {
                    slowStop = true;
                    tooClose = false;
                }

                breakingReductionStop = false;

            }

            if (DestinationChanged != null)
            {
                DestinationChanged();
            }
        }
    }

    public override float StoppingDistance
    {
        get { return _agent.stoppingDistance; }
        set { _agent.stoppingDistance = value; }
    }

    public override Vector3 Velocity
    {
        get { return _agent.velocity; }
        set { _agent.velocity = value; }
    }

    public override Vector3 NextPosition
    {
        get { return _agent.nextPosition; }
        set { _agent.nextPosition = value; }
    }

    public override Vector3 SteeringTarget
    {
        get { return _agent.steeringTarget; }
    }

    public override float RemainingDistance
    {
        get { return _agent.remainingDistance; }
    }

    public override float Speed
    {
        get { return _agent.speed; }
        set { _agent.speed = value; }
    }

    public override float AngularSpeed
    {
        // Reads angleAcceleration × 4500 = 112.5, not the agent's value written by the setter.
        get { return angleAcceleration * 4500f; }
        set { _agent.angularSpeed = value; }
    }

    public override float Acceleration
    {
        get { return _agent.acceleration; }
        set { _agent.acceleration = value; }
    }

    public override bool UpdatePosition
    {
        get { return _agent.updatePosition; }
        set { _agent.updatePosition = value; }
    }

    public override bool UpdateRotation
    {
        get { return _agent.updateRotation; }
        set { _agent.updateRotation = value; }
    }

    public override float Radius
    {
        get { return _agent.radius; }
        set { _agent.radius = value; }
    }

    public override float Height
    {
        get { return _agent.height; }
        set { _agent.height = value; }
    }

    public override int WalkableMask
    {
        get { return _agent.walkableMask; }
        set { _agent.walkableMask = value;}
    }

    public override bool Enabled 
    {
        get { return _agent.enabled; }
        set { _agent.enabled = value; }
    }

    public override bool IsPathComplete
    {
        get
        {
            return true;
        }
    }

    public override void Stop()
    {
        Enabled = true;
        this.Destination = this.transform.position;
        // Zeroing cSpeed halts the body at once; the agent is then left disabled until FixedUpdate
        // hands over the next target.
        this.cSpeed = 0f;
        this.Velocity = Vector3.zero;
        Enabled = false;
    }
}
