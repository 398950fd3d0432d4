/*
 * Each frame, this reads this object's scroll bar and sends OnScroll with the new value to the
 * receiver whenever it differs from the last value sent.
 */
using UnityEngine;

public class OnScrollSendMessage : MonoBehaviour {
	
	public GameObject receiver ;
	private float _scrollValue = 0.0f ;
	
	void OnStart( ){
		
		_scrollValue = transform.GetComponent<UIScrollBar>( ).scrollValue;
		
	}
	
	void Update( ){
		
		if( receiver != null ){
			float value = transform.GetComponent<UIScrollBar>( ).scrollValue;
			if( _scrollValue != value ){
				receiver.SendMessage( "OnScroll", value );
				_scrollValue = value;
			}
		}
		
	}
}
