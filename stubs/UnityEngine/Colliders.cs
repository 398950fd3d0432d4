// Stand-in for Unity's colliders (engine stand-in): Collider, BoxCollider, SphereCollider, CapsuleCollider,
// MeshCollider, TerrainCollider and CharacterController. Each gives its world bounds from its transform and
// answers rays against its shape (boxes in their own rotated space, spheres exactly, the rest by their box),
// which is all the stand-in Physics works with.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		private bool _enabled = true;
		private bool _isTrigger;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public bool isTrigger { get { return _isTrigger; } set { _isTrigger = value; } }

		public Bounds bounds
		{
			get
			{
				Vector3 min, max;
				GetWorldBox(out min, out max);
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		// The box in the collider's own space that its world box and ray test are made from.
		internal virtual void GetLocalBox(out Vector3 center, out Vector3 size)
		{
			center = Vector3.zero;
			size = Vector3.one;
		}

		internal virtual void GetWorldBox(out Vector3 min, out Vector3 max)
		{
			Vector3 center, size;
			GetLocalBox(out center, out size);
			PhysicsMath.TransformBox(transform, center, size, out min, out max);
		}

		// Distance along the (normalized) ray to where it enters the shape; false when it misses, when the
		// hit is farther than maxDistance, or when the ray starts inside (as Unity's raycasts do).
		internal virtual bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
		{
			Vector3 center, size;
			GetLocalBox(out center, out size);
			Transform t = transform;
			Vector3 localOrigin = t.InverseTransformPoint(origin);
			Vector3 localDirection = t.InverseTransformPoint(origin + direction) - localOrigin;
			Vector3 half = size * 0.5f;
			return PhysicsMath.RayBox(localOrigin, localDirection, center - half, center + half, maxDistance, out distance);
		}

		internal Rigidbody AttachedBody()
		{
			return GetComponentInParent<Rigidbody>();
		}

		internal bool IsLive()
		{
			return this != null && _enabled && gameObject.activeInHierarchy;
		}
	}

	public class BoxCollider : Collider
	{
		private Vector3 _center = Vector3.zero;
		private Vector3 _size = Vector3.one;

		public Vector3 center { get { return _center; } set { _center = value; } }
		public Vector3 size { get { return _size; } set { _size = value; } }
		public Vector3 extents { get { return _size * 0.5f; } set { _size = value * 2f; } }

		internal override void GetLocalBox(out Vector3 center, out Vector3 size)
		{
			center = _center;
			size = _size;
		}
	}

	public class SphereCollider : Collider
	{
		private Vector3 _center = Vector3.zero;
		private float _radius = 0.5f;

		public Vector3 center { get { return _center; } set { _center = value; } }
		public float radius { get { return _radius; } set { _radius = value; } }

		private float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return _radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
		}

		internal override void GetWorldBox(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(_center);
			float r = WorldRadius();
			Vector3 e = new Vector3(r, r, r);
			min = c - e;
			max = c + e;
		}

		internal override bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
		{
			distance = 0f;
			Vector3 c = transform.TransformPoint(_center);
			float r = WorldRadius();
			Vector3 oc = origin - c;
			float b = Vector3.Dot(oc, direction);
			float cc = Vector3.Dot(oc, oc) - r * r;
			if (cc <= 0f)
				return false;
			float disc = b * b - cc;
			if (disc < 0f)
				return false;
			float t = -b - (float)Math.Sqrt(disc);
			if (t < 0f || t > maxDistance)
				return false;
			distance = t;
			return true;
		}
	}

	public class CapsuleCollider : Collider
	{
		private Vector3 _center = Vector3.zero;
		private float _radius = 0.5f;
		private float _height = 2f;

		public Vector3 center { get { return _center; } set { _center = value; } }
		public float radius { get { return _radius; } set { _radius = value; } }
		public float height { get { return _height; } set { _height = value; } }

		internal override void GetLocalBox(out Vector3 center, out Vector3 size)
		{
			center = _center;
			// The box always stands along local Y. This stub has no direction property, while
			// Unity's CapsuleCollider can lie along X, Y or Z.
			size = new Vector3(2f * _radius, Math.Max(_height, 2f * _radius), 2f * _radius);
		}
	}

	public class MeshCollider : Collider
	{
		internal override void GetLocalBox(out Vector3 center, out Vector3 size)
		{
			// The mesh is taken from a MeshFilter on the same object. Unity's MeshCollider uses
			// its own sharedMesh property, which this stub lacks, so an object with no MeshFilter
			// here falls back to the unit box.
			MeshFilter filter = GetComponent<MeshFilter>();
			Mesh mesh = filter != null ? filter.sharedMesh : null;
			Bounds b = mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
			if (b.size != Vector3.zero)
			{
				Vector3 min = b.min;
				Vector3 max = b.max;
				center = (min + max) * 0.5f;
				size = max - min;
				return;
			}
			base.GetLocalBox(out center, out size);
		}
	}

	// A flat box with its top at the terrain's height 0, as wide as the terrain's data (or very wide
	// without a Terrain beside it) and one unit deep.
	public class TerrainCollider : Collider
	{
		internal override void GetWorldBox(out Vector3 min, out Vector3 max)
		{
			Vector3 p = transform.position;
			Terrain terrain = GetComponent<Terrain>();
			if (terrain != null && terrain.terrainData != null)
			{
				Vector3 s = terrain.terrainData.size;
				min = new Vector3(p.x, p.y - 1f, p.z);
				max = new Vector3(p.x + s.x, p.y, p.z + s.z);
				return;
			}
			const float wide = 100000f;
			min = new Vector3(p.x - wide, p.y - 1f, p.z - wide);
			max = new Vector3(p.x + wide, p.y, p.z + wide);
		}

		internal override bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
		{
			Vector3 min, max;
			GetWorldBox(out min, out max);
			return PhysicsMath.RayBox(origin, direction, min, max, maxDistance, out distance);
		}
	}

	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	// Moves its transform in straight lines: no gravity, no sliding, always grounded.
	public class CharacterController : Collider
	{
		private Vector3 _center = Vector3.zero;
		private float _radius = 0.5f;
		private float _height = 2f;
		private Vector3 _velocity = Vector3.zero;

		public Vector3 center { get { return _center; } set { _center = value; } }
		public float radius { get { return _radius; } set { _radius = value; } }
		public float height { get { return _height; } set { _height = value; } }
		public Vector3 velocity { get { return _velocity; } }
		public bool isGrounded { get { return true; } }

		public bool SimpleMove(Vector3 speed)
		{
			speed.y = 0f;
			transform.position = transform.position + speed * Time.deltaTime;
			_velocity = speed;
			return true;
		}

		public CollisionFlags Move(Vector3 motion)
		{
			transform.position = transform.position + motion;
			float dt = Time.deltaTime;
			_velocity = dt > 0f ? motion / dt : Vector3.zero;
			// Unity returns the flags for what the moving capsule actually touched and stops the
			// motion at obstacles. This stub applies the full motion through anything and always
			// answers Below, even in midair.
			return CollisionFlags.Below;
		}

		internal override void GetLocalBox(out Vector3 center, out Vector3 size)
		{
			center = _center;
			size = new Vector3(2f * _radius, Math.Max(_height, 2f * _radius), 2f * _radius);
		}
	}

	internal static class PhysicsMath
	{
		internal static void TransformBox(Transform t, Vector3 center, Vector3 size, out Vector3 min, out Vector3 max)
		{
			Vector3 h = size * 0.5f;
			min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
			max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3(
					center.x + ((i & 1) == 0 ? -h.x : h.x),
					center.y + ((i & 2) == 0 ? -h.y : h.y),
					center.z + ((i & 4) == 0 ? -h.z : h.z));
				Vector3 w = t.TransformPoint(corner);
				min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
				max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
			}
		}

		// Slab test. A ray that starts inside the box does not hit it.
		internal static bool RayBox(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max, float maxDistance, out float distance)
		{
			distance = 0f;
			float enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			if (!Slab(origin.x, direction.x, min.x, max.x, ref enter, ref exit)) return false;
			if (!Slab(origin.y, direction.y, min.y, max.y, ref enter, ref exit)) return false;
			if (!Slab(origin.z, direction.z, min.z, max.z, ref enter, ref exit)) return false;
			if (enter > exit || enter < 0f || enter > maxDistance)
				return false;
			distance = enter;
			return true;
		}

		private static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
		{
			if (Math.Abs(d) < 1e-9f)
				return o >= min && o <= max;
			float t1 = (min - o) / d;
			float t2 = (max - o) / d;
			if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
			if (t1 > enter) enter = t1;
			if (t2 < exit) exit = t2;
			return true;
		}

		internal static float SqrDistanceToBox(Vector3 p, Vector3 min, Vector3 max)
		{
			float dx = Math.Max(0f, Math.Max(min.x - p.x, p.x - max.x));
			float dy = Math.Max(0f, Math.Max(min.y - p.y, p.y - max.y));
			float dz = Math.Max(0f, Math.Max(min.z - p.z, p.z - max.z));
			return dx * dx + dy * dy + dz * dz;
		}

		internal static bool BoxesOverlap(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB)
		{
			return minA.x <= maxB.x && maxA.x >= minB.x
				&& minA.y <= maxB.y && maxA.y >= minB.y
				&& minA.z <= maxB.z && maxA.z >= minB.z;
		}
	}
}
