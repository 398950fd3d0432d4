using System;
using UnityEngine;
/// <summary>
/// Selected vehicle card.
/// Script for setting and showing selected units
/// This script is used only on Management mode, not on maps. 
/// </summary>
public class SelectedVehicleCard : SelectedUnitCard
{
	/// <summary>
	/// Show name, or vehicle number in labelname ?
	/// </summary>
	public bool showVehicleNumber = true;


	/// <summary>
	/// Switch for using character slots
	/// This should be off when the vehicle selection is added to the management squad info boxes
	/// </summary>
	public bool useCharacterSlots = true;
	
	/// <summary>
	/// Starts at -1 so the first comparison with a real count, even zero, always triggers a slot
	/// update.
	/// </summary>
	private int _currentNumberOfCharacters = -1; /// NOTE. Needed because we are updating the character slots just once in a while.

	private int _currentNumberOfPatients = -1;

	private int _maxNumberOfCharacters;

	private int _maxNumberOfPatients;

	/// <summary>
	/// The fire truck this card belongs to.
	/// </summary>
	public FireTruck fireTruck;

	#region CharacterSlots
	
	/// <summary>
	/// The prefab of free slot.
	/// </summary>
	public GameObject freeSlotPrefab;

	/// <summary>
	/// The free patient slot prefab.
	/// </summary>
	public GameObject freePatientSlotPrefab;
	
	/// <summary>
	/// The prefab of occupied slot.
	/// </summary>
	public GameObject occupiedSlotPrefab;
	
	/// <summary>
	/// The occupied patient slot prefab.
	/// </summary>
	public GameObject occupiedPatientSlotPrefab;
	
	/// <summary>
	/// This is the parent of the slot.
	/// If freeSlot/occupiedSlot prefab width is 10. 
	/// We want 8 pixel padding sice many items. 
	/// 18/2=9 which results
	/// I+9=S+9, where I marks an icon, and S marks a slot
	/// </summary>
	public GameObject slotParent;

	/// <summary>
	/// This is the parent of the patient slots.
	/// </summary>
	public GameObject patientSlotParent;

	/// <summary>
	/// This is the a sprite telling the look new item.
	/// </summary>
	public GameObject newItem;

	private GameObject[] _slots;

	private GameObject[] _patientSlots;

	/// <summary>
	/// When creating slot, the slot should be multiplied by -1 to get it move from top to bottom,
	/// from down to up use 1
	/// </summary>
	public Vector3 slotSize;

	/// <summary>
	/// As slotSize, but for the patient slots.
	/// </summary>
	public Vector3 patientSlotSize;

	/// <summary>
	/// freeSlot sprite name.
	/// </summary>
	public string slotFree = "slot_free";
	/// <summary>
	/// occupiedSlot sprite name.
	/// </summary>
	public string slotOccupied = "slot_occupied";

	/// <summary>
	/// Sprite names for patient slot sprites.
	/// </summary>
	public string patientSlotFree = "patientslot";
	public string patientSlotOccupied = "patientslot_full";

	#endregion


	/// <summary>
	/// This determines if the name label shows vehicle number or vehicle id 
	/// When having id, can be used to identificate the vehicle
	/// </summary>
	public bool showVehicleId;
	
	private Vehicle _vehicle;
	/// <summary>
	/// Sets and Gets the current vehicle.
	/// When setting the vehicle, label and vehicle icon are updated
	/// </summary>
	/// <value>
	/// Vehicle.
	/// </value>
	public Vehicle CurrentVehicle
	{
		get{ 
			
			return _vehicle;}
		
		set{ _vehicle = value;
			

			string labelName = string.Empty;

			if(showVehicleNumber)
			{
				// Reads fireTruck, so fireTruck must be assigned before CurrentVehicle is set
				// whenever showVehicleNumber is on.
				labelName = fireTruck.GetVehicleName();
			}
			else if(showVehicleId)
			{
				labelName = _vehicle.UnitType;
			}
			else
			{
				labelName = _vehicle.Name;
			}
			SetTextToNameLabel(labelName);/// Sets vehicle name to nameLabel

			// The portrait texture is created only once; later vehicle changes keep the first
			// texture.
			if(portrait != null && portraitTexture == null)/// Sets the image of the vehicle from which this button is created
			{
				portraitTexture = GUIHelper.Instance.CreateVehicleTexture(_vehicle , new Vector3(PortraitSize.x,PortraitSize.y),portrait);
			}

			if(_tooltip != null) /// Sets the vehicle names tooltip
			{
				_tooltip.SetTooltip(gameObject ,labelName , new Vector2(25,25));
			}

			// This way we get More vehicles in one screen
			if(useCharacterSlots && ShowDetails)
			{
				SetVehicleSlots();
			}
			
		}
	}
	
	/// <summary>
	/// Start this instance. 
	/// Initial position, label and check if slot prefabs set
	/// </summary>
	void Start () 
	{
		InitialPosition = transform.position;
		
		nameLabel = transform.FindComponent<UILabel>("LabelName",false);
		
		if(useCharacterSlots)
		{
			if(freeSlotPrefab == null || occupiedSlotPrefab == null)
			{
				Debug.LogError("There is no prefabs set to this script! Please drag FreeSlot and OccupiedSlot prefabs to this script.");
			}
		}

		// Outside the management scene the card shows a water or foam meter, while inside it the
		// card shows the new-item marker instead.
		if(Application.loadedLevelName != "3_ManagementMode")
		{
			waterbar = transform.FindComponent<UISlider>("Progress Bar",false);
			_waterSupply = fireTruck.GetComponent<WaterSupply>();
			// Powder and foam tenders reuse the same bar with a different foreground sprite.
			if(_vehicle.Type == Vehicle.VehicleType.DryPowderTender || _vehicle.Type == Vehicle.VehicleType.FoamTender)
			{
				UIFilledSprite foreground = waterbar.transform.Find("Foreground").GetComponent<UIFilledSprite>();
				foreground.sprite = foreground.atlas.GetSprite("foambar_tile");
			}
			
			if(_waterSupply != null)
			{
				// Replaces any earlier waterAmountChanged handler instead of adding to it.
				_waterSupply.waterAmountChanged = UpdateWaterMeter;
				UpdateWaterMeter(_waterSupply.StartingWaterAmount);
			}
			else
			{
				NGUITools.SetActive (waterbar.gameObject, false);
			}
		}
		else
		{
			CheckNewItem();
		}

	}

	public void UpdateWaterMeter(float amount){
		
		if(_waterSupply != null)
		{
			// An infinite supply shows a full bar instead of infinity divided by infinity, which
			// would not be a number.
			if(amount == float.PositiveInfinity || _waterSupply.StartingWaterAmount == float.PositiveInfinity )
			{
				waterbar.sliderValue = 1;
			}
			else
			{
				// Example: 300 left of a starting 1200 gives a slider value of 0.25.
				waterbar.sliderValue = (amount/_waterSupply.StartingWaterAmount);
			}
		}
		else
		{
			NGUITools.SetActive (waterbar.gameObject, false);
		}
	}
	

	private void CheckNewItem()
	{
		bool isSeen = AssetController.Instance.CurrentPlayerData.IsSeenItem(_vehicle.Id);
		NGUITools.SetActive( newItem ,  !isSeen);
	}
	
	/// <summary>
	/// Sets the vehicle as seen in seen item list
	/// </summary>
	public void SetVehicleSeen()
	{
		AssetController.Instance.CurrentPlayerData.SetSeenItem(_vehicle.Id);
		NGUITools.SetActive(newItem,false);
	}


	private void UpdateSlots(FireTruck obj)
	{
		// The event is static and raised for every truck, so only this card's vehicle refreshes
		// its slots.
		if ( obj.MyVehicle == _vehicle) 
		{
			SetVehicleSlots();
		}
	}

	/// <summary>
	/// Doings on disable.
	/// </summary>
	void OnDisable()
	{
		if(useCharacterSlots)
		{
			FireTruck.UnitEnteredOrExittedVehicle -= UpdateSlots;
			FireTruck.PatientPlacedOrRemovedFromVehicle -= UpdateSlots;
		}
		HideShowVehicleSlots(false);/// This is needed for taking away extra slot (eg. vehicle that has three slots is changed to the one without additionals)
	}
	
	/// <summary>
	/// Does stuff on enable.
	/// </summary>
	void OnEnable()
	{
		// Subscriptions are paired with OnDisable so disabled cards stop receiving events.
		if(useCharacterSlots)
		{
			FireTruck.UnitEnteredOrExittedVehicle += UpdateSlots;
			FireTruck.PatientPlacedOrRemovedFromVehicle += UpdateSlots;
		}

	}	
	
	/// <summary>
	/// Sets the vehicle slots.
	/// </summary>
	void SetVehicleSlots()
	{
		_maxNumberOfCharacters = _vehicle.CharacterSlots;

		_maxNumberOfPatients = fireTruck.MaximumPatientsInVehicle;

		int supportCount = _vehicle.IsSupportUnit ? _vehicle.SupportUnitsIn : _vehicle.CharactersIn.Count;
		
		// Slots are rebuilt only when the count or the vehicle's slot count changes, which avoids
		// resetting sprites on every call.
		if(_currentNumberOfCharacters != supportCount || _slots == null || _slots.Length != _maxNumberOfCharacters)/// Had to do this, because on every frame I have to setactive false and then true. This ain't the optimal solution, but it works for now.
		{
			_currentNumberOfCharacters = supportCount;
			CreateAndUpdateCharacterSlots();
		}

		// Vehicles without patient capacity never create patient slots.
		if(_maxNumberOfPatients > 0)
		{
			int supportPatientCount = fireTruck.PatientsInVehicleAmount;
			
			if(_currentNumberOfPatients != supportPatientCount || _patientSlots == null || _patientSlots.Length != _maxNumberOfPatients)
			{
				_currentNumberOfPatients = supportPatientCount;
				CreateAndUpdatePatientSlots();
			}
		}
		HideShowVehicleSlots(true);
	}
	
	/// <summary>
	/// Creates the and update character slots.
	/// </summary>
	void CreateAndUpdateCharacterSlots()
	{
		Vector3 basePosition = slotParent.transform.position;

		// The slot array is rebuilt whenever its size differs from the vehicle's CharacterSlots
		// count.
		if(_slots != null && _slots.Length != _maxNumberOfCharacters)
		{
			foreach (GameObject slot in _slots)
			{
				if(slot != null) Destroy(slot);
			}
			_slots = null;
		}
		if(_slots == null)
		{
			_slots =  new GameObject[_maxNumberOfCharacters];
			for (int i = 0; i < _maxNumberOfCharacters; i++) 
			{
				_slots[i] = Instantiate(freeSlotPrefab) as GameObject;
				_slots[i].transform.parent = slotParent.transform;
				_slots[i].transform.position = basePosition;

				Vector3 localPosition = _slots[i].transform.localPosition;
				// Each slot is offset by slotSize.y, so a negative y stacks the slots downward.
				localPosition.y += slotSize.y * i;
				_slots[i].transform.localPosition = localPosition;
				_slots[i].transform.localScale = slotSize;

				// Depth 101 keeps the slots drawn above the card's other widgets.
				_slots[i].GetComponent<UISprite>().depth = 101;
			}
		}
		
		if(_slots != null && _slots.Length > 0)
		{
			for (int i = 0; i < _maxNumberOfCharacters; i++) 
			{
				UISprite s = _slots[i].GetComponent<UISprite>();
				// The first _currentNumberOfCharacters slots show as occupied and the rest as
				// free; the sprite is swapped only when it differs.
				if(_currentNumberOfCharacters < i+1 && s.spriteName != slotFree)
				{
					s.sprite = s.atlas.GetSprite(slotFree);
				}
				else if(_currentNumberOfCharacters > i && s.spriteName != slotOccupied)
				{
					s.sprite = s.atlas.GetSprite(slotOccupied);
				}
			}
		}
	}

	/// <summary>
	/// Creates the and update patient slots.
	/// </summary>
	void CreateAndUpdatePatientSlots()
	{
		Vector3 basePosition = patientSlotParent.transform.position;
		
		if(_patientSlots != null && _patientSlots.Length != _maxNumberOfPatients)
		{
			foreach (GameObject slot in _patientSlots)
			{
				if(slot != null) Destroy(slot);
			}
			_patientSlots = null;
		}
		if(_patientSlots == null)
		{
			_patientSlots =  new GameObject[_maxNumberOfPatients];

			Vector3 firstP = Vector3.zero;
			Vector3 secondP = Vector3.zero;

			// firstP ends as (max - 1) times patientSlotSize, the full span of the row.
			for (int j = 0; j < _maxNumberOfPatients; j++) 
			{
				if(j > 0)
				{
					firstP+=patientSlotSize;
				}
			}

			for (int i = 0; i < _maxNumberOfPatients; i++) 
			{
				_patientSlots[i] = Instantiate(freePatientSlotPrefab) as GameObject;
				// These slots are parented to slotParent rather than patientSlotParent, although
				// the base position comes from patientSlotParent.
				_patientSlots[i].transform.parent = slotParent.transform;
				_patientSlots[i].transform.position = basePosition;
				
				if(i > 0)
				{
					secondP +=patientSlotSize;
				}

				Vector3 localPosition = _patientSlots[i].transform.localPosition;
				// Subtracting half the span centres the row. Example: 3 slots of width 10 give
				// offsets of -10, 0 and 10.
				localPosition.x += secondP.x - (firstP.x/2);
				_patientSlots[i].transform.localPosition = localPosition;
				_patientSlots[i].transform.localScale = patientSlotSize;
				
				_patientSlots[i].GetComponent<UISprite>().depth = 101;
			}
		}
		
		if(_patientSlots != null && _patientSlots[0] != null)
		{
			for (int i = 0; i < _maxNumberOfPatients; i++) 
			{
				UISprite s = _patientSlots[i].GetComponent<UISprite>();
				if(_currentNumberOfPatients < i+1 && s.spriteName != patientSlotFree)
				{
					s.sprite = s.atlas.GetSprite(patientSlotFree);
				}
				else if(_currentNumberOfPatients > i && s.spriteName != patientSlotOccupied)
				{
					s.sprite = s.atlas.GetSprite(patientSlotOccupied);
				}
			}
		}
	}
	#region WaterBar
	public UISlider waterbar = null;
	private WaterSupply _waterSupply = null;
	#endregion
	#region private methods
	/// <summary>
	/// Hides the show vehicle slots.
	/// </summary>
	/// <param name='value'>
	/// If set to <c>true</c> value.
	/// </param>
	void HideShowVehicleSlots(bool value)
	{
		// The slot arrays must already exist for the current maximum counts before this runs.
		for (int i = 0; i < _maxNumberOfCharacters; i++) 
		{
				_slots[i].SetActive(value);
		}

		for (int i = 0; i < _maxNumberOfPatients; i++) 
		{
				_patientSlots[i].SetActive(value);
		}
	}
	#endregion
}
