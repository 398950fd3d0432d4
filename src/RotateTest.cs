using UnityEngine;

public class RotateTest : MonoBehaviour {
	
	public Transform open;
	public Transform closed;
	
	public float speed = 1;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// Lerp clamps t, so speed 2 reaches open at 0.5s, then holds.
		Quaternion rotation = Quaternion.Lerp(closed.rotation, open.rotation, Time.time * speed);
		
		transform.rotation = rotation;
		
		
	}
}
