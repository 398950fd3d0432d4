/*
 * Builds the dispatch composition panel. It shows the vehicles queued for dispatch as a vertical
 * list, shows the vehicle count against a limit of ExtraUnitsToDispatch + 4, and checks the queued
 * force against the current mission's requirements when the proceed button is clicked. Vehicles
 * are added and removed one at a time, and each change updates _vehicleObjectDictionary and
 * re-stacks the list items. Validation reads DispatchData.Instance.Vehicles, not the dictionary.
 * FillListWithUnitConditions builds one UnitCondition per mission flag, and the queued vehicles
 * and their characters count down each condition's vehicle and personnel amounts. If validation
 * passes, the mission is started and the Loading scene is loaded; if it fails, an error window
 * explains why.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UnitsToBeDispatched : MonoBehaviour {
    public GameObject vehicleItemPrefab;
    public GameObject supportUnitItemPrefab;
    public UILabel dispatchCompositionLabel;
    public UILabel ownUnitsLabel;
    public UILabel supportUnitsLabel;
    public UILabel supportUnitsTotalCostLabel;
    public UILabel unitAmountLabel;
    public GameObject proceedToMissionButton;
    public GameObject ownUnitsGridObject;
    public GameObject supportUnitsGridObject;
    /// <summary>
    /// Vertical distance between stacked vehicle items in UpdateOwnVehiclesGrid, in local units.
    /// </summary>
    public int spaceBetweenItems = 30;

    /// <summary>
    /// Maps each queued vehicle to its list item, so removal can destroy the right object. A
    /// vehicle can appear here only once, because Dictionary.Add throws on a duplicate key.
    /// </summary>
    private Dictionary<Vehicle, GameObject> _vehicleObjectDictionary = new Dictionary<Vehicle,GameObject>();

    void Start() {
        // A failed check is only logged and setup continues. unitAmountLabel is not part of the
        // check, so it is treated as optional and tested before every use.
        if (!CheckPublicFields()) {
            Debug.LogError("Some of the public fields are null. Fix this.");
        }

        SetLabels();
        UIEventListener.Get(proceedToMissionButton).onClick += OnClickStartMission;

        if (unitAmountLabel) {
            ShowTooltip tooltip = unitAmountLabel.gameObject.AddComponent<ShowTooltip>();
            tooltip.SetTooltip(unitAmountLabel.gameObject, Language.Get("DM_TOOLTIP_UNITLIMIT"), new Vector2(25, 25));
        }
    }

    void Update() {
        if (unitAmountLabel) {
            int vehicleCount = DispatchData.Instance.Vehicles.Count;
            // The limit matches the one in CheckIfUnitConditionsAreMet: with ExtraUnitsToDispatch
            // = 1 the maximum is 5, so 5 vehicles shows "5/5" in green and 6 shows "6/5" in red.
            int maxUnits = ManagementModeManager.ExtraUnitsToDispatch + 4;
            unitAmountLabel.text = vehicleCount + "/" + maxUnits;
            if (vehicleCount <= maxUnits) {
                unitAmountLabel.color = Color.green;
            }
            else {
                unitAmountLabel.color = Color.red;
            }
        }
    }

    private void SetLabels() {
        dispatchCompositionLabel.text = Language.Get("DM_COMPOSITION_HEADLINE");
        ownUnitsLabel.text = Language.Get("DM_COMPOSITION_OWNUNITS");
        supportUnitsLabel.text = Language.Get("DM_COMPOSITION_SUPPORTUNITS");
        supportUnitsTotalCostLabel.text = Language.Get("DM_COMPOSITION_TOTALCOST");

        // The button label is optional; without a child UILabel the text is simply not set.
        UILabel proceedToMissionButtonLabel = proceedToMissionButton.GetComponentInChildren<UILabel>();
        if (proceedToMissionButtonLabel != null) {
            proceedToMissionButtonLabel.text = Language.Get("DM_COMPOSITION_BUTTON");
        }
    }

    private bool CheckPublicFields() {
        return vehicleItemPrefab != null &&
            supportUnitItemPrefab != null &&
            dispatchCompositionLabel != null &&
            ownUnitsLabel != null &&
            supportUnitsLabel != null &&
            supportUnitsTotalCostLabel != null &&
            proceedToMissionButton != null;
    }

    /// <summary>
    /// Creates a list item under ownUnitsGridObject and links it to the vehicle. The item is kept
    /// only if the prefab carries a UnitGridItem; otherwise the new object is destroyed and nothing
    /// is recorded.
    /// </summary>
    public void AddVehicleToBeDispatched(Vehicle vehicle) {
        if (vehicle != null) {
            GameObject newVehicle = Instantiate(vehicleItemPrefab) as GameObject;
            newVehicle.transform.parent = ownUnitsGridObject.transform;
            newVehicle.transform.localScale = Vector3.one;
            UnitGridItem newItem = newVehicle.GetComponent<UnitGridItem>();
            if (newItem != null) {
                newItem.CurrentVehicle = vehicle;
                _vehicleObjectDictionary.Add(vehicle, newVehicle);
            }
            else {
                Destroy(newVehicle);
            }
        }

        // Runs even for a null vehicle, so the existing items are re-stacked anyway.
        UpdateOwnVehiclesGrid();
    }

    public void RemoveVehicleFromBeingDispatched(Vehicle vehicle) {
        // Vehicles that are not queued are ignored, and no re-stacking happens for them.
        if (_vehicleObjectDictionary.ContainsKey(vehicle)) {
            Destroy(_vehicleObjectDictionary[vehicle]);
            _vehicleObjectDictionary.Remove(vehicle);
            UpdateOwnVehiclesGrid();
        }
    }

    private void UpdateOwnVehiclesGrid() {
        int counter = 0;

        // Stacks items downward in the dictionary's enumeration order: item n sits at y =
        // -spaceBetweenItems * n and z = -5. With the default spacing of 30, the third item lands
        // at y = -60.
        foreach (GameObject unitItem in _vehicleObjectDictionary.Values) {
            Vector3 popUpPos = Vector3.zero;
            popUpPos.z -= 5;
            popUpPos.y -= spaceBetweenItems * counter++;
            unitItem.transform.localPosition = popUpPos;
        }
    }

    private void OnClickStartMission(GameObject go) {
        UnitConditionErrorCode errorCode = UnitConditionErrorCode.Success;

        // The mission starts only if the conditions pass and at least one vehicle is queued. When
        // the conditions pass with zero vehicles, errorCode stays Success, so the error branch
        // falls to the default wrong-composition message.
        if (CheckIfUnitConditionsAreMet(ref errorCode) && DispatchData.Instance.Vehicles.Count > 0) {
            MissionContainer mission = GameManager.Instance.GetMissionContainer();
            if (mission == null) Debug.LogError("Cannot find MissionContainer");
            AccidentData accidentData = mission.GetCurrentMissionInstanceData();

            // LevelToLoad is set to the mission's map name and the pause is cleared before the
            // Loading scene is requested.
            ManagementModeManager.Instance.ChangeLevel();
            DispatchData.Instance.LevelToLoad = accidentData.mapName;
            DispatchModeManager.Instance.SetPause(false);

            // The mission type is read from the "Missions" language table under the key
            // "<GAMEOBJECTNAME>_MISSIONTYPE" and parsed by GetMissionTypeByString. If it cannot be
            // parsed, only an error is logged and the level still loads.
            PlayerData.MissionType? missionType = AssetController.Instance.CurrentPlayerData.GetMissionTypeByString(Language.Get(accidentData.gameobjectName.ToUpper() + "_MISSIONTYPE", "Missions"));
            if (missionType != null) {
                AssetController.Instance.CurrentPlayerData.StartMission(accidentData.gameobjectName, (PlayerData.MissionType)missionType);
            }
            else {
                Debug.LogError("Incorrect MissionType! Check the field " + accidentData.gameobjectName.ToUpper() +
                "_MISSIONTYPE from GDocs.");
            }

            Application.LoadLevel("Loading");
        }
        else {
            Debug.Log("Nothing is being sent");
            string messageString = string.Empty;
            string headlineString = string.Empty;

            // Only TooManyUnits has its own text. NotEnoughPersonnel, NotEnoughVehicles,
            // NotEnoughUnits and Success all show the generic composition error.
            switch (errorCode) {
                case UnitConditionErrorCode.TooManyUnits: {
                        messageString = Language.Get("DM_ERROR_TOO_MANY_UNITS") + " " + Language.Get("DM_ERROR_TOO_MANY_UNITS_TIP");
                        headlineString = Language.Get("DM_ERROR_TOO_MANY_UNITS_HEADLINE");
                        break;
                    }
                default: {
                        messageString = Language.Get("DM_ERROR_WRONGCOMPOSITION_MESSAGE");
                        headlineString = Language.Get("DM_ERROR_HEADLINE");
                        break;
                    }
            }

            MessageWindow window = GUIHelper.Instance.CreateMessageWindow(messageString, headlineString, Language.Get("DM_ERROR_BUTTON"), false);
            // Iterating a Transform visits only direct children, so only the window's first-level
            // children are moved to the DispatchMode layer before it is shown.
            foreach (Transform child in window.transform) {
                child.gameObject.layer = LayerMask.NameToLayer("DispatchMode");
            }
            window.ShowMessage(true);
        }
    }

    /// <summary>
    /// CheckIfUnitConditionsAreMet sets only Success, TooManyUnits, NotEnoughPersonnel,
    /// NotEnoughVehicles or NotEnoughUnits.
    /// </summary>
    public enum UnitConditionErrorCode {
        Success,
        TooManyUnits,
        NoAmbulance,
        NoFireUnits,
        NotEnoughVehicles,
        NotEnoughPersonnel,
        NotEnoughUnits,
        UnknownError,
    }

    /// <summary>
    /// Reports through errorCode why the queued vehicles fail the current mission, or Success.
    /// Checks run in this order: skip rules, the unit limit, then each condition in turn, stopping
    /// at the first failure.
    /// </summary>
    private bool CheckIfUnitConditionsAreMet(ref UnitConditionErrorCode errorCode) {
        MissionContainer mission = GameManager.Instance.GetMissionContainer();
        if (mission == null) Debug.LogError("Cannot find MissionContainer");
        AccidentData accidentData = mission.GetCurrentMissionInstanceData();
        // FillListWithUnitConditions creates new UnitCondition objects on every call, so the
        // counters decremented below never carry over to the next click.
        List<UnitCondition> missionCondition = new List<UnitCondition>(FillListWithUnitConditions(accidentData.missionTypes));

        // With no conditions, or when MissionSelector.RequireUnits is false, the composition
        // passes without the unit-limit check.
        if (missionCondition.Count == 0 || !MissionSelector.RequireUnits) {
            errorCode = UnitConditionErrorCode.Success;
            return true;
        }

        if (ManagementModeManager.ExtraUnitsToDispatch + 4 < DispatchData.Instance.Vehicles.Count) {
            errorCode = UnitConditionErrorCode.TooManyUnits;
            return false;
        }


        // Every condition is checked against all queued vehicles, so one vehicle and its crew can
        // count toward several conditions. For example, a fire truck with two firefighters
        // satisfies both the fire and interior fire conditions.
        foreach (UnitCondition condition in missionCondition) {
            List<string> allVehiclesTypes = new List<string>(condition.vehicleType);

            foreach (Vehicle v in DispatchData.Instance.Vehicles) {
            //Check veh types and remove enough vehicles from the condition
                foreach (string vehType in condition.vehicleType) {
                    if (vehType == v.UnitType) {
                        //Here check for correct combination
                        if (condition.allVehicleTypes && allVehiclesTypes.FindIndex(m => m == vehType) >= 0) {
                            condition.vehicleAmount--;
                            allVehiclesTypes.Remove(vehType);
                        }
                        else {
                            condition.vehicleAmount--;
                        }
                    }
                }
                //Check units and remove enough units from condition
                foreach (Character c in v.CharactersIn) {
                    // unitAmounts and unitTypes are parallel lists: index i holds the remaining
                    // count for profession i. Each character decrements every entry that matches
                    // its profession.
                    for (int i = 0; i < condition.unitAmounts.Count; i++) {
                        if (condition.unitTypes[i] == c.CurrentProfession) {
                            condition.unitAmounts[i]--;
                        }
                    }
                }
            }

            //If any of the counters (vehicle or unit counter) is above zero, then the mission can't be started
            foreach (int unitCondition in condition.unitAmounts) {
                if (unitCondition > 0) {
                    errorCode = UnitConditionErrorCode.NotEnoughPersonnel;
                    return false;
                }
            }
            // Counters that went below zero mean a surplus and still pass. For a medical mission
            // (2 paramedics, 1 ambulance), one ambulance carrying two paramedics brings both
            // counters to 0 and the condition passes.
            if (condition.vehicleAmount > 0) {
                errorCode = UnitConditionErrorCode.NotEnoughVehicles;
                return false;
            }
            if (condition.allVehicleTypes && allVehiclesTypes.Count > 0) {
                errorCode = UnitConditionErrorCode.NotEnoughUnits;
                return false;
            }
        }

        errorCode = UnitConditionErrorCode.Success;
        return true;
    }

    /// <summary>
    /// Requirements for one mission type: how many vehicles of the listed unit types and how many
    /// characters of each profession must be dispatched. The validation decrements these counters
    /// in place.
    /// </summary>
    public class UnitCondition {
        public int vehicleAmount = 0;
        public bool allVehicleTypes = false;
        public List<int> unitAmounts = new List<int>();
        public List<Character.Profession> unitTypes = new List<Character.Profession>();
        public int missionType = -1;
        public List<string> vehicleType = new List<string>();

        public UnitCondition() {

        }

        /// <summary>
        /// Maps 0 (and any unknown value) to fire, 1 to medical, 2 to rescue and 3 to interior
        /// fire. vehicleType is filled with localized unit-type strings from the "Vehicles" table,
        /// which are compared against Vehicle.UnitType. Initialize leaves allVehicleTypes false.
        /// </summary>
        public void Initialize(int _missionType) {
            missionType = _missionType;

            switch (_missionType) {
                case 1: //medical mission
                    unitAmounts.Add(2);
                    unitTypes.Add(Character.Profession.Paramedic);
                    vehicleAmount = 1;
                    //Ambulance
                    vehicleType.Add(Language.Get("VEH010_UNITTYPE", "Vehicles"));
                    //Aerial Ambulance
                    vehicleType.Add(Language.Get("VEH011_UNITTYPE", "Vehicles"));
                    break;
                case 2: //rescue
                    unitAmounts.Add(1);
                    unitTypes.Add(Character.Profession.Firefighter);
                    unitAmounts.Add(2);
                    unitTypes.Add(Character.Profession.Paramedic);
                    vehicleAmount = 1;
                    //Rescue unit
                    vehicleType.Add(Language.Get("VEH004_UNITTYPE", "Vehicles"));
                    //Heavy rescue unit
                    vehicleType.Add(Language.Get("VEH005_UNITTYPE", "Vehicles"));
                    break;
                case 3://interior fire mission
                    unitAmounts.Add(2);
                    unitTypes.Add(Character.Profession.Firefighter);
                    vehicleAmount = 1;
                    //Fire truck
                    vehicleType.Add(Language.Get("VEH001_UNITTYPE", "Vehicles"));
                    //Tanker
                    vehicleType.Add(Language.Get("VEH003_UNITTYPE", "Vehicles"));
                    //Airportfiretruck
                    vehicleType.Add(Language.Get("VEH015_UNITTYPE", "Vehicles"));
                    break;
                case 0://fire mission
                default:
                    unitAmounts.Add(2);
                    unitTypes.Add(Character.Profession.Firefighter);
                    vehicleAmount = 1;
                    //Fire truck
                    vehicleType.Add(Language.Get("VEH001_UNITTYPE", "Vehicles"));
                    //Forest fire truck
                    vehicleType.Add(Language.Get("VEH002_UNITTYPE", "Vehicles"));
                    //Tanker
                    vehicleType.Add(Language.Get("VEH003_UNITTYPE", "Vehicles"));
                    //Supply unit
                    vehicleType.Add(Language.Get("VEH006_UNITTYPE", "Vehicles"));
                    //Hook lift truck
                    vehicleType.Add(Language.Get("VEH008_UNITTYPE", "Vehicles"));
                    //Airportfiretruck
                    vehicleType.Add(Language.Get("VEH015_UNITTYPE", "Vehicles"));
                    break;
            }
        }
    }

    /// <summary>
    /// Adds one initialized condition per flag that is set, in the order fire, interior fire,
    /// medical, rescue. If no flag is set the list is empty, and the validation then passes.
    /// </summary>
    public static List<UnitCondition> FillListWithUnitConditions(MissionTypes missionTypes) {
        List<UnitCondition> unitConditions = new List<UnitCondition>();
        if (missionTypes.fireMission) {
            unitConditions.Add(new UnitCondition());
            unitConditions.Last().Initialize(0);
        }

        if (missionTypes.interiorFireMission) {
            unitConditions.Add(new UnitCondition());
            unitConditions.Last().Initialize(3);
        }

        if (missionTypes.medicalMission) {
            unitConditions.Add(new UnitCondition());
            unitConditions.Last().Initialize(1);
        }

        if (missionTypes.rescueMission) {
            unitConditions.Add(new UnitCondition());
            unitConditions.Last().Initialize(2);
        }

        return unitConditions;
    }
}
