// Stand-in for Unity's Plane (engine stand-in): a unit normal and a distance, Dot(normal, p) + distance = 0 on the plane.
namespace UnityEngine
{
	/// <summary>
	/// Measures a point's signed distance and side from a normalized normal and offset, and
	/// intersects rays with the plane.
	/// </summary>
	public struct Plane
	{
		Vector3 _normal;
		float _distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			_normal = inNormal.normalized;
			_distance = -Vector3.Dot(_normal, inPoint);
		}

		public Plane(Vector3 inNormal, float d)
		{
			_normal = inNormal.normalized;
			_distance = d;
		}

		public Vector3 normal
		{
			get { return _normal; }
			set { _normal = value; }
		}

		public float distance
		{
			get { return _distance; }
			set { _distance = value; }
		}

		public float GetDistanceToPoint(Vector3 inPt)
		{
			return Vector3.Dot(_normal, inPt) + _distance;
		}

		public bool GetSide(Vector3 inPt)
		{
			return GetDistanceToPoint(inPt) > 0f;
		}

		public bool Raycast(Ray ray, out float enter)
		{
			float along = Vector3.Dot(ray.direction, _normal);
			float toPlane = -Vector3.Dot(ray.origin, _normal) - _distance;
			if (Mathf.Approximately(along, 0f))
			{
				enter = 0f;
				return false;
			}
			enter = toPlane / along;
			return enter > 0f;
		}
	}
}
