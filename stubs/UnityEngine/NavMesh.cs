// Stand-in for Unity's navigation (engine stand-in): NavMesh, NavMeshAgent, NavMeshPath, NavMeshHit and
// NavMeshPathStatus. The whole world is walkable: a path is the straight line from start to end, and an
// agent moves along it at its speed each frame, turning toward where it goes.
using System;

namespace UnityEngine
{
	public enum NavMeshPathStatus
	{
		PathComplete,
		PathPartial,
		PathInvalid
	}

	public struct NavMeshHit
	{
		private Vector3 _position;
		private float _distance;
		private bool _hit;

		public Vector3 position { get { return _position; } set { _position = value; } }
		public float distance { get { return _distance; } set { _distance = value; } }
		public bool hit { get { return _hit; } set { _hit = value; } }
	}

	public class NavMeshPath
	{
		private Vector3[] _corners = new Vector3[0];
		private NavMeshPathStatus _status = NavMeshPathStatus.PathInvalid;

		public Vector3[] corners { get { return (Vector3[])_corners.Clone(); } }
		public NavMeshPathStatus status { get { return _status; } }

		internal void SetLine(Vector3 start, Vector3 end)
		{
			_corners = new Vector3[] { start, end };
			_status = NavMeshPathStatus.PathComplete;
		}
	}

	public sealed class NavMesh
	{
		private NavMesh()
		{
		}

		/// <summary>
		/// Always stores a straight two-corner line and returns true, ignoring the mask and
		/// anything in between; Unity searches the baked mesh and returns false when no path can be
		/// found.
		/// </summary>
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path)
		{
			path.SetLine(sourcePosition, targetPosition);
			return true;
		}

		// Every point is on the mesh, so the nearest is the point itself.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
		{
			hit = new NavMeshHit();
			hit.position = sourcePosition;
			hit.hit = true;
			return true;
		}

		// Nothing blocks a straight line; the hit is the target, as Unity gives when the line is clear.
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int passableMask)
		{
			hit = new NavMeshHit();
			hit.position = targetPosition;
			hit.distance = Vector3.Distance(sourcePosition, targetPosition);
			return false;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		private float _speed = 3.5f;
		private float _angularSpeed = 120f;
		private float _acceleration = 8f;
		private float _stoppingDistance;
		private float _radius = 0.5f;
		private float _height = 2f;
		private int _avoidancePriority = 50;
		private int _walkableMask = -1;
		private bool _updatePosition = true;
		private bool _updateRotation = true;
		private bool _hasPath;
		private bool _stopped;
		private Vector3 _destination;
		private Vector3 _velocity = Vector3.zero;
		// Where the agent is; the transform follows it while updatePosition is on.
		private Vector3 _nextPosition;
		private bool _placed;

		public float speed { get { return _speed; } set { _speed = value; } }
		public float angularSpeed { get { return _angularSpeed; } set { _angularSpeed = value; } }
		public float acceleration { get { return _acceleration; } set { _acceleration = value; } }
		public float stoppingDistance { get { return _stoppingDistance; } set { _stoppingDistance = value; } }
		public float radius { get { return _radius; } set { _radius = value; } }
		public float height { get { return _height; } set { _height = value; } }
		public int avoidancePriority { get { return _avoidancePriority; } set { _avoidancePriority = value; } }
		public int walkableMask { get { return _walkableMask; } set { _walkableMask = value; } }
		public bool updatePosition { get { return _updatePosition; } set { _updatePosition = value; } }
		public bool updateRotation { get { return _updateRotation; } set { _updateRotation = value; } }
		public bool hasPath { get { return _hasPath; } }
		/// <summary>
		/// Always false, since the path is set at once; in Unity it stays true while a requested
		/// path is still being computed.
		/// </summary>
		public bool pathPending { get { return false; } }
		public Vector3 velocity { get { return _velocity; } set { _velocity = value; } }

		public Vector3 destination
		{
			get { return _hasPath ? _destination : Position(); }
			set { SetDestination(value); }
		}

		public Vector3 nextPosition
		{
			get { return Position(); }
			set
			{
				_nextPosition = value;
				_placed = true;
				if (_updatePosition)
					transform.position = value;
			}
		}

		public Vector3 steeringTarget { get { return _hasPath ? _destination : Position(); } }

		public float remainingDistance
		{
			get { return _hasPath ? Vector3.Distance(Position(), _destination) : 0f; }
		}

		public NavMeshPath path
		{
			get
			{
				NavMeshPath p = new NavMeshPath();
				if (_hasPath)
					p.SetLine(Position(), _destination);
				return p;
			}
		}

		public bool SetDestination(Vector3 target)
		{
			_destination = target;
			_hasPath = true;
			return true;
		}

		public void Stop()
		{
			_stopped = true;
			_velocity = Vector3.zero;
		}

		public void Resume()
		{
			_stopped = false;
		}

		private Vector3 Position()
		{
			if (_updatePosition || !_placed)
				return transform.position;
			return _nextPosition;
		}

		internal override void EngineUpdate()
		{
			Vector3 position = Position();
			_nextPosition = position;
			_placed = true;
			float dt = Time.deltaTime;
			if (!_hasPath || _stopped || dt <= 0f)
			{
				if (!_stopped)
					_velocity = Vector3.zero;
				return;
			}
			Vector3 toGo = _destination - position;
			float left = toGo.magnitude - _stoppingDistance;
			if (left <= 0f || _speed <= 0f)
			{
				_velocity = Vector3.zero;
				return;
			}
			// The agent moves at full speed from its first frame and never steers around other
			// agents, ignoring acceleration, radius and avoidancePriority; Unity's agent speeds up
			// by its acceleration and avoids other agents.
			float step = Math.Min(_speed * dt, left);
			Vector3 direction = toGo / toGo.magnitude;
			Vector3 moved = direction * step;
			_nextPosition = position + moved;
			_velocity = moved / dt;
			if (_updatePosition)
				transform.position = _nextPosition;
			if (_updateRotation)
			{
				Vector3 flat = new Vector3(direction.x, 0f, direction.z);
				if (flat.sqrMagnitude > 1e-6f)
					transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), _angularSpeed * dt);
			}
		}
	}
}
