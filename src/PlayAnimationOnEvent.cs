/*
 * Plays the named animation through the PlayIgnoreTimeScale coroutine whenever ManagementModeState
 * raises DispatchModeActivated, staying subscribed from Awake until destruction.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class PlayAnimationOnEvent : MonoBehaviour {

	public string animationName;
	private Animation _animation;
	
	private void Awake() {
		RegisterEventHandlers();
	}
	
	private void OnDestroy() {
		UnregisterEventhandlers();
	}
	
	private void RegisterEventHandlers() {
		ManagementModeState.DispatchModeActivated += HandleDispatchModeActivated;
	}
	
	private void UnregisterEventhandlers() {
		ManagementModeState.DispatchModeActivated -= HandleDispatchModeActivated;
	}
	
	private void HandleDispatchModeActivated(ManagementModeState obj) {
		// The coroutine runs on this behaviour, so it stops if this object is deactivated.
		StartCoroutine(animation.PlayIgnoreTimeScale(animationName));
	}
}
