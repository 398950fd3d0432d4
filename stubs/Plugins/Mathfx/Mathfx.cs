// Replacement for the Mathfx helper class (shipped with the A* Pathfinding project): only the
// distance from a point to a line segment, which the path-following agents use to find the
// path segment nearest to them.
using UnityEngine;

public static class Mathfx
{
	/// <summary>
	/// Distance from point to the nearest point of the segment lineStart-lineEnd ("strict": the
	/// nearest point is kept between the two ends, not on the infinite line).
	/// </summary>
	public static float DistancePointSegmentStrict(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
	{
		Vector3 direction = lineEnd - lineStart;
		float lengthSquared = Vector3.Dot(direction, direction);
		if (lengthSquared < 0.000001f)
		{
			return (point - lineStart).magnitude;
		}
		float t = Mathf.Clamp01(Vector3.Dot(point - lineStart, direction) / lengthSquared);
		Vector3 nearest = lineStart + direction * t;
		return (point - nearest).magnitude;
	}
}
