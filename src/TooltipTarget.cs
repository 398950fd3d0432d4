using UnityEngine;

/// <summary>
/// Only the most recently awakened instance is returned; destroying any instance clears it.
/// </summary>
public class TooltipTarget : MonoBehaviour
{
	// Place this script on a target on screen to extend behaviour of the MM tooltips.
	// target will then be picked up by the tooltip script and used as tooltip position.

	private static TooltipTarget _instance = null;

	// Use this for initialization
	void Awake ()
	{
		_instance = this;
	}
	
	void OnDestroy () {
		_instance = null;
	}

	// keep game object positioned to the mouse
	void Update () {
		// Screen pixel coordinates are written to localPosition, so the parent must map one unit
		// to one pixel from the bottom left.
		Vector3 tempPosition = Input.mousePosition;
		tempPosition.z = 0;

		transform.localPosition = tempPosition;
	}

	public static TooltipTarget GetTooltipTarget ()
	{
		return _instance;
	}
}
