/*
 * Turns mouse clicks into unit commands and draws the context menu from which a command is picked.
 * Each frame Update, unless an IMGUI control holds the mouse, passes left-button input to the
 * SelectionSystem on the same object and sends a right click on the minimap straight to a group
 * move. A right click in the world collects, from the first visible CommandTarget under the
 * cursor, the commands the selection can run on it. A single command runs at once unless it
 * belongs in a menu; otherwise the commands and the clicked point are kept. UpdateGUI lays out
 * reusable NGUI buttons every frame, and ButtonClicked either runs the chosen command with the
 * saved parameter or toggles a pickup category.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One unit is selected and right clicking somewhere will show circle menu with available commands for the target
/// </summary>
public class CommandSystem : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before this component wakes and
    /// after it is destroyed; a second CommandSystem would replace the reference.
    /// </summary>
    private static CommandSystem _instance;

    public static CommandSystem Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Taken from the same GameObject in Awake; Update and SetupMoveEffect use it without checks,
    /// so a SelectionSystem must sit beside this component.
    /// </summary>
    private SelectionSystem selectionSystem;

    public event System.Action<CommandSystem> showFireIndicators;

    public ParticleSystem moveCommandEffect,waypointCommandEffect;

    /// <summary>
    /// Zero means no IMGUI control holds the mouse; Update skips all mouse handling otherwise but
    /// still runs UpdateGUI.
    /// </summary>
    private int hotControl; // Saves the control state of GUI so we know when GUI has focus
    /// <summary>
    /// Every context button created so far, keyed by its GameObject name (prefab name plus
    /// postfix); buttons are reused and only toggled active, never removed from this map.
    /// </summary>
    private Dictionary<string, GameObject> currentContextButtons;

    private Unit currentMenuUnit = null;

    /// <summary>
    /// Commands pending in the menu; a non-empty list keeps the menu open and also blocks
    /// left-button selection in Update.
    /// </summary>
    private List<Unit.Command> commandsToSelectFrom = new List<Unit.Command>();
    /// <summary>
    /// Position and clicked object from the right click that produced the menu;
    /// SelectedCommandFromMenu applies it to whichever command is chosen.
    /// </summary>
    private Unit.CommandParameter savedParameterForMenu = null;
    private string message;
    private bool _showFireIndicators = false;
    /// <summary>
    /// World point of the hit that produced the menu; UpdateGUI converts it to screen space every
    /// frame so the menu follows the camera.
    /// </summary>
    private Vector3 menuCursorPos;
    /// <summary>
    /// Localized category whose item buttons are expanded; empty or null means none, and
    /// ButtonClicked toggles it.
    /// </summary>
    private string openCategory = null;
    /// <summary>
    /// Rebuilt every frame in UpdateGUI: for each pickup category, the position where its next item
    /// button goes.
    /// </summary>
    private Dictionary<string, Vector2> categoryPosition;
    /// <summary>
    /// Created the first time a category is opened and afterwards only shown or hidden.
    /// </summary>
    private GameObject arrowSprite;

    // Please use Awake for initialization
    private void Awake()
    {
        _instance = this;
        selectionSystem = GetComponent<SelectionSystem>();

        // Runs after selectionSystem is set, because the waypoint effect is written onto it.
        SetupMoveEffect();
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    private void SetupMoveEffect()
    {
        if (moveCommandEffect)
        {
            // Stored statically on Unit, so all units share the effect assigned here.
            Unit.moveCommandEffect = moveCommandEffect;
        }
        else
        {
            Debug.LogError("Move command effect lookup failed. Please assign \"selection target\" prefab to CommandSystem script on _ActionMode");
        }
        if (waypointCommandEffect)
        {
            selectionSystem.waypointCommandEffect = waypointCommandEffect;
        }
        else
        {
            // When nothing is assigned in the inspector, the waypoint effect is loaded from a
            // Resources path instead.
            selectionSystem.waypointCommandEffect = (Resources.Load("ActionMode/Particle/waypointtarget") as GameObject).particleSystem;
        }
    }

    /// <summary>
    /// Decides whether command already appears in array. The type must match first; for PickUp an
    /// entry also needs an equal containerPickupObjectType, so pickups of different item kinds
    /// count as distinct, and both hose-detach types also need the same target object. Any other
    /// type matches on type alone, and an empty array gives false.
    /// </summary>
    public static bool CommandInArray(Unit.Command[] array, Unit.Command command)
    {
        if (System.Array.Exists(array, unitCommand => unitCommand.type == command.type))
        {
            if (command.type == Unit.CommandType.PickUp)
            {
                foreach (Unit.Command tmpCommand in array)
                {
                    if (tmpCommand.type == Unit.CommandType.PickUp)
                    {
                        if (tmpCommand.defaultParameter != null && tmpCommand.defaultParameter.containerPickupObjectType != null && tmpCommand.defaultParameter.containerPickupObjectType.Equals(command.defaultParameter.containerPickupObjectType))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            if (command.type == Unit.CommandType.DetachHoseFromCoupler)
            {
                foreach (Unit.Command tmpCommand in array)
                {
                    if (tmpCommand.type == Unit.CommandType.DetachHoseFromCoupler)
                    {
                        if (tmpCommand.defaultParameter.target == command.defaultParameter.target)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            if (command.type == Unit.CommandType.DetachHoseFromSupply)
            {
                foreach (Unit.Command tmpCommand in array)
                {
                    if (tmpCommand.type == Unit.CommandType.DetachHoseFromSupply)
                    {
                        if (tmpCommand.defaultParameter.target == command.defaultParameter.target)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            return true;
        }
        else
        {
            return false;
        }
    }


    private void Update()
    {
        // All mouse handling is skipped while an IMGUI control holds the mouse; the menu below is
        // still refreshed.
        if (hotControl == 0)
        {
            // Left-button selection only starts or continues while no command menu is pending.
            if (Input.GetMouseButtonDown(0) && commandsToSelectFrom.Count == 0)
            {
                selectionSystem.MouseDown();
            }
            if (Input.GetMouseButton(0) && commandsToSelectFrom.Count == 0)
            {
                selectionSystem.MouseStay();
            }
            if (Input.GetMouseButtonUp(0))
            {
                // Releasing the left button off the NGUI interface while a menu is pending
                // dismisses the menu instead of finishing a selection.
                if (commandsToSelectFrom.Count > 0 && UICamera.hoveredObject == null)
                {
                    commandsToSelectFrom.Clear();
                }
                else
                {
                    selectionSystem.MouseUp();
                }
            }
            // Pressing the right button off the interface drops any pending menu, so the release
            // below starts from an empty list.
            if (Input.GetMouseButtonDown(1) && UICamera.hoveredObject == null)
            {
                commandsToSelectFrom.Clear();
            }
            if (Input.GetMouseButtonUp(1))
            {
                // A right click on the minimap skips the menu and sends the whole selection as a
                // group to the clicked world point.
                if (UICamera.hoveredObject && UICamera.hoveredObject.name == "map" && selectionSystem.Selected.Count > 0)
                {
                    Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                    GameObject minimapObject = GameObject.Find("Minimap");
                    Minimap minimap = minimapObject != null ? minimapObject.GetComponent<Minimap>() : null;
                    if (minimap != null)
                    {
                        commandsToSelectFrom.Clear();
                        if (menuOpen)
                        {
                            CloseMenu();
                        }
                        Vector2 worldPos = minimap.minimapToWorldPosition(pos);
                        // The minimap gives a 2D point whose y is world z; the height is taken
                        // from the first selected unit.
                        Unit.CommandParameter parameter = CreateCommandParameter(new Vector3(worldPos.x, selectionSystem.Selected[0].transform.position.y, worldPos.y), null);
                        SelectionSystem.Instance.MoveInGroup(SelectionSystem.Instance.Selected, parameter);
                    }
                    else
                    {
                        Debug.LogError("Minimap was not found from scene! Make sure you have GameObject that is named \"Minimap\" on your scene and it has a script called \"Minimap\". ");
                    }
                }
                else if (UICamera.hoveredObject == null)
                {
                    // Objects are scanned top to bottom; the first CommandTarget with no renderer
                    // or a visible one supplies the commands and the menu anchor, and the loop
                    // stops there.
                    List<maxCamera.UnderCursor> underCursorList = maxCamera.Instance.GetObjectsUnderCursorFromTopToBottom();
                    commandsToSelectFrom.Clear();
                    maxCamera.UnderCursor undercursorObject = null;
                    foreach (maxCamera.UnderCursor underCursor in underCursorList)
                    {
                        // Assigned before the CommandTarget check, so if nothing qualifies this
                        // holds the last object under the cursor and still drives the failure
                        // feedback below.
                        undercursorObject = underCursor;

                        CommandTarget commandTarget = underCursor.gameObject.GetComponent<CommandTarget>();
                        if (commandTarget)
                        {
                            if (!commandTarget.renderer || commandTarget.renderer.isVisible)
                            {
                                selectionSystem.GetSelectionCommandsForTarget(commandTarget, ref commandsToSelectFrom);
                                menuCursorPos = underCursor.hitPosition;
                                break;
                            }
                        }
                    }
                    if (undercursorObject != null)
                    {
                        Unit parameterTarget = null;
                        // The target unit is read from the first command's default parameter only;
                        // it decides below whether a single command may run at once.
                        if (commandsToSelectFrom.Count > 0 && commandsToSelectFrom[0].defaultParameter != null && commandsToSelectFrom[0].defaultParameter.target)
                        {
                            parameterTarget = commandsToSelectFrom[0].defaultParameter.target.GetComponent<Unit>();
                        }

                        // Finding nothing applicable while units are selected plays a negative
                        // voice and logs a message.
                        if (commandsToSelectFrom.Count == 0 && selectionSystem.Selected.Count > 0)
                        {
                            SoundManager.Instance.PlayVoice(SoundManager.VoiceEvent.Negative);
                            ActionLog.Instance.ShowAction(Language.Get("ACTIONMESSAGE_CANT_DO_THAT_01", "ActionLog"), ActionLog.Type.Default);
                        }
                        if (commandsToSelectFrom.Count == 1)
                        {
                            //a single command is executed right away unless it belongs in a menu
                            if (selectionSystem.shiftOn || !CheckIfCommandShouldBeShownInAMenu(commandsToSelectFrom))
                            {
                                // A single command is not run directly when its target unit is
                                // itself selected; it then stays in the list and appears as a
                                // menu. With shift held, menu-type commands such as getting in a
                                // vehicle also run at once.
                                if (!selectionSystem.Selected.Contains(parameterTarget))
                                {
                                    // The parameter comes from the hit actually under the cursor,
                                    // and clearing the list keeps the menu from opening.
                                    selectionSystem.SetCommandForSelection(commandsToSelectFrom[0], CreateCommandParameter(undercursorObject.hitPosition, undercursorObject.gameObject));
                                    commandsToSelectFrom.Clear();
                                }
                            }
                        }
                        if (commandsToSelectFrom.Count > 0)
                        {
                            //if there are available commands, save command parameter so we can use it with the selected command
                            savedParameterForMenu = CreateCommandParameter(undercursorObject.hitPosition, undercursorObject.gameObject);
                        }
                    }
                }
            }
        }

        // Runs every frame even while input is blocked, so the menu tracks the camera and closes
        // once the list empties.
        UpdateGUI();
    }

    /// <summary>
    /// Halts the selected units by setting each agent's destination to where the unit stands now;
    /// units without a movement agent are skipped.
    /// </summary>
    public void StopMovement()
    {
        foreach(Unit unit in SelectionSystem.Instance.Selected)
        {
            IMovementAgent movementAgent = unit.GetMovementAgent();
            if (movementAgent != null)
            {
                movementAgent.Destination = unit.transform.position;
            }
        }
    }

    /// <summary>
    /// True when any pending command has a type that is always shown in a menu, which keeps a
    /// single such command from running immediately.
    /// </summary>
    public bool CheckIfCommandShouldBeShownInAMenu(List<Unit.Command> commandsToSelectFrom)
    {
        if (commandsToSelectFrom.Exists(cmd => CommandTypesShownInMenu(cmd.type)))
            return true;
        return false;
    }

    /// <summary>
    /// Tells whether the command type is shown in a menu even when it is the only available command.
    /// </summary>
    /// <param name="command">Command.</param>
    private bool CommandTypesShownInMenu(Unit.CommandType command)
    {
        if (command == Unit.CommandType.GetInVehicle)
        {
            return true;
        }
        if (command == Unit.CommandType.PutInContainer)
        {
            return true;
        }
        return false;
    }

    public bool ShowFireIndicators()
    {
        return _showFireIndicators;
    }

    /// <summary>
    /// Places the button for one command and advances the layout: y is the running vertical offset
    /// from targetPosition, and x is overwritten with the offset of a new category's item row.
    /// Commands whose defaultParameter is null get no button.
    /// </summary>
    private void HandleCommand(Unit.Command command, Vector2 targetPosition, ref float x, ref float y)
    {
        string buttonName = "button_" + command.type.ToString().ToLower();
        if (command.defaultParameter != null)
        {
            switch (command.type)
            {
                case Unit.CommandType.PickUp:
                    // PickUp commands are grouped by localized equipment category: the first
                    // command of a category makes one category button, and its item buttons appear
                    // only while that category is open.
                    string categoryString = Language.Get("EQUIPMENT_" + command.defaultParameter.id.ToString("000") + "_CATEGORY", "Equipment");
                    buttonName = buttonName + "_" + categoryString;
                    if (!categoryPosition.ContainsKey(categoryString))
                    {
                        UIImageButton button = CreateButton(buttonName, targetPosition.x, targetPosition.y + y, string.Empty, Language.Get("AM_TOOLTIP_" + categoryString.ToUpper()));
                        // Example: with targetPosition (300, 200), y at 0, a category button 40
                        // wide and 30 high at scale 1, horizontal margin 5 and vertical margin 4,
                        // the button goes to (300, 200), its items start at (345, 200), and y
                        // becomes 34, so the next button is placed at y 234.
                        x = button.target.relativeSize.x * button.target.cachedTransform.localScale.x + GUIActionMode.Instance.horizontalMargin;
                        categoryPosition.Add(categoryString, targetPosition + new Vector2(x, y));
                        y += button.target.relativeSize.y * button.target.cachedTransform.localScale.y + GUIActionMode.Instance.verticalMargin;
                    }
                    if (categoryString == openCategory)
                    {
                        Vector2 buttonPosition = categoryPosition[categoryString];
                        string itemName = Language.Get("EQUIPMENT_" + command.defaultParameter.id.ToString("000") + "_NAME", "Equipment");
                        string tooltip = Language.Get("AM_TOOLTIP_PICKUP") + " " + itemName;
                        tooltip += " (" + command.defaultParameter.showAmount + ")";
                        UIImageButton itemButton = CreateItemButton("button_item", buttonPosition.x, buttonPosition.y, command.defaultParameter.id, tooltip);
                        if (itemButton != null)
                        {
                            // Each item button moves the row start right by its width plus
                            // itemMargin, so with 32-wide items and a margin of 2 the next item
                            // lands 34 further along.
                            buttonPosition.x += itemButton.target.relativeSize.x * itemButton.target.cachedTransform.localScale.x + GUIActionMode.Instance.itemMargin;
                            categoryPosition[categoryString] = buttonPosition;
                            // CommandData ties the reused button to the current command, and the
                            // category lets UpdateGUI hide items of closed categories.
                            CommandData data = itemButton.GetComponent<CommandData>();
                            if (data == null)
                            {
                                data = itemButton.gameObject.AddComponent<CommandData>();
                            }
                            data.command = command;
                            data.category = categoryString;
                        }
                    }
                    break;
                default:
                    // Checked before CreateButton adds the button to the map, so sprites are only
                    // set when the button is first made.
                    bool oldButton = currentContextButtons.ContainsKey("button_" + command.type.ToString().ToLower());
                    string imageName = GUIActionMode.Instance.GetImageNameForCommandType(command.type);
                    if (imageName != null)
                    {
                        // The prefab is looked up by the shared name button_ with the command type
                        // as postfix, so each type gets its own cached instance.
                        UIImageButton button = CreateButton("button_", targetPosition.x, targetPosition.y + y, command.type.ToString().ToLower(), Language.Get("AM_TOOLTIP_" + command.type.ToString().ToUpper()));
                        if (!oldButton)
                        {
                            button.normalSprite = imageName;
                            button.hoverSprite = imageName + "_hover";
                            button.pressedSprite = imageName + "_pressed";
                            button.target.spriteName = imageName;
                        }
                        y += button.target.relativeSize.y * button.target.cachedTransform.localScale.y + GUIActionMode.Instance.verticalMargin;
                        CommandData data = button.GetComponent<CommandData>();
                        if (data == null)
                        {
                            data = button.gameObject.AddComponent<CommandData>();
                        }
                        data.command = command;
                    }
                    else
                    {
                        // Without an image the command gets no button and y is not advanced.
                        Debug.LogWarning("Missing button for " + buttonName);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Lays out the menu for the pending commands every frame. An empty list closes the menu;
    /// category positions are reset so pickup rows are rebuilt, item buttons of closed categories
    /// are hidden, and every command is placed in turn from the screen position of menuCursorPos.
    /// </summary>
    private void UpdateGUI()
    {
        if (commandsToSelectFrom == null || commandsToSelectFrom.Count == 0)
        {
            CloseMenu();
        }
        if (currentContextButtons == null)
        {
            currentContextButtons = new Dictionary<string, GameObject>();
        }
        float yMargin = 0;
        float xMargin = 0;
        if (categoryPosition == null)
        {
            categoryPosition = new Dictionary<string, Vector2>();
        }
        else
        {
            categoryPosition.Clear();
        }
        if (commandList == null)
        {
            commandList = new List<Unit.Command>();
        }
        else
        {
            commandList.Clear();
        }
        // Item buttons get their tooltip refreshed here and are hidden when their category is not
        // the open one.
        foreach (Transform button in GUIActionMode.Instance.contextPanel.transform)
        {
            if (button.name.StartsWith("button_item"))
            {
                CommandData data = button.GetComponent<CommandData>();
                UpdateTooltipIfChanged(button, data);
                if (data != null && data.category != openCategory)
                {
                    NGUITools.SetActive(button.gameObject, false);
                }
            }
        }
        // WorldToScreenPoint returns a Vector3; its depth is dropped when assigned to a Vector2.
        Vector2 targetPosition = Camera.main.WorldToScreenPoint(menuCursorPos);
        foreach (Unit.Command command in commandsToSelectFrom)
        {
            menuOpen = true;
            HandleCommand(command, targetPosition, ref xMargin, ref yMargin);
        }
        //make sure that the currently open category shows a marker
        if (!string.IsNullOrEmpty(openCategory))
        {
            // The arrow is instantiated once, parented to the context panel and drawn at depth 3;
            // afterwards it is only reactivated.
            if (arrowSprite == null)
            {
                arrowSprite = (GameObject)Object.Instantiate(PrefabHolder.Instance.GetActionModeButton("sprite_arrow"));
                arrowSprite.transform.parent = GUIActionMode.Instance.contextPanel.transform;
                arrowSprite.GetComponent<UISprite>().depth = 3;
                arrowSprite.transform.localScale = Vector3.one;
                arrowSprite.GetComponent<UISprite>().MakePixelPerfect();
            }
            else
            {
                NGUITools.SetActive(arrowSprite, true);
            }
            // The arrow sits right of the open category's button by half that button's width plus
            // arrowMargin; the lookup expects the button under the name button_pickup_ plus the
            // category.
            UIImageButton pickupButton = currentContextButtons["button_pickup_" + openCategory].GetComponent<UIImageButton>();
            float xOffset = pickupButton.target.relativeSize.x * pickupButton.target.cachedTransform.localScale.x / 2;
            arrowSprite.transform.localPosition = pickupButton.transform.localPosition + new Vector3(xOffset + GUIActionMode.Instance.arrowMargin, 0, 0);
        }
        else
        {
            if (arrowSprite != null && arrowSprite.activeSelf)
            {
                NGUITools.SetActive(arrowSprite, false);
            }
        }
    }

    /// <summary>
    /// Rewrites an item button's tooltip as the item name followed by its amount in brackets,
    /// assigning only when the text differs from the current one.
    /// </summary>
    private void UpdateTooltipIfChanged(Transform buttonTransform, CommandData data)
    {
        ShowTooltip showTooltip = buttonTransform.GetComponent<ShowTooltip>();
        if (showTooltip != null)
        {
            string itemName = Language.Get("EQUIPMENT_" + data.command.defaultParameter.id.ToString("000") + "_NAME", "Equipment");
            int amount = data.command.defaultParameter.showAmount;
            string oldTooltip = showTooltip.TooltipText;
            string amountString = itemName + " (" + amount + ")";
            if (oldTooltip != amountString)
            {
                showTooltip.TooltipText = amountString;
            }
        }
    }

    /// <summary>
    /// Hides every child of the context panel, not only buttons made here, and resets the open
    /// category so the next menu starts collapsed.
    /// </summary>
    public void CloseMenu()
    {
        foreach(Transform item in GUIActionMode.Instance.contextPanel.transform)
        {
            NGUITools.SetActive(item.gameObject, false);
        }
        openCategory = string.Empty;
        menuOpen = false;
    }

    void SetButtonPosition(GameObject button, float x, float y)
    {
        button.transform.localPosition = new Vector3(x, y, 0);
    }

    /// <summary>
    /// Returns the cached button for buttonName plus postfix, reactivated and moved, or
    /// instantiates the prefab found under buttonName alone. A new button is named with the
    /// postfix, parented to the context panel, wired to ButtonClicked and given a tooltip; the
    /// tooltip argument is ignored for cached buttons. Gives null when no prefab exists.
    /// </summary>
    private UIImageButton CreateButton(string buttonName, float x, float y, string postfix = "", string tooltipString = "You forgot to add tooltip for this button")
    {

        if (!currentContextButtons.ContainsKey(buttonName + postfix))
        {
            GameObject buttonPrefab = PrefabHolder.Instance.GetActionModeButton(buttonName);
            if (buttonPrefab != null)
            {
                GameObject button = (GameObject)Object.Instantiate(buttonPrefab);
                button.name = buttonName + postfix;

                UIImageButton imageButton = button.GetComponent<UIImageButton>();
                button.transform.parent = GUIActionMode.Instance.contextPanel.transform;
                SetButtonPosition(button, x, y);
                button.transform.localScale = Vector3.one;

                // The click handler is added only at creation, so reused buttons never get a
                // second subscription.
                UIEventListener.Get(button).onClick += ButtonClicked;
                currentContextButtons.Add(button.name, button);
                GUIHelper.Instance.CreateTooltip(button, tooltipString, GUIActionMode.Instance.tooltipOffset);

                return imageButton;
            }
            else
            {
                Debug.LogWarning("Prefab not found for " + buttonName + postfix);
            }
        }
        else
        {
            GameObject button = (GameObject)currentContextButtons[buttonName + postfix];
            if (!button.activeSelf)
            {
                NGUITools.SetActive(button, true);
            }
            SetButtonPosition(button, x, y);
            return button.GetComponent<UIImageButton>();
        }
        return null;
    }

    /// <summary>
    /// Item buttons share one prefab and are keyed by item id, so each equipment item gets its own
    /// instance; icon sprites come from the item's localized icon name and are set only on first
    /// creation.
    /// </summary>
    public UIImageButton CreateItemButton(string buttonName, float x, float y, int itemID, string tooltipString = "You forgot to add tooltip for this button")
    {
        bool oldButton = currentContextButtons.ContainsKey(buttonName + "_" + itemID);
        UIImageButton imageButton = CreateButton(buttonName, x, y, "_" + itemID, tooltipString);
        if (imageButton != null && !oldButton)
        {
            string imageName = Language.Get("EQUIPMENT_" + itemID.ToString("000") + "_ICON", "Equipment");
            imageButton.normalSprite = imageName;
            imageButton.hoverSprite = imageName + "_hover";
            imageButton.pressedSprite = imageName + "_pressed";
            imageButton.target.spriteName = imageName;
        }
        return imageButton;
    }


    //Assigned to UIButtons as an event listener
    public void ButtonClicked(GameObject go)
    {
        Debug.Log("Button Clicked " + go.name);
        // Buttons carrying CommandData run their command with the saved menu parameter and close
        // the menu. Category buttons carry none and reach the pickup branch, where clicking the
        // open category collapses it and any other expands it.
        CommandData data = go.GetComponent<CommandData>();
        if(data != null)
        {
            SelectedCommandFromMenu(data.command);
            CloseMenu();
		} else if (go.name.StartsWith("button_pickup"))
		{
            // The category is the button name without its button_pickup_ prefix and any (Clone)
            // suffix.
            string category = go.name.Replace("button_pickup_", string.Empty).Replace("(Clone)",string.Empty).Trim();
            if (openCategory != category)
			{
				openCategory = category;
            } else
            {
				openCategory = string.Empty;
            }
        }
    }

    private void OnGUI()
    {
        hotControl = GUIUtility.hotControl; // save the control state to later determine if GUI has focus or not
    }

    private void SelectedCommandFromMenu(Unit.Command scmd)
    {
        // Uses the parameter saved when the menu opened, not the current cursor, and clearing the
        // list keeps UpdateGUI from rebuilding the menu.
        selectionSystem.SetCommandForSelection(scmd, savedParameterForMenu);
        commandsToSelectFrom.Clear();
    }

    private List<Unit.Command> commandList;
    /// <summary>
    /// Set true by UpdateGUI while commands are laid out and false by CloseMenu; the minimap branch
    /// uses it to close a menu before moving.
    /// </summary>
    public bool menuOpen;
    /// <summary>
    /// Terrain hits carry no target object, so the parameter is then just a ground position.
    /// </summary>
    private Unit.CommandParameter CreateCommandParameter(Vector3 point, GameObject underCursor)
    {
        GameObject clickedTarget = null;
        if (underCursor && !underCursor.GetComponent<Terrain>())
        {
            clickedTarget = underCursor;
        }
        return new Unit.CommandParameter(point, clickedTarget);
    }
}
