/*
 * Places a screen-space icon over a station room and shows that room's assignment slots as
 * available over required, or a not-available text. Start builds the room handle sprite and sizes
 * the collider to it, finds the label and background, removes them for areas listed in
 * Config.AreasNotNeedingLabels, applies the global indicator state and subscribes to static game
 * events. Those events refresh the slot text, or dim the handle and turn the collider off while a
 * prop is being placed, and LateUpdate keeps the icon over the room every frame.
 */
using UnityEngine;

public class RoomIcon : MonoBehaviour{
	
	private Camera _gameCamera;
	private Camera _uiCamera;
	private StationRoom _room;
        
    private UILabel _label;
    private UISlicedSprite _background;
    private BoxCollider _collider;
    private UISprite _roomHandle;

    private bool _placingProp = false;

    public int bgPadding = 10;

    public StationRoom Room
    {
        get
        {
            return _room;
        }
        set
        {
            _room = value;
        }
    }

	// Use this for initialization
	void Awake () {
		_gameCamera = Camera.main;
		_uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);               
		
		// Added here so SetupRoomHandleIcons can size it to the handle sprite in Start.
		_collider = gameObject.AddComponent<BoxCollider>();
	}
	
	void Start () {
		
		SetupRoomHandleIcons();		
		
		_label = GetComponentInChildren<UILabel>();
		
		if(_label == null)		
		{
			Debug.LogError("Couldn't find child containing UILabel-component. UILabel is needed to show amount of slots in assignment related to room.");
		}

        _background = transform.FindComponent<UISlicedSprite>("background");

        if (_background == null)
        {
            Debug.LogError("Couldn't found UISlicedSprite called background!");
        }

        RemoveUnneededLabels();
        
        RoomIconStateChanged();
        
        // The handlers sit on static events, so they stay subscribed while the icon is hidden and
        // are removed only in OnDestroy, which lets RoomIconStateChanged show the icon again.
        RegisterEventHandlers();        
    }

    void OnDestroy()
    {
        UnregisterEventHandlers();
    }

    private void RegisterEventHandlers()
    {
        ManagementModeManager.CharacterAssignedForAJob += CharacterAssignmentChanged;
        MMCommandSystem.PropSold += PropSold;
        RoomIconHandler.RoomIconStateChanged += RoomIconStateChanged;
        PropPlacement.StartPlacingProp += DisableCollider;
        PropPlacement.StopPlacingProp += EnableCollider;        
    }

    private void UnregisterEventHandlers()
    {
        ManagementModeManager.CharacterAssignedForAJob -= CharacterAssignmentChanged;
        MMCommandSystem.PropSold -= PropSold;
        RoomIconHandler.RoomIconStateChanged -= RoomIconStateChanged;
        PropPlacement.StartPlacingProp -= DisableCollider;
        PropPlacement.StopPlacingProp -= EnableCollider;        
    }

    void PropSold(MMCommandSystem obj)
    {
        SetSlotAmmount();
    }
	
	void CharacterAssignmentChanged(ManagementModeManager obj)
	{
		SetSlotAmmount();
	}
	
	void PropPlaced (Prop prop)
	{
		SetSlotAmmount();
	}
    
    private void RemoveUnneededLabels()
    {
        bool removeBackground = false;

        for (int i = 0; i < Config.AreasNotNeedingLabels.Length; i++)
        {
            if (Config.AreasNotNeedingLabels[i] == Room.CurrentArea)
            {
                removeBackground = true;
                break;
            }
        }

        // Destroying the label and background and nulling both fields makes SetSlotAmmount return
        // at once for this room.
        if (removeBackground)
        {
            Destroy(_label.gameObject);
            _label = null;
            Destroy(_background.gameObject);
            _background = null;
        }
    }


    void SetupRoomHandleIcons()
	{        
        string handleName = null;
		
		//find child with this name
		UISprite picture = transform.FindComponent<UISprite>("Picture");
        
		// A handle is built only when no UISprite named Picture exists yet; an existing one is
		// left as is and the collider keeps its default size.
		if(picture == null)
		{
			Transform parent = transform.FindByName("Picture");
			
			//add sprite
			if(parent != null)
			{
                handleName = Room.GetRoomHandleName();

                // A room without a handle name gets no icon at all.
                if (string.IsNullOrEmpty(handleName))
                {
                    Debug.LogWarning("No room handle was found for room " + Room.name + ".");
                    // Remove this RoomIcon componen from scene.
                    Destroy(gameObject);
                    return;
                }

                _roomHandle = NGUITools.AddSprite(parent.gameObject, GUIHelper.Instance.GetAtlasByName("ManagementModeAtlas"), handleName);
                // The sprite's local scale is set to its computed size, and the collider takes the
                // same size so it covers the visible handle.
                Vector2 size = GUIHelper.Instance.CalculateSpriteSize(_roomHandle);
                Vector3 icon_size = new Vector3(size.x, size.y, 1);				
				_roomHandle.transform.localScale = icon_size;			
				_roomHandle.depth = 1;
				
				//prop placement collider matches to sprite
				_collider.size = icon_size;

                string tooltipText = Config.GetTooltipKeyForArea(_room.CurrentArea);                               
                
                if(!string.IsNullOrEmpty(tooltipText))
                {
                    string tooltip = Language.Get(tooltipText);
                    GUIHelper.Instance.CreateTooltip(gameObject, tooltip, new Vector2(0, 50));                                    
                }
				
			}
			else
			{
				Debug.LogError("Couldn't find child called 'Picture' for GameIbject RoomIcon.");
			    // Remove this RoomIcon componen from scene.
				Destroy(gameObject);
					return;
			}	
		}
	}
	
	void RoomIconStateChanged()
	{
		// Activates or deactivates the whole icon from the player's indicator setting; slot text
		// is only recalculated when the icon is shown.
		NGUITools.SetActive(gameObject, PlayerData.RoomIndicatorState);
		
		if(PlayerData.RoomIndicatorState)
		{
			SetSlotAmmount();
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if(Room == null) return;
        
		// The room's world position goes to game-camera viewport coordinates, then back to world
		// space through the UI camera, so the icon sits over the room; z is zeroed to keep it on
		// the UI plane.
		Vector3 pos = _gameCamera.WorldToViewportPoint(Room.transform.position);
		
		pos = _uiCamera.ViewportToWorldPoint(pos);		
		pos.z = 0;
        
		transform.position = pos;
	}
	
	void SetSlotAmmount()
	{			
		if(_label == null) return;						
		
		if(_room.IsRoomAvailable)
		{
			int availableSlots = 0;
			int requiredSlots = 0;			
			
			ManagementModeManager.Instance.GetSlotsForAssignmentOfRoom(_room, out availableSlots, out requiredSlots);
			
			// With 2 of 4 slots available the label reads 2/4.
			_label.text = availableSlots + "/" + requiredSlots;
			
		}
		else
		{
			_label.text = Language.Get("MM_ROOM_NOT_AVAILABLE");
		}	
		
		//resize background according to the text size
		Vector2 size = GUIHelper.Instance.CalculateLabelSize(_label);
		// The background grows by bgPadding in both directions: an 80 by 20 label with padding 10
		// gives a 90 by 30 background.
		size.x += bgPadding;
		size.y += bgPadding;

		Vector3 bg_scale = new Vector3(size.x, size.y, 1);
        _background.transform.localScale = bg_scale;
	}
	
	void OnClick()
	{
		GameObject manager = GameObject.Find("AssetManager");
		manager.GetComponent<ManagementModeManager>().SelectedRoom = Room;
		
		Debug.Log("Click room icon.");
	}
	
	void DisableCollider(PropPlacement prop)
	{		
		if(_roomHandle != null)
		{
			_roomHandle.alpha = 0.7f;
		}
		
        // While a prop is being placed the icon takes no clicks and its handle is dimmed to 70
        // percent opacity.
        _collider.enabled = false;
	}
	
	void EnableCollider(PropPlacement prop)
	{
		if(_roomHandle != null)
		{
			_roomHandle.alpha = 1f;
		}
        _collider.enabled = true;
	}
}
