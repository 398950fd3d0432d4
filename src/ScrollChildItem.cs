/*
 * This scrolls its single child upward at scrollSpeed units per second and snaps it back to its
 * starting local position on a trigger exit, so the content loops. If the object has any child
 * count other than exactly one, an error is logged and no movement happens.
 */
using UnityEngine;

[RequireComponent( typeof( BoxCollider ) )]

public class ScrollChildItem : MonoBehaviour {
	
	private Transform _child;
	public float scrollSpeed = 5.0f;
	private bool _isError = false;
	private Vector3 _originalPosition;
	private GameObject[] languageObjects;
	
	void OnEnable( ){
		
		languageObjects = GameObject.FindGameObjectsWithTag( "creditsLanguage" );
		
		if( languageObjects == null )
			Debug.LogError( "Couldn't find GameObjects with creditsLanguage tag!" );
	}
	
	// Use this for initialization
	void Start () {
		
		// Check for error state 
		if( transform.childCount != 1 ){
			Debug.LogError( "This script can have exactly one child!" );
			_isError = true;
			return;
		}
		
		_child = transform.GetChild( 0 );
		_originalPosition = _child.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		
		if( _isError )
			return;
		
		_child.Translate( Vector3.up * scrollSpeed * Time.deltaTime );
		
	}
	
	void OnTriggerExit( ){
		
		_child.localPosition = _originalPosition;
		
	}
	
}
