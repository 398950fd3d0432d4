/*
 * Opens the unit management menu when this item is clicked, preset to a chosen character or
 * vehicle and a named tab. OnClick closes other tagged windows, then SetMenu hands the stored unit
 * to the menu's table and the tab to its GUIMenu, and only then is the menu activated. SetUnit
 * must be called beforehand, or no unit is preselected in the table.
 */
using UnityEngine;

public class OnClickShowUnitInfo : MonoBehaviour
{
    public UnitType type;
    public string tabToOpen;
    /// <summary>
    /// Fetched from ManagementModeGUIManager on each OnClick and read by SetMenu, so SetMenu
    /// depends on OnClick having set it first.
    /// </summary>
    private GameObject _menuToOpen;
    private Character _character = null;
    private Vehicle _vehicle = null;

    //if this is set to true, clicking on this item will close all open windows the game knows of (GameObjects with the tag "window")
    public bool closeMenuOnClick = true;

    public enum UnitType
    {
        Character,
        Vehicle
    }

    public void SetUnit(Character character)
    {
        _character = character;
    }

    public void SetUnit(Vehicle vehicle)
    {
        _vehicle = vehicle;
    }

    /// <summary>
    /// A stored character takes priority over a stored vehicle, and the table selection is written
    /// only when type matches the kind of the stored unit.
    /// </summary>
    private void SetMenu()
    {
        // set the character/vehicle the menu should display
        if (_character != null)
        {
            InstantiatePersonnelItems iPI = _menuToOpen.transform.FindComponent<InstantiatePersonnelItems>("PersonnelTable");
            if (iPI != null)
            {
                if(type == UnitType.Character)
                    iPI.SelectedCharacter = _character ?? null;
            }
        }
        else if (_vehicle != null)
        {
            InstantiateVehicleItems iVI = _menuToOpen.transform.FindComponent<InstantiateVehicleItems>("VehicleTable");
            if (iVI != null)
            {
                if (type == UnitType.Vehicle)
                    iVI.SelectedVehicle = _vehicle ?? null;
            }
        }

        // set the right tab to open
        GUIMenu menu = _menuToOpen.GetComponent<GUIMenu>();
        if (menu != null)
        {
            UICheckbox[] tabs = menu.GetTabs();
            // Array.Find yields null when no tab's name equals tabToOpen, and that null is passed
            // on unchanged.
            UICheckbox t = System.Array.Find(tabs, obj => obj.name == tabToOpen);
            menu.SetTabToOpenWhenActivated(t);
        }
    }

    private void CloseOtherWindows()
    {
        if (closeMenuOnClick)
        {
            GameObject[] windows = GameObject.FindGameObjectsWithTag("window");
            foreach (GameObject window in windows)
                NGUITools.SetActive(window, false);
        }
    }

    private void OnClick()
    {
        if (type == UnitType.Character)
            MMCommandSystem.Instance.SelectedCharacter = _character;

        _menuToOpen = ManagementModeGUIManager.Instance.unitManagement;
        if (_menuToOpen != null)
        {
            // Closing runs before activation, so the menu ends up active even if it carries the
            // "window" tag itself.
            CloseOtherWindows();
            SetMenu();
            NGUITools.SetActive(_menuToOpen, true);
        }
    }
}
