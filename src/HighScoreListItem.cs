using UnityEngine;

/// <summary>
/// Prefab that contains name, position and score labels for high scores.
/// </summary>
public class HighScoreListItem : MonoBehaviour
{
	private UILabel _placeLabel;
	private UILabel _nameLabel;
	private UILabel _scoreLabel;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		if (!FindLabels())
		{
			// A prefab without its labels removes itself, so SetContent is never called on missing
			// labels.
			Debug.LogError("Cannot find required labels from this prefab. Make sure that this prebab contains two labels named as \"NameLabel\" and \"PositionLabel\". ");
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Finds the labels.
	/// </summary>
	/// <returns><c>true</c>, if labels were found, <c>false</c> otherwise.</returns>
	private bool FindLabels() {
		_placeLabel = transform.FindComponent<UILabel> ("PositionLabel", false);
		_nameLabel = transform.FindComponent<UILabel>("NameLabel", false);
		_scoreLabel = transform.FindComponent<UILabel> ("ScoreLabel", false);
		
		return Toolkit.AreAllAttributesNotNull (_placeLabel, _nameLabel, _scoreLabel);
	}

	/// <summary>
	/// Sets the content.
	/// </summary>
	/// <param name="name">Name of the player.</param>
	/// <param name="position">Position on list.</param>
	/// <param name="score">Score the player had.</param>
	public void SetContent(string name, int position, int score)
	{
		// The position is shown with a trailing dot, e.g. 3 becomes "3.".
		_placeLabel.text = position.ToString () + ".";
		_nameLabel.text = name.ToString ();
		_scoreLabel.text = score.ToString ();
	}
}
