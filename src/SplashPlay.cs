/*
 * Puts the assigned movie texture on this object's material and starts playback, or logs an error
 * when none is assigned.
 */
using UnityEngine;

public class SplashPlay : MonoBehaviour {

	public MovieTexture movTexture;

	// Use this for initialization
	void Start () {
		if(movTexture) {
			renderer.material.mainTexture = movTexture;
			movTexture.Play ();
		} else {
			Debug.LogError("Movie texture not assigned (or QuickTime plugin not installled, ask Jane D. about it)");
		}
	}
}
