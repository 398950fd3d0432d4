/*
 * Loaded as one shared ScriptableObject asset, this class holds inspector-assigned atlases and
 * prefabs and builds NGUI elements from them: portrait sprites and textures, floating texts, icons
 * and buttons, tooltips, and message, confirm, info and promotion windows. Callers reach it
 * through Instance, which loads the asset from Resources on first use. Floating elements are
 * parented to the transforms set through the Floating…Parent properties, so those must be assigned
 * before creation or instances land at the scene root. Floating character names are kept in a
 * dictionary keyed by character so their tooltips can be rebuilt or the objects destroyed later.
 * Both promotion builders share the imageSprite field and stack their content widgets vertically
 * before resizing the background.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GUIHelper : ScriptableObject {
    public delegate void ClosePanel(GameObject go);
    /// <summary>
    /// Cached asset returned by Instance; null until the first access loads it.
    /// </summary>
    private static GUIHelper _instance;
    /// <summary>
    /// Atlas for CreateCharacterPortrait sprites (named by each character's PathToPortrait) and for
    /// support character pictures.
    /// </summary>
    public UIAtlas characterPortraits;
    /// <summary>
    /// Atlas for CreateVehiclePortrait and for support vehicle pictures.
    /// </summary>
    public UIAtlas vehiclePortraits;
    /// <summary>
    /// Atlas used by CreateAvailableVehiclePortrait, which also assigns it to the sprite again
    /// after creation.
    /// </summary>
    public UIAtlas availableVehiclePortraits;
    /// <summary>
    /// Atlas that CreatePropPortrait takes the named icon from.
    /// </summary>
    public UIAtlas propPortraits;
    /// <summary>
    /// Must carry a FloatingText component; otherwise CreateFloatingText destroys the new instance
    /// and returns null.
    /// </summary>
    public GameObject floatingTextPrefab;
    /// <summary>
    /// Used only by the obsolete CreateTooltip overload and must carry a Tooltip component.
    /// </summary>
    public GameObject tooltipPrefab;
    /// <summary>
    /// Must carry MessageWindow and UIAnchor components for CreateMessageWindow.
    /// </summary>
    public GameObject messageWindowPrefab;
    /// <summary>
    /// CreateConfirmDialog logs an error and returns null while this is unset.
    /// </summary>
    public GameObject confirmDialogPrefab;
    public GameObject infoboxPrefab;
    public GameObject articlePrefab;
	public Vector3 tooltipOffset; //tooltip
	/// <summary>
	/// Applied to the unlock label of CreatePromotionWindowItem when the vehicle is a reward.
	/// </summary>
	public Color rewardTextColor; //promotion window
    /// <summary>
    /// Searched by GetAtlasByName; promotion windows and rank/stripe pictures look up
    /// "ManagementModeAtlas" and "AvailableVehiclesAtlas" here.
    /// </summary>
    public UIAtlas[] atlases;
    /// <summary>
    /// Offset passed to the tooltip of every floating character name, both when created and when
    /// updated.
    /// </summary>
    public Vector2 characterTooltipOffset = Vector2.zero;
    	
	private Transform _floatingTextParent;
	/// <summary>
	/// One floating name object per character. Dictionary.Add throws on a second entry for the same
	/// character, so an entry must be removed or cleared before the name is added again.
	/// </summary>
	private Dictionary<Character, GameObject> _floatingTexts = new Dictionary<Character, GameObject>();
	/// <summary>
	/// Created lazily by the obsolete CreateTooltip overload; maps each target to the Tooltip most
	/// recently made for it.
	/// </summary>
	private Dictionary<GameObject, Tooltip> _tooltips;
	
	/// <summary>
	/// Image of the last promotion window built; both promotion builders destroy it before adding a
	/// new one.
	/// </summary>
	private UISprite imageSprite;
	
    /// <summary>
    /// When unset, CreateFloatingIcon returns null without creating anything.
    /// </summary>
    public GameObject floatingIconPrefab;
    private Transform _floatingIconParent;
	
    private int _iconExpiryTime; //in rooms
	
	private Transform _floatingButtonParent;
	
	private Transform _floatingRoomIconParent;
    public Transform FloatingRoomIconParent
    {
        get { return _floatingRoomIconParent; }
        set { _floatingRoomIconParent = value; }
    }
	
	/// <summary>
	/// Parent assigned to every instance made by CreateFloatingText.
	/// </summary>
	public Transform FloatingTextParent
	{
		get {return _floatingTextParent;}
		set {_floatingTextParent = value;}
	}
	
    /// <summary>
    /// Parent assigned to every instance made by CreateFloatingIcon.
    /// </summary>
    public Transform FloatingIconParent
    {
        get { return _floatingIconParent; }
        set { _floatingIconParent = value; }
    }
	/// <summary>
	/// Parent assigned to every instance made by CreateFloatingButton.
	/// </summary>
	public Transform FloatingButtonParent
    {
        get { return _floatingButtonParent; }
        set { _floatingButtonParent = value; }
    }

    public int IconExpiryTime
    {
        get { return _iconExpiryTime; }
        set { _iconExpiryTime = value; }
    }

	/// <summary>
	/// Loads the asset from the "Scriptable Objects/GUIHelper" Resources path on first access and
	/// caches it. When no such asset exists the load yields null, so each later access tries the
	/// load again.
	/// </summary>
	public static GUIHelper Instance
	{
		get
		{	
			if (_instance == null)
			{
                _instance = (GUIHelper)Resources.Load("Scriptable Objects/GUIHelper", typeof(GUIHelper));
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// The character list that CreateCharacterPortrait checks Ids against.
	/// </summary>
	public List<Character> GetAllCharacters()
	{
		return AssetController.Instance.AllCharachters;
	}
	public List<Character> GetHiredCharacters()
	{
		return AssetController.Instance.PlayersCharacters;
	}
	
	/// <summary>
	/// The vehicle list that both vehicle portrait builders check Ids against.
	/// </summary>
	public List<Vehicle> GetAllVehicles()
	{
		return AssetController.Instance.AllVechicles;
	}
	
	public List<Vehicle> GetBoughtVehicles()
	{
		return AssetController.Instance.PlayersVehicles;
	}
	
	public float GetFunds()
	{
		return AssetController.Instance.Economy.CheckBalance();
	}
	
	//UI
	public UISprite CreateCharacterPortrait(Character character, Vector3 size, ref GameObject go)
	{
        if (GetAllCharacters().Exists(cha => (cha.Id == character.Id)) && go != null)
		{
            UISprite sprite;
            //reuse the existing sprite child if the gameobject already has one
            if (go.transform.childCount > 0 && go.transform.GetChild(0).name == "Sprite")
            {
                sprite = go.transform.GetChild(0).GetComponent<UISprite>();
            }
            else
            {
                sprite = NGUITools.AddSprite(go, characterPortraits, character.PathToPortrait);
            }
            sprite.transform.localScale = size;
			Vector3 temp = go.transform.localPosition;
			temp.z = -5.5f;
			go.transform.localPosition = temp;
			return sprite;
		}
		return null;
	}

	// Portrait sizes in pixels.
	public enum PortraitSize { S_80 = 80 }

	// The portrait sprite is the given size times the pixel size.
	public UISprite CreateCharacterPortrait(Character character, Vector3 size, GameObject go, PortraitSize portraitSize)
	{
		float pixels = (float)portraitSize;
		return CreateCharacterPortrait(character, new Vector3(size.x * pixels, size.y * pixels, size.z), ref go);
	}

    /// <summary>
    /// Adds a new sprite on every call, without the list or null checks of the portrait builders,
    /// and sets the object's z to -1.
    /// </summary>
    public void CreatePropPortrait(string propIconName, Vector3 size, ref GameObject go)
    {
        UISprite sprite = NGUITools.AddSprite(go, propPortraits, propIconName);
        sprite.transform.localScale = size;
        Vector3 temp = go.transform.localPosition;
        temp.z = -1.0f;
        go.transform.localPosition = temp;

    }

    /// <summary>
    /// Pixel size of the sprite's region. outerUV is a fraction of the texture, so a width of 0.25
    /// on a 512-pixel texture gives 128. Abs keeps flipped UV rects positive. Returns (0, 0) when
    /// the main texture is not a Texture2D.
    /// </summary>
    public Vector2 CalculateSpriteSize(UISprite sprite)
    {
        int width = 0;
        int height = 0;
        Texture2D tex = sprite.mainTexture as Texture2D;

        if (tex != null)
        {
            width = Mathf.RoundToInt( Mathf.Abs(sprite.outerUV.width * tex.width));
            height = Mathf.RoundToInt(Mathf.Abs(sprite.outerUV.height * tex.height));
        }
        
        return new Vector2((float)width, (float)height);
    }

    /// <summary>
    /// Widget size in parent units: relativeSize times local scale, so relativeSize (2.5, 1) with
    /// scale (20, 20) gives (50, 20). z is ignored.
    /// </summary>
    public Vector2 CalculateWidgetSize(UIWidget widget)
    {
        Vector2 size = widget.relativeSize;
        size.x *= widget.cachedTransform.localScale.x;
        size.y *= widget.cachedTransform.localScale.y;
        return size;
    }

    /// <summary>
    /// Picks PortraitBig or Portrait by the big flag. The object's z is reduced by 5.5 relative to
    /// its current value, so each call on the same object moves it further back: 0, then -5.5, then
    /// -11.
    /// </summary>
    public UISprite CreateVehiclePortrait(Vehicle vehicle, Vector3 size, ref GameObject go, bool big)
	{
		if (GetAllVehicles().Exists(veh => (veh.Id == vehicle.Id)) && go != null)
		{
			string portraitString = string.Empty;
			if (big)
			{
				portraitString = vehicle.PortraitBig;
			}
			else
			{
				portraitString = vehicle.Portrait;
			}
            UISprite sprite = NGUITools.AddSprite(go, vehiclePortraits, portraitString);
			sprite.transform.localScale = size;
			Vector3 temp = go.transform.localPosition;
			temp.z -= 5.5f;
			go.transform.localPosition = temp;
			return sprite;
		}
		return null;
	}

    public UITexture CreateVehicleTexture(Vehicle vehicle, Vector3 size, GameObject go)
    {
        return this.CreateUITexture(vehicle.PortraitTexture, size, go);
    }

    public UITexture CreateCharacterTexture(Character charecter, Vector3 size, GameObject go)
    {
        return this.CreateUITexture(charecter.PortraitTexture, size, go);
    }

    public UITexture CreateSupportCharacterTexture(SupportCharacter charecter, Vector3 size, GameObject go)
    {
        return this.CreateUITexture(charecter.PortraitTexture, size, go);
    }

    /// <summary>
    /// Adds the UITexture to go itself, not a child. The object's scale becomes size and its
    /// position is reset to (0, 0, -5.5), dropping any earlier x and y.
    /// </summary>
    public UITexture CreateUITexture(Texture2D texture, Vector3 size, GameObject go)
    {
        UITexture tex = go.AddComponent<UITexture>();
        go.transform.localScale = size;
        Vector3 temp = Vector3.zero;
        temp.z = -5.5f;
        go.transform.localPosition = temp;
        tex.mainTexture = texture;
        return tex;
    }
	
	/// <summary>
	/// Same flow as CreateVehiclePortrait but uses the available-vehicles atlas, then sets atlas
	/// and spriteName explicitly on the new sprite.
	/// </summary>
	public UISprite CreateAvailableVehiclePortrait(Vehicle vehicle, Vector3 size, ref GameObject go, bool big)
	{
		if (GetAllVehicles().Exists(veh => (veh.Id == vehicle.Id)) && go != null)
		{
			string portraitString = string.Empty;
			if (big)
			{
				portraitString = vehicle.PortraitBig;
			}
			else
			{
				portraitString = vehicle.Portrait;
			}
			
            UISprite sprite = NGUITools.AddSprite(go, availableVehiclePortraits, portraitString);
			sprite.atlas = availableVehiclePortraits;
			sprite.spriteName = portraitString;
			sprite.transform.localScale = size;
			Vector3 temp = go.transform.localPosition;
			temp.z -= 5.5f;
			go.transform.localPosition = temp;
			return sprite;
		}
		return null;
	}
	
	
	/// <summary>
	/// Returns a world position only when all three hold: the character is among the player's
	/// characters (matched by reference, not Id), the "3_ManagementMode" scene is loaded, and an
	/// object named "AssetManager" exists. Every other case returns null.
	/// </summary>
	public Vector3? GetCharactersPosition(Character character)
	{
		//try to find character from all bought characters
		if (AssetController.Instance.PlayersCharacters.Find(characterToFind => (characterToFind == character)) != null)
		{
			//found
			if (Application.loadedLevelName == "3_ManagementMode")
			{
				GameObject camera = GameObject.Find("AssetManager");
				if (camera != null)
				{
					ManagementModeManager manager = camera.GetComponent<ManagementModeManager>();
					return manager.GetFiremanObjectByCharacter(character).transform.position;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns null when the prefab or target is missing. Adds a FloatingIcon component when the
	/// prefab has none.
	/// </summary>
	public GameObject CreateFloatingIcon(string spriteName, GameObject target, Vector3 size)
	{
		if(floatingIconPrefab == null || target == null) return null;
		
		GameObject ins = (GameObject)GameObject.Instantiate(floatingIconPrefab);
		ins.transform.parent = FloatingIconParent;
		ins.transform.localScale = size;
		
		FloatingIcon floating = ins.GetComponent<FloatingIcon>();
		if(floating == null)
		{
			floating = ins.AddComponent<FloatingIcon>();
			
			if(floating == null)
			{
				Debug.LogError("FloatingIconPrefab doesn't contain FloatingIcon script! Are you sure you are using right prefab?");
				GameObject.Destroy(ins);
				return null;
			}
		}
		
		// Active is set only after SpriteName and Target are assigned.
		floating.SpriteName = spriteName;
		floating.Target = target;
		floating.Active = true;
		
		return ins;
	}
	
	/// <summary>
	/// Creates a floating label that follows target. Type is always forced to Constant.
	/// </summary>
	public GameObject CreateFloatingText(string text, GameObject target, Color color, Vector3 size, UILabel.Effect effect)
	{
		GameObject ins = (GameObject)GameObject.Instantiate(floatingTextPrefab);
		ins.transform.parent = FloatingTextParent;
		ins.transform.localScale = size;
		
		FloatingText floating = ins.GetComponent<FloatingText>();
		if(floating == null)
		{
			Debug.LogError("FloatingTextPrefab doesn't contain FloatingText-script! Are you sure you are using right prefab?");
			GameObject.Destroy(ins);
			return null;
		}
		
		floating.Text = text;
		floating.Target = target;
		floating.TextColor = color;
		floating.Effect = effect;
		floating.Type = FloatingText.FloatingType.Constant;
		floating.Active = true;
		
        //hide the text if neccessary
        NGUITools.SetActive(ins, PlayerData.FloatingTextsState);


		return ins;
		
	}
	
	/// <summary>
	/// The prefab is chosen by name from PrefabHolder rather than from a field on this asset.
	/// </summary>
	public GameObject CreateFloatingButton(string name, string text, GameObject target, Vector3 size, Vector3 offset)
	{
		GameObject prefab = PrefabHolder.Instance.GetManagementModeButtonPrefab(name);
		GameObject ins = (GameObject)GameObject.Instantiate(prefab);
		ins.transform.parent = FloatingButtonParent;
		ins.transform.localScale = size;
		
		FloatingButton floating = ins.GetComponent<FloatingButton>();
		if(floating == null)
		{
			Debug.LogError("FloatingButtonPrefab doesn't contain FloatingButton-script! Are you sure you are using right prefab?");
			GameObject.Destroy(ins);
			return null;
		}
		
		// An empty or null text keeps whatever label text the prefab already has.
		if(!string.IsNullOrEmpty(text)) floating.Text = text;
		floating.Target = target;
		floating.Offset = offset;
		floating.Active = true;
		
	
		return ins;
	}
	
	/// <summary>
	/// Builds a floating short name plus a hover tooltip carrying the full name and current
	/// assignment, and registers the object for this character. FirstName must be non-empty because
	/// its first character is indexed. A first name starting with 'K' shows "K. " followed by the
	/// last name.
	/// </summary>
	public GameObject AddFloatingNameForCharacter(Character character, GameObject target, Color color, Vector3 size, UILabel.Effect effect)
	{
		//show the first letter with first added dot and add last name
		string name = character.FirstName[0] + ". " + character.LastName;
		
		GameObject go = CreateFloatingText(name, target, color, size, effect);
		
		int tooltipMaxWidth = 150;
		
		string text = character.FirstName + " " + character.LastName;
        // The tooltip's second line is the localized assignment label, then ": ", then the
        // assignment name from AssetController.
        text += "\n" + Language.Get("MM_CHARACTER_TOOLTIP_ASSIGNMENT") + ": " + AssetController.Instance.GetAssignmentName(character.CurrentAssignment);
        
        this.CreateTooltip(go, text, characterTooltipOffset, null, tooltipMaxWidth);
		
        _floatingTexts.Add(character, go);

        return go;
	}
    
    /// <summary>
    /// Literal text "N/A" suppresses the tooltip entirely. An existing ShowTooltip on target is
    /// reused, so calling again replaces the tooltip data instead of adding a component. Null
    /// offset and margin become zero.
    /// </summary>
    public void CreateTooltip(
        GameObject target, 
        string text, 
        Vector2? offset = null,
        Vector2? extraMargin = null, 
        int maxWidth = 0,
        bool followMouse = false
        ){
    
        if (text == "N/A") return;
        
        ShowTooltip showTooltip = target.GetComponent<ShowTooltip>();
        if (showTooltip == null)
        {
            showTooltip = target.AddComponent<ShowTooltip>();
        }

        if (offset == null) offset = Vector2.zero;
        if (extraMargin == null) extraMargin = Vector2.zero;
    	
        
        showTooltip.SetTooltip(
            target,
            text,
            (Vector2)offset,
            extraMargin,
            maxWidth,
            followMouse
        );
        
    
    }
    
    
	/// <summary>
	/// Creates a <see cref="Tooltip"/> script with <see cref="HoverInfluencer"/> script added to <paramref name="target"/> and shows <paramref name="text"/> as the tooltips text.
	/// 
	/// Note that we should use the ShowTooltip script instead of this! Call ShowTooltip.SetTooltip and you are done
	/// </summary>
	/// <param name='target'>
	/// GameObject to attach the tooltip to
	/// </param>
	/// <param name='text'>
	/// Text that is used for setting the tooltips text
	/// </param>
	/// <param name='maxWidth'>
	/// Tooltip's maximum width. If zero or less, tooltip's width will be calculated from its text.
	/// </param>
	/// <param name='offset'>
	/// Offset to tooltip's texts position. This is used in correcting the tooltip's position if necessary.
	/// </param>
	/// <param name='extraMargin'>
	/// Add more space between convex border and the tooltip's text. Optional, default vaule is Vector.zero.
	/// </param>
	/// <param name='root'>
	/// Tooltip's parent transform. Optional; by default set to null. Specify if you wish the tooltip to be a child of some gameobject other than target.
	/// </param>
	[System.Obsolete("This method is obsolete; instead, add ShowTooltip-script to the GameObject you want to add a tooltip to and call SetTooltip()-method with proper attributes. Alternatively you can drag SetTooltipData-script to any GameObject and set tooltip data to the script from the editor.")]
	public GameObject CreateTooltip(GameObject target, string text, int maxWidth, Vector3 offset, Vector2? extraMargin = null, Transform root = null)
	{
		// Inside the obsolete overload, a null margin becomes zero before it is cast back to
		// Vector2 below.
		if(extraMargin == null) extraMargin = Vector2.zero;
		
		GameObject ins = (GameObject)GameObject.Instantiate(tooltipPrefab);
		
		Tooltip tip = ins.GetComponent<Tooltip>();
		if(tip == null)
		{
			Debug.LogError("Tooltip-prefab doesn't contain a script called \"Tooltip\"! Make sure GUIHelper-class has a correct tooltip-prefab set to it.");
			GameObject.Destroy(ins);
			return null;
		}	
		
		
		// Without a root, the tooltip becomes a child of target.
		if(root != null) ins.transform.parent = root;
		else ins.transform.parent = target.transform;
		
		// Starts at the target's world position; the offset is then added in the parent's local
		// space.
		ins.transform.position = target.transform.position;
		ins.transform.localScale = Vector3.one;
		ins.transform.localPosition += offset;
		
		tip.SetText(text);
		// A maxWidth of zero or less leaves the label width free.
		if(maxWidth > 0) tip.SetLabelMaxWidth(maxWidth);
		
		tip.SetExtraMargin((Vector2)extraMargin);
		
		// Each call subscribes one more hover handler on the target's event listener.
		UIEventListener.Get(target).onHover += ShowTooltip;
		
		if(_tooltips == null) _tooltips = new Dictionary<GameObject, Tooltip>();
		
		// The latest tooltip for a target replaces any earlier one in the map.
		if(_tooltips.ContainsKey(target)) _tooltips[(target)] = tip;
		else _tooltips.Add(target, tip);
		
		return ins;	
	}
	
	/// <summary>
	/// Hover handler for the obsolete overload. It prefers the tooltip registered for the hovered
	/// object, else the first Tooltip found on it or its children. _tooltips is non-null here
	/// because this handler is only subscribed by the call that creates the map.
	/// </summary>
	private void ShowTooltip(GameObject go, bool isOver)
	{
		Tooltip tip = null;
		if(!_tooltips.ContainsKey(go))
		{
			tip = go.GetComponentInChildren<Tooltip>();
		}
		else
		{
			tip = _tooltips[go];
		}
		
		if(tip != null)
		{
			tip.ShowTooltip(isOver);
		}
		
		return;
	}
	
	/// <summary>
	/// Destroys the character's floating name object and removes its entry. Returns false when the
	/// character has none.
	/// </summary>
	public bool DestroyCharactersFloatingName(Character character)
	{
        if (_floatingTexts.ContainsKey(character))
        {	
			//remove
			GameObject.Destroy(_floatingTexts[character]);
            return _floatingTexts.Remove(character);

        }
		
		return false;
	
	}
	
	/// <summary>
	/// Only forgets the entries; the floating name objects themselves are not destroyed here.
	/// </summary>
	public void ClearFloatingNameDictionary()
	{
		_floatingTexts.Clear();
	}
	
	/// <summary>
	/// Same computation as CalculateWidgetSize, but reads the label's transform directly.
	/// </summary>
	public Vector2 CalculateLabelSize(UILabel label)
	{		
		Vector2 size = label.relativeSize;
        size.x *= label.transform.localScale.x;
        size.y *= label.transform.localScale.y;
		return size;
	}
	
	/// <summary>
	/// Builds a message window under the current UI camera and returns its MessageWindow component
	/// rather than the GameObject. Returns null when the prefab lacks that component.
	/// </summary>
	public MessageWindow CreateMessageWindow(string message, string headline, string buttonText, bool pauseGame)
	{
		GameObject ins = (GameObject)GameObject.Instantiate(messageWindowPrefab);
        
        ins.transform.parent = UICamera.currentCamera.transform;


        SetLayerForGameObjectAndAllItsChildren(ins, (UICamera.currentCamera.gameObject.layer));	// this has to be done to set correct layer for camera
        ins.transform.localScale = Vector3.one;
        ins.transform.localPosition = Vector3.zero;

		// Tagging lets code that looks windows up by the "window" tag find and close this one.
		ins.tag = "window";	// to be able to close windows
        MessageWindow win = ins.GetComponent<MessageWindow>();
        if (win == null)
        {
            Debug.LogError("The messageWindowPrefab doesn't contain MessageWindow-script. Make sure you are using correct prefab (its name is MessageWindow).");
            GameObject.Destroy(ins);
            return null;
        }

        //set the camera to uianchor
        UIAnchor anchor = ins.GetComponent<UIAnchor>();
        if (anchor == null)
        {
            Debug.LogError("The messageWindowPrefab is missing an UIAnchor component!");
        }
        // Points the anchor at the UI camera so the window positions itself relative to that
        // camera.
        anchor.uiCamera = UICamera.currentCamera;

        // pauseGame is passed through to the window together with the texts.
        win.SetMessage(headline, message, buttonText, pauseGame);
		
        return win;
	}
    
    /// <summary>
    /// Places second right after first on the same line: first at x = 10 with width 50 and xOffset
    /// 5 puts second at x = 65. Second also takes first's y and z.
    /// </summary>
    public void SetSecondLabelPositionAfterFirst(UILabel first, UILabel second, int xOffset = 0)
    {
        
        Vector2 size = CalculateLabelSize(first);
        Vector3 temp = first.transform.localPosition;
        temp.x += (size.x + xOffset);
        second.transform.localPosition = temp;
        
    }
    
    /// <summary>
    /// Builds a confirm dialog under the current UI camera and hands the delegate and texts to it
    /// as one payload. Returns the GameObject, or null when the prefab or its ConfirmDialog
    /// component is missing.
    /// </summary>
    public GameObject CreateConfirmDialog(ConfirmDialog.ConfirmDialogActionDelegate actionDelegate,string headline, string message, string okButtonText, string cancelButtonText)
    {
        if (confirmDialogPrefab == null)
        {
            Debug.LogError("ConfirmDialog-prefab is not set to GUIHelper. Drag correct prefab to GUIHelper.");
            return null;
        }
        
        GameObject ins = (GameObject)GameObject.Instantiate(confirmDialogPrefab);
        ins.transform.parent = UICamera.currentCamera.transform;
        ins.transform.localPosition = Vector3.zero;
        ins.transform.localScale = Vector3.one;
        
        ConfirmDialog dialog = ins.GetComponent<ConfirmDialog>();
        if (dialog == null)
        {
            Debug.LogError("Couldn't find ConfirmDialog script from prefab. Make sure correct prefab is set to GUIHelper-script.");
            GameObject.Destroy(ins);
            return null;
        }
        MessagePayload payload = new MessagePayload(actionDelegate, headline, message, okButtonText, cancelButtonText);
        dialog.ShowDialog(payload);
        // The layer is set after ShowDialog, so any children the dialog creates during ShowDialog
        // also get the camera's layer.
        SetLayerForGameObjectAndAllItsChildren(ins, UICamera.currentCamera.gameObject.layer);
        return ins;
    }
    
    public void SetLayerForGameObjectAndAllItsChildren(GameObject go, int layer)
    {
        DoSetLayerRecursively(go, layer);
    }

    /// <summary>
    /// Depth-first: sets the object's layer, then recurses into each direct child.
    /// </summary>
    private void DoSetLayerRecursively(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            DoSetLayerRecursively(child.gameObject, layer);
        }
    }

	
	/// <summary>
	/// Removes only the ShowTooltip component, which Unity destroys at the end of the frame.
	/// Objects and entries made by the obsolete overload are left untouched.
	/// </summary>
	public void DestroyTooltip(GameObject target)
	{
		ShowTooltip showTooltip = target.GetComponent<ShowTooltip>();
		if (showTooltip != null)
		{
			GameObject.Destroy(showTooltip);
		}
	}
	
	/// <summary>
	/// Rebuilds the floating name tooltip with the character's current assignment, reusing the
	/// existing ShowTooltip. Returns false when the character has no floating name.
	/// </summary>
	public bool UpdateCharactersTooltip(Character character)
	{
		if(_floatingTexts.ContainsKey(character))
		{
			GameObject go = _floatingTexts[character];
			
			int tooltipMaxWidth = 150;
			
			string text = character.FirstName + " " + character.LastName;
        	text += "\n" + Language.Get("MM_CHARACTER_TOOLTIP_ASSIGNMENT") + ": " + AssetController.Instance.GetAssignmentName(character.CurrentAssignment);

	        this.CreateTooltip(go, text, characterTooltipOffset, null, tooltipMaxWidth);
			
			return true;
		}
		
		return false;
		
	}
	
    /// <summary>
    /// Returns the first atlas whose name matches, or null when none does. A null atlases array
    /// makes Array.Find throw.
    /// </summary>
    public UIAtlas GetAtlasByName(string name)
    {
        return Array.Find(atlases, atlas => (atlas.name == name));
    }
    
    /// <summary>
    /// Loads the "GUI/InfoPrompt" prefab on every call and parents it to cameraParent, which
    /// defaults to the current UI camera. The prefab must contain the label paths looked up below
    /// and a UIAnchor, or the lookups throw.
    /// </summary>
    public GameObject CreateInfoWindow(string headline, string description, string buttonLabel, Transform cameraParent = null)
    {
        GameObject window = (GameObject)GameObject.Instantiate(Resources.Load("GUI/InfoPrompt"));
		
        
        
        UIAnchor uiAnchor = window.GetComponent<UIAnchor>();
        if (cameraParent == null)
        {
            cameraParent = UICamera.currentCamera.transform;
        }
        // The whole window takes the camera's layer so that camera renders it.
        DoSetLayerRecursively(window, cameraParent.gameObject.layer);
        uiAnchor.uiCamera = cameraParent.camera;        //set uianchors camera

        window.transform.parent = cameraParent;
        window.transform.localScale = Vector3.one;
        window.transform.localPosition = Vector3.zero;
        
        UILabel headlineLabel = window.transform.Find("Panel/Headline/Label").GetComponent<UILabel>();
        UILabel contentLabel = window.transform.Find("Panel/Content").GetComponent<UILabel>();
        UILabel buttonNameField = window.transform.transform.Find("Panel/Button/Label").GetComponent<UILabel>();
        buttonNameField.text = buttonLabel;
        //set headline and content label
        headlineLabel.text = headline;
        contentLabel.text = description;

        return window;
    }
    
    
    public void CreateRankMenuPicture(Character.CharacterLevel rank, GameObject go)
    {
            // The enum value is zero-padded to two digits: a level whose value is 3 gives
            // "rank03_menuversion".
            string spriteName = "rank" + ((int)rank).ToString("D2") + "_menuversion";

            UIAtlas managementModeAtlas = GetAtlasByName("ManagementModeAtlas");
            UISprite sprite = NGUITools.AddSprite(go, managementModeAtlas, spriteName);
            // The sprite is scaled to its own pixel size and drawn at depth 100. The parent
            // position is read and written back unchanged.
            Vector3 size = CalculateSpriteSize(sprite);
            sprite.transform.localScale = size;
            Vector3 temp = go.transform.localPosition;
            sprite.depth = 100;
            go.transform.localPosition = temp;

    }
    
    public void CreateStripeMenuPicture(int stripeNumber, GameObject go)
    {

            // Stripe 7 gives "striping07" in the same atlas.
            string spriteName = "striping" + stripeNumber.ToString("D2");
            
            UIAtlas managementModeAtlas = GetAtlasByName("ManagementModeAtlas");
            UISprite sprite = NGUITools.AddSprite(go, managementModeAtlas, spriteName);
            Vector3 size = CalculateSpriteSize(sprite);
            sprite.transform.localScale = size;
            Vector3 temp = go.transform.localPosition;
            sprite.depth = 100;
            go.transform.localPosition = temp;

    }
    
	public UISprite CreateSupportVehiclePicture(string supportVehicleId, Vector3 size, GameObject go, bool big)
	{
		return CreateSupportUnitPicture(supportVehicleId, size, go, "Vehicles", vehiclePortraits, big);
	}
	
	public UISprite CreateSupportCharacterPicture(string supportCharacterId, Vector3 size, GameObject go)
	{
		return CreateSupportUnitPicture(supportCharacterId, size, go, "SupportUnits", characterPortraits, false);
	}
	
	/// <summary>
	/// The sprite name comes from a localization lookup, not straight from the id. Id "ladder" with
	/// big set reads key "LADDER_PORTRAIT_BIG" from the given sheet. Support characters always use
	/// the small key. z is lowered by 5.5 as in the vehicle portraits.
	/// </summary>
	private UISprite CreateSupportUnitPicture(string unitId, Vector3 size, GameObject go, string sheet, UIAtlas atlas, bool big)
	{
		string key = null;
		if(big)
		{
			key = Language.Get(unitId.ToUpper() + "_PORTRAIT_BIG", sheet);
		}
		else
		{
			key = Language.Get(unitId.ToUpper() + "_PORTRAIT", sheet);
		}
		UISprite sprite = NGUITools.AddSprite(go, atlas, key);
		sprite.transform.localScale = size;
		Vector3 temp = go.transform.localPosition;
		temp.z -= 5.5f;
		go.transform.localPosition = temp;
		
		return sprite;
	}


	/// <summary>
	/// Writes the found label through the ref argument and reports whether one was found.
	/// </summary>
	public bool FindAndSetLabel(Transform parent, string labelName, ref UILabel label, bool isExact = false)
	{
		label = parent.FindComponent<UILabel>(labelName, isExact);
		return (label != null);
	}
	
	
	/// <summary>
	/// Builds the promotion dialog for a rank under the management GUI's UI camera object. Returns
	/// null when no ManagementModeGUIManager instance exists. Texts come from the "Promotions"
	/// sheet under keys derived from the rank, and the content widgets are stacked vertically
	/// before the background is resized to fit.
	/// </summary>
	public GameObject CreatePromotionWindow(int rank, string rewardsText, string supportText, string unlocksText, string[] customTexts)
	{
        int spacing = 5;
        Vector3 temp;

        ManagementModeGUIManager managementGUI = ManagementModeGUIManager.Instance;
        if (managementGUI == null)
        {
            Debug.LogError("Couldn't find ManagmentModeGUIManager instance!");
            return null;
        }
        
        GameObject promoWindow = (GameObject)GameObject.Instantiate(Resources.Load("GUI/Promotion"));
		promoWindow.transform.parent = managementGUI.uiCameraObject.transform;
		promoWindow.transform.localScale = Vector3.one;
		promoWindow.transform.localPosition = Vector3.zero;
 
		string sheetName = "Promotions";
		// Rank 3 gives the prefix "PROMOTION_DIALOG_03", so the headline key is
		// "PROMOTION_DIALOG_03_HEADLINE".
		string prefix = "PROMOTION_DIALOG_" + rank.ToString("D2");
        string headlineKey = prefix + "_HEADLINE";
        
        string contentKey = prefix + "_CONTENT";
        string unlockKey = prefix + "_UNLOCKS";
        string rewardKey = prefix + "_REWARD"; 
        string imageKey = prefix + "_IMAGE";
        string buttonKey = prefix + "_BUTTON";
        
        string supportHeadlineKey = string.Empty;
        // The support heading is looked up only when support text was given; otherwise it stays
        // empty.
        if (!string.IsNullOrEmpty(supportText))
		{
            supportHeadlineKey = "PROMOTION_DIALOG_SUPPORT_UNITS";
		}
        
        string headlineValue = Language.Get(headlineKey, sheetName);
        string contentValue = Language.Get(contentKey, sheetName);
        string unlockValue = Language.Get(unlockKey, sheetName);
        string rewardValue = Language.Get(rewardKey, sheetName);
        string imageValue = Language.Get(imageKey, sheetName);
        string buttonValue = Language.Get(buttonKey, sheetName);
        string supportHeadlineValue = string.Empty;
        
        if (!string.IsNullOrEmpty(supportHeadlineKey))
        {
            supportHeadlineValue = Language.Get(supportHeadlineKey, sheetName);
        }

		Transform background = promoWindow.transform.Find("Panel/Background");
        Transform headline = promoWindow.transform.Find("Panel/Headline/Label");
        Transform content = promoWindow.transform.Find("Panel/Contents/Content");
        Transform contentContainer = promoWindow.transform.Find("Panel/Contents");
        
        Transform rewardInfo = promoWindow.transform.Find("Panel/Contents/RewardInfo");
        Transform rewards = promoWindow.transform.Find("Panel/Contents/Reward");
        Transform supportUnitInfo = promoWindow.transform.Find("Panel/Contents/SupportInfo");
        Transform supportUnits = promoWindow.transform.Find("Panel/Contents/Support");
        Transform unlocksInfo = promoWindow.transform.Find("Panel/Contents/UnlocksInfo");
        Transform unlocks = promoWindow.transform.Find("Panel/Contents/Unlocks");
        Transform okText = promoWindow.transform.Find("Panel/Button/Label");
        Transform button = promoWindow.transform.Find("Panel/Button/Background");
        
        Transform promoWindowDisabler = promoWindow.transform.Find("Panel/Disabler");
        //disable stuff behind the promowindow
        UIAtlas managementModeAtlas = GUIHelper.Instance.GetAtlasByName("ManagementModeAtlas");
		UILabel headlineLabel = headline.GetComponent<UILabel>();
        UILabel contentLabel = content.GetComponent<UILabel>();
        UILabel rewardLabel = rewardInfo.GetComponent<UILabel>();
        UILabel rewardValueLabel = rewards.GetComponent<UILabel>();
        UILabel supportHeadlineLabel = supportUnitInfo.GetComponent<UILabel>();
        UILabel supportValueLabel = supportUnits.GetComponent<UILabel>();
        UILabel unlockInfoLabel = unlocksInfo.GetComponent<UILabel>();
        UILabel unlockValueLabel = unlocks.GetComponent<UILabel>();
        UILabel okLabel = okText.GetComponent<UILabel>();
        UISprite isOkActive = button.GetComponent<UISprite>();
		
        BoxCollider boxColl = promoWindowDisabler.GetComponent<BoxCollider>();
        Vector3 screenSize = new Vector3((float)Screen.width, (float)Screen.height, 1.0f);
        // The disabler collider is sized to the screen in pixels so it catches clicks over the
        // whole area behind the window.
        boxColl.size = screenSize;
        
        // Without reward text, the reward heading is blanked too, so the later filter drops both
        // labels.
        if (string.IsNullOrEmpty(rewardsText))
        {
            rewardValue = string.Empty;
        }
        
        // Set labels
        headlineLabel.text = headlineValue;
        contentLabel.text = contentValue;
        
        // Reward info
        rewardLabel.text = rewardValue;
        rewardValueLabel.text = rewardsText;

        // Support units
        supportHeadlineLabel.text = supportHeadlineValue;
        supportValueLabel.text = supportText;
                
        unlockInfoLabel.text = unlockValue;
        unlockValueLabel.text = unlocksText;

        okLabel.text = buttonValue;        
        
        GameObject cont = contentContainer.gameObject;
        
		//Set the sprite to non negative scale
		cont.transform.localScale = Vector2.one;
		
        if (managementModeAtlas != null)
        {
            if (imageSprite != null)
            {
                GameObject.Destroy(imageSprite);
                imageSprite = null;
            }
            // The image sprite name is the localized "_IMAGE" value for the rank.
            imageSprite = NGUITools.AddSprite(cont, managementModeAtlas, imageValue);
            
            if (imageSprite != null)
            {
                imageSprite.depth = 2;
                imageSprite.pivot = UIWidget.Pivot.Top;
                
                Vector2 spriteSize = GUIHelper.Instance.CalculateSpriteSize(imageSprite);
                // Scaled to the sprite's pixel size, because NGUI sprites take their displayed
                // size from scale.
                imageSprite.transform.localScale = new Vector3(spriteSize.x, spriteSize.y, 1);
            }
        }

        // clear the labels which are not active to remove "unnecessary space between labels
        if (rank != 5 && string.IsNullOrEmpty(unlockValueLabel.text))
        {
            unlockInfoLabel.text = string.Empty;
        }
        // Array order is the top-to-bottom order of the stacked layout.
        UIWidget[] components = {imageSprite, contentLabel, rewardLabel, rewardValueLabel, supportHeadlineLabel, supportValueLabel, unlockInfoLabel, unlockValueLabel};

        temp = imageSprite.transform.localPosition;
        System.Collections.Generic.List<UIWidget> widgetContainer = new System.Collections.Generic.List<UIWidget>();
        // Labels are kept only when they have text. The image sprite, which has no UILabel, is
        // kept once.
        for (int i = 0; i < components.Length; i++)
        {
            if (components[i].GetComponent<UILabel>() != null)
            {
                if (!string.IsNullOrEmpty(components[i].GetComponent<UILabel>().text))
                {
                    widgetContainer.Add(components[i]);
                }
            }
            else
            {
                if (!widgetContainer.Contains(components[i]))
                {
                    widgetContainer.Add(components[i]);
                }
            }
        }

        int j;

        // Each kept widget sits below the previous one by that widget's height plus 5. With the
        // image 120 high at y = 0, the next widget goes to -125; if that one is 30 high, the third
        // goes to -160.
        for (j = 1; j < widgetContainer.Count; j++)
        {
            temp.y -= GUIHelper.Instance.CalculateWidgetSize(widgetContainer[j - 1]).y + spacing;
            widgetContainer[j].transform.localPosition = temp;
        }


        // Adjust the background position so that it will cover the bottom part of the window
        float backgroundHeight = GUIHelper.Instance.CalculateSpriteSize(isOkActive).y;

        // After the loop, j equals the count, so j - 1 is the last widget. temp moves below it by
        // its height, the spacing and half the button background height.
        temp.y -= GUIHelper.Instance.CalculateWidgetSize(widgetContainer[j - 1]).y + spacing + backgroundHeight * 0.5f;

        // When the content reaches past the background minus the button height and spacing, the
        // button moves just under the content. The background height then becomes the content
        // depth plus 10, plus half the container's offset.
        if (-temp.y + contentContainer.localPosition.y > background.localScale.y - backgroundHeight - spacing)
        {
            okText.transform.parent.transform.localPosition = temp + contentContainer.localPosition;
            Vector3 infoBoxScale = new Vector3(background.localScale.x, -temp.y + spacing*2, background.localScale.z);
            background.localScale = infoBoxScale + contentContainer.localPosition*0.5f;
        }
        
        
        //Add okClicked listener to the GameObject
        UIEventListener.Get(okText.transform.parent.gameObject).onClick += ExperienceLevel.Instance.ClosedWindow;

        return promoWindow;
    }

	
	/// <summary>
	/// Builds the single-vehicle promotion dialog from the "GUI/PromotionVehicleItem" prefab, using
	/// the same layout and background rules as CreatePromotionWindow.
	/// </summary>
	public GameObject CreatePromotionWindowItem(Vehicle vehicle, UISprite sprite, int rank, bool isReward)
	{
        int spacing = 5;
		
		ManagementModeGUIManager managementGUI = ManagementModeGUIManager.Instance;
        if (managementGUI == null)
        {
            Debug.LogError("Couldn't find ManagmentModeGUIManager instance!");
            return null;
        }
        Vector3 temp;
		
		GameObject promoWindow = (GameObject)GameObject.Instantiate(Resources.Load("GUI/PromotionVehicleItem"));
		promoWindow.transform.parent = managementGUI.uiCameraObject.transform;
		promoWindow.transform.localScale = Vector3.one;
		promoWindow.transform.localPosition = Vector3.zero;
        
		
		string sheetName = "Promotions";
		string prefix = "PROMOTION_DIALOG_" + rank.ToString("D2");

        string okButtonValue = Language.Get(prefix + "_BUTTON", sheetName);
		
		Transform background = promoWindow.transform.Find("Panel/Background");
        Transform headline = promoWindow.transform.Find("Panel/Headline/Label");
        Transform contentContainer = promoWindow.transform.Find("Panel/Contents");
		
        Transform modelName = promoWindow.transform.Find("Panel/Contents/ModelName");
        Transform vehicleInfo = promoWindow.transform.Find("Panel/Contents/Info");
        Transform unlock = promoWindow.transform.Find("Panel/Contents/Unlocks");
        Transform okText = promoWindow.transform.Find("Panel/Button/Label");
        Transform button = promoWindow.transform.Find("Panel/Button/Background");
        
        Transform promoWindowDisabler = promoWindow.transform.Find("Panel/Disabler");
        //disable stuff behind the promowindow
        UIAtlas availableVehiclesAtlas = GUIHelper.Instance.GetAtlasByName("AvailableVehiclesAtlas");
        UILabel headlineLabel = headline.GetComponent<UILabel>();
        UILabel modelNameLabel = modelName.GetComponent<UILabel>();
        UILabel vehicleInfoLabel = vehicleInfo.GetComponent<UILabel>();
		UILabel unlockValueLabel = unlock.GetComponent<UILabel>();
        UILabel okLabel = okText.GetComponent<UILabel>();
        UISprite isOkActive = button.GetComponent<UISprite>();
		
        BoxCollider boxColl = promoWindowDisabler.GetComponent<BoxCollider>();
        Vector3 screenSize = new Vector3((float)Screen.width, (float)Screen.height, 1.0f);
        boxColl.size = screenSize;
		
		string info = vehicle.Description;
		// Only the first sentence of the description is shown: "Fast. Strong." becomes "Fast.". A
		// description with no period gets one appended, and an empty one shows ".".
		string[] splitDesc = info.Split(new char[]{'.'});
		info = splitDesc[0] + ".";
		
		// set labels
		headlineLabel.text = Language.Get("PROMOTION_DIALOG_VEHICLE_AVAILABLE", sheetName);
		modelNameLabel.text = vehicle.Name;
		vehicleInfoLabel.text = info;
        // Rewards are tinted with rewardTextColor and say the vehicle is a reward; otherwise the
        // text points to the shop.
        if (!isReward)
        {
            unlockValueLabel.text = Language.Get("PROMOTION_DIALOG_VEHICLE_SHOP", sheetName);
        }
        else
        {
            unlockValueLabel.color = rewardTextColor;
            unlockValueLabel.text = Language.Get("PROMOTION_DIALOG_VEHICLE_REWARD", sheetName);
        }
		okLabel.text = okButtonValue;
		
		//Add okClicked listener to the GameObject
  		UIEventListener.Get(okText.transform.parent.gameObject).onClick += ExperienceLevel.Instance.ClosedWindow;

		GameObject cont = contentContainer.gameObject;
        
		//Set the container parent to the same as container
        cont.transform.localScale = Vector2.one;
		cont.transform.parent = cont.transform;
		

        if (availableVehiclesAtlas != null)
        {
            if (imageSprite != null)
            {
                GameObject.Destroy(imageSprite);
                imageSprite = null;
            }
			
			// A local copy is needed because the portrait builder takes its GameObject by ref.
			GameObject temp1 = cont;
			imageSprite = this.CreateAvailableVehiclePortrait(
		        vehicle,
		        Vector3.one,
		        ref temp1,
		        false
		    );
            
            if (imageSprite != null)
            {
                imageSprite.depth = 2;
                imageSprite.pivot = UIWidget.Pivot.Top;
                
                Vector2 spriteSize = GUIHelper.Instance.CalculateSpriteSize(imageSprite);
                imageSprite.transform.localScale = new Vector3(spriteSize.x, spriteSize.y, 1);
            }
        }

		// The model name fades in over half a second.
		modelName.gameObject.AddComponent<FadeIn>().duration = 0.5f;

        UIWidget[] components = { imageSprite, modelNameLabel, vehicleInfoLabel, unlockValueLabel};
        temp = imageSprite.transform.localPosition;
        // Unlike CreatePromotionWindow, all four widgets are stacked in fixed order without
        // skipping empty labels.
        for (int i = 1; i < components.Length; i++)
        {
            temp.y -= GUIHelper.Instance.CalculateWidgetSize(components[i-1]).y + spacing;
            components[i].transform.localPosition = temp;
        }


        // Adjust the background position so that it will cover the bottom part of the window
        float backgroundHeight = GUIHelper.Instance.CalculateSpriteSize(isOkActive).y;
        // The last step uses the unlock label's size, since that label is always last in the
        // stack.
        temp.y -= GUIHelper.Instance.CalculateLabelSize(unlockValueLabel).y + spacing + backgroundHeight * 0.5f;

        // Same rule as the full promotion window: the button and background move down only when
        // the content would overlap the button area.
        if (-temp.y + contentContainer.localPosition.y  > background.localScale.y - backgroundHeight - spacing) //difference is too small
        {
            okText.transform.parent.transform.localPosition = temp + contentContainer.localPosition;
            Vector3 infoBoxScale = new Vector3(background.localScale.x, -temp.y + spacing * 2, background.localScale.z);
            background.localScale = infoBoxScale + contentContainer.localPosition * 0.5f;
        }
        
        return promoWindow;
	}
	
}
