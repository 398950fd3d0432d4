using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles the creation of the Control Button panels and the events fired by it.
/// </summary>
public class ControlButtons : MonoBehaviour
{
    public static event Action<String, int> SupportUnitCalled;

    /// <summary>
    /// These names must match the child object names in the prefab; ButtonPressed routes clicks by
    /// go.name.
    /// </summary>
    private const string FloorOneName = "1";
    private const string FloorTwoName = "2";
    private const string RoofName = "Roof";
    private const string SupportEMSName = "SupportEMS";
    private const string SupportFireEngineName = "SupportFireEngine";
    private const string SupportParamedicName = "SupportParamedic";
    private const string PauseMenuButtonName = "PauseMenuButton";
    private GameObject _floor1;
    private GameObject _floor2;
    private GameObject _roof;
    private GameObject _callEMS;
    private GameObject _callSupportFireEngine;
    private GameObject _callSupportParamedic;
    private GameObject _pauseMenu;



    //Variables for the countdown labels etc.
    /// <summary>
    /// This class handles some of the button logic.
    /// </summary>
    private class Button
    {
        public UISprite sprite;
        public UILabel label;
        public Vehicle.VehicleType type;
        public GameObject gObj;
        public SetTooltipData tooltip;

        public Button(GameObject gObj, Vehicle.VehicleType type)
        {
            this.gObj = gObj;
            this.type = type;
            this.sprite = gObj.GetComponentInChildren<UISprite>();
            this.label = gObj.GetComponentInChildren<UILabel>();
            this.tooltip = gObj.GetComponent<SetTooltipData>();
        }

        public void DarkenButton(bool value = true)
        {
            if (value)
            {
                if (sprite.color != Color.gray)
                {
                    sprite.color = Color.gray;
                }
            }
            else
            {
                if (sprite.color != Color.white)
                {
                    sprite.color = Color.white;
                }
            }
        }

        public void ChangeToolTipMessage(string message, string sheet)
        {
            tooltip.SetNewTextIdToToolTip(message, sheet);
        }

        public void ChangePrice(string price)
        {
            tooltip.SetNewTextToToolTip(Language.Get(tooltip.textId, tooltip.gDocsSheet) + "\n" +Language.Get("TOOLTIP_CONTROLMENU_BUTTON_COST") + " " + price);
        }

    }

    private Button EMS;
    private Button SupportFE;
    private Button SupportPM;
    /// <summary>
    /// Shows calls made out of the fixed cap of 3 support units, e.g. "2/3".
    /// </summary>
    public UILabel supportUnitLimitLabel;
    private int supportUnitAmount;
    /// <summary>
    /// Minimap height saved in SetPosition; the panel moves down by this amount while the minimap
    /// is visible.
    /// </summary>
    private float yPosition; //Minimap height.

    private Transform _panel; // this panel is where the ControlButton's parent or "root" script is.
    
    #region Unity methods

    void Awake()
    {
        FindButtons();
    }

    void Start()
    {
        SetPosition();
        SetButtons();
        SetListeners();
    }

    void Update()
    {
        // Update the label showing the number of called support units
        if (supportUnitLimitLabel != null)
        {
            supportUnitLimitLabel.text = supportUnitAmount.ToString() + "/" + 3.ToString();
        }
        // Runs every frame so buttons get darkened and their tooltips changed once the cap is
        // reached or a type becomes unavailable.
        HideSupportCountdownLabels(false);
    }

    void OnDestroy()
    {
        Minimap.MinimapHidden -= HandleMinimapMinimapHidden;
    }

    #endregion

    #region Finding and setting up buttons

    private void HandleMinimapMinimapHidden(Minimap obj)
    {
        var y = 0f;

        if (!Minimap.IsMinimapHidden())
        {
            y = yPosition;
        }

        var pos = _panel.localPosition;
        // The offset is absolute, not added, so repeated hide and show events leave the panel at 0
        // or at -yPosition.
        pos.y = -y;
        _panel.localPosition = pos;

    }

    /// <summary>
    /// Finds and the and assigns the button GameObjects from the bundle.
    /// </summary>
    private void FindButtons()
    {
        FindButton(FloorOneName, ref _floor1);
        FindButton(FloorTwoName, ref _floor2);
        FindButton(RoofName, ref _roof);
        FindButton(SupportEMSName, ref _callEMS);
        FindButton(SupportFireEngineName, ref _callSupportFireEngine);
        FindButton(SupportParamedicName, ref _callSupportParamedic);
        FindButton(PauseMenuButtonName, ref _pauseMenu);

        // Also creates the Button wrappers, so it must run after the button objects are found and
        // before Start uses EMS, SupportFE and SupportPM.
        HideSupportCountdownLabels();

        if (supportUnitLimitLabel != null)
        {
            supportUnitLimitLabel.text = supportUnitAmount.ToString() + "/" + 3.ToString();
        }
    }

    private void FindButton(string buttonName, ref GameObject target)
    {
        Transform buttonObject = transform.FindByName(buttonName, true, false);
        if (buttonObject != null)
            target = buttonObject.gameObject;
        else
            Debug.LogError("No button called " + buttonName + " found from prefab ControlButtons!");
    }

    /// <summary>
    /// Searches the scene and enables and disables aproriatei control buttons depending on wheter there is different floors or not.
    /// </summary>
    private void SetButtons()
    {
        GameObject floorHolder = GameObject.FindGameObjectWithTag("floorholder");
        //check if there is no floorHolder, in which case we are in EMS,EMV,or TEST-tunnel levels which dont use floors
        if (floorHolder == null)
        {
            SetCorrectButtonsActive(0);
            return;
        }
        int maxFloorCount = 0;
        // The floor count is the highest child name that parses as an integer; children such as
        // "Roof" are skipped, so children "1", "2", "Roof" give 2.
        for (int i = 0; i < floorHolder.transform.childCount; i++)
        {
            int currentNumber = 0;
            if (int.TryParse(floorHolder.transform.GetChild(i).name, out currentNumber))
            {
                maxFloorCount = currentNumber > maxFloorCount ? currentNumber : maxFloorCount;
            }
        }

        SetCorrectButtonsActive(maxFloorCount);

    }


    /// <summary>
    /// Sets the correcte control buttons active or inactive depending on the number of floors there are in the level.
    /// </summary>
    /// <param name="numberOfFloors">The number of floors in the level.</param>
    private void SetCorrectButtonsActive(int numberOfFloors)
    {
        switch (numberOfFloors)
        {
            // No floor holder or no numbered floors hides all floor and roof buttons.
            case 0: //No Floors
                SetButtonActive(_floor1, false);
                SetButtonActive(_floor2, false);
                SetButtonActive(_roof, false);
                break;
            case 1: //One floor
                // A single floor keeps floor 1 and roof and hides only floor 2.
                SetButtonActive(_floor2, false);
                break;
            default: //Multiple floors
                break;
        }
    }

    /// <summary>
    /// Sets a buttons active status.
    /// </summary>
    /// <param name="button">The button we are handling.</param>
    /// <param name="state">If true button will be active, else false.</param>
    private void SetButtonActive(GameObject button, bool state)
    {
        NGUITools.SetActive(button, state);
    }

    /// <summary>
    /// Sets the button classes event listeners. <see cref="ButtonPressed"/>
    /// </summary>
    private void SetListeners()
    {
        // Register listeners and update the buttons
        var cantAffordTooltipChangeTextId = "TOOLTIP_SUPPORTUNIT_NOT_AVAILABLE";
        var cantAffordTooltipChangeTextSheet = "IngameTooltips";
        var pricesSheet = "Vehicles";

        UIEventListener.Get(_floor1).onClick = ButtonPressed;
        UIEventListener.Get(_floor2).onClick = ButtonPressed;
        UIEventListener.Get(_roof).onClick = ButtonPressed;


        // Unavailable support types never get a click handler, so their buttons stay inert for the
        // whole mission and show the not-available tooltip.
        if (CanWeCallSupportOfThisType(EMS.type))
        {
            UIEventListener.Get(EMS.gObj).onClick = ButtonPressed;
            EMS.ChangePrice(Language.Get("VEH014_PRICE", pricesSheet));
        }
        else
        {
            EMS.ChangeToolTipMessage(cantAffordTooltipChangeTextId, cantAffordTooltipChangeTextSheet);
        }

        if (CanWeCallSupportOfThisType(SupportFE.type))
        {
            UIEventListener.Get(SupportFE.gObj).onClick = ButtonPressed;
            SupportFE.ChangePrice(Language.Get("VEH012_PRICE", pricesSheet));
        }
        else
        {
            SupportFE.ChangeToolTipMessage(cantAffordTooltipChangeTextId, cantAffordTooltipChangeTextSheet);
        }

        if (CanWeCallSupportOfThisType(SupportPM.type))
        {
            UIEventListener.Get(SupportPM.gObj).onClick = ButtonPressed;
            SupportPM.ChangePrice(Language.Get("VEH013_PRICE", pricesSheet));
        }
        else
        {
            SupportPM.ChangeToolTipMessage(cantAffordTooltipChangeTextId, cantAffordTooltipChangeTextSheet);
        }

        UIEventListener.Get(_pauseMenu).onClick = ButtonPressed;

        Minimap.MinimapHidden += HandleMinimapMinimapHidden;
    }

    /// <summary>
    /// Sets the panel's position will change depending on whether the minimap is shown or not.
    /// </summary>
    private void SetPosition()
    {
        _panel = transform.FindByName("Panel", true, false);
        if (_panel == null)
        {
            Debug.LogError("Cannot find child called Panel. This means that position of the buttons cannot be altered.");
            return;
        }
        var pos = _panel.localPosition;
        if (!Minimap.IsMinimapHidden())
        {
            pos.y -= Minimap.minimapHeight;
        }

        _panel.localPosition = pos;
        // Saved even when the minimap is hidden at start, so showing it later can move the panel.
        yPosition = Minimap.minimapHeight;
    }

    /// <summary>
    /// Defines callbacks for each of the button's events.
    /// </summary>
    /// <param name="go">GameObject <see cref="GameObject"/> representing the button.</param>
    private void ButtonPressed(GameObject go)
    {
        switch (go.name)
        {
            case FloorOneName:
                FloorSelection.Singleton.ShowFloor(1);
                break;
            case FloorTwoName:
                FloorSelection.Singleton.ShowFloor(2);
                break;
            case RoofName:
                FloorSelection.Singleton.ShowRoof();
                break;
            case SupportParamedicName:
                CallSupportUnit(Vehicle.VehicleType.SupportAmbulance);
                break;
            case SupportEMSName:
                CallSupportUnit(Vehicle.VehicleType.EMS);
                break;
            case SupportFireEngineName:
                CallSupportUnit(Vehicle.VehicleType.SupportFireEngine);
                break;
            case PauseMenuButtonName:
                OpenPauseMenu();
                break;
            default:
                break;
        }
    }

    #endregion

    #region Support unit logic

    /// <summary>
    /// Calls a support unit or shows a message to the player if that wasn't possible.
    /// </summary>
    /// <param name="supportUnitType">The type of the suppor unit we wish to call.</param>
    private void CallSupportUnit(Vehicle.VehicleType supportUnitType)
    {
        // A call is refused while that type's countdown is running or once 3 units have been
        // called; refusals show no message.
        if (CanWeCallSupport(supportUnitType) && supportUnitAmount < 3)
        {
            bool supportUnitExists = SupportUnitCreator.Instance.CreateSupportUnit(supportUnitType);

            if (supportUnitExists == false)
            {
                //Create an error window that says that there is no support unit
                MessageWindow mw = GUIHelper.Instance.CreateMessageWindow(Language.Get("ERROR_AM_SUPPORTUNIT_NOT_AVAILABLE", "ErrorMessages"), Language.Get("ERROR_GENERIC_HEADLINE", "ErrorMessages"), Language.Get("DM_ERROR_BUTTON"), false);
                mw.ShowMessage(true);
            }
            else
            {
                string vehicleID = AssetController.Instance.GetVehicleIdByType(supportUnitType);
                // The wait time is truncated to whole seconds for the label.
                int waitTime = (int)Config.GetTimeBeforeSpawnSupportUnit(vehicleID);
                //Call coroutine for updating the label
                if (supportUnitType == Vehicle.VehicleType.SupportAmbulance)
                {
                    StartCoroutine(CountdownLabel(SupportPM, waitTime));
                }
                else if (supportUnitType == Vehicle.VehicleType.SupportFireEngine)
                {
                    StartCoroutine(CountdownLabel(SupportFE, waitTime));
                }
                else
                {
                    StartCoroutine(CountdownLabel(EMS, waitTime));
                }
                if (SupportUnitCalled != null) SupportUnitCalled(vehicleID, waitTime);
                // Only successful creations count toward the cap.
                supportUnitAmount++;
            }
        }
    }

    /// <summary>
    /// Updates the countdown label.
    /// </summary>
    /// <param name="button">The button whose label we are updating.</param>
    /// <param name="time">The the countdown number to use.</param>
    /// <returns></returns>
    private IEnumerator<WaitForSeconds> CountdownLabel(Button button, int time)
    {
        // Showing the label also marks the type busy, because CanWeCallSupport treats an enabled
        // label as "still on its way".
        this.HideShowCountdownLabel(button, true);

        while (time > 0)
        {
            // Decrements before the first display, so a 10 second wait shows 0:09 down to 0:00,
            // one second apart.
            time--;
            // Labels assume under a minute: 12 shows "0:12", 5 shows "0:05", and 75 would show
            // "0:75".
            if (time >= 10)
            {
                button.label.text = "0:" + time.ToString();
            }
            else
            {
                button.label.text = "0:0" + time.ToString();
            }


            yield return new WaitForSeconds(1f);
        }

        // Countdown is over
        this.HideShowCountdownLabel(button, false);
    }

    /// <summary>
    /// Shows or hides the countdown label of a support unit type.
    /// </summary>
    /// <param name="button">The <see cref="Button"/> object whose label needs to be updated.</param>
    /// <param name="value">The value: true or false</param>
    private void HideShowCountdownLabel(Button button, bool value)
    {
        button.label.enabled = value;
        // At the cap a button stays dark with the limit tooltip even after its countdown ends;
        // below the cap it lightens again.
        if (value || supportUnitAmount >= 3)
        {
            if (supportUnitAmount >= 3)
            {
                DisableAndDarkenAButton(button, true);
            }
            else
            {
                button.DarkenButton(true);
            }
        }
        else
        {
            button.DarkenButton(false);
        }
    }

    /// <summary>
    /// Shows or hides the labels for each of the support unit buttons.
    /// </summary>
    /// <param name="hideLabels">If set to true, labels are hidden, else they are shown.</param>
    private void HideSupportCountdownLabels(bool hideLabels = true)
    {
        // Wrappers are created once on the first call; later calls, including every Update, only
        // refresh their state.
        if (EMS == null)
        {
            EMS = new Button(_callEMS, Vehicle.VehicleType.EMS);
            SupportPM = new Button(_callSupportParamedic, Vehicle.VehicleType.SupportAmbulance);
            SupportFE = new Button(_callSupportFireEngine, Vehicle.VehicleType.SupportFireEngine);
        }
        if (EMS != null && SupportPM != null && SupportFE != null)
        {
            DisableAndDarkenAButtons();

            if (hideLabels)
            {
                // Labels are hidden only on the initial call from FindButtons; Update passes false
                // so running countdowns stay visible.
                EMS.label.enabled = false;
                SupportPM.label.enabled = false;
                SupportFE.label.enabled = false;
            }
        }
        else
        {
            Debug.LogWarning("Failed to create buttons!");
        }
    }

    /// <summary>
    /// Darkens all the buttons.
    /// </summary>
    private void DisableAndDarkenAButtons()
    {
        DisableAndDarkenAButton(EMS);
        DisableAndDarkenAButton(SupportFE);
        DisableAndDarkenAButton(SupportPM);
    }

    /// <summary>
    /// Darkens and/or deactivates a particular button.
    /// </summary>
    /// <param name="button">The button under operation <see cref="Button"/>.</param>
    /// <param name="value">The value to set the button for<see cref="bool"/>.</param>
    private void DisableAndDarkenAButton(Button button, bool value = false)
    {
        var changeToolTipMessage = "ERROR_AM_SUPPORTUNIT_LIMIT_REACHED";
        var changeToolTipSheet = "ErrorMessages";

        // The limit tooltip replaces the price tooltip; a true value forces this even if the
        // button is not yet gray.
        if (CheckIfWeShouldDisableAButton(button) || value)
        {
            button.DarkenButton(true);
            button.ChangeToolTipMessage(changeToolTipMessage, changeToolTipSheet);
        }
    }

    /// <summary>
    /// Checks to see if a button should be disabled.
    /// </summary>
    /// <param name="button">The button under operation <see cref="Button"/>.</param>
    /// <returns>Returns true if the button is to be disabled, otherwise false <see cref="bool"/>.</returns>
    private bool CheckIfWeShouldDisableAButton(Button button)
    {
        // A button is disabled at the cap once its countdown is over, or at once if its type is
        // unavailable; an already gray button returns false so the tooltip is not set again each
        // frame.
        if (supportUnitAmount >= 3 && button.label.enabled == false ||
            !CanWeCallSupportOfThisType(button.type))
        {
            if (button.sprite.color != Color.gray)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks if a certain type of support unit can be called.
    /// </summary>
    /// <param name="supportUnitType">The type of support unit to check for <see cref="Vehicle.VehicleType"/>.</param>
    /// <returns>Returns true if the support unit to be checked can be called, otherwise false <see cref="bool"/>.</returns>
    private bool CanWeCallSupport(Vehicle.VehicleType supportUnitType)
    {
        if (supportUnitType == Vehicle.VehicleType.SupportAmbulance &&
                SupportPM.label.enabled)
        {
            return false;
        }
        else if (supportUnitType == Vehicle.VehicleType.SupportFireEngine &&
                SupportFE.label.enabled)
        {
            return false;
        }
        else if (supportUnitType == Vehicle.VehicleType.EMS &&
                EMS.label.enabled)
        {
            return false;
        }
        //all checks pass, we should be able to call the vehicle
        return true;
    }

    /// <summary>
    /// Checks if a certain type of support unit exists in the level.
    /// </summary>
    /// <param name="vehicleType">The type of vehicle to check for <see cref="Vehicle.VehicleType"/>.</param>
    /// <returns>Returns true if the support unit exists, false if it doesn't <see cref="bool"/>.</returns>
    private bool CanWeCallSupportOfThisType(Vehicle.VehicleType vehicleType)
    {
        if (SupportUnitCreator.CheckSupportAvailability(vehicleType))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion

    /// <summary>
    /// Opens up the pause menu.
    /// </summary>
    private void OpenPauseMenu()
    {
        PauseMenu.Instance.TogglePauseMenuState();
    }
}
