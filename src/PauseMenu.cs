/*
 * Runs the in-game pause menu and the game's pause state. Awake publishes the static Instance,
 * resets Time.timeScale to 1, and uses the loaded scene name to pick a layout: management (normal
 * or demo), freeplay, or any other scene, handled as a mission. The layout decides which buttons
 * get click handlers and which are destroyed. Pressing P or Escape first dismisses an open prompt
 * or window, and only otherwise toggles the menu. Pausing sets Time.timeScale to 0 and disables
 * the CommandSystem. TogglePauseMenuState restores the pause state from before the menu opened,
 * while SetPauseWithoutMenu, used by prop placement and scene exits, sets it directly unless
 * ForcedPause is on.
 */
using UnityEngine;
using System.Reflection;

public class PauseMenu : MonoBehaviour {

    #region Delegates and events

    /// <summary>
    /// Toggling the pausemenu on and off
    /// </summary>
    public static event System.Action<PauseMenu> PauseMenuToggled;
    /// <summary>
    /// Toggling the pause on and off
    /// </summary>
    public static event System.Action<PauseMenu> gamePaused;
    /// <summary>
    /// Abandoning the mission
    /// </summary>
    public static event System.Action<PauseMenu> gameAborted;

    #endregion

    #region Public variables
    /// <summary>
    /// Root of the menu's visuals. Its active flag is what IsPauseMenuOpen reports, and its layer
    /// is the layer every submenu is moved to before being shown.
    /// </summary>
    public GameObject pauseMenu; 
    /// <summary>
    /// Optional. When set, its CommandSystem is disabled while paused; without it, pausing only
    /// changes the time scale.
    /// </summary>
    public GameObject actionMode;
    /// <summary>
    /// Accessing pausemenu atlas through this reference
    /// </summary>
    public UIAtlas pauseMenuAtlas;

    /// <summary>
    /// There are multiple settings menu prefabs depending on the mode.
    /// For management and action, there are different options available.
    /// </summary>
    public GameObject SettingsMenuPrefab;
    /// <summary>
    /// Instantiated on the first Load Game click and reused afterwards, like the save menu below.
    /// </summary>
    public GameObject LoadGameMenuPrefab;
    public GameObject SaveGameMenuPrefab;

    /// <summary>
    /// All buttons must have the correct gameobject under them for this script to work
    /// Pausemenu just toggles visibility/active self for these, so this is the only tie
    /// to the buttons.
    /// </summary>
    public GameObject ButtonResumeGame;
    /// <summary>
    /// Awake checks only five of these references; the rest are tied to specific scene layouts.
    /// </summary>
    public GameObject ButtonSettings;
    public GameObject ButtonHelp;
    public GameObject ButtonSaveGame;
    public GameObject ButtonAbandonMission;
    public GameObject ButtonQuit;
    public GameObject ButtonBackToMainMenu;
    public GameObject ButtonMissionBriefing;
    public GameObject ButtonLoadGame;

    /// <summary>
    /// Scene names used to detect the current mode and to pick the level to load.
    /// </summary>
    public string pathToManagementMode;
    /// <summary>
    /// Compared with Application.loadedLevelName by exact string equality. A scene matching neither
    /// management path nor pathToFreeplay is treated as a mission scene.
    /// </summary>
    public string pathToDemoManagementMode;
    public string pathToFreeplay;
    /// <summary>
    /// Level handed to DispatchData when going back to the main menu.
    /// </summary>
    public string pathToMainMenu;
    public string pathToDemoMainMenu;
    
    /// <summary>
    /// Fade background in Action mode, when pauseMenu is on.
    /// </summary>
    public float fadeAlpha = 0.5f;
    
    #endregion

    #region Serialized
    /// <summary>
    /// Resources path of the briefing prefab, loaded and instantiated anew on every Mission
    /// Briefing click.
    /// </summary>
    public string missionBriefingPath = "GUI/MissionBriefingInfo";
    #endregion

    #region Private variables  
    //Pause
    private bool _pauseOn;
    /// <summary>
    /// Whether the menu is showing. It is tracked apart from _pauseOn because the game can be
    /// paused with the menu hidden.
    /// </summary>
    private bool _pauseMenuOn;
    /// <summary>
    /// Pause state saved when the menu opens and restored when it closes, so closing the menu
    /// during prop placement leaves the game paused.
    /// </summary>
    private bool _previousPauseState = false;
    /// <summary>
    /// Taken from actionMode in Awake and null when actionMode is unset; every use checks it first.
    /// </summary>
    private CommandSystem _commandSystem;

    private GameObject _settingsMenu;
    private GameObject _loadGameMenu;
    private GameObject _saveGameMenu;
    /// <summary>
    /// Confirm dialog from AbandonMission, kept so that DoAbandonMission can destroy it whichever
    /// answer is given.
    /// </summary>
    private GameObject _dialog;

    public Color disabledBackgroundColor;
    public Color disabledLabelColor;
    private float[] _timeScales = new float[] { 0.1f, 0.2f, 0.5f, 1, 2, 4, 8, 16 };
    /// <summary>
    /// Index into _timeScales. Index 3 selects 1, the scale restored on every unpause.
    /// </summary>
    private int _timeScaleIndex;
    private bool _forcedPause;

    private static PauseMenu _instance;
    #endregion

    #region Properties
    /// <summary>
    /// While true, SetPauseWithoutMenu ignores every call. TogglePauseMenuState does not check it,
    /// so the menu can still pause and unpause.
    /// </summary>
    public bool ForcedPause {
        set { _forcedPause = value; }
        get { return _forcedPause; }
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null before this component wakes and after
    /// it is destroyed.
    /// </summary>
    public static PauseMenu Instance {
        get { return _instance; }
    }
    #endregion

    #region Awake (initialize settings menu, init command system...)

    private void Awake () {
        _instance = this;
        // Time.timeScale is global and survives scene loads, so it is reset here in case the
        // previous scene left it at 0.
        Time.timeScale = 1;
        // Index 3 is the slot holding 1 in _timeScales.
        _timeScaleIndex = 3;
        if (actionMode) {
            _commandSystem = actionMode.GetComponent<CommandSystem>();
        }
        // Debug.Break pauses the editor so that a missing reference is noticed before the listener
        // setup uses it.
        if (!ButtonAbandonMission || !ButtonHelp || !ButtonQuit || !ButtonResumeGame || !ButtonSettings) {
            Debug.LogError("Some button(s) is/are not set correctly! Drag correct GameObject under Buttons GameObject to PauseMenu-script");
            Debug.Break();
        }
        // The menu starts hidden, so its first toggle shows it.
        NGUITools.SetActive(pauseMenu, false);  

        SetLabelStrings();
        // Listeners are attached before DestroyNotNeededButtons runs. Both methods split buttons
        // by the same scene tests, so no button that gets a listener is destroyed.
        SetEventListeners();
        RegisterEventHandlers();
        DestroyNotNeededButtons();
    }

    /// <summary>
    /// PropPlacement's events are static and would keep a reference to this destroyed component, so
    /// the handlers are removed here.
    /// </summary>
    void OnDestroy() {
        _instance = null;
        UnregisterEventhandlers();
    }
    #endregion

    #region Setting up listeners and initializing buttons
    /// <summary>
    /// Adds listeners to main menu buttons.
    /// </summary>
    private void SetEventListeners() {
        UIEventListener.Get(ButtonResumeGame).onClick = ResumeGame;
        UIEventListener.Get(ButtonSettings).onClick = OpenSettingsWindow;
        UIEventListener.Get(ButtonQuit).onClick = QuitToWindows;
        SetModeSpecificListeners();
    }

    /// <summary>
    /// Registers event handlers so that pause operations can be efficiently linked.
    /// </summary>
    private void RegisterEventHandlers() {
        // Placing a prop pauses the game without showing the menu, and stopping unpauses it. Both
        // go through SetPauseWithoutMenu, so ForcedPause blocks them.
        PropPlacement.StartPlacingProp += HandleStartPlacingProp;
        PropPlacement.StopPlacingProp += HandleStopPlacingProp;
    }
    private void UnregisterEventhandlers() {
        PropPlacement.StartPlacingProp -= HandleStartPlacingProp;
        PropPlacement.StopPlacingProp -= HandleStopPlacingProp;
    }

    private void HandleStopPlacingProp(PropPlacement obj) {
        SetPauseWithoutMenu(false);
    }

    private void HandleStartPlacingProp(PropPlacement obj) {
        SetPauseWithoutMenu(true);
    }

    private void SetModeSpecificListeners() {
        // Management scenes get back-to-menu, save and load. Mission scenes get help, briefing and
        // abandon. Freeplay gets help and back-to-menu. Resume, settings and quit are wired in
        // every scene by SetEventListeners.
        if (IsManagementModeTypeOfScene(Application.loadedLevelName)) {
            UIEventListener.Get(ButtonBackToMainMenu).onClick = BackToMainMenu;
            UIEventListener.Get(ButtonSaveGame).onClick = SaveGame;
            UIEventListener.Get(ButtonLoadGame).onClick = LoadGame;
        }
        else {
            UIEventListener.Get(ButtonHelp).onClick = OpenHelpWindow;
            if (Application.loadedLevelName != pathToFreeplay) {
                UIEventListener.Get(ButtonMissionBriefing).onClick = CreateMissionBriefing;
                UIEventListener.Get(ButtonAbandonMission).onClick = AbandonMission;
            }
            else {
                UIEventListener.Get(ButtonBackToMainMenu).onClick = BackToMainMenu;
            }
        }
    }

    private void DestroyNotNeededButtons() {
        // Uses the same scene tests as SetModeSpecificListeners and destroys the buttons that
        // layout left unwired.
        if (IsManagementModeTypeOfScene(Application.loadedLevelName)) {
            Destroy(ButtonHelp);
            Destroy(ButtonAbandonMission);
            Destroy(ButtonMissionBriefing);
        }
        else {
            if (Application.loadedLevelName != pathToFreeplay) {
                Destroy(ButtonBackToMainMenu);
            }//pause menu in freeplay
            else {
                Destroy(ButtonAbandonMission);
                Destroy(ButtonMissionBriefing);
            }
            Destroy(ButtonSaveGame);
            Destroy(ButtonLoadGame);
        }
    }

    /// <summary>
    /// Unity calls Start after the Awake of every object in the loaded scene, so help menu setup
    /// waits until then.
    /// </summary>
    private void Start() {
        InitHelpMenu();        
    }

    private void InitHelpMenu() {
        // Management scenes reuse the help menu held by ManagementModeGUIManager. Other scenes
        // instantiate helpMenuPrefab beside the pause menu and keep it hidden until
        // OpenHelpWindow.
        if (IsManagementModeTypeOfScene(Application.loadedLevelName)) {
            _helpMenu = ManagementModeGUIManager.Instance.helpMenu;
        }
        else {
            if (helpMenuPrefab == null) {
                Debug.LogError("Help menu prefab is not set. Drag correct prefab to pausemenu.");
                // Without a prefab, _helpMenu stays null and OpenHelpWindow shows nothing.
                return;
            }
            _helpMenu = (Instantiate(helpMenuPrefab) as GameObject);
            _helpMenu.transform.parent = transform.parent;
            _helpMenu.transform.localPosition = Vector3.zero;
            _helpMenu.transform.localScale = Vector3.one;
            NGUITools.SetActive(_helpMenu, false);
            _helpMenu.AddComponent<OnEnableDisableSetPause>();
        }
    }

    /// <summary>
    /// True for both the normal and the demo management scene.
    /// </summary>
    private bool IsManagementModeTypeOfScene(string nameOfScene) {
        if (nameOfScene == pathToManagementMode || nameOfScene == pathToDemoManagementMode) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// This function will set the desired text for the buttons
    /// </summary>
    public void SetLabelStrings() {
        // Each assigned button needs a child named "Label" holding a UILabel. Its text comes from
        // Language.Get with that button's key. A missing label is logged but does not stop the
        // remaining buttons, and unassigned buttons are skipped.
        if (ButtonAbandonMission != null) {
            UILabel label = ButtonAbandonMission.transform.FindComponent<UILabel>("Label");
            if (label) {
                label.text = Language.Get("PAUSEMENU_ABANDON");
            }
            else {
                Debug.LogError(ButtonAbandonMission.name + " label was not found! Make sure button has a child called \"Label\".");
            }
        }

        if (ButtonHelp != null) {
            UILabel label = ButtonHelp.transform.FindComponent<UILabel>("Label");
            if (label) {
                label.text = Language.Get("PAUSEMENU_HELP");
            }
            else {
                Debug.LogError(ButtonHelp.name + " label was not found! Make sure button has a child called \"Label\".");
            }
        }

        if (ButtonQuit != null) {
            UILabel label = ButtonQuit.transform.FindComponent<UILabel>("Label");
            if (label) {
                label.text = Language.Get("PAUSEMENU_QUIT");
            }
            else {
                Debug.LogError(ButtonQuit.name + " label was not found! Make sure button has a child called \"Label\".");
            }
        }

        if (ButtonResumeGame != null) {
            UILabel label = ButtonResumeGame.transform.FindComponent<UILabel>("Label");
            if (label) {
                label.text = Language.Get("PAUSEMENU_RESUME");
            }
            else {
                Debug.LogError(ButtonResumeGame.name + " label was not found! Make sure button has a child called \"Label\".");
            }
        }

        if (ButtonSettings != null) {
            UILabel label = ButtonSettings.transform.FindComponent<UILabel>("Label");
            if (label) {
                label.text = Language.Get("PAUSEMENU_SETTINGS");
            }
            else {
                Debug.LogError(ButtonSettings.name + " label was not found! Make sure button has a child called \"Label\".");
            }
        }
        if (ButtonSaveGame != null) {
            UILabel label = ButtonSaveGame.transform.FindComponent<UILabel>("Label");
            if (label) {
                label.text = Language.Get("PAUSEMENU_SAVE");
            }
            else {
                Debug.LogError(ButtonSaveGame.name + " label was not found! Make sure button has a child called \"Label\".");
            }
        }

        if (ButtonMissionBriefing != null) {
            UILabel label = ButtonMissionBriefing.transform.FindComponent<UILabel>("Label");
            if (label) {
                label.text = Language.Get("PAUSEMENU_MISSION_BRIEFING");
            }
            else {
                Debug.LogError(ButtonMissionBriefing.name + " label was not found! Make sure button has a child called \"Label\".");
            }
        }

        if (ButtonBackToMainMenu != null) {
            UILabel label = ButtonBackToMainMenu.transform.FindComponent<UILabel>("Label");
            if (label) {
                label.text = Language.Get("PAUSEMENU_BACK_TO_MAIN_MENU");
            }
            else {
                Debug.LogError(ButtonBackToMainMenu.name + " label was not found! Make sure button has a child called \"Label\".");
            }
        }

        if (ButtonLoadGame != null) {
            UILabel label = ButtonLoadGame.transform.FindComponent<UILabel>("Label");
            if (label) {
                // The load button uses the main menu's key rather than a PAUSEMENU one.
                label.text = Language.Get("MAINMENU_LOAD_GAME");
            }
            else {
                Debug.LogError(ButtonLoadGame.name + " label was not found! Make sure button has a child called \"Label\".");
            }
        }
    }
    #endregion   
    
    #region Pausemenu button event handlers (onClick)
    public void CreateMissionBriefing(GameObject go) {
        // A new briefing is created on every click, parented beside the pause menu and reset to
        // the parent's origin and unit scale.
        GameObject missionBriefingPrefab = Instantiate(Resources.Load(missionBriefingPath)) as GameObject;
        missionBriefingPrefab.transform.parent = gameObject.transform.parent;
        missionBriefingPrefab.transform.localScale = Vector3.one;
        missionBriefingPrefab.transform.localPosition = Vector3.zero;
    }

    void LoadGame(GameObject go) {
        // Created on first use and kept; later clicks only move it to the menu's layer and show
        // it.
        if (_loadGameMenu == null) {
            InstantiateSaveLoadMenu(SaveLoadMenu.State.Load);
        }
        MoveWindowToDispatchMode(_loadGameMenu, pauseMenu);
        NGUITools.SetActive(_loadGameMenu, true);
    }

    void BackToMainMenu(GameObject go) {
        string message = Language.Get("BACK_TO_MAIN_MENU_MESSAGE", "Dialogs");
        string headLineText = Language.Get("BACK_TO_MAIN_MENU_HEADLINE", "Dialogs");
        string okButtonText = Language.Get("BACK_TO_MAIN_MENU_OK", "Dialogs");
        string cancelButtonText = Language.Get("BACK_TO_MAIN_MENU_CANCEL", "Dialogs");
        // GoToMainMenu receives the player's choice from the dialog; a cancel does nothing.
        var method = new ConfirmDialog.ConfirmDialogActionDelegate(GoToMainMenu); 
        GUIHelper.Instance.CreateConfirmDialog(method, headLineText, 
            message, okButtonText, cancelButtonText);
    }

    private void GoToMainMenu(bool doGo) {
        if (doGo) {
            if (GameManager.Instance.CurrentGameState == GameMode.Campaign) {
                // Autosave happens only in Campaign; other game states leave without saving.
                Autosave.DoAutoSave();
            }
            // Unpausing resets Time.timeScale to 1, which would otherwise carry into the next
            // scene as 0.
            SetPauseWithoutMenu(false);
            
            AssetController.Instance.BackToMainMenu = true;
            AssetController.Instance.PreviousScene = Application.loadedLevelName;
            // The target level is handed over through DispatchData, and the "Loading" scene is
            // loaded in its place.
            DispatchData.Instance.LevelToLoad = pathToMainMenu;
            Application.LoadLevel("Loading");
        }
    }

    /// <summary>
    /// Changes game's state pause;
    /// </summary>
    public void SetPauseWithoutMenu(bool pauseOn) {
        // With ForcedPause on, every call does nothing, including the unpause before leaving a
        // scene in GoToMainMenu and DoAbandonMission.
        if (_forcedPause) {
            return;
        }
        _pauseOn = pauseOn;
        // Listeners run after _pauseOn is updated, so GetPauseState already reports the new state,
        // but before Time.timeScale changes.
        if (gamePaused != null) {
            gamePaused(this);
        }
        if (_commandSystem) {
            _commandSystem.enabled = !_pauseOn;
        }
        if (_pauseOn) {            
            Time.timeScale = 0;
        }
        else {
            Time.timeScale = 1;
            _timeScaleIndex = 3;//timeScale 1
        }
    }

    #endregion

    /// <summary>
    /// This Update only calls functions
    /// </summary>
    private void Update() {
        // A press closes at most one prompt or window; the menu toggles only when nothing was
        // open.
        if (Input.GetKeyDown(KeyCode.P) || Input.GetKeyDown(KeyCode.Escape)) {
            if (!DismissOpenWindowOrPrompt()) {
                TogglePauseMenuState();
            }
        }
    }

    private void ChangeTimeScale() {
        if (_pauseOn) {
            return;
        }
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyUp(KeyCode.KeypadPlus)) {
            _timeScaleIndex = Mathf.Min(Mathf.Max(0, _timeScaleIndex + 1), _timeScales.Length-1);
            SetTimeScale(_timeScales[_timeScaleIndex]);
        }
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyUp(KeyCode.KeypadMinus)) {
            _timeScaleIndex = Mathf.Min(Mathf.Max(0, _timeScaleIndex - 1), _timeScales.Length - 1);
            SetTimeScale(_timeScales[_timeScaleIndex]);
        }
    }

    private void SetTimeScale(float timeScale) {
        Time.timeScale = timeScale;
        Debug.Log("Changing time scale, Timescale is " + Time.timeScale);
    }

    /// <summary>
    /// Prompts are checked before windows. Returns true if either was dismissed.
    /// </summary>
    public bool DismissOpenWindowOrPrompt() {
        if (!DestroyOpenPrompt()) {
            if (!CloseOpenWindow()) {
                return false;
            }
            else {
                return true;
            }
        }
        else {
            return true;
        }
    }

    public bool GetPauseState() {
        return _pauseOn;
    }

    /// <summary>
    /// Cheks if the pausemenu screen is visible
    /// </summary>
    public bool IsPauseMenuOpen() {
        // Reflects the menu object's own active flag, set by TogglePauseMenuState, not the pause
        // state.
        return pauseMenu.activeSelf;
    }
    #region Private stuff

    private bool DestroyOpenPrompt() {
        // FindGameObjectWithTag returns one active object tagged "prompt", or null, so stacked
        // prompts take one press each. Prompts are destroyed, while windows below are only
        // deactivated and can be shown again.
        GameObject openPrompt = GameObject.FindGameObjectWithTag("prompt");
        if (openPrompt != null) {
            Destroy(openPrompt);
            return true;
        }
        return false;
    }

    private bool CloseOpenWindow() {
        GameObject openWindow = GameObject.FindGameObjectWithTag("window");
        if (openWindow != null) {
            NGUITools.SetActive(openWindow, false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Used by the PauseMenu
    /// </summary>
    public void TogglePauseMenuState() {
        // Hides any window left open from the menu, such as settings, before the menu itself is
        // toggled.
        CloseOpenWindow();

        // Example: prop placement has paused the game, so opening stores true in
        // _previousPauseState. Closing restores true, and the time scale stays 0. Had the game not
        // been paused, closing would restore false and scale 1.
        if (!_pauseMenuOn) {
            _pauseMenuOn = true;
            _previousPauseState = _pauseOn;
            _pauseOn = true;
        }
        else {
            _pauseMenuOn = false;
            _pauseOn = _previousPauseState;
        }

        if (_commandSystem) {
            _commandSystem.enabled = !_pauseOn;
        }
        if (_pauseOn) {
            Cursor.SetCursor("cursor_arrow");
            Time.timeScale = 0;
        }
        else {
            Time.timeScale = 1;
            _timeScaleIndex = 3;//timeScale 1
        }
        NGUITools.SetActive(pauseMenu, _pauseMenuOn);
        // The camera lock follows menu visibility, not the pause state.
        maxCamera.Instance.Lock = _pauseMenuOn;

        if (PauseMenuToggled != null) { //Notifies other game operations that the pausemenu is toggled
            PauseMenuToggled(this);
        }

        // Both events fire on every toggle, PauseMenuToggled first.
        if (gamePaused != null) {
            gamePaused(this);
        }
    }

    private void ResumeGame(GameObject go) {
        TogglePauseMenuState();
    }

    /// <summary>
    /// Uses the same lazy create-and-reuse as the save and load menus.
    /// </summary>
    private void OpenSettingsWindow(GameObject go) {
        if (_settingsMenu == null) {
            InstantiateSettingsMenu();
        }
        MoveWindowToDispatchMode(_settingsMenu, pauseMenu);
        NGUITools.SetActive(_settingsMenu, true);
    }

    private GameObject _helpMenu;
    public GameObject helpMenuPrefab;
    /// <summary>
    /// Moves the help menu to the pause menu's layer and shows it, if it exists.
    /// </summary>
    public void OpenHelpWindow(GameObject go) {       
        // Safe to call before the null check because MoveWindowToDispatchMode returns early for a
        // null window.
        MoveWindowToDispatchMode(_helpMenu, pauseMenu);
        if (_helpMenu) {
            NGUITools.SetActive(_helpMenu, true);
        }
    }

    /// <summary>
    /// Moves window to the destination's layer and sets the right ui camera for it.
    /// If you want to use NGUI anchoring, use this function!
    /// </summary>
    public void MoveWindowToDispatchMode(GameObject window, GameObject destination) {
        // Leaves everything unchanged if either object is null or the window is already on the
        // destination's layer.
        if (window == null || destination == null) {
            return;
        }
        if (window.layer == destination.layer) {
            //already ok 
            return;
        }
        // The window must carry a UIAnchor. Its camera is swapped to the UICamera drawing the
        // destination layer, then the whole hierarchy moves to that layer so that camera renders
        // it.
        UICamera uicamera = UICamera.FindCameraForLayer(destination.layer);
        UIAnchor pauseMenuAnchor = window.GetComponent<UIAnchor>();
        pauseMenuAnchor.uiCamera = uicamera.camera;
        GUIHelper.Instance.SetLayerForGameObjectAndAllItsChildren(window, destination.layer);
    }

    private void AbandonMission(GameObject go) {
        string headLineText = Language.Get("AM_ABANDON_MISSION_HEADLINE", "Dialogs");
        string message = Language.Get("AM_ABANDON_MISSION_MESSAGE", "Dialogs");
        string okButtonText = Language.Get("AM_ABANDON_MISSION_OK", "Dialogs");
        string cancelButtonText = Language.Get("AM_ABANDON_MISSION_CANCEL", "Dialogs");
        var method = new ConfirmDialog.ConfirmDialogActionDelegate(DoAbandonMission); 
        // The dialog is kept in _dialog so DoAbandonMission can remove it.
        _dialog = GUIHelper.Instance.CreateConfirmDialog(method, headLineText, message, okButtonText, cancelButtonText);
    }

    private void DoAbandonMission(bool doAbandon) {
        // Runs for both answers, so the dialog is gone whether or not the mission is abandoned.
        Destroy(_dialog);
        _dialog = null;
        if (doAbandon) {
            // gameAborted listeners run before the game is unpaused and the abort is recorded.
            if (gameAborted != null) {
                gameAborted(this);
            }
            SetPauseWithoutMenu(false);
            MissionContainer missionContainer = GameManager.Instance.GetMissionContainer();
            if (missionContainer == null) {
                Debug.LogError("Cannot find a MissionContainer! Report this bug immediately.");
                Debug.Break();
            }

            AccidentData mData = missionContainer.GetCurrentMissionInstanceData();

            // The mission type comes from the localized text of key NAME_MISSIONTYPE in the
            // "Missions" sheet, where NAME is gameobjectName upper-cased: "bus" gives
            // BUS_MISSIONTYPE. If that text maps to no type, the abort is only logged, not
            // recorded.
            PlayerData.MissionType? missionType =
                AssetController.Instance.CurrentPlayerData.GetMissionTypeByString(
                    Language.Get(mData.gameobjectName.ToUpper() + "_MISSIONTYPE", "Missions"));
            if (missionType != null) {
                AssetController.Instance.CurrentPlayerData.SetMissionAborted(mData.gameobjectName, (PlayerData.MissionType)missionType);
            }
            else {
                Debug.LogError("Incorrect MissionType! Check the field " + 
                    mData.gameobjectName.ToUpper() + 
                    "_MISSIONTYPE from GDocs.");

            }
            AssetController.Instance.CurrentPlayerData.IsMissionOn = false;
            AssetController.Instance.PreviousScene = Application.loadedLevelName;

            string targetLevel = string.Empty;

            // Abandoning returns to pathToManagementMode, not to the demo management scene.
            targetLevel = pathToManagementMode;
            DispatchData.Instance.LevelToLoad = targetLevel;
            Application.LoadLevel("Loading");
        }
    }

    private void InstantiateSettingsMenu() {
        _settingsMenu = (Instantiate(SettingsMenuPrefab) as GameObject);
        _settingsMenu.transform.parent = transform.parent;
        _settingsMenu.transform.localPosition = Vector3.zero;
        _settingsMenu.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Builds only the menu for the given state and leaves the other field as it was.
    /// </summary>
    private void InstantiateSaveLoadMenu(SaveLoadMenu.State state) {
        if (state == SaveLoadMenu.State.Load) {
            _loadGameMenu = (Instantiate(LoadGameMenuPrefab) as GameObject);
            _loadGameMenu.transform.parent = transform.parent;
            _loadGameMenu.transform.localScale = Vector3.one;
            // Vector2.zero converts implicitly to a Vector3 with z set to 0.
            _loadGameMenu.transform.localPosition = Vector2.zero;
        }
        else {
            _saveGameMenu = (Instantiate(SaveGameMenuPrefab) as GameObject);
            _saveGameMenu.transform.parent = transform.parent;
            _saveGameMenu.transform.localScale = Vector3.one;
            _saveGameMenu.transform.localPosition = Vector2.zero;
        }
    }

    private void QuitToWindows(GameObject go) {
        string message = Language.Get("QUIT_DIALOG_MESSAGE", "Dialogs");
        string headLineText = Language.Get("QUIT_DIALOG_HEADLINE", "Dialogs");
        string okButtonText = Language.Get("QUIT_DIALOG_OK", "Dialogs");
        string cancelButtonText = Language.Get("QUIT_DIALOG_CANCEL", "Dialogs");
        // Same confirm pattern as BackToMainMenu; Quit receives the answer.
        var method = new ConfirmDialog.ConfirmDialogActionDelegate(Quit);
        GUIHelper.Instance.CreateConfirmDialog(method, headLineText, message, okButtonText, cancelButtonText);
    }

    private void Quit(bool doQuit) {
        if (doQuit) {
            if (GameManager.Instance.CurrentGameState == GameMode.Campaign) {
                Autosave.DoAutoSave();
            }
            // Application.Quit has no effect when running inside the Unity editor.
            Application.Quit();
        }
    }

    void SaveGame(GameObject go) {
        if (_saveGameMenu == null) {
            InstantiateSaveLoadMenu(SaveLoadMenu.State.Save);
        }
        MoveWindowToDispatchMode(_saveGameMenu, pauseMenu);
        NGUITools.SetActive(_saveGameMenu, true);
    }

    /// <summary>
    /// Creates an info prompt with texts from the ModeEntryPrompts sheet.
    /// Use like:
    /// CreatePrompt("GD_sheet_field_prefix");
    /// Note! The prefix is not the same as the sheet's name because the fields that contain the game's indication message
    /// may have a different prefix. 
    /// Example:
    /// Let's assume SheetName is ModeEntryPrompts and there are fields SCHOOL_BUS_HEADLINE, SCHOOL_BUS_CONTENT, SCHOOL_BUS_BUTTON.
    /// Now prefix is SCHOOL_BUS.
    /// </summary>
    public static GameObject CreatePrompt(string key) {
        // A null or empty key creates nothing and returns null.
        if (string.IsNullOrEmpty(key)) {
            return null;
        }
        string sheetName = "ModeEntryPrompts";
        string headLine = Language.Get(key + "_HEADLINE", sheetName);
        string content = Language.Get(key + "_CONTENT", sheetName);
        // The button text uses one shared key whatever the prefix; only the headline and content
        // depend on key.
        string button = Language.Get("MODE_ENTRY_BUTTON", sheetName);
        // The prompt is parented under the main UI camera's transform.
        GameObject prompt = GUIHelper.Instance.CreateInfoWindow(headLine, content, button, UICamera.mainCamera.transform);
        return prompt;
    }

    /// <summary>
    /// Consult with this function to check the HelpState (on/off), check a boolean from playerdata and to set it to true,
    /// create a new prompt + help topics.
    /// Use like:
    /// PauseMenu.CreateHelp("BoolInPlayerData", "ModeEntryPromptsField_Prefix", Helptopic1, etc.);
    /// For example PauseMenu.CreateHelp("UclafModeEntry", "UCLAF", HelpTopic.ClickThings, HelpTopic.RotateProps);
    /// Will perform all the actions needed for generation of the prompt, because the prompt and help has not been shown
    /// yet and the help is not qquelched. BoolInPlayerData will be set to true.
    /// Use is following way: PauseMenu.CreateHelp(params);
    /// </summary>
    /// <param name="propertyName">Name of the boolean property in PlayerData</param>
    /// <param name="key">Prefix in GDocs sheet ModeEntryPrompts</param>
    /// <param name="topics">Help topics to announce</param>
    public static void CreateHelp(string propertyName, string key, params HelpTopic[] topics) {
        // The help switch is read from a static on PlayerData, while the per-prompt flag lives on
        // the current PlayerData instance.
        bool helpEnabled = PlayerData.HelpState;
        PlayerData pData = AssetController.Instance.CurrentPlayerData;
        // propertyName must name a public bool property with a setter on PlayerData. An unknown
        // name only logs and returns.
        PropertyInfo prop = pData.GetType().GetProperty(propertyName);
        if (prop == null) {
            Debug.Log("Property was null");
            return;
        }
        bool propValue = (bool)prop.GetValue(pData, null);
        // The flag is set to true before the checks below. A call made while help is disabled
        // therefore still marks it as shown, and later calls return early.
        prop.SetValue(pData, true, null);
        if (propValue || !helpEnabled) {
            Debug.Log("Already shown or help is disabled!");
            return;
        }

        CreatePrompt(key);

        // One announcement per topic, in the order passed.
        foreach (HelpTopic topic in topics) {
            Announcements.Instance.CreateAnnouncement(topic);
        }
        
        Debug.Log("Help Generated!");
    }
    #endregion
}
