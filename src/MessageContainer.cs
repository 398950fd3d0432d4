using UnityEngine;

/// <summary>
/// Moves a pager message line along its direction at its speed (local units per second) until its
/// end point removes it.
/// </summary>
public class MessageContainer : MonoBehaviour
{
	public Vector3 direction;
	public float speed;

	void Update()
	{
		transform.localPosition += direction * speed * Time.deltaTime;
	}
}
