/*
 * Abstract IMovementAgent with inert defaults, so each subclass overrides only the members it
 * actually backs. Getters return constants (Vector3.one, 0 or true) and setters discard the value,
 * except StopRotation, which stores into a protected field. The protected fields hold steering and
 * speed state for subclasses to use. Awake and Start are virtual, so a subclass overrides them
 * rather than hiding them.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public abstract class MovementAgentBase : MonoBehaviour, IMovementAgent
{
    protected Transform body;
    protected bool stopRotation;
    protected float maxSpeed;
    protected float acceleration;
    protected float maxStoppingDistance;
    protected float stopping;
    protected float _rotationSpeed;
    protected float _rotationSpeedNow;
    protected float angle;

    public virtual bool Init()
    {
        // The base result is false; subclasses that set themselves up override it to return true.
        return false;
    }

    protected virtual void Awake()
    {

    }

    protected virtual void Start()
    {
    }

    public virtual Vector3 Destination
    {
        get { return Vector3.one; }
        set { }
    }

    public virtual float StoppingDistance
    {
        get { return 0; }
        set { }
    }

    public virtual Vector3 Velocity
    {
        get { return Vector3.one; }
        set { }
    }

    public virtual Vector3 NextPosition
    {
        get { return Vector3.one; }
        set { }
    }

    public virtual Vector3 SteeringTarget
    {
        get { return Vector3.one; }
    }

    public virtual float RemainingDistance
    {
        get { return 0; }
    }

    public virtual float Speed
    {
        get { return 0; }
        set { }
    }

    public virtual float AngularSpeed
    {
        get { return 0; }
        set { }
    }

    public virtual float Acceleration
    {
        get { return 0; }
        set { }
    }

    public virtual bool UpdatePosition
    {
        get { return true; }
        set { }
    }

    public virtual bool UpdateRotation
    {
        get { return true; }
        set { }
    }

    public virtual float Radius
    {
        get { return 0; }
        set { }
    }

    public virtual float Height
    {
        get { return 0; }
        set { }
    }

    public virtual int WalkableMask
    {
        get { return 0; }
        set { }
    }

    public virtual bool Enabled
    {
        get { return true; }
        set { }
    }

    public virtual bool IsPathComplete
    {
        get
        {
            return true;
        }
    }

    public virtual bool StopRotation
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

    public virtual void Stop()
    {

    }

    /// <summary>
    /// Not virtual, so no subclass can change it; it always reads 0 and ignores writes.
    /// </summary>
    public int Priority { get { return 0; } set { } }

    /// <summary>
    /// Virtual so a subclass can supply its own event, as UnityNavMeshAgent2 does.
    /// </summary>
    public virtual event System.Action DestinationChanged;

    /// <summary>
    /// Also not virtual and empty, so calls through this type do nothing.
    /// </summary>
    public void MaxSpeed(float speed)
    {
    }
}
