using UnityEngine;

/// <summary>
/// Class that controls the high score list prefab.
/// </summary>
public class HighScoreList : MonoBehaviour
{
	private HighScoreListItems _highScoreListItems;
	private GameObject _backToMainMenuButton;
	private GameObject _restartButton;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Logs but carries on, so a missing child shows up later as a null reference.
		if(!FindRequiredComponents())
			Debug.LogError("Could not found all needed components from children of this prefab.");
	}
		
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		// Register event handlers. 
		RegisterEventHandlers ();

		// Hide the list in the beginning.
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{
		// Unpauses whenever the list is hidden, including when the scene unloads.
		PauseMenu.Instance.SetPauseWithoutMenu (false);
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy ()
	{
		UnregisterEventHandlers ();
	}

	/// <summary>
	/// Combined method for finding all components.
	/// </summary>
	/// <returns><c>true</c>, if components were found, <c>false</c> otherwise.</returns>
	private bool FindRequiredComponents() {
		_highScoreListItems = transform.FindComponent<HighScoreListItems>("ContentPanel", true);
		_backToMainMenuButton = transform.FindGameObjectInChildren("BackToMainMenuButton");
		_restartButton = transform.FindGameObjectInChildren("RestartFreePlayButton");
		
		// Returns true only when the item container and both buttons were all found.
		return Toolkit.AreAllAttributesNotNull(_highScoreListItems, _backToMainMenuButton, _restartButton);
	}

	/// <summary>
	/// Registers the event handlers.
	/// </summary>
	private void RegisterEventHandlers() {
		// Registered in Start before the object is deactivated, so the static event can still
		// reach the list while it is hidden.
		HighScorePrompt.ShowHighScore += HandleShowHighScore;
		UIEventListener.Get (_restartButton).onClick += HandleRestartButtonClick;
		UIEventListener.Get (_backToMainMenuButton).onClick += HandleBackToMainMenuButtonClick;
	}

	/// <summary>
	/// Unregisters the event handlers.
	/// </summary>
	private void UnregisterEventHandlers() {
		HighScorePrompt.ShowHighScore -= HandleShowHighScore;
	}
	
	private void HandleRestartButtonClick(GameObject go) {
		// Restarting reloads the free-play scene by name; the scene must be in the build settings.
		Application.LoadLevel("freeplay01");
	}
	
	private void HandleBackToMainMenuButtonClick (GameObject go)
	{
		Application.LoadLevel("2_MainMenu");
	}

	private void HandleShowHighScore ()
	{
		// Pauses the game without opening the pause menu while the list is visible. OnDisable
		// undoes this.
		PauseMenu.Instance.SetPauseWithoutMenu (true);
		
		if (_highScoreListItems != null) {
			_highScoreListItems.ShowHighScores();
		}
		
		// Activated last, after the items have been built.
		gameObject.SetActive(true);
	}
}
