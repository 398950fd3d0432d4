/*
 * Runs the game's dispatch, mission, free-play and high-score code end to end inside a test host.
 * Each fact builds a small scene from plain GameObjects and registered prefabs and assets, sets
 * campaign state with NewCampaign, then steps the loop and checks labels, state switches, balances
 * and spawned objects. The nested scene builders and static helpers such as Field, Prefab and
 * TruckPrefab fill in the serialized references the components read, so a builder has to finish
 * before the first Frames or Run call. Singletons such as DispatchData, AssetController,
 * FreePlayController and HighScore carry state from step to step within a test. For that reason
 * the tests restore any static switch or event handler they change in a finally block.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// Dispatch, mission flow, free play and high scores, hosted as the game joins them.
public class MissionTests : EngineTest
{
	/// <summary>
	/// Runs before every fact. It registers the PrefabHolder prefab each time, but registers the
	/// GUIHelper asset only when no instance is reachable yet, so an existing one is reused.
	/// </summary>
	public MissionTests()
	{
		PlayerLoop.CreatePrefab("System/PrefabHolder", "PrefabHolder").AddComponent<PrefabHolder>();
		if (GUIHelper.Instance == null)
			PlayerLoop.RegisterAsset("Scriptable Objects/GUIHelper", ScriptableObject.CreateInstance<GUIHelper>());
	}

	// ---- shared scene pieces ----

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		// A null parent leaves the object at the scene root, which is how the builders make their
		// top-level objects.
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static T Ui<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}

	static void Click(GameObject go)
	{
		// With DontRequireReceiver, clicking an object that has no OnClick handler is silently
		// ignored. A wrongly wired button therefore shows up only as a later failed assertion, not
		// as an error at the click.
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	/// A UI camera the NGUI code finds (UICamera.mainCamera / currentCamera / FindCameraForLayer).
	static GameObject UiCamera()
	{
		// The Camera is added through the constructor's component list, so it is already present
		// when UICamera is attached.
		GameObject cam = new GameObject("UICamera", typeof(Camera));
		cam.AddComponent<UICamera>();
		return cam;
	}

	static void NewCampaign(int mission)
	{
		// English is selected first because several assertions compare against English label text.
		Language.SwitchLanguage(LanguageCode.EN);
		PlayerData.HelpState = false;
		AssetController.Instance.ResetAssetController();
		// The mission index is written after StartNewGame, so the value the test chose is the one
		// left in the mission container.
		AssetController.Instance.StartNewGame();
		GameManager.Instance.GetMissionContainer().currentMissionNumber = mission;
		// LevelToLoad is cleared so that tests asserting it stays null start from a known value.
		DispatchData.Instance.LevelToLoad = null;
	}

	static GameObject Prefab(string name)
	{
		return PlayerLoop.CreatePrefab("Test/" + name, name);
	}

	static T Field<T>(GameObject prefab, string name) where T : Component
	{
		// The child prefab is registered under the parent prefab's name and then parented to it.
		// For example, Field<UILabel>(the MessageWindow prefab, "Message") registers
		// "Test/MessageWindow/Message" and returns the label on that child.
		GameObject go = PlayerLoop.CreatePrefab("Test/" + prefab.name + "/" + name, name);
		go.transform.parent = prefab.transform;
		return go.AddComponent<T>();
	}

	static void SoundManagerPrefab()
	{
		SoundManager sound = PlayerLoop.CreatePrefab("GUI/_SoundManager", "_SoundManager").AddComponent<SoundManager>();
		List<SoundManager.NamedSound> tracks = new List<SoundManager.NamedSound>();
		// Each name gets its own NamedSound, backed by an AudioSource child of the sound manager
		// prefab.
		foreach (string name in new string[] { "dispatch", "buttonclick", "actionlogError", "actionlogNotice", "missionVictory", "missionAlarm", "missionSuccess", "missionFailed", "generalBanter" })
		{
			SoundManager.NamedSound track = new SoundManager.NamedSound();
			track.name = name;
			track.clipGo = Field<AudioSource>(sound.gameObject, name).gameObject;
			tracks.Add(track);
		}
		// The same array serves the UI, music and ambient lists, so a lookup by any of these names
		// finds an entry in every category.
		sound.uiSounds = sound.musicTracks = sound.ambientTracks = tracks.ToArray();
	}

	static void MessageWindowPrefab()
	{
		GameObject prefab = Prefab("MessageWindow");
		MessageWindow window = prefab.AddComponent<MessageWindow>();
		prefab.AddComponent<UIAnchor>();
		window.messageLabel = Field<UILabel>(prefab, "Message");
		window.headlineLabel = Field<UILabel>(prefab, "Headline");
		window.buttonNameLabel = Field<UILabel>(prefab, "ButtonName");
		window.button = Field<UIImageButton>(prefab, "Button").gameObject;
		window.background = Field<UISlicedSprite>(prefab, "Background");
		// The prefab is stored on GUIHelper. The refusal tests later read messageLabel from a
		// MessageWindow found in the scene.
		GUIHelper.Instance.messageWindowPrefab = prefab;
	}

	static ActionLog ActionLogObject()
	{
		GameObject go = new GameObject("ActionLog");
		// Unity runs Awake and OnEnable of components added to an inactive object only when that
		// object is activated. Keeping the object inactive until its references are assigned lets
		// those callbacks see them. The other builders in this file follow the same pattern.
		go.SetActive(false);
		ActionLog log = go.AddComponent<ActionLog>();
		log.logPanel = go.AddComponent<UIPanel>();
		log.labelPrefab = Prefab("ActionLogLabel").AddComponent<UILabel>();
		go.SetActive(true);
		return log;
	}

	static PauseMenu PauseMenuObject()
	{
		GameObject go = new GameObject("PauseMenu");
		go.SetActive(false);
		PauseMenu menu = go.AddComponent<PauseMenu>();
		menu.pauseMenu = Child(go, "Menu");
		menu.ButtonAbandonMission = Child(go, "Abandon");
		menu.ButtonHelp = Child(go, "Help");
		menu.ButtonQuit = Child(go, "Quit");
		menu.ButtonResumeGame = Child(go, "Resume");
		menu.ButtonSettings = Child(go, "Settings");
		menu.ButtonMissionBriefing = Child(go, "Briefing");
		menu.ButtonBackToMainMenu = Child(go, "MainMenu");
		go.SetActive(true);
		return menu;
	}

	/// The management scene's dispatch side: the State switch with its cameras, the pause menu, the
	/// tooltip manager and the dispatch panels with the prefabs they instantiate.
	class DispatchScene
	{
		/// <summary>
		/// These public fields give the facts direct access to the state switch, the manager, the
		/// dispatch list panel and the vehicle grid.
		/// </summary>
		public ManagementModeState State;
		public DispatchModeManager Manager;
		public UnitsToBeDispatched Units;
		public VehicleGrid Grid;

		public DispatchScene()
		{
			SoundManagerPrefab();
			MessageWindowPrefab();
			GameObject main = new GameObject("MainCamera", typeof(Camera));
			// Camera.main returns a camera tagged MainCamera. The return-from-dispatch test
			// asserts that lookup is not null.
			main.tag = "MainCamera";
			GameObject assets = new GameObject("AssetManager");
			// The ManagementModeManager is kept disabled, so Unity never calls its Update during
			// these tests.
			assets.AddComponent<ManagementModeManager>().enabled = false;
			State = Ui<ManagementModeState>(null, "State");
			State.managementModeCamera = new GameObject("ManagementCamera", typeof(Camera)).GetComponent<Camera>();
			State.assetManager = assets;
			State.managementModeUICamera = UiCamera().GetComponent<UICamera>();
			// This one object is both the dispatch UI camera and the dispatch camera. It also
			// carries the only AudioListener this builder adds.
			GameObject dispatchCamera = UiCamera();
			dispatchCamera.AddComponent<AudioListener>();
			State.dispatchModeUICamera = dispatchCamera.GetComponent<UICamera>();
			State.dispatchModeCamera = dispatchCamera.GetComponent<Camera>();
			Ui<TooltipManager>(null, "TooltipManager");
			ActionLogObject();

			GameObject dispatch = Child(null, "DispatchMode");
			// The whole dispatch hierarchy stays inactive until every panel, label and prefab has
			// been assigned, and is activated just before the first frame.
			dispatch.SetActive(false);
			Manager = dispatch.AddComponent<DispatchModeManager>();
			Manager.pauseMenu = PauseMenuObject();
			Manager.tooltipManagerPrefab = Prefab("TooltipManager");
			Manager.tooltipManagerPrefab.AddComponent<TooltipManager>();

			Manager.availableUnitsPanel = Ui<AvailabelUnitsPanel>(dispatch, "AvailableUnits");
			Manager.availableUnitsPanel.headlineLabel = Ui<UILabel>(dispatch, "Headline");
			Manager.availableUnitsPanel.stationNameLabel = Ui<UILabel>(dispatch, "Station");
			// The grid sits under the available-units panel. Dispatch later searches it for the
			// VehicleGridItem cards made from gridItemPrefab.
			Grid = Ui<VehicleGrid>(Manager.availableUnitsPanel.gameObject, "Grid");
			Grid.gameObject.AddComponent<UIGrid>();
			Grid.gridItemPrefab = Prefab("VehicleGridItem");
			Grid.gridItemPrefab.AddComponent<VehicleGridItem>();

			Manager.mapPanel = Ui<MapPanel>(dispatch, "Map");
			Manager.mapPanel.headlineLabel = Ui<UILabel>(dispatch, "MapHeadline");
			Manager.mapPanel.missionPositions = Child(dispatch, "MissionPositions");
			Child(Manager.mapPanel.missionPositions, "Highway");
			Child(Manager.mapPanel.missionPositions, "Village");
			Manager.mapPanel.mainStation = Child(dispatch, "MainStation");

			// The chained assignment hands the same panel to the manager and to the Units field
			// the tests click through.
			Units = Manager.unitsToBeDispatchedPanel = Ui<UnitsToBeDispatched>(dispatch, "UnitsToBeDispatched");
			Units.dispatchCompositionLabel = Ui<UILabel>(dispatch, "Composition");
			Units.ownUnitsLabel = Ui<UILabel>(dispatch, "OwnUnits");
			Units.supportUnitsLabel = Ui<UILabel>(dispatch, "SupportUnits");
			Units.supportUnitsTotalCostLabel = Ui<UILabel>(dispatch, "TotalCost");
			Units.proceedToMissionButton = Child(dispatch, "Proceed");
			Units.ownUnitsGridObject = Child(dispatch, "OwnUnitsGrid");
			Units.supportUnitItemPrefab = Prefab("SupportUnitItem");
			Units.vehicleItemPrefab = Prefab("UnitGridItem");
			UnitGridItem unit = Units.vehicleItemPrefab.AddComponent<UnitGridItem>();
			unit.typeLabel = Field<UILabel>(unit.gameObject, "Type");
			unit.nameLabel = Field<UILabel>(unit.gameObject, "Name");
			unit.closeButton = Field<Transform>(unit.gameObject, "Close").gameObject;
			unit.slotParent = Field<Transform>(unit.gameObject, "Slots");
			unit.takenSlotPrefab = Prefab("TakenSlot");
			unit.freeSlotPrefab = Prefab("FreeSlot");

			// The details prefab gets a character-frame prefab with Frame and PortraitPosition
			// children. Its Pool transform is where Dispatch looks up crew portraits by name.
			GameObject details = Manager.vehicleDetailsWindowPrefab = Prefab("VehicleDetails");
			GameObject frame = Prefab("CharacterFrame");
			Field<UISprite>(frame, "Frame");
			Field<Transform>(frame, "PortraitPosition");
			VehicleDetailsPanel panel = details.AddComponent<VehicleDetailsPanel>();
			panel.characterFramePrefab = frame;
			panel.headlineLabel = Field<UILabel>(details, "Headline");
			panel.unitStaffing = Field<UILabel>(details, "Staffing");
			panel.availablePersonnel = Field<UILabel>(details, "Available");
			panel.firstCharacterPortraitPosition = Field<Transform>(details, "Seats");
			panel.allCharactersPortraitPosition = Field<Transform>(details, "Pool");
			panel.portrait = Field<Transform>(details, "Portrait").gameObject;
			panel.button = Field<Transform>(details, "Dispatch").gameObject;
			panel.closeButton = Field<Transform>(details, "Close").gameObject;
			dispatch.SetActive(true);
			Frames(1);
		}

		/// Opens the vehicle's card, seats the named crew and sends it to the dispatch list.
		public void Dispatch(Vehicle vehicle, params string[] crew)
		{
			// Every card showing the given vehicle is clicked. One frame then passes before the
			// details panel is looked up.
			foreach (VehicleGridItem card in Grid.GetComponentsInChildren<VehicleGridItem>())
				if (card.CurrentVehicle == vehicle) Click(card.gameObject);
			Frames(1);
			// FindObjectOfType returns one panel, so this assumes only one details window is open
			// at a time.
			VehicleDetailsPanel panel = Object.FindObjectOfType<VehicleDetailsPanel>();
			foreach (string name in crew)
			{
				// Crew are picked by child name under the pool, in the LastName + FirstName form
				// that Paramedics also builds. If Find returns null for an unknown name, reading
				// .gameObject throws.
				Click(panel.allCharactersPortraitPosition.Find(name).gameObject);
				Frames(1);
			}
			// The panel's button is clicked after all crew are seated. That click is what puts the
			// vehicle on the dispatch list.
			Click(panel.button);
			Frames(1);
		}
	}

	static Vehicle Buy(string id)
	{
		// The vehicle is looked up in the catalogue by id. The value BuyVehicle returns is what
		// the tests later compare against grid cards and dispatch data.
		return AssetController.Instance.BuyVehicle(AssetController.Instance.GetVehicleById(id));
	}

	static void HireAll()
	{
		// 1000000 is credited before any hiring or buying in the test. Every fact that hires crew
		// or buys vehicles calls this first.
		AssetController.Instance.Economy.AddFunds(1000000);
		foreach (Character c in AssetController.Instance.AllCharachters)
			AssetController.Instance.HireCharacter(c, true, true);
	}

	// ---- 1. alarm and dispatch ----

	[Fact]
	public void AlarmShowsTheCurrentMissionAndProceedsToDispatchMode()
	{
		NewCampaign(0);
		HireAll();
		Vehicle engine = Buy("VEH001");
		DispatchScene scene = new DispatchScene();
		// This top-buttons object carries OnPauseDisableButton and is handed to the alarm window
		// as topButtonsPanel.
		GameObject top = Child(null, "TopButtons");
		top.AddComponent<OnPauseDisableButton>();
		Frames(1);

		GameObject window = Child(null, "AlarmWindow");
		// The alarm window stays inactive until all its labels and buttons are assigned.
		window.SetActive(false);
		UISprite image = Ui<UISprite>(window, "MissionImage");
		AlarmWindow alarm = window.AddComponent<AlarmWindow>();
		alarm.proceedButton = Child(window, "Proceed");
		alarm.waitButton = Child(window, "Wait");
		alarm.topButtonsPanel = top;
		alarm.headline = Ui<UILabel>(window, "Headline");
		alarm.briefingLabel = Ui<UILabel>(window, "Briefing");
		alarm.missionNameLabel = Ui<UILabel>(window, "Name");
		alarm.proceedButtonLabel = Ui<UILabel>(window, "ProceedLabel");
		alarm.waitButtonLabel = Ui<UILabel>(window, "WaitLabel");
		window.SetActive(true);
		Frames(1);

		// For mission index 0, the alarm is expected to show this mission name and to switch the
		// image sprite to this name.
		Assert.Equal("Crash on the motorway", alarm.missionNameLabel.text);
		Assert.Equal("rescue_mission", image.spriteName);

		Click(alarm.proceedButton);
		// Two frames pass after Proceed. The window must then be hidden, the state must be
		// DispatchMode, and the grid's first card must hold the bought engine.
		Frames(2);
		Assert.False(window.activeSelf);
		Assert.Equal(ManagementModeState.State.DispatchMode, scene.State.CurrentState);
		Assert.Equal(engine, scene.Grid.GetComponentInChildren<VehicleGridItem>().CurrentVehicle);
	}

	[Fact]
	public void BackFromDispatchTheManagementCameraShowsAgain()
	{
		NewCampaign(0);
		DispatchScene scene = new DispatchScene();
		// The test switches into dispatch mode and back, one frame each, before checking the
		// management camera.
		scene.State.CurrentState = ManagementModeState.State.DispatchMode;
		Frames(1);
		scene.State.CurrentState = ManagementModeState.State.ManagementMode;
		Frames(1);
		// The management camera must be both active and enabled, and Camera.main must still
		// resolve after the switch back.
		Assert.True(scene.State.managementModeCamera.gameObject.activeSelf && scene.State.managementModeCamera.enabled);
		Assert.NotNull(Camera.main);

		scene.State.CurrentState = ManagementModeState.State.DispatchMode;
		// On re-entering dispatch mode, a TooltipManager instance must exist. The manager has
		// tooltipManagerPrefab to supply one.
		Frames(1);
		Assert.NotNull(TooltipManager.Instance);
	}

	[Fact]
	public void DispatchIsRefusedUntilTheMissionsUnitsGoThenLoadsTheLevel()
	{
		NewCampaign(0);
		HireAll();
		Vehicle engine = Buy("VEH001"), rescue = Buy("VEH005"), ambulance = Buy("VEH010");
		DispatchScene scene = new DispatchScene();
		scene.State.CurrentState = ManagementModeState.State.DispatchMode;
		Frames(2);

		// A single engine with one crew member is not the composition mission 0 needs. Proceed
		// must therefore show the wrong-composition message and leave LevelToLoad null.
		scene.Dispatch(engine, "BeckerTom");
		Click(scene.Units.proceedToMissionButton);
		MessageWindow refused = Object.FindObjectOfType<MessageWindow>();
		Assert.Equal(Language.Get("DM_ERROR_WRONGCOMPOSITION_MESSAGE"), refused.messageLabel.text);
		Assert.Null(DispatchData.Instance.LevelToLoad);

		scene.Dispatch(rescue, "KellerJan");
		// The ambulance is crewed with the first two paramedics in roster order. The crew names
		// Dispatch clicks come from Paramedics.
		scene.Dispatch(ambulance, Paramedics()[0], Paramedics()[1]);
		Click(scene.Units.proceedToMissionButton);
		Frames(1);

		// With all three vehicles sent, the dispatch data holds three vehicles, names the highway
		// level, and the loaded scene is the Loading scene.
		Assert.Equal(3, DispatchData.Instance.Vehicles.Count);
		Assert.Equal("highway01", DispatchData.Instance.LevelToLoad);
		Assert.Equal("Loading", Application.loadedLevelName);
	}

	[Fact]
	public void DispatchOverTheUnitLimitIsRefusedUnlessRequirementsAreOff()
	{
		NewCampaign(0);
		HireAll();
		List<Vehicle> five = new List<Vehicle>();
		foreach (string id in new[] { "VEH001", "VEH005", "VEH010", "VEH012", "VEH013" }) five.Add(Buy(id));
		DispatchScene scene = new DispatchScene();
		scene.State.CurrentState = ManagementModeState.State.DispatchMode;
		Frames(2);
		// The five vehicles are sent with no crew, so only the unit count is being tested here.
		foreach (Vehicle vehicle in five) scene.Dispatch(vehicle);

		Click(scene.Units.proceedToMissionButton);
		Assert.Equal("You are sending more units than you can command. Send fewer vehicles.", Object.FindObjectOfType<MessageWindow>().messageLabel.text);
		Assert.Null(DispatchData.Instance.LevelToLoad);

		// RequireUnits is a static switch and keeps its value after the test. The finally block
		// sets it back to true even when an assertion fails.
		MissionSelector.RequireUnits = false;
		try
		{
			// With requirements off, the same proceed click that was just refused now sets the
			// highway level.
			Click(scene.Units.proceedToMissionButton);
			Assert.Equal("highway01", DispatchData.Instance.LevelToLoad);
		}
		finally
		{
			MissionSelector.RequireUnits = true;
		}
	}

	static string[] Paramedics()
	{
		List<string> names = new List<string>();
		foreach (Character c in AssetController.Instance.PlayersCharacters)
			if (c.CurrentProfession == Character.Profession.Paramedic) names.Add(c.LastName + c.FirstName);
		return names.ToArray();
	}

	// ---- 3. mission flow and end ----

	/// A mission map: the accident named after the campaign mission, the dispatched creator at the
	/// entry, the end checker, the time-left panel, and the prefabs the end screens are made from.
	class MissionScene
	{
		public Accident Accident;
		public UILabel TimeLeftLabel;
		public LevelEndedMessage EndPrefab;

		/// <summary>
		/// The accident object is named after the campaign mission, for example "highway01_01" for
		/// mission 0 and "village01_01" for mission 1.
		/// </summary>
		public MissionScene(string accidentName)
		{
			SoundManagerPrefab();
			MessageWindowPrefab();
			UiCamera();
			PauseMenuObject();
			ActionLogObject();
			// The main camera carries a disabled maxCamera, so that script's Update never runs.
			new GameObject("MainCamera", typeof(Camera)).AddComponent<maxCamera>().enabled = false;
			PlayerLoop.CreatePrefab("ActionMode/SupportUnitCreator", "SupportUnitCreator").AddComponent<SupportUnitCreator>();
			GameObject ended = PlayerLoop.CreatePrefab("GUI/MissionEnded", "MissionEnded");
			ended.AddComponent<OnDisableSendEvent>();
			EndPrefab = ended.AddComponent<LevelEndedMessage>();
			// Both end screens point at the management scene name, which is the value the success
			// test later expects in LevelToLoad.
			EndPrefab.pathToManagementMode = "3_ManagementMode";
			EndPrefab.headline = Field<UILabel>(ended, "labelHeadline");
			EndPrefab.button = Field<UILabel>(ended, "LabelButton");
			EndPrefab.message = Field<UILabel>(ended, "labelDescription");
			EndPrefab.playTime = Field<UILabel>(ended, "ValueTimeSpent");
			EndPrefab.missionIncome = Field<UILabel>(ended, "ValueMissionIncome");
			EndPrefab.missionReward = Field<UILabel>(ended, "ValueMissionReward");
			EndPrefab.supportUnitCost = Field<UILabel>(ended, "ValueSupportUnitCost");
			EndPrefab.patientsLost = Field<UILabel>(ended, "ValuePatientsLostCost");
			EndPrefab.missionOutcome = Field<UILabel>(ended, "ValueMissionOutcome");
			GameObject failed = PlayerLoop.CreatePrefab("GUI/MissionFailed", "MissionFailed");
			Field<Transform>(failed, "Restart");
			Field<Transform>(failed, "TryAgainLater");
			failed.AddComponent<MissionFailedGUI>().pathToManagementMode = "3_ManagementMode";

			// The time-left panel stays inactive until its label, hide button and panel children
			// exist. TimeLeft is added before the panel is activated.
			GameObject time = Child(null, "TimeLeft");
			time.SetActive(false);
			TimeLeftLabel = Ui<UILabel>(time, "Time");
			Ui<UIImageButton>(time, "HideButton");
			Child(time, "Panel");
			time.AddComponent<TimeLeft>();
			time.SetActive(true);

			Ui<MissionPlayTime>(null, "MissionPlayTime");
			Accident = Ui<Accident>(null, accidentName);
			// An empty colliders array gives the accident no collider objects to work with.
			Accident.colliders = new GameObject[0];
			// The checker's wait before the mission ends is set to one second, which keeps the
			// success tests short.
			Ui<MissionCompleteChecker>(null, "MissionCompleteChecker").waitTimeBeforeMissionEnds = 1f;
			Ui<DispatchedCreator>(null, "DispatchedCreator");
		}
	}

	[Fact]
	public void MissionSucceedsBooksTheRewardAndReturnsToManagement()
	{
		NewCampaign(0);
		float funds = AssetController.Instance.Economy.CheckBalance();
		MissionScene scene = new MissionScene("highway01_01");
		Frames(2);
		// After two frames with no patients in the scene, the accident is running.
		Assert.True(scene.Accident.IsRunning);

		// Five steps of one second each are enough for the mission to end and for the end message
		// to appear.
		PlayerLoop.Run(5, 1f);
		LevelEndedMessage end = Object.FindObjectOfType<LevelEndedMessage>();
		Assert.Equal("Mission complete", end.headline.text);
		// The reward label only has to end with this amount, so any prefix such as a caption is
		// ignored. The balance is checked separately below.
		Assert.EndsWith("500 €", end.missionReward.text);
		Assert.Equal("00:01", end.playTime.text);
		Assert.Equal("All the injured were freed and taken to hospital.", end.missionOutcome.text);
		Assert.Equal(funds + 1500, AssetController.Instance.Economy.CheckBalance());
		Assert.Equal(1, AssetController.Instance.CurrentPlayerData.CurrentMission);

		// Deactivating the end message is what leads on to the management scene. The message also
		// carries OnDisableSendEvent.
		end.gameObject.SetActive(false);
		Frames(1);
		Assert.Equal("3_ManagementMode", DispatchData.Instance.LevelToLoad);
		Assert.Equal("Loading", Application.loadedLevelName);
	}

	[Fact]
	public void TimeLimitedMissionWonEndsOnceAndBooksItsRewardOnce()
	{
		NewCampaign(1);
		float funds = AssetController.Instance.Economy.CheckBalance();
		new MissionScene("village01_01");
		Frames(2);

		PlayerLoop.Run(6, 1f);
		// Six one-second steps are one more than the success test uses. The end message must still
		// exist only once, and the reward must be booked only once.
		Assert.Single(Object.FindObjectsOfType<LevelEndedMessage>());
		Assert.Equal(funds + 1000, AssetController.Instance.Economy.CheckBalance());
		Assert.Equal(1, AssetController.Instance.CurrentPlayerData.CurrentMission);
	}

	[Fact]
	public void MissionFailsWhenItsTimeRunsOut()
	{
		NewCampaign(1);
		MissionScene scene = new MissionScene("village01_01");
		// A patient under the accident keeps the mission from completing, so only the time limit
		// can end it.
		Ui<Patient>(scene.Accident.gameObject, "Trapped");
		Frames(2);
		// Ten minutes is 600 seconds. After 590 one-second steps 10 seconds are left, and the
		// colour markup of the label must have changed by then.
		Assert.Equal("[CCCCCC]10:00[-]", scene.TimeLeftLabel.text);

		PlayerLoop.Run(590, 1f);
		Assert.Equal("[FF0000]00:10[-]", scene.TimeLeftLabel.text);
		Assert.Null(Object.FindObjectOfType<MissionFailedGUI>());
		// Eleven more steps go past zero. The failure screen appears, time is stopped, and the
		// current mission stays unchanged.
		PlayerLoop.Run(11, 1f);

		Assert.NotNull(Object.FindObjectOfType<MissionFailedGUI>());
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0, AssetController.Instance.CurrentPlayerData.CurrentMission);
	}

	// ---- 4. free play ----

	/// The free-play map: pager, controller, high-score prompt and list, and the camera they lock.
	class FreePlayScene
	{
		public Pager Pager;
		public HighScorePrompt Prompt;
		public HighScoreList List;

		public FreePlayScene()
		{
			SoundManagerPrefab();
			UiCamera();
			PauseMenuObject();
			ActionLogObject();
			new GameObject("MainCamera", typeof(Camera)).AddComponent<maxCamera>().enabled = false;

			GameObject pager = Child(null, "Pager");
			// The pager stays inactive while its panel, its two named tweens, its label prefab and
			// its message settings are assigned.
			pager.SetActive(false);
			Pager = pager.AddComponent<Pager>();
			Pager.panel = Child(pager, "Panel");
			Child(Pager.panel, "Light");
			Pager.panel.AddComponent<iTweenEvent>().tweenName = "appear";
			Pager.panel.AddComponent<iTweenEvent>().tweenName = "disappear";
			Pager.labelContainer = Child(pager, "Labels");
			Pager.messageContainers = new List<GameObject>();
			Pager.pagerLabel = Prefab("PagerLabel");
			Pager.pagerLabel.AddComponent<UILabel>();
			Pager.accidentMessageAmount = Pager.missionEndedRepeatAmount = 1;
			Pager.separator = " - ";
			// All three banter times are set to 100000 seconds, far beyond the total any test here
			// steps.
			Pager.firstGeneralBanterTime = Pager.minGeneralBanterRepeatTime = Pager.maxGeneralBanterRepeatTime = 100000;
			pager.SetActive(true);

			GameObject prompt = Child(null, "HighScorePrompt");
			// The prompt's children are looked up by name. Highscore and OKButton are the names
			// the final-score test finds.
			Ui<UIInput>(prompt, "Name");
			Child(prompt, "OKButton");
			Ui<UILabel>(Child(prompt, "Headline"), "Label");
			Ui<UILabel>(Child(prompt, "Message"), "Label");
			Ui<UILabel>(Child(prompt, "HighScoreMessage"), "Label");
			Child(prompt, "Highscore");
			Prompt = prompt.AddComponent<HighScorePrompt>();

			GameObject list = Child(null, "HighScoreList");
			list.SetActive(false);
			GameObject item = Prefab("HighScoreListItem");
			Field<UILabel>(item, "PositionLabel");
			Field<UILabel>(item, "NameLabel");
			Field<UILabel>(item, "ScoreLabel");
			item.AddComponent<HighScoreListItem>();
			// The list's content panel makes one HighScoreListItem from this prefab per row. Each
			// row is read back through its three named labels.
			Ui<HighScoreListItems>(list, "ContentPanel").highScoreItemPrefab = item;
			Child(list, "BackToMainMenuButton");
			Child(list, "RestartFreePlayButton");
			List = list.AddComponent<HighScoreList>();
			list.SetActive(true);

			// The controller is added last, after the pager, prompt and list it works with already
			// exist.
			Ui<FreePlayController>(null, "FreePlayController");
			Frames(1);
		}

		/// A free-play accident with its own data (reward, kinds, time limit); a patient keeps it open.
		public Accident AddAccident(string name, int reward, int timeLimit, bool withPatient)
		{
			GameObject go = Child(null, name);
			go.SetActive(false);
			Accident accident = go.AddComponent<Accident>();
			accident.colliders = new GameObject[0];
			// useDefaultInstanceData is set so that the reward, time limit and mission types
			// assigned here are used for this accident.
			accident.useDefaultInstanceData = true;
			accident.reward = reward;
			accident.timeLimit = timeLimit;
			accident.missionTypes = new MissionTypes();
			accident.missionTypes.fireMission = true;
			// The patient keeps the accident open. Without one, the free-play tests see the
			// accident finish within a few seconds.
			if (withPatient) Ui<Patient>(go, "Patient");
			go.SetActive(true);
			return accident;
		}

		/// Four accidents that run out of time one after another (a new one starts every 240 s);
		/// steps until the given number of them has failed.
		public void FailFourAccidents(int failures)
		{
			for (int i = 0; i < 4; i++) AddAccident("Fire" + i, 100, 10, true);
			// Each of the four accidents has a 10-second limit, and one starts every 240 seconds.
			// For example, failures = 3 steps 730 seconds, which covers three starts plus the ten
			// seconds the third one needs to run out. failures = 0 steps only 10 seconds.
			PlayerLoop.Run(240 * failures + 10, 1f);
		}

		public List<string> PagerLines()
		{
			List<string> lines = new List<string>();
			// Inactive labels are included, so lines that are hidden again still count.
			foreach (UILabel label in Pager.labelContainer.GetComponentsInChildren<UILabel>(true))
				lines.Add(label.text);
			return lines;
		}
	}

	[Fact]
	public void FreePlayStartsAccidentsOnItsTimerCountsPointsAndEndsAfterTooManyFailures()
	{
		// The value -1 marks that the event has not been raised, so it can be told apart from an
		// end with 0 points.
		int ended = -1;
		System.Action<int> onEnded = delegate(int points) { ended = points; };
		// FreePlayEnded is static. The handler is removed in finally so it does not outlive this
		// test.
		FreePlayController.FreePlayEnded += onEnded;
		try
		{
			NewCampaign(0);
			FreePlayScene scene = new FreePlayScene();
			// A time limit of 0 and no patient let this crash finish within three seconds. That
			// puts the success line on the pager and gives a 300-point total.
			Accident crash = scene.AddAccident("Crash", 300, 0, false);
			Click(Child(null, "StartFreePlay").AddComponent<OnClickStartFreePlay>().gameObject);
			PlayerLoop.Run(3, 1f);
			Assert.Contains("[33CC00]BEEPER_SUCCESS_BANTER_01[-]", scene.PagerLines());
			Assert.False(crash.IsRunning);

			// The finished crash is destroyed so it cannot run again and change the points.
			Object.Destroy(crash.gameObject);
			scene.FailFourAccidents(3);
			// Three failures must not end free play yet.
			Assert.Equal(-1, ended);
			PlayerLoop.Run(240 + 10, 1f);
			// One more 240-second round brings the fourth failure. The event then reports 300,
			// which is only the crash's reward.
			Assert.Equal(300, ended);
			Assert.Contains("[909090]BEEPER_FAILURE_BANTER_01[-]", scene.PagerLines());
		}
		finally
		{
			FreePlayController.FreePlayEnded -= onEnded;
		}
	}

	/// An accident that ran out of time and is finished afterwards still counts as one failure.
	[Fact]
	public void FreePlayCountsAFailedAccidentThatIsFinishedLate()
	{
		int ended = -1;
		System.Action<int> onEnded = delegate(int points) { ended = points; };
		FreePlayController.FreePlayEnded += onEnded;
		try
		{
			NewCampaign(0);
			FreePlayScene scene = new FreePlayScene();
			Click(Child(null, "StartFreePlay").AddComponent<OnClickStartFreePlay>().gameObject);
			scene.FailFourAccidents(0);
			PlayerLoop.Run(10, 1f);
			// After 20 seconds the first fire has used up its 10-second limit but is still
			// running. It is the accident that gets finished late.
			Accident late = Accident.AllAccidents.Find(a => a.IsRunning);
			late.MissionData.Patients[0].IsRescued = true;
			PlayerLoop.Run(2, 1f);
			Assert.False(late.IsRunning);

			// Three more rounds of 240 seconds bring the total to four failures, counting the
			// late-finished fire once. Free play ends with 0 points because nothing succeeded.
			PlayerLoop.Run(240 * 3, 1f);
			Assert.Equal(0, ended);
		}
		finally
		{
			FreePlayController.FreePlayEnded -= onEnded;
		}
	}

	/// An accident that failed, was finished late and comes round again can fail again.
	[Fact]
	public void FreePlayAccidentThatFailedFailsAgainOnItsNextRun()
	{
		int failures = 0;
		// This handler counts every MissionFailed event raised by any accident while the test
		// runs.
		System.Action<Accident> onFailed = delegate(Accident a) { failures++; };
		Accident.MissionFailed += onFailed;
		try
		{
			NewCampaign(0);
			FreePlayScene scene = new FreePlayScene();
			Accident fire = scene.AddAccident("Fire", 100, 10, false);
			// The patient here also carries a PrefabChanger, unlike the patients AddAccident
			// makes.
			Child(fire.gameObject, "Patient").AddComponent<PrefabChanger>().gameObject.AddComponent<Patient>();
			Click(Child(null, "StartFreePlay").AddComponent<OnClickStartFreePlay>().gameObject);
			// Twenty seconds pass its 10-second limit, which is the first failure. The patient is
			// then rescued so the accident stops.
			PlayerLoop.Run(20, 1f);
			fire.MissionData.Patients[0].IsRescued = true;
			PlayerLoop.Run(2, 1f);
			Assert.False(fire.IsRunning);

			// One round later the same accident runs again, and the failure count has reached two.
			PlayerLoop.Run(240, 1f);
			Assert.True(fire.IsRunning);
			Assert.Equal(2, failures);
		}
		finally
		{
			Accident.MissionFailed -= onFailed;
		}
	}

	[Fact]
	public void ASecondPagerRemovesItselfAndTheFirstStillShowsTheMissionEndedLine()
	{
		NewCampaign(0);
		FreePlayScene scene = new FreePlayScene();
		// A copy of the pager is instantiated. The original pager must still show the success line
		// afterwards.
		Object.Instantiate(scene.Pager.gameObject);
		scene.AddAccident("Crash", 300, 0, false);
		Click(Child(null, "StartFreePlay").AddComponent<OnClickStartFreePlay>().gameObject);
		PlayerLoop.Run(3, 1f);
		Assert.Contains("[33CC00]BEEPER_SUCCESS_BANTER_01[-]", scene.PagerLines());
	}

	// ---- 5. high scores ----

	[Fact]
	public void FinalFreePlayScoreIsOfferedForANameKeptAndListed()
	{
		// Two scores are already in the table before play begins, which the expected rows below
		// account for.
		HighScore.AddHighScore("Bea", 500);
		HighScore.AddHighScore("Cid", 100);
		NewCampaign(0);
		FreePlayScene scene = new FreePlayScene();
		Accident crash = scene.AddAccident("Crash", 300, 0, false);
		Click(Child(null, "StartFreePlay").AddComponent<OnClickStartFreePlay>().gameObject);
		PlayerLoop.Run(3, 1f);
		Object.Destroy(crash.gameObject);
		// The crash earns 300 points, and four failures end free play. The prompt then offers the
		// total for a name.
		scene.FailFourAccidents(4);

		Assert.True(scene.Prompt.gameObject.activeSelf);
		Assert.True(scene.Prompt.transform.Find("Highscore").gameObject.activeSelf);
		scene.Prompt.GetComponentInChildren<UIInput>().text = "Ann";
		Click(scene.Prompt.transform.Find("OKButton").gameObject);
		Frames(1);

		Assert.False(scene.Prompt.gameObject.activeSelf);
		Assert.True(scene.List.gameObject.activeSelf);
		List<string> rows = new List<string>();
		foreach (HighScoreListItem item in scene.List.GetComponentsInChildren<HighScoreListItem>())
			rows.Add(item.transform.Find("PositionLabel").GetComponent<UILabel>().text + item.transform.Find("NameLabel").GetComponent<UILabel>().text + item.transform.Find("ScoreLabel").GetComponent<UILabel>().text);
		Assert.Equal(new[] { "1.Bea500", "2.Ann300", "3.Cid100" }, rows);
		// After confirming, the table is written to the high-score save file under the data
		// folder.
		Assert.True(System.IO.File.Exists(DataFolder + "/Highscore/highscore.save"));
	}

	[Fact]
	public void TopTenKeepsTheBestScoresAndRefusesOnesBelowTheTenth()
	{
		// The table starts empty, and GetHighScores returns null for it rather than an empty list.
		Assert.Null(HighScore.GetHighScores());
		// Adding 10 to 100 in steps of ten fills all ten places.
		for (int i = 1; i <= 10; i++) Assert.True(HighScore.AddHighScore("P" + i, i * 10));

		// A score equal to the tenth-best, which is 10 here, is not good enough. Only a strictly
		// higher score qualifies.
		Assert.False(HighScore.IsResultGoodEnoughForHighScoreList(10));
		Assert.True(HighScore.IsResultGoodEnoughForHighScoreList(11));
		Assert.False(HighScore.AddHighScore("Low", 9));
		// Adding 1000 pushes out the lowest entry of 10. The list stays at ten entries, with 1000
		// first and 20 last.
		Assert.True(HighScore.AddHighScore("Top", 1000));

		List<Pair<string, int>> scores = HighScore.GetHighScores();
		Assert.Equal(10, scores.Count);
		Assert.Equal("Top", scores[0].First);
		Assert.Equal(20, scores[9].Second);
	}

	// ---- 2. mission start ----

	static readonly System.Reflection.FieldInfo SelectionIndicator = typeof(Unit).GetField("selectionIndicator", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

	/// A truck prefab as the game loads it: collider, FireTruck and the model child its texture goes on.
	static FireTruck TruckPrefab(string path, string name)
	{
		// VehicleConfig is registered only when no instance is reachable, so calling this twice in
		// one test reuses it.
		if (VehicleConfig.Instance == null)
			PlayerLoop.RegisterAsset("Scriptable Objects/VehicleConfig", ScriptableObject.CreateInstance<VehicleConfig>());
		GameObject truck = PlayerLoop.CreatePrefab(path, name);
		// The collider is 2 by 2 by 6. The collider-less test removes it again from the loaded
		// prefab.
		truck.AddComponent<BoxCollider>().size = new Vector3(2, 2, 6);
		FireTruck script = truck.AddComponent<FireTruck>();
		SelectionIndicator.SetValue(script, Field<Transform>(truck, "SelectionIndicator").gameObject);
		// The mission-start test expects the engine's paint texture on this FireEngine child's
		// material.
		Field<MeshRenderer>(truck, "FireEngine");
		return script;
	}

	/// A campaign with a bought fire engine crewed by a firefighter, and the truck and crew prefabs;
	/// the engine's paint is a blank placeholder texture.
	static Vehicle CrewedEngine(Texture2D paint)
	{
		// The paint texture is registered before the truck prefab, and the spawn test checks it by
		// reference.
		PlayerLoop.RegisterAsset("Textures/Vehicles/DE/FireEngine/striping01", paint);
		TruckPrefab("ActionMode/Vehicles/DE/VEH001", "VEH001").maxSpeed = 10f;
		NewCampaign(0);
		HireAll();
		Vehicle engine = Buy("VEH001");
		// The crew is the first male firefighter on the roster. If there is none, List.Find
		// returns null and null is added.
		engine.CharactersIn.Add(AssetController.Instance.PlayersCharacters.Find(c => c.CurrentProfession == Character.Profession.Firefighter && c.Sex == "male"));
		// Only one character prefab is supplied, so every crew member spawns as this Fireman.
		PrefabHolder.Instance.actionmodeCharacterPrefabs = new[] { Prefab("CHAR014").AddComponent<Fireman>() };
		Unit.moveCommandEffect = new GameObject("MoveEffect").AddComponent<ParticleSystem>();
		return engine;
	}

	static void EntryAndDriveTo()
	{
		DispatchedCreator creator = Object.FindObjectOfType<DispatchedCreator>();
		creator.enterExitPoints.Add(Child(null, "Entry").transform);
		Transform drive = Child(null, "DriveTo").transform;
		// The entry is at the origin and the drive-to point is 20 units along z. The spawn test
		// checks that the truck appears within one unit of the origin.
		drive.position = new Vector3(0, 0, 20);
		creator.driveToPoints.Add(drive);
	}

	[Fact]
	public void DispatchedTruckAndCrewAppearAtTheEntryOncePlayIsResumedFromTheBeginInfo()
	{
		Texture2D paint = new Texture2D(4, 4);
		DispatchData.Instance.Vehicles.Add(CrewedEngine(paint));
		Character crew = DispatchData.Instance.Vehicles[0].CharactersIn[0];
		MissionScene scene = new MissionScene("highway01_01");
		EntryAndDriveTo();
		GameObject info = Child(null, "MissionBeginInfo");
		Ui<UILabel>(info, "labelHeadline");
		Ui<UILabel>(info, "labelDescription");
		Ui<UILabel>(Child(info, "OKButton"), "Label");
		info.AddComponent<MissionBeginInfo>();
		Frames(3);
		// While the begin info is open, time is stopped and no truck exists yet.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Crash on the motorway", info.transform.Find("labelHeadline").GetComponent<UILabel>().text);
		Assert.Null(Object.FindObjectOfType<FireTruck>());

		Click(info.transform.Find("OKButton").gameObject);
		Frames(3);
		Assert.Equal(1f, Time.timeScale);
		// Unity's == reports a destroyed object as null, so this checks that the info object was
		// destroyed by the OK click.
		Assert.True(info == null);
		FireTruck spawned = Assert.Single(Object.FindObjectsOfType<FireTruck>());
		Assert.Equal(DispatchData.Instance.Vehicles[0], spawned.MyVehicle);
		Assert.True(spawned.transform.position.magnitude < 1f);
		Assert.Same(paint, spawned.transform.Find("FireEngine").renderer.material.mainTexture);
		// The truck has six seats. Only the first is filled, with the dispatched crew member held
		// inactive inside, and the rest are null.
		Assert.Equal(6, spawned.FiremenInside.Length);
		Assert.Equal(crew, spawned.FiremenInside[0].MyCharacter);
		Assert.False(spawned.FiremenInside[0].gameObject.activeSelf);
		Assert.Null(spawned.FiremenInside[1]);
	}

	/// A truck prefab without a box collider is spawned at the entry all the same.
	[Fact]
	public void DispatchedTruckWithoutABoxColliderStillAppearsAtTheEntry()
	{
		DispatchData.Instance.Vehicles.Add(CrewedEngine(new Texture2D(4, 4)));
		// The collider is removed from the loaded prefab asset itself, so the spawner sees a
		// prefab without one.
		Object.DestroyImmediate(((GameObject)Resources.Load("ActionMode/Vehicles/DE/VEH001")).GetComponent<BoxCollider>());
		new MissionScene("highway01_01");
		EntryAndDriveTo();
		Frames(3);

		Assert.Single(Object.FindObjectsOfType<FireTruck>());
	}

	/// The action-mode control buttons (floors, support units, pause) as ControlButtons finds them.
	static ControlButtons ControlButtonsObject()
	{
		GameObject go = Child(null, "ControlButtons");
		go.SetActive(false);
		Child(go, "Panel");
		// Each button gets a Background sprite, a Countdown label and a tooltip carrying its own
		// name. SupportFireEngine is the button the support test clicks.
		foreach (string name in new[] { "1", "2", "Roof", "SupportEMS", "SupportFireEngine", "SupportParamedic", "PauseMenuButton" })
		{
			GameObject button = Child(go, name);
			Ui<UISprite>(button, "Background");
			Ui<UILabel>(button, "Countdown");
			button.AddComponent<SetTooltipData>().text = name;
		}
		ControlButtons buttons = go.AddComponent<ControlButtons>();
		go.SetActive(true);
		return buttons;
	}

	[Fact]
	public void SupportUnitCalledDuringTheMissionIsPaidForAndArrivesAfterItsCountdown()
	{
		DispatchData.Instance.Vehicles.Add(CrewedEngine(new Texture2D(4, 4)));
		FireTruck support = TruckPrefab("ActionMode/SupportUnits/Vehicles/DE/SupportFireEngine", "SupportFireEngine");
		// This id ties the support prefab to catalogue vehicle VEH012. The arrived truck is later
		// found by that id.
		support.supportVehicleId = "VEH012";
		PlayerLoop.CreatePrefab("ActionMode/SupportUnits/FiremanVolunteer", "FiremanVolunteer").AddComponent<Fireman>();
		GameObject card = Prefab("SupportUnitCard");
		card.AddComponent<SupportUnitPanelItem>();
		Field<UILabel>(card, "Label");
		Field<Transform>(card, "Picture");
		MissionScene scene = new MissionScene("highway01_01");
		Ui<Patient>(scene.Accident.gameObject, "Trapped");
		EntryAndDriveTo();
		SupportUnitPanel panel = Ui<SupportUnitPanel>(null, "SupportUnitPanel");
		panel.locationOfGuiItem = "Test/SupportUnitCard";
		Transform cards = Child(panel.gameObject, "Panel").transform;
		GameObject call = ControlButtonsObject().transform.Find("SupportFireEngine").gameObject;
		Frames(2);
		// Twelve seconds of play pass before the call, with the trapped patient keeping the
		// mission open.
		PlayerLoop.Run(12, 1f);

		Click(call);
		Frames(1);
		// The call is charged straight away as a support cost of 1500.
		Assert.Equal(1500, SupportUnitCreator.Instance.GetSupportUnitsTotalCost());
		Assert.StartsWith("0:", Assert.Single(cards.GetComponentsInChildren<SupportUnitPanelItem>()).GetComponentInChildren<UILabel>().text);
		// The countdown reads 0:19. The support truck is therefore not there after 19 steps but is
		// after 2 more.
		Assert.Equal("0:19", call.GetComponentInChildren<UILabel>().text);
		PlayerLoop.Run(19, 1f);
		Assert.Single(Object.FindObjectsOfType<FireTruck>());

		PlayerLoop.Run(2, 1f);
		FireTruck[] trucks = Object.FindObjectsOfType<FireTruck>();
		Assert.Equal(2, trucks.Length);
		FireTruck arrived = System.Array.Find(trucks, t => t.MyVehicle.Id == "VEH012");
		Assert.True(arrived.MyVehicle.IsSupportUnit);
		Assert.Equal(6, arrived.FiremenInside.Length);
		// Every seat of the support truck is filled with a clone of the volunteer prefab, not with
		// dispatched crew.
		Assert.All(arrived.FiremenInside, f => Assert.Equal("FiremanVolunteer(Clone)", f.name));
	}

	// ---- 4. free play: the station ----

	/// The free-play roster panel the vehicle cards add to.
	static AssemblyRoster RosterObject()
	{
		GameObject go = Child(null, "AssemblyRoster");
		go.SetActive(false);
		GameObject selected = Child(go, "SelectedRoster");
		Ui<UIGrid>(selected, "Personnel");
		Ui<UIGrid>(selected, "Vehicles");
		AssemblyRoster roster = go.AddComponent<AssemblyRoster>();
		roster.dispatchTab = Child(go, "DispatchTab");
		// The dispatch tab has a collider and its own background sprite and label.
		roster.dispatchTab.AddComponent<BoxCollider>();
		Ui<UISlicedSprite>(roster.dispatchTab, "Background");
		Ui<UILabel>(roster.dispatchTab, "Label");
		// The roster vehicle item prefab is registered with Hover and Portrait children for the
		// station test.
		GameObject item = PlayerLoop.CreatePrefab("GUI/RosterVehicleItem", "RosterVehicleItem");
		Field<UISprite>(item, "Hover");
		Field<UITexture>(item, "Portrait");
		go.SetActive(true);
		return roster;
	}

	// The personnel list beside the roster: a section per mod, with the checked profession's crew.
	[Fact]
	public void CrewTakenOffTheRosterReturnsOnlyToTheListOfTheirProfession()
	{
		NewCampaign(0);
		// The mod list is replaced with a single entry, so the personnel list has exactly one
		// section.
		RescueMod.AllRescueMods.Clear();
		RescueMod.AllRescueMods.Add(new RescueMod("Rescue 2013", ""));
		GameObject item = PlayerLoop.CreatePrefab("GUI/UnitListGridItem", "UnitListGridItem");
		item.AddComponent<BoxCollider>();
		Field<UILabel>(item, "Label");
		Field<UISprite>(item, "Hover");
		GameObject rosterItem = PlayerLoop.CreatePrefab("GUI/RosterCharacterItem", "RosterCharacterItem");
		Field<UISprite>(rosterItem, "Hover");
		Field<UITexture>(rosterItem, "Portrait");
		AssemblyRoster roster = RosterObject();
		GameObject content = Child(Child(roster.gameObject, "AssemblyCharacters"), "Content");
		GameObject list = Child(content, "PersonnelList");
		list.AddComponent<UIPanel>();
		Ui<UITable>(list, "PersonnelTable");
		GameObject types = Child(content, "PersonnelType");
		UICheckbox firefighters = Ui<UICheckbox>(types, "Firefighters");
		// Both checkboxes share the same radio root, so only one profession can be checked at a
		// time. Firefighters starts unchecked.
		firefighters.startsChecked = false;
		firefighters.radioButtonRoot = Ui<UICheckbox>(types, "Paramedics").radioButtonRoot = types.transform;
		roster.gameObject.AddComponent<AssemblyCharacters>();
		Frames(1);
		Character paramedic = AssetController.Instance.GetCharacterById("CHAR040");

		// The paramedic goes on the roster while paramedics are shown. The view is switched to
		// firefighters before the paramedic is removed again.
		roster.AddCharacterItem(paramedic);
		Click(firefighters.gameObject);
		Frames(1);
		roster.RemoveCharacterItem(paramedic);
		Frames(1);

		AssemblyCharacterItem[] listed = list.GetComponentsInChildren<AssemblyCharacterItem>(true);
		// The removed paramedic must not appear under firefighters. The listed items are exactly
		// the three firefighters.
		Assert.Equal(3, listed.Length);
		Assert.All(listed, listItem => Assert.Equal(Character.Profession.Firefighter, listItem.MyCharacter.CurrentProfession));
	}

	[Fact]
	public void FreePlayTruckAndCrewLeaveTheStationSlotAndComeBackFromTheMap()
	{
		Vehicle engine = CrewedEngine(new Texture2D(4, 4));
		Character crew = engine.CharactersIn[0];
		PrefabHolder.Instance.vehicleModelPrefabs = new[] { Prefab("FireEngine") };
		SoundManagerPrefab();
		ActionLogObject();
		new GameObject("MainCamera", typeof(Camera)).AddComponent<maxCamera>().enabled = false;
		// The engine starts on the station and its crew starts as on a mission.
		FreePlayController.Instance.VehicleRoster.Add(engine, FreePlayController.RosterStatus.OnStation);
		FreePlayController.Instance.CharacterRoster.Add(crew, FreePlayController.RosterStatus.OnMission);
		GameObject slot = Child(null, "Slot");
		// The slot's exit is 10 units along local z. The map's entry point is a trigger box
		// centred 30 units out, measuring 10 by 4 by 10.
		Child(slot, "Exit").transform.localPosition = new Vector3(0, 0, 10);
		slot.AddComponent<VehicleEnterPoint>().door = Child(slot, "Door");
		Ui<FreeplayStationManager>(null, "FreeplayStationManager");
		GameObject map = Child(null, "EnterExitPoint");
		map.transform.position = new Vector3(0, 0, 30);
		BoxCollider area = map.AddComponent<BoxCollider>();
		area.isTrigger = true;
		area.size = new Vector3(10, 4, 10);
		map.AddComponent<EnterExitPoint>();
		VehicleGridStationItem card = Ui<VehicleGridStationItem>(null, "VehicleCard");
		card.manageButton = Child(card.gameObject, "Manage");
		card.CurrentVehicle = engine;
		Frames(1);

		RosterObject().AddVehicleItem(engine);
		// Adding the vehicle to the roster places a model clone in the slot and marks the slot as
		// not available.
		Assert.NotNull(slot.transform.Find("FireEngine(Clone)"));
		Assert.False(slot.GetComponent<VehicleEnterPoint>().Available);

		Click(card.manageButton);
		Frames(2);
		// Manage spawns one truck carrying the crew. The model leaves the slot and the vehicle's
		// status becomes OnMission.
		FireTruck truck = Assert.Single(Object.FindObjectsOfType<FireTruck>());
		Assert.Equal(crew, truck.FiremenInside[0].MyCharacter);
		Assert.Null(slot.transform.Find("FireEngine(Clone)"));
		Assert.Equal(FreePlayController.RosterStatus.OnMission, FreePlayController.Instance.VehicleRoster[engine]);

		truck.SendCommand(Unit.CommandType.ReturnToStation, new Unit.CommandParameter(truck.transform.position, truck.gameObject));
		// After the return command, 200 frames pass for the truck to reach the entry point.
		Frames(200);
		// Once the truck is back, it is removed and its model returns to the slot. Both the
		// vehicle and its crew are then OnStation.
		Assert.Empty(Object.FindObjectsOfType<FireTruck>());
		Assert.NotNull(slot.transform.Find("FireEngine(Clone)"));
		Assert.Equal(FreePlayController.RosterStatus.OnStation, FreePlayController.Instance.VehicleRoster[engine]);
		Assert.Equal(FreePlayController.RosterStatus.OnStation, FreePlayController.Instance.CharacterRoster[crew]);
	}
}
