using UnityEngine;
/// <summary>
/// Workaround for NGUIs OnClick -event not to work when clicked over a touch screen.
/// </summary>
public class UIClickableImageButton : UIImageButton 
{
	/// <summary>
	/// Receives NGUI's OnClick message and does nothing with it.
	/// </summary>
	private void OnClick()
	{
	}
}
