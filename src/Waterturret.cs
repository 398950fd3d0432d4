/*
 * Turns a turret about its local y axis toward its BurningObject target, or toward the vehicle's
 * forward direction when there is none, at turningSpeed degrees per second within its yaw limits.
 * The child Extinguisher is given the target only while the turret faces within sprayAngle of it.
 * Start normalizes the limits and connects the extinguisher to the WaterSupply on the root object.
 */
using UnityEngine;

public class Waterturret : MonoBehaviour {
    private BurningObject _target;
    public Extinguisher extinguisher;
    public float angleConstraintCcw = -100f;
    public float angleConstraintCw = 100f;
    public float turningSpeed = 10f;
    public float sprayAngle = 5f;
    public BurningObject Target
    {
        get { return _target; }
        set { _target = value; }
    }
    public float ExtinguishingDistance
    {
        get { return (extinguisher) ? extinguisher.extinguishingDistance : 0; }
    }
    public float MinExtinguishingDistance
    {
        get { return (extinguisher) ? extinguisher.minExtinguishingDistance : 0; }
    }
	// Use this for initialization
    private void Start()
    {
        // DeltaAngle maps the limits into -180..180; for example, 270 becomes -90.
        angleConstraintCw = Mathf.DeltaAngle(0, angleConstraintCw);
        angleConstraintCcw = Mathf.DeltaAngle(0, angleConstraintCcw);
        extinguisher = GetComponentInChildren<Extinguisher>();
        extinguisher.ConnectedSupply = transform.root.GetComponent<WaterSupply>();
	}
	
	// Update is called once per frame
    private void Update()
    {
        Vector3 lookToTargetPos = transform.position + transform.root.forward;
        
        if (Target)
        {
            lookToTargetPos = Target.transform.position;
        }

        // Flattened to the turret's height, so only yaw is aimed.
        lookToTargetPos.y = transform.position.y;
        
        Vector3 lookDirection = lookToTargetPos - transform.position;
        if (lookDirection == Vector3.zero)
        {
            lookDirection = transform.forward;
        }
        // Converted into parent space because the rotation is applied as localRotation.
        Vector3 localLookDirection = transform.parent.InverseTransformDirection(lookDirection.normalized);
        Quaternion rotation = Quaternion.RotateTowards(transform.localRotation, Quaternion.LookRotation(localLookDirection, Vector3.up), turningSpeed * Time.deltaTime); 
        
        // Guards against a NaN rotation, which is then not applied.
        if (!float.IsNaN(rotation.x))
        {
            float dtEulerAngle = Mathf.DeltaAngle(0, rotation.eulerAngles.y);

            // A step that would leave the limits is dropped entirely, so the turret holds its last
            // allowed angle. Limits whose magnitudes add up to 360 or more, such as -180 and 180,
            // remove the constraint.
            if ((dtEulerAngle >= angleConstraintCcw && dtEulerAngle <= angleConstraintCw)
                || Mathf.Abs(angleConstraintCw) + Mathf.Abs(angleConstraintCcw) >= 360)
            {
                // Only the yaw is replaced, so the turret's local x and z tilt stay as they were.
                transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles.x, rotation.eulerAngles.y, transform.localRotation.eulerAngles.z);
            }
        }

        if (Target)
        {
            // Compares the flattened direction to the turret's forward, so the spray starts only
            // once the yaw is close enough.
            if (Vector3.Angle(lookDirection, transform.forward) < sprayAngle)
            {
                extinguisher.target = Target.transform;
            }
            else if (extinguisher.target)
            {
                extinguisher.target = null;
            }
        }
        else
        {
            if (extinguisher.target)
            {
                extinguisher.target = null;
            }
        }

        
	}


}
