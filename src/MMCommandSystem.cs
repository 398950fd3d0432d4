using UnityEngine;

// The MM command system handles inputs like left or right mouse clicks on an object (station props, vehicles etc.).
// It displays the interactions and performs actions.
public class MMCommandSystem : MonoBehaviour
{
    // Public enums and variables -----------------------
    private Character _selectedCharacter = null;
    /// <summary>
    /// The setter raises CharacterSelected on every assignment, including null and the same
    /// character again. SelectFireman skips a repeat selection, so it does not raise the event
    /// twice.
    /// </summary>
    public Character SelectedCharacter
    {
        get
        {
            return _selectedCharacter;
        }
        set
        {
            _selectedCharacter = value;

            if (CharacterSelected != null)
            {
                CharacterSelected(this);
            }
        }
    }

    // Private variables --------------------------------
    private static MMCommandSystem _instance;
    /// <summary>
    /// This is the grid object the prop menu was opened for. The move, sell and duplicate handlers
    /// read it, and ResetValues clears it.
    /// </summary>
    private StationGridObject _prop = null;

    // Buttons
    public static event System.Action<MMCommandSystem> CharacterSelected;
    private GameObject _sellButton = null;
    private GameObject _moveButton = null;
    private GameObject _dublicateButton = null;
    private Character _character = null;
    private GameObject _assignButton = null;
    private GameObject _assignmentList = null;
    private bool _wasPauseOn = false;
    private bool _isActionMenuOpen = false;
    public static event System.Action<MMCommandSystem> PropSold;
    private Camera _sceneCamera = null;

    // Managed properties
    public static MMCommandSystem Instance
    {
        get { return _instance; }
    }

    // Public inspector variables
    public GameObject AssignmentLabelPrefab = null;

    // Private Methods ----------------------------------

    // Called when this MonoObject will be destroyed
    private void OnDestroy()
    {
        // Only the registered instance clears the static reference, so destroying a second copy
        // leaves Instance pointing at the first.
        if (MMCommandSystem.Instance == this)
        {
            _instance = null;
        }
    }

    // Called when this MonoObject will be instantiated
    private void Awake()
    {
        // A second instance logs an error but does not replace Instance.
        if (MMCommandSystem._instance == null)
        {
            MMCommandSystem._instance = this;
        }
        else
        {
            Debug.LogError("An instance of MMCommandSystem already exists! There can be only one instance at a time!");
            return;
        }
    }

    // Use this for initialization
    private void Start()
    {
        _sceneCamera = Camera.main;
    }

    // Update is called once per frame
    private void Update()
    {
        // While a prop is being placed, clicks and number-key hotkeys are both ignored, because
        // HotKeys is never reached.
        if (PropPlacement.Instance.IsPlacingProp)
        {
            return;
        }

        // Check mouse buttons
        if (Input.GetMouseButtonUp(1)) // Right mouse button
        {
            if (!this.IsThereGuiElementsUnderPointer())
            {
                this.SecondaryMouseButtonPressed();
            }
        }
        else if (Input.GetMouseButtonUp(0) && !this.IsThereGuiElementsUnderPointer()) // Left mouse button
        {
            this.PrimaryMouseButtonPressed();
        }

        HotKeys();
    }

    private bool IsThereGuiElementsUnderPointer()
    {
        // Only NGUI objects on the "GUI" layer block scene clicks. Hovered objects on other layers
        // let the click reach the world.
        return UICamera.hoveredObject != null && UICamera.hoveredObject.layer == LayerMask.NameToLayer("GUI");
    }

    /// <summary>
    /// Any right click first closes an open menu and restores the pause state. A click on empty
    /// space therefore just closes the menu.
    /// </summary>
    private void SecondaryMouseButtonPressed()
    {
        // Release properties of ActionMenu
        if (_isActionMenuOpen)
        {
            ResetValues();
            SetPauseOn(false);
        }

        if (_sceneCamera != null)
        {
            RaycastHit hit;
            Ray ray = _sceneCamera.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit))
            {
                StationGridObject stationProp = hit.collider.gameObject.GetComponent<StationGridObject>();
                FiremanOnStation fireman = hit.collider.gameObject.GetComponent<FiremanOnStation>();
                if (stationProp != null) // stationProp != null means it's a Prop in a station
                {
                    StationProp prop = AssetController.Instance.GetStationPropByObject(stationProp);

                    // A prop nobody is using opens the prop menu. A prop that is in use opens the
                    // fireman menu of its user, if it has one.
                    if (prop != null && AssetController.Instance.IsSomeOneUsingProp(prop) == null)
                    {
                        OpenActionMenu(stationProp);
                    }
                    else if (prop != null && prop.fireman != null)
                    {
                        OpenActionMenu(prop.fireman);
                    }
                }
                else if (fireman != null) // fireman != null means it's a Fireman in a station
                {
                    OpenActionMenu(fireman);
                }
            }
        }
    }

    /// <summary>
    /// A click that hits no collider keeps the current selection. A hit on anything other than a
    /// fireman or a used prop clears it.
    /// </summary>
    private void PrimaryMouseButtonPressed()
    {
        // Release properties of ActionMenu
        if (_isActionMenuOpen)
        {
            ResetValues();
            SetPauseOn(false);
        }

        if (_sceneCamera != null)
        {
            RaycastHit hit;
            Ray ray = _sceneCamera.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit))
            {
                StationGridObject stationProp = hit.collider.gameObject.GetComponent<StationGridObject>();
                FiremanOnStation fireman = hit.collider.gameObject.GetComponent<FiremanOnStation>();
                StationProp prop = null;
                // This uses Unity's object bool conversion, so a destroyed component counts as
                // missing.
                if (stationProp)
                {
                    prop = AssetController.Instance.GetStationPropByObject(stationProp);
                }

                // A hit fireman wins over a prop on the same collider.
                if (fireman != null) // fireman != null means it's a Fireman in a station
                {
                    this.SelectFireman(fireman);
                }
                else if (prop != null && prop.fireman != null)
                {
                    this.SelectFireman(prop.fireman);
                }
                else
                {
                    this.SelectedCharacter = null;
                }
            }
        }
    }

    // Opens the action menu
    private void OpenActionMenu(StationGridObject sgo)
    {
        ResetValues();
        _isActionMenuOpen = true;

        // Variables
        Vector3 firstEntryPos = Vector3.zero;
        // All menu buttons sit 50 units to the right of the clicked object.
        firstEntryPos.x += 50;

        _prop = sgo;
        _wasPauseOn = PauseMenu.Instance.GetPauseState();

        Prop prop = AssetController.Instance.GetStationPropByObject(sgo).GetProp();

        // Only buyable props get a duplicate button.
        bool buyProp = Config.IsPropBuyable(prop);

        // Buttons
        _moveButton = GUIHelper.Instance.CreateFloatingButton("ButtonMoveProp", string.Empty, sgo.gameObject, Vector3.one, firstEntryPos);

        // Calculate height in pixle of an NGUI sprite depending on its scale and offset by this height
        UISprite moveSprite = _moveButton.GetComponentInChildren<UISprite>();
        if (moveSprite != null)
        {
            // The sell button sits 0.8 sprite heights below the move button, and the duplicate
            // button sits 1.6 heights below it. Without a sprite, all buttons share one position.
            firstEntryPos.y = -0.8f * moveSprite.transform.localScale.y;
        }

        _sellButton = GUIHelper.Instance.CreateFloatingButton("ButtonSellProp", string.Empty, sgo.gameObject, Vector3.one, firstEntryPos);

        // Calculate height in pixle of an NGUI sprite depending on its scale and offset by this height
        if (moveSprite != null)
        {
            firstEntryPos.y = -1.6f * moveSprite.transform.localScale.y;
        }

        if (buyProp)
        {
            _dublicateButton = GUIHelper.Instance.CreateFloatingButton("ButtonDuplicateProp", string.Empty, sgo.gameObject, Vector3.one, firstEntryPos);
        }

        // Get button Game Object
        GameObject sellButton = _sellButton.GetComponentInChildren<UIImageButton>().gameObject;
        GameObject moveButton = _moveButton.GetComponentInChildren<UIImageButton>().gameObject;
        GameObject dublicateButton = null;
        if (buyProp)
        {
            dublicateButton = _dublicateButton.GetComponentInChildren<UIImageButton>().gameObject;
        }

        // Add event listener
        UIEventListener.Get(sellButton).onClick += this.SellProp;

        UIEventListener.Get(moveButton).onClick += this.MoveProp;

        if (buyProp)
        {
            UIEventListener.Get(dublicateButton).onClick += this.DuplicateProp;
        }

        // Create tool tips
        GUIHelper.Instance.CreateTooltip(sellButton, Language.Get("MM_PROP_TOOLTIP_SELL"), new Vector2(60, 30));
        GUIHelper.Instance.CreateTooltip(moveButton, Language.Get("MM_PROP_TOOLTIP_MOVE"), new Vector2(60, 30));
        if (buyProp)
        {
            GUIHelper.Instance.CreateTooltip(dublicateButton, Language.Get("MM_PROP_TOOLTIP_DUPLICATE"), new Vector2(60, 30));
        }
    }

    // Opens the action menu
    private void OpenActionMenu(FiremanOnStation fireman)
    {
        ResetValues();
        _isActionMenuOpen = true;

        // Pause the game while the action menu is open and remember the previous pause state
        this.SetPauseOn(true);

        // Variables
        _character = fireman.MyCharacter;
        Vector3 firstEntryPos = Vector3.zero;
        firstEntryPos.x += 50;

        // Buttons
        _assignButton = GUIHelper.Instance.CreateFloatingButton("ButtonAssignToJob", string.Empty, fireman.gameObject, Vector3.one, firstEntryPos);

        // Calculate height in pixle of an NGUI sprite depending on its scale and offset by this height
        UISprite buttonSprite = _assignButton.GetComponentInChildren<UISprite>();
        // The sprite is made pixel perfect before its scale is read, so the offset is based on
        // pixel size.
        buttonSprite.MakePixelPerfect();
        if (buttonSprite != null)
        {
            firstEntryPos.y = -0.8f * buttonSprite.transform.localScale.y;
        }

        // Get button Game Object
        GameObject assignButton = _assignButton.GetComponentInChildren<UIImageButton>().gameObject;

        // Add event listener
        UIEventListener.Get(assignButton).onClick += this.OpenAssignCharacterMenu;

        // Create tool tips
        GUIHelper.Instance.CreateTooltip(assignButton, Language.Get("TOOLTIP_UNITROSTER_BUTTON_ASSIGN"), new Vector2(60, 30));
    }

    /// <summary>
    /// Clicking the already selected fireman changes nothing and raises no event.
    /// </summary>
    public void SelectFireman(FiremanOnStation fireman)
    {
        Character c = fireman.MyCharacter;
        if (SelectedCharacter == c)
        {
            return;
        }
        SelectedCharacter = c;
    }

    // Open the menu to assign a character to a job
    private void OpenAssignCharacterMenu(GameObject go)
    {
        // Remove assignment list if there is already one
        if (_assignmentList != null)
        {
            Destroy(_assignmentList);
        }

        _assignmentList = new GameObject("AssignmentList");
        // The list copies the button's layer and is parented to it. It is therefore treated like
        // the button for input and is destroyed with it in ResetValues.
        _assignmentList.layer = go.layer;
        _assignmentList.transform.parent = go.transform;
        _assignmentList.transform.localScale = Vector3.one;
        _assignmentList.transform.localPosition = Vector3.zero;

        UISprite bgSprite = NGUITools.AddSprite(_assignmentList, GUIHelper.Instance.GetAtlasByName("ManagementModeAtlas"), "traitsbg");
        bgSprite.pivot = UIWidget.Pivot.TopLeft;
        bgSprite.name = "Background";

        AssignmentList aL = _assignmentList.AddComponent<AssignmentList>();
        aL.SetupList(AssignmentLabelPrefab, _character, this.AssignCharacterToJob, true);
    }

    // Assign a character to a job
    private void AssignCharacterToJob(GameObject go)
    {
        // Get assignment from game object
        AssignmentLabel al = go.GetComponent<AssignmentLabel>();

        // The pause state is restored before the label check, so even a click without a label
        // unpauses and closes the menu.
        SetPauseOn(false);
        if (al == null)
        {
            ResetValues();
            return;
        }
        Character.Assignment ass = al.assignment;

        // Execute assignment
        ManagementModeManager.Instance.AssignCharacterToJob(_character, ass);

        // Clear
        ResetValues();
    }

    // Move a prop
    private void MoveProp(GameObject go)
    {
        // This also clears the selected character. On false the method returns without a message
        // and leaves the menu open.
        if (!PrepareToMoveProp())
        {
            return;
        }

        StationProp sp = AssetController.Instance.GetStationPropByObject(_prop);

        Character userOfProp = AssetController.Instance.IsSomeOneUsingProp(sp);

        // A prop in use can't be moved
        if (userOfProp != null)
        {
            MessageWindow mw = GUIHelper.Instance.CreateMessageWindow(Language.Get("ERROR_MM_PROP_CANNOT_BE_MOVED", "ErrorMessages"), Language.Get("ERROR_GENERIC_HEADLINE", "ErrorMessages"), Language.Get("DM_ERROR_BUTTON"), false);
            mw.ShowMessage(true);
            ResetValues();
            return;
        }

        // Start the prop placement process mode
        if (sp != null && PropPlacement.Instance != null && AssetController.Instance.IsSomeOneUsingProp(sp) == null)
        {
            PropPlacement.Instance.ReplaceProp(sp);
        }

        // Clear
        ResetValues();
    }

    // Duplicate a prop
    private void DuplicateProp(GameObject go)
    {
        // Placement receives a one-item list holding a copy of this prop's data. The existing prop
        // is not changed.
        System.Collections.Generic.List<Prop> propL = new System.Collections.Generic.List<Prop>();
        StationProp sp = AssetController.Instance.GetStationPropByObject(_prop);
        propL.Add(sp.GetProp());
        PropPlacement.Instance.PlaceProps(propL, null);

        // Clear
        ResetValues();
    }

    // Sell a prop
    private void SellProp(GameObject go)
    {
        if (!PrepareToMoveProp())
        {
            return;
        }

        // Get the prop to sell
        Prop prop = AssetController.Instance.GetStationPropByObject(_prop).GetProp();

        // A prop with a current user cannot be sold.
        Character userOfProp = AssetController.Instance.IsSomeOneUsingProp(AssetController.Instance.GetStationPropByObject(_prop));

        // A prop in use can't be sold
        if (userOfProp != null)
        {
            MessageWindow mw = GUIHelper.Instance.CreateMessageWindow(Language.Get("ERROR_MM_PROP_CANNOT_BE_SOLD", "ErrorMessages"), Language.Get("ERROR_GENERIC_HEADLINE", "ErrorMessages"), Language.Get("DM_ERROR_BUTTON"), false);
            mw.ShowMessage(true);
            ResetValues();
            return;
        }

        // Custom message box
        string dialogLocTable = "Dialogs";
        string headlineText = Language.Get("MM_SELL_PROP_HEADLINE", dialogLocTable);
        string messageText = Language.Get("MM_SELL_PROP_MESSAGE", dialogLocTable);
        string sellText = Language.Get("MM_SELL_PROP_OK", dialogLocTable);
        string cancelText = Language.Get("MM_SELL_PROP_CANCEL", dialogLocTable);

        // Parse the message string
        messageText = ParseMessageString(messageText, prop);

        // Show message window to cancel or confirm action
        ConfirmDialog.ConfirmDialogActionDelegate action = this.DoSellProp;
        // ResetValues is not called here because DoSellProp still needs _prop after the dialog
        // closes.
        GUIHelper.Instance.CreateConfirmDialog(action, headlineText, messageText, sellText, cancelText);
    }

    // Sell the prop
    private void DoSellProp(bool sellProp)
    {
        // Cancelling leaves _prop and the open menu as they are.
        if (sellProp == true)
        {
            StationProp sp = AssetController.Instance.GetStationPropByObject(_prop);
            // The StationProp lookup uses _prop, so it runs before the object is destroyed. Unity
            // destroys at the end of the frame, so PropSold handlers still see the object.
            sp.Sell();
            Destroy(_prop.gameObject);

            if (PropSold != null)
            {
                PropSold(this);
            }

            // Clear
            ResetValues();
        }
    }

    // Parse message string
    private string ParseMessageString(string message, Prop prop)
    {
        if (message.Contains("$price00"))
        {
            // Calculate and parse the sell price
            string attrib = message.Replace("$price00", (prop.Price / 2.0f).ToString() + " " + Language.Get("CURRENCY_SYMBOL"));
            return attrib;
        }

        return message;
    }

    // Do preperations before changing a prop (moving it)
    private bool PrepareToMoveProp()
    {
        if (SelectedCharacter != null)
        {
            SelectedCharacter = null;
        }

        // Check if prop can be sold
        Transform t = ExtensionMethods.FindByName(_prop.transform, "AnimationStartingPoint", true, false);
        if (t != null && transform.childCount > 0)
        {
            return false;
        }

        return true;
    }

    // Change pause state
    private void SetPauseOn(bool pauseOn)
    {
        if (pauseOn)
        {
            // The earlier state is saved only when pausing. Unpausing restores it, so a game
            // paused before the menu opened stays paused.
            _wasPauseOn = PauseMenu.Instance.GetPauseState();
            PauseMenu.Instance.SetPauseWithoutMenu(true);
        }
        else
        {
            PauseMenu.Instance.SetPauseWithoutMenu(_wasPauseOn);
        }
    }

    // Reset members (private variables)
    private void ResetValues()
    {
        _prop = null;
        _character = null;
        // Destroying the assign button also destroys any assignment list parented under it.
        Destroy(_moveButton);
        Destroy(_sellButton);
        Destroy(_assignButton);
        Destroy(_dublicateButton);
        _moveButton = null;
        _sellButton = null;
        _assignButton = null;
        _dublicateButton = null;
        _isActionMenuOpen = false;
    }

    // Key Commands for SelectedCharacter
    private void HotKeys()
    {
        // Hotkeys work only while a character is selected and fire on key release. At most one
        // assignment is made per frame, and the lowest number wins.
        if (_selectedCharacter != null)
        {
            if(Input.GetKeyUp("1"))
            {
                ManagementModeManager.Instance.AssignCharacterToJob(_selectedCharacter, Character.Assignment.CommandCenter);
            }
            else if(Input.GetKeyUp("2"))
            {
                ManagementModeManager.Instance.AssignCharacterToJob(_selectedCharacter, Character.Assignment.Gym);
            }
            else if(Input.GetKeyUp("3"))
            {
                ManagementModeManager.Instance.AssignCharacterToJob(_selectedCharacter, Character.Assignment.LectureRoom);
            }
            else if(Input.GetKeyUp("4"))
            {
                ManagementModeManager.Instance.AssignCharacterToJob(_selectedCharacter, Character.Assignment.Maintenance);
            }
            else if(Input.GetKeyUp("5"))
            {
                ManagementModeManager.Instance.AssignCharacterToJob(_selectedCharacter, Character.Assignment.Canteen);
            }
            else if(Input.GetKeyUp("6"))
            {
                ManagementModeManager.Instance.AssignCharacterToJob(_selectedCharacter, Character.Assignment.Standby);
            }
        }
    }
}
