/*
 * Base for objects a unit can target; remembers one targeting unit and clears it on Awake.
 */
using UnityEngine;

public abstract class TaskTarget : MonoBehaviour {
	public Unit IsTargetedBy { get; set; }
	
	protected virtual void Awake() {
		IsTargetedBy = null;
	}
}
