/*
 * Draws an immediate-mode panel with the free play seconds and a button that toggles missions
 * between running and paused on the controller singleton. It also logs each ended mission.
 */
using UnityEngine;

public class FreePlayGUI : MonoBehaviour
{
	private const string StartFreePlayText = "Start missions";
	private const string PauseFreePlayText = "Pause missions";
	private const string MissionCompletedText = "MissionCompleted";

	private string _freePlayButtonText;
	/// <summary>
	/// Local record of the toggle, flipped on each click and sent to the controller.
	/// </summary>
	private bool _areMissionsOn;
	
	private void Start()
	{
		_freePlayButtonText = StartFreePlayText;
		Accident.MissionEnded += HandleMissionCompleted;
	}

	private void OnDestroy() {
		Accident.MissionEnded -= HandleMissionCompleted;
	}

	private void HandleMissionCompleted(Accident accident) {
		Debug.Log("Mission " + accident.MissionData.gameobjectName + " completed!");
	}
	
	private void OnGUI()
	{
		// Recomputed on every OnGUI pass so the caption follows the last toggle.
		_freePlayButtonText = _areMissionsOn ? PauseFreePlayText : StartFreePlayText;
		GUILayout.BeginVertical();
		
		// Reading Instance here creates the controller if none exists yet.
		GUILayout.Label("Play time: " + FreePlayController.Instance.GetPlayTime() + "s");

		if(GUILayout.Button(_freePlayButtonText))
		{
			PlayOrPauseMissions();
		}
		
		GUILayout.EndVertical();
	}
	
	private void PlayOrPauseMissions() {
		_areMissionsOn = !_areMissionsOn;
		FreePlayController.Instance.StartOrPauseMission(_areMissionsOn);
	}
}
