/*
 * Builds the Action Mode interface and routes its keyboard shortcuts. Awake instantiates the
 * configured GUI prefabs under parent and subscribes to selection and panel-closed events, and
 * OnDestroy removes those subscriptions. Start reads the current mission's data and, outside free
 * play, shows either the mission briefing or the entry help, then the support-unit help, and then
 * starts music. Update turns key releases into static events or direct calls, and F cycles the
 * camera through the selected units using an index that clearing the selection resets to zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A GUI Script for handling events and actions that happen when entering to Action Mode.
/// </summary>
public class ActionModeGui : MonoBehaviour
{
    /// <summary>
    /// Each non-null prefab is instantiated once in Awake and placed under parent.
    /// </summary>
    public GameObject[] GUIPrefabs;
    public GameObject parent;
    private AccidentData _data;
    private Announcements _announcements;
    /// <summary>
    /// Index into SelectionSystem.Instance.Selected of the unit the next F press focuses on.
    /// </summary>
    private int _selectedIndex;

    /// <summary>
    /// Raised on the frame M is released, and only when at least one handler is subscribed.
    /// </summary>
    public static event Action MinimapKeyPressed;
    public static event Action FireIndicatorKeyPressed;

    void Awake()
    {
        foreach (GameObject prefab in GUIPrefabs)
        {
            if (prefab == null)
            {
                Debug.LogError("Script is missing a GameObject from GUIPrefabs array (check " + gameObject.name + " Action Mode Gui Script!");
                continue;
            }
            // Null entries are logged and skipped, so one missing prefab does not stop the rest
            // from being created.
            GameObject go = Instantiate(prefab) as GameObject;
            // Instantiate adds a "(Clone)" suffix to the name, so the prefab's own name is
            // restored.
            go.name = prefab.name;
            go.transform.parent = parent.transform;
            // Scale and position are reset after parenting so each element sits at the parent's
            // origin at unit scale.
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
        }

        _selectedIndex = 0;

        // Subscribing in Awake means the PanelClosed handler is in place before Start can open the
        // briefing.
        RegisterEventHandlers();
    }

    void Start()
    {
        // getting reference to the current mission
        _data = GameManager.Instance.GetMissionContainer().GetCurrentMissionInstanceData();

        // if there was no mission
        if (_data == null)
        {
            Debug.LogError("MissionContainer doesn't have a current mission!");
            return;
        }

        // In free play, neither the briefing nor any help prompt is shown, and only the music
        // starts.
        if (GameManager.Instance.CurrentGameState != GameMode.FreePlay)
        {
            // When the briefing is not shown, the entry help appears immediately; otherwise
            // ShowEntryElements runs whenever OnDisableSendEvent.PanelClosed fires.
            if (Config.ShowBriefingAtMissionStart)
            {
                PauseMenu.Instance.CreateMissionBriefing(this.gameObject);
            }
            else
            {
                ShowEntryElements();
            }
            ShowSupportUnitHelp();
        }
        //set the music
        PlaySceneSpecificSounds();

    }

    void OnDestroy()
    {
        UnregisterEventHandlers();
    }

    /// <summary>
    /// Register all of the event handlers for Action Mode.
    /// </summary>
    private void RegisterEventHandlers()
    {
        SelectionSystem.SelectionCleared += new Action(HandlecharactersSelected);
        OnDisableSendEvent.PanelClosed += new System.Action(ShowEntryElements);
    }

    /// <summary>
    /// Unregisters all of the event handlers for Action Mode.
    /// </summary>
    private void UnregisterEventHandlers()
    {
        // Removing a newly built delegate works because C# delegates compare equal when their
        // target and method match.
        OnDisableSendEvent.PanelClosed -= new System.Action(ShowEntryElements);
        SelectionSystem.SelectionCleared -= new Action(HandlecharactersSelected);
    }

    /// <summary>
    /// Plays suitable scene-specific music.
    /// </summary>
    private void PlaySceneSpecificSounds()
    {
        // The integer Range excludes its upper bound, so v is 1 or 2 and the track is "action1" or
        // "action2".
        int v = UnityEngine.Random.Range(1, 3); // random a or b
        SoundManager.Instance.PlayMusic("action" + v.ToString());
        var tracks = SoundManager.Instance.ambientTracks;
        foreach (var track in tracks)
        {
            // Only the first ambient track whose name appears in the level name is played; the
            // break stops the search.
            if (Application.loadedLevelName.Contains(track.name))
            {
                SoundManager.Instance.PlayAmbient(track.name);
                break;
            }
        }
    }

    private void HandlecharactersSelected()
    {
        //reset the index that is responsible for letterboxing unit
        _selectedIndex = 0;
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.M) && MinimapKeyPressed != null)
        {
            MinimapKeyPressed();
        }

        if (Input.GetKeyUp(KeyCode.I) && FireIndicatorKeyPressed != null)
        {
            FireIndicatorKeyPressed();
        }

        // F focuses the camera on one selected unit per release and advances to the next unit.
        if (Input.GetKeyUp(KeyCode.F))
        {
            FocusOnSelectedUnit();
        }

        // Stop motion on keyboards X key
        if (Input.GetKeyUp(KeyCode.X))
        {
            CommandSystem.Instance.StopMovement();
        }
    }

    private void FocusOnSelectedUnit()
    {
        if (SelectionSystem.Instance == null)
        {
            return;
        }

        List<Unit> units = SelectionSystem.Instance.Selected;
        if (units != null && units.Count > 0)
        {
            // Focusing needs a child named CameraAnchor; without one, neither the camera nor the
            // index changes.
            Transform unitAnchor = units[_selectedIndex].transform.FindByName("CameraAnchor", true, false);
            if (unitAnchor != null)
            {
                maxCamera.Instance.SetNewTarget(unitAnchor);
                // The index wraps after the last unit: with three selected, presses go 0, 1, 2 and
                // then back to 0.
                _selectedIndex = _selectedIndex >= units.Count - 1 ? 0 : _selectedIndex + 1;
            }

        }

    }

    /// <summary>
    /// Shows the mode entry help for the current mission type.
    /// </summary>
    private void ShowEntryElements()
    {
        if (GameManager.Instance.CurrentGameState == GameMode.FreePlay)
            return;

        // The mission type comes from the localized value stored under the mission's upper-cased
        // gameobjectName plus "_MISSIONTYPE" in the Missions sheet; no value means no help.
        PlayerData.MissionType? missionType = AssetController.Instance.CurrentPlayerData.GetMissionTypeByString(
                                                                                                                Language.Get(_data.gameobjectName.ToUpper() + "_MISSIONTYPE",
                                                                                                                    "Missions"));

        if (missionType.HasValue)
        {
            // Mission types not listed below fall through and show no entry help.
            switch (missionType.Value)
            {
                //firefighting
                case PlayerData.MissionType.InteriorFire:
                case PlayerData.MissionType.ExteriorFire:
                    PauseMenu.CreateHelp("IsFireMissionPromptShown", "MODE_ENTRY_AM_FIRE",
                        HelpTopic.Firefighting, HelpTopic.FireHose, HelpTopic.FireExtinguisher);
                    break;

                //emergency medical
                case PlayerData.MissionType.Medical:
                    PauseMenu.CreateHelp("IsMedicalMissionPromptShown", "MODE_ENTRY_AM_EMS",
                                         HelpTopic.Treatment, HelpTopic.Transporting);
                    break;

                //traffic accidents
                case PlayerData.MissionType.TrafficAccident:
                    PauseMenu.CreateHelp("IsFireMissionPromptShown", "MODE_ENTRY_AM_RESCUE",
                                         HelpTopic.TrafficMission);
                    break;
            }
        }
    }

    private void ShowSupportUnitHelp()
    {
        // Each support vehicle type is checked separately, so several help prompts can be queued.
        if (SupportUnitCreator.CheckSupportAvailability(Vehicle.VehicleType.SupportFireEngine))
            PauseMenu.CreateHelp("IsSupportFireEngineHelpShown", string.Empty, HelpTopic.SupportFire);

        if (SupportUnitCreator.CheckSupportAvailability(Vehicle.VehicleType.SupportAmbulance))
            PauseMenu.CreateHelp("IsSupportAmbulanceHelpShown", string.Empty, HelpTopic.SupportAmbulance);

        if (SupportUnitCreator.CheckSupportAvailability(Vehicle.VehicleType.EMS))
            PauseMenu.CreateHelp("IsSupportEMSDoctorHelpShown", string.Empty, HelpTopic.SupportEms);
    }

}
