/*
 * Orbit-and-pan camera around a look-at target, stepped each LateUpdate with the delta from
 * UpdateRealTimeDelta. It rotates from mouse drag or Q and E, zooms by changing the field of view,
 * and pans the target with keys or the screen edges, then places itself currentDistance behind the
 * target. SetNewTarget can swap in another transform to follow, and panning or leaving the map
 * bounds returns to the original target, moved to where the followed one was. The x and z bounds
 * come from a box collider that Init reads and destroys. It also saves screenshots on F12 and
 * lists raycast hits under the cursor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class maxCamera : IgnoreTimeScale
{
    public Transform target;
    private Transform _originalTarget;
    public Vector3 targetOffset = Vector3.zero;
    public float distance = 35.0f;
    public float panSpeed = 60f;
    public float maxPanSpeed = 80.0f;
    public float minMoveSpeedModifier = 0.33f;
    public float panDampening = 0.6f;
    public int yMinLimit = -80;
    public int yMaxLimit = 80;
    public int zoomRate = 80;
    public float rotSpeed = 200.0f;
    public float rotDampening = 5.0f;
    /// <summary>
    /// Caps the horizontal rotation per frame from mouse drag, in degrees.
    /// </summary>
    private float xMaxRotSpeed = 10f;
    public float maxFov = 45.0f;
    public float minFov = 20.0f;
    public float zoomDamp = 0.8f;
    /// <summary>
    /// Awake turns this off inside the editor, so edge panning works only in builds.
    /// </summary>
    private bool useBorderMovement = true;
    public float screenBorderForMoving = 5f;
    /// <summary>
    /// Set in Awake, so the last camera to wake becomes the instance.
    /// </summary>
    public static maxCamera Instance { get; private set; }

    public int screenshotSizeMultiplyer = 1;

   

    private float xDeg = 0.0f;
    private float yDeg = 0.0f;
    /// <summary>
    /// Set once in Init and not changed by zooming, which changes the field of view instead.
    /// </summary>
    private float currentDistance = 0.0f;
    private Quaternion desiredRotation = new Quaternion();
    private Quaternion rotation = new Quaternion();
    private Vector3 position = new Vector3();

    /// <summary>
    /// Zoom momentum: scroll input adds to it, and it decays by zoomDamp each frame.
    /// </summary>
    private float _deltaFov = 0;

    /// <summary>
    /// Pan displacement per frame, carried over and decayed by panDampening to give momentum.
    /// </summary>
    private Vector3 _newPos = Vector3.zero;

    public BoxCollider cameraBoundCollider;
    private Vector3 _fieldMax;
    /// <summary>
    /// Only the x and z parts are used, to clamp the target in IfOutsideBoundaries.
    /// </summary>
    private Vector3 _fieldMin;
    private Vector3 previousPosition;

    [HideInInspector]
    public bool changedTarget = false;

    // Lock the camera position and functionality
    public bool _lock = false;
    public bool Lock
    {
        get { return _lock; }
        set { _lock = value; }
    }

    private void Awake()
    {
        
        Instance = this;
        useBorderMovement = !Application.isEditor;
        _lock = false;
        RegisterEventHandlers();
    }
    
    void OnDestroy()
    {
        UnregisterEventHandlers();
    }

    private void RegisterEventHandlers()
    {
        Settings.ScrollSpeedChanged += UpdateScrollSpeed;
    }

    private void UnregisterEventHandlers()
    {
        Settings.ScrollSpeedChanged -= UpdateScrollSpeed;
    }

	// Init function makes it possible to set this up after it has been instantiated
	public void Init() 
	{
        // Without a target, an empty object is placed distance units ahead of the camera to orbit
        // around.
        if (!target)
        {
            GameObject go = new GameObject("MainCameraLookAtTarget");
            go.transform.position = transform.position + transform.forward * distance;
            target = go.transform;
        }
        _originalTarget = target;
        // Recomputed from the actual target, so the orbit radius matches the starting camera
        // placement.
        distance = Vector3.Distance(transform.position, target.position);
        currentDistance = distance;

        position = transform.position;
        rotation = transform.rotation;
        desiredRotation = transform.rotation;

        xDeg = transform.eulerAngles.y;
        yDeg = transform.eulerAngles.x;

        if (cameraBoundCollider)
        {
            _fieldMin = cameraBoundCollider.bounds.min;
            _fieldMax = cameraBoundCollider.bounds.max;

            // The bounds object is destroyed once read, so its collider no longer shows up in
            // raycasts.
            Destroy(cameraBoundCollider.gameObject);
        }
        else
        {
            Debug.LogError("Camera bounds not set!");
        }
	}

	// Use this for initialization
	void Start () 
    {
		Init();

        // For example, UserCameraSpeed 10 with ScrollSpeedValue 0.5 gives panSpeed 10, maxPanSpeed
        // 1 and panDampening 0.88.
        panSpeed = Config.UserCameraSpeed * (PlayerData.ScrollSpeedValue + 0.5f);
        maxPanSpeed = 1f * (Config.UserCameraSpeed / 10f);
        panDampening = 0.88f * (Config.UserCameraSpeed / 10f);

        rotSpeed = 400f;
        rotDampening = 5f;
	}

    void UpdateScrollSpeed()
    {
        panSpeed = Config.UserCameraSpeed * (PlayerData.ScrollSpeedValue + 0.5f);
    }
	
	// LateUpdate is called once per frame after all Update functions have been called
	void LateUpdate () 
	{
        float realTimeDelta = UpdateRealTimeDelta();
        HandleRotating(realTimeDelta);
        HandleZooming(realTimeDelta);
        HandlePanning(realTimeDelta);
        // Cleared after HandlePanning has read it, so a target change is seen for one frame only.
        changedTarget = false;

        // Places the camera currentDistance back along its facing from the target, less the
        // offset.
        position = target.position - (rotation * Vector3.forward * currentDistance + targetOffset);
        transform.position = position;

        // Take a screenshot
        TakeScreenShot();
	}

    void HandleRotating(float deltaTime)
    {
        if (_lock)
        {
            // While locked, the cursor is forced to the arrow every frame and the rotation is not
            // eased.
            Cursor.SetCursor("cursor_arrow");
            return;
        }
        if (Input.GetButton("Rotate camera"))
        {
            if (Input.GetButtonDown("Rotate camera"))
            {
                Cursor.SetCursor("cursor_camera_rotate");
                Cursor.rotating = true;
            }

            float camRotationSpeed = Input.GetAxis("Mouse X") * rotSpeed * deltaTime;
            // Only the horizontal drag is capped per frame; the vertical angle is clamped to the
            // limits just below.
            camRotationSpeed = Mathf.Clamp(camRotationSpeed, -xMaxRotSpeed, xMaxRotSpeed);

            xDeg += camRotationSpeed;
            yDeg -= Input.GetAxis("Mouse Y") * rotSpeed * deltaTime;

            yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
            desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
        }
        else if (Input.GetButtonUp("Rotate camera"))
        {
            Cursor.SetCursor("cursor_arrow");
            Cursor.rotating = false;
        }
        if (Input.GetKey(KeyCode.E))
        {
            // Q and E orbit at 150 degrees per second.
            float deltaX = 150 * deltaTime;
            xDeg += deltaX;
            desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
        }
        if (Input.GetKey(KeyCode.Q))
        {
            float deltaX = 150 * deltaTime;
            xDeg -= deltaX;
            desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
        }

        // Moves a fraction of the remaining gap each frame, for example 0.02*5 = 0.1 of it, which
        // eases the rotation out.
        rotation = Quaternion.Lerp(transform.rotation, desiredRotation, deltaTime * rotDampening);
        transform.rotation = rotation;
    }

    void HandleZooming(float deltaTime)
    {
        if (_lock)
        {
            return;
        }
        // Scrolling over a UI object does not zoom.
        if (UICamera.hoveredObject == null)
        {
            _deltaFov -= Input.GetAxis("Mouse ScrollWheel") * zoomRate * deltaTime;
            camera.fov += _deltaFov;
            _deltaFov *= zoomDamp;


            camera.fov = Mathf.Clamp(camera.fov, minFov, maxFov);
        }
    }

    void HandlePanning(float deltaTime)
    {
        if (_lock)
        {
            return;
        }
        // move along to the current camera facing
        target.rotation = transform.rotation;

        var lookRight = transform.right;
        lookRight.y = 0;
        lookRight = lookRight.normalized;

        var lookUp = transform.up;
        lookUp.y = 0;
        lookUp = lookUp.normalized;

        // With fov 20..45 and a minimum of 0.33, this is 25/0.67, about 37.3, so the speed factor
        // below runs from 0.33 at fov 20 to about 1.0 at fov 45.
        float modifierDeltaFov = (maxFov - minFov) / (1 - minMoveSpeedModifier);

        // the movement slows down proportional to how far the camera is zoomed out off the ground
        float moveSpeedModifier = (camera.fov - minFov) / modifierDeltaFov + minMoveSpeedModifier;

        if (changedTarget)
        {
            // Momentum left over from the previous target is discarded.
            _newPos = Vector3.zero;
        }


        // && binds tighter than ||, so the screen-edge check counts only when useBorderMovement is
        // true.
        if (Input.GetButton("Camera Left") || Input.GetKey(KeyCode.LeftArrow) || Input.mousePosition.x < screenBorderForMoving && useBorderMovement)
        {
            // Any pan input drops a followed target and returns to the original before moving.
            ResetTarget();
            _newPos -= lookRight * panSpeed * moveSpeedModifier * deltaTime;
        }

        if (Input.GetButton("Camera Right") || Input.GetKey(KeyCode.RightArrow) || Input.mousePosition.x > Screen.width - screenBorderForMoving && useBorderMovement)
        {
            ResetTarget();
            _newPos += lookRight * panSpeed * moveSpeedModifier * deltaTime;
        }

        if (Input.GetButton("Camera Up") || Input.GetKey(KeyCode.UpArrow) || Input.mousePosition.y > Screen.height - screenBorderForMoving && useBorderMovement)
        {
            ResetTarget();
            _newPos += lookUp * panSpeed * moveSpeedModifier * deltaTime;
        }

        if (Input.GetButton("Camera Down") || Input.GetKey(KeyCode.DownArrow) || Input.mousePosition.y < screenBorderForMoving && useBorderMovement)
        {
            ResetTarget();
            _newPos -= lookUp * panSpeed * moveSpeedModifier * deltaTime;
        }

        // Caps the displacement per frame; with maxPanSpeed 1 at fov 45 the target moves at most
        // about 1 unit a frame.
        _newPos = Vector3.ClampMagnitude(_newPos, maxPanSpeed * moveSpeedModifier);

        target.transform.position += _newPos;
        _newPos *= panDampening;

        IfOutsideBoundaries();
    }

    /// <summary>
    /// Clamps the target's x and z into the bounds. A followed target outside them is not moved;
    /// the camera returns to the original target instead.
    /// </summary>
    public void IfOutsideBoundaries()
    {
        Vector3 originPos = target.transform.position;
        bool resetFlag = false;
        
        if (originPos.x >= _fieldMax.x)
        {
            if (target != _originalTarget)
            {
                resetFlag = true;
            }
            originPos.x = _fieldMax.x;
        }
        if (originPos.z >= _fieldMax.z)
        {
            if (target != _originalTarget)
            {
                resetFlag = true;
            }
            originPos.z = _fieldMax.z;
        }

        if (originPos.x <= _fieldMin.x)
        {
            if (target != _originalTarget)
            {
                resetFlag = true;
            }
            originPos.x = _fieldMin.x;
        }
        if (originPos.z <= _fieldMin.z)
        {
            if (target != _originalTarget)
            {
                resetFlag = true;
            }
            originPos.z = _fieldMin.z;
        }

        if (!resetFlag)
        {
            target.transform.position = originPos;
        }
        else
        {
            ResetTarget();
        }
    }

    public void SetNewTarget(Transform Target)
    {
        target = Target;
        changedTarget = true;
    }

    public void SetPosition(Vector2 newPosition)
    {
        // Maps x to x and y to z and keeps the height; the current target is moved without a
        // reset, even a followed one.
        target.position = new Vector3(newPosition.x, target.position.y, newPosition.y);
    }

    public void SetPosition(Vector3 newPosition)
    {
        ResetTarget();
        target.position = new Vector3(newPosition.x, target.position.y, newPosition.z);
    }

    public Vector3 GetPosition()
    {
        return target.position;
    }
    /** Resets the target
     * */
    public void ResetTarget()
    {
        if (target != _originalTarget)
        {
            ResetTargetToOriginal();
        }
    }

    /// <summary>
    /// Resets only when the given transform is the current target, so stale callers leave a newer
    /// target alone.
    /// </summary>
    public void ResetTarget(Transform resetTarget)
    {
        if (target != _originalTarget)
        {
            if (resetTarget != null && resetTarget == target)
            {
                ResetTargetToOriginal();
            }
        }
    }

    private void ResetTargetToOriginal()
    {
        // Unless the target changed this frame, the followed object is put back at its parent's
        // position and the original target takes its place, so the view does not jump. This path
        // needs the followed target to have a parent.
        if (!changedTarget && target != null)
        {
            Vector3 previousPos = target.position;
            target.position = target.parent.transform.position;
            _originalTarget.position = previousPos;
        }

        target = _originalTarget;
    }

    /// <summary>
    /// Wraps by at most one 360-degree turn, then clamps to the pitch limits.
    /// </summary>
    private static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
        {
            angle += 360;
        }
        if (angle > 360)
        {
            angle -= 360;
        }
        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// Rounds away from zero: 0.3 gives 1, -0.3 gives -1 and 2.4 gives 3, so even tiny distance
    /// differences still order the hits.
    /// </summary>
    public static int OverOneOrZero(float f)
    {
        if (f == 0)
        {
            return 0;
        }
        return Mathf.RoundToInt(f + Mathf.Sign(f));
    }

    public class UnderCursor
    {
        public GameObject gameObject;
        public Vector3 hitPosition;
        public float distanceFromCamera;
    }
    public List<UnderCursor> GetObjectsUnderCursorFromTopToBottom()
    {
        List<UnderCursor> hits = new List<UnderCursor>();

        Ray ray = Camera.mainCamera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));

        // The hits are sorted below, so the order RaycastAll returns does not matter.
        RaycastHit[] ritArray = Physics.RaycastAll(ray, Mathf.Infinity);
        foreach (RaycastHit rit in ritArray)
        {
            UnderCursor u = new UnderCursor();
            u.gameObject = rit.collider.gameObject;
            u.hitPosition = rit.point;
            u.distanceFromCamera = rit.distance;

            hits.Add(u);
        }

        // Sort from top to bottom
        hits.Sort(delegate(UnderCursor x, UnderCursor y)
        {
            // Nearest hits come first.
            return OverOneOrZero(x.distanceFromCamera - y.distanceFromCamera);
        });

        return hits;
    }

    private void TakeScreenShot()
    {
        if (Input.GetKeyDown(KeyCode.F12))
        {
            Debug.Log("Taking screenshot");
            if (!Directory.Exists(Config.GetScreenShotDirectory()))
            {
                Directory.CreateDirectory(Config.GetScreenShotDirectory());
            }

            // The timestamp goes down to the second, giving each screenshot its own file name.
            string filename = Config.ScreenShotBaseName + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + Config.ScreenShotExtension;

            // The multiplier scales the screenshot's resolution.
            Application.CaptureScreenshot(Config.GetScreenShotDirectory() + filename, screenshotSizeMultiplyer);
        }
        
    }
}
