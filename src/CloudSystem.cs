/*
 * Drifts a cloud object in a straight line at a random heading, easing its speed toward a target
 * that a coroutine re-randomizes at random intervals.
 */
using UnityEngine;
using System.Collections;

public class CloudSystem : MonoBehaviour
{
	public const float minSpeed = 0.5f;
	public const float maxSpeed = 1.0f;

	public float speed = 0.75f;
	private float _targetSpeed;
	private float _speedUnit = 0.0001f;

	private float _repeatRate;
	public float minRepeatRate;
	public float maxRepeatRate;
	public float z;
	public float x;
	public float angle;
	public float maxAngle;
	

	void Start()
	{
		StartCoroutine(RandomizeNewParameters());
		angle = Random.Range(0, 360);
		speed = Random.Range(minSpeed, maxSpeed);
	}

	IEnumerator RandomizeNewParameters()
	{
		while (true)
		{
			// _repeatRate starts at zero, so the first target speed is picked almost at once.
			yield return new WaitForSeconds(_repeatRate);

			_repeatRate = Random.Range(minRepeatRate, maxRepeatRate);
			_targetSpeed = Random.Range(minSpeed, maxSpeed);
		}
	}

	void Update()
	{
		// Speed moves toward the target by a fixed step per frame, snapping to it when one step
		// would overshoot.
		if(speed < _targetSpeed){
			if(speed + _speedUnit > _targetSpeed){
				speed = _targetSpeed;
			}else{
				speed += _speedUnit;
			}
		}else if(speed - _speedUnit < _targetSpeed){
			speed = _targetSpeed;
		}else{
			speed -= _speedUnit;
		}
		// Angle 0 moves along +z and 90 along +x.
		float zMove = speed*Mathf.Cos(angle*Mathf.Deg2Rad) * Time.deltaTime;
		float xMove = speed*Mathf.Sin(angle*Mathf.Deg2Rad) * Time.deltaTime;

		this.transform.position += new Vector3(xMove, 0f, zMove);
		this.transform.eulerAngles = new Vector3(0, angle, 0);
	}

}
