using UnityEngine;

public class RotateFireIndicatorArrow : MonoBehaviour
{
	public GameObject target;
	/// <summary>
	/// The target's position is cached once in Start, so a fire that moves afterwards is not
	/// tracked.
	/// </summary>
	private Vector3 _targetPosition;
	private Camera _cam;
	
	private void Start ()
	{
		if(target != null)
		{
			_targetPosition = target.transform.position;
			_cam = Camera.main;
		}
	}
		
	private void Update ()
	{
		if(target != null)
		{
			// Draws the indiator to the right direction
			
			Vector3 targetPos = _cam.WorldToScreenPoint(_targetPosition);
	    	Vector3 screenCenter = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			// Screen y is flipped before taking the angle; the added 180 degrees turns the arrow
			// to face the target.
			float controlTargetAngle = Mathf.Atan2(targetPos.x - screenCenter.x, (Screen.height - targetPos.y) - screenCenter.y) * Mathf.Rad2Deg + 180;

			// Gets the angle between the camera's forward vector and the fire's position to separate the indicator's rotation when the target is on the screen
			
	    	Vector3 targetDir = _targetPosition - _cam.transform.position;
			Vector3 camForwardVector = _cam.transform.forward;
			float targetAngle = Vector3.Angle(targetDir, camForwardVector);
			
			transform.localRotation = Quaternion.Euler(0, 0, controlTargetAngle);
			
			// A target behind the camera projects mirrored on screen, so the arrow is turned a
			// further 180 degrees to compensate.
			if(targetAngle < 90)
			{
				transform.localRotation = Quaternion.Euler(0, 0, controlTargetAngle);
			}
			else
			{
				transform.localRotation = Quaternion.Euler(0, 0, controlTargetAngle - 180);
			}
		}
	}

}
