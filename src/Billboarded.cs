/*
 * Each frame, points the object's up axis at the main camera and aligns its forward axis with the
 * camera's up; it does nothing when there is no main camera.
 */
using UnityEngine;

public class Billboarded : MonoBehaviour {

	void Update () {
		if(Camera.main)
		{
			transform.up = (Camera.main.transform.position - transform.position).normalized;
			transform.forward = Camera.main.transform.up;
		}
	}
}
