using UnityEngine;

public class Cull : MonoBehaviour {
	public bool hide = false;
	public bool hidechildren = false;
	// Use this for initialization
	void Start () {
	// Only this object's renderer is switched off, once at start; a Renderer is required.
	if(hide == true){
	renderer.enabled = false;
	

	}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
