using UnityEngine;


/// <summary>
/// Attach this to a menu close button and set the panel to the panel you wish to contain.
/// Setting destroyOnClose to true will cause the panel to become destroyed instead of just hiding.
/// </summary>
public class ClosePanel : MonoBehaviour 
{
	public UnityEngine.GameObject menuToClose;
	public bool destroyOnClose = false;
	
	/// <summary>
	/// menuToClose must be assigned in the inspector; the button itself is not touched.
	/// </summary>
	private void OnClick()
	{
		if(destroyOnClose)
		{
			Object.Destroy(menuToClose);
		}
		else
		{
			NGUITools.SetActive(menuToClose, false);
		}
	}
}
