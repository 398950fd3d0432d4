using UnityEngine;

/// <summary>
/// Controller method for free play mode action buttons.
/// </summary>
public class ControlButtonsFreeplay : MonoBehaviour
{
	/// <summary>
	/// Each name must match a child GameObject name exactly, because ButtonPressed switches on
	/// go.name and FindButtons looks children up by it.
	/// </summary>
	private const string PauseMenuName = "PauseMenu"; // Name of the prefab in the hierarchy.
	private const string ShowRoofName = "ShowRoof"; // Name of the prefab in the hierarchy.
	private const string ShowFloorName = "ShowFloor"; // Name of the prefab in the hierarchy.
#pragma warning disable 0169, 0414, 0649 // Supress unused variable warnings as these are meant to be used in Unity-editor.
	private GameObject _pauseMenu;
	private GameObject _showRoof;
	private GameObject _showFloor;
#pragma warning restore 0169, 0414, 0649
	/// <summary>
	/// Temporal score count for free play mode.
	/// </summary>
	public int tempScore;

	private UILabel _scoreLabel; // Label for the text of score and reward.
	private UILabel _scoreValue; // Label for the numeral value for score.

	private float _yPosition; // Store the localPosition of this gameobject.
	private Transform _panel; // Panel containing the GUI.

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Reset on every Awake, so a reloaded scene starts counting from zero.
		tempScore = 0; // Set temporal score back to zero.
		// Init must run before RegisterGuiHandlers, since the handlers are attached to the button
		// objects that Init finds.
		Init ();
		RegisterEventHandlers ();
		RegisterGuiHandlers();
	}

	/// <summary>
	/// Start
	/// </summary>
	void Start ()
	{
		// Runs in Start rather than Awake, so the labels and panel found in Awake already exist
		// when the text is set.
		SetTexts ();
		SetPosition ();
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy ()
	{
		UnregisterEventHandlers ();
	}

	/// <summary>
	/// Sets the texts for all labels.
	/// </summary>
	private void SetTexts() {
		_scoreLabel.text = Language.Get ("FREEPLAY_UI_SCORELABEL", "Freeplay");
		_scoreValue.text = tempScore.ToString ();
	}

	/// <summary>
	/// Sets the position to correct place.
	/// </summary>
	private void SetPosition() {
		Vector3 temp = _panel.localPosition;
		
		// The panel sits below the minimap only while the minimap is shown.
		if(!Minimap.IsMinimapHidden ()) {
			temp.y -= Minimap.minimapHeight;
		}
		
		_panel.localPosition = temp;
		
		// Holds the minimap height, not the panel's position, so HandleMinimapMinimapHidden can
		// shift the panel down by that amount.
		_yPosition = Minimap.minimapHeight;
	}

	/// <summary>
	/// Handles the minimap minimap hidden.
	/// </summary>
	/// <param name="obj">Object.</param>
	private void HandleMinimapMinimapHidden (Minimap obj)
	{
		// With the minimap hidden the offset stays zero and the panel returns to y = 0.
		float yDelta = 0;
		
		//Update ControlButtons element beneath the minimap when the minimap should be hidden.
		if (!Minimap.IsMinimapHidden())
			yDelta = _yPosition;
		
		// Update Y value to the panel position.
		Vector3 temp = _panel.localPosition;
		// Sets y outright instead of adding to it, so repeated hide and show events never push the
		// panel further and further. For example, a minimap height of 120 puts the panel at y =
		// -120.
		temp.y = -yDelta;
		_panel.localPosition = temp;
	}

	/// <summary>
	/// Initialize the components.
	/// </summary>
	private void Init() {
		// Find buttons.
		FindButtons();

		// Find and get components, so they are ready to use.
		FindAndGetComponents ();

		// Find the panel so its position can be altered.
		_panel = base.transform.FindByName ("Panel", true, false);
		
		#region Initial Error Checks
		// On this path _panel stays null, and SetPosition will then throw in Start.
		if (_panel == null) {
			Debug.LogError ("Cannot find child called Panel. This means that position of the buttons cannot be altered.");
			return;
		}
		#endregion
	}

	/// <summary>
	/// Registers the gui handlers.
	/// </summary>
	private void RegisterGuiHandlers() {
		// GUI object click events.
		UIEventListener.Get(_pauseMenu).onClick = ButtonPressed;
		UIEventListener.Get(_showRoof).onClick = ButtonPressed;
		UIEventListener.Get(_showFloor).onClick = ButtonPressed;
	}

	/// <summary>
	/// Register self to event handlers.
	/// </summary>
	private void RegisterEventHandlers() {
		// Event handler for moving the panel when the minimap is hidden.
		Minimap.MinimapHidden += HandleMinimapMinimapHidden;

		// Fires for every mission that ends, but UpdateScore only adds the reward when the mission
		// succeeded.
		Accident.MissionEnded += UpdateScore;
	}

	/// <summary>
	/// Unregister self to event handlers.
	/// </summary>
	private void UnregisterEventHandlers() {
		// Handlers are removed again because the events are static and would otherwise keep this
		// destroyed object alive.
		Minimap.MinimapHidden -= HandleMinimapMinimapHidden;

		Accident.MissionEnded -= UpdateScore;
	}

	/// <summary>
	/// Updates the score.
	/// </summary>
	/// <param name="accident">Accident.</param>
	private void UpdateScore(Accident accident) {
		// A failed mission adds nothing, yet the label is still refreshed.
		if (accident.MissionData.didSucceed) {
			tempScore += accident.MissionData.reward;
		}
		
		_scoreValue.text = tempScore.ToString ();
	}

	/// <summary>
	/// Response for Action buttons being pressed.
	/// </summary>
	/// <param name="go">GameObject inherited from UIeventHandler.</param>
	private void ButtonPressed(GameObject go) {
		switch (go.name) {
		case PauseMenuName:
			PauseMenu.Instance.TogglePauseMenuState();
			break;
		case ShowRoofName:
			FloorSelection.Singleton.ShowRoof();
			break;
		case ShowFloorName:
			// Always shows floor 1.
			FloorSelection.Singleton.ShowFloor(1);
			break;
		}
	}

	/// <summary>
	/// Finds and gets components of the children objects.
	/// </summary>
	private void FindAndGetComponents () {
		Transform scoreLabelTransform = transform.Find ("Panel/Score/Label");
		Transform scoreValueTransform = transform.Find ("Panel/Score/Value");
		
		#region Initial Error Checks
		// This only logs. If a transform is missing, the GetComponent call below throws.
		if (!Toolkit.AreAllAttributesNotNull(scoreLabelTransform, scoreValueTransform)) {
			Debug.LogError("Couldn't find trasnforms, check prefab.");
		}
		#endregion
		
		_scoreLabel = scoreLabelTransform.GetComponent<UILabel> ();
		_scoreValue = scoreValueTransform.GetComponent<UILabel> ();
		
		#region Initial Error Checks
		if (!Toolkit.AreAllAttributesNotNull(_scoreLabel, _scoreValue)) {
			Debug.LogError("Couldn't get components, check prefab. ");
		}
		#endregion
	}

	/// <summary>
	/// Finds the buttons from children gameobject.
	/// </summary>
	private void FindButtons() {
		FindButton(PauseMenuName, ref _pauseMenu);
		FindButton(ShowRoofName, ref _showRoof);
		FindButton(ShowFloorName, ref _showFloor);
	}		
	
	/// <summary>
	/// Finds a button by given name.
	/// </summary>
	/// <param name="buttonName">Name of the button to be found from children.</param>
	/// <param name="target">Target variable to be reference to the found button.</param>
	private void FindButton(string buttonName, ref GameObject target) {
		// Looks the button up by name anywhere below this object, so the hierarchy depth does not
		// matter.
		Transform button = base.transform.FindByName(buttonName, true, false);
		if(button != null)
		{
			target = button.gameObject;
		} else {
			Debug.LogError("No button called "+ buttonName + " found from prefab ControlButtons!");
		}
	}
}
