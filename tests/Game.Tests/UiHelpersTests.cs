/*
 * Drives NGUI helpers with Unity messages and stepped frames. Buttons are pressed by sending
 * OnClick, and hovering means placing the mouse with PlayerLoop over a collider the camera faces.
 * Tooltip tests share TooltipManagerWithPrefab, TooltipData and Hover. The sort tests build a
 * vehicle list and read its label columns by row height. The sound tests build a pause menu and a
 * new campaign so that the monthly report can pause and resume an object's sound. The screenshot
 * test counts files in the configured folder.
 */
using System.Threading;
using UnityEngine;
using Xunit;

/// Tooltips, sorting lists, panels and tabs, object sounds.
public class UiHelpersTests : EngineTest
{
	/// <summary>
	/// Screen centre in pixels. The camera from Widget looks straight at the widget, so a mouse
	/// here lies over its collider. The size is read once, when the class is first used.
	/// </summary>
	static readonly Vector3 Centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);

	// A camera at the origin looking along +z and a widget with a collider 10 units in front of it.
	static GameObject Widget(string name)
	{
		new GameObject("Camera").AddComponent<Camera>();
		GameObject widget = new GameObject(name);
		widget.transform.position = new Vector3(0f, 0f, 10f);
		widget.AddComponent<BoxCollider>();
		return widget;
	}

	// The tooltip manager of a UI root, with its tooltip prefab (FloatingText over a label).
	static void TooltipManagerWithPrefab()
	{
		// The GUIHelper asset is registered first so that it is in place before the manager or the
		// tooltip prefab are created.
		PlayerLoop.RegisterAsset("Scriptable Objects/GUIHelper", ScriptableObject.CreateInstance<GUIHelper>());
		GameObject prefab = PlayerLoop.CreatePrefab("Tests/Tooltip", "Tooltip");
		prefab.AddComponent<FloatingText>();
		NGUITools.AddChild<UILabel>(prefab);
		GameObject manager = new GameObject("TooltipManager");
		new GameObject("TooltipPosition").transform.parent = manager.transform;
		manager.AddComponent<TooltipManager>().tooltipPrefab = prefab;
	}

	// The mouse rests on the widget past the tooltip delay (500 ms of real time).
	static void Hover()
	{
		PlayerLoop.SetMousePosition(Centre);
		Frames(2);
		// A tooltip already present two frames after the mouse arrives would mean the delay was
		// not kept.
		Assert.Null(Object.FindObjectOfType<FloatingText>());
		// Stepped frames do not pass the real-time delay, so the thread sleeps; 520 ms clears 500
		// ms with 20 ms to spare, and two more frames let the tooltip appear.
		Thread.Sleep(520);
		Frames(2);
	}

	/// <summary>
	/// A textId is looked up in the Default sheet, while text is shown as given. The offset of (0,
	/// -40) reappears in the tooltip's local position in the first test.
	/// </summary>
	static SetTooltipData TooltipData(string textId, string text)
	{
		SetTooltipData data = Widget("Button").AddComponent<SetTooltipData>();
		data.textId = textId;
		data.gDocsSheet = "Default";
		data.text = text;
		data.offset = new Vector2(0f, -40f);
		return data;
	}

	[Fact]
	public void HoveringAWidgetWithTooltipDataShowsItsLocalisedTextBesideItAndLeavingHidesIt()
	{
		Language.SwitchLanguage(LanguageCode.EN);
		TooltipManagerWithPrefab();
		TooltipData("MM_ASSIGNMENT_GYM", null);
		Hover();
		FloatingText tooltip = Object.FindObjectOfType<FloatingText>();
		Assert.True(tooltip.gameObject.activeInHierarchy);
		Assert.Equal("Gym", tooltip.Text);
		Assert.Equal(new Vector3(0f, -40f, -100f), tooltip.transform.localPosition);

		// FindObjectOfType skips inactive objects, so this passes whether the tooltip was hidden
		// or destroyed once the mouse left.
		PlayerLoop.SetMousePosition(Vector3.zero);
		Frames(2);
		Assert.Null(Object.FindObjectOfType<FloatingText>());
	}

	[Fact]
	public void ASecondTooltipManagerRemovesItselfAndTheFirstStillShowsTooltips()
	{
		TooltipManagerWithPrefab();
		// Copying the live manager creates a second instance. It must remove itself and leave the
		// first one still showing the text.
		Object.Instantiate(TooltipManager.Instance.gameObject);
		TooltipData(null, "Salary");
		Hover();
		Assert.Equal("Salary", Object.FindObjectOfType<FloatingText>().Text);
	}

	/// <summary>
	/// Both "N/A" and an empty string count as having no tooltip text.
	/// </summary>
	[Theory]
	[InlineData("N/A")]
	[InlineData("")]
	public void AWidgetWithoutATooltipTextShowsNoTooltip(string text)
	{
		TooltipManagerWithPrefab();
		TooltipData(null, text);
		Hover();
		Assert.Null(Object.FindObjectOfType<FloatingText>());
	}

	[Fact]
	public void AFollowMouseTooltipSitsBelowTheMouse()
	{
		TooltipManagerWithPrefab();
		GameObject mouse = new GameObject("TooltipTarget");
		mouse.AddComponent<TooltipTarget>();
		// With followMouse the tooltip targets the TooltipTarget object. It sits at the mouse
		// position shifted in y by Config.DefaultTooltipOffset.y.
		TooltipData(null, "Salary").followMouse = true;
		Hover();
		FloatingText tooltip = Object.FindObjectOfType<FloatingText>();
		Assert.Equal("Salary", tooltip.Text);
		Assert.Same(mouse, tooltip.Target);
		Assert.Equal(new Vector3(Centre.x, Centre.y + Config.DefaultTooltipOffset.y, -100f), tooltip.transform.localPosition);
	}

	// The vehicle list of the chief's office (a row prefab of ID, type and capacity labels) with the
	// sort buttons above it; the player owns the first three catalogue vehicles.
	static ChiefsOfficeGrid VehicleList(out GameObject typeButton, out GameObject idButton)
	{
		// PrefabHolder is registered at its Resources path before ResetAssetController. The player
		// then gets the first three entries of AllVechicles, so that catalogue must hold at least
		// three.
		PlayerLoop.CreatePrefab("System/PrefabHolder", "PrefabHolder").AddComponent<PrefabHolder>();
		AssetController.Instance.ResetAssetController();
		for (int i = 0; i < 3; i++)
			AssetController.Instance.PlayersVehicles.Add(new Vehicle(AssetController.Instance.AllVechicles[i], true, null));
		GameObject row = PlayerLoop.CreatePrefab("Tests/VehicleRow", "VehicleRow");
		// The digit prefixes are part of each label's name, and Column looks the labels up by that
		// exact name.
		foreach (string label in new string[] { "0LabelID", "1LabelType", "2LabelCapacity" })
			NGUITools.AddChild<UILabel>(row).name = label;
		GameObject gridPrefab = PlayerLoop.CreatePrefab("Tests/VehicleGrid", "VehicleGrid");
		ChiefsOfficeGrid grid = gridPrefab.AddComponent<ChiefsOfficeGrid>();
		grid.gridType = ChiefsOfficeGrid.GridType.Vehicle;
		grid.gridItemPrefab = row;
		// The grid type and row prefab are set on the prefab, so the copy already has them when it
		// wakes.
		grid = ((GameObject)Object.Instantiate(gridPrefab)).GetComponent<ChiefsOfficeGrid>();

		GameObject buttons = new GameObject("SortButtons");
		// SortManager points at the grid. Each SortTypes child has its own list of sort types that
		// its clicks step through.
		buttons.AddComponent<SortManager>().gameObjectToSort = grid.gameObject;
		typeButton = NGUITools.AddChild(buttons);
		typeButton.AddComponent<SortTypes>().sortByTypes = new ChiefsOfficeGrid.SortBy[] { ChiefsOfficeGrid.SortBy.TypeAscending, ChiefsOfficeGrid.SortBy.TypeDescending };
		idButton = NGUITools.AddChild(buttons);
		idButton.AddComponent<SortTypes>().sortByTypes = new ChiefsOfficeGrid.SortBy[] { ChiefsOfficeGrid.SortBy.IDDescending };
		// One frame lets the copies start and fill their rows before any click.
		Frames(1);
		return grid;
	}

	// The texts of one label column, top row first.
	static string[] Column(ChiefsOfficeGrid grid, string label)
	{
		// The child order need not match the screen order, so rows are sorted by local y, highest
		// first. A row without the label throws, because Find returns null.
		System.Collections.Generic.List<Transform> rows = new System.Collections.Generic.List<Transform>();
		foreach (Transform row in grid.transform)
			rows.Add(row);
		rows.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		return rows.ConvertAll(r => r.Find(label).GetComponent<UILabel>().text).ToArray();
	}

	[Fact]
	public void ASortButtonOrdersItsListByItsTypeAndASecondClickSwitchesToItsSecondType()
	{
		GameObject typeButton, idButton;
		ChiefsOfficeGrid grid = VehicleList(out typeButton, out idButton);
		string[] names = AssetController.Instance.PlayersVehicles.ConvertAll(v => v.Name).ToArray();
		// Ordinal order compares raw character codes, so it can differ from a culture-aware order
		// on case or accents.
		System.Array.Sort(names, System.StringComparer.Ordinal);

		typeButton.SendMessage("OnClick");
		Assert.Equal(ChiefsOfficeGrid.SortBy.TypeAscending, grid.GetCurrentSortByType());
		Assert.Equal(names, Column(grid, "1LabelType"));

		typeButton.SendMessage("OnClick");
		// The second click in a row switches to descending, the exact reverse of the ascending
		// names.
		System.Array.Reverse(names);
		Assert.Equal(ChiefsOfficeGrid.SortBy.TypeDescending, grid.GetCurrentSortByType());
		Assert.Equal(names, Column(grid, "1LabelType"));
	}

	[Fact]
	public void AOneTypeButtonKeepsItsTypeAndAnotherButtonStartsFromItsFirstType()
	{
		GameObject typeButton, idButton;
		ChiefsOfficeGrid grid = VehicleList(out typeButton, out idButton);
		// idButton has a single type, so two clicks keep IDDescending. Coming back to typeButton
		// starts again at TypeAscending instead of moving on to TypeDescending.
		typeButton.SendMessage("OnClick");
		idButton.SendMessage("OnClick");
		idButton.SendMessage("OnClick");
		Assert.Equal(ChiefsOfficeGrid.SortBy.IDDescending, grid.GetCurrentSortByType());
		typeButton.SendMessage("OnClick");
		Assert.Equal(ChiefsOfficeGrid.SortBy.TypeAscending, grid.GetCurrentSortByType());
	}

	[Fact]
	public void ACloseButtonFadesItsWindowOutAndThenClosesIt()
	{
		GameObject window = new GameObject("OptionsWindow");
		window.tag = "window";
		window.AddComponent<FadeOut>();
		UISprite background = NGUITools.AddChild<UISprite>(window);
		GameObject closeButton = NGUITools.AddChild(window);
		closeButton.AddComponent<CloseMenuPanel>();
		Frames(1);

		// After 10 frames the background's alpha lies strictly between 0 and 1 and the window is
		// still active. By 30 frames the window is inactive.
		closeButton.SendMessage("OnClick");
		Frames(10);
		Assert.True(window.activeSelf);
		Assert.True(background.alpha > 0f && background.alpha < 1f);
		Frames(20);
		Assert.False(window.activeSelf);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AClosePanelButtonHidesOrDestroysItsPanel(bool destroyOnClose)
	{
		GameObject panel = new GameObject("Panel");
		ClosePanel close = new GameObject("CloseButton").AddComponent<ClosePanel>();
		close.menuToClose = panel;
		close.destroyOnClose = destroyOnClose;
		close.SendMessage("OnClick");
		Frames(1);
		// A destroyed panel reads as null through Unity's overloaded ==.
		Assert.Equal(destroyOnClose, panel == null);
		// When the panel is destroyed, the && stops at its first operand, so activeSelf is never
		// read on a destroyed object.
		Assert.False(!destroyOnClose && panel.activeSelf);
	}

	[Fact]
	public void ClickingATabShowsOnlyItsContent()
	{
		GameObject prefab = PlayerLoop.CreatePrefab("Tests/Tabs", "Tabs");
		for (int i = 0; i < 2; i++)
		{
			GameObject tab = NGUITools.AddChild(prefab);
			UICheckbox box = tab.AddComponent<UICheckbox>();
			box.startsChecked = i == 0;
			// Instantiate remaps references inside the prefab, so the copy's checkboxes share the
			// copy's root as their radio root and each tab points at the copy's own content.
			box.radioButtonRoot = prefab.transform;
			tab.AddComponent<TabFunctionality>().contentOfTab = NGUITools.AddChild(prefab);
		}
		TabFunctionality[] tabs = ((GameObject)Object.Instantiate(prefab)).GetComponentsInChildren<TabFunctionality>();
		Frames(1);
		Assert.True(tabs[0].GetTabContentObject().activeSelf);
		Assert.False(tabs[1].GetTabContentObject().activeSelf);

		// The content switch happens within the OnClick message, before any frame runs.
		tabs[1].SendMessage("OnClick");
		Assert.False(tabs[0].GetTabContentObject().activeSelf);
		Assert.True(tabs[1].GetTabContentObject().activeSelf);
	}

	[Fact]
	public void APanelTogglesOutByItsWidgetsSizeAndBackIn()
	{
		PlayerLoop.RegisterAsset("Scriptable Objects/GUIHelper", ScriptableObject.CreateInstance<GUIHelper>());
		GameObject prefab = PlayerLoop.CreatePrefab("Tests/Details", "Details");
		prefab.transform.localPosition = new Vector3(5f, 0f, 1f);
		UISprite background = NGUITools.AddChild<UISprite>(prefab);
		background.transform.localScale = new Vector3(200f, 100f, 1f);
		PanelToggleTweener toggle = prefab.AddComponent<PanelToggleTweener>();
		toggle.widgetToUse = background;
		// With Up the panel moves out by the background's 100-unit y scale: after 15 frames it is
		// at y 100 with x and z unchanged. ShowPanel then returns it to y 0.
		toggle.direction = PanelToggleTweener.ShowDirection.Up;
		toggle = ((GameObject)Object.Instantiate(prefab)).GetComponent<PanelToggleTweener>();
		Frames(15);
		Assert.Equal(new Vector3(5f, 100f, 1f), toggle.transform.localPosition);

		toggle.ShowPanel();
		Frames(15);
		Assert.Equal(new Vector3(5f, 0f, 1f), toggle.transform.localPosition);
	}

	[Fact]
	public void MovingTheScrollBarMovesTheScrolledContent()
	{
		GameObject content = new GameObject("Content");
		content.transform.position = new Vector3(0f, 2f, 0f);
		content.AddComponent<ScrollPanel>();
		for (int i = 0; i < 3; i++)
			NGUITools.AddChild(content).AddComponent<UIDragObject>();
		GameObject bar = new GameObject("ScrollBar");
		UIScrollBar scrollBar = bar.AddComponent<UIScrollBar>();
		bar.AddComponent<OnScrollSendMessage>().receiver = content;
		Frames(1);
		Assert.Equal(2f, content.transform.position.y);

		// The bar reaches the content through the OnScrollSendMessage receiver. A value of 0.5
		// moves it from y 2 to y 4.
		scrollBar.scrollValue = 0.5f;
		Frames(1);
		Assert.Equal(4f, content.transform.position.y);
	}

	// A prefab holding an AudioSource with a (placeholder) clip, as the sound prefabs of the game are.
	static GameObject SoundPrefab(string path)
	{
		// The prefab is named after the last path segment, so "Sounds/ButtonClick" gives
		// "ButtonClick". A path without a slash gives LastIndexOf -1 and keeps the whole path.
		GameObject prefab = PlayerLoop.CreatePrefab(path, path.Substring(path.LastIndexOf('/') + 1));
		prefab.AddComponent<AudioSource>().clip = new WWW("file:///" + path + ".wav").audioClip;
		return prefab;
	}

	// A mission scene's pause menu with all its buttons (each with its "Label") and help menu.
	static void MissionPauseMenu()
	{
		GameObject prefab = PlayerLoop.CreatePrefab("Tests/PauseMenu", "PauseMenu");
		PauseMenu menu = prefab.AddComponent<PauseMenu>();
		menu.pauseMenu = NGUITools.AddChild(prefab);
		menu.helpMenuPrefab = PlayerLoop.CreatePrefab("Tests/Help", "Help");
		// GetFields with no flags returns public fields only. Each one whose name starts with
		// "Button" gets a child button with a "Label" child, so a new Button field needs no change
		// here.
		foreach (System.Reflection.FieldInfo field in typeof(PauseMenu).GetFields())
		{
			if (!field.Name.StartsWith("Button"))
				continue;
			GameObject button = NGUITools.AddChild(prefab);
			NGUITools.AddChild<UILabel>(button).name = "Label";
			field.SetValue(menu, button);
		}
		// The fields are set on the prefab before the copy is made, so the PauseMenu wakes with
		// them filled.
		Object.Instantiate(prefab);
	}

	// A new campaign with the monthly report window (which pauses the game through the pause menu)
	// and a patient whose SoundPlayer spawns its moan.
	static MonthlyPerformanceReport MonthlyReport(out GameObject patient)
	{
		PlayerLoop.CreatePrefab("System/PrefabHolder", "PrefabHolder").AddComponent<PrefabHolder>();
		AssetController.Instance.ResetAssetController();
		AssetController.Instance.StartNewGame();
		MissionPauseMenu();
		MonthlyPerformanceReport report = new GameObject("MonthlyReport").AddComponent<MonthlyPerformanceReport>();
		report.window = NGUITools.AddChild(report.gameObject);
		report.closeButton = NGUITools.AddChild(report.window);
		// The three labels are one and the same UILabel, and the tests never read their text.
		report.incomeLabel = report.expensesLabel = report.balanceLabel = NGUITools.AddChild<UILabel>(report.window);
		patient = new GameObject("Patient");
		patient.AddComponent<SoundPlayer>().audioPrefab = SoundPrefab("Tests/Moan");
		return report;
	}

	static void MonthEnds()
	{
		// Setting day 30 and calling the handler directly ends the month without waiting for game
		// time. One frame then lets the report react.
		AssetController.Instance.Time.SetDayTo30();
		AssetController.Instance.Time.HandleDayChanged();
		Frames(1);
	}

	[Fact]
	public void AnObjectsSoundStartsFollowsItAndPausesWhileTheMonthlyReportShows()
	{
		GameObject patient;
		MonthlyPerformanceReport report = MonthlyReport(out patient);
		// PatientSoundOffset is added only in this test, and the moan must be playing after one
		// frame.
		patient.AddComponent<PatientSoundOffset>();
		Frames(1);
		AudioSource moan = patient.GetComponentInChildren<AudioSource>();
		Assert.True(moan.isPlaying);
		patient.transform.position = new Vector3(3f, 0f, 4f);
		// No frame passes after the move, so the sound's transform must follow the patient at
		// once.
		Assert.Equal(patient.transform.position, moan.transform.position);

		MonthEnds();
		Assert.True(report.window.activeSelf);
		// While the report shows, the moan is stopped. Closing the report resumes it inside the
		// OnClick call.
		Assert.False(moan.isPlaying);
		report.closeButton.SendMessage("OnClick");
		Assert.False(report.window.activeSelf);
		Assert.True(moan.isPlaying);
	}

	[Fact]
	public void ASoundThatWasSilentStaysSilentWhenTheMonthlyReportCloses()
	{
		GameObject patient;
		MonthlyPerformanceReport report = MonthlyReport(out patient);
		// Without PatientSoundOffset the moan never plays, and closing the report must not start
		// it.
		Frames(1);
		MonthEnds();
		report.closeButton.SendMessage("OnClick");
		Assert.False(patient.GetComponentInChildren<AudioSource>().isPlaying);
	}

	// The game's sound manager prefab, loaded from Resources on first use, with a click and a track.
	static void SoundManagerPrefab()
	{
		SoundManager manager = PlayerLoop.CreatePrefab("GUI/_SoundManager", "_SoundManager").AddComponent<SoundManager>();
		manager.uiSounds = new SoundManager.NamedSound[] { new SoundManager.NamedSound() };
		// The click and the track are named "buttonclick" and "EndScreen", the names the button
		// sound and the end screen music then play.
		manager.uiSounds[0].name = "buttonclick";
		manager.uiSounds[0].clipGo = SoundPrefab("Sounds/ButtonClick");
		manager.musicTracks = new SoundManager.NamedSound[] { new SoundManager.NamedSound() };
		manager.musicTracks[0].name = "EndScreen";
		manager.musicTracks[0].clipGo = SoundPrefab("Sounds/EndScreen");
		manager.ambientTracks = new SoundManager.NamedSound[0];
	}

	[Fact]
	public void EndScreenMusicAndButtonClicksPlayThroughTheSoundManager()
	{
		SoundManagerPrefab();
		new GameObject("EndScreen").AddComponent<EndScreenMusic>().name = "EndScreen";
		GameObject button = new GameObject("OkButton");
		button.AddComponent<UIButtonSound>().trigger = UIButtonSound.Trigger.OnClick;
		Frames(1);
		// Component.audio is Unity's older shortcut for the AudioSource on that object.
		AudioSource music = SoundManager.Instance.transform.Find("MusicSource").audio;
		Assert.True(music.isPlaying);
		Assert.Equal("EndScreen", music.clip.name);

		AudioSource ui = SoundManager.Instance.transform.Find("UISoundSource").audio;
		Assert.False(ui.isPlaying);
		button.SendMessage("OnClick");
		Assert.True(ui.isPlaying);
	}

	[Fact]
	public void AVoiceWithoutItsPrefabIsSkippedAndTheNextVoicePlays()
	{
		SoundManagerPrefab();
		// Only the water-low voice has a prefab. The Negative voice, queued first and having none,
		// is skipped, and after three frames the voice source is playing.
		SoundPrefab("Sounds/Voices/DE_waterlow01");
		SoundManager.Instance.PlayVoice(SoundManager.VoiceEvent.Negative);
		SoundManager.Instance.PlayVoice(SoundManager.VoiceEvent.WaterTankLow);
		Frames(3);
		Assert.True(SoundManager.Instance.transform.Find("VoiceSource").audio.isPlaying);
	}

	[Fact]
	public void EachClickOnCallFiretruckSpawnsOneTruck()
	{
		GameObject truck = PlayerLoop.CreatePrefab("Tests/Truck", "Truck");
		truck.AddComponent<Rigidbody>();
		PlayerUnitySpawner spawner = new GameObject("Spawner").AddComponent<PlayerUnitySpawner>();
		spawner.PlayerUnit = truck;
		spawner.SpawnLoc = new GameObject("SpawnLoc").transform;
		spawner.MoveTarget = new GameObject("MoveTarget").transform;
		Frames(1);
		for (int click = 1; click <= 2; click++)
		{
			PlayerLoop.ClickGUI("Call Firetruck!");
			Frames(1);
			// Trucks are counted by their Rigidbody, so after click n there must be exactly n. A
			// spawn at start or two spawns for one click would fail.
			Assert.Equal(click, Object.FindObjectsOfType<Rigidbody>().Length);
		}
	}

	[Fact]
	public void F12InTheWorkshopAndOnTheGameCameraLeavesOneScreenshot()
	{
		// The folder must hold no files beforehand for Assert.Single to pass.
		string folder = Config.GetScreenShotDirectory();
		new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
		GameObject workshop = new GameObject("ModdingGUI", typeof(ModdingGUI));
		Frames(1);
		PlayerLoop.PressKey(KeyCode.F12);
		Frames(1);
		PlayerLoop.ReleaseKey(KeyCode.F12);
		string shot = Assert.Single(System.IO.Directory.GetFiles(folder));
		byte[] png = System.IO.File.ReadAllBytes(shot);
		// The first four bytes are compared with a fixed header. Bytes 16 to 19, read big-endian,
		// must equal the screen width.
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, png[0..4]);
		Assert.Equal(Screen.width, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
		// The file is deleted so that the second part can again expect exactly one.
		System.IO.File.Delete(shot);
		Object.Destroy(workshop);

		GameObject bounds = new GameObject("CameraBounds");
		bounds.AddComponent<BoxCollider>().size = new Vector3(300f, 10f, 300f);
		// The game camera gets a maxCamera bounded by a 300 x 10 x 300 box. This time F12 is not
		// released before the check, and one frame must again leave exactly one file.
		Camera.main.gameObject.AddComponent<maxCamera>().cameraBoundCollider = bounds.GetComponent<BoxCollider>();
		Frames(1);
		PlayerLoop.PressKey(KeyCode.F12);
		Frames(1);
		Assert.Single(System.IO.Directory.GetFiles(folder));
	}
}
