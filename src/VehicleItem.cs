/*
 * This is a selectable list entry for a vehicle. SetVehicle fills the name and id, and adds a
 * portrait when ShowPicture was set beforehand. Clicking selects this entry among objects tagged
 * vehicleItem and notifies the parent's SetSelectedItem. When openDetails is set, it also replaces
 * the children of the SetParent object with a new details card bound to this vehicle.
 */
using UnityEngine;

[RequireComponent( typeof( UIDragScrollView ) )]

public class VehicleItem : MonoBehaviour {
	
	public float spriteWidth = 0 ;
	public float spriteHeight = 0 ;
	
	public bool openDetails = false ;
	public GameObject details;
	
	private bool _showPicture = false ;
	public GameObject nameLabel;
	public UILabel idLabel;
	public GameObject portraitSprite;
	
	private Vehicle _vehicle;
	
	public UISprite background ;
	public UISprite selectedBackground ;
	
	// Признак выделения объекта 
	public bool _selected = false ;
	
	// Объект, содержащий данный клас ;	
	private GameObject _parent;
		
	public bool ShowPicture{
		set{
			
			_showPicture = value;
		}
		get{
			
			return _showPicture;
		}
	}
	
	public Vehicle Vehicle{
		get{
			
			return _vehicle;
		}
	}
	
	/// <summary>
	/// The setter swaps which background is visible. Writing _selected directly, as Start and
	/// ShowDetails do, does not.
	/// </summary>
	public bool Selected{
		set{
			_selected = value;
			background.gameObject.SetActive( !_selected );
			selectedBackground.gameObject.SetActive( _selected );
		}
		get{
			return _selected;
		}
	}
	
	// Задать объект облачающий данный объект 
	public void SetParent(GameObject parent){
		_parent = parent;
	}
	
	// Use this for initialization
	void Start () {
		
		this._selected = false ;
		
		Transform ct = this.transform.FindChild("Highlight");
		if( ct != null )
			ct.gameObject.SetActive( false );
		
	}
	
	public void SetVehicle( Vehicle vh ){
		
		_vehicle = vh;
		
		if( nameLabel ){
			nameLabel.GetComponent<UILabel>( ).text = vh.Name;
		}
		
		if( idLabel != null ){
			idLabel.text = "(" + _vehicle.UnitType + "-" + _vehicle.VehicleId.ToString("D2") + ")";
		}

		// ShowPicture must be set before SetVehicle, or no portrait is created.
		if( _showPicture && portraitSprite ){
			GUIHelper.Instance.CreateVehiclePortrait( vh, Vector3.one, ref portraitSprite, false );
		}
		
	}
	
	void OnClick()
	{
		ShowDetails();
	}
	
	public void ShowDetails(){
		
		GameObject[] objects = GameObject.FindGameObjectsWithTag( "vehicleItem" );
		foreach( GameObject go in objects ){
		
			VehicleItem curr = go.GetComponent<VehicleItem>( );
			
			if( curr != null ){
			
				// Every tagged entry whose vehicle equals this one's, this entry included, is
				// selected, and all the others are deselected.
				curr.Selected = ( ( Vehicle )this._vehicle == ( Vehicle )curr.Vehicle );
				
			}
			
		}
		
		this._selected = true ;
		// This needs a SetSelectedItem component on the direct parent.
		transform.parent.gameObject.GetComponent<SetSelectedItem>( ).SetItem( );
		
		if( openDetails && details != null ){
			if( _parent != null ){
				foreach( Transform t in _parent.transform ){
					Destroy( t.gameObject );
				}
			}
			
			GameObject o = Instantiate( details ) as GameObject;
			o.transform.parent = _parent.transform;
			o.transform.localScale = Vector3.one;
			o.transform.localPosition = _parent.transform.localPosition;
			o.GetComponent<VehicleInformation>( ).CurrentVehicle = _vehicle;
		}
	}
}
