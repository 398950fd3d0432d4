/*
 * Serves as a lazily created singleton that owns indicators floating over world objects. These are
 * fire bars for burning objects, water or foam meters for fire trucks and carryable objects, and
 * slot displays for main couplers. Each kind lives in its own dictionary keyed by the world object
 * and created on first use. Add, Create and Get build an indicator from a prefab once and then
 * reuse it, Update moves each indicator to its object's screen point every frame, and Remove
 * destroys it. Settings and hotkey changes of the fire indicator state are relayed to
 * FireIndicator instances through a static event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GUIActionMode : MonoBehaviour 
{
	#region events
	/// <summary>
	/// Raised after the fire indicator state changes, from either the settings event or the hotkey,
	/// and each FireIndicator toggles its own GameObject in response.
	/// </summary>
	public static event Action FireIndicatorStateChanged;
	#endregion
	
	#region Internal
	/// <summary>
	/// Serializable so the public commandIcons list can be edited in the inspector, and the
	/// parameterless constructor gives a new entry an empty image name.
	/// </summary>
	[Serializable]
	public class CommandTypeImageStringPair
	{
		public Unit.CommandType commandType;
		public string imageName;
		
		public CommandTypeImageStringPair()
		{
			imageName = string.Empty;
		}
		
		public CommandTypeImageStringPair( Unit.CommandType commandType, string imageName )
		{
			this.commandType = commandType;
			this.imageName = imageName;
		}
	}
	#endregion

	#region Public

	public float verticalMargin;
	
	public float horizontalMargin;
	
	public float itemMargin;
	
	public float arrowMargin;
	
	public Vector2 tooltipOffset = new Vector2( 60f, 0 );
	
	public UIPanel contextPanel;
	
	public GameObject prefabHolder;
	
	#endregion
	#region Private
	
	private Dictionary<BurningObject, FireIndicator> _fireIndicators;
	private Dictionary<FireTruck, WaterIndicator> _waterTankIndicators;
	private Dictionary<CarryableObject, WaterIndicator> _carryableWaterTankIndicators;
	private Dictionary<MainCoupler, MainCouplerIndicator> _mainCouplerIndicators;
	
	#endregion
	
	#region Editor variables
	
	public GameObject waterTankIndicatorPrefab;
	
	public GameObject fireIndicatorPrefab;
	
	public GameObject mainCouplerIndicatorPrefab;
	
	public List<CommandTypeImageStringPair> commandIcons;
	
	#endregion
	
	#region 
	
	private static GUIActionMode _instance;
	public static GUIActionMode Instance
	{
		get
		{
			// Returns the cached instance if there is one. Otherwise, if the NGUI main camera
			// exists, it loads the GUI/UnitContextMenu prefab, parents it to that camera at zero
			// offset and unit scale, and runs Initialize once. With no camera it returns null.
			if(_instance != null)
			{
				return _instance;
			}
			
			if (UICamera.mainCamera)
			{
				Transform cameraTransform = UICamera.mainCamera.transform;
				
				var go = Instantiate(Resources.Load("GUI/UnitContextMenu")) as GameObject;
				go.name = "UnitContextMenu";
				go.transform.parent = cameraTransform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				
				_instance = go.GetComponent<GUIActionMode>();
				_instance.Initialize();
				
				return _instance;
			}
			
			return null;
		}
	}
	
	public void Initialize()
	{
		// Spawns the prefabHolder object and subscribes to the settings and hotkey events, which
		// OnDestroy later removes.
		Instantiate( prefabHolder );
		RegisterEventHandlers();
	}
	#endregion
	
	#region Event things
	void OnDestroy()
	{
		UnregisterEventHandlers();
	}
	
	void UnregisterEventHandlers ()
	{
		Settings.FireIndicatorStateChanged -= HandleFireIndicatorStateChanged;
		ActionModeGui.FireIndicatorKeyPressed -= HandleFireIndicatorKeyPressed;
	}

	void RegisterEventHandlers ()
	{
		Settings.FireIndicatorStateChanged += HandleFireIndicatorStateChanged;
		ActionModeGui.FireIndicatorKeyPressed += HandleFireIndicatorKeyPressed;
	}
	
	void HandleFireIndicatorKeyPressed ()
	{
		// Flips the stored state before raising the event, so listeners reading
		// PlayerData.FireIndicatorState see the new value.
		PlayerData.ToggleFireIndicatorState ();
		
		if (FireIndicatorStateChanged != null)
		{
			FireIndicatorStateChanged ();
		}
	}

	void HandleFireIndicatorStateChanged ()
	{
		// Only forwards the notification without touching PlayerData.
		if (FireIndicatorStateChanged != null)
		{
			FireIndicatorStateChanged ();
		}
	}
	#endregion
	#region GameObjects
	public string GetImageNameForCommandType(Unit.CommandType commandType)
	{
		if(commandIcons == null)
		{
			return null;
		}
		
		// Linear search over the inspector list where the first matching pair wins. Null comes
		// back when the list is missing or nothing matches.
		foreach(CommandTypeImageStringPair p in commandIcons)
		{
			if(p.commandType == commandType)
			{
				return p.imageName;
			}
		}

		return null;
	}
	
	public void AddWaterTankIndicator(FireTruck truck)
	{
		if (_waterTankIndicators == null)
		{
			_waterTankIndicators = new Dictionary<FireTruck, WaterIndicator> ();
		}
		
		// A truck keeps one indicator while it stays in the map, and calling again for a known
		// truck only reactivates a disabled indicator.
		if (!_waterTankIndicators.ContainsKey (truck))
		{
			var go = Instantiate (waterTankIndicatorPrefab) as GameObject;
			var indicator = go.GetComponent<WaterIndicator> ();
			indicator.InitializeWaterIndicator (truck.WaterSupply);
			
			go.transform.parent = contextPanel.transform.parent;
			go.transform.localScale = Vector3.one;
			
			// If the truck is a foam tank, color the water meter with red
			if( truck.MyVehicle.Type == Vehicle.VehicleType.DryPowderTender ||
				truck.MyVehicle.Type == Vehicle.VehicleType.FoamTender)
			{
				// Swaps the foreground sprite of the filled bar, found by child name, for the foam
				// tile.
				var fg = go.transform.FindComponent<UIFilledSprite>( "Foreground", true );
				fg.sprite = fg.atlas.GetSprite( "foam_indicator_tile");
			}
			
			_waterTankIndicators.Add (truck, indicator);
		}
		else if (!_waterTankIndicators[truck].gameObject.activeSelf)
		{
			NGUITools.SetActive (_waterTankIndicators[truck].gameObject, true);
		}
	}
	
	public void AddWaterTankIndicator(CarryableObject carryableObject)
	{
		if (_carryableWaterTankIndicators == null)
		{
			_carryableWaterTankIndicators = new Dictionary<CarryableObject, WaterIndicator> ();
		}
		
		if (!_carryableWaterTankIndicators.ContainsKey (carryableObject))
		{
			var go = Instantiate (waterTankIndicatorPrefab) as GameObject;
			var indicator = go.GetComponent<WaterIndicator> ();
			// Follows the same flow as the truck overload but skips the foam tile, and initializes
			// the indicator with the object itself.
			indicator.InitializeWaterIndicator (carryableObject);
			
			go.transform.parent = contextPanel.transform.parent;
			go.transform.localScale = Vector3.one;
			
			_carryableWaterTankIndicators.Add (carryableObject, indicator);
		}
		else if (!_carryableWaterTankIndicators[carryableObject].gameObject.activeSelf)
		{
			NGUITools.SetActive (_carryableWaterTankIndicators[carryableObject].gameObject, true);
		}
	}

	public FireIndicator CreateFireIndicator (BurningObject burningObject)
	{
		if (_fireIndicators == null)
		{
			_fireIndicators = new Dictionary<BurningObject, FireIndicator> ();
		}
		
		if (!_fireIndicators.ContainsKey (burningObject))
		{
			var go = Instantiate (fireIndicatorPrefab) as GameObject;
			var fireInd = go.GetComponent<FireIndicator> ();
			// Reparenting keeps world scale, so local scale is reset to one afterwards.
			fireInd.transform.parent = contextPanel.transform.parent;
			fireInd.transform.localScale = Vector3.one;
			
			_fireIndicators.Add (burningObject, fireInd);
			return fireInd;
		}

		// Unlike the water methods, an existing fire indicator is returned without being
		// reactivated.
		return _fireIndicators[burningObject];
	}
	
	public void UpdateFireIndicator (BurningObject burningObject, float amount)
	{
		// Throws if the map is null or the object has no indicator yet, so CreateFireIndicator
		// must run first.
		_fireIndicators[burningObject].SetProgressBarValue (amount);
	}
	
	public void DisableFireIndicator (BurningObject burningObject)
	{
		if (_fireIndicators != null && _fireIndicators.ContainsKey (burningObject) &&
			_fireIndicators[burningObject].gameObject.activeSelf)
		{
			NGUITools.SetActive (_fireIndicators[burningObject].gameObject, false);
		}
	}
	
	void Update ()
	{
		if (_fireIndicators != null)
		{
			foreach (var burningObject in _fireIndicators.Keys)
			{
				// A destroyed BurningObject compares equal to null through Unity's equality while
				// it is still a key. Its indicator is removed, and the loop breaks because the
				// dictionary was just modified. Other destroyed keys wait for later frames, and
				// the remaining fire indicators are not moved this frame.
				if (burningObject == null)
				{
					DestroyFireindicator( burningObject );
					break;
				}
				
				// WorldToScreenPoint gives pixel coordinates, with z as the distance from the
				// camera, and the result is assigned directly as the local position.
				_fireIndicators[burningObject].transform.localPosition = Camera.main.WorldToScreenPoint (burningObject.transform.position);
			}
		}
		
		if (_waterTankIndicators != null)
		{
			foreach (var indicatorObject in _waterTankIndicators.Keys)
			{
				_waterTankIndicators[indicatorObject].transform.localPosition = Camera.main.WorldToScreenPoint (indicatorObject.transform.position);
			}
		}
		
		if (_mainCouplerIndicators != null)
		{
			foreach (var indicatorObject in _mainCouplerIndicators.Keys)
			{
				_mainCouplerIndicators[indicatorObject].transform.localPosition = Camera.main.WorldToScreenPoint (indicatorObject.transform.position);
			}
		}
		
		if ( _carryableWaterTankIndicators != null )
		{
			foreach( var indicatorObject in _carryableWaterTankIndicators.Keys )
			{
				_carryableWaterTankIndicators[indicatorObject].transform.localPosition = Camera.main.WorldToScreenPoint( indicatorObject.transform.position );
			}
		}
	}
	
	void DestroyFireindicator(BurningObject burningObject)
	{
		// The ContainsKey guard makes a second call for the same key do nothing.
		if(_fireIndicators.ContainsKey ( burningObject ))
		{
			Destroy (_fireIndicators[burningObject].gameObject);
			_fireIndicators.Remove (burningObject);
		}
	}


	
	public MainCouplerIndicator GetMainCouplerIndicator (MainCoupler mainCoupler)
	{
		if (_mainCouplerIndicators == null)
		{
			_mainCouplerIndicators = new Dictionary<MainCoupler, MainCouplerIndicator> ();
		}
		
		// Returns the cached indicator for a known coupler, and otherwise builds one from the
		// prefab and stores it.
		if (_mainCouplerIndicators.ContainsKey (mainCoupler))
		{
			return _mainCouplerIndicators[mainCoupler];
		}
		
		var go = Instantiate (mainCouplerIndicatorPrefab) as GameObject;
		go.transform.parent = contextPanel.transform.parent;
		go.transform.localScale = Vector3.one;

		var indicator = go.GetComponent<MainCouplerIndicator> ();

		_mainCouplerIndicators[mainCoupler] = indicator;
		return indicator;
	}

	public void RemoveWaterIndicator (CarryableObject carryableObject)
	{
		if (_carryableWaterTankIndicators != null && _carryableWaterTankIndicators.ContainsKey(carryableObject))
		{
			Destroy (_carryableWaterTankIndicators[carryableObject].gameObject);
			// The entry is cleared and then removed, and Destroy itself takes effect only at the
			// end of the frame.
			_carryableWaterTankIndicators[carryableObject] = null;
			_carryableWaterTankIndicators.Remove (carryableObject);
		}
	}

	public void RemoveWaterIndicator (FireTruck truck)
	{
		if (_waterTankIndicators != null && _waterTankIndicators.ContainsKey (truck))
		{
			Destroy (_waterTankIndicators[truck].gameObject);
			_waterTankIndicators[truck] = null;
			_waterTankIndicators.Remove (truck);
		}
	}
	
	public void RemoveMainCouplerIndicator (MainCoupler mainCoupler)
	{
		if (_mainCouplerIndicators != null && _mainCouplerIndicators.ContainsKey(mainCoupler))
		{
			Destroy (_mainCouplerIndicators[mainCoupler].gameObject);
			_mainCouplerIndicators[mainCoupler] = null;
			_mainCouplerIndicators.Remove (mainCoupler);
		}
	}
	
	public void DisableWaterIndicator (FireTruck truck)
	{
		if (_waterTankIndicators != null && _waterTankIndicators.ContainsKey (truck))
		{
			// Disabling only hides the indicator. It stays in the map, Update keeps positioning
			// it, and AddWaterTankIndicator reactivates it.
			NGUITools.SetActive (_waterTankIndicators[truck].gameObject, false);
		}
	}
	
	public void DisableWaterIndicator (CarryableObject carryableObject)
	{
		if (_carryableWaterTankIndicators != null && _carryableWaterTankIndicators.ContainsKey (carryableObject))
		{
			NGUITools.SetActive (_carryableWaterTankIndicators[carryableObject].gameObject, false);
		}
	}
	
	public void UpdateWaterMeter (FireTruck truck, float amount)
	{
		if (_waterTankIndicators != null && _waterTankIndicators.ContainsKey (truck))
		{
			_waterTankIndicators[truck].SetProgressBarValue (amount);
		}
	}

	public void UpdateWaterMeter (CarryableObject carryableObject, float amount)
	{
		if (_carryableWaterTankIndicators != null && _carryableWaterTankIndicators.ContainsKey (carryableObject))
		{
			_carryableWaterTankIndicators[carryableObject].SetProgressBarValue (amount);
		}
	}
	
	public bool IsWaterIndicatorActive (FireTruck truck)
	{
		if (_waterTankIndicators != null && _waterTankIndicators.ContainsKey (truck))
		{
			// Returns false both when the truck has no indicator and when its indicator is hidden.
			return _waterTankIndicators[truck].gameObject.activeSelf;
		}

		return false;
	}

	public bool IsWaterIndicatorActive (CarryableObject carryableObject)
	{
		if ( _carryableWaterTankIndicators != null && _carryableWaterTankIndicators.ContainsKey (carryableObject))
		{
			return _carryableWaterTankIndicators[carryableObject].gameObject.activeSelf;
		}

		return false;
	}

	#endregion
}
