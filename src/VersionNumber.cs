/*
 * Draws "Version: " plus Config.Version in a label at the screen's top-right corner.
 */
using UnityEngine;

public class VersionNumber : MonoBehaviour
{
	public float width = 300;

	private void OnGUI()
	{
		GUI.Label(new Rect(Screen.width - width, 0, width, 25), "Version: " + Config.Version);
	}
}
