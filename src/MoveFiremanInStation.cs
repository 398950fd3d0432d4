using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

/// <summary>
/// Walks a fireman in the management mode station along an A* path over the station grid, and
/// tells when the walk starts and when the last waypoint is reached.
/// </summary>
public class MoveFiremanInStation : MonoBehaviour
{
    public float speed = 2f;
    public float rotationSpeed = 10f;

    public event Action<MoveFiremanInStation> firemanStartedWalking;
    public event Action<MoveFiremanInStation> firemanStoppedWalking;

    private List<Vector3> _path;
    private int _pathIndex;

    public void PathToTarget(Vector3 target)
    {
        Seeker seeker = GetComponent<Seeker>();
        if (seeker == null) seeker = gameObject.AddComponent<Seeker>();
        seeker.StartPath(transform.position, target, OnPathComplete);
    }

    private void OnPathComplete(Path p)
    {
        // A failed search leaves the fireman where he stands.
        if (p.error || p.vectorPath.Count == 0)
        {
            Debug.LogWarning(name + " found no path: " + p.errorLog);
            return;
        }
        _path = p.vectorPath;
        _pathIndex = 0;
        if (firemanStartedWalking != null) firemanStartedWalking(this);
    }

    void Update()
    {
        if (_path == null) return;

        Vector3 waypoint = _path[_pathIndex];
        Vector3 direction = waypoint - transform.position;
        direction.y = 0f;
        if (direction.sqrMagnitude > 0.0001f)
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), rotationSpeed * Time.deltaTime);
        transform.position = Vector3.MoveTowards(transform.position, waypoint, speed * Time.deltaTime);

        if ((transform.position - waypoint).sqrMagnitude < 0.0001f && ++_pathIndex >= _path.Count)
        {
            _path = null;
            if (firemanStoppedWalking != null) firemanStoppedWalking(this);
        }
    }
}
