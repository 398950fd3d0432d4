using UnityEngine;

/// <summary>
/// This script activates its object when the dispatch button is pressed.
/// </summary>
public class OnClickOpenStationGUI : MonoBehaviour
{
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Subscribed in Awake, which Unity calls only while the object is active. The object must
		// therefore start active for this to receive presses.
		BottomButtonsFreeplay.DispatchButtonPressed += HandleDispatchButtonPressed;
	}

	/// <summary>
	/// Handles the signal from button object when user clicks it.
	/// </summary>
	private void HandleDispatchButtonPressed ()
	{
		// Only opens the object. Closing it is handled elsewhere.
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		BottomButtonsFreeplay.DispatchButtonPressed -= HandleDispatchButtonPressed;
	}

}
