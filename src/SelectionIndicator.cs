using UnityEngine;

public class SelectionIndicator : MonoBehaviour {
	public float yRotSpeed = 180f;
	private	float _y;

	// Update is called once per frame
	void Update ()
	{
		// Angle grows without bound; at 180 degrees a second it makes one turn every two seconds.
		_y += yRotSpeed * Time.deltaTime;
		transform.eulerAngles = new Vector3(270, _y, 0);
	}
}
