/*
 * Marks a point where a vehicle can enter. Awake caches the object's own position as the spawn
 * position and its child Exit's position as the exit waypoint. Available flags whether the point
 * is free, and it starts as true.
 */
using UnityEngine;

public class VehicleEnterPoint : MonoBehaviour {

	/*-------- Variables ---------*/
	private bool _available;
	private Vector3 _spawnPosition = Vector3.zero;
	private Vector3 _exitWaypoint = Vector3.zero;

	public GameObject door;
	/*----------------------------*/

	/*-------- Properties --------*/
	public bool Available {
		get { 
			return _available;
		}

		set { 
			_available = value;
		}
	}

	public Vector3 SpawnPosition {
		get {
			return _spawnPosition;
		}
	}

	public Vector3 ExitWaypoint {
		get {
			return _exitWaypoint;
		}
	}
	/*----------------------------*/

	void Awake() {
		_available = true;
		_spawnPosition = transform.position;
		// Needs a direct child named Exit; otherwise Find returns null and Awake throws.
		_exitWaypoint = transform.Find("Exit").position;
	}

	#region Gizmos
	/// <summary>
	/// The gizmos use the cached fields, so in the editor before Awake has run, both spheres are
	/// drawn at the origin.
	/// </summary>
	void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		
		Gizmos.DrawWireSphere(_spawnPosition, 1f);
		Gizmos.DrawLine(_spawnPosition, _exitWaypoint);
		Gizmos.DrawWireSphere(_exitWaypoint, 1f);
	}
	#endregion
}
