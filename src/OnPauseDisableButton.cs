/*
 * Collects the colliders of this object and its children once at Start; SetColliders then switches
 * all of them on or off together.
 */
using UnityEngine;

public class OnPauseDisableButton : MonoBehaviour {
    Collider [] _colliders;
	
	void Start () {
        _colliders = gameObject.GetComponentsInChildren<Collider>();	
	}
	
	public void SetColliders(bool activated) {
        foreach (Collider current in _colliders)
        {
            current.enabled = activated;
        }
	}
}
