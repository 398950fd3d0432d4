/*
 * Moves a unit toward a fixed point, or toward a point kept at a fixed offset from a moving
 * transform. Begin computes the goal and turns the agent on only if the goal is beyond the agent's
 * stopping distance. In waypoint mode, Update asks the waypoint system for another point within 1
 * unit and ends the task at 0.2 units when none is given. Otherwise it only refreshes MoveTarget
 * and never ends itself.
 */
using UnityEngine;

public class MoveTo : UnitTask {
	Transform _target;
	Vector3 _location;
	IMovementAgent _agent;
	float _stoppingDistance;
	Vector3 _locationDiff;
	bool _waypoint;
	int _waypointIndex;
	
	public MoveTo(Unit unit, Vector3 location, Transform target, float stoppingDistance = 0f, bool waypoint = false, int waypointIndex = 0, SelectionSystem.WaypointSystem waypointSystem = null) : base(unit) {
		_fireman = unit as Fireman;
		if(_fireman) _fireman.returnBack = false;
		_location = location;
		_target = target;
		_agent = unit.GetMovementAgent();
		// Begin compares against the agent's own StoppingDistance, which is read here once.
		_stoppingDistance = _agent.StoppingDistance;
		
		_waypoint = waypoint;
		_waypointIndex = waypointIndex;
		
		_unit.waypointSystem = waypointSystem;
		if(waypoint) { _unit.followingWaypoint = true; }
		
		if(target) {
			// The offset keeps the goal moving with the target. Example: location (5,0,5) with the
			// target at (3,0,5) keeps the goal 2 units along x from the target wherever it goes.
			_locationDiff = location - target.position;
		} else {
			_locationDiff = Vector3.zero;
		}
		
		_canHaveMultipleTargetters = true;
	}
	
	public Vector3 MoveTarget {get; private set;}
	
	public override void Begin() {
		if(_target) {
			MoveTarget = _target.position + _locationDiff;
		} else {
			MoveTarget = _location;
		}
		
		float newDistance = Vector3.Distance(_unit.transform.position, MoveTarget);
		if(newDistance > _stoppingDistance) {
			_agent.Enabled = true;
			_agent.Destination = MoveTarget;
		}
	}
	
	public override void Update() {
		if(this == _unit.CurrentTask) {
			if(!_waypoint)
			{
				if(_target) {
					// Only MoveTarget is refreshed here; the agent's Destination is not
					// reassigned.
					MoveTarget = _target.position + _locationDiff;
				}
			}
			else
			{
				// The 1.0 radius asks for the next waypoint early, and the tighter 0.2 check ends
				// the task only when no further waypoint exists.
				if (Vector3.Distance(_unit.transform.position, MoveTarget) <= 1.0f) //To prevent going to and fro
				{
					if (_unit.waypointSystem.GetAnotherWayPoint(_waypointIndex, _fireman) == false) 
					{
						if (Vector3.Distance(_unit.transform.position, MoveTarget) <= 0.2f) //When the fireman has arrived
						{
							_unit.CurrentTask = null;
						}
					}
				}
			}
		}
	}
	
	public override void End() {
	}
}
