using UnityEngine;
using System.Collections;

public class ChangeScene : MonoBehaviour {

	public int TimeOut = 7;

	public string NextScene;
	public string NextDemoScene;

	void Awake () {}
	
	// Use this for initialization
	IEnumerator Start () {
		// wait
		yield return new WaitForSeconds(TimeOut);
		
		// skip
		Application.LoadLevel(NextScene);
	}
	
	// check for input
	void Update () {
		// Fire1 or Escape skips the timeout; this is checked every frame.
		if ( (Input.GetButton("Fire1")) || (Input.GetKey("escape"))){
			// skip
			Application.LoadLevel(NextScene);
		}
	}
}
