/*
 * Writes the checkbox's checked state to PlayerData.HelpState each time this object is clicked,
 * using a click handler that is added on enable.
 */
using UnityEngine;

public class ToggleHelp : MonoBehaviour {
	
	private UICheckbox _checkBox;
	
	private void Awake() {
		_checkBox = gameObject.GetComponent<UICheckbox>();
		if(_checkBox == null) {
			Debug.LogError("Prefab is missing a UICheckBox component! GameObject name: " + gameObject.name);
		}
	}
	
	private void OnEnable() {
		UIEventListener.Get(gameObject).onClick += CheckBoxPressed;
	}
	
	private void OnDestroy() {
		UIEventListener.Get(gameObject).onClick -= CheckBoxPressed;
	}
	
	private void CheckBoxPressed(GameObject go) {
		PlayerData.HelpState = _checkBox.isChecked;
	}
}
