/*
 * Sizes a thin GUITexture bar against the trailer's letterboxed area and destroys it after 8.6
 * seconds.
 */
using UnityEngine;

public class RemoveBar : MonoBehaviour 
{	

	
	private void Start ()
	{
		Destroy(gameObject, 8.6f);	
		// Uses the same offset as the trailer inset but one 35th of its height; at 1920x1200 that
		// is about 34 pixels.
		Rect test = new Rect(0, Mathf.Abs(Screen.height - (Screen.width * 0.625f))/2, Screen.width, (Screen.height-(Mathf.Abs(Screen.height - (Screen.width * 0.625f))))/35 );
		guiTexture.pixelInset = test;
	}
}
