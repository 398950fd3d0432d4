using UnityEngine;

public class SplashAudio : MonoBehaviour {

	// Use this for initialization
	void Start () {	
		// Requires an AudioSource component on this GameObject.
		gameObject.audio.Play();
	}
}
