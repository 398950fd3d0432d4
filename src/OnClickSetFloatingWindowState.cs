/*
 * On click, after a 0.01 second delay, this shows the floating window root and hides the main GUI
 * root when state is true, and does the reverse when it is false.
 */
using UnityEngine;

public class OnClickSetFloatingWindowState : MonoBehaviour {
	public GameObject mainGuiRoot;
	public GameObject floatingWindowRoot;
	public bool state;
	
	// Use this for initialization
	void Start () {
		if( mainGuiRoot == null || floatingWindowRoot == null ){
			Debug.LogError( "One or more public fields are null. Fix this!" );
		}
	}
	
	void OnClick(){
		Invoke( "SetActiveWindowRoots", 0.01f );
	}
	
	private void SetActiveWindowRoots(){
		NGUITools.SetActive( floatingWindowRoot, state );
		NGUITools.SetActive( mainGuiRoot, !state );
	}
}
