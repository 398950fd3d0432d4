using Pathfinding;

/** General delegate type for a path callback */
public delegate void OnPathDelegate (Path p);
