/*
 * This drives a vehicle-shop detail panel. Awake checks the inspector links, fills the fixed
 * localized labels, wires the purchase, info and striping buttons, and reads the striping cost
 * from Config. Assigning CurrentVehicle fills the name, tank value, crew-slot icons and equipment
 * icons, resets the striping to 1 and shows the vehicle. The prev and next buttons cycle _stripe
 * between 1 and the model's texture count and raise stripingChanged, which updates the sprite, the
 * price text and the 3D preview. Buying writes the chosen stripe and _totalPrice onto the vehicle
 * before passing it to ManagementModeManager.
 */
using UnityEngine;

public class PurchaseDetails : MonoBehaviour {
	
	public UILabel hireButtonLabel;
	public UILabel nameLabel;
	public UILabel purchaseLabel;
	public UILabel crewSlotLabel;
	public UILabel equipmentLable;
	public UILabel watertankLabel;
	public UILabel stripingLabel;
	public UILabel priceLabel;
	public UILabel watertankValueLabel;
	public UISprite stripingSprite;
	public GameObject portrait;
	public GameObject purchaseButton;
	public GameObject slotIconPrefab;
	public Transform slotPosition;
	public GameObject infoButton;
	
	public int slotIconWidth = 20;
		
	/// <summary>
	/// This is the current striping number, counted from 1. Stripe 1 is the default and adds no
	/// cost.
	/// </summary>
	private int _stripe = 0 ;
	private string _stripeName;
	public GameObject stripingPrev;
	public GameObject stripingNext;
	private float _basePrice;
	private float _stripePrice;
	private float _totalPrice;
	private Vehicle _vehicle;
	
	private int _minimum;
	private int _maximum;
	
	/// <summary>
	/// Handlers run in the order they were added: first the sprite and price update, then the 3D
	/// preview.
	/// </summary>
	private System.Action<PurchaseDetails> stripingChanged;
	
	private MessageWindow _messageWindow = null ;
	
	public Vehicle CurrentVehicle{
		set{
			_vehicle = value;
			SetVehicle( );
		}
		get{
			return _vehicle;
		}
		
	}
	
	/// <summary>
	/// Each failed check returns early, so no texts, button handlers, striping events or striping
	/// cost are set up for the panel.
	/// </summary>
	void Awake( ){
		
		if( hireButtonLabel == null || 
			nameLabel == null ||
			purchaseLabel == null ||
			crewSlotLabel == null ||
			equipmentLable == null ||
			watertankLabel == null ||
			stripingLabel == null ||
			priceLabel == null ||
			watertankValueLabel == null ){
			Debug.LogError( "Some of the labels are null. Drag labels to this script." );
			return;
		}
		
		if( infoButton == null ||
			purchaseButton == null ||
			stripingPrev == null ||
			stripingNext == null ){
			Debug.LogError( "Some of the buttons are null. Drag Buttons to this script." );
			return;
		}
		
		if( stripingSprite == null ){
			Debug.LogError( " Sprite is null. Drag Sprite to this script (Striping/picture/sprite)." );
			return;
		}
		
		// Set texts
		hireButtonLabel.text = Language.Get( "MM_VEHICLESHOP_PURCHASEBUTTON" );
		purchaseLabel.text = Language.Get( "MM_VEHICLESHOP_PURCHASE" );
		crewSlotLabel.text = Language.Get( "MM_VEHICLESHOP_CREW" );
		equipmentLable.text = Language.Get( "MM_VEHICLESHOP_EQUIPMENT" );
		watertankLabel.text = Language.Get( "MM_VEHICLESHOP_WATERTANK" );
		stripingLabel.text = Language.Get( "MM_VEHICLESHOP_STRIPING" );
		
		// Subscribe to events
		UIEventListener.Get( purchaseButton ).onClick += OnClickPurchaseVehicle;
		UIEventListener.Get( infoButton ).onClick += OnClickShowInfoWindow;
		UIEventListener.Get( stripingPrev ).onClick += OnClickStripingPrev;
		UIEventListener.Get( stripingNext ).onClick += OnClickStripingNext;
		
		// Striping changed event
		stripingChanged += UpdateStripingInformation;
		stripingChanged += ShowVehicleStriping ;
		
		SetLabelPositions( );
		
		NGUITools.SetActive( ManagementModeGUIManager.Instance.view3D, true );
		
		_stripePrice = Config.VehicleStripingCost ;
		
	}
	
	
	/// <summary>
	/// This uses the labels and stripingSprite that Awake checks. A null vehicle leaves the panel
	/// as it was.
	/// </summary>
	private void SetVehicle( ){
		
		if( _vehicle == null ){
			return;
		}
		
		_basePrice = _vehicle.Price;
		
		nameLabel.text = _vehicle.Name + " (" + _vehicle.UnitType + ") ";
		watertankValueLabel.text = CultureFormat.GetNumberFormat( _vehicle.Watertank ) + " " + Language.Get( "MM_VEHICLESHOP_LABELWATERTANK_LITER" );
		
		// slot icons 
		for( int i = 0; i < _vehicle.CharacterSlots; i++ ){
			GameObject slot = Instantiate( slotIconPrefab ) as GameObject;
			slot.transform.parent = slotPosition;
			slot.transform.localPosition = Vector3.zero;
			Vector3 trans = slot.transform.localPosition;
			trans.x += i * slotIconWidth;
			slot.transform.localPosition = trans;
			slot.transform.localScale = new Vector3( slotIconWidth, slotIconWidth, 1.0f );
		}
		
		// Equipment icons
		EquipmentIcons picons = GetComponentInChildren<EquipmentIcons>( );
		if( picons ){
			picons.AddIcons( _vehicle );
		}
		
		_stripe = 1;
		// D2 pads the number to two digits, so stripe 1 gives the sprite name "striping01".
		_stripeName = "striping" + _stripe.ToString( "D2" );
		
		_minimum = 1;
		// The stripe range runs from 1 to the number of textures listed for this model name.
		_maximum = AssetController.Instance.ModelTextures[ _vehicle.ModelName ].Length ;
		
		// These are called directly, not through stripingChanged, so the first price and preview
		// match stripe 1.
		ShowVehicleStriping( this );
		UpdateStripingInformation( this );
		
		ManagementModeManager.Instance.ShowVehicle( _vehicle );
		
		Debug.Log( _vehicle.ModelName );
	}
	
	void OnDestroy( ){
		Destroy( _messageWindow );
		stripingChanged -= UpdateStripingInformation;
	}
	
	private void OnClickPurchaseVehicle( GameObject go ){
		
		if( _vehicle == null ){
			return;
		}
		
		// The purchase is refused once the owned vehicles fill every slot, for example 4 slots and
		// 4 vehicles.
		if( ManagementModeManager.Instance.VehicleSlots <= AssetController.Instance.PlayersVehicles.Count ){
			ActionLog.Instance.ShowAction( Language.Get( "ACTIONMESSAGE_MM_VEHICLES_FULL_01", "ActionLog" ), ActionLog.Type.Error );
			return ;
		}
		
		// _totalPrice was last set by UpdateStripingInformation, so it already includes any
		// striping cost for this stripe.
		_vehicle.SelectStriping = _stripe ;
		_vehicle.FinalPrice = _totalPrice ;
		
		// A false result is reported to the player with the support-costs-exceeded headline.
		if( ManagementModeManager.Instance.BuyVehicle( _vehicle ) ){
			// Increase purchases  
			AssetController.Instance.Economy.IncreaseTransactionData( PlayerEconomy.TransactionType.VehiclePurchases, _vehicle.Price );
			ActionLog.Instance.ShowAction( Language.Get( "ACTIONMESSAGE_MM_VEHICLE_BOUGHT", "ActionLog" ), ActionLog.Type.Default );
		}else{
			ActionLog.Instance.ShowAction( Language.Get( "DM_ERROR_SUPPORTCOSTSEXCEEDED_HEADLINE" ), ActionLog.Type.Error );
		}
	}
	
	private void ShowVehicleStriping( PurchaseDetails details ){
		
		if( _vehicle == null ){
			return;
		}
		
		_vehicle.SelectStriping = _stripe;
		ManagementModeManager.Instance.ShowVehicle( _vehicle );
	}
	
	/// <summary>
	/// The message window is created on the first click and reused by later clicks. OnDestroy
	/// passes it to Destroy.
	/// </summary>
	private void OnClickShowInfoWindow( GameObject go ){
		NGUITools.SetActive( ManagementModeGUIManager.Instance.view3D, true );
		if( _messageWindow == null ){
			_messageWindow = GUIHelper.Instance.CreateMessageWindow( _vehicle.Description, _vehicle.Name, Language.Get( "MESSAGEWINDOW_CLOSE_BUTTON" ), true );
		}
		
		_messageWindow.ShowMessage( true );
	}
	
	/// <summary>
	/// This puts the price label 2 units to the right of the purchase label's measured width. A
	/// width of 80 puts it at x = 82.
	/// </summary>
	private void SetLabelPositions( ){
		
		Vector2 size = GUIHelper.Instance.CalculateLabelSize( purchaseLabel ) ;
		Vector3 position = priceLabel.transform.localPosition;
		position.x = size.x + 2.0f ;
		priceLabel.transform.localPosition = position ;
	}
	
	private void OnClickStripingPrev( GameObject go ){
		
		// Going back wraps at the low end: with textures 1 to 5, stepping back from 1 jumps to 5.
		_stripe = ( _stripe > _minimum ) ? _stripe - 1 : _maximum;  
		if( stripingChanged != null ){
			stripingChanged( this );
		}
	}
	
	private void OnClickStripingNext( GameObject go ){
		
		// Going forward wraps at the high end: with a maximum of 5, stepping on from 5 returns to
		// 1.
		_stripe = ( _stripe < _maximum ) ? _stripe + 1 : _minimum; 
		if( stripingChanged != null ){
			stripingChanged( this );
		}
	}
	
	/// <summary>
	/// This sets the sprite from the stripe number and recomputes _totalPrice, which the purchase
	/// step reads.
	/// </summary>
	private void UpdateStripingInformation( PurchaseDetails details ){
		
		string additionalPriceText = string.Empty;
		string __AdditionalStriping = Language.Get( "MM_VEHICLESHOP_STRIPING_LOWERCASE" );
		
		// Update stripe 
		_stripeName = "striping" + _stripe.ToString( "D2" );
		stripingSprite.spriteName = _stripeName;
				
		// Calculate prices
		_totalPrice = _basePrice;
		// Any stripe other than 1 adds the flat striping cost. A base of 1000 with a cost of 200
		// gives a total of 1200, shown as the base price plus a note of the extra.
		if( _stripe != 1 ){
			_totalPrice += _stripePrice ;
			additionalPriceText += "( + " + _stripePrice + " " + Language.Get( "CURRENCY_SYMBOL" ) + " " + __AdditionalStriping + ")";
		}
		priceLabel.text = CultureFormat.GetNumberFormat( _basePrice ) + " " + Language.Get( "CURRENCY_SYMBOL" ) + " " + additionalPriceText ;
		
		// [FF0000]…[-] is NGUI colour markup. It turns the price red when the balance cannot cover
		// the total.
		if( !AssetController.Instance.Economy.CheckBalance( _totalPrice ) ){
			priceLabel.text = "[FF0000]" + priceLabel.text + "[-]";
		}
	}
}
