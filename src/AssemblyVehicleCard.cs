/*
 * Shows one vehicle's details on a card and lets the player add a copy of it to the free-play
 * vehicle roster or take it off again. Setting MyVehicle fills the portrait, name, unit-type line,
 * description and equipment icons. The add and remove buttons are wired in Awake and unwired in
 * OnDestroy. Adding only succeeds while the roster has fewer than four entries. Removing only
 * works for a vehicle whose roster status is OnStation. The static RosterAdd and RosterRemove
 * events report each change.
 */
using UnityEngine;
using System;

public class AssemblyVehicleCard : MonoBehaviour
{
    private UITexture _portrait;
    private UILabel _name;
    private UILabel _unitType;
    private UILabel _description;
    private EquipmentIcons _equipments;
    private UIImageButton _buttonAdd;
    private UIImageButton _buttonRemove;

    private Vehicle _vehicle;

    /// <summary>
    /// Static, so one subscriber hears adds and removes from every card instance.
    /// </summary>
    public static event Action<Vehicle> RosterAdd;
    public static event Action<Vehicle> RosterRemove;

#region Properties

    public Vehicle MyVehicle
    {
        get
        {
            return _vehicle;
        }
        // The setter refreshes every widget at once, so it needs Awake to have found the
        // components and a non-null vehicle, since SetDetails dereferences both.
        set
        {
            _vehicle = value;
            SetDetails();
        }
    }

#endregion

#region Unity event functions

    private void Awake()
    {
        // Init must come first because the listeners attach to the button objects that Init looks
        // up.
        Init();
        RegisterEventListeners();
    }

    private void OnDestroy()
    {
        UnregisterEventListeners();
    }

#endregion

#region Init

    private void Init()
    {
        FindAndGetComponents();
    }

    private void FindAndGetComponents()
    {
        Transform portrait = transform.Find("Portrait/Sprite");
        Transform name = transform.Find("Info/Name/Value");
        Transform unitType = transform.Find("Info/Unittype/Value");
        Transform description = transform.Find("Info/Description/Value");
        Transform equipments = transform.Find("Info/Equipment/Values");
        Transform add = transform.Find("ButtonAdd");
        Transform remove = transform.Find("ButtonRemove");

        if (!Toolkit.AreAllAttributesNotNull(portrait, name, unitType, description, equipments, add, remove))
        {
            Debug.LogError("Unable to find transforms, check prefab!");
            // Returning here leaves every component field null.
            return;
        }

        _portrait = portrait.GetComponent<UITexture>();
        _name = name.GetComponent<UILabel>();
        _unitType = unitType.GetComponent<UILabel>();
        _description = description.GetComponent<UILabel>();
        _equipments = equipments.GetComponent<EquipmentIcons>();
        _buttonAdd = add.GetComponent<UIImageButton>();
        _buttonRemove = remove.GetComponent<UIImageButton>();

        if (!Toolkit.AreAllAttributesNotNull(_portrait, _name, _unitType, _description, _equipments, _buttonAdd, _buttonRemove))
        {
            // Only logs; the fields that were found stay assigned.
            Debug.LogError("Unable to get components, check prefab!");
        }
    }

#endregion

#region Events

    private void RegisterEventListeners()
    {
        UIEventListener.Get(_buttonAdd.gameObject).onClick += AddVehicleToRoster;
        UIEventListener.Get(_buttonRemove.gameObject).onClick += RemoveVehicleFromRoster;
    }

    private void UnregisterEventListeners()
    {
        UIEventListener.Get(_buttonAdd.gameObject).onClick -= AddVehicleToRoster;
        UIEventListener.Get(_buttonRemove.gameObject).onClick -= RemoveVehicleFromRoster;
    }

#endregion

#region Details

    private void SetDetails()
    {
        _portrait.mainTexture = _vehicle.PortraitTexture;
        _name.text = _vehicle.Name;
        // Example: UnitType "Engine", the localized text T and 6 character slots give "Engine - T
        // 6".
        _unitType.text = _vehicle.UnitType + " - " + Language.Get("DM_DETAILS_UNITSTAFFING", "Sheet1") + " " + _vehicle.CharacterSlots;
        _description.text = _vehicle.Description;
        _equipments.AddIcons(_vehicle);
    }

#endregion

#region Roster

    private void AddVehicleToRoster(GameObject go)
    {
        // The roster is capped at four vehicles; a fifth add does nothing and raises no event.
        if (FreePlayController.Instance.VehicleRoster.Count < 4)
        {
            // ModdedVehicle is tested first so a mod vehicle is copied as its own subtype. The
            // card's field is replaced by the copy, so a later remove from this card looks up that
            // copy.
            if (_vehicle is ModdedVehicle)
            {
                // copy vehicle
                _vehicle = new ModdedVehicle(_vehicle, true, null);
            }
            else
            {
                // copy vehicle
                _vehicle = new Vehicle(_vehicle, true, null);
            }

            FreePlayController.Instance.VehicleRoster.Add(_vehicle, FreePlayController.RosterStatus.OnStation);

            if (RosterAdd != null)
            {
                RosterAdd(_vehicle);
            }
        }
    }

    private void RemoveVehicleFromRoster(GameObject go)
    {
        // ContainsKey is checked first so the status lookup only runs for a vehicle that is in the
        // roster; vehicles with any other status are left alone.
        if (FreePlayController.Instance.VehicleRoster.ContainsKey(_vehicle) && FreePlayController.Instance.VehicleRoster[_vehicle] == FreePlayController.RosterStatus.OnStation)
        {
            // Crew members are set back to OnStation before the vehicle leaves; those not in the
            // character roster are skipped.
            foreach (Character character in _vehicle.CharactersIn)
            {
                if (FreePlayController.Instance.CharacterRoster.ContainsKey(character))
                {
                    FreePlayController.Instance.CharacterRoster[character] = FreePlayController.RosterStatus.OnStation;
                }
            }
            FreePlayController.Instance.VehicleRoster.Remove(_vehicle);

            if (RosterRemove != null)
            {
                RosterRemove(_vehicle);
            }
        }
    }

#endregion
}
