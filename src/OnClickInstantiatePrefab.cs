/*
 * On click, this destroys the existing children of the object given to SetParent and instantiates
 * the prefab under it at unit scale and the local origin. If this object's PersonnelItem has a
 * character, that character is passed to the new instance's UnitInformation.
 */
using UnityEngine;

public class OnClickInstantiatePrefab : MonoBehaviour {
	
	public GameObject prefabToBeInstantiated;
	private GameObject _parent;
	
	public void SetParent( GameObject parent ){
		_parent = parent;
	}
	
	void OnClick(){
		
		// Destroy old children
		if( _parent != null ){
			foreach( Transform t in _parent.transform ){
				Destroy( t.gameObject );
			}
		}
		
		GameObject insert = Instantiate( prefabToBeInstantiated ) as GameObject;
		insert.transform.parent = _parent.transform;
		insert.transform.localScale = Vector3.one;
		insert.transform.localPosition = Vector3.zero; 
		
		// The character is read from the clicked object, not from the new instance.
		PersonnelItem pi = transform.GetComponent<PersonnelItem>( );
		Character c = null ;
		if( pi != null ){
			c = pi.Character ;
		}
		
		if( c != null ){
			UnitInformation u = insert.GetComponent<UnitInformation>( );
			if( u != null ){
				u.SetCharacter( c );
				u.SetData( );
			}
		}
		
	}
	
}
