using UnityEngine;

/// <summary>
/// Controlling script for TutorialExplanation. Unpauses and starts the free play mode once explanation menu is disabled.
/// </summary>
public class OnDisableStartFreeplay : MonoBehaviour
{
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{
		// Signal FreePlayController to start the free paly mode.
		FreePlayController.Instance.StartOrPauseMission(true);
	}
}
