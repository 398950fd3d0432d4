using UnityEngine;

/// <summary>
/// Hides its object as soon as it loads, so it stays inactive until something enables it.
/// </summary>
public class DisableOnAwake : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        gameObject.SetActive(false);
	}
}
