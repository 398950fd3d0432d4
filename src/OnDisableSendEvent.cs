/*
 * Raises a static PanelClosed event whenever any instance is disabled.
 */
using UnityEngine;
using System;

public class OnDisableSendEvent : MonoBehaviour {
	
	public static event Action PanelClosed;
	
	private void OnDisable()
	{
		if(PanelClosed != null)
		{
			PanelClosed();
		}
	}

}
