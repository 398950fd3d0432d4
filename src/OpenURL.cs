/*
 * On start, this sets a click handler that opens url with Application.OpenURL. An empty url is
 * logged as an error, but the handler is still set.
 */
using UnityEngine;

[RequireComponent( typeof( BoxCollider ) )]

public class OpenURL : MonoBehaviour {
	
	public string url;
	
	// Use this for initialization
	void Start () {
		if( string.IsNullOrEmpty( url ) )
			Debug.LogError( "No url is specified! Please add one in editor to " + gameObject.name );
		
		UIEventListener.Get( gameObject ).onClick = GoToURL;
	}
	
	void GoToURL( GameObject go ){
		Application.OpenURL( url );
	}
}
