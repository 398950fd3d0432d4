// The Dynamic Navigation package's AIMove (its file is not in the repository), written from its
// caller DynNav/RandomPath: walks this object toward Target along the path of the NavigatorFixed
// on the same object.
using UnityEngine;

public class AIMove : MonoBehaviour
{
	public Transform Target;
	public float Speed = 5f;

	void Update()
	{
		NavigatorFixed navigator = GetComponent<NavigatorFixed>();
		if (navigator == null || Target == null)
			return;
		navigator.Target = Target;
		navigator.NavigateTarget = true;
		if (navigator.SlowToStop)
			return;
		Vector3 waypoint = navigator.CurrentTargetWaypoint;
		waypoint.y = transform.position.y;
		if (waypoint != transform.position)
			transform.rotation = Quaternion.LookRotation(waypoint - transform.position);
		transform.position = Vector3.MoveTowards(transform.position, waypoint, Speed * Time.deltaTime);
	}
}
