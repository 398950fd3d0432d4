using UnityEngine;

/// <summary>
/// Module that contains items for high score list (HighScoreListItem prefabs)
/// </summary>
public class HighScoreListItems : MonoBehaviour
{
	public GameObject highScoreItemPrefab; // Instantiate this prefab from Unity editor.
	private System.Collections.Generic.List<GameObject> _items; // Store all currently created item objects.
	
	/// <summary>
	/// Shows the high scores by instantiating new list items under this gameobject.
	/// </summary>
	public void ShowHighScores()
	{
		// Make sure that list items do not accumulate.
		InitItemsList (); 
		
		// Fetch saved high scores.
		var highScores = HighScore.GetHighScores ();

		// Loop through the high scores and instantiate an item for each score.
		int spaceBetweenRow = 0;
		foreach (var highScore in highScores) {

			// The prefab is set in the inspector; a null prefab makes the loop stop at the first
			// entry.
			var item = Instantiate(highScoreItemPrefab) as GameObject;
			#region Initial Null Check
			if(item == null) {
				Debug.LogError("Cannot instantiate highscore list item. Make sure prefab is not null.");
				return;
			}
			#endregion

			// Parent this object.
			item.transform.parent = this.transform;
			
			// Add space between the rows.
			var localPosition = Vector3.zero;
			// Rows are 20 units apart, going downward: row 0 at y = 0, row 1 at y = -20, and so
			// on.
			localPosition.y = spaceBetweenRow * 20 * -1;
			item.transform.localPosition = localPosition;
			
			item.transform.localScale = Vector3.one;
			
			// Get Highscore list item script from instantiated object.
			var script = item.GetComponent<HighScoreListItem>();

			// Make sure the component was found before use.
			#region Initial Null Check
			if(script == null) {
				Debug.LogError("Highscore listitem prefab does not contain script HighScoreListItem.");
				return;
			}
			#endregion
			
			// Set the content for the list item so it shows the name, score and position.
			script.SetContent(highScore.First, ++spaceBetweenRow, highScore.Second);
			
			// Save instantiated gameobject to a list so that it can be destroyed later.
			_items.Add(item);
		}
	}
	
	/// <summary>
	/// Inits the items list. Makes sure that no new items are instantiated on top of old ones.
	/// </summary>
	private void InitItemsList() {
		// Created lazily, because ShowHighScores can run before any other setup has happened.
		if (_items == null) {
			_items = new System.Collections.Generic.List<GameObject>();
		}
		foreach (var gameObject in _items) {
			// Destroy takes effect at the end of the frame, so old items can overlap new ones for
			// that one frame.
			Destroy(gameObject);
		}
		_items.Clear();
	}
}
