/*
 * Switches between management and dispatch modes by toggling two world cameras and two UI cameras.
 * It also tracks a station sub-mode that turns room highlights on only in ManageRooms. Start sets
 * management mode with only the management world camera enabled. Each later CurrentState
 * assignment flips every camera's enabled flag instead of setting it, so the cameras match the
 * state only while assignments alternate.
 */
using UnityEngine;

public class ManagementModeState : MonoBehaviour {
	public enum State {
		ManagementMode,
		DispatchMode
	}
	
	public enum StationState {
		Normal,
		ManageRooms,
		PlaceProps
	}
	
	public Camera managementModeCamera;
	public Camera dispatchModeCamera;
	
	public UICamera managementModeUICamera;
	public UICamera dispatchModeUICamera;
	
	public GameObject assetManager;
	
	private State _state;
	private StationState _stationMode;
	
	
	public State CurrentState {
		get {
			return _state;
		}
		set {
			_state = value;
			// Toggle the cameras
			managementModeCamera.enabled = !managementModeCamera.enabled;
			dispatchModeCamera.enabled = !dispatchModeCamera.enabled;
			// Toggle the UIcameras
			managementModeUICamera.enabled = !managementModeUICamera.enabled;
			dispatchModeUICamera.enabled = !dispatchModeUICamera.enabled;
			// Entering dispatch mode raises DispatchModeActivated first, then turns off the
			// command system and deactivates the management camera object.
			if (_state == State.DispatchMode) {

				if (DispatchModeActivated != null) {
					DispatchModeActivated(this);
				}

				assetManager.GetComponent<ManagementModeManager>().SetCommandSystemActive(false);
				// Deactivate the management mode camera
				managementModeCamera.gameObject.SetActive(false);
			} else if (_state == State.ManagementMode) {
				// Reactivate the management mode camera
				managementModeCamera.gameObject.SetActive(true);
				// Find returns null when no active object has this name, and BroadcastMessage
				// would then throw.
				GameObject dispatchModeGO = GameObject.Find("DispatchMode");
				dispatchModeGO.BroadcastMessage("OnManagementModeActive");
				assetManager.GetComponent<ManagementModeManager>().SetCommandSystemActive(true);
				// On return to management mode, every object tagged "window" is deactivated.
				foreach (GameObject window in GameObject.FindGameObjectsWithTag("window")) {
					NGUITools.SetActive(window, false);
				}
			} else {
				Debug.Log ("State does not exist!");
			}
		}
	}
	
	public StationState StationMode {
		get {
			return _stationMode;
		}
		set {
			_stationMode = value;
			// By checking station mode it switches room highlihts on and off
			if (_stationMode == StationState.ManageRooms) {
				StationRoom.HilightsEnabled = true;
			} else {
				StationRoom.HilightsEnabled = false;
			}
		}
	}
	
	/// <summary>
	/// managementModeUICamera is not set here and keeps its inspector value.
	/// </summary>
	void Start () {
		_state = State.ManagementMode;
		managementModeCamera.enabled = true;
		dispatchModeCamera.enabled = false;
		dispatchModeUICamera.enabled = false;
	}

	/// <summary>
	/// The event is static, so listeners can subscribe without a reference to this component.
	/// </summary>
	public static event System.Action<ManagementModeState> DispatchModeActivated;
	
}
