using UnityEngine;

public class DisableOnStart : MonoBehaviour {

	// Use this for initialization
	private void Start ()
    {
        // This runs in Start, so the object's own Awake and OnEnable still run once before it is
        // hidden.
        gameObject.SetActive(false);
	}
}
