using UnityEngine;

public class SetTransformSizeToScreenSize : MonoBehaviour {
	/// <summary>
	/// This is a script that sets transform size to screen size
	/// This is used with background, so we don't need to change screen backgrounds if user change resolution.
	/// </summary>
	void Start () {
		// The scale is set in screen pixels, which only fits when one unit equals one pixel under
		// the parent.
		Vector3 size = new Vector3(Screen.width, Screen.height,1);
		transform.localScale = size;
		transform.localPosition =new Vector3( 0, 0, 0);
	}
	
	/// <summary>
	/// The size is read only at Start, so a resolution change afterwards is not followed.
	/// </summary>
	void Update () {
	
	}
}
