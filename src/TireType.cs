/*
 * Two tire kinds, Turning and Rotating, valued 0 and 1 by default.
 */
using UnityEngine;

public enum TireType
{
	Turning,
	Rotating
}
