/*
 * Carries one Inspector-editable float, defaulting to -1, and no behaviour of its own.
 */
using UnityEngine;

public class RandomMissionItem : MonoBehaviour {
	public float changeForItemToActivate = -1f;
}
