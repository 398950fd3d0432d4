// The Dynamic Navigation package's DynamicObstacleFixed (its file is not in the repository),
// written from its caller GridFixed: marks an object on which Grid builds no waypoints when it
// scans the ground.
using UnityEngine;

public class DynamicObstacleFixed : MonoBehaviour
{
}
