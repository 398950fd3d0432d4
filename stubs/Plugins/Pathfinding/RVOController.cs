// Replacement for the A* Pathfinding Project's RVOController: moves its object each frame at the
// velocity last given to Move, at most maxSpeed, and not at all while locked. The local avoidance
// between agents (which the other settings tune) is left out: agents may pass through each other.
using UnityEngine;

public class RVOController : MonoBehaviour
{
	public float radius = 0.5f;
	public float height = 2f;
	public Vector3 center;
	public float maxSpeed = 10f;
	public float wallAvoidForce = 1f;
	public float falloff = 1f;
	public bool locked;

	private Vector3 _desiredVelocity;
	private Vector3 _velocity;

	public Vector3 velocity
	{
		get { return _velocity; }
	}

	public void Move(Vector3 vel)
	{
		_desiredVelocity = vel;
	}

	void Update()
	{
		_velocity = locked ? Vector3.zero : Vector3.ClampMagnitude(_desiredVelocity, maxSpeed);
		transform.position += _velocity * Time.deltaTime;
	}
}
