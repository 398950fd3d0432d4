/*
 * Runs the pre-game launcher. On Awake it restores saved screen, window-mode and language choices
 * from PlayerPrefs, fills the NGUI resolution list, checkboxes and language popup from them, and
 * shrinks the launcher to a fixed window. Clicking the play label runs StartGame: ApplySettings
 * reads the widgets back into the private fields, StoreSettings writes those fields to PlayerPrefs
 * under the public key constants, and then the next scene loads. Borderless mode instead sets a
 * flag, starts a batch file beside the player and quits; while that flag reads true, ReadSettings
 * skips the launcher and loads the next scene straight away.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Launcher script for player settings. Player can change levels and other neccesary settings in this launcher 
/// before starting the actual game.
/// </summary>
public class Launcher : MonoBehaviour
{
	/// <summary>
	/// Fallback size used when no size is saved or the chosen entry cannot be parsed. It is also
	/// the smallest screen resolution that GetAllowedResolutions accepts.
	/// </summary>
	private const int DefaultWidth = 1024;
	private const int DefaultHeigth = 768;
	private const bool DefaultIsFullscreen = false;

	public const string ScreenHeightKey = "height";
	public const string ScreenWidthKey = "width";
	public const string ScreenFullscreenKey = "fullscreen";
	public const string FirstStartKey = "firststart";
	public const string CurrenLanguageKey = "language";
	public const string ScreenWindowedKey = "windowed";
	public const string ScreenBorderlessKey = "borderless";
	public const string SetBorderlessNowKey = "setborderlessnow";
	
	//Because the type of Image-component is not the same between Unity versions,
	//assets are stored to serialized fields instead of loading at first frame  
	public GameObject background;
	public GameObject demoBackground;
	/// <summary>
	/// Listed before the screen's own resolutions. An entry only turns into a size if it is in the
	/// "WxH" form that GetResolutionInt parses; otherwise ApplySettings falls back to 1024x768.
	/// </summary>
	public string[] availableResolutions;
	
	private UILabel _playLabel;
	private UILabel _settingsLabel;
	private UICheckbox _isFullscreenCheckbox;
	private UICheckbox _isWindowedCheckbox;
	private UICheckbox _isBorderlessCheckbox;
	/// <summary>
	/// Read from PlayerPrefs on startup, overwritten by ApplySettings from the widgets, and
	/// persisted by StoreSettings.
	/// </summary>
	private int _windowWidth;
	private int _windowHeight;
	private bool _isFullscreen;
    private bool _isWindowed;
    private bool _isBorderless;
	private bool runGameInBackground = true;
	
	/// <summary>
	/// Size of the launcher window itself, applied by AdjustLauncherSize; it is kept apart from the
	/// saved game size in _windowWidth/_windowHeight.
	/// </summary>
	public int windowWidth = DefaultWidth;
	public int windowHeight = DefaultHeigth;
	
	public string resolutionListName = "UIList";
	public string languageListName = "LanguagePopupList";
	public string languageParentName = "Language";
	
	private Transform _languageSettings;
	

	private LanguageCode _currentLanguage;
	
	private UIList _resolutionList;
	private UIPopupList _languageList;
	
	
	private void Awake()
	{
		// Resets time to normal speed in case an earlier scene changed it.
		Time.timeScale = 1.0f;

		// ReadSettings has to run before SetupGui, which uses _windowWidth, _windowHeight and
		// _currentLanguage to preselect entries.
		ReadSettings();
		SetupGui();
		AdjustLauncherSize();
		Application.runInBackground = runGameInBackground;
	}
	
	
	private void AdjustLauncherSize()
	{
		bool fullscreen = false;
		// The launcher is always windowed here, whatever fullscreen choice is saved.
		Screen.SetResolution(windowWidth, windowHeight, fullscreen);
	}
	
	//Reads settings from Window ? > Settings form or sets them to default values.
	private void ReadSettings()
    {
        // Missing keys fall back to 1024x768.
        if (PlayerPrefs.HasKey(ScreenHeightKey))
        {
            _windowHeight = PlayerPrefs.GetInt(ScreenHeightKey);
        }
        else
        {
            _windowHeight = DefaultHeigth;
        }

        if (PlayerPrefs.HasKey(ScreenWidthKey))
        {
            _windowWidth = PlayerPrefs.GetInt(ScreenWidthKey);
        }
        else
        {
            _windowWidth = DefaultWidth;
        }

        _isFullscreen = PlayerData.GetPlayerPrefsBoolValue(ScreenFullscreenKey, DefaultIsFullscreen);
        _isBorderless = PlayerData.GetPlayerPrefsBoolValue(ScreenBorderlessKey, false);
        _isWindowed = PlayerData.GetPlayerPrefsBoolValue(ScreenWindowedKey, false);

        _currentLanguage = PlayerData.CurrentLanguage;

        // ApplySettings sets this flag when borderless is checked; once it reads true, this start
        // goes straight to the next scene.
        if (PlayerData.GetPlayerPrefsBoolValue(SetBorderlessNowKey, false))
        {
            LoadNextScene();
        }

	}
	
	private void SetupGui()
	{
		NGUITools.SetActive(demoBackground, false);
		NGUITools.SetActive(background, true);
		
		_resolutionList = transform.FindComponent<UIList>(resolutionListName, true);
		
		if(_resolutionList != null)
		{
			// The list is rebuilt from scratch: inspector entries first, then each allowed screen
			// resolution not already present, so a size in both appears once.
			_resolutionList.ClearList();

			List<Resolution> resolutions = GetAllowedResolutions(false);
			List<String> resolutionsStrings = new List<String>();
			resolutionsStrings.AddRange(availableResolutions);

			_resolutionList.AddRange(resolutionsStrings);

			foreach(Resolution resolution in resolutions)
			{
				string res = FormResolutionString(resolution.width, resolution.height);
				
				if(!_resolutionList.Contains(res))
				{
					_resolutionList.AddItem(res);
				}
			}
			
			// Restores the saved size when it is still listed; for example, a saved 1600x900 that
			// is no longer offered leaves the first entry selected.
			string oldResolution = FormResolutionString(_windowWidth, _windowHeight);

			if(_resolutionList.Contains(oldResolution))
			{
				_resolutionList.SelectedName = oldResolution;
			}
			else
			{
				_resolutionList.Selected = _resolutionList.GetItemAt(0);
			}
		}
		
		_playLabel = transform.FindComponent<UILabel>("LabelPlay", true);
		
		if(_playLabel != null)
		{
			UIEventListener.Get(_playLabel.gameObject).onClick += StartGame;
		}
		
		_isFullscreenCheckbox = transform.FindComponent<UICheckbox>("CheckboxFullscreen", false);
		if(_isFullscreenCheckbox != null)
		{
			_isFullscreenCheckbox.isChecked = PlayerData.GetPlayerPrefsBoolValue(ScreenFullscreenKey, false);
		}

		_isBorderlessCheckbox = transform.FindComponent<UICheckbox>("CheckboxBorderless", false);
		if(_isBorderlessCheckbox != null)
		{
			_isBorderlessCheckbox.isChecked = PlayerData.GetPlayerPrefsBoolValue(ScreenBorderlessKey, false);
		}

		_isWindowedCheckbox = transform.FindComponent<UICheckbox>("CheckboxWindowed", false);
		if(_isWindowedCheckbox != null)
		{
			_isWindowedCheckbox.isChecked = PlayerData.GetPlayerPrefsBoolValue(ScreenWindowedKey, false);
		}
		
		_languageList = transform.FindComponent<UIPopupList>(languageListName, true);
		
		if(_languageList != null)
		{
			bool selectionFound = false;

            // Only languages with a display name in GameManager.LanguageNames are listed. The
            // saved language is selected if it is among them, otherwise the first listed one is.
            _languageList.items.Clear();

            LanguageCode[] availableLanguages = GameManager.Instance.GetAvailableLanguages();

            for(int i = 0; i < availableLanguages.Length; i++)
            {
                if(GameManager.LanguageNames.ContainsKey(availableLanguages[i]))
                {
                    _languageList.items.Add(GameManager.LanguageNames[availableLanguages[i]]);

                    if (_currentLanguage == availableLanguages[i])
                    {
                        _languageList.selection = GameManager.LanguageNames[availableLanguages[i]];
                        selectionFound = true;
                    }
                }
            }
			
			if(! selectionFound && _languageList.items.Count > 0)
            {
				_languageList.selection = _languageList.items[0];
			}
		}
		
		_languageSettings = transform.FindByName("Language", false, true);
		
		// With fewer than two languages there is nothing to choose, so the whole language panel is
		// hidden.
		if (GameManager.Instance.GetAvailableLanguages().Length < 2 && _languageSettings != null)
		{
			_languageSettings.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// With getAll true, every screen resolution is returned. Otherwise only 4:3, 16:9 or 16:10
	/// sizes of at least 1024x768 pass: 1920x1080 passes, 1280x720 fails on height, and 1280x1024
	/// (ratio 1.25) fails on ratio.
	/// </summary>
	private List<Resolution> GetAllowedResolutions(bool getAll)
	{
		List<Resolution> allowedResolutions = new List<Resolution>();
	
		Resolution[] resolutions = Screen.resolutions;
		
		foreach(Resolution resolution in resolutions)
		{	
			if(getAll)
			{
				allowedResolutions.Add(resolution);
			}
			else
			{
				float resolutionRatio = resolution.width / (float)resolution.height;
				
				// Remove invalid resolutions; allow only similar aspect ratios than 4:3 and above
				if(IsAllowedAspectRatio(resolutionRatio) && IsBigEnough(resolution))
				{
					allowedResolutions.Add(resolution);
				}
			}
		}
		
		return allowedResolutions;
	}
	
	private bool IsAllowedAspectRatio(float aspectRatio)
	{
		// The targets are 4/3, 16/9 and 16/10; the tolerance absorbs float rounding of
		// width/height.
		const float epsilon = 0.001f;
		return aspectRatio.IsAlmostEqual(1.3333334f, epsilon) || 
			aspectRatio.IsAlmostEqual(1.7777778f, epsilon) || 
			aspectRatio.IsAlmostEqual(1.6f, epsilon);
	}
	
	private bool IsBigEnough(Resolution resolution)
	{
		return resolution.width >= Launcher.DefaultWidth && resolution.height >= Launcher.DefaultHeigth;
	}
	
	//Stores settings to Window ? > Settings form
	private void StoreSettings()
	{
		int screenWidth = 0;
		int screenHeight = 0;

		// In borderless mode the desktop's current resolution is stored rather than the list
		// choice.
		if (_isBorderless)
		{
			Resolution currentResolution = Screen.currentResolution;
			screenWidth = currentResolution.width;
			screenHeight = currentResolution.height;
		}
		else
		{
			screenWidth = _windowWidth;
			screenHeight = _windowHeight;
		}

		PlayerPrefs.SetInt(ScreenHeightKey, screenHeight);
		PlayerPrefs.SetInt(ScreenWidthKey, screenWidth);

		PlayerData.SetPlayerPrefsBoolValue(ScreenFullscreenKey, _isFullscreen);
		PlayerData.SetPlayerPrefsBoolValue(ScreenBorderlessKey, _isBorderless);
		PlayerData.SetPlayerPrefsBoolValue(ScreenWindowedKey, _isWindowed);
		// Records that the launcher has been confirmed at least once.
		PlayerData.SetPlayerPrefsBoolValue(FirstStartKey, false);
		
		PlayerData.CurrentLanguage = _currentLanguage;
		
		// The active language is switched only when it differs from the chosen one.
		if(Language.CurrentLanguage() != _currentLanguage)
		{
			Language.SwitchLanguage(_currentLanguage);
		}

		if (_isBorderless)
		{
			// The batch file is looked for next to the built player. On macOS dataPath lies inside
			// the .app bundle, so two levels up is the folder holding the bundle. On Windows, one
			// level up from the _Data folder is the executable's folder. Other platforms use
			// dataPath unchanged.
			string batchLocation = Application.dataPath;

			if (Application.platform == RuntimePlatform.OSXPlayer)
			{
				batchLocation += "/../../";
			}
			else if (Application.platform == RuntimePlatform.WindowsPlayer)
			{
				batchLocation += "\\..\\";
			}

			Process.Start(batchLocation + "borderless.bat");
			Application.Quit();
		}
	}
	
	/// <summary>
	/// The order matters: ApplySettings copies the widget state into the fields that StoreSettings
	/// then persists. Storing first would save the values read at startup.
	/// </summary>
	private void StartGame(GameObject go)
	{
		ApplySettings();
		StoreSettings();
		LoadNextScene();
	}

    // Loads next level
	private void LoadNextScene()
	{
		Application.LoadLevel("SplashScreenCyderix");
	}
	
	//Sets player's selected settings.
	private void ApplySettings()
	{
		// The selected entry looks like "1280x720"; if it cannot be parsed, the size falls back to
		// 1024x768.
		string selected = _resolutionList.SelectedName;
		
		if(!GetResolutionInt(selected, out _windowWidth, out _windowHeight))
		{
			_windowWidth = DefaultWidth;
			_windowHeight = DefaultHeigth;
		}
		
		_isFullscreen = _isFullscreenCheckbox.isChecked;
        _isWindowed = _isWindowedCheckbox.isChecked;
        _isBorderless = _isBorderlessCheckbox.isChecked;
		
		// Borderless mode is handled by the flag and the batch file in StoreSettings; only the
		// other modes resize the screen here.
		if (_isBorderless)
		{
			PlayerData.SetPlayerPrefsBoolValue(SetBorderlessNowKey, true);
		}
		else
		{
			Screen.SetResolution(_windowWidth, _windowHeight, _isFullscreen);
		}

		// Reverse lookup from the popup's display name to its language code. If no name matches,
		// the language read at startup is kept.
		foreach(KeyValuePair<LanguageCode, string> pair in GameManager.LanguageNames)
		{
			if(pair.Value == _languageList.selection)
			{
				_currentLanguage = pair.Key;
			}
		}
	}
	

	
	public static string FormResolutionString(int width, int height)
	{
		return width + "x" + height;
	}
	
	/// <summary>
	/// Splits on 'x' and needs exactly two integer parts. "1280x720" gives 1280, 720 and true;
	/// "1280" or "1280x720x2" give false; "abcx720" gives false with width 0.
	/// </summary>
	public static bool GetResolutionInt(string resolution, out int width, out int height)
	{
		width = 0;
		height = 0;
		
		string[] parts = resolution.Split(new char[]{'x'});
		
		if(parts.Length != 2)
		{
			return false;
		}
		
		if(!int.TryParse(parts[0], out width))
		{
			return false;
		}
		
		if(!int.TryParse(parts[1], out height))
		{
			return false;
		}
		
		return true;
	}
	
	private void Update()
	{
		// Puts the launcher back into a window on any frame where it has become fullscreen.
		if (Screen.fullScreen)
		{
			Screen.fullScreen = false;
		}
	}

    /// <summary>
    /// Show / Hide resolution list depending on whether borderless mode is checked
    /// </summary>
    private void WindowModeStateChanged()
    {
        // Hides the resolution list while borderless is checked, since the stored size then comes
        // from the desktop.
        _resolutionList.gameObject.SetActive(!_isBorderlessCheckbox.isChecked);
    }
}
