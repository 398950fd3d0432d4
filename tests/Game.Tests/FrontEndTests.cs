/*
 * Tests that drive the game's front end (launcher, language choice, splash and trailer videos,
 * main menu, options, player profiles, save and load windows, autosave and the demo end screen) by
 * building each scene's objects in code, stepping the player loop and checking prefs, player data,
 * widget states and the loaded level name. Prefabs, scenes and assets are registered with
 * PlayerLoop first, and the game components are added last, once every object they look up exists.
 * Host gives components their inspector fields before Awake, and Click sends OnClick as a press
 * would. Time moves only through Frames and Seconds, 0.02 s per frame, so every timer lands on a
 * known frame count.
 */
using System;
using UnityEngine;
using Xunit;

public class FrontEndTests : EngineTest
{
	/// <summary>
	/// The base constructor runs first and has already reset the engine, so this PrefabHolder
	/// prefab is registered afresh for every test.
	/// </summary>
	public FrontEndTests()
	{
		PlayerLoop.CreatePrefab("System/PrefabHolder", "PrefabHolder").AddComponent<PrefabHolder>();
	}

	// A child object under parent, standing in for a named object of the scene or prefab.
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		// The parent setter keeps world values; all these objects sit at the origin with no
		// rotation or scale, so the child's local values stay at their defaults.
		go.transform.parent = parent.transform;
		return go;
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}

	// Adds a component whose inspector fields are set before its Awake, as the scene has them.
	static T Host<T>(GameObject go, Action<T> fields) where T : Component
	{
		bool active = go.activeSelf;
		go.SetActive(false);
		T component = go.AddComponent<T>();
		fields(component);
		// Restoring the earlier state is what wakes the component, now with its fields set; an
		// object that was inactive before stays inactive, and its component keeps waiting until
		// something activates it.
		go.SetActive(active);
		return component;
	}

	static void Click(GameObject button)
	{
		// SendMessage reaches every component on the button that has an OnClick method;
		// DontRequireReceiver makes a button with none a silent no-op rather than an error.
		button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	// The launcher scene: the resolution list with its item prefab, the play label, the window
	// mode checkboxes and the language list.
	static GameObject LauncherScene(out UIList list, out UIPopupList languages)
	{
		// The list item prefab gets its Label and Highlight children before UIListItem is added,
		// so the item finds them.
		GameObject itemPrefab = PlayerLoop.CreatePrefab("GUI/ListItem", "ListItem");
		Child<UILabel>(itemPrefab, "Label");
		Child(itemPrefab, "Highlight");
		UIListItem item = itemPrefab.AddComponent<UIListItem>();
		GameObject root = new GameObject("Launcher");
		GameObject listObject = Child(root, "UIList");
		Child<UIGrid>(listObject, "Grid");
		// The item prefab reaches UIList before its Awake, as the scene's inspector would set it.
		list = Host<UIList>(listObject, delegate(UIList l) { l.listItemPrefab = item; });
		GameObject play = Child<UILabel>(root, "LabelPlay").gameObject;
		foreach (string name in new string[] { "CheckboxFullscreen", "CheckboxWindowed", "CheckboxBorderless" })
			Child<UICheckbox>(root, name).isChecked = false;
		languages = Child<UIPopupList>(Child(root, "Language"), "LanguagePopupList");
		// Launcher goes on the root last, after every widget it looks for exists; only 1024x768 is
		// given as an available resolution.
		Host<Launcher>(root, delegate(Launcher l) { l.availableResolutions = new string[] { "1024x768" }; });
		return play;
	}

	[Fact]
	public void LauncherListsResolutionsAndStoresTheChoiceBeforeTheSplash()
	{
		// A saved 1280x800 and EN are in the prefs before the launcher starts, so its first frame
		// has to read them back.
		PlayerPrefs.SetInt(Launcher.ScreenWidthKey, 1280);
		PlayerPrefs.SetInt(Launcher.ScreenHeightKey, 800);
		PlayerPrefs.SetString(Launcher.CurrenLanguageKey, "EN");
		Language.SwitchLanguage(LanguageCode.EN);
		UIList list;
		UIPopupList languages;
		GameObject play = LauncherScene(out list, out languages);
		UICheckbox fullscreen = GameObject.Find("CheckboxFullscreen").GetComponent<UICheckbox>();
		// One frame runs the launcher's start-up, which fills the resolution and language lists.
		Frames(1);

		// The list holds more than availableResolutions: 1280x800 and 1920x1080 appear as well,
		// while 1280x1024, 1280x720 and 800x600 must stay out.
		Assert.True(list.Contains("1024x768") && list.Contains("1280x800") && list.Contains("1920x1080"));
		Assert.False(list.Contains("1280x1024") || list.Contains("1280x720") || list.Contains("800x600"));
		Assert.Equal("1280x800", list.SelectedName);
		Assert.Equal(new string[] { "English", "Deutsch" }, languages.items.ToArray());
		Assert.Equal("English", languages.selection);

		// GetItemNamed must find 1600x900 too; if it returned null, reading gameObject would
		// throw.
		Click(list.GetItemNamed("1600x900").gameObject);
		fullscreen.isChecked = true;
		languages.selection = "Deutsch";
		Click(play);
		// One frame after the click lets the level change take effect before the prefs are read.
		Frames(1);

		Assert.Equal(1600, PlayerPrefs.GetInt(Launcher.ScreenWidthKey));
		Assert.Equal(900, PlayerPrefs.GetInt(Launcher.ScreenHeightKey));
		Assert.True(PlayerData.GetPlayerPrefsBoolValue(Launcher.ScreenFullscreenKey, false));
		Assert.Equal(LanguageCode.DE, PlayerData.CurrentLanguage);
		Assert.Equal(LanguageCode.DE, Language.CurrentLanguage());
		Assert.Equal("SplashScreenCyderix", Application.loadedLevelName);
	}

	[Fact]
	public void LauncherWithAnUnlistedResolutionAndNoLanguageSelectsTheFirstEntryAndGerman()
	{
		PlayerPrefs.SetInt(Launcher.ScreenWidthKey, 1280);
		// 1280x1024 is not in the list (the first test asserts so), so the saved size cannot be
		// selected and the first entry, 1024x768, is expected; no language was saved, and German
		// is expected.
		PlayerPrefs.SetInt(Launcher.ScreenHeightKey, 1024);
		UIList list;
		UIPopupList languages;
		LauncherScene(out list, out languages);
		Frames(1);

		Assert.Equal("1024x768", list.SelectedName);
		Assert.Equal("Deutsch", languages.selection);
	}

	static GameObject LanguageScene(out LanguageButton[] buttons)
	{
		// Three buttons, EN, DE and FR, in this order, so buttons[2] is always FR.
		LanguageCode[] codes = { LanguageCode.EN, LanguageCode.DE, LanguageCode.FR };
		buttons = new LanguageButton[codes.Length];
		for (int i = 0; i < codes.Length; i++)
		{
			// A fresh local on each pass, so each delegate below captures its own code and not the
			// shared loop index.
			LanguageCode code = codes[i];
			GameObject button = new GameObject("Button" + code);
			// Each button's only child is an inactive Flag, child 0, which the test later expects
			// to be shown on the preselected language.
			Child(button, "Flag").SetActive(false);
			buttons[i] = Host<LanguageButton>(button, delegate(LanguageButton b) { b.languageCode = code; });
		}
		GameObject setter = new GameObject("LanguageSetter");
		Host<LanguageSetter>(setter, delegate(LanguageSetter s) { s.NextScene = "Launcher"; });
		return setter;
	}

	[Fact]
	public void LanguageChoiceShowsTheOfferedButtonsAndKeepsTheChosenLanguage()
	{
		Language.SwitchLanguage(LanguageCode.EN);
		LanguageButton[] buttons;
		GameObject setter = LanguageScene(out buttons);
		// 60 frames at 0.02 s give the scene 1.2 s to settle.
		Frames(60);

		// With no settings asset registered, EN and DE must be offered and FR hidden; the DE flag
		// is on and the voice language is German.
		Assert.True(buttons[0].gameObject.activeSelf && buttons[1].gameObject.activeSelf);
		Assert.False(buttons[2].gameObject.activeSelf);
		Assert.True(buttons[1].transform.GetChild(0).gameObject.activeSelf);
		Assert.Equal(LanguageCode.DE, PlayerData.CurrentVoiceLanguage);

		// The same message a language button would send; "DE" is the code as text.
		setter.SendMessage("SelectLanguage", "DE");
		Frames(1);

		Assert.Equal("Launcher", Application.loadedLevelName);
		Assert.Equal(LanguageCode.DE, PlayerData.CurrentLanguage);
		// After the choice, a localized string comes back in German, proving the switch reached
		// Language and not only PlayerData.
		Assert.Equal("Spiel registrieren", Language.Get("SERIAL_HEADLINETEXT", "SerialChecker"));
	}

	/// <summary>
	/// Cases: one known code ("DE") skips straight to the Launcher; one unknown code ("XX") skips
	/// nothing and loads no scene; a list with no saved language shows the choice; a list whose
	/// saved choice "EN" is in it skips to the Launcher.
	/// </summary>
	[Theory]
	[InlineData("DE", "", "Launcher")]
	[InlineData("XX", "", "")]
	[InlineData("EN;XX;DE", "", "")]
	[InlineData("EN;DE", "EN", "Launcher")]
	public void LanguageSettingsDecideWhetherTheChoiceIsSkipped(string settings, string saved, string scene)
	{
		if (saved != "")
			PlayerPrefs.SetString("language", saved);
		// The settings text is registered as the LanguageSettings asset before the scene is built,
		// so the setter reads it on its first frames.
		PlayerLoop.RegisterAsset("LanguageSettings", new TextAsset(settings));
		LanguageButton[] buttons;
		LanguageScene(out buttons);
		Frames(2);

		Assert.Equal(scene, Application.loadedLevelName);
		// FR's button is hidden exactly when the settings name several codes; with a single code,
		// "DE" or "XX", it stays active.
		Assert.Equal(settings.Contains(";"), !buttons[2].gameObject.activeSelf);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void SplashVideoPlaysAPlaceholderThenTheNextSceneLoadsWhenItEndsOrIsSkipped(bool skip)
	{
		GameObject splash = new GameObject("Video");
		// Both components share one object; intro.ogv is not created by the test, yet a
		// MovieTexture placeholder is expected on the GUITexture.
		Host<LoadAndPlayVideo>(splash, delegate(LoadAndPlayVideo v) { v.path = "intro.ogv"; });
		// TimeOut 7 means seven seconds of frames before ChangeScene moves on by itself.
		Host<ChangeScene>(splash, delegate(ChangeScene c) { c.NextScene = "LanguageSelection"; c.TimeOut = 7; });
		Frames(2);

		Assert.True(splash.guiTexture.texture is MovieTexture);
		Assert.True(splash.audio.isPlaying);
		// 250 frames; with the first two, 5.04 s have passed, still short of the 7 s timeout, so
		// no level is loaded yet.
		Seconds(5f);
		Assert.Equal("", Application.loadedLevelName);

		if (skip)
			PlayerLoop.PressKey(KeyCode.Escape);
		// Skipping needs a single frame (0.02 / 0.02 rounds to 1); without Escape, 100 more frames
		// bring the total to 7.04 s, past the timeout.
		Seconds(skip ? 0.02f : 2f);
		Assert.Equal("LanguageSelection", Application.loadedLevelName);
	}

	[Fact]
	public void TrailerWithoutItsFileGoesStraightToTheNextScene()
	{
		GameObject trailer = new GameObject("Trailer");
		// Nothing creates trailer.ogv, and WWW gives an error for a missing file, so the trailer
		// is expected to give up at once.
		Host<LoadAndPlayTrailer>(trailer, delegate(LoadAndPlayTrailer t)
		{
			t.path = "trailer.ogv";
			t.NextScene = "DemoEnd";
			t.bar = Child(trailer, "Bar");
			t.camera = Child(trailer, "Camera");
		});
		// Two frames are enough for the jump to DemoEnd; no timeout is waited for.
		Frames(2);

		Assert.Equal("DemoEnd", Application.loadedLevelName);
	}

	// The sound manager prefab that SoundManager.Instance loads, with the tracks the menus play.
	static void SoundManagerPrefab()
	{
		// Registered under the path SoundManager.Instance loads, so the first access to Instance
		// creates a copy of this prefab.
		GameObject prefab = PlayerLoop.CreatePrefab("GUI/_SoundManager", "_SoundManager");
		SoundManager manager = prefab.AddComponent<SoundManager>();
		manager.musicTracks = new SoundManager.NamedSound[] { Sound(prefab, "maintheme") };
		manager.uiSounds = new SoundManager.NamedSound[] { Sound(prefab, "buttonclick") };
		// An empty array, not null, so code looping over ambient tracks finds none.
		manager.ambientTracks = new SoundManager.NamedSound[0];
	}

	static SoundManager.NamedSound Sound(GameObject prefab, string name)
	{
		SoundManager.NamedSound sound = new SoundManager.NamedSound();
		sound.name = name;
		sound.clipGo = Child<AudioSource>(prefab, name).gameObject;
		// The .ogg files do not exist, but WWW builds the placeholder clip from the path alone,
		// named "maintheme" or "buttonclick" here.
		sound.clipGo.audio.clip = new WWW(name + ".ogg").audioClip;
		return sound;
	}

	// The options window as its prefab has it: every widget Settings looks up by name.
	static GameObject SettingsPrefab()
	{
		GameObject window = PlayerLoop.CreatePrefab("GUI/Settings", "Settings");
		// Tagged "window" like the other window prefabs here.
		window.tag = "window";
		window.AddComponent<UIAnchor>();
		GameObject panel = Child(window, "SettingsPanel");
		Child(panel, "PanelBackground");
		Child(panel, "SettingsHeadline");
		foreach (string name in new string[] { "Help", "FireIndicators", "FloatingTexts", "Minimap", "RoomIndicators",
			"Clouds", "AntiAliasingBox", "PostProcessEffects", "Shadows", "VSync", "WaterReflection", "WaterRefraction" })
			Child<UICheckbox>(panel, name);
		foreach (string name in new string[] { "ScrollSpeed", "MasterVolume", "MusicVolume", "SFXVolume" })
			Child<UISlider>(panel, name);
		foreach (string name in new string[] { "ScrollValueLabel", "MasterValueLabel", "MusicValueLabel", "SFXValueLabel" })
			Child<UILabel>(panel, name);
		foreach (string name in new string[] { "LanguageDropdown", "VoiceDropdown", "QualityList", "TextureList", "SpeakerSetup" })
			Child<UIPopupList>(panel, name);
		foreach (string name in new string[] { "MuteMasterButton", "MuteMusicButton", "MuteSoundEffectsButton", "OKButton", "ApplyButton", "CancelButton" })
			Child<UISprite>(panel, name);
		// Settings comes after every named widget, so its lookups find them all.
		window.AddComponent<Settings>();
		return window;
	}

	// The main menu scene: the GUIManager with its buttons, panel, roots and window prefabs.
	static MainMenuGUIManager MainMenuScene()
	{
		GameObject root = new GameObject("MainMenu");
		GameObject menuRoot = Child(root, "MenuRoot");
		GameObject floating = Child(root, "FloatingWindowRoot");
		GameObject panel = Child(menuRoot, "MainMenuPanel");
		// The panel's only collider; the options test expects it disabled while a window is open
		// and enabled again after.
		Child<BoxCollider>(panel, "NewGameCollider");
		GameObject loadWindow = PlayerLoop.CreatePrefab("GUI/LoadWindow", "LoadWindow");
		// The load window prefab carries the same "window" tag and a CloseButton child.
		loadWindow.tag = "window";
		Child(loadWindow, "CloseButton");
		GameObject settings = SettingsPrefab();
		GameObject optionsTitle = Child(root, "OptionsTitle");
		optionsTitle.tag = "menuTitle";
		// The options title starts hidden; opening options is expected to show it.
		optionsTitle.SetActive(false);
		UIAtlas atlas = PlayerLoop.CreatePrefab("GUI/LogoAtlas", "LogoAtlas").AddComponent<UIAtlas>();
		// The logo gets its atlas before Awake; the menu test expects the sprite name mainlogo_DE
		// when German is active.
		Host<SetMainMenuLogo>(Child(menuRoot, "Logo"), delegate(SetMainMenuLogo l) { l.logoAtlas = atlas; });
		return Host<MainMenuGUIManager>(new GameObject("GUIManager"), delegate(MainMenuGUIManager m)
		{
			m.newGameButton = Child(panel, "NewGame");
			m.freePlayButton = Child(panel, "FreePlay");
			m.loadButton = Child(panel, "Load");
			m.optionsButton = Child(panel, "Options");
			m.creditsButton = Child(panel, "Credits");
			m.quitButton = Child(panel, "Quit");
			m.backButton = Child(root, "Back");
			m.mainMenuPanel = panel;
			m.menuRoot = menuRoot;
			m.floatingWindowRoot = floating;
			// Submenu windows are parented here, which is why tests look for "Settings(Clone)" and
			// "SaveLoadWindow(Clone)" under the floating root.
			m.submenuWindowParent = floating.transform;
			m.settingsPrefab = settings;
			m.loadWindow = loadWindow;
			m.optionsMenuTitle = optionsTitle;
			m.loadMenuTitle = Child(root, "LoadTitle");
			m.dialogMenuCamera = Child<Camera>(root, "DialogCamera");
			// The dialog camera also carries UICamera, which NGUI input goes through.
			m.dialogMenuCamera.gameObject.AddComponent<UICamera>();
		});
	}

	// Registers the main menu and the Loading scene (its Load component) and opens the menu.
	static MainMenuGUIManager OpenMainMenu()
	{
		SoundManagerPrefab();
		MainMenuGUIManager menu = null;
		// The builder runs only when the level loads, so menu is set inside the delegate and stays
		// null if the scene was not built within the two frames.
		PlayerLoop.RegisterScene("2_MainMenu", delegate { menu = MainMenuScene(); });
		PlayerLoop.RegisterScene("Loading", delegate { new GameObject("Loading").AddComponent<Load>(); });
		Application.LoadLevel("2_MainMenu");
		// Two frames: one to load 2_MainMenu, one for its components to start.
		Frames(2);
		return menu;
	}

	[Theory]
	[InlineData("NewGame", GameMode.Campaign, "3_ManagementMode")]
	[InlineData("FreePlay", GameMode.FreePlay, "freeplay01")]
	public void MainMenuStartsAGameThroughTheLoadingScene(string button, GameMode mode, string level)
	{
		Language.SwitchLanguage(LanguageCode.DE);
		// A cleared AssetController, so the 2000 balance checked at the end is a fresh game's and
		// not left from other tests.
		AssetController.Instance.ResetAssetController();
		MainMenuGUIManager menu = OpenMainMenu();
		Assert.True(SoundManager.Instance.transform.Find("MusicSource").audio.isPlaying);
		Assert.Equal("mainlogo_DE", GameObject.Find("Logo").GetComponent<SetMainMenuLogo>().mainLogoSprite.spriteName);

		// The button is found by the name MainMenuScene gave it, so the case strings must match
		// those names.
		Click(menu.mainMenuPanel.transform.Find(button).gameObject);
		Frames(1);
		// One frame after the click the Loading scene is up; three more carry it through to the
		// game level.
		Assert.Equal("Loading", Application.loadedLevelName);
		Frames(3);

		Assert.Equal(level, Application.loadedLevelName);
		Assert.Equal(mode, GameManager.Instance.CurrentGameState);
		Assert.Equal(2000, AssetController.Instance.Economy.CheckBalance());
	}

	[Fact]
	public void MainMenuOpensOptionsEscapeClosesThemAndQuitAndCreditsLeave()
	{
		MainMenuGUIManager menu = OpenMainMenu();
		Click(menu.optionsButton);
		// 60 frames, 1.2 s, for the options window to open.
		Frames(60);

		GameObject options = menu.floatingWindowRoot.transform.Find("Settings(Clone)").gameObject;
		Assert.True(options.activeInHierarchy && menu.optionsMenuTitle.activeSelf);
		Assert.False(menu.menuRoot.activeSelf);
		// menuRoot is inactive now, so its panel is inactive in the hierarchy and includeInactive
		// is needed to reach the collider at all.
		Assert.False(menu.mainMenuPanel.GetComponentsInChildren<Collider>(true)[0].enabled);

		// Press, one frame, release, one frame: the key counts as pressed on the frame after
		// PressKey, and releasing keeps it from firing again.
		PlayerLoop.PressKey(KeyCode.Escape);
		Frames(1);
		PlayerLoop.ReleaseKey(KeyCode.Escape);
		Frames(1);

		Assert.False(options.activeSelf || menu.optionsMenuTitle.activeSelf || menu.floatingWindowRoot.activeSelf);
		// With menuRoot active again, the plain GetComponentInChildren finds the collider.
		Assert.True(menu.menuRoot.activeSelf && menu.mainMenuPanel.GetComponentInChildren<Collider>().enabled);

		Click(menu.quitButton);
		// No frame is stepped: the quit request must be set during the click itself.
		Assert.True(PlayerLoop.QuitRequested);
		Click(menu.creditsButton);
		Frames(60);
		Assert.Equal("Credits", Application.loadedLevelName);
	}

	static T Widget<T>(GameObject window, string name) where T : Component
	{
		return window.transform.FindComponent<T>(name, true);
	}

	[Fact]
	public void OptionsShowPreviewApplyAndCancelThePlayersSettings()
	{
		Language.SwitchLanguage(LanguageCode.EN);
		PlayerData.CurrentLanguage = LanguageCode.EN;
		// All player data is set before the window exists, so what it shows on opening can only
		// come from these values.
		PlayerData.MasterVolume = 0.8f;
		PlayerData.ScrollSpeedValue = 0.3f;
		PlayerData.QualityLevel = "Medium";
		PlayerData.ShadowState = true;
		SoundManagerPrefab();
		GameObject camera = new GameObject("Camera");
		Light sun = Child<Light>(camera, "Sun");
		// Soft shadows on the sun; unchecking Shadows and applying is expected to switch them to
		// None.
		sun.shadows = LightShadows.Soft;
		camera.AddComponent<BloomAndLensFlares>();
		camera.AddComponent<ContrastEnhance>();
		camera.AddComponent<Vignetting>();
		camera.AddComponent<SSAOEffect>();
		camera.AddComponent<QualityManager>();
		SoundManager sound = SoundManager.Instance;
		// One frame to start the camera's components and the sound manager before the options
		// window appears.
		Frames(1);
		// A copy of the prefab is made, and one more frame lets it read the player data.
		GameObject window = (GameObject)UnityEngine.Object.Instantiate(SettingsPrefab());
		Frames(1);

		UISlider master = Widget<UISlider>(window, "MasterVolume");
		UIPopupList quality = Widget<UIPopupList>(window, "QualityList");
		Assert.Equal(0.8f, master.sliderValue);
		// The label shows the slider in percent: 0.8 times 100 gives "80".
		Assert.Equal("80", Widget<UILabel>(window, "MasterValueLabel").text);
		Assert.Equal(0.3f, Widget<UISlider>(window, "ScrollSpeed").sliderValue);
		// The quality list shows the localization key for "Medium", as the text is not translated
		// here.
		Assert.Equal("MENU_SETTINGS_VALUE_MEDIUM", quality.selection);
		Assert.Equal("English", Widget<UIPopupList>(window, "LanguageDropdown").selection);

		master.sliderValue = 0.3f;
		// Moving the slider already sets the listener volume, before Apply: a live preview.
		Assert.Equal(0.3f, AudioListener.volume);
		Click(Widget<UISprite>(window, "CancelButton").gameObject);
		// Cancel undoes the preview on the listener, leaves PlayerData as it was and hides the
		// window.
		Assert.Equal(0.8f, AudioListener.volume);
		Assert.Equal(0.8f, PlayerData.MasterVolume);
		Assert.False(window.activeSelf);

		// Reopening the hidden window reuses it; the new values below are applied with Apply, not
		// Cancel.
		window.SetActive(true);
		master.sliderValue = 0.5f;
		quality.selection = "MENU_SETTINGS_VALUE_LOW";
		Widget<UICheckbox>(window, "Shadows").isChecked = false;
		Widget<UIPopupList>(window, "LanguageDropdown").selection = "Deutsch";
		Click(Widget<UISprite>(window, "ApplyButton").gameObject);

		Assert.Equal(0.5f, PlayerData.MasterVolume);
		Assert.Equal(0.5f, AudioListener.volume);
		Assert.Equal("Low", PlayerData.QualityLevel);
		// Applying "Low" is expected to give quality level 2.
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(LightShadows.None, sun.shadows);
		Assert.Equal(LanguageCode.DE, PlayerData.CurrentLanguage);
		Assert.Equal(LanguageCode.DE, Language.CurrentLanguage());
		// Unlike Cancel, Apply leaves the window open.
		Assert.True(window.activeSelf);
	}

	// The profile scene, or the main menu when logout: the profile holder, the file manager, the
	// two panels and the view that picks one of them.
	static ManageProfilesOnFile ProfileScene(bool logout)
	{
		if (!logout)
			new GameObject("PlayerProfile").AddComponent<ActivePlayer>();
		new GameObject("Existing Profiles");
		new GameObject("New Profile");
		if (logout)
		{
			new GameObject("Logout");
			// The label gets both UILabel and LoggedIn, which writes the logged-in player's name
			// into it.
			new GameObject("LoggedInLabel").AddComponent<UILabel>().gameObject.AddComponent<LoggedIn>();
		}
		new GameObject("View").AddComponent<ChoosePlayerProfileSceneView>();
		return new GameObject("Profiles").AddComponent<ManageProfilesOnFile>();
	}

	[Fact]
	public void ProfilesAreSavedAndTheLatestPlayerIsActiveOnTheNextStart()
	{
		// The profile file goes into this test's folder, and the cached data is cleared so nothing
		// from another test is read.
		SaveLoadProfiles.currentFilePath = System.IO.Path.Combine(DataFolder, "ProfileData.rsd");
		SaveLoadProfiles._data = null;
		PlayerLoop.RegisterScene("2_MainMenu", delegate { ProfileScene(true); });
		ManageProfilesOnFile profiles = ProfileScene(false);
		Frames(1);
		// With no profile on disk the existing-profiles panel must be gone (GameObject.Find skips
		// inactive objects) and the new-profile panel shown.
		Assert.Null(GameObject.Find("Existing Profiles"));
		Assert.NotNull(GameObject.Find("New Profile"));

		profiles.SaveProfileToFile("Anna");
		profiles.LoadProfileFromDisk();
		// Anna is saved twice with a reload between; the second start expects a single profile, so
		// saving an existing name must not add a second entry.
		profiles.SaveProfileToFile("Anna");
		Assert.True(System.IO.File.Exists(SaveLoadProfiles.currentFilePath));
		Assert.True(profiles.CheckIfProfileExsists("Anna"));
		Assert.False(profiles.CheckIfProfileExsists("Ben"));

		// A restart: the engine is emptied and the cache cleared, but the profile file on disk
		// stays, so the next start must read it back.
		PlayerLoop.Reset();
		SaveLoadProfiles._data = null;
		PlayerLoop.RegisterScene("2_MainMenu", delegate { ProfileScene(true); });
		ProfileScene(false);
		// Three frames for the profile scene to find Anna and switch to the main menu.
		Frames(3);

		Assert.Equal("2_MainMenu", Application.loadedLevelName);
		Assert.Single(SaveLoadProfiles.GetData().profiles);
		Assert.Equal("Anna", GameObject.Find("PlayerProfile").GetComponent<ActivePlayer>().Player);
		Assert.Equal("You are logged in as Anna", GameObject.Find("LoggedInLabel").GetComponent<UILabel>().text);
		Assert.Null(GameObject.Find("New Profile"));
		Assert.NotNull(GameObject.Find("Existing Profiles"));
	}

	// GUIHelper (a scriptable object that outlives the resets) with the confirm dialog prefab.
	static void ConfirmDialogPrefab()
	{
		// Registered only when no GUIHelper exists yet; either way it is pointed at the dialog
		// prefab made below for this test.
		if (GUIHelper.Instance == null)
			PlayerLoop.RegisterAsset("Scriptable Objects/GUIHelper", ScriptableObject.CreateInstance<GUIHelper>());
		GameObject confirm = PlayerLoop.CreatePrefab("GUI/ConfirmDialog", "ConfirmDialog");
		GameObject buttons = Child(confirm, "Buttons");
		Child<UILabel>(Child(buttons, "ButtonOK"), "Label");
		Child<UILabel>(Child(buttons, "ButtonCancel"), "Label");
		Child<UILabel>(Child(confirm, "Headline"), "Label");
		Child<UILabel>(confirm, "LabelMessage");
		confirm.AddComponent<ConfirmDialog>();
		GUIHelper.Instance.confirmDialogPrefab = confirm;
	}

	// The save or load window prefab: its buttons, and the slot list built from the slot prefab.
	static GameObject SaveLoadWindowPrefab(string path, SaveLoadMenu.State state)
	{
		// The slot prefab with the Checkbox and Label its LoadItem uses; the window's content
		// builds one slot per save from it.
		GameObject item = PlayerLoop.CreatePrefab("GUI/LoadItem", "LoadItem");
		Child<UICheckbox>(item, "Checkbox");
		Child<UILabel>(item, "Label");
		item.AddComponent<LoadItem>();
		GameObject window = PlayerLoop.CreatePrefab(path, "SaveLoadWindow");
		window.tag = "window";
		window.AddComponent<UIAnchor>();
		GameObject panel = Child(window, "LoadMenuPanel");
		foreach (string name in new string[] { "background", "Headline", "OKButton", "DeleteButton", "CancelButton", "CloseButton" })
			Child(panel, name);
		GameObject items = Child(panel, "Items");
		Child(items, "Content");
		// The content's prefab and state are set right after AddComponent, not through Host.
		SaveLoadItemsContent content = items.AddComponent<SaveLoadItemsContent>();
		content.saveLoadGameItemPrefab = item;
		content.state = state;
		window.AddComponent<SaveLoadMenu>().state = state;
		return window;
	}

	static LoadItem Slot(GameObject window, int id)
	{
		// Inactive slots are not searched; a missing id gives null, and the caller's transform
		// access would then throw.
		foreach (LoadItem item in window.GetComponentsInChildren<LoadItem>())
			if (item.Id == id)
				return item;
		return null;
	}

	/// <summary>
	/// The private static field is cleared through reflection so the next read uses the current
	/// data folder; if the field were renamed, GetField would return null and SetValue would throw.
	/// </summary>
	static void ResetSaveInfoCache()
	{
		// SaveLoad keeps the info file of the first folder it read; each test has its own folder.
		typeof(SaveLoad).GetField("_saveInfoFile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	[Fact]
	public void SavedCampaignIsListedLoadedBackAndDeleted()
	{
		Language.SwitchLanguage(LanguageCode.EN);
		ResetSaveInfoCache();
		ConfirmDialogPrefab();
		AssetController game = AssetController.Instance;
		game.ResetAssetController();
		game.StartNewGame();
		// Enough funds for the purchase and the hire below.
		game.Economy.AddFunds(500000f);
		Vehicle bought = game.BuyVehicle(game.AllVechicles.Find(delegate(Vehicle v) { return !v.IsSupportUnit; }));
		Character hired = game.AllCharachters[0];
		game.HireCharacter(hired, true, true);
		game.Station.IncreaseCleanlinessLevel(0.25f);
		// The state right after buying, hiring and cleaning is recorded before saving, for
		// comparison after the load.
		float funds = game.Economy.CheckBalance();
		float cleanliness = game.Station.GetCleanlinessLevel();
		GameObject save = (GameObject)UnityEngine.Object.Instantiate(SaveLoadWindowPrefab("GUI/SaveWindow", SaveLoadMenu.State.Save));
		Frames(1);
		// Slot 2 is loaded later and slot 3 deleted; the window hides after each OK, so it is
		// reactivated on every pass.
		foreach (int slot in new int[] { 2, 3 })
		{
			save.SetActive(true);
			Click(Slot(save, slot).transform.Find("Checkbox").gameObject);
			Click(save.transform.Find("LoadMenuPanel/OKButton").gameObject);
			Assert.False(save.activeSelf);
		}
		// Slot 2 is written to a file whose number has two digits, "02".
		Assert.True(System.IO.File.Exists(Config.GetSaveGamePath() + "rescue2013savegame02.save"));
		// Spending after the save means an equal balance after loading proves the save was read
		// back, not the live state kept.
		game.Economy.SubstractFunds(500f);

		MainMenuGUIManager menu = OpenMainMenu();
		// The menu's load window is replaced by a save/load window in Load state before the button
		// is clicked.
		menu.loadWindow = SaveLoadWindowPrefab("GUI/LoadWindow", SaveLoadMenu.State.Load);
		Click(menu.loadButton);
		Frames(60);
		GameObject load = menu.floatingWindowRoot.transform.Find("SaveLoadWindow(Clone)").gameObject;
		Assert.True(load.activeInHierarchy);
		Assert.False(Slot(load, 0).HasSavedGame);
		// A slot's label is its two-digit number, " - " and the save's time stamp.
		Assert.Equal("02 - " + SaveLoad.GetSaveGameTimeStamp(2), Slot(load, 2).transform.Find("Label").GetComponent<UILabel>().text);

		Click(Slot(load, 3).transform.Find("Checkbox").gameObject);
		Click(load.transform.Find("LoadMenuPanel/DeleteButton").gameObject);
		// Delete goes through the confirm dialog; only OK removes the save, checked a frame later.
		Click(GameObject.Find("ConfirmDialog(Clone)").transform.Find("Buttons/ButtonOK").gameObject);
		Frames(1);
		Assert.False(SaveLoad.DoesSlotContainSaveGame(3));
		Assert.False(Slot(load, 3).HasSavedGame);

		Click(Slot(load, 2).transform.Find("Checkbox").gameObject);
		Click(load.transform.Find("LoadMenuPanel/OKButton").gameObject);
		// Four frames carry the load through the Loading scene into 3_ManagementMode.
		Frames(4);

		Assert.Equal("3_ManagementMode", Application.loadedLevelName);
		// Instance is fetched again, as the load may have put another controller in its place.
		game = AssetController.Instance;
		Assert.Equal(funds, game.Economy.CheckBalance());
		Assert.Equal(cleanliness, game.Station.GetCleanlinessLevel());
		// Exactly one vehicle owned, the one bought before saving.
		Assert.Equal(new string[] { bought.Id }, game.PlayersVehicles.ConvertAll(delegate(Vehicle v) { return v.Id; }).ToArray());
		Assert.Contains(game.PlayersCharacters, delegate(Character c) { return c.Id == hired.Id; });
		Assert.Equal(GameMode.Campaign, GameManager.Instance.CurrentGameState);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AutosaveWritesOnItsTimerInTheCampaignOnly(bool campaign)
	{
		ResetSaveInfoCache();
		AssetController.Instance.ResetAssetController();
		if (campaign)
			AssetController.Instance.StartNewGame();
		else
			AssetController.Instance.StartFreePlay();
		GameObject label = PlayerLoop.CreatePrefab("GUI/LogLabel", "LogLabel");
		label.AddComponent<UILabel>();
		GameObject log = new GameObject("ActionLog");
		UIPanel panel = Child<UIPanel>(log, "Panel");
		// The log gets its panel and label prefab before Awake; each entry is expected to add one
		// label under the panel.
		Host<ActionLog>(log, delegate(ActionLog a) { a.logPanel = panel; a.labelPrefab = label.GetComponent<UILabel>(); });
		GameObject autosave = new GameObject("Autosave");
		autosave.AddComponent<Autosave>();
		// 31 steps of one second each, 31 s in all, within which the autosave timer must fire.
		for (int i = 0; i < 31; i++)
			PlayerLoop.Step(1f);

		// UnityEngine.Object's == counts a destroyed object as null, so free play must have
		// destroyed the Autosave object and the campaign kept it.
		Assert.Equal(campaign, autosave != null);
		// The autosave goes to slot 0 and logs one entry starting with the untranslated key.
		Assert.Equal(campaign, SaveLoad.DoesSlotContainSaveGame(0));
		Assert.Equal(campaign ? 1 : 0, panel.transform.childCount);
		if (campaign)
			Assert.StartsWith("MENU_LOADGAME_AUTOSAVE : ", panel.GetComponentInChildren<UILabel>().text);
	}

	static void Seconds(float seconds)
	{
		// Whole frames of 0.02 s: 1.2 s gives 60 frames, 2.5 s gives 125.
		Frames(Mathf.RoundToInt(seconds / 0.02f));
	}

	[Fact]
	public void DemoEndScreenFadesInTheLinesOneByOneThenTheBuyPrompt()
	{
		GameObject root = new GameObject("DemoEnd");
		GameObject lines = Child(root, "StayPutLines");
		UILabel[] texts = { Child<UILabel>(lines, "Line1"), Child<UILabel>(lines, "Line2"), Child<UILabel>(lines, "Line3") };
		GameObject buy = Child(root, "BuyFullVersion");
		buy.AddComponent<UILabel>();
		// The buy prompt and the subheadline start hidden and are shown by the menu later.
		buy.SetActive(false);
		GameObject headline = Child(root, "Headline");
		DemoEndScreenMenu menu = Host<DemoEndScreenMenu>(root, delegate(DemoEndScreenMenu m)
		{
			m.ExitButton = Child(root, "Exit");
			m.MainmenuButton = Child(root, "MainMenu");
			m.NextScene = "2_MainMenu";
			m.subheadline = Child(root, "Subheadline");
			m.subheadline.SetActive(false);
			m.stayPutLines = lines;
			m.buyFullVersion = buy;
		});
		// The headline moves for one second and then calls DoneTweening on the root, which starts
		// the menu's sequence.
		iTween.MoveTo(headline, iTween.Hash("position", Vector3.up, "time", 1f, "oncomplete", "DoneTweening", "oncompletetarget", root));
		Frames(1);
		Assert.False(texts[0].gameObject.activeSelf || texts[2].gameObject.activeSelf);

		// At 1.22 s the tween has ended and the subheadline shows, but no line yet.
		Seconds(1.2f);
		Assert.True(menu.subheadline.activeSelf);
		Assert.False(texts[0].gameObject.activeSelf);
		// At 2.22 s the first line is fading in (alpha below 1) and the second is still hidden.
		Seconds(1f);
		Assert.True(texts[0].gameObject.activeSelf);
		Assert.True(texts[0].alpha < 1f);
		Assert.False(texts[1].gameObject.activeSelf);
		// At 4.72 s all three lines are shown, the first fully opaque, and the buy prompt is not
		// yet.
		Seconds(2.5f);
		Assert.True(texts[1].gameObject.activeSelf && texts[2].gameObject.activeSelf);
		Assert.Equal(1f, texts[0].alpha);
		Assert.False(buy.activeSelf);
		// At 7.22 s the buy prompt has appeared.
		Seconds(2.5f);
		Assert.True(buy.activeSelf);

		Click(menu.MainmenuButton);
		Frames(1);
		Assert.Equal("Loading", Application.loadedLevelName);
		// The main menu is reached through the Loading scene, with the target level left in
		// DispatchData.
		Assert.Equal("2_MainMenu", DispatchData.Instance.LevelToLoad);
	}

	[Fact]
	public void SavingOverAnOccupiedSlotAsksFirstAndCancelKeepsTheOldSave()
	{
		ResetSaveInfoCache();
		ConfirmDialogPrefab();
		// The UICamera object is made with a Camera component in the constructor call.
		new GameObject("UICamera", typeof(Camera)).AddComponent<UICamera>();
		AssetController.Instance.ResetAssetController();
		AssetController.Instance.StartNewGame();
		// Slot 1 already holds a save of the fresh game; the 1234 added next brings the balance to
		// 3234, the value searched for in that save below.
		SaveLoad.WriteSave(1);
		AssetController.Instance.Economy.AddFunds(1234f);
		GameObject save = (GameObject)UnityEngine.Object.Instantiate(SaveLoadWindowPrefab("GUI/SaveWindow", SaveLoadMenu.State.Save));
		Frames(1);
		Click(Slot(save, 1).transform.Find("Checkbox").gameObject);
		GameObject ok = save.transform.Find("LoadMenuPanel/OKButton").gameObject;

		Click(ok);
		Click(GameObject.Find("ConfirmDialog(Clone)").transform.Find("Buttons/ButtonCancel").gameObject);
		Frames(1);
		// Cancel keeps the window open and leaves the old save without 3234.
		Assert.True(save.activeSelf);
		Assert.Null(SaveLoad.GetSaveGameById(1).Data.Find(delegate(System.Collections.Generic.Dictionary<string, string> d) { return d.ContainsValue("3234"); }));

		Click(ok);
		Click(GameObject.Find("ConfirmDialog(Clone)").transform.Find("Buttons/ButtonOK").gameObject);
		// OK overwrites at once, with no frame stepped, and hides the window.
		Assert.False(save.activeSelf);
		Assert.NotNull(SaveLoad.GetSaveGameById(1).Data.Find(delegate(System.Collections.Generic.Dictionary<string, string> d) { return d.ContainsValue("3234"); }));
	}
}
