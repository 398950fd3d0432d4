using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Class for controlling the prompt that is used for saving the name of user once the game is over.
/// </summary>
public class HighScorePrompt : MonoBehaviour
{
	/// <summary>
	/// Matches only names made up entirely of non-word characters; such a name is replaced with an
	/// empty string.
	/// </summary>
	private const string _pattern = @"^\W+$"; // Pattern for matching edge cases that cannot be turned visible in the highscore list.

	private UIInput _nameInput; // Reference the name input field for saving highscore.
	private Transform _okButton; // Reference the OKButton that's is clicked when highscore is saved.
	private UILabel _headlineLabel; // Reference the headline label for showing the score.
	private UILabel _messageLabel; // Reference the message label for showing the score.
	private UILabel _highScoreMessageLabel; // Reference the level label for showing the level.
	private Transform _highscoresSection;
	private int _points; // What results did the player get.

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// Find and get necessary components for controlling scripts.
		if (!Init ()) {
			Debug.LogError("Initializing HighScorePrompt failed! Check the prefab.");
			// An incomplete prefab destroys itself, and it is never subscribed to FreePlayEnded.
			Destroy(this.gameObject);
			return;
		}
		// Register event handlers to listen when the highscore prompt should show itself. 
		RegisterEventHandlers ();

		// Hide self.
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		// Releases the camera lock that HandleFreePlayEnded set, in case the prompt is destroyed
		// while it is open.
		maxCamera.Instance.Lock = false;
		UnregisterEventHandlers ();
	}

	/// <summary>
	/// Finds and gets all necessary components for controlling scripts.
	/// </summary>
	private bool Init ()
	{
		_nameInput = GetComponentInChildren<UIInput>();
		_okButton = transform.FindByName("OKButton", true, true);

		var headline = transform.FindByName ("Headline", true, true);
		if (headline != null)
			_headlineLabel = headline.GetComponentInChildren<UILabel>();

		var message = transform.FindByName ("Message", true, false);
		if (message != null)
			_messageLabel = message.GetComponentInChildren<UILabel>();

		var highScoreMessage = transform.FindByName ("HighScoreMessage", true, false);
		if (highScoreMessage != null)
			_highScoreMessageLabel = highScoreMessage.GetComponentInChildren<UILabel> ();

		_highscoresSection = transform.FindByName ("Highscore", true, false);
		
		// Every piece is required, because the handlers use all of these fields without null
		// checks.
		return _nameInput != null && _okButton != null && _headlineLabel != null && _messageLabel != null && _highScoreMessageLabel != null && _highscoresSection != null;

	}

	/// <summary>
	/// Registers the event handlers.
	/// </summary>
	private void RegisterEventHandlers() {
		// Listen for freeplay ended signal from attribute (another class) FreePlayController
		FreePlayController.FreePlayEnded += HandleFreePlayEnded;

		// Register GUI button click events.
		UIEventListener.Get(_okButton.gameObject).onClick += HandleClickOk;
	}

	/// <summary>
	/// Unregisters the event handlers.
	/// </summary>
	private void UnregisterEventHandlers() {
		// Unregister GUI button click events.
		UIEventListener.Get(_okButton.gameObject).onClick -= HandleClickOk;

		// Unregister all handled events.
		FreePlayController.FreePlayEnded -= HandleFreePlayEnded;
	}

	/// <summary>
	/// Handles the free play ended.
	/// </summary>
	/// <param name="points">How good was the current result.</param>
	private void HandleFreePlayEnded(int points) {
		// The name-entry section appears only when the score qualifies for the list. OK still
		// saves the score either way.
		_highscoresSection.gameObject.SetActive (HighScore.IsResultGoodEnoughForHighScoreList (points));

		// Stored so HandleClickOk can save it after the player has typed a name.
		_points = points;


		gameObject.SetActive (true);
		// Stops camera movement while the player is typing.
		maxCamera.Instance.Lock = true;
	}

	/// <summary>
	/// Resets this instance.
	/// </summary>
	private void Reset() {
		// Reset the points.
		_points = 0;

		// Empty the name input field, so new string can be writteb there.
		_nameInput.text = string.Empty;
	}

	/// <summary>
	/// Method for handling clicking OK button. Saves name and score to the highscore list.
	/// </summary>
	/// <param name="go">Gameobject used.</param>
	private void HandleClickOk(GameObject go) {
		// A name with at least one word character is kept whole, symbols included.
		string result = _nameInput.text;

		Regex name  =  new Regex(_pattern);
		string replace  =  name.Replace(result, String.Empty);

		// Add this new high score to the list.
		HighScore.AddHighScore (replace, _points);

		// Reset must run after AddHighScore, because it clears _points to zero.
		Reset ();
		
		// Hide self.
		gameObject.SetActive (false);

		// Call show highscore listener.
		if (ShowHighScore != null) {
			// HighScoreList listens here; it pauses the game and shows the table.
			ShowHighScore ();
		}
	}

	public static event Action ShowHighScore;
}
