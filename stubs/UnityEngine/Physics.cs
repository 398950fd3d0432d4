// Stand-in for Unity's Physics, RaycastHit and Rigidbody (engine stand-in): queries over the colliders'
// shapes and bounds, and trigger messages where trigger bounds start, keep and stop overlapping other
// colliders. No forces, no gravity acting, no collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		private Vector3 _point;
		private float _distance;
		private Collider _collider;

		public Vector3 point { get { return _point; } set { _point = value; } }
		public float distance { get { return _distance; } set { _distance = value; } }
		public Collider collider { get { return _collider; } }
		public Transform transform { get { return _collider != null ? _collider.transform : null; } }

		internal RaycastHit(Collider collider, Vector3 point, float distance)
		{
			_collider = collider;
			_point = point;
			_distance = distance;
		}
	}

	public class Rigidbody : Component
	{
		private bool _isKinematic;
		private bool _useGravity = true;
		private bool _freezeRotation;

		public bool isKinematic { get { return _isKinematic; } set { _isKinematic = value; } }
		public bool useGravity { get { return _useGravity; } set { _useGravity = value; } }
		public bool freezeRotation { get { return _freezeRotation; } set { _freezeRotation = value; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		private static Vector3 _gravity = new Vector3(0f, -9.81f, 0f);
		// Trigger pairs overlapping at the last step, by the pair's instance ids.
		private static Dictionary<long, Collider[]> _overlaps = new Dictionary<long, Collider[]>();

		public static Vector3 gravity { get { return _gravity; } set { _gravity = value; } }

		internal static void ResetState()
		{
			_gravity = new Vector3(0f, -9.81f, 0f);
			_overlaps.Clear();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Nearest(origin, direction, distance, layerMask, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Nearest(ray.origin, ray.direction, distance, layerMask, out hitInfo);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			// Hits come sorted nearest first; Unity gives RaycastAll hits in no set order.
			return All(ray.origin, ray.direction, distance, layerMask).ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return All(origin, direction, distance, layerMask).ToArray();
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Linecast(start, end, out hit, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			Vector3 d = end - start;
			return Nearest(start, d, d.magnitude, layerMask, out hitInfo);
		}

		// Like Unity 4, this checks the colliders' bounding boxes only.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> result = new List<Collider>();
			float r2 = radius * radius;
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layerMask))
					continue;
				Vector3 min, max;
				c.GetWorldBox(out min, out max);
				if (PhysicsMath.SqrDistanceToBox(position, min, max) <= r2)
					result.Add(c);
			}
			return result.ToArray();
		}

		// The sphere is swept as a ray against the colliders' bounds grown by the radius.
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = ray.direction.normalized;
			Vector3 grow = new Vector3(radius, radius, radius);
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layerMask))
					continue;
				Vector3 min, max;
				c.GetWorldBox(out min, out max);
				float t;
				if (PhysicsMath.RayBox(ray.origin, dir, min - grow, max + grow, distance, out t))
					hits.Add(new RaycastHit(c, ray.origin + dir * (t + radius), t));
			}
			hits.Sort(delegate(RaycastHit a, RaycastHit b) { return a.distance.CompareTo(b.distance); });
			return hits.ToArray();
		}

		/// <summary>
		/// Tests each collider's bounding box, so the area near a sphere's box corner counts as
		/// touching; Unity tests the colliders' real shapes.
		/// </summary>
		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask = DefaultRaycastLayers)
		{
			float r2 = radius * radius;
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layerMask))
					continue;
				Vector3 min, max;
				c.GetWorldBox(out min, out max);
				if (SqrSegmentToBox(start, end, min, max) <= r2)
					return true;
			}
			return false;
		}

		// Called by the player loop once a frame after FixedUpdate. A pair counts when one of the two is a
		// trigger and one of them moves as a body (a Rigidbody on it or above it, or a CharacterController).
		// Messages go to both objects (and to the body's object when it is a parent). A pair whose collider
		// is gone, disabled or inactive is dropped without OnTriggerExit, as in Unity 4.
		internal static void Simulate()
		{
			// Only trigger messages come from here; touching non-trigger colliders get no
			// OnCollisionEnter, OnCollisionStay or OnCollisionExit, which Unity sends when bodies
			// collide.
			List<Collider> live = LiveColliders();
			int n = live.Count;
			Vector3[] mins = new Vector3[n];
			Vector3[] maxs = new Vector3[n];
			Rigidbody[] bodies = new Rigidbody[n];
			for (int i = 0; i < n; i++)
			{
				live[i].GetWorldBox(out mins[i], out maxs[i]);
				bodies[i] = live[i].AttachedBody();
			}

			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			for (int i = 0; i < n; i++)
			{
				if (!live[i].isTrigger)
					continue;
				for (int j = 0; j < n; j++)
				{
					if (i == j || (live[j].isTrigger && j < i))
						continue;
					if (bodies[i] == null && bodies[j] == null && !(live[i] is CharacterController) && !(live[j] is CharacterController))
						continue;
					if (bodies[i] != null && bodies[i] == bodies[j])
						continue;
					if (live[i].gameObject == live[j].gameObject)
						continue;
					// Overlap is judged on bounding boxes, so a sphere trigger fires in its box
					// corners too; Unity uses the colliders' real shapes.
					if (!PhysicsMath.BoxesOverlap(mins[i], maxs[i], mins[j], maxs[j]))
						continue;
					now[PairKey(live[i], live[j])] = new Collider[] { live[i], live[j] };
				}
			}

			Dictionary<long, Collider[]> before = _overlaps;
			_overlaps = now;
			foreach (KeyValuePair<long, Collider[]> pair in now)
			{
				Collider[] p = pair.Value;
				if (!p[0].IsLive() || !p[1].IsLive())
					continue;
				Send(before.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter", p[0], p[1]);
			}
			foreach (KeyValuePair<long, Collider[]> pair in before)
			{
				if (now.ContainsKey(pair.Key))
					continue;
				Collider[] p = pair.Value;
				if (p[0].IsLive() && p[1].IsLive())
					Send("OnTriggerExit", p[0], p[1]);
			}
		}

		private static void Send(string message, Collider a, Collider b)
		{
			SendTo(message, a, b);
			if (a.IsLive() && b.IsLive())
				SendTo(message, b, a);
		}

		private static void SendTo(string message, Collider receiver, Collider other)
		{
			GameObject go = receiver.gameObject;
			go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = receiver != null ? receiver.AttachedBody() : null;
			if (body != null && body.gameObject != go)
				body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}

		private static long PairKey(Collider a, Collider b)
		{
			int x = a.GetInstanceID();
			int y = b.GetInstanceID();
			if (x > y) { int t = x; x = y; y = t; }
			return ((long)x << 32) | (uint)y;
		}

		private static bool Nearest(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hitInfo)
		{
			List<RaycastHit> hits = All(origin, direction, maxDistance, layerMask);
			hitInfo = new RaycastHit();
			if (hits.Count == 0)
				return false;
			hitInfo = hits[0];
			return true;
		}

		// All hits, nearest first.
		private static List<RaycastHit> All(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if (direction.sqrMagnitude < 1e-12f)
				return hits;
			Vector3 dir = direction.normalized;
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layerMask))
					continue;
				float t;
				if (c.RaycastShape(origin, dir, maxDistance, out t))
					hits.Add(new RaycastHit(c, origin + dir * t, t));
			}
			hits.Sort(delegate(RaycastHit a, RaycastHit b) { return a.distance.CompareTo(b.distance); });
			return hits;
		}

		private static bool InMask(Collider c, int layerMask)
		{
			return (layerMask & (1 << c.gameObject.layer)) != 0;
		}

		private static List<Collider> LiveColliders()
		{
			List<Collider> result = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = o as Collider;
				if (c != null && c.IsLive())
					result.Add(c);
			}
			return result;
		}

		// The distance from a point to a box is convex along the segment, so a ternary search finds its least.
		private static float SqrSegmentToBox(Vector3 a, Vector3 b, Vector3 min, Vector3 max)
		{
			float lo = 0f, hi = 1f;
			for (int i = 0; i < 40; i++)
			{
				float m1 = lo + (hi - lo) / 3f;
				float m2 = hi - (hi - lo) / 3f;
				if (PhysicsMath.SqrDistanceToBox(a + (b - a) * m1, min, max) <= PhysicsMath.SqrDistanceToBox(a + (b - a) * m2, min, max))
					hi = m2;
				else
					lo = m1;
			}
			return PhysicsMath.SqrDistanceToBox(a + (b - a) * ((lo + hi) * 0.5f), min, max);
		}
	}
}
