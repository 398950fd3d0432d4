using UnityEngine;

/// <summary>
/// Shows or hides the tab's content to match the checkbox, and keeps only the starting tab visible
/// on enable.
/// </summary>
public class TabFunctionality : MonoBehaviour {
	public GameObject contentOfTab;
	
	private void OnActivate(bool state) {
		NGUITools.SetActive(contentOfTab, state);
	}
	
	public GameObject GetTabContentObject() {
		return contentOfTab;
	}
	
	/// <summary>
	/// This function is used to make sure only one tab (and it's content) is active when ....
	/// </summary>
	private void OnEnable() {
		NGUITools.SetActive(contentOfTab, GetComponent<UICheckbox>().startsChecked);
		GetComponent<UICheckbox>().isChecked = GetComponent<UICheckbox>().startsChecked;
	}
}
