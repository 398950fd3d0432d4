using UnityEngine;
// Used to see if timeScale is below 1. Resets it if it is.

public class TimeScaleCheck : MonoBehaviour {
	/// <summary>
	/// Any time scale below 1, including a paused zero, is set back to 1; faster scales are kept.
	/// </summary>
	private void Start() {
		if(Time.timeScale <= 0) {
			Time.timeScale = 1;
			Debug.Log("timescale was 0; resetting timescale");
		} else if(Time.timeScale < 1) {
			Time.timeScale = 1;
			Debug.Log("timescale was less than 1; resetting timescale");
		} else {
			Debug.Log("timescale was 1f; all is good.");
		}
	}
}
