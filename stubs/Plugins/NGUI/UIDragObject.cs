// Replacement for NGUI's UIDragObject: moves its target (by default its own transform) by the mouse
// movement of the OnDrag messages, in the target parent's space.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
	public Transform target;

	void OnDrag(Vector2 delta)
	{
		if (!enabled) return;
		Transform t = target != null ? target : transform;
		t.localPosition += new Vector3(delta.x, delta.y, 0f);
	}
}
