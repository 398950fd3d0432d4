/*
 * Animates a vehicle's wheel meshes from the vehicle's own motion. Each physics step, the steering
 * wheels are yawed from the change in vehicle heading, and every wheel is spun by the ground
 * distance it covered. Start puts a "Turn_" parent above each wheel, so steering rotates that
 * parent while the spin rotates the wheel itself. Update lets the L key switch all child lights
 * and lens flares when the truck is selected. VehicleWheel holds each wheel's object, its type and
 * the state needed to measure its movement.
 */
using UnityEngine;
using System;

public class VehicleControl : MonoBehaviour
{
    public VehicleWheel[] wheels;

    /// <summary>
    /// Optional, and used only to read AngularSpeed, which scales how far the wheels steer.
    /// </summary>
    IMovementAgent _agent;
    private FireTruck _firetruck;
    private Quaternion _previousVehicleRotation;
    private float _angularSpeed;
    bool _lightsEnabled = true;
    bool _lensesEnabled = true;
    
	// Use this for initialization
	void Start ()
    {
        _previousVehicleRotation = transform.rotation;
        _agent = GetComponent(typeof(IMovementAgent)) as IMovementAgent;

        if(_agent != null)
        {
            _angularSpeed = _agent.AngularSpeed;
        }
        else
        {
            // Fallback when there is no movement agent; it gives a turnRatio in Turn of 120/45,
            // about 2.67.
            _angularSpeed = 120f;
        }

        _firetruck = GetComponent<FireTruck>();
        CreateWheelParents(wheels);
	}

    /// <summary>
    /// Must run before the first FixedUpdate, because Turn rotates wheelGo.transform.parent and
    /// expects that parent to be the inserted pivot.
    /// </summary>
    void CreateWheelParents(VehicleWheel[] wheels)
    {
        if(wheels == null)
        {
            return;
        }

        foreach(VehicleWheel wheel in wheels)
        {
            GameObject wheelParent = new GameObject();
            wheelParent.name = "Turn_" + wheel.wheelGo.name;
            wheelParent.transform.parent = wheel.wheelGo.transform.parent;
            wheelParent.transform.position = wheel.wheelGo.transform.position;
            // The pivot starts with no local rotation, so Turn can set the steering angle directly
            // about its local z axis.
            wheelParent.transform.localRotation = Quaternion.identity;
            wheelParent.transform.localScale = Vector3.one;
            wheel.wheelGo.transform.parent = wheelParent.transform;

        }
    }

    void FixedUpdate()
    {
        TurnWheels();
        SpinWheels();
    }

    void Update()
    {
        HandleLights();
    }

    private void TurnWheels()
    {
        if(wheels == null)
        {
            return;
        }

        // Wheels of type Rotating are not steered, but SpinWheels still spins them.
        VehicleWheel[] turningWheels = Array.FindAll(wheels, obj => obj.type == VehicleWheel.WheelType.Turning);
        Array.ForEach(turningWheels, obj => obj.Turn(transform.rotation, _previousVehicleRotation, _angularSpeed));
        
        // Saved after turning, so the next step measures only the heading change made in between.
        _previousVehicleRotation = transform.rotation;
    }

    private void SpinWheels()
    {
        if(wheels == null)
        {
            return;
        }

        // Every wheel is spun, steering wheels included, always with movingForward set to true.
        Array.ForEach(wheels, obj => obj.Rotate(true));
    }

    private void HandleLights()
    {
        if(_firetruck != null && Input.GetKeyDown(KeyCode.L))
        {
            if (_firetruck.Selected)
                ToggleAllLights();
        }
    }

    void ToggleAllLights()
    {
        // Both flags start true and flip together, so the first L press switches lights and flares
        // off.
        _lightsEnabled = !_lightsEnabled;
        _lensesEnabled = !_lensesEnabled;

        // Looked up on each press, so lights added under the vehicle since the last press are
        // included.
        Light[] lights = gameObject.GetComponentsInChildren<Light>();
        LensFlare[] lensFlares = gameObject.GetComponentsInChildren<LensFlare>();

        if (lights != null)
        {
            foreach (Light light in lights)
            {
                light.enabled = _lightsEnabled;
            }
        }

        if (lensFlares != null)
        {
            foreach (var lensFlare in lensFlares)
            {
                lensFlare.enabled = _lensesEnabled;
            }
        }
    }
}

[Serializable]
public class VehicleWheel
{
    public GameObject wheelGo;
    public WheelType type;

    public enum WheelType
    {
        Turning,
        Rotating
    }

    Vector3 _previousPosition;
    Transform _child;

    public VehicleWheel(GameObject wheelGo, WheelType type)
    {
        this.wheelGo = wheelGo;
        this.type = type;
    }

    /// <summary>
    /// Turns the wheel according to vehicle rotation
    /// </summary>
    /// <param name="truckRotation">The current truck rotation</param>
    /// <param name="previousRotation"> The previous truck rotation</param>
    /// <param name="angSpeed">The vehicle's angular speed</param>
    public void Turn(Quaternion truckRotation, Quaternion previousRotation, float angSpeed)
    {
        // The heading change is measured in degrees per physics step. For example, a turn from 90
        // to 91 degrees with a fixedDeltaTime of 0.02 gives a rate of 50 degrees per second.
        float deltaAngle = truckRotation.eulerAngles.y - previousRotation.eulerAngles.y;
        float realDeltaAngle = Mathf.Abs(deltaAngle)/Time.fixedDeltaTime;
        if(float.IsNaN(realDeltaAngle) || float.IsInfinity(realDeltaAngle))
        {
            realDeltaAngle = 0;
        }
        Quaternion wheelRotation = wheelGo.transform.parent.localRotation;
        float turnRatio = 0;

        // With an angular speed of 120 the ratio is about 2.67, so a rate of 50 degrees per second
        // gives a steering angle of about 18.75 degrees.
        turnRatio = (angSpeed / 45);

        // The sign of the heading change picks which way the pivot steers about its local z axis.
        if (deltaAngle < 0)
        {
            wheelRotation = Quaternion.Euler(new Vector3(0, 0, -1 * realDeltaAngle / turnRatio));
        }
        else
        {
            wheelRotation = Quaternion.Euler(new Vector3(0, 0, realDeltaAngle / turnRatio));
        }

        // A factor of fixedDeltaTime*10 (0.2 at 0.02) eases the pivot toward the target angle over
        // several steps instead of snapping.
        wheelGo.transform.parent.localRotation = Quaternion.Lerp(wheelGo.transform.parent.localRotation, wheelRotation, Time.fixedDeltaTime * 10);
    }

    /// <summary>
    /// Spins the wheel when moving forward / backwards
    /// </summary>
    public void Rotate(bool movingForward)
    {
        Vector3 newPosition = wheelGo.transform.position;
        float deltaX = (newPosition.x - _previousPosition.x);
        float deltaZ = (newPosition.z - _previousPosition.z);

        // Only the horizontal distance counts, so vertical movement does not spin the wheel.
        float dist = Mathf.Sqrt(Mathf.Pow(deltaX, 2) + Mathf.Pow(deltaZ, 2));

        /**
         * Formula to calc angle spun by the wheel:
         *      dist = angle * radius * π / 180
         * 
        **/
        float angle = 0f;
        float scaleY = wheelGo.transform.lossyScale.y; // Diameter
        if (scaleY > 0.0f)
        {
            // Distance divided by circumference gives revolutions. For a diameter scale of 1,
            // moving 0.314 units gives 0.1 revolutions, or 36 degrees; a scale of zero or less
            // gives no spin.
            angle = dist / (Mathf.PI * scaleY);
        }
        float eulerAngle = 360 * angle;
        eulerAngle = (movingForward) ? eulerAngle : -eulerAngle;
        wheelGo.transform.Rotate(new Vector3(eulerAngle, 0f, 0f));
        // Read again after rotating, so the next step measures from here.
        _previousPosition = wheelGo.transform.position;
    }

}
