/*
 * This fills a details card for an owned vehicle and handles selling it. Assigning CurrentVehicle
 * writes the name with a zero-padded id, the resale value at half price, the portrait, the
 * striping picture, the tank and crew numbers, the description and the equipment icons. The sell
 * button first checks that the player would keep another vehicle of the same role group. If so, a
 * confirm dialog shows the half-price value. Confirming removes the vehicle, destroys the card and
 * broadcasts ReInstantiateVehicleItems so vehicle lists can rebuild.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class VehicleInformation : MonoBehaviour{
	
	private Vehicle _vehicle ;
	
	public UILabel nameLabel;
	public UIPopupList statusList;
	public UILabel valueLabel;
	public GameObject portraitObject;
	public GameObject buttonSell;
	public GameObject stripingPicture;
	public UILabel tankCapacity;
	public UILabel personnelSlots;
	
	public Vehicle CurrentVehicle{
		set{
			_vehicle = value;
			SetVehicle( );
		}
		get{
			return _vehicle;
		}
	}
	
	private void SetVehicle( ){
		
		// D2 pads the id to two digits, so vehicle 7 shows as "Name (Type-07)".
		nameLabel.text = CurrentVehicle.Name + " (" + CurrentVehicle.UnitType + "-" + CurrentVehicle.VehicleId.ToString("D2") + ")";
		// The resale value is half the price, so a price of 40000 shows 20000.
		valueLabel.text = CultureFormat.GetNumberFormat( CurrentVehicle.Price * 0.5f ) + " " + Language.Get("CURRENCY_SYMBOL");
		
		GUIHelper.Instance.CreateVehiclePortrait( _vehicle, Vector3.one, ref portraitObject, true );
		
		GUIHelper.Instance.CreateStripeMenuPicture( _vehicle.Striping, stripingPicture );
		
		tankCapacity.text = CultureFormat.GetNumberFormat( _vehicle.Watertank ) + " " + Language.Get( "LITRE_SHORT" );
		
		personnelSlots.text = _vehicle.CharacterSlots.ToString( );
		
		// The description label is found by name. A BoxCollider sized to its measured text is
		// added, so a 300 x 60 text gives a 300 x 60 x 1 collider.
		Transform t = transform.FindByName( "DescriptionValueLabel", true, false );
		if( t ){
			UILabel l = t.GetComponent<UILabel>( );
			if( l != null ){
				l.text = _vehicle.Description;
				
				Vector2 size = GUIHelper.Instance.CalculateLabelSize( l );
				BoxCollider col = l.gameObject.AddComponent<BoxCollider>( );
				col.size = new Vector3( size.x, size.y, 1.0f );
			}
		}
		
		// Without EquipmentIcons, the error is logged and only the equipment icons are skipped.
		// The fields above are already filled.
		EquipmentIcons EQpics = GetComponentInChildren<EquipmentIcons>( );
		if( EQpics == null ){
			Debug.LogError( "Couldn't find script called EquipmentIcons from VehicleDetailsCard-prefab's children. This script is needed to show vehicles equipments." );
			return;
		}
		
		EQpics.AddIcons( CurrentVehicle );
		
	}
	
	// Use this for initialization
	void Start () {
		// The sell handler is hooked up in Start, not Awake.
		UIEventListener.Get( buttonSell ).onClick += SellVehicle;
	}
	
	private void SellVehicle( GameObject go ){
		
		if( !CanWeSellThisVehicle( _vehicle ) ){
			MessageWindow w = GUIHelper.Instance.CreateMessageWindow(
				Language.Get( "ERROR_MM_VEHICLES_CANNOT_SELL_VEHICLE_DEFAULT", "ErrorMessages" ),
				Language.Get( "ERROR_MM_VEHICLES_CANNOT_SELL_VEHICLE_DEFAULT_HEADLINE", "ErrorMessages" ),
				Language.Get( "ERROR_OK", "ErrorMessages" ), false );
			w.ShowMessage( true );
			return;
		}
		
		string prefix = "MM_SELL_VEHICLE_";
		string message = Language.Get( prefix + "MESSAGE", "Dialogs" );
		string headline = Language.Get( prefix + "HEADLINE", "Dialogs" );
		string yes = Language.Get( prefix + "OK", "Dialogs" );
		string no = Language.Get( prefix + "CANCEL", "Dialogs" );
		
		// "$price00" in the localized message is replaced by the same half-price value shown on
		// the card.
		message = message.Replace( "$price00", CultureFormat.GetNumberFormat( _vehicle.Price * 0.5f ) + " " + Language.Get( "CURRENCY_SYMBOL" ) );
		
		ConfirmDialog.ConfirmDialogActionDelegate d = DoSellVehicle;
		
		GUIHelper.Instance.CreateConfirmDialog( d, headline, message, yes, no );
		
	}
	
	/// <summary>
	/// This counts owned vehicles in veh's role group and allows the sale only when the count is
	/// above one. One fire engine plus one water tender gives 2, so either can be sold, while a
	/// lone ambulance gives 1 and cannot be. Types outside the three groups can always be sold.
	/// </summary>
	private bool CanWeSellThisVehicle( Vehicle veh ){
		
		List<Vehicle> vehicles = new List<Vehicle>( AssetController.Instance.PlayersVehicles );
		
		int count = 0 ;
		switch(veh.Type){
		case Vehicle.VehicleType.FireEngine:
		case Vehicle.VehicleType.WaterTender:
		case Vehicle.VehicleType.WaterCarrier:
			count = vehicles.FindAll( m =>
			                         m.Type == Vehicle.VehicleType.FireEngine ||
			                         m.Type == Vehicle.VehicleType.WaterCarrier ||
			                         m.Type == Vehicle.VehicleType.WaterTender ).Count;
			break;
			
		case Vehicle.VehicleType.Ambulance:
		case Vehicle.VehicleType.LargeAmbulance:
			count = vehicles.FindAll( m =>
			                         m.Type == Vehicle.VehicleType.LargeAmbulance ||
			                         m.Type == Vehicle.VehicleType.Ambulance ).Count;
			break;
			
		case Vehicle.VehicleType.LightRescueVehicle:
		case Vehicle.VehicleType.HeavyRescueVehicle:
			count = vehicles.FindAll( m => 
			                         m.Type == Vehicle.VehicleType.LightRescueVehicle ||
			                         m.Type == Vehicle.VehicleType.HeavyRescueVehicle ).Count;
			break;
			
		default:
			return true;
		}
		
		return count > 1 ;
	}
	
	/// <summary>
	/// This runs as the confirm dialog callback. False means the player cancelled, and nothing
	/// happens.
	/// </summary>
	private void DoSellVehicle( bool doSell ){
		if( doSell ){
			ManagementModeManager.Instance.RemoveVehicle( _vehicle );
			Destroy( this.gameObject );
			// Hack: notify parent script to reinstantiate vehicleItems 
			NGUITools.Broadcast( "ReInstantiateVehicleItems" );
		}
		
	}
	
}
