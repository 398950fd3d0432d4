using UnityEngine;

/// <summary>
/// Drives the 3D preview: finds the spawn point, container and camera by name, turns the container
/// automatically or by drag, and zooms with the field of view.
/// </summary>
public class View3D : MonoBehaviour {
	/// <summary>
	/// Static, so all View3D instances share whatever was found by name in the latest OnEnable.
	/// </summary>
	public static Transform RenderTargetSpawnPoint;
	
	public static GameObject container;
	public static GameObject view3Dcamera;
	
	private Camera _GUICamera;
	
	public enum RotationType { Automatic, Orbit }
	public enum DisplayType { RenderToTexture, Viewport }
	
	public DisplayType displayType = DisplayType.RenderToTexture;
	
	private GameObject _viewportTarget;
	
	
	// ROTATION
	public RotationType rotationType = RotationType.Automatic;
	
	private bool _isRotating = true;
	public bool rotationIsOnCoolDown = false;
	
	public bool automaticRotationEnabled = true;
	public float automaticRotationSpeed = 10;
	public Vector3 rotationDirection = Vector3.right;
	public float rotationCoolDownTimeInSeconds = 2.0f;
	
	public bool orbitEnabled = true;
	public float orbitRotationSpeed = 10;
	
	private GameObject _orbitTarget;
	
	/// <summary>
	/// A fixed step per frame takes the place of delta time, so the automatic rotation speed
	/// depends on the frame rate.
	/// </summary>
	public float frameRateSubstitute = .02f;
	
	public Vector3 firstRotation = Vector3.zero;
	
	public bool dragRotationEnabled = true;
	
	// ZOOM
	public bool mouseZoomEnabled = true;
	public float zoomSpeed = 10;
	public float fieldOfViewMin = 30;
	public float fieldOfViewMax = 50;
	
	public int layer;
	
	private RotateOrbit _orbit;
	private Quaternion _originalContainerRotation;
	private float _lastInterval;
	private float _lastInterval2;
	private Camera _cameraComponent;
	private float _originalFieldOfView;
	
	private bool _mouseIsPressed = false;
	private bool _mouseIsHovered = false;
	
	private void Awake() {
		if(automaticRotationEnabled) {
			_isRotating = true;
		}
	}
	
	private void OnEnable() {
		// These objects must exist under exactly these names; GameObject.Find only returns active
		// objects.
		RenderTargetSpawnPoint = GameObject.Find("RenderTargetSpawnPoint").transform;
		container = GameObject.Find("Container");
		view3Dcamera = GameObject.Find("3DViewCamera");
		
		_orbitTarget = container;	// This is the container of the model
		
		if(orbitEnabled) {
			if(_orbitTarget != null) {
				_orbit = view3Dcamera.GetComponent<RotateOrbit>();
				if(_orbit == null) {
					_orbit = view3Dcamera.AddComponent<RotateOrbit>();
				}
				_orbit.target = _orbitTarget.transform;
				_orbit.rotationSpeed = orbitRotationSpeed;
			} else {
				Debug.LogError("Couldn't find container for orbit rotation! Make sure there is a GameObject named Container as 3DView's child.");
			}
		}
		
		_cameraComponent = view3Dcamera.GetComponent("Camera") as Camera;
		
		view3Dcamera.layer = layer;
		
		// Let's give container a bit of a touch to make it more visible
		container.transform.Rotate(firstRotation);
		
		if(displayType == DisplayType.RenderToTexture) {
			CheckTargetTexture();
		}
		
		// This stays zero until Start has run. The first enable skips it, and later enables
		// restore the starting zoom after a short delay.
		if(_originalFieldOfView > 0f) {
			Invoke("SetFieldOfView", .1f);
		}
	}
	
	/// <summary>
	/// Called by name through Invoke in OnEnable, so renaming it breaks that call.
	/// </summary>
	public void SetFieldOfView() {
		_cameraComponent.fieldOfView = _originalFieldOfView;
	}
	
	private void Start() {
		_GUICamera = GameObject.Find("GUICamera").camera;

		view3Dcamera = GameObject.Find("3DViewCamera");
		_cameraComponent = view3Dcamera.GetComponent("Camera") as Camera;
		// Saved once; this is the zoom that later enables restore.
		_originalFieldOfView = _cameraComponent.fieldOfView;
		
		if(mouseZoomEnabled) {
			CheckFieldOfView();
		}
		
		// Let's make sure that the model is facing the forward when starting game. This isn't really nice to do here
		// as not necessarily all models have been built the same way.
		foreach(Transform child in container.transform) {
			child.Rotate(new Vector3(-90f, 0, 0));
		}
	}
	
	private void LateUpdate() {
		if(!container) {
			return;
		}
		
		// Read every frame so that SpawnTarget can give new models the container's current turn.
		_originalContainerRotation = container.transform.rotation;
		
		// Scroll zoom is applied only if mouse is hovered
		if(mouseZoomEnabled && _mouseIsHovered) {
			// Scrolling up widens the field of view, which zooms out. The result is kept within
			// fieldOfViewMin and fieldOfViewMax.
			if(Input.GetAxis("Mouse ScrollWheel") > 0) {
				_cameraComponent.fieldOfView = _cameraComponent.fieldOfView + zoomSpeed;
				
				if(_cameraComponent.fieldOfView > fieldOfViewMax) {
					_cameraComponent.fieldOfView = fieldOfViewMax;
				}
			} else if(Input.GetAxis("Mouse ScrollWheel") < 0) {
				_cameraComponent.fieldOfView = _cameraComponent.fieldOfView - zoomSpeed;
				
				if(_cameraComponent.fieldOfView < fieldOfViewMin) {
					_cameraComponent.fieldOfView = fieldOfViewMin;
				}
			}
		}
		
		// cooldown is used to stop rotation for a prefixed time so that user can peek details from 3dview. when set
		// to true, lateupdate-function will check time-stamps to see if can continue rotation again.
		if(Time.realtimeSinceStartup > _lastInterval + rotationCoolDownTimeInSeconds && 
			rotationIsOnCoolDown && !_mouseIsPressed) {
			
			// Example: a drag at 10.0 s with a 2 s cooldown lets rotation resume after 12.0 s, but
			// only once the mouse is released.
			_lastInterval = Time.realtimeSinceStartup;
			_isRotating = true;
			rotationIsOnCoolDown = false;
		}
		
		// cooldown will stop rotation
		if(rotationIsOnCoolDown) {
			_isRotating = false;
		}
		
		// _lastInterval2 is set to the current time, so this runs on almost every frame. Example:
		// speed 10 times 0.02 turns the container 0.2 degrees per frame.
		if(Time.realtimeSinceStartup > _lastInterval2 && automaticRotationEnabled) {
			_lastInterval2 = Time.realtimeSinceStartup;

			if(_isRotating) {
				container.transform.Rotate(rotationDirection * automaticRotationSpeed * frameRateSubstitute);
				_originalContainerRotation = container.transform.rotation;
			}
		}
		
		if(displayType == DisplayType.Viewport && _GUICamera && _viewportTarget) {
			// In Viewport mode the camera rect fits the GUI target's box, from its lower-left to
			// its upper-right corner in viewport coordinates.
			Vector3 samIam = _GUICamera.WorldToViewportPoint(_viewportTarget.transform.position - _viewportTarget.transform.lossyScale/2);
			Vector3 samIam2 = _GUICamera.WorldToViewportPoint(_viewportTarget.transform.position + _viewportTarget.transform.lossyScale/2);
			Vector3 SamIam3 = samIam2 - samIam;
			
			_cameraComponent.rect = new Rect(samIam.x, samIam.y, SamIam3.x, SamIam3.y);
		}
	}
	
	public void CheckFieldOfView() {
		// This only logs; a value equal to either bound is reported as well.
		if(_cameraComponent.fieldOfView >= fieldOfViewMax || _cameraComponent.fieldOfView <= fieldOfViewMin) {
			Debug.LogError("3DViewCamera's field of view isn't between 3DView's minimum and maximum field of view settings! Please fix this.");
		}
	}
	
	public void CheckTargetTexture() {
		if(_cameraComponent.targetTexture == null) {
			Debug.LogError("3DView's display type is set to RenderToTexture but there is no target texture in 3DViewcamera. Please add one!");
		}
	}
	
	/// <summary>
	/// Automatic and orbit modes exclude each other here; a RotateOrbit is only added on the next
	/// OnEnable.
	/// </summary>
	public void SetVariables(RotationType typeOfRotation) {
		switch(typeOfRotation) {
		case RotationType.Automatic:
			automaticRotationEnabled = true;
			_isRotating = true;
			orbitEnabled = false;
			break;
		case RotationType.Orbit:
			automaticRotationEnabled = false;
			_isRotating = false;
			orbitEnabled = true;
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Spawns the target. It's good idea to call this function on some event like onClick. If a container doesn't
	/// already exist, this function creates a parent for the object (it contains scripts to turn the render target)
	/// because render target parent cannot be a prefab, only the game object that it spawns can be.
	/// </summary>
	/// <param name='go'>
	/// GameObject to be shown in the 3DView. This should be prefab.
	/// </param>
	public GameObject SpawnTarget(GameObject go, bool preserveRotation) {
		// Creates the container if none exists, otherwise empties it so only one model is shown.
		// Destroy is deferred, so old children remain until the frame ends.
		if(!container) {
			container = new GameObject("Container");

			container.transform.parent = RenderTargetSpawnPoint;
		} else {
			// Destroy children of container to clean up resources
			foreach(Transform child in container.transform) {
				Destroy(child.gameObject);
			}
		}
		
		GameObject newTarget = Instantiate(go, RenderTargetSpawnPoint.position, new Quaternion(0, 0, 0, 0)) as GameObject;
		newTarget.transform.parent = container.transform;
		
		// Here can be some problems -> GameObject we are trying to pull here can have the wrong layer and
		// render to wrong place as childs get their layers from parent.
		newTarget.layer = layer;
		// Only direct children get the layer; deeper descendants keep their own.
		for (int i = 0; i < newTarget.transform.childCount; i++) {
			newTarget.transform.GetChild(i).gameObject.layer = layer;
		}
		
		// We rotate to center of object instead of primitive z:0
		newTarget.transform.Rotate(_originalContainerRotation.eulerAngles);
		
		return newTarget;
	}
	
	public void SetMouseHover(bool isHovered) {
		_mouseIsHovered = isHovered;
	}
	
	public void SetMousePressed(bool isPressed) {
		_mouseIsPressed = isPressed;
	}
	
	public void SetViewPortTarget(GameObject go) {
		_viewportTarget = go;
	}
	
	public void SetRotation(bool rotEnabled = true) {
		_isRotating = rotEnabled;
	}
	
	/// <summary>
	/// DEPRECATED. NOW IS INSTEAD USED AS TOOGLE FOR ROTATION.
	/// </summary>
	public void SetRotationOnCoolDown(bool rotationOnCoolDown) {
		// Toogles cooldown and avoids bugging of cooldown bool to true/false incorrectly and then triggering cooldown
		// even when we don't want it to be. Otherwise boolean can be set to false and interval will have already passed
		// but bool won't change at that interval.
		rotationIsOnCoolDown = true;
	}
	
	/// <summary>
	/// Rotates the 3D View object with given adjustables (drag events).
	/// </summary>
	/// <param name='rotationParams'>
	/// Vector3 contains rotation values (e.g. drag delta).
	/// </param>
	/// <param name='autoRotateEnabled'>
	/// Sets auto rotation to true/false.
	/// </param>
	/// <param name='coolDown'>
	/// Avoids rotation disruption if user has made modifications to the view during automatic rotation. Use cooldown
	/// to circumvent automatic rotation in these cases.
	/// </param>
	public void RotateUsingParameters(Vector2 rotationParams, bool autoRotateEnabled, bool coolDown) {
		// While the cooldown is active, LateUpdate forces this back to false.
		_isRotating = autoRotateEnabled; 
		// This starts the cooldown whatever coolDown holds. With the time stamp below, it pauses
		// automatic rotation until the mouse is released and the cooldown has passed.
		SetRotationOnCoolDown(coolDown);
		_lastInterval = Time.realtimeSinceStartup;
		// Only horizontal drag is used, turning the container about its local z axis. Dragging
		// right gives a negative angle.
		container.transform.Rotate(new Vector3(0, 0, -rotationParams.x));
	}
}
