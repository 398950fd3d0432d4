using Pathfinding;

/** General delegate type */
public delegate void NodeDelegate (Node node);
