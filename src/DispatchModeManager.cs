/*
 * Coordinates dispatch mode as a scene-wide singleton. When ManagementModeState raises
 * DispatchModeActivated, it resets audio, tooltips and the pause menu, clears the
 * dispatched-vehicle list, refills the available-units grid, sorts the player's characters into
 * paramedic and firefighter pools, and broadcasts the mission briefing before autosaving.
 * Afterwards, vehicles move between the available and to-be-dispatched panels, and selecting a
 * grid item replaces the single open details window.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Managene Dispatch Mode activities.
/// </summary>
public class DispatchModeManager : MonoBehaviour
{
    public GameObject vehicleDetailsWindowPrefab;
    public GameObject tooltipManagerPrefab;
    public AvailabelUnitsPanel availableUnitsPanel;
    public MapPanel mapPanel;
    public UnitsToBeDispatched unitsToBeDispatchedPanel;
    public PauseMenu pauseMenu;

    /// <summary>
    /// Set in Awake and not cleared in OnDestroy, so Instance refers to the last
    /// DispatchModeManager that woke.
    /// </summary>
    private static DispatchModeManager _instance;
    private UICamera _uicamera;
    private VehicleDetailsPanel _currentDetailsWindow;
    private VehicleGridItem _selectedItem;
    /// <summary>
    /// Rebuilt on each dispatch-mode entry and refilled with a vehicle's crew when it leaves
    /// dispatch. The properties hand out these same lists, so callers that remove characters change
    /// the pools directly.
    /// </summary>
    private List<Character> _availableParamedics = new List<Character>();
    private List<Character> _availableFirefighters = new List<Character>();

    public static DispatchModeManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public List<Character> AvailableParamedics
    {
        get { return _availableParamedics; }
    }

    public List<Character> AvailableFirefighters
    {
        get { return _availableFirefighters; }
    }

    void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        if (!CheckPublicFields())
        {
            Debug.Log("Some of the public fields are null!");
        }

        // Falls back to a scene object named PauseMenu; if none is found pauseMenu stays null.
        if (pauseMenu == null)
        {
            var menu = GameObject.Find("PauseMenu");
            if (menu !=null)
            {
                pauseMenu = menu.GetComponent<PauseMenu>();
            }
        }

        // The handler is attached in Start and detached in OnDestroy. _uicamera is the UI camera
        // for this object's layer and becomes the parent of the tooltip manager, pause menu and
        // details windows.
        ManagementModeState.DispatchModeActivated += DispatchModeActivated;
        _uicamera = UICamera.FindCameraForLayer(gameObject.layer);
    }

    void OnDestroy()
    {
        ManagementModeState.DispatchModeActivated -= DispatchModeActivated;
    }

    private void DispatchModeActivated(ManagementModeState obj)
    {
        SoundManager.Instance.StopMusic();
        SoundManager.Instance.PlayAmbient("dispatch");
        
        PauseMenu.Instance.ForcedPause = false;
        Announcements.Instance.ResetAnnouncements();

        PauseMenu.CreateHelp("IsDispatchModePromptShown", "MODE_ENTRY_DM", new HelpTopic[] {HelpTopic.DispatchMode});

        // Enable AudioListener if it was not enabled.
        AudioListener listener = _uicamera.gameObject.GetComponent<AudioListener>();
        if (listener != null && !listener.enabled)
        {
            listener.enabled = true;
        }
        NGUITools.SetAudioListener(listener);

        // Replaces any existing tooltip manager with a fresh copy of the prefab under the UI
        // camera, on the camera's layer, at the origin with unit scale.
        TooltipManager.Instance.DestroyCurrentTooltipManager();
        GameObject tooltipController = Instantiate(tooltipManagerPrefab) as GameObject;
        tooltipController.name = tooltipManagerPrefab.name;
        tooltipController.transform.parent = _uicamera.transform;
        GUIHelper.Instance.SetLayerForGameObjectAndAllItsChildren(tooltipController, _uicamera.gameObject.layer);
        tooltipController.transform.localPosition = Vector3.zero;
        tooltipController.transform.localScale = Vector3.one;
        
        // Clear the list when entering Dispatch Mode so that the next Mission is managed with a clean list
        DispatchData.Instance.Vehicles.Clear();

        // Runs after DispatchData is cleared, so the grid and both pools are rebuilt from fresh
        // lists for the new mission.
        availableUnitsPanel.AvailableVehiclesGrid.SetGridItems();
        SetAvailableCharacters();

        mapPanel.SetMission();



        // Moves the pause menu onto this mode's UI camera layer and parent and points its anchor
        // at that camera, so it is drawn and positioned by the dispatch UI.
        GUIHelper.Instance.SetLayerForGameObjectAndAllItsChildren(pauseMenu.gameObject, _uicamera.gameObject.layer);
        
        var anchor = pauseMenu.GetComponentInChildren<UIAnchor>();
        if (anchor != null)
        {
            anchor.uiCamera = _uicamera.camera;
        }
        
        pauseMenu.transform.parent = _uicamera.gameObject.transform;
        pauseMenu.transform.localPosition = Vector3.zero;
        pauseMenu.transform.localScale = Vector3.one;

        //Clear memory from previously used prefab.
        foreach (var character in AssetController.Instance.PlayersCharacters)
        {
            character.StopUsingCurrentProp();
        }

        //Get the description of the mission from the language file
        MissionContainer missionContainer = GameManager.Instance.GetMissionContainer();
        
        if(missionContainer == null)
            Debug.LogError("Cannot find MissionContainer");
        
        AccidentData acc = missionContainer.GetCurrentMissionInstanceData();
        // The key is the mission object's name in upper case plus _DESCRIPTION, read from the
        // Missions section; a name fire gives FIRE_DESCRIPTION.
        string missionText = Language.Get(acc.gameobjectName.ToUpper() + "_DESCRIPTION", "Missions");
        
        //Broadcast the send text to pausemenu and missionButton
        UIRoot.Broadcast("SetMissionBriefingText", missionText);
        UIRoot.Broadcast("SetMissionGridItems", missionText);

        // Do AutoSave at the beginngin of this mission
        Autosave.DoAutoSave();
    }

    /// <summary>
    /// Check if all required components are set
    /// </summary>
    /// <returns>true on success</returns>
    private bool CheckPublicFields()
    {
        return vehicleDetailsWindowPrefab != null &&
            availableUnitsPanel != null &&
            mapPanel != null &&
            unitsToBeDispatchedPanel != null;
    }

    /// <summary>
    /// Destroy current VehicleDetailsPanel and instantiate new one for given item.
    /// </summary>
    /// <param name="item">VehicleGridItem</param>
    public void InstantiateVehicleDetailsPanel(VehicleGridItem item)
    {
        // Only one details window exists at a time; the old one is destroyed first, even when item
        // is null.
        if (_currentDetailsWindow != null)
        {
            Destroy(_currentDetailsWindow.gameObject);
        }

        // Deselects the previous item only when a different one is chosen; choosing the same item
        // again keeps it active.
        if (_selectedItem != item && _selectedItem != null)
        {
            _selectedItem.SetItemActive(false);
        }

        // new item is selected
        if (item == null)
        {
            // A null item clears the selection and leaves no window open.
            _selectedItem = item;
            _currentDetailsWindow = null;
            return;
        }
        
        _selectedItem = item;
        _selectedItem.SetItemActive(true);

        Vehicle currentVehicle = item.CurrentVehicle;

        GameObject newDetailsWindow = Instantiate(vehicleDetailsWindowPrefab) as GameObject;
        newDetailsWindow.transform.parent = _uicamera.transform;
        newDetailsWindow.transform.localScale = Vector3.one;

        VehicleDetailsPanel newDetailsPanel = newDetailsWindow.GetComponent<VehicleDetailsPanel>();
        newDetailsPanel.CurrentVehicle = currentVehicle;
        _currentDetailsWindow = newDetailsPanel;
    }

    /// <summary>
    /// Fill the lists of available paramedics and firefighters from the player's characters.
    /// </summary>
    private void SetAvailableCharacters()
    {
        // Each character lands in at most one pool by profession; other professions are left out.
        _availableParamedics.Clear();
        _availableFirefighters.Clear();

        foreach (Character character in AssetController.Instance.PlayersCharacters)
        {
            if (character.CurrentProfession == Character.Profession.Paramedic)
            {
                _availableParamedics.Add(character);
            }
            else if (character.CurrentProfession == Character.Profession.Firefighter)
            {
                _availableFirefighters.Add(character);
            }
        }
    }

    public void AddVehicleToBeDispatched(Vehicle vehicle)
    {
        // Also disables the vehicle's card in the available-units grid.
        unitsToBeDispatchedPanel.AddVehicleToBeDispatched(vehicle);
        availableUnitsPanel.SetItemActive(vehicle, false);
    }

    public void SetPause(bool pauseOn)
    {
        pauseMenu.SetPauseWithoutMenu(pauseOn);
    }

    /// <summary>
    /// Return the vehicle's crew to the available characters and the vehicle to the available units.
    /// </summary>
    /// <param name="vehicle">Vehicle to remove from dispatch.</param>
    public void RemoveVehicleFromBeingDispatched(Vehicle vehicle)
    {
        // Crew go back to the pools by profession before the list is emptied, so a second call
        // returns no one twice.
        foreach (Character character in vehicle.CharactersIn)
        {
            if (character.CurrentProfession == Character.Profession.Firefighter)
            {
                _availableFirefighters.Add(character);
            }
            else if (character.CurrentProfession == Character.Profession.Paramedic)
            {
                _availableParamedics.Add(character);
            }
        }

        vehicle.CharactersIn.Clear();
        DispatchData.Instance.Vehicles.Remove(vehicle);
        unitsToBeDispatchedPanel.RemoveVehicleFromBeingDispatched(vehicle);
        availableUnitsPanel.SetItemActive(vehicle, true);
    }
}
