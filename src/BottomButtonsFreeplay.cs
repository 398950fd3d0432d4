using System;
using UnityEngine;

/// <summary>
/// The bottom buttons of free play. The child button named Dispatch tells the listeners to open the
/// station's dispatch menu.
/// </summary>
public class BottomButtonsFreeplay : MonoBehaviour
{
	private const string DispatchName = "Dispatch"; // Name of the button in the hierarchy.

	public static event Action DispatchButtonPressed;

	void Awake()
	{
		Transform button = transform.FindByName(DispatchName, true, false);
		if (button == null)
		{
			Debug.LogError("No button called " + DispatchName + " found from " + name + "!");
			return;
		}
		UIEventListener.Get(button.gameObject).onClick = ButtonPressed;
	}

	private void ButtonPressed(GameObject go)
	{
		if (DispatchButtonPressed != null)
		{
			DispatchButtonPressed();
		}
	}
}
