/*
 * Runs the settings panel: it copies saved values from PlayerData into the panel's widgets, lets
 * the player edit them with live audio previews, and on OK or Apply writes the edited values back
 * to PlayerData, applies graphics and audio settings to Unity, and announces each change through
 * static events. Unity calls Awake first, which finds widgets and buttons by child name, hooks the
 * button handlers and builds the localized lookup tables. Each OnEnable reloads PlayerData into
 * the cached fields and the GUI, so edits that were never stored are dropped the next time the
 * panel opens. Dropdowns show localized strings, and storing maps the selected string back to its
 * enum through the static dictionaries. Closing the panel deactivates it, and OnDisable then
 * raises RevertSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class Settings : MonoBehaviour
{
	/// <summary>
	/// The numbers match the frame counts that Unity's vSyncCount uses: 0 is off, 1 waits one blank
	/// and 2 waits two.
	/// </summary>
	public enum VSync
	{
		Disabled = 0,
		EveryVBlank = 1,
		SecondEveryVBlank = 2
	}

	/// <summary>
	/// The integer value is written straight to QualitySettings.masterTextureLimit, so declaration
	/// order matters: FullRes 0, HalfRes 1, QuarterRes 2, EigthRes 3, each step dropping one more
	/// mip level. The dropdown lists members in this order, and the uppercased names form
	/// localization keys.
	/// </summary>
	public enum TextureQuality
	{
		FullRes,
		HalfRes,
		QuarterRes,
		EigthRes
	}
	
	/// <summary>
	/// The integer value is used as Unity's quality-level index, so High selects index 0, Medium 1
	/// and Low 2 of the project's quality list.
	/// </summary>
	public enum QualityLevel
	{
		High = 0,
		Medium = 1,
		Low = 2
	}
	
	/// <summary>
	/// Every member needs an entry in speakerModeEnumDictionary, because UpdateAudio indexes that
	/// dictionary with the chosen mode and a missing key throws KeyNotFoundException. Members also
	/// appear in the speaker dropdown in declaration order.
	/// </summary>
	public enum SpeakerMode
	{
        Raw,
		Mono,
		Stereo,
		Quad,	
        Surround,
        FiveSurround,
        SevenSurround,
		Prologic
	}
	
	/// <summary>
	/// These three tables map each enum value to the localized string shown in its dropdown. They
	/// are filled in Awake, and the Store methods search them by value to turn the selected text
	/// back into an enum. That lookup only works while the dropdown items equal the strings stored
	/// here.
	/// </summary>
	static Dictionary<QualityLevel, string> _qualityLevelStringDictionary = new Dictionary<QualityLevel, string>();
	static Dictionary<TextureQuality, string> _textureQualityLevelStringDictionary = new Dictionary<TextureQuality, string>();
	static Dictionary<SpeakerMode, string> _speakerModeStringDictionary = new Dictionary<SpeakerMode, string>();
	/// <summary>
	/// Translates the menu's speaker choice into Unity's AudioSpeakerMode; FiveSurround and
	/// SevenSurround map to Mode5point1 and Mode7point1.
	/// </summary>
	public static Dictionary<SpeakerMode, AudioSpeakerMode> speakerModeEnumDictionary = new Dictionary<SpeakerMode, AudioSpeakerMode>(){
		{SpeakerMode.Raw, AudioSpeakerMode.Raw },
		{SpeakerMode.Mono, AudioSpeakerMode.Mono },
		{SpeakerMode.Stereo, AudioSpeakerMode.Stereo},
		{SpeakerMode.Quad, AudioSpeakerMode.Quad},
		{SpeakerMode.Surround, AudioSpeakerMode.Surround},
		{SpeakerMode.FiveSurround, AudioSpeakerMode.Mode5point1},
		{SpeakerMode.SevenSurround, AudioSpeakerMode.Mode7point1},
		{SpeakerMode.Prologic, AudioSpeakerMode.Prologic} };
	
	#region Declaration of UI elements
	/// <summary>
	/// Assigned only by SetLayout when a main-menu scene is loaded; it stays null in other scenes.
	/// </summary>
	GameObject _panel = null;
	
	// Button container
	GameObject _buttonOk = null;
	/// <summary>
	/// These six button objects are set by InitializeButtons and used by RegisterGuiHandlers and
	/// UnregisterGuiHandlers for click hooks.
	/// </summary>
	GameObject _buttonApply = null;
	GameObject _cancelButton = null;
	
	// GAMEPLAY
	UICheckbox _help = null;
	UISlider _scrollSpeed = null;
	UILabel _scrollSpeedValueLabel = null;
	UICheckbox _floatingTexts = null;
	UICheckbox _fireIndicators = null;
	UICheckbox _minimap = null;
	UICheckbox _roomIndicators = null;
	
	// CONTROL
	UIPopupList _language = null;
	UIPopupList _voiceLanguage = null;
	
	// VIDEO
    UICheckbox _clouds = null;
	UICheckbox _antiAliansingBox = null;
	UIPopupList _quality = null;
	UIPopupList _texture = null;
    UICheckbox _postProcessEffects = null;
    UICheckbox _shadows = null;
    UICheckbox _vsync = null;
    UICheckbox _waterReflection = null;
    UICheckbox _waterRefraction = null;
	
	// AUDIO
	UISlider _masterVolume = null;
	UISlider _musicVolume = null;
	UISlider _sfxVolume = null;
	UIPopupList _speakerSetup = null;
	
	GameObject _muteMasterButton = null;
	GameObject _muteMusicButton = null;
	GameObject _muteSFXButton = null;
	
	UILabel _masterVolumeValueLabel = null;
	UILabel _musicVolumeValueLabel = null;
	UILabel _sfxVolumeValueLabel = null;
	
	#endregion
	
	#region Generic settings valks
		/// <summary>
	/// Flag for the Help settings
	/// </summary>
	bool _helpOn;
	
	/// <summary>
	/// Value for the scroll speed settings
	/// </summary>
	float _scrollSpeedValue;
	
	/// <summary>
	/// Flag for the floating text settings
	/// </summary>
	bool _floatingTextsOn;
	
	/// <summary>
	/// Flag for the fire indicator settings
	/// </summary>
	bool _fireIndicatorsOn;
	
	/// <summary>
	/// Flag for the minimap settings
	/// </summary>
	bool _minimapOn = false;
	
	/// <summary>
	/// Flag for the room indicator settings
	/// </summary>
	bool _roomIndicatorsOn = false;
	
	
	/// <summary>
	/// Holds the last voice language read from or stored to PlayerData, which StoreVoiceLanguage
	/// compares against before it raises VoiceLanguageChanged.
	/// </summary>
	LanguageCode _currentVoiceLanguage;
	#endregion
	#region Graphics settings
	
	/// <summary>
	/// The graphics flags below hold the committed value. Each Store method compares it with its
	/// checkbox to decide whether anything changed.
	/// </summary>
	bool _cloudsOn = false;
	
	/// <summary>
	/// Flag for the anti aliasing settings
	/// </summary>
	bool _antiAliasingOn = false;
	
	/// <summary>
	/// Variable for the graphics quality settings
	/// </summary>
	QualityLevel _qualitySettingsLevel = QualityLevel.High;
	
	/// <summary>
	/// Variable for the texture quality settings
	/// </summary>
	TextureQuality _textureLevel = TextureQuality.FullRes;
	
	/// <summary>
	/// The post process effects setting
	/// </summary>
	bool _postProcessEffectsOn = false;
	
	/// <summary>
	/// The shadows setting
	/// </summary>
	bool _shadowsOn = false;
	
	/// <summary>
	/// The vsync setting
	/// </summary>
	bool _vsyncOn = false;
	
    bool _waterReflectionOn = false;
    bool _waterRefractionOn = false;
    #endregion
    #region Audio settings
	
	/// <summary>
	/// Value for the master audio value setting
	/// </summary>
	float _masterVolumeValue = 0;
	
	/// <summary>
	/// Value for the music audio value setting
	/// </summary>
	float _musicVolumeValue = 0;
	
	/// <summary>
	/// Value for the sfx audio value setting
	/// </summary>
	float _sfxVolumeValue = 0;
	
	/// <summary>
	/// Flag for the master audio setting
	/// </summary>
	bool _masterOn;
	
	/// <summary>
	/// Flag for the music audio setting
	/// </summary>
	bool _musicOn;
	
	/// <summary>
	/// Flag for the sfx audio setting
	/// </summary>
	bool _sfxOn;
	
	/// <summary>
	/// Set from PlayerData on enable and from the dropdown on store; UpdateAudio reads it to choose
	/// the Unity speaker mode.
	/// </summary>
	SpeakerMode _speakerValue;
	#endregion
	
	#region Events
	/// <summary>
	/// Raised from OnDisable every time the panel is deactivated, which happens after OK as well as
	/// after Cancel.
	/// </summary>
	public static event Action RevertSettings;
	public static event Action HelpStateChanged;
    public static event Action FireIndicatorStateChanged;
    public static event Action FloatingTextStateChanged;
	public static event Action MinimapStateChanged;
    public static event Action RoomIndicatorStateChanged;
	public static event Action LanguageChanged;
	public static event Action VoiceLanguageChanged;

    public static event Action ScrollSpeedChanged;
    /// <summary>
    /// Events that pass the Settings instance let listeners read the new state through getters such
    /// as AreShadowsOn instead of receiving a value.
    /// </summary>
    public static event Action<Settings> CloudsStateChanged;
    public static event Action<Settings> AntiAliasingStateChanged;
    public static event Action<QualityLevel> QualityLevelChanged;
    public static event Action<TextureQuality> TextureQualityChanged;
    public static event Action<Settings> PostProcessEffectStateChanged;	
    public static event Action<Settings> ShadowStateChanged;
    public static event Action<Settings> WaterReflectionChanged;
    public static event Action<Settings> WaterRefractionChanged;
    public static event Action VSyncStateChanged;
    public static event Action<Settings> MasterStateChanged;
    public static event Action<Settings> MusicStateChanged;
    public static event Action<Settings> SFXStateChanged;
    public static event Action MasterVolumeChanged;
    public static event Action MusicVolumeChanged;
    public static event Action SFXVolumeChanged;
    public static event Action SpeakerModeChanged;
	
    /// <summary>
    /// Raised while the player drags a volume slider or toggles a mute button, before anything is
    /// saved. Listeners read MasterVolumeValue, IsMasterOn and similar members to preview the
    /// pending values.
    /// </summary>
    public static event Action<Settings> PreviewMasterVolume;
    public static event Action<Settings> PreviewSFXVolume;
    public static event Action<Settings> PreviewMusicVolume;
	#endregion
	
	#region Get-Setters
	/// <summary>
	/// Returns the live slider value, updated on every slider change, which may differ from
	/// PlayerData.MasterVolume until the settings are stored.
	/// </summary>
	public float MasterVolumeValue
	{
		get
		{
			return _masterVolumeValue;
		}
	}
	
	public float MusicVolumeValue
	{
		get
		{
			return _musicVolumeValue;
		}
	}
	
	public float SFXVolumeValue
	{
		get
		{
			return _sfxVolumeValue;
		}
	}
	#endregion

	#region Mono methods
		/// <summary>
		/// Start runs after Awake and the first OnEnable, so the widgets are already filled when
		/// the layout is adjusted.
		/// </summary>
		void Start()
	{
		SetLayout();
	}
	
	/// <summary>
	/// The order matters: buttons must be found before their click handlers are registered, and the
	/// localized dictionaries must exist before any Store method reverse-maps a dropdown selection.
	/// </summary>
	void Awake()
	{
		InitializeWidgets();
		InitializeButtons();
		
		RegisterGuiHandlers();
		
		FormQualityStringsAccordingToLanguage();
		FormSpeakerSetupAccordingToLanguage();
		FormTextureQualityLevelAccordingToLanguage();
	}
	
	/// <summary>
	/// Runs on every activation, so each opening of the panel starts from the saved PlayerData
	/// values rather than from any unsaved edits.
	/// </summary>
	void OnEnable()
	{
		ReadValuesFromPlayerData();
		SetSettingsDataToGUI();
	}
	
	/// <summary>
	/// Deactivation happens through CloseMenu for OK and Cancel alike, so RevertSettings listeners
	/// run in both cases.
	/// </summary>
	void OnDisable()
	{
		if(RevertSettings != null)
		{
			RevertSettings();
		}
	}
	
	/// <summary>
	/// Removes the click handlers added in RegisterGuiHandlers.
	/// </summary>
	void OnDestroy()
	{
		UnregisterGuiHandlers();
	}
	
	#endregion
	#region Initialization
	
	void InitializeWidgets()
	{
		// Find all widgets
		
		// GAMEPLAY
		_help = transform.FindComponent<UICheckbox>("Help");
		_scrollSpeed = transform.FindComponent<UISlider>("ScrollSpeed");
		_scrollSpeedValueLabel = transform.FindComponent<UILabel>("ScrollValueLabel");
		_fireIndicators = transform.FindComponent<UICheckbox>("FireIndicators");
		_floatingTexts = transform.FindComponent<UICheckbox>("FloatingTexts");
		_minimap = transform.FindComponent<UICheckbox>("Minimap");
		_roomIndicators = transform.FindComponent<UICheckbox>("RoomIndicators");
		
		// CONTROL
		_language = transform.FindComponent<UIPopupList>("LanguageDropdown");
		_voiceLanguage = transform.FindComponent<UIPopupList>("VoiceDropdown");
		
		// VIDEO
		_clouds = transform.FindComponent<UICheckbox>("Clouds");
		_antiAliansingBox = transform.FindComponent<UICheckbox>("AntiAliasingBox");
		_quality = transform.FindComponent<UIPopupList>("QualityList");
		_texture = transform.FindComponent<UIPopupList>("TextureList");
        _postProcessEffects = transform.FindComponent<UICheckbox>("PostProcessEffects");
        _shadows = transform.FindComponent<UICheckbox>("Shadows");
        _vsync = transform.FindComponent<UICheckbox>("VSync");
        _waterReflection = transform.FindComponent<UICheckbox>("WaterReflection");
        _waterRefraction = transform.FindComponent<UICheckbox>("WaterRefraction");
		
		// AUDIO
        _masterVolume = transform.FindComponent<UISlider>("MasterVolume");
        _musicVolume = transform.FindComponent<UISlider>("MusicVolume");
        _sfxVolume = transform.FindComponent<UISlider>("SFXVolume");
		_masterVolumeValueLabel = transform.FindComponent<UILabel>("MasterValueLabel");
		_musicVolumeValueLabel = transform.FindComponent<UILabel>("MusicValueLabel");
		_sfxVolumeValueLabel = transform.FindComponent<UILabel>("SFXValueLabel");
		_speakerSetup = transform.FindComponent<UIPopupList>("SpeakerSetup");

		// If any widget is missing, the method logs an error and returns before the slider
		// callbacks are attached, so value labels and previews never update.
		if (!Toolkit.AreAllAttributesNotNull( 
		    _help, 
		    _scrollSpeed, 
		    _scrollSpeedValueLabel, 
		    _fireIndicators,
		    _floatingTexts,
		    _minimap, 
		    _roomIndicators,
		    
		    _language, 
		    _voiceLanguage,
		    
		    _clouds,
		    _antiAliansingBox, 
		    _quality,
		    _texture,
		    _postProcessEffects,
		    _shadows,
		    _vsync,
		    _waterReflection,
		    _waterRefraction,
		    
		    _masterVolume, 
		    _musicVolume, 
		    _sfxVolume,
		    _masterVolumeValueLabel,
		    _musicVolumeValueLabel,
		    _sfxVolumeValueLabel,
		    _speakerSetup)
		    )
		{
			Debug.LogError("Unable to find components, check prefab(GameObject names to match ones in script)!");
			return;
		}
		
		// Assigning the callback directly, rather than adding it, replaces any handler the slider
		// already had.
		_scrollSpeed.onValueChange = UpdateScrollSpeedValue;
        _masterVolume.onValueChange = UpdateMasterVolumeValue;
        _musicVolume.onValueChange = UpdateMusicVolumeValue;
        _sfxVolume.onValueChange = UpdateSFXVolumeValue;
	}
	
	void InitializeButtons()
	{
		Transform muteMasterButtonTransform = transform.FindByName("MuteMasterButton");
		Transform muteMusicButtonTransform = transform.FindByName("MuteMusicButton");
		Transform muteSFXButtonTransform = transform.FindByName("MuteSoundEffectsButton");
		
		// Local references to Buttons
		Transform buttonOkTransform = transform.FindByName("OKButton");
		Transform buttonApplyTransform = transform.FindByName("ApplyButton");
		Transform buttonCancelTransform = transform.FindByName("CancelButton");

		// The same name-based check runs for the mute buttons and the three dialog buttons; on
		// failure all six button fields stay null.
		if (!Toolkit.AreAllAttributesNotNull(muteMasterButtonTransform, muteMusicButtonTransform,muteSFXButtonTransform, buttonOkTransform, buttonApplyTransform, buttonCancelTransform))
		{
			Debug.LogError("Unable to find transforms, check prefab(GameObject names to match ones in script)!");
			return;
		}
		
		_muteMasterButton = muteMasterButtonTransform.gameObject;
		_muteMusicButton = muteMusicButtonTransform.gameObject;
		_muteSFXButton = muteSFXButtonTransform.gameObject;
		
		_buttonOk = buttonOkTransform.gameObject;
		_buttonApply = buttonApplyTransform.gameObject;
		_cancelButton = buttonCancelTransform.gameObject;
	}
	
	void RegisterGuiHandlers()
	{
		// Register clicked events
		UIEventListener.Get(_muteMasterButton).onClick += MuteMasterButtonPressed;
		UIEventListener.Get(_muteMusicButton).onClick += MuteMusicButtonPressed;
		UIEventListener.Get(_muteSFXButton).onClick += MuteSFXButtonPressed;
		
		UIEventListener.Get(_buttonOk).onClick += OKButtonPressed;
		UIEventListener.Get(_buttonApply).onClick += ApplyButtonPressed;
		UIEventListener.Get(_cancelButton).onClick += CancelButtonPressed;
	}
	
	void UnregisterGuiHandlers()
	{
		UIEventListener.Get(_muteMasterButton).onClick -= MuteMasterButtonPressed;
		UIEventListener.Get(_muteMusicButton).onClick -= MuteMusicButtonPressed;
		UIEventListener.Get(_muteSFXButton).onClick -= MuteSFXButtonPressed;
		
		UIEventListener.Get(_buttonOk).onClick -= OKButtonPressed;
		UIEventListener.Get(_buttonApply).onClick -= ApplyButtonPressed;
		UIEventListener.Get(_cancelButton).onClick -= CancelButtonPressed;
	}
	
	#endregion
	#region GUI event methods
		void SetLayout()
	{
		// Only the two main-menu scenes get this layout. There the background, headline, Cancel
		// and Apply buttons are hidden, and the panel is anchored left and moved 300 units right,
		// so OK is the only visible way to close it there.
		if(Application.loadedLevelName == "2_MainMenu" || Application.loadedLevelName == "DEMO_MainMenu")
		{
			// GameObject.Find only returns active objects and searches the whole scene, not just
			// this panel.
			GameObject background = GameObject.Find("PanelBackground");
			GameObject headline = GameObject.Find("SettingsHeadline");
			GameObject cancelButton = GameObject.Find("CancelButton");
			GameObject applyButton = GameObject.Find("ApplyButton");
		
			NGUITools.SetActive(background, false);
			NGUITools.SetActive(headline, false);
			NGUITools.SetActive(cancelButton, false);
			NGUITools.SetActive(applyButton, false);	
			
			
			UIAnchor _anchor = gameObject.GetComponent<UIAnchor>();
			_anchor.side = UIAnchor.Side.Left;
		
			_panel = base.transform.FindChild("SettingsPanel").gameObject;
			_panel.transform.localPosition = new Vector3(300f, 0f, 0f);
		}
	}
	
	/// <summary>
	/// OK stores and then closes the panel; Apply stores and leaves it open.
	/// </summary>
	void OKButtonPressed(GameObject go)
	{
		StoreSettings(true);
	}
	
	void ApplyButtonPressed(GameObject go)
	{
		StoreSettings(false);
	}
	
	/// <summary>
	/// Cancel stores nothing. The edited widget values are thrown away when the next OnEnable
	/// reloads PlayerData.
	/// </summary>
	void CancelButtonPressed(GameObject go)
	{
		CloseMenu();
	}
	
	/// <summary>
	/// Flips only the pending flag. PlayerData is written later by StoreMasterValue, and the
	/// preview event lets listeners apply the toggle at once.
	/// </summary>
	void MuteMasterButtonPressed(GameObject go)
	{
		_masterOn = !_masterOn;
		SetMuteButtonImage(_muteMasterButton, _masterOn);
		if(PreviewMasterVolume != null)
		{
            PreviewMasterVolume(this);
		}
	}
	
	void MuteMusicButtonPressed(GameObject go)
	{
		_musicOn = !_musicOn;
		SetMuteButtonImage(_muteMusicButton, _musicOn);
		if(PreviewMusicVolume != null)
		{
            PreviewMusicVolume(this);
		}
	}
	
	void MuteSFXButtonPressed(GameObject go)
	{
		_sfxOn = !_sfxOn;
		SetMuteButtonImage(_muteSFXButton, _sfxOn);
		
		if(PreviewSFXVolume != null)
		{
            PreviewSFXVolume(this);
		}
	}
	
	/// <summary>
	/// The sprite shows the pending state: "volume_on" when the sound type is enabled, "volume_off"
	/// when it is muted.
	/// </summary>
	void SetMuteButtonImage(GameObject go, bool _isTargetSoundTypeOn)
	{
		if(_isTargetSoundTypeOn)
		{
			go.GetComponent<UISprite>().spriteName = "volume_on";
		}
		else
		{
			go.GetComponent<UISprite>().spriteName = "volume_off";
		}
	}
	#endregion
	
	#region Settings data read to GUI methods
	/// <summary>
	/// Read current saved settings values from PlayerData
	/// </summary>
	void ReadValuesFromPlayerData()
	{	
		_fireIndicatorsOn = PlayerData.FireIndicatorState;
		_floatingTextsOn = PlayerData.FloatingTextsState;
		_helpOn = PlayerData.HelpState;
		_minimapOn = PlayerData.MinimapState;
		_roomIndicatorsOn = PlayerData.RoomIndicatorState;
		_currentVoiceLanguage = PlayerData.CurrentVoiceLanguage;
        _scrollSpeedValue = PlayerData.ScrollSpeedValue;
        _cloudsOn = PlayerData.CloudsState;
        _antiAliasingOn = PlayerData.AntiAliasingState;
        // The quality, texture and speaker values are stored as enum names in strings, and
        // GetParsedEnum turns each back into its enum.
        _qualitySettingsLevel = PlayerData.GetParsedEnum<Settings.QualityLevel>(PlayerData.QualityLevel);
        _textureLevel = PlayerData.GetParsedEnum<Settings.TextureQuality>(PlayerData.TextureLevel);
        _postProcessEffectsOn = PlayerData.PostProcessEffectState;
        _shadowsOn = PlayerData.ShadowState;
        _vsyncOn = PlayerData.VSyncState;
        _waterReflectionOn = PlayerData.WaterReflectionState;
        _waterRefractionOn = PlayerData.WaterRefractionState;
        _masterOn = PlayerData.MasterEnabled;
        _musicOn = PlayerData.MusicEnabled;
        _sfxOn = PlayerData.SFXEnabled;
        _masterVolumeValue = PlayerData.MasterVolume;
        _musicVolumeValue = PlayerData.MusicVolume;
        _sfxVolumeValue = PlayerData.SFXVolume;
        _speakerValue = PlayerData.GetParsedEnum<Settings.SpeakerMode>(PlayerData.SpeakerValue);
	}
	
	/// <summary>
	/// Pushes the cached fields into the widgets; ReadValuesFromPlayerData must run first or the
	/// fields hold stale values.
	/// </summary>
	void SetSettingsDataToGUI()
	{
		// GAMEPLAY
		_fireIndicators.isChecked = _fireIndicatorsOn;
		_floatingTexts.isChecked = _floatingTextsOn;
		_help.isChecked = _helpOn;
		_minimap.isChecked = _minimapOn;
		_roomIndicators.isChecked = _roomIndicatorsOn;
		_scrollSpeed.sliderValue = _scrollSpeedValue;
		
		// CONTROLS
		SetupLanguageList();
		SetupVoiceList();
		
		// VIDEO
		_clouds.isChecked = _cloudsOn;
		_antiAliansingBox.isChecked = _antiAliasingOn;
		SetupQualitySettingsList();
		SetupTextureQualityList();
		_postProcessEffects.isChecked = _postProcessEffectsOn;
		_shadows.isChecked = _shadowsOn;
		_vsync.isChecked = _vsyncOn;
		_waterReflection.isChecked = _waterReflectionOn;
		_waterRefraction.isChecked = _waterRefractionOn;
		
		// AUDIO
		_masterVolume.sliderValue = _masterVolumeValue;
		_musicVolume.sliderValue = _musicVolumeValue;
		_sfxVolume.sliderValue = _sfxVolumeValue;
		// Called explicitly so that the percent labels show the loaded values and the preview
		// listeners receive them.
		UpdateMasterVolumeValue(_masterVolumeValue);
		UpdateMusicVolumeValue(_musicVolumeValue);
		UpdateSFXVolumeValue(_sfxVolumeValue);
		SetMuteButtonImage(_muteMasterButton, _masterOn);
		SetMuteButtonImage(_muteMusicButton, _musicOn);
		SetMuteButtonImage(_muteSFXButton, _sfxOn);
		SetupSpeakerList();
	}
	
	/// <summary>
	/// Rebuilds the items from the enum on every enable and selects the entry for the level saved
	/// in PlayerData, using the same localized text the reverse lookup expects.
	/// </summary>
	void SetupQualitySettingsList()
	{
		_quality.items.Clear();
		foreach(QualityLevel key in Enum.GetValues(typeof(QualityLevel)))
		{
			_quality.items.Add(GetLocalizedQualityName(key));
		}

		QualityLevel qualitySettings = PlayerData.GetParsedEnum<QualityLevel>(PlayerData.QualityLevel);
		_quality.selection = GetLocalizedQualityName(qualitySettings);
	}
	
	void SetupTextureQualityList()
	{
		_texture.items.Clear();
		foreach(TextureQuality key in Enum.GetValues(typeof(TextureQuality)))
		{
			_texture.items.Add(GetLocalizedTextureQualityName(key));
		}

		TextureQuality textureQuality = PlayerData.GetParsedEnum<TextureQuality>(PlayerData.TextureLevel);
		_texture.selection = GetLocalizedTextureQualityName(textureQuality);
	}
	
	void SetupSpeakerList()
	{
		_speakerSetup.items.Clear();
		foreach(SpeakerMode key in Enum.GetValues(typeof(SpeakerMode)))
		{
			_speakerSetup.items.Add(GetLocalizedSpeakerSetupName(key));
		}
		
		SpeakerMode speakerType = PlayerData.GetParsedEnum<SpeakerMode>(PlayerData.SpeakerValue);
		_speakerSetup.selection = GetLocalizedSpeakerSetupName(speakerType);
	}
	
	void SetupLanguageList()
	{
		_language.items.Clear();
		// GetAvailableLanguages is called on every iteration. Codes that have no display name in
		// LanguageNames are skipped and never appear in the list.
		for(int i = 0; i< GameManager.Instance.GetAvailableLanguages().Length; ++i)
		{
			LanguageCode code = GameManager.Instance.GetAvailableLanguages()[i];
			if(GameManager.LanguageNames.ContainsKey(code))
			{
				_language.items.Add(GameManager.LanguageNames[code]);
			}
		}
		
		// If the current language has no display name, the selection is left as it was.
		if(GameManager.LanguageNames.ContainsKey(PlayerData.CurrentLanguage))
		{
			_language.selection = GameManager.LanguageNames[PlayerData.CurrentLanguage];
		}
	}
	
	void SetupVoiceList()
	{
		_voiceLanguage.items.Clear();
		
		foreach(KeyValuePair<LanguageCode, string> languagePack in GameManager.IncludedVoiceLanguages)
		{
			_voiceLanguage.items.Add(languagePack.Value);
		}
		
		// Falls back to the first voice entry when the saved voice language is not included; an
		// empty IncludedVoiceLanguages would make items[0] throw.
		if(GameManager.IncludedVoiceLanguages.ContainsKey(PlayerData.CurrentVoiceLanguage))
		{
			_voiceLanguage.selection = GameManager.IncludedVoiceLanguages[PlayerData.CurrentVoiceLanguage];
		}
		else
		{
			_voiceLanguage.selection = _voiceLanguage.items[0];
		}
	}
	#endregion
	
	/// <summary>
	/// All Store methods run before UpdateGraphics and UpdateAudio, because those read the fields
	/// and PlayerData values that the Store methods have just written.
	/// </summary>
	void StoreSettings(bool closeMenu)
	{
		StoreHelpValue();
		StoreFireIndicatorValue();
		StoreFloatingTextValue();
		StoreMinimapValue();
		StoreRoomIndicatorValue();
		
		StoreLanguage();
		StoreVoiceLanguage();
		StoreScrollSpeedValue();
		
		StoreCloudsValue();
		StoreQualitySettingsValue();
		StoreAntiAliasingValue();
		StoreTextureQualityValue();
		StoreVSyncValue();
        StorePostProcessEffectValue();
		StoreShadowValue();
		StoreWaterReflectionValue();
		StoreWaterRefractionValue();
		
		StoreMasterVolumeValue();
		StoreMusicVolumeValue();
		StoreSFXVolumeValue();
		StoreMasterValue();
		StoreSFXValue();
		StoreMusicValue();
		StoreSpeakerValue();
		
		// Graphics and audio are applied on Apply as well as on OK, so the player sees the effect
		// without closing the panel.
		UpdateGraphics();
		UpdateAudio();
		
		if(closeMenu)
		{
			CloseMenu();
		}
	}
	
	void CloseMenu()
	{
		// In the main-menu scenes the menu manager also closes its open menus before this panel is
		// deactivated.
		if(Application.loadedLevelName == "2_MainMenu" || Application.loadedLevelName == "DEMO_MainMenu")
		{
			GameObject Container = GameObject.Find("GUIManager");			
			Container.GetComponent<MainMenuGUIManager>().CloseOpenMenus();
		}
		
		// Deactivating the panel fires OnDisable and therefore RevertSettings.
		NGUITools.SetActive(this.gameObject, false);
	}
	
	#region Store settings methods
	/// <summary>
	/// Boolean settings share one pattern: the cached flag is compared with the checkbox, and only
	/// on a difference are the flag, PlayerData and the event updated, so an unchanged box raises
	/// nothing.
	/// </summary>
	void StoreHelpValue()
	{
		if(_helpOn != _help.isChecked)
		{
			_helpOn = _help.isChecked;
			PlayerData.HelpState = _helpOn;	
			
			if(HelpStateChanged != null)
			{
				HelpStateChanged();
			}
		}
	}
	/// <summary>
	/// Unlike the checkboxes, scroll speed is always written and always announced, even when the
	/// slider did not move.
	/// </summary>
	void StoreScrollSpeedValue()
	{
		PlayerData.ScrollSpeedValue = _scrollSpeedValue;
		
		if(ScrollSpeedChanged != null)
		{
			ScrollSpeedChanged();
		}
	}
	
	void StoreFloatingTextValue()
	{
		if(_floatingTextsOn != _floatingTexts.isChecked)
		{
			_floatingTextsOn = _floatingTexts.isChecked;
			PlayerData.FloatingTextsState = _floatingTextsOn;	
			
			if(FloatingTextStateChanged != null)
			{
				FloatingTextStateChanged();
			}
		}
	}
	
	void StoreRoomIndicatorValue()
	{
		if(_roomIndicatorsOn != _roomIndicators.isChecked)
		{
			_roomIndicatorsOn = _roomIndicators.isChecked;
			PlayerData.RoomIndicatorState = _roomIndicatorsOn;	
			
			if(RoomIndicatorStateChanged != null)
			{
				RoomIndicatorStateChanged();
			}
		}
	}
	
	void StoreFireIndicatorValue()
	{
		if(_fireIndicatorsOn != _fireIndicators.isChecked)
		{
			_fireIndicatorsOn = _fireIndicators.isChecked;
			PlayerData.FireIndicatorState = _fireIndicatorsOn;	
			
			if(FireIndicatorStateChanged != null)
			{
				FireIndicatorStateChanged();
			}
		}
	}
	
	void StoreMinimapValue()
	{
		if(_minimapOn != _minimap.isChecked)
		{
			_minimapOn = _minimap.isChecked;
			PlayerData.MinimapState = _minimapOn;
			if(MinimapStateChanged != null)
			{
				MinimapStateChanged();
			}
		}
	}
	
	void StoreLanguage()
	{
		// Maps the displayed name back to its code; a new language is switched to at once and
		// announced, so open menus can reload their texts.
		foreach(KeyValuePair<LanguageCode, string> pair in GameManager.LanguageNames)
		{
			// Because the loop goes on after a match, a repeated display name could switch the
			// language more than once in one call.
			if(pair.Value == _language.selection && pair.Key != PlayerData.CurrentLanguage)
			{
				PlayerData.CurrentLanguage = pair.Key;
				Language.SwitchLanguage(pair.Key);
				if(LanguageChanged != null)
				{
					LanguageChanged();
				}
			}
		}
	}
	
	void StoreVoiceLanguage()
	{
		 // First throws InvalidOperationException if no included voice language has the selected
		 // text, so the selection must come from SetupVoiceList.
		 _currentVoiceLanguage = (	from val 
              					   	in GameManager.IncludedVoiceLanguages 
              						where val.Value == _voiceLanguage.selection
              						select val.Key)
              						.First();
              						
		if(_currentVoiceLanguage != PlayerData.CurrentVoiceLanguage)
		{
			PlayerData.CurrentVoiceLanguage = _currentVoiceLanguage;
			
			if(VoiceLanguageChanged != null)
			{
				VoiceLanguageChanged();
			}
		}
	}

	void StoreAntiAliasingValue()
	{
		if(_antiAliansingBox.isChecked != _antiAliasingOn)
		{
			_antiAliasingOn = _antiAliansingBox.isChecked;
			PlayerData.AntiAliasingState = _antiAliasingOn;
			if(AntiAliasingStateChanged != null)
			{
				AntiAliasingStateChanged(this);
			}
		}
	}
	
	void StoreQualitySettingsValue()
	{
		// Reverse lookup of the selected text in the dictionary built in Awake. The level is saved
		// by name, for example "Medium", and no event is raised here; SetQualityLevel raises it
		// later only if Unity's level actually changes.
		QualityLevel qualitySettingsLevel = (	from val 
              					   				in _qualityLevelStringDictionary 
              									where val.Value == _quality.selection 
              									select val.Key)
              									.First();
	
		_qualitySettingsLevel = qualitySettingsLevel;
		PlayerData.QualityLevel = qualitySettingsLevel.ToString();
	}
	
	void StoreTextureQualityValue()
	{
		TextureQuality textureLevel = (	from val 
										in _textureQualityLevelStringDictionary 
										where val.Value == _texture.selection 
										select val.Key)
										.First();
	
		// The cached level is the value UpdateGraphics later passes to SetTextureQuality.
		_textureLevel = textureLevel;
		PlayerData.TextureLevel = textureLevel.ToString();
	}
	
	/// <summary>
	/// Only persists the flag. The VSyncStateChanged event comes from SetVSync when Unity's
	/// vSyncCount actually changes.
	/// </summary>
	void StoreVSyncValue()
	{
		if(_vsync.isChecked != _vsyncOn)
		{
			_vsyncOn = _vsync.isChecked;
			PlayerData.VSyncState = _vsyncOn;
		}
	}
	
	void StorePostProcessEffectValue()
	{
		if(_postProcessEffects.isChecked != _postProcessEffectsOn)
		{
			_postProcessEffectsOn = _postProcessEffects.isChecked;
			PlayerData.PostProcessEffectState = _postProcessEffectsOn;
			if(PostProcessEffectStateChanged != null)
			{
				PostProcessEffectStateChanged(this);
			}
		}
	}
	
	void StoreCloudsValue()
	{
		if(_clouds.isChecked != _cloudsOn)
		{
			_cloudsOn = _clouds.isChecked;
			PlayerData.CloudsState = _cloudsOn;
			
			if(CloudsStateChanged != null)
			{
				CloudsStateChanged(this);
			}
		}
	}
	
	void StoreShadowValue()
	{
		if(_shadows.isChecked != _shadowsOn)
		{
			_shadowsOn = _shadows.isChecked;
			PlayerData.ShadowState = _shadowsOn;
			if(ShadowStateChanged != null)
			{
				ShadowStateChanged(this);
			}
		}
	}
	
	void StoreWaterReflectionValue()
	{
		if(_waterReflection.isChecked != _waterReflectionOn)
		{
			_waterReflectionOn = _waterReflection.isChecked;
			PlayerData.WaterReflectionState = _waterReflectionOn;
			if(WaterReflectionChanged != null)
			{
				WaterReflectionChanged(this);
			}
		}
	}
	
	void StoreWaterRefractionValue()
	{
		if(_waterRefraction.isChecked != _waterRefractionOn)
		{
			_waterRefractionOn = _waterRefraction.isChecked;
			PlayerData.WaterRefractionState = _waterRefractionOn;
			if(WaterRefractionChanged != null)
			{
				WaterRefractionChanged(this);
			}
		}
	}
	
	/// <summary>
	/// The mute flags are compared with PlayerData instead of a cached field, because the mute
	/// buttons have already flipped the field before storing.
	/// </summary>
	void StoreMasterValue()
	{	
		if(_masterOn != PlayerData.MasterEnabled)
		{
			PlayerData.MasterEnabled = _masterOn;
			if(MasterStateChanged != null)
			{
				MasterStateChanged(this);
			}
		}
	}
	
	/// <summary>
	/// Volumes are always written and announced, like scroll speed.
	/// </summary>
	void StoreMasterVolumeValue()
	{
		PlayerData.MasterVolume = _masterVolumeValue;
		if(MasterVolumeChanged != null)
		{
			MasterVolumeChanged();
		}
	}
	
	void StoreMusicValue()
	{
		if(_musicOn != PlayerData.MusicEnabled)
		{
			PlayerData.MusicEnabled = _musicOn;
			if(MusicStateChanged != null)
			{
				MusicStateChanged(this);
			}
		}
	}
	
	void StoreMusicVolumeValue()
	{
		PlayerData.MusicVolume = _musicVolumeValue;
		if(MusicVolumeChanged != null)
		{
			MusicVolumeChanged();
		}
	}
	
	void StoreSFXValue()
	{
		if(_sfxOn != PlayerData.SFXEnabled)
		{
			PlayerData.SFXEnabled = _sfxOn;
			if(SFXStateChanged != null)
			{
				SFXStateChanged(this);
			}
		}
	}
	
	void StoreSFXVolumeValue()
	{
		PlayerData.SFXVolume = _sfxVolumeValue;
		if(SFXVolumeChanged != null)
		{
			SFXVolumeChanged();
		}
	}
	
	/// <summary>
	/// Same reverse lookup as quality. The chosen mode is saved by its enum name, for example
	/// "FiveSurround".
	/// </summary>
	void StoreSpeakerValue()
	{
		SpeakerMode speakerType = (	from val 
              					   	in _speakerModeStringDictionary 
              						where val.Value == _speakerSetup.selection 
              						select val.Key)
              						.First();

		_speakerValue = speakerType;
		PlayerData.SpeakerValue = speakerType.ToString();
	}
	#endregion
	
	/// <summary>
	/// Calls all graphics SetXXX methods with current data
	/// </summary>
	public void UpdateGraphics()
	{
		SetQualityLevel(_qualitySettingsLevel);
		SetTextureQuality(_textureLevel);
		SetVSync(_vsyncOn);
	}
	
	/// <summary>
	/// Updates audio settings
	/// </summary>
	void UpdateAudio()
	{
		// The listener volume comes from the just-stored master volume alone; the master mute flag
		// is not used here.
		AudioListener.volume = PlayerData.MasterVolume;
		// The speaker mode is assigned and announced only when it differs from Unity's current
		// mode.
		if(AudioSettings.speakerMode != speakerModeEnumDictionary[_speakerValue])
		{
			AudioSettings.speakerMode = speakerModeEnumDictionary[_speakerValue];
			if(SpeakerModeChanged != null)
			{
				SpeakerModeChanged();
			}
		}
	}
	
	/// <summary>
	/// Sets quality level
	/// </summary>
	/// <param name="qualitySettingsLevel">
	/// Quality level<see cref="QualityLevel"/>
	/// </param>
	static void SetQualityLevel(QualityLevel qualitySettingsLevel)
	{
		// Example: QualityLevel.Low casts to 2. If Unity already runs at index 2, nothing is set
		// and no event fires.
		int intQualityLevel = (int)qualitySettingsLevel;
		if(UnityEngine.QualitySettings.GetQualityLevel() != intQualityLevel)
		{
			UnityEngine.QualitySettings.SetQualityLevel(intQualityLevel);
            if(QualityLevelChanged != null)
            {
                QualityLevelChanged(qualitySettingsLevel);
            }
		}
	}
	
	/// <summary>
	/// Sets the texture quality
	/// </summary>
	/// <param name="textureLevel">
	/// Texture level<see cref="TextureQuality"/>
	/// </param>
	static void SetTextureQuality(TextureQuality textureLevel)
	{
		int intTextureQuality = (int)textureLevel;
		// Example: QuarterRes casts to 2, telling Unity to drop two mip levels and load textures
		// at a quarter of full resolution.
		if(UnityEngine.QualitySettings.masterTextureLimit != intTextureQuality)
		{
			UnityEngine.QualitySettings.masterTextureLimit = intTextureQuality;
			if(TextureQualityChanged != null)
			{
				TextureQualityChanged(textureLevel);
			}
		}
	}
	
	/// <summary>
	/// Sets the VSync value
	/// </summary>
	/// <param name="vSyncOn">
	/// Whether VSync is on
	/// </param>
	static void SetVSync(bool vSyncOn)
	{
		// The flag maps only to 0 or 1, so a vSyncCount of 2 is never produced here.
		int intVSyncValue = vSyncOn ? 1 : 0;
		if(UnityEngine.QualitySettings.vSyncCount != intVSyncValue)
		{
			UnityEngine.QualitySettings.vSyncCount = intVSyncValue;
			
			if(VSyncStateChanged != null)
			{
				VSyncStateChanged();
			}
		}
	}
	#region GetSetters
	/// <summary>
	/// These getters return the cached flags. The gameplay and graphics flags reflect the last
	/// stored values, while the mute flags also include unsaved button toggles.
	/// </summary>
	public bool IsHelpOn()
	{
		return _helpOn;
	}
	
	public bool IsFloatingTextsOn()
	{
		return _floatingTextsOn;
	}
	
	public bool IsFireIndicatorsOn()
	{
		return _fireIndicatorsOn;
	}
	
	public bool IsMinimapOn()
	{
		return _minimapOn;
	}
	
	public bool IsRoomIndicatorsOn()
	{
		return _roomIndicatorsOn;
	}
	
	public bool AreCloudsOn()
	{
		return _cloudsOn;
	}
	
	public bool IsAntiAliasingOn()
	{
		return _antiAliasingOn;
	}
	
	public bool ArePostProcessEffectsOn()
	{
		return _postProcessEffectsOn;
	}
	
	public bool AreShadowsOn()
	{
		return _shadowsOn;
	}
	
	public bool IsWaterReflectionOn()
	{
		return _waterReflectionOn;
	}
	
	public bool IsWaterRefractionOn()
	{
		return _waterRefractionOn;
	}
	
	public bool IsMasterOn()
	{
		return _masterOn;
	}
	
	public bool IsMusicOn()
	{
		return _musicOn;
	}
	
	public bool IsSFXOn()
	{
		return _sfxOn;
	}
	#endregion
	
	/// <summary>
	/// Gets the name of the localized quality.
	/// </summary>
	/// <returns>
	/// The localized quality name.
	/// </returns>
	/// <param name='level'>
	/// Level.
	/// </param>
	static string GetLocalizedQualityName(QualityLevel level)
	{
		// The key is built from the enum name, so High gives "MENU_SETTINGS_VALUE_HIGH", looked up
		// in the "MenuTexts" table; renaming a member changes its key.
		string tableKey = "MENU_SETTINGS_VALUE_";
		tableKey += level.ToString().ToUpper();
		return Language.Get(tableKey, "MenuTexts");
	}
	
	/// <summary>
	/// Gets the name of the localized texture quality.
	/// </summary>
	/// <returns>
	/// The localized texture quality name.
	/// </returns>
	/// <param name='level'>
	/// Level.
	/// </param>
	static string GetLocalizedTextureQualityName(TextureQuality level)
	{
		// Example: HalfRes gives "MENU_SETTINGS_VIDEO_TEXTURE_QUALITY_ITEM_HALFRES".
		string tableKey = "MENU_SETTINGS_VIDEO_TEXTURE_QUALITY_ITEM_";
		tableKey += level.ToString().ToUpper();
		return Language.Get(tableKey, "MenuTexts");
	}
	
	/// <summary>
	/// Gets the name of the localized speaker setup.
	/// </summary>
	/// <returns>
	/// The localized speaker setup name.
	/// </returns>
	/// <param name='level'>
	/// Level.
	/// </param>
	static string GetLocalizedSpeakerSetupName(SpeakerMode level)
	{
		// Example: SevenSurround gives "MENU_SETTINGS_AUDIO_SPEAKER_ITEM_SEVENSURROUND".
		string tableKey = "MENU_SETTINGS_AUDIO_SPEAKER_ITEM_";
		tableKey += level.ToString().ToUpper();
		return Language.Get(tableKey, "MenuTexts");
	}
	
	/// <summary>
	/// Forms the quality strings according to language.
	/// </summary>
	static void FormQualityStringsAccordingToLanguage()
	{
		// Clearing first lets the table be rebuilt without duplicate-key errors from Add. Its
		// strings come from the language active when Awake runs.
		_qualityLevelStringDictionary.Clear();
		foreach(QualityLevel key in Enum.GetValues(typeof(QualityLevel)))
		{
			_qualityLevelStringDictionary.Add(key, GetLocalizedQualityName(key));
		}
	}
	
	static void FormTextureQualityLevelAccordingToLanguage()
	{
		_textureQualityLevelStringDictionary.Clear();
		foreach(TextureQuality key in Enum.GetValues(typeof(TextureQuality)))
		{
			_textureQualityLevelStringDictionary.Add(key, GetLocalizedTextureQualityName(key));
		}
	}
	
	static void FormSpeakerSetupAccordingToLanguage()
	{
		_speakerModeStringDictionary.Clear();
		foreach(SpeakerMode key in Enum.GetValues(typeof(SpeakerMode)))
		{
			_speakerModeStringDictionary.Add(key, GetLocalizedSpeakerSetupName(key));
		}
	}
	
	// Methods for notifyChange events
	
	void UpdateScrollSpeedValue(float newValue)
	{
		// The slider value is cached here and later written to PlayerData by
		// StoreScrollSpeedValue.
		_scrollSpeedValue = newValue;
		// Maps the 0 to 1 slider range to a displayed 5 to 15 with truncation: 0 shows 5, 0.25
		// gives 7.5 and shows 7, and 1 shows 15.
		int value = (int)((newValue + 0.5f) * 10.0f); 
		_scrollSpeedValueLabel.text = value.ToString("D1");
	}
	
	void UpdateMasterVolumeValue(float newValue)
	{
		_masterVolumeValue = newValue;
		// Truncates to a whole percent: 0.756 shows 75, 1 shows 100. Format "D1" prints at least
		// one digit.
		int value = (int)(newValue * 100.0f);
		_masterVolumeValueLabel.text = value.ToString("D1");
		if(PreviewMasterVolume != null)
		{
            PreviewMasterVolume(this);
		}
	}
	
	/// <summary>
	/// The music slider follows the same steps as master: cache the value, update the percent
	/// label, then raise the preview.
	/// </summary>
	void UpdateMusicVolumeValue(float newValue)
	{
		_musicVolumeValue = newValue;
		int value = (int)(newValue * 100.0f);
		_musicVolumeValueLabel.text = value.ToString("D1");
		if(PreviewMusicVolume != null)
		{
            PreviewMusicVolume(this);
		}
	}
	
	/// <summary>
	/// The SFX slider follows the same steps: cache the value, update its label and raise
	/// PreviewSFXVolume.
	/// </summary>
	void UpdateSFXVolumeValue(float newValue)
	{
		_sfxVolumeValue = newValue;
		int value = (int)(newValue * 100.0f);
		_sfxVolumeValueLabel.text = value.ToString("D1");
		if(PreviewSFXVolume != null)
		{
			PreviewSFXVolume(this);
		}
	}
}
