using UnityEngine;

namespace Pathfinding {
	/** Defines how colliders are treated. */
	public enum ColliderType {
		/// <summary>
		/// Sphere has value 0, so an unset field defaults to it.
		/// </summary>
		Sphere,
		Capsule,
		Ray
	}
}
