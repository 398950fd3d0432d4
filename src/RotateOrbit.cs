using UnityEngine;

/// <summary>
/// Turns this camera around the target while the left mouse button is held, always looking at it.
/// </summary>
public class RotateOrbit : MonoBehaviour {

	public Transform target;
	public float rotationSpeed = 10;

	private void LateUpdate() {
		if(target == null) {
			return;
		}
		if(Input.GetMouseButton(0)) {
			transform.RotateAround(target.position, Vector3.up, Input.GetAxis("Mouse X") * rotationSpeed);
		}
		transform.LookAt(target);
	}
}
