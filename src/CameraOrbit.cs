using UnityEngine;

[AddComponentMenu("Camera-Control/CameraOrbit")]
public class CameraOrbit : MonoBehaviour {
	public Transform target;
	public Vector3 targetOffset;
	public float distance = 5.0f;
	public float maxDistance = 50;
	public float minDistance = 0.1f;
	public float xSpeed = 200.0f;
	public float ySpeed = 200.0f;
	public int yMinLimit = -180;
	public int yMaxLimit = 180;
	public int zoomRate = 2;
	public float minPanSpeed = 0.02f;
	public float maxPanSpeed = 0.5f;
	public float zoomDampening = 4.0f;
	
	private float panSpeed;
	private float xDeg = 0.0f;
	private float yDeg = 0.0f;
	private float currentDistance;
	private float desiredDistance;
	private Quaternion currentRotation;
	private Quaternion desiredRotation;
	private Quaternion rotation;
	private Vector3 position;
	
	/// <summary>
	/// Both run on first activation, so Init executes twice then.
	/// </summary>
	void Start () { Init(); }
	void OnEnable () { Init(); }
	
	public void Init(){
		//If there is no target, create a temporary target at the origin
		if (!target) {
			GameObject go = new GameObject("Cam Target");
				go.transform.position = Vector3.zero;
			target = go.transform;
		}
		
		transform.LookAt(target);
		// The inspector distance is replaced by the actual distance to the target.
		distance = Vector3.Distance(transform.position, target.position);
		currentDistance = distance;
		desiredDistance = distance;
		//be sure to grab the current rotations as starting points.
		position = transform.position; 
		rotation = transform.rotation; 
		currentRotation = transform.rotation;
		desiredRotation = transform.rotation;
		
		// Vector3.Angle is unsigned (0 to 180), so these start values ignore direction.
		xDeg = Vector3.Angle(Vector3.right, transform.right );
		yDeg = Vector3.Angle(Vector3.up, transform.up );
		
		// kind of a goofy way to calculate this, but it works...
		panSpeed = ((maxPanSpeed - minPanSpeed) * ((currentDistance - minDistance) / (maxDistance - minDistance)) + minPanSpeed);
	}
	
	/**
	 * Camera logic on LateUpdate to only update after all character movement logic has been handled. 
	 */
	void LateUpdate () {
		/*
		 * 	Simple Zoom
		 * */
		if( (Input.GetMouseButton(2) && (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.LeftControl)))
		    || (Input.GetMouseButton(0) && (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))) )
			desiredDistance -= Input.GetAxis("Mouse Y") * (zoomRate*2) * Time.deltaTime * zoomRate * 0.125f * Mathf.Abs(desiredDistance);

		
		/*
		 * 	Camera Rotate
		 * */
		else if(Input.GetMouseButton(1) && !Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl) )
		{
			xDeg += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
			yDeg -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
		
			////////OrbitAngle
		
			//Clamp the vertical axis for the orbit
			yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
			// set camera rotation 
			desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
			// Lerping from the present rotation by deltaTime × zoomDampening eases toward the goal
			// only while the button is held.
			currentRotation = transform.rotation;
		
			rotation = Quaternion.Lerp(currentRotation, desiredRotation, Time.deltaTime * zoomDampening);
			transform.rotation = rotation;
	  
		}
		/*
		 *	Camera Panning 
		 * */
		else if(Input.GetMouseButton(2) || (Input.GetMouseButton(0) && Input.GetKey(KeyCode.LeftControl)) 
		        || (Input.GetMouseButton(0) && Input.GetKey(KeyCode.RightControl)))
		{
			// grab the rotation of the camera so we can move in a psuedo local XY space
		      panSpeed = ((maxPanSpeed - minPanSpeed) * ((currentDistance - minDistance) / (maxDistance - minDistance)) + minPanSpeed);
		      // Aligning the target with the camera makes the local right move screen-sideways. Up
		      // uses the camera's up in world space.
		      target.rotation = transform.rotation;
		      target.Translate(Vector3.right * -Input.GetAxis("Mouse X") * panSpeed);
		      target.Translate(transform.up * -Input.GetAxis("Mouse Y") * panSpeed, Space.World);
		}
		
		
		/*
		 * Zooming and final position setting.
		 * */
		desiredDistance -= Input.GetAxis("Mouse ScrollWheel") * zoomRate * Mathf.Abs(desiredDistance);
		
		desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
		currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.deltaTime * zoomDampening);
			
		// calculate position based on the new currentDistance 
		position = target.position - (rotation * Vector3.forward * currentDistance + targetOffset);
		transform.position = position;
		
	}
	
	/// <summary>
	/// Wraps by 360 at most once, then clamps to the limits.
	/// </summary>
	private static float ClampAngle(float angle, float min, float max) {
		if (angle < -360){
			angle += 360;
		}
		if (angle > 360){
			angle -= 360;
		}
		return Mathf.Clamp (angle, min, max);
	}
}
