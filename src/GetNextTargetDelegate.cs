using System;
using UnityEngine;
using Pathfinding;

/** Delegate for getting the point to aim for when about to start walking towards a node.
  * Used in OnPathComplete
  */
public delegate Vector3[] GetNextTargetDelegate (Path p, Vector3 currentPosition);
