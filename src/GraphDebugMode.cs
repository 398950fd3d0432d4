/*
 * Choices of which graph quantity is displayed when debugging, from areas to tags.
 */
using UnityEngine;
using Pathfinding;

public enum GraphDebugMode {
	Areas,
	G,
	H,
	F,
	Penalty,
	Connections,
	Tags,
}
