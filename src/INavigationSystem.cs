/*
 * Navigation back end: path points between two positions, nearest walkable point (nullable), and
 * nav mesh raycasts.
 */
using UnityEngine;

public interface INavigationSystem
{
	Vector3[] CalculatePath(Vector3 startPoint, Vector3 endPoint, int passableMask);
	Vector3? GetClosestWalkablePosition(Vector3 position, int walkableMask, float maxDistance);
	bool NavRaycast(Vector3 startPosition, Vector3 endPosition, out UnityEngine.NavMeshHit hit, int passableMask);
}
