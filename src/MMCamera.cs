using UnityEngine;

/// <summary>
/// Used to control management mode camera. Currently supports following selected unit but adding other behaviours should be trivial.
/// </summary>
public class MMCamera : MonoBehaviour
{
	private maxCamera _maxcamera; //Reference to camera
	private ManagementModeManager _mmManager; //Reference to AssetManager

	/// <summary>
	/// Finds the camera and the manager and subscribes to selection; needs a scene object named
	/// "AssetManager".
	/// </summary>
	private void Start ()
	{
		_maxcamera = GetComponent<maxCamera> ();
		_mmManager = GameObject.Find ("AssetManager").GetComponent<ManagementModeManager> ();
		
		if (_maxcamera == null) {
			Debug.LogError ("No maxCamera-script found. Attach maxCamera-script to main camera (ActionModeCameraWithEffects).");
		}
		if (_mmManager == null) {
			Debug.LogError ("No AssetManager found. Make sure you have GameObject called \"AssetManager\" on scene and that it has a script called \"AssetManager\" attached to it.");
		}
		RegisterEventHandlers ();
	}

	/// <summary>
	/// Unsubscribe handlers when gameobject is disabled
	/// </summary>
	private void OnDisable ()
	{
		// Handlers are added in Start but removed on disable, so re-enabling does not subscribe
		// again.
		UnregisterEventHandlers ();
	}

	/// <summary>
	/// Subscribe event handlers to listen interesting events
	/// </summary>
	private void RegisterEventHandlers ()
	{
		MMCommandSystem.CharacterSelected += FollowSelectedCharacter;
	}

	/// <summary>
	/// Unsubscribe event handlers when no longer needed
	/// </summary>
	private void UnregisterEventHandlers ()
	{
		MMCommandSystem.CharacterSelected -= FollowSelectedCharacter;
	}

	/// <summary>
	/// Moves the camera to the selected fireman's "CameraAnchor" child; with nothing selected the
	/// target is reset.
	/// </summary>
	private void FollowSelectedCharacter(MMCommandSystem obj) {
		Character selectedCharacter = MMCommandSystem.Instance.SelectedCharacter;
		
		if(selectedCharacter != null) {
			// .gameObject is taken only when the manager returns a fireman; otherwise fireman
			// stays null for the check below.
			var firemanObject = _mmManager.GetFiremanObjectByCharacter(selectedCharacter);
			GameObject fireman = firemanObject != null ? firemanObject.gameObject : null;
			Transform cameraAnchorTransform = null;
			if(fireman != null) {
				cameraAnchorTransform = fireman.transform.FindByName("CameraAnchor");
			}

			// Without an anchor the camera keeps its present target.
			if(cameraAnchorTransform != null) {
				_maxcamera.SetNewTarget(cameraAnchorTransform);
			}
		} else {
			_maxcamera.ResetTarget();
		}
	}
}
