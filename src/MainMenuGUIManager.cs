/*
 * Runs the main menu scene. Start hooks NGUI click listeners to handlers. Some handlers store the
 * target scene in DispatchData and load the "Loading" scene. Others hide the main menu panel and,
 * one second later, show a settings or load window that is created on first use. Showing a window
 * turns floatingWindowRoot on and menuRoot off. CloseOpenMenus hides all active tagged titles and
 * windows and replays the panel's show tween on Back, Escape, a fullscreen toggle or a change of
 * foreground OS window.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class MainMenuGUIManager : MonoBehaviour
{	

	public GameObject freePlayButton;
	public GameObject newGameButton;

	public GameObject quitButton;
	public GameObject loadButton;
	public GameObject optionsButton;	
	public GameObject creditsButton;
	public GameObject backButton;
	public GameObject darkener;
	public GameObject loadWindow;
	public GameObject loadGrid;
	public GameObject loadMenuTitle;
	public GameObject optionsMenuTitle;
    public GameObject mainMenuPanel;

	public GameObject settingsPrefab;

	/// <summary>
	/// Instantiated settings and load windows are parented here and reset to unit scale at the
	/// local origin.
	/// </summary>
	public Transform submenuWindowParent;
	public GameObject menuRoot;
	public GameObject floatingWindowRoot;

    /// <summary>
    /// Assigned to the UIAnchor of each instantiated window so the window is anchored against this
    /// camera.
    /// </summary>
    public Camera dialogMenuCamera;


	/// <summary>
	/// Created on the first Options click and reused on later clicks.
	/// </summary>
	private GameObject _settingsMenu;	

	/// <summary>
	/// Stays 0 until SelectLoadItem sets it, and StartLoadedGame treats 0 or below as no selection.
	/// </summary>
	private int _selectedLoadGame;
	/// <summary>
	/// Maps load-list item objects to save ids, and SelectLoadItem throws KeyNotFoundException for
	/// an object that has no entry.
	/// </summary>
	private Dictionary<GameObject, int> _idLoadItemDictionary;
	/// <summary>
	/// Instance of the loadWindow prefab, created on the first Load click.
	/// </summary>
	private GameObject _loadWindow;

	
	// Mouse input exclusion
	private Collider[] _colliders;

    // Windowed / fullscreen state
    bool _isFullscreen;
    private System.IntPtr _windowHandle;


	void Awake()
	{
        if(dialogMenuCamera == null)
        {
            Debug.LogError("Camera is missing from GUIManager, please drag the correct camera to dialog menu camera!");
        }
        if (Application.loadedLevelName == "DEMO_MainMenu")
        {
            Debug.LogError("Demo mode won't work properly because it is not set in Config! (Config.isDemo should be TRUE)");
        }
	}
	
	// Use this for initialization
	private void Start () 
	{
        // Records a baseline so HasFocusChanged does not report a change on the first frame, which
        // would close menus at once.
        _windowHandle = GetForegroundWindow();

        // Baseline for the per-frame fullscreen check in Update.
        _isFullscreen = Screen.fullScreen;

		_idLoadItemDictionary = new Dictionary<GameObject, int>();

		UIEventListener.Get (newGameButton).onClick += NewGame;

		UIEventListener.Get (quitButton).onClick += Quit;
		UIEventListener.Get (loadButton).onClick += Load;
		UIEventListener.Get (optionsButton).onClick += Options;
		UIEventListener.Get (backButton).onClick += Back;
		UIEventListener.Get (freePlayButton).onClick += StartFreePlay;
        // Settings.LanguageChanged is a static event, so OnDisable removes this handler to stop it
        // reaching a disabled or destroyed menu.
        Settings.LanguageChanged += HandleSettingsLanguageChanged;

		Cursor.SetCursor ("cursor_arrow");

		// Unavailable inputs
		_colliders = mainMenuPanel.GetComponentsInChildren<Collider>();

		SoundManager.Instance.PlayMusic("maintheme");

		UIEventListener.Get (creditsButton).onClick += Credits;
	}

    void OnDisable()
    {
        Settings.LanguageChanged -= HandleSettingsLanguageChanged;
    }

    private void HandleSettingsLanguageChanged()
    {
        // Reloads 2_MainMenu through the Loading scene, with the return-to-menu flag set, whenever
        // the language changes.
        AssetController.Instance.BackToMainMenu = true;
        AssetController.Instance.PreviousScene = Application.loadedLevelName;
        DispatchData.Instance.LevelToLoad = "2_MainMenu";
        Application.LoadLevel("Loading");
    }

	private void NewGame(GameObject go)
	{
		AssetController.Instance.StartNewGame();
		AssetController.Instance.PreviousScene = Application.loadedLevelName;
		// The target scene is stored before "Loading" is loaded, which is the order every
		// scene-start handler here follows.
		DispatchData.Instance.LevelToLoad = "3_ManagementMode";
		Application.LoadLevel("Loading");
	}

	private void Quit(GameObject go)
    {
        Debug.Log("Quit clicked");
		Application.Quit();
	}
	
	private void Options(GameObject go)
	{
		if(_settingsMenu == null)
		{
			InstantiateSettingsMenu();
		}
		ToggleMainMenuPanel(false);        
		// Invoke resolves the method by name, so renaming SettingsActive stops the settings window
		// from appearing without any compile error.
		Invoke("SettingsActive", 1f);
	}

	private void StartFreePlay(GameObject go)
	{
		AssetController.Instance.StartFreePlay();
		AssetController.Instance.PreviousScene = Application.loadedLevelName;
		DispatchData.Instance.LevelToLoad = "freeplay01";
		Application.LoadLevel("Loading");
	}

	private void SettingsActive()
	{
		NGUITools.SetActive(_settingsMenu, true);
		NGUITools.SetActive(optionsMenuTitle, true);
        SetFloatingWindowState(true);
	}

	private void LoadActive()
	{
		NGUITools.SetActive(_loadWindow, true);
		NGUITools.SetActive(loadMenuTitle, true);
        SetFloatingWindowState(true);
	}
	
	private void Load(GameObject go)
	{
            if(_loadWindow == null)
            {
                _loadWindow = Instantiate(loadWindow) as GameObject;
                _loadWindow.transform.parent = submenuWindowParent;
                _loadWindow.transform.localScale = Vector3.one;
                _loadWindow.transform.localPosition = Vector3.zero;

                Transform closeButton = _loadWindow.transform.FindByName("CloseButton");
                // The close button gets a component set up with both roots and state false.
                if (closeButton != null)
                    AddComponentOnClickSetFloatingWindowState(closeButton.gameObject);

                UIAnchor anchor = _loadWindow.GetComponent<UIAnchor>();
                SetAnchorCameraToCurrent(anchor);
            }

		ToggleMainMenuPanel(false);		
		// The load window appears one second after the panel's hide tween starts.
		Invoke("LoadActive", 1f);
	}
	
	private void Credits(GameObject go)
	{
		ToggleMainMenuPanel(false);
		Invoke("CreditsActive", 1f);
	}
	
	/// <summary>
	/// Invoked by name from Credits after the one-second delay.
	/// </summary>
	private void CreditsActive()
	{
		Application.LoadLevel("Credits");
	}

	private void Back(GameObject go)
	{
		CloseOpenMenus();		
	}
	
	private void CloseWindow(GameObject go)
	{
		// Hides the parent of the clicked object, not the object itself.
		NGUITools.SetActive(go.transform.parent.gameObject, false);
	}

	private void SelectLoadItem(GameObject go)
	{
		Debug.Log("Clicked loadgame id: " + _idLoadItemDictionary[go]);
		_selectedLoadGame = _idLoadItemDictionary[go];
	}
	
	private void StartLoadedGame(GameObject go)
	{
		// With no item selected, nothing loads and only a warning is logged.
		if(_selectedLoadGame > 0)
		{
			AssetController.Instance.LoadGame(_selectedLoadGame);
			AssetController.Instance.PreviousScene = Application.loadedLevelName;
			DispatchData.Instance.LevelToLoad = "3_ManagementMode";
			Application.LoadLevel("Loading");
		}
		else
		{
			Debug.LogWarning("No load selected!");
		}
	}



    private void InstantiateSettingsMenu()
    {
        _settingsMenu = Instantiate(settingsPrefab) as GameObject;
        _settingsMenu.transform.parent = submenuWindowParent;
        _settingsMenu.transform.localScale = Vector3.one;
        _settingsMenu.transform.localPosition = Vector3.zero;

        Transform cancelButton = _settingsMenu.transform.FindByName("CancelButton");
        if (cancelButton != null)
            AddComponentOnClickSetFloatingWindowState(cancelButton.gameObject);

        Transform closeButton = _settingsMenu.transform.FindByName("CloseButton");
        if (closeButton != null)
            AddComponentOnClickSetFloatingWindowState(closeButton.gameObject);

        Transform okButton = _settingsMenu.transform.FindByName("OKButton");
        if (okButton != null)
            AddComponentOnClickSetFloatingWindowState(okButton.gameObject);

        UIAnchor anchor = _settingsMenu.GetComponent<UIAnchor>();
        SetAnchorCameraToCurrent(anchor);
    }

    private void AddComponentOnClickSetFloatingWindowState(GameObject target)
    {
        // The new component receives both roots and state false, so each button it is added to can
        // switch the floating window state.
        OnClickSetFloatingWindowState onClickSetState = target.AddComponent(typeof(OnClickSetFloatingWindowState)) as OnClickSetFloatingWindowState;
        onClickSetState.mainGuiRoot = menuRoot;
        onClickSetState.floatingWindowRoot = floatingWindowRoot;
        onClickSetState.state = false;
    }

    private void SetFloatingWindowState(bool state)
    {
        // Keeps the two roots opposite: true shows floatingWindowRoot and hides menuRoot.
        NGUITools.SetActive(floatingWindowRoot, state);
        NGUITools.SetActive(menuRoot, !state);
    }

    private void SetAnchorCameraToCurrent(UIAnchor anchor)
    {
        // Windows without a UIAnchor keep their existing camera.
        if (anchor == null )
            return;
        anchor.uiCamera = dialogMenuCamera;
    }



	void Update()
	{
		if(Input.GetKeyUp (KeyCode.Escape))
		{
			CloseOpenMenus();
        }

        //Handle if fullscreen state has changed since last frame            
        if (_isFullscreen != Screen.fullScreen || HasFocusChanged())
        {
            // If the fullscreen test is true, the || skips HasFocusChanged, so a focus change in
            // that same frame is found on the next frame and closes the menus a second time.
            _isFullscreen = Screen.fullScreen;
            CloseOpenMenus();            
        }
                    
    }
	
	public void CloseOpenMenus()
	{
		// FindGameObjectsWithTag returns only active objects, so titles and windows that are
		// already hidden are left alone.
		GameObject[] menuTitles = GameObject.FindGameObjectsWithTag("menuTitle");
		foreach(GameObject title in menuTitles)
		{
			NGUITools.SetActive(title, false);
		}
		GameObject[] windows = GameObject.FindGameObjectsWithTag("window");
		foreach(GameObject window in windows)
		{
			NGUITools.SetActive(window, false);
            // This runs once per open window, so with no active windows the two roots keep their
            // current state.
            SetFloatingWindowState(false);
        }
		ToggleMainMenuPanel(true);
    }
	
	public void ToggleMainMenuPanel(bool state)
    {
        // Only tweens named exactly "show" or "hide" are played, and any tween with another name
        // is ignored.
        iTweenEvent[] iTweenList = mainMenuPanel.GetComponents<iTweenEvent>();
		string playTween;		
		if(state)		
			playTween = "show";		
		else		
			playTween = "hide";		
        foreach (iTweenEvent i in iTweenList)
        {
            if(i.tweenName == playTween)
            {
                i.Play();
            }
        }

		// Colliders follow the panel state, so a hidden panel cannot receive mouse clicks.
		SetColliders(state);
    }	

	public void SetColliders(bool activated)
	{
		// _colliders is filled in Start, so calling this before Start throws a
		// NullReferenceException.
		foreach(Collider coll in _colliders)
		{
			coll.enabled = activated;
		}
	}



    // Detects a change of window focus by comparing the foreground window handle.
    private bool HasFocusChanged()
    {
        // Stores the new handle on a change, so each switch in foreground window is reported only
        // once.
        System.IntPtr newIhnd = GetForegroundWindow();
        if (_windowHandle != newIhnd ) {
            _windowHandle = newIhnd;
            return true;
        }
        return false;
      
    }

    // Import GetForegroundWindow from user32.dll
    [DllImport("user32.dll")]
    static extern System.IntPtr GetForegroundWindow();



}
