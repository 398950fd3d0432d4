/*
 * Provides the staffing panel for one vehicle. It shows a header, one seat frame per
 * CharacterSlots entry, and a table of available characters taken from DispatchModeManager's
 * pools: paramedics for ambulance types, firefighters otherwise. Assigning CurrentVehicle builds
 * everything, and Awake measures the frame size beforehand so the table can be laid out. Clicking
 * an available portrait moves that character from its pool into the vehicle's CharactersIn and
 * fills the first empty seat; clicking a filled seat reverses the move. Closing returns every
 * seated character to its pool, and the dispatch button hands the vehicle to DispatchModeManager
 * and destroys the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehicleDetailsPanel : MonoBehaviour {
    public UILabel headlineLabel;
    public UILabel unitStaffing;
    public UILabel availablePersonnel;
    public Transform firstCharacterPortraitPosition;
    public Transform allCharactersPortraitPosition;
    public GameObject characterFramePrefab;
    public GameObject portrait;

    public GameObject button;
    public GameObject closeButton;

    private Vehicle _vehicle;
    /// <summary>
    /// Size of one character frame, measured in Awake; UpdateTable uses it as the table cell size.
    /// </summary>
    private Vector2 _characterSlotSize;
    public int charactersInRow = 4;
    /// <summary>
    /// Maps each available-character portrait in the table to its character. SetCharacters rebuilds
    /// it on every staffing change.
    /// </summary>
    private Dictionary<GameObject, Character> _availableCharacterPortraitDictionary = new Dictionary<GameObject, Character>();
    /// <summary>
    /// Maps each seat frame to the character sitting in it, with null meaning the seat is empty.
    /// </summary>
    private Dictionary<GameObject, Character> _charactersInVehicleDictionary = new Dictionary<GameObject, Character>();

    /// <summary>
    /// Setting a vehicle fills the header and table first, then builds the seats and seats the
    /// vehicle's current crew, then refreshes the staffing count.
    /// </summary>
    public Vehicle CurrentVehicle {
        get {
            return _vehicle;
        }
        set {
            _vehicle = value;
            SetVehicle();
            CreateEmptySlots();
            SetUnitstaffingText();
        }
    }

    void Awake() {
        // A temporary frame is created only to measure its sprite, then destroyed. Without a
        // sprite the size is zero and every table portrait is placed at the same spot.
        GameObject dummy = Instantiate(characterFramePrefab) as GameObject;
        UISprite sprite = dummy.GetComponentInChildren<UISprite>();
        if (sprite != null) {
            _characterSlotSize = GUIHelper.Instance.CalculateSpriteSize(sprite);
        }
        else {
            _characterSlotSize = Vector2.zero;
        }
        Destroy(dummy);
    }

	void Start () {
        if (!CheckPublicFields()) {
            Debug.LogError("None of the public fields can be null in this script!");
        }

        UILabel buttonLabel = button.GetComponentInChildren<UILabel>();
        if (buttonLabel != null) {
            buttonLabel.text = Language.Get("DM_DETAILS_BUTTON");
        }

        UIEventListener.Get(closeButton).onClick += CloseWindow;
        UIEventListener.Get(button).onClick += AddVehicleToBeDispatched;
	}

    private void CreateEmptySlots() {
        float totalWidth = 0;
        _charactersInVehicleDictionary.Clear();
        // Seat i is placed at x = width * i, where width is taken from the first seat's sprite.
        // With an 80-wide frame, three slots sit at x = 0, 80 and 160.
        for (int i = 0; i < _vehicle.CharacterSlots; i++) {
            GameObject characterSlot = Instantiate(characterFramePrefab) as GameObject;
            characterSlot.transform.parent = firstCharacterPortraitPosition;
            characterSlot.transform.localScale = Vector3.one;
            Vector3 newPos = Vector3.zero;
            _charactersInVehicleDictionary.Add(characterSlot, null);

            if (i == 0) {
                UISprite sprite = characterSlot.GetComponentInChildren<UISprite>();
                totalWidth = GUIHelper.Instance.CalculateSpriteSize(sprite).x;
            }
            newPos.x += totalWidth*i;
            characterSlot.transform.localPosition = newPos;
        }
        // Factor in allocated units
        foreach (Character c in _vehicle.CharactersIn) {

            foreach (KeyValuePair<GameObject, Character> characterPortrait in _charactersInVehicleDictionary) {
                if (characterPortrait.Value == null) {
                    GameObject container = characterPortrait.Key.transform.FindByName("PortraitPosition", true, false).gameObject;
                    _charactersInVehicleDictionary[characterPortrait.Key] = c;
                    GUIHelper.Instance.CreateCharacterPortrait(c, Vector3.one, container, GUIHelper.PortraitSize.S_80);
                    UIEventListener.Get(characterPortrait.Key).onClick += RemoveCharacterFromVehicle;
                    ShowTooltip tooltip = characterPortrait.Key.AddComponent<ShowTooltip>();
                    tooltip.SetTooltip(characterPortrait.Key, c.FirstName + " " + c.LastName, new Vector2(50,25));
                    break;
                }
            }
        }

        UpdateTable();
    }

    /// <summary>
    /// Destroys the panel right after handing over the vehicle, so its seated characters stay in
    /// CharactersIn instead of returning to the pools.
    /// </summary>
    private void AddVehicleToBeDispatched(GameObject go) {
        DispatchModeManager.Instance.AddVehicleToBeDispatched(_vehicle);
        Destroy(gameObject);
    }

    private void CloseWindow(GameObject go) {
        // Filled seats are collected first because RemoveCharacterFromVehicle writes to
        // _charactersInVehicleDictionary, which cannot change while it is being enumerated.
        List<GameObject> charactersInside = new List<GameObject>();
        // Remove all characters properly from this vehicle
        foreach (KeyValuePair<GameObject, Character> gameObjectCharacter in _charactersInVehicleDictionary) {
            if (gameObjectCharacter.Value != null)
                charactersInside.Add(gameObjectCharacter.Key);
        }

        foreach (GameObject gObject in charactersInside) {
            RemoveCharacterFromVehicle(gObject);
        }

        DispatchModeManager.Instance.InstantiateVehicleDetailsPanel(null);
    }

    private bool CheckPublicFields() {
        return (headlineLabel != null &&
            unitStaffing != null &&
            availablePersonnel != null &&
            firstCharacterPortraitPosition != null &&
            allCharactersPortraitPosition != null &&
            characterFramePrefab != null &&
            portrait != null &&
            button != null);
    }

    private void SetVehicle() {
        // VehicleId is formatted with "D2", so an id of 7 appears as "07".
        headlineLabel.text = _vehicle.Name + " (" + _vehicle.UnitType + "-" + _vehicle.VehicleId.ToString("D2") + ")";
        SetUnitstaffingText();
        availablePersonnel.text = Language.Get("DM_DETAILS_AVAILABLEPERSONNEL");
        GUIHelper.Instance.CreateVehiclePortrait(_vehicle, Vector3.one, ref portrait, true);
        SetCharacters();
    }

    private void SetUnitstaffingText() {
        unitStaffing.text = Language.Get("DM_DETAILS_UNITSTAFFING") + " (" + _vehicle.CharactersIn.Count + "/" + _vehicle.CharacterSlots + ")";
    }

    /// <summary>
    /// Destroys and rebuilds the whole available-character table from the current pool, so a
    /// character that was just moved in or out shows up or disappears right away.
    /// </summary>
    private void SetCharacters() {
        foreach (GameObject go in _availableCharacterPortraitDictionary.Keys) {
            Destroy(go);
        }
        _availableCharacterPortraitDictionary.Clear();

        List<Character> characters = null;
        // The pool depends only on the vehicle type. Ambulance and LargeAmbulance list paramedics;
        // every other type lists firefighters.
        if (_vehicle.Type == Vehicle.VehicleType.Ambulance || _vehicle.Type == Vehicle.VehicleType.LargeAmbulance) {
            characters = DispatchModeManager.Instance.AvailableParamedics;
        }
        else {
            characters = DispatchModeManager.Instance.AvailableFirefighters;
        }

        foreach (Character c in characters) {
            GameObject slot = Instantiate(characterFramePrefab) as GameObject;
            slot.name = c.LastName + c.FirstName;
            slot.transform.parent = allCharactersPortraitPosition;
            slot.transform.localScale = Vector3.one;
            GameObject container = slot.transform.FindByName("PortraitPosition", true, false).gameObject;
            GUIHelper.Instance.CreateCharacterPortrait(c, Vector3.one, container, GUIHelper.PortraitSize.S_80);
            _availableCharacterPortraitDictionary.Add(slot, c);

            SetUISound(slot, true);
            UIEventListener.Get(slot).onClick += AddCharacterToVehicle;
            ShowTooltip tooltip = slot.AddComponent<ShowTooltip>();
            tooltip.SetTooltip(slot, c.FirstName + " " + c.LastName, new Vector2(50, 25));
        }

        UpdateTable();
    }

    private void AddCharacterToVehicle(GameObject go) {
        // Does nothing when the vehicle is full, when CharactersIn already holds CharacterSlots
        // characters.
        if (_vehicle.CharactersIn.Count >= _vehicle.CharacterSlots) {
            return;
        }
        if (_availableCharacterPortraitDictionary.ContainsKey(go)) {
            Character characterToBeAdded = _availableCharacterPortraitDictionary[go];
            _vehicle.CharactersIn.Add(characterToBeAdded);
            // The character leaves the pool that matches its profession: firefighters leave
            // AvailableFirefighters and everyone else leaves AvailableParamedics. This mirrors
            // RemoveCharacterFromVehicle.
            if (characterToBeAdded.CurrentProfession == Character.Profession.Firefighter) {
                DispatchModeManager.Instance.AvailableFirefighters.Remove(characterToBeAdded);
            }
            else {
                DispatchModeManager.Instance.AvailableParamedics.Remove(characterToBeAdded);
            }
            // Rebuilding the table here also destroys the clicked portrait.
            SetCharacters();
            SetUnitstaffingText();
            // Find a free slot in the vehicle
            foreach (KeyValuePair<GameObject, Character> characterPortrait in _charactersInVehicleDictionary) {
                if (characterPortrait.Value == null) {
                    GameObject container = characterPortrait.Key.transform.FindByName("PortraitPosition", true, false).gameObject;
                    _charactersInVehicleDictionary[characterPortrait.Key] = characterToBeAdded;
                    GUIHelper.Instance.CreateCharacterPortrait(characterToBeAdded, Vector3.one, container, GUIHelper.PortraitSize.S_80);
                    UIEventListener.Get(characterPortrait.Key).onClick += RemoveCharacterFromVehicle;
                    SetUISound(characterPortrait.Key, true);
                    ShowTooltip tooltip = characterPortrait.Key.AddComponent<ShowTooltip>();
                    tooltip.SetTooltip(characterPortrait.Key, characterToBeAdded.FirstName + " " + characterToBeAdded.LastName, new Vector2(50, 25));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// With true, a UIButtonSound is added only if none exists; with false, the existing one is
    /// destroyed.
    /// </summary>
    private void SetUISound(GameObject go, bool setSound) {
        if (setSound) {
            if (!go.GetComponent<UIButtonSound>()) {
                go.AddComponent<UIButtonSound>();
            }
        }
        else {
            Destroy(go.GetComponent<UIButtonSound>());
        }
    }

    /// <summary>
    /// Lays out only the available-character table, filling rows left to right. Column is counter %
    /// charactersInRow and row is counter / charactersInRow. With 4 per row and 80x100 frames, the
    /// sixth portrait (counter 5) lands at (80, -100, -5).
    /// </summary>
    private void UpdateTable() {
        int counter = 0;

        foreach (GameObject go in _availableCharacterPortraitDictionary.Keys) {
            int divider = counter / charactersInRow;
            Vector3 pos = Vector3.zero;
            pos.x += (counter % charactersInRow) * _characterSlotSize.x;
            pos.y -= divider * _characterSlotSize.y;
            pos.z -= 5;
            go.transform.localPosition = pos;
            counter++;
        }
    }

    /// <summary>
    /// The click listener exists only on filled seats, so an empty seat never reaches this method.
    /// </summary>
    private void RemoveCharacterFromVehicle(GameObject go) {
        if (_charactersInVehicleDictionary.ContainsKey(go)) {
            Character chara = _charactersInVehicleDictionary[go];
            _vehicle.CharactersIn.Remove(chara);
            if (chara.CurrentProfession == Character.Profession.Firefighter) {
                DispatchModeManager.Instance.AvailableFirefighters.Add(chara);
            }
            else {
                DispatchModeManager.Instance.AvailableParamedics.Add(chara);
            }

            // Removes the first sprite under PortraitPosition, which is taken as the character
            // portrait, and strips the seat's sound and tooltip so it looks empty.
            GameObject portraitPosition = go.transform.FindByName("PortraitPosition", true, false).gameObject;
            UISprite sprite = portraitPosition.GetComponentInChildren<UISprite>();
            if (sprite != null) {
                Destroy(sprite.gameObject);
            }
            SetUISound(go, false);
            Destroy(go.GetComponent<ShowTooltip>());
            SetCharacters();
            SetUnitstaffingText();
            _charactersInVehicleDictionary[go] = null;
            // Remove the listener
            UIEventListener.Get(go).onClick -= RemoveCharacterFromVehicle;
        }
    }
}
