// Own class written from its callers: one slot row of the save and load lists. SaveLoadItemsContent
// fills it (slot id, whether the slot holds a save, the text of its label) and SaveLoadMenu reads
// the id and HasSavedGame of the row whose checkbox is checked.
using UnityEngine;

public class LoadItem : MonoBehaviour
{
	public int Id { get; set; }

	public bool HasSavedGame { get; set; }

	/// <summary>
	/// Writes the slot's text (number or autosave, timestamp or empty) to the row's label.
	/// </summary>
	public void SetNameLabelText(string text)
	{
		UILabel label = GetComponentInChildren<UILabel>();
		if (label == null)
		{
			Debug.LogError("No UILabel found in the children of " + gameObject.name + ".");
			return;
		}
		label.text = text;
	}
}
