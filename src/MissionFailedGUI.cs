using System;
using UnityEngine;

public class MissionFailedGUI : MonoBehaviour
{
    private GameObject _restartButton;
    private GameObject _tryAgainButton;

    public string pathToManagementMode;
    public string pathToDemoManagementMode;

    private string _levelToLoad;

    public static event Action MissionRestart;

    #region Unity methods

    void Awake()
    {
        if (!FindRequiredComponents())
        {
            Debug.LogError("Could not find all required components!");
        }
        RegisterEventHandlers();
    }

    void Start()
    {
        PauseMenu.Instance.SetPauseWithoutMenu(true);
        SetLevelToLoad();
    }

    void OnDestroy()
    {
        UnregisterEventHandlers();

        PauseMenu.Instance.SetPauseWithoutMenu(false);
    }

    #endregion

    /// <summary>
    /// Sets the level to load.
    /// </summary>
    private void SetLevelToLoad()
    {
        _levelToLoad = this.pathToManagementMode;
#if DemoVersion
        _levelToLoad = this.pathToDemoManagementMode;
#endif
    }

    #region Initialization

    /// <summary>
    /// Finds required components and assigns them to the internal variables.
    /// </summary>
    /// <returns>True if all finds succeeded, else false.</returns>
    private bool FindRequiredComponents()
    {
        Transform restartTransform = this.transform.FindByName("Restart", false, true);
        Transform tryAgainTransform = this.transform.FindByName("TryAgainLater", false, true);

        if (restartTransform != null)
            _restartButton = restartTransform.gameObject;

        if (tryAgainTransform != null)
            _tryAgainButton = tryAgainTransform.gameObject;

        return Toolkit.AreAllAttributesNotNull(_restartButton, _tryAgainButton);
    }

    /// <summary>
    /// Registers all of the event handlers needed by Mission Failed GUI.
    /// </summary>
    private void RegisterEventHandlers()
    {
        UIEventListener.Get(_restartButton).onClick += HandleRestartMission;
        UIEventListener.Get(_tryAgainButton).onClick += HandleTryAgainLater;
    }

    /// <summary>
    /// Unregisters all of the event handlers needed by Mission Failed GUI.
    /// </summary>
    private void UnregisterEventHandlers()
    {
        UIEventListener.Get(_restartButton).onClick -= HandleRestartMission;
        UIEventListener.Get(_tryAgainButton).onClick -= HandleTryAgainLater;
    }

    #endregion

    #region Event handlers

    private void HandleRestartMission(GameObject go)
    {
        if (MissionRestart != null)
        {
            MissionRestart();
        }
        //Restart the mission
        Application.LoadLevel(Application.loadedLevelName);
    }

    private void HandleAbandonMission(GameObject go)
    {
        MissionPlayTime.Instance.StopUpdatingPlayTime();
        MissionContainer missionContainer = GameManager.Instance.GetMissionContainer();
        if (missionContainer != null)
        {
            MissionCompleteChecker.MissionEndedLogging(missionContainer.GetCurrentMissionInstanceData(), 0);
        }
        AssetController.Instance.PreviousScene = Application.loadedLevelName;
        DispatchData.Instance.LevelToLoad = _levelToLoad;
        Application.LoadLevel("Loading");
    }

    private void HandleTryAgainLater(GameObject go)
    {
        MissionContainer missionContainer = GameManager.Instance.GetMissionContainer();
        if (missionContainer == null)
        {
            Debug.LogError("Cannot find a MissionContainer! Report this bug immediately.");
            Debug.Break();
        }
        AccidentData currentMissionData = missionContainer.GetCurrentMissionInstanceData();
        PlayerData.MissionType? missionType = AssetController.Instance.CurrentPlayerData.GetMissionTypeByString(
                                                    Language.Get(currentMissionData.gameobjectName.ToUpper() +
                                                                "_MISSIONTYPE",
                                                                "Missions"));
        if (missionType.HasValue)
        {
            AssetController.Instance.CurrentPlayerData.SetMissionAborted(currentMissionData.gameobjectName, missionType.Value);
        }
        else
        {
            Debug.LogError("Incorrect MissionType! Check the field " + currentMissionData.gameobjectName.ToUpper() +
                           "_MISSIONTYPE" + " from GDocs.");
        }
        AssetController.Instance.CurrentPlayerData.IsMissionOn = false;
        AssetController.Instance.PreviousScene = Application.loadedLevelName;
        DispatchData.Instance.LevelToLoad = _levelToLoad;
        Application.LoadLevel("Loading");
    }




    #endregion
}
