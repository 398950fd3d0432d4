// Replacement for NGUI's UICheckbox: a toggle switched by the OnClick message. Checkboxes that share
// a radioButtonRoot form a group where checking one unchecks the others (and, unless
// optionCanBeNone, a checked one cannot be unchecked by hand). A change calls onStateChange and
// sends functionName (OnActivate) with the new state to eventReceiver, or to its own object when
// no receiver is set. Before Start a set state only becomes the starting state.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public bool startsChecked = true;
	public Transform radioButtonRoot;
	public bool optionCanBeNone = false;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public OnStateChange onStateChange;

	bool _checked = true;
	bool _started;

	public bool isChecked
	{
		get { return _started ? _checked : startsChecked; }
		set
		{
			if (radioButtonRoot == null || value || optionCanBeNone || !_started) Set(value);
		}
	}

	void Start()
	{
		_started = true;
		_checked = !startsChecked;
		Set(startsChecked);
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}

	void Set(bool state)
	{
		if (!_started)
		{
			startsChecked = state;
			_checked = state;
			return;
		}
		if (_checked == state) return;

		if (state && radioButtonRoot != null)
		{
			foreach (UICheckbox other in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
			{
				if (other != this && other.radioButtonRoot == radioButtonRoot) other.Set(false);
			}
		}
		_checked = state;

		if (onStateChange != null) onStateChange(state);
		GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
		if (!string.IsNullOrEmpty(functionName))
		{
			receiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
		}
	}
}
