/*
 * A singleton that exposes Unity's static NavMesh queries through INavigationSystem: path corners
 * between two points, the nearest walkable point within a radius, and navmesh raycasts. Instance
 * creates a GameObject named UnityNavMeshSystem on first access.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

public class UnityNavMeshSystem : MonoBehaviour, INavigationSystem
{
    private static UnityNavMeshSystem _instance;

    public static UnityNavMeshSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                var navChanger = new GameObject("UnityNavMeshSystem");
                _instance = navChanger.AddComponent<UnityNavMeshSystem>();
            }

            return _instance;
        }
    }

    private UnityEngine.NavMesh _navMesh;

    public Vector3[] CalculatePath(Vector3 startPoint, Vector3 endPoint, int passableMask)
    {
        NavMeshPath path = new NavMeshPath();
        // Callers judge success by the corner count, treating fewer than two corners as no usable
        // path.
        NavMesh.CalculatePath(startPoint, endPoint, passableMask, path);

        return path.corners;
    }

    public Vector3? GetClosestWalkablePosition(Vector3 position, int walkableMask, float maxDistance)
    {
        NavMeshHit hit;

        // Null when nothing walkable lies within maxDistance, hence the nullable result.
        if (NavMesh.SamplePosition(position, out hit, maxDistance, walkableMask))
        {
            return hit.position;
        }

        return null;
    }

    public bool NavRaycast(Vector3 startPosition, Vector3 endPosition, out NavMeshHit hit, int passableMask)
    {
        return NavMesh.Raycast(startPosition, endPosition, out hit, passableMask);
    }
}
