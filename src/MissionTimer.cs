/*
 * Counts seconds of active play. Start schedules TimerLogic once per second, and it advances
 * _playTime only after StartTimer; PauseTimer stops counting without resetting the total.
 */
using UnityEngine;

public class MissionTimer : MonoBehaviour {

	/*--------- Attributes -----------*/
	private int _playTime;
	private bool _isTimerOn;
	/*-------------------------------*/
	
	#region Initialization
	
	void Start() {
		InvokeRepeating("TimerLogic", 0, 1);
	}
	#endregion
	
	#region General
	public void StartTimer(){
		_isTimerOn = true;
	}

	public void PauseTimer(){
		_isTimerOn = false;
	}
	void TimerLogic() {
		if(!_isTimerOn) { return; }
		if(_playTime % 240 == 0) {
			Debug.Log(string.Empty);

		}

		_playTime++;
	}

	#endregion
}
