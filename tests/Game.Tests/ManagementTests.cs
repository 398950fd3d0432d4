/*
 * Drives management mode through the engine's frame loop. The constructor registers the shared
 * assets and prefabs that management code looks up by path or through singletons, then starts a
 * new game. Each test then adjusts player data, optionally hires crew, and calls Station, which
 * loads a scene whose objects BuildStation creates. The helpers Child, Ui, Labels and Set build
 * named UI hierarchies for the menus each test adds. ClickAt, Keys and Click feed input between
 * frames, and assertions read state back through AssetController, the grid, the rooms and label
 * texts. A prefab or menu must exist before the frame that instantiates or opens it.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// Management mode - rooms, props, personnel, vehicles, time and economy, staff in the
/// station, scripted events, magazine and help; hosted as the management scene joins them.
public class ManagementTests : EngineTest
{
	/// <summary>
	/// Layer of the station wall. The pathfinding mask is built as 1 &lt;&lt; 9 = 512, so only
	/// colliders on this layer block grid nodes; the ground, door and fireman colliders stay on the
	/// default layer 0.
	/// </summary>
	const int WallLayer = 9;
	/// <summary>
	/// Set only when BuildStation runs inside Station; null in tests that never load the scene,
	/// such as the ambulance and vehicle-card tests.
	/// </summary>
	ManagementModeManager _manager;
	/// <summary>
	/// Assigned here and again in BuildStation, so the prop, character and vehicle prefab lists are
	/// written to the PrefabHolder instance that is current when the scene is built.
	/// </summary>
	PrefabHolder _holder;
	GUIHelper _gui;

	/// <summary>
	/// Runs after EngineTest's constructor has reset the loop and created a fresh data folder, so
	/// every test rebuilds these assets on a clean engine.
	/// </summary>
	public ManagementTests()
	{
		// The assertions compare English texts such as "Coffee machine", "Max Wagner" and "Placing
		// props", which need this language.
		Language.SwitchLanguage(LanguageCode.EN);
		// Registered under this resource path so that code asking for the PrefabHolder by path
		// receives this object.
		PlayerLoop.CreatePrefab("System/PrefabHolder", "PrefabHolder").AddComponent<PrefabHolder>();
		// GUIHelper and EventHolder keep their first asset over the engine resets.
		if (GUIHelper.Instance == null)
			PlayerLoop.RegisterAsset("Scriptable Objects/GUIHelper", ScriptableObject.CreateInstance<GUIHelper>());
		_gui = GUIHelper.Instance;
		// Index 0 is the management-mode atlas; the vehicle-card test assigns it to its slot
		// sprite.
		_gui.atlases = System.Array.ConvertAll(new string[] { "ManagementModeAtlas", "ArticleAtlas", "HelpTopicAtlas" }, name => PlayerLoop.CreatePrefab("Tests/" + name, name).AddComponent<UIAtlas>());
		if (EventHolder.Instance == null)
			PlayerLoop.RegisterAsset("Scriptable Objects/EventHolder", ScriptableObject.CreateInstance<EventHolder>());
		// Called on every test, including when the EventHolder asset kept from an earlier test is
		// reused.
		EventHolder.Instance.Create();
		// Each vehicle model gets two striping textures. The vehicle test steps from the first to
		// "striping02" and back with the Next and Prev buttons.
		foreach (string model in new string[] { "FireEngine", "Ambulance" })
		{
			PlayerLoop.RegisterAsset("Textures/Vehicles/DE/" + model + "/striping01", new Texture2D(4, 4));
			PlayerLoop.RegisterAsset("Textures/Vehicles/DE/" + model + "/striping02", new Texture2D(4, 4));
		}
		// The controller is reset before the new game starts, so hires, funds and vehicles from
		// the previous test do not carry over.
		AssetController.Instance.ResetAssetController();
		AssetController.Instance.StartNewGame();
		_holder = PrefabHolder.Instance;
		// Help starts off; the magazine test turns it on through the help checkbox before it
		// expects any prompt.
		PlayerData.HelpState = false;
		// Message window prefab. Several tests detect a refusal or notice by finding a
		// MessageWindow instance in the scene.
		GameObject window = PlayerLoop.CreatePrefab("Tests/MessageWindow", "MessageWindow");
		window.AddComponent<UIAnchor>();
		MessageWindow message = window.AddComponent<MessageWindow>();
		message.background = Ui<UISlicedSprite>(window, "Background");
		message.button = Child(window, "Ok");
		// Fills every UILabel field still unset after background and button are assigned,
		// including messageLabel, which the barbecue test reads.
		Labels(message);
		_gui.messageWindowPrefab = window;
		GameObject text = PlayerLoop.CreatePrefab("Tests/FloatingText", "FloatingText");
		Ui<UILabel>(text, "Label");
		_gui.floatingTextPrefab = text;
		text.AddComponent<FloatingText>();
		// Confirm dialog with Buttons/ButtonOK and ButtonCancel. The dismiss and sell tests find
		// "ButtonOK" by name to confirm, and take its absence to mean no confirmation was asked.
		GameObject confirm = PlayerLoop.CreatePrefab("Tests/ConfirmDialog", "ConfirmDialog");
		GameObject buttons = Child(confirm, "Buttons");
		Ui<UILabel>(Child(buttons, "ButtonOK"), "Label");
		Ui<UILabel>(Child(buttons, "ButtonCancel"), "Label");
		Ui<UILabel>(Child(confirm, "Headline"), "Label");
		Ui<UILabel>(confirm, "LabelMessage");
		_gui.confirmDialogPrefab = confirm;
		confirm.AddComponent<ConfirmDialog>();
		PlayerLoop.CreatePrefab("ManagementMode/RecruitmentPool", "RecruitmentPool").AddComponent<RecruitmentPool>();
		// The sound manager gets one named entry per UI sound the code plays. Each entry's clip
		// object is a child carrying an AudioSource.
		SoundManager sound = PlayerLoop.CreatePrefab("GUI/_SoundManager", "_SoundManager").AddComponent<SoundManager>();
		List<SoundManager.NamedSound> sounds = new List<SoundManager.NamedSound>();
		foreach (string name in new string[] { "propPlanted", "propRotated", "promotion", "actionlogError", "actionlogNotice", "buttonclick" })
		{
			SoundManager.NamedSound named = new SoundManager.NamedSound();
			named.name = name;
			named.clipGo = Child(sound.gameObject, name);
			named.clipGo.AddComponent<AudioSource>();
			sounds.Add(named);
		}
		// The same array backs the UI sounds, music tracks and ambient tracks.
		sound.uiSounds = sound.musicTracks = sound.ambientTracks = sounds.ToArray();
	}

	/// <summary>
	/// Writes a field by name through reflection. It climbs BaseType because Type.GetField does not
	/// return private fields declared on a base class. If the name matches no field on any level,
	/// info stays null and SetValue throws a NullReferenceException.
	/// </summary>
	static void Set(object target, string field, object value)
	{
		System.Type type = target.GetType();
		FieldInfo info = null;
		while (info == null && type != null)
		{
			info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			type = type.BaseType;
		}
		info.SetValue(target, value);
	}

	// Gives every unset public UILabel field of the component a label child of its own.
	static void Labels(Component component)
	{
		// GetFields() without binding flags returns only public fields, so private UILabel fields
		// are left alone.
		foreach (FieldInfo field in component.GetType().GetFields())
		{
			// The child is named after the field (for example nameLabel), so tests and hierarchy
			// lookups can find it under that name. Fields that are already assigned keep their own
			// label.
			if (field.FieldType == typeof(UILabel) && field.GetValue(component) == null)
				field.SetValue(component, Ui<UILabel>(component.gameObject, field.Name));
		}
	}

	/// <summary>
	/// With a null parent the object stays at the scene root; otherwise it is parented under the
	/// given object.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// Shorthand for a named child carrying a single component of type T, which is returned.
	/// </summary>
	static T Ui<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}

	// A prop prefab as PrefabHolder lists it: a one-cell grid object with a starting point for the
	// character's animation.
	StationGridObject PropPrefab(string id, StationRoom.Area area)
	{
		// Only the gym and canteen flags are set, so a prop made for any other area belongs to no
		// area at all.
		GameObject prefab = PlayerLoop.CreatePrefab("Tests/" + id, id);
		StationGridObject grid = prefab.AddComponent<StationGridObject>();
		grid.areas = new StationGridObject.AreaField();
		grid.areas.gym = area == StationRoom.Area.Gym;
		grid.areas.canteen = area == StationRoom.Area.Canteen;
		// The character stands on the free cell in front of the prop.
		AnimationStartingPoint point = Child(prefab, "AnimationStartingPoint").AddComponent<AnimationStartingPoint>();
		// One unit along z from the prop's origin, which is the neighbouring cell. The walk test
		// waits until the fireman stands within 0.01 of this point.
		point.transform.localPosition = new Vector3(0f, 0f, 1f);
		// The walk test checks that this clip is enabled on the fireman's Animation while he
		// stands at the point.
		point.usingAnimations = new string[] { "fireman_mm_use" };
		// Starting animations, ending animations and reaction animation names share one empty
		// array.
		point.startingAnimations = point.endingAnimations = point.reactAnimationName = new string[0];
		return grid;
	}

	/// <summary>
	/// Character prefab carrying the movement, animator and selection components plus the named
	/// child objects (pelvis renderer, name position, camera anchor) that station code and tests
	/// look up.
	/// </summary>
	FiremanOnStation FiremanPrefab()
	{
		GameObject prefab = PlayerLoop.CreatePrefab("Tests/Fireman", "Fireman");
		prefab.AddComponent<Animation>();
		prefab.AddComponent<MoveFiremanInStation>();
		prefab.AddComponent<MMFiremanAnimator>();
		Child(prefab, "Fireman_Pelvis").AddComponent<MeshRenderer>();
		Child(prefab, "FloatingNamePosition");
		Child(prefab, "CameraAnchor");
		// A 0.8 by 2 collider around the origin, so ClickAt on the fireman's own position has
		// something to hit.
		prefab.AddComponent<BoxCollider>().size = new Vector3(0.8f, 2f, 0.8f);
		FiremanOnStation fireman = prefab.AddComponent<FiremanOnStation>();
		// selectionIndicator is set through Set, which can also reach non-public fields declared
		// on a base class.
		Set(fireman, "selectionIndicator", Child(prefab, "SelectionIndicator"));
		return fireman;
	}

	// Loads the management scene, built as below, with the given crew hired first.
	void Station(params string[] crew)
	{
		foreach (string id in crew)
			AssetController.Instance.HireCharacter(AssetController.Instance.GetCharacterById(id), true, true);
		PlayerLoop.RegisterScene("3_ManagementMode", BuildStation);
		Application.LoadLevel("3_ManagementMode");
		Frames(3);
	}

	// The station scene: a 12 x 4 grid of 1-unit cells with a Canteen (west, a coffee machine
	// placed in it) and a Gym (east) split by a wall with a door, two vehicle slots, the UI with
	// its pause menu, the ticker, the command system and the AssetManager.
	void BuildStation()
	{
		// Read again because this runs inside the scene load, after the constructor.
		_holder = PrefabHolder.Instance;
		// Order matters: index 1 is the coffee machine, which is instantiated below as the
		// pre-placed prop. The gym bike is the only Gym prop; the others are Canteen props.
		_holder.propPrefabs = new StationGridObject[] { PropPrefab("PROP_GYMBIKE01", StationRoom.Area.Gym), PropPrefab("PROP_COFFEEMACHINE01", StationRoom.Area.Canteen),
			PropPrefab("PROP_SOFA01", StationRoom.Area.Canteen), PropPrefab("PROP_PRESSUREWASHER01", StationRoom.Area.Canteen) };
		FiremanOnStation fireman = FiremanPrefab();
		// The same fireman prefab fills both character-prefab entries.
		_holder.managementModeCharacterPrefabs = new FiremanOnStation[] { fireman, fireman };
		_holder.vehicleModelPrefabs = new GameObject[] { PlayerLoop.CreatePrefab("Tests/FireEngine", "FireEngine"), PlayerLoop.CreatePrefab("Tests/Ambulance", "Ambulance") };
		foreach (GameObject model in _holder.vehicleModelPrefabs)
			model.AddComponent<MeshRenderer>();

		// Tagged MainCamera so Camera.main returns it. At height 20 and rotated 90° about x, it
		// looks straight down, so ClickAt's WorldToScreenPoint maps a ground point such as (-2.5,
		// 0, 0.5) to a screen point above it.
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(0f, 20f, 0f);
		cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		GameObject ui = new GameObject("UI Root");
		ui.AddComponent<UIRoot>();
		// The variable now refers to the UI camera child. It is used below as uiCameraObject and
		// as the parent of the event dialog, pause menu and GUI camera.
		ui = Child(ui, "Camera");
		ui.AddComponent<Camera>();
		ui.AddComponent<UICamera>();

		// The pathfinding object is activated only at the end of this block, once the grid size,
		// collision mask, wall and door all exist.
		GameObject astar = new GameObject("A*");
		astar.SetActive(false);
		AstarPath path = astar.AddComponent<AstarPath>();
		// 12 by 4 nodes. The tests address node centres at half-unit coordinates, from the
		// canteen's (-4.5, -0.5) to the gym's (4.5, 0.5).
		path.astarData.gridGraph.width = 12;
		path.astarData.gridGraph.depth = 4;
		path.astarData.gridGraph.collisionMask = 1 << WallLayer;
		GameObject wall = new GameObject("Wall");
		wall.layer = WallLayer;
		// The wall is 0.8 wide and 4 deep, centred on the column at x 0.5, and covers the grid's
		// depth. The walk test treats any position within 0.4 of x 0.5 outside z -1..0 as passing
		// through it.
		wall.transform.position = new Vector3(0.5f, 1f, 0f);
		wall.AddComponent<BoxCollider>().size = new Vector3(0.8f, 2f, 4f);
		// The door sits on the wall column at z -0.5. The rooms test asserts that this node is
		// free, and the walk test allows crossing only between z -1 and 0.
		GameObject door = new GameObject("Door");
		door.transform.position = new Vector3(0.5f, 0f, -0.5f);
		door.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.5f, 0.8f);
		door.AddComponent<WalkableSetter>();
		astar.SetActive(true);

		GameObject station = new GameObject("FireStation");
		// Each room's ground is 5 units wide, centred on its x. The canteen spans x -5.5..-0.5 and
		// the gym x 1..6, which places the node at (-4.5, 0, 0.5) in the canteen and the one at
		// (4.5, 0, 0.5) in the gym.
		Room(station, "Canteen", StationRoom.Area.Canteen, -3f);
		Room(station, "Gym", StationRoom.Area.Gym, 3.5f);
		GameObject grid = new GameObject("StationGrid");
		grid.AddComponent<StationGrid>().roomIconPrefab = RoomIconPrefab();
		// Two vehicle slots. The vehicle test expects exactly two occupied after three purchase
		// clicks.
		GameObject slots = Child(station, "vehicleslots");
		Child(slots, "slot1").AddComponent<VehicleSlot>();
		Child(slots, "slot2").AddComponent<VehicleSlot>();
		Child(new GameObject("Vehiclebay"), "washingslot");
		// Spawn point for characters, inside the canteen ground.
		Child(station, "CharacterCreationPoint").transform.position = new Vector3(-4f, 0f, 1f);
		// The pre-placed coffee machine is renamed to drop the "(Clone)" suffix that Instantiate
		// adds. Tests later find a station prop under this name and see its cell (-4.5, -0.5) as
		// occupied.
		GameObject coffee = Object.Instantiate(_holder.propPrefabs[1].gameObject) as GameObject;
		coffee.name = "PROP_COFFEEMACHINE01";
		coffee.transform.position = new Vector3(-4.5f, 0f, -0.5f);
		new GameObject("PrePlacedProps").AddComponent<PrePlacedPropManager>();
		// The GUI manager stays inactive while its dialog and 3D view are wired, and is activated
		// once they are complete.
		GameObject gui = new GameObject("ManagementModeGUI");
		gui.SetActive(false);
		ManagementModeGUIManager guiManager = gui.AddComponent<ManagementModeGUIManager>();
		guiManager.uiCameraObject = ui;
		// Event dialog children are found by path in the event test, for example "Headline" and
		// "Button2/Label".
		guiManager.eventDialog = Child(ui, "EventDialog");
		foreach (string name in new string[] { "Headline", "Description" })
			Ui<UILabel>(guiManager.eventDialog, name);
		foreach (string name in new string[] { "Button1", "Button2" })
			Ui<UILabel>(Child(guiManager.eventDialog, name), "Label");
		Child(guiManager.eventDialog, "Character1");
		Child(guiManager.eventDialog, "Character2");
		guiManager.eventDialog.SetActive(false);
		guiManager.view3D = Child(gui, "_3DView");
		guiManager.view3D.SetActive(false);
		Child(guiManager.view3D, "RenderTargetSpawnPoint");
		Child(guiManager.view3D, "Container");
		Child(guiManager.view3D, "3DViewCamera").AddComponent<Camera>();
		Child(ui, "GUICamera").AddComponent<Camera>();
		View3D view = guiManager.view3D.AddComponent<View3D>();
		view.displayType = View3D.DisplayType.Viewport;
		view.orbitEnabled = view.mouseZoomEnabled = false;
		gui.SetActive(true);
		new GameObject("RoomIcons").AddComponent<RoomIconHandler>();
		// Count label under RoomIcons, looked up by name.
		Ui<UILabel>(GameObject.Find("RoomIcons"), "Count");

		// The pause menu stays inactive until every button field is filled.
		GameObject pauseObject = Child(ui, "PauseMenu");
		pauseObject.SetActive(false);
		PauseMenu pause = pauseObject.AddComponent<PauseMenu>();
		pause.pauseMenu = Child(pause.gameObject, "Menu");
		// Same scene name that Station registers and loads.
		pause.pathToManagementMode = "3_ManagementMode";
		foreach (string button in new string[] { "ButtonResumeGame", "ButtonSettings", "ButtonHelp", "ButtonSaveGame", "ButtonAbandonMission", "ButtonQuit", "ButtonBackToMainMenu", "ButtonMissionBriefing", "ButtonLoadGame" })
		{
			GameObject go = Child(pause.gameObject, button);
			Ui<UILabel>(go, "Label");
			// Each button name must match a public PauseMenu field. GetField returns null for a
			// name that is not one, and SetValue then throws.
			typeof(PauseMenu).GetField(button).SetValue(pause, go);
		}
		pause.gameObject.SetActive(true);
		new GameObject("PropPlacement").AddComponent<PropPlacement>();
		GameObject commands = new GameObject("_CommandSystem");
		commands.AddComponent<MMCommandSystem>();
		new GameObject("_Ticker").AddComponent<Ticker>();
		ActionLog log = new GameObject("_ActionLog").AddComponent<ActionLog>();
		// LastLogLine reads the action log's lines as the UILabel children of this panel.
		log.logPanel = log.gameObject.AddComponent<UIPanel>();
		log.labelPrefab = PlayerLoop.CreatePrefab("Tests/LogLine", "LogLine").AddComponent<UILabel>();
		// The manager's object stays inactive until fireStation and commandSystem are set, then
		// wakes with both assigned.
		GameObject assets = new GameObject("AssetManager");
		assets.SetActive(false);
		_manager = assets.AddComponent<ManagementModeManager>();
		_manager.fireStation = station;
		_manager.commandSystem = commands;
		assets.SetActive(true);
	}

	/// <summary>
	/// Simulates a click at a world point. The pointer moves, the button goes down and the button
	/// goes up on three separate frames, so each change is seen by its own frame step.
	/// </summary>
	static void ClickAt(Vector3 world)
	{
		PlayerLoop.SetMousePosition(Camera.main.WorldToScreenPoint(world));
		Frames(1);
		PlayerLoop.SetMouseButton(0, true);
		Frames(1);
		PlayerLoop.SetMouseButton(0, false);
		Frames(1);
	}

	/// <summary>
	/// All keys are pressed in one frame and released in the next, which is how chords such as
	/// Shift+Ctrl+K are sent.
	/// </summary>
	static void Keys(params KeyCode[] keys)
	{
		foreach (KeyCode key in keys) PlayerLoop.PressKey(key);
		Frames(1);
		foreach (KeyCode key in keys) PlayerLoop.ReleaseKey(key);
		Frames(1);
	}

	/// <summary>
	/// Uses the object's UIEventListener click delegate when one is registered; otherwise sends
	/// OnClick to the object's components.
	/// </summary>
	static void Click(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener != null && listener.onClick != null) listener.onClick(go);
		else go.SendMessage("OnClick");
	}

	/// <summary>
	/// The room object and its ground are both placed at x in world space. The ground collider (5 ×
	/// 0.1 × 4) is what grid nodes are matched against. The area type is set last, after the
	/// Available and Unavailable children exist.
	/// </summary>
	static void Room(GameObject station, string name, StationRoom.Area area, float x)
	{
		GameObject go = Child(station, name);
		go.transform.position = new Vector3(x, 0f, 0f);
		Child(go, "Available");
		Child(go, "Unavailable");
		GameObject ground = Child(go, "ground");
		ground.transform.position = new Vector3(x, 0f, 0f);
		ground.AddComponent<BoxCollider>().size = new Vector3(5f, 0.1f, 4f);
		go.AddComponent<StationRoom>()._areaType = area;
	}

	/// <summary>
	/// The rooms test reads the first UILabel of an icon (the Slots label, e.g. "0/1") and its
	/// first UISprite's spriteName (e.g. "room_gym_na").
	/// </summary>
	static GameObject RoomIconPrefab()
	{
		GameObject prefab = PlayerLoop.CreatePrefab("Tests/RoomIcon", "RoomIcon");
		Child(prefab, "Picture");
		Ui<UILabel>(prefab, "Slots");
		Ui<UISlicedSprite>(prefab, "background");
		prefab.AddComponent<RoomIcon>();
		return prefab;
	}

	// ---- 1. rooms ----

	[Fact]
	public void StationGridMarksRoomsAndRoomIconsShowTheirSlots()
	{
		// Raises the player to rank 1 before entering. Without this call, the first-visit test
		// sees the entry itself promote to 1.
		AssetController.Instance.CurrentPlayerData.IncreaseExperienceLevel();
		Station();
		StationRoom canteen = StationRoom.GetRoomByName("Canteen");
		StationRoom gym = StationRoom.GetRoomByName("Gym");
		Assert.Same(canteen, StationGrid.Instance.RoomOfNode(StationGrid.Instance.GetNearest(new Vector3(-4.5f, 0f, 0.5f))));
		Assert.Same(gym, StationGrid.Instance.RoomOfNode(StationGrid.Instance.GetNearest(new Vector3(4.5f, 0f, 0.5f))));
		Assert.True(StationGrid.Instance.GetNearest(new Vector3(0.5f, 0f, -0.5f)).IsFree());
		// At rank 1 the gym is unavailable; the rank test expects it to become available at rank
		// 2.
		Assert.False(gym.IsRoomAvailable);
		// The canteen holds one character here, which its icon shows as "0/1".
		Assert.Equal(1f, canteen.GetRoomCapacity());

		RoomIcon canteenIcon = System.Array.Find(Object.FindObjectsOfType<RoomIcon>(), icon => icon.Room == canteen);
		Assert.Equal("0/1", canteenIcon.GetComponentInChildren<UILabel>().text);
		Assert.Equal("room_gym_na", System.Array.Find(Object.FindObjectsOfType<RoomIcon>(), icon => icon.Room == gym).GetComponentInChildren<UISprite>().spriteName);
		// The room-type window is a root object tagged "window", with an Office item and a
		// SetRoomType Ok button. After the icon click, choosing Office and Ok makes the canteen an
		// Office, drops its capacity to 0 and deactivates the window.
		GameObject window = new GameObject("RoomTypes");
		window.tag = "window";
		canteenIcon.SendMessage("OnClick");
		Child(window, "Office").AddComponent<RoomTypeItem>().roomType = StationRoom.Area.Office;
		window.transform.Find("Office").SendMessage("OnClick");
		Child(window, "Ok").AddComponent<SetRoomType>().SendMessage("OnClick");
		Assert.Equal(StationRoom.Area.Office, canteen.CurrentArea);
		Assert.Equal(0f, canteen.GetRoomCapacity());
		Assert.False(window.activeSelf);

		Keys(KeyCode.I);
		Assert.False(canteenIcon.gameObject.activeSelf);
	}

	// ---- 2. prop shop and placement ----

	// The shop window with one tab listing the props of the given area, and the shopping list the
	// placement opens under the UI root.
	PropShop Shop(StationRoom.Area area)
	{
		GameObject go = Child(GameObject.Find("UI Root"), "PropShop");
		go.SetActive(false);
		PropShop shop = go.AddComponent<PropShop>();
		// purchaseButton is the label; tests click its parent, the "Buy" object.
		shop.purchaseButton = Ui<UILabel>(Child(go, "Buy"), "Label");
		Labels(shop);
		shop.detailsImage = Child(go, "Image");
		shop.gridObject = Child(go, "Rooms");
		shop.gridObject.AddComponent<RoomIconGrid>().allAreasLabel = Ui<UILabel>(shop.gridObject, "All");
		shop.propDetails = Child(go, "Details");
		shop.propDetails.AddComponent<PanelToggleTweener>().widgetToUse = Ui<UISprite>(shop.propDetails, "Background");
		// One tab object, named after its area and listing only that area's props.
		PropTable table = Child(go, area.ToString()).AddComponent<PropTable>();
		table.types = new StationRoom.Area[] { area };
		table.table = table.gameObject.AddComponent<UITable>();
		GameObject row = PlayerLoop.CreatePrefab("Tests/PropRow", "PropRow");
		PropTableItem item = row.AddComponent<PropTableItem>();
		Labels(item);
		item.plusButton = Child(row, "Plus");
		item.minusButton = Child(row, "Minus");
		item.newItem = Child(row, "New");
		item.background = Ui<UISprite>(row, "Background");
		item.backgroundPressed = Ui<UISprite>(row, "Pressed");
		table.propItemPrefab = row;
		shop._propTables = new PropTable[] { table };

		// The shopping list shown during placement, found by the name "ShoppingList" in tests.
		GameObject list = Child(GameObject.Find("UI Root"), "ShoppingList");
		list.SetActive(false);
		TablePropItems items = Child(list, "Items").AddComponent<TablePropItems>();
		items.gameObject.AddComponent<UITable>();
		GameObject listRow = PlayerLoop.CreatePrefab("Tests/ListRow", "ListRow");
		listRow.AddComponent<PropItem>();
		// Row amount label starting at "0"; the purchase test reads "2" from it after buying two.
		Ui<UILabel>(listRow, "LabelAmount").text = "0";
		Ui<UILabel>(listRow, "LabelName");
		items.propItem = listRow;
		ShoppingListHelper helper = list.AddComponent<ShoppingListHelper>();
		helper.closeMenu = Child(list, "Close");
		helper.backToShopButton = Child(list, "Back");
		helper.propShop = go;
		PropPlacement.Instance.shoppingList = list;
		go.SetActive(true);
		return shop;
	}

	/// <summary>
	/// Name-label texts of the first table's rows, in list order.
	/// </summary>
	static List<string> Rows(PropShop shop)
	{
		return shop._propTables[0].ItemList.ConvertAll(row => row.GetComponent<PropTableItem>().nameLabel.text);
	}

	[Fact]
	public void PropsAreBoughtWhileTheMoneyLastsAndPlacedOnFreeCellsOfTheirArea()
	{
		AssetController.Instance.CurrentPlayerData.IncreaseExperienceLevel();
		Station();
		// The purchase test expects 100 left after paying 400 for two machines, which means 500
		// remains after this call. With 500 available, a third 200 coffee machine (600 in total)
		// is refused.
		AssetController.Instance.Economy.SubstractFunds(1500f);
		PropShop shop = Shop(StationRoom.Area.Canteen);
		Frames(1);
		Assert.Equal(new string[] { "Coffee machine", "Sofa" }, Rows(shop).ToArray());

		PropTableItem coffee = shop._propTables[0].ItemList[0].GetComponent<PropTableItem>();
		// Three plus-clicks give an amount of 2 and a total of 400. The third click is refused
		// with a message window instead.
		Click(coffee.plusButton);
		Click(coffee.plusButton);
		Click(coffee.plusButton);
		Assert.Equal("2", coffee.amountLabel.text);
		Assert.Equal(400f, shop.GetCurrentTotalPrice());
		Assert.NotNull(Object.FindObjectOfType<MessageWindow>());

		// After buying, placement mode starts and the shopping list shows an amount of 2.
		Click(shop.purchaseButton.transform.parent.gameObject);
		Frames(1);
		Assert.True(PropPlacement.Instance.IsPlacingProp);
		GameObject list = GameObject.Find("ShoppingList");
		Assert.Equal("2", list.GetComponentInChildren<PropItem>().transform.Find("LabelAmount").GetComponent<UILabel>().text);
		int props = AssetController.Instance.StationProps.Count;
		// Neither click places anything: the first cell holds the pre-placed coffee machine, and
		// the second lies in the gym, outside the prop's canteen area.
		ClickAt(new Vector3(-4.5f, 0f, -0.5f));
		ClickAt(new Vector3(4.5f, 0f, 0.5f));
		Assert.Equal(props, AssetController.Instance.StationProps.Count);
		// Two free canteen cells take both machines. Placement then ends and the list closes.
		ClickAt(new Vector3(-2.5f, 0f, 0.5f));
		ClickAt(new Vector3(-1.5f, 0f, 0.5f));

		Assert.Equal(props + 2, AssetController.Instance.StationProps.Count);
		Assert.False(PropPlacement.Instance.IsPlacingProp);
		Assert.False(list.activeSelf);
		// 500 − 2 × 200 = 100. The funds are paid as the props are placed, as the next-but-one
		// test shows nothing paid when placement is refused.
		Assert.Equal(100f, AssetController.Instance.Economy.CheckBalance());
		// props + 1 indexes the second placed machine.
		Assert.Same(StationRoom.GetRoomByName("Canteen"), AssetController.Instance.StationProps[props + 1].Room);
		Assert.False(StationGrid.Instance.GetNearest(new Vector3(-1.5f, 0f, 0.5f)).IsFree());
	}

	// A prop for a room type the station has none of: it is selected with no room icon shown.
	[Fact]
	public void PropForNoRoomOfTheStationIsSelectedWithNoRoomIcons()
	{
		AssetController.Instance.CurrentPlayerData.IncreaseExperienceLevel();
		Station();
		// Once the canteen is turned into an Office, no room of the station has the coffee
		// machine's area.
		StationRoom.GetRoomByName("Canteen").CurrentArea = StationRoom.Area.Office;
		PropShop shop = Shop(StationRoom.Area.Canteen);
		Frames(1);
		Click(shop._propTables[0].ItemList[0].GetComponent<PropTableItem>().plusButton);

		Assert.Equal("Coffee machine", shop.SelectedProp.Name);
		// Every room-area icon under the grid, inactive ones included, is hidden, and so is the
		// "All" label.
		Assert.All(shop.gridObject.GetComponentsInChildren<RoomIconArea>(true), icon => Assert.False(icon.gameObject.activeSelf));
		Assert.False(shop.gridObject.transform.Find("All").gameObject.activeSelf);
	}

	// Funds that ran short after the purchase: the release is refused and nothing is placed or paid.
	[Fact]
	public void PropThatCanNoLongerBePaidIsNotPlaced()
	{
		AssetController.Instance.CurrentPlayerData.IncreaseExperienceLevel();
		Station();
		PropShop shop = Shop(StationRoom.Area.Canteen);
		Frames(1);
		Click(shop._propTables[0].ItemList[0].GetComponent<PropTableItem>().plusButton);
		Click(shop.purchaseButton.transform.parent.gameObject);
		Frames(1);
		// Leaves exactly 50, less than one coffee machine, after the purchase but before it is
		// placed.
		AssetController.Instance.Economy.SubstractFunds(AssetController.Instance.Economy.CheckBalance() - 50f);
		int props = AssetController.Instance.StationProps.Count;
		ClickAt(new Vector3(-2.5f, 0f, 0.5f));

		Assert.Equal(props, AssetController.Instance.StationProps.Count);
		// The clicked cell stays free and the balance stays at 50.
		Assert.True(StationGrid.Instance.GetNearest(new Vector3(-2.5f, 0f, 0.5f)).IsFree());
		Assert.Equal(50f, AssetController.Instance.Economy.CheckBalance());
	}

	// ---- 3. personnel ----

	// The recruitment menu: firefighter, paramedic and vehicle tables with their card prefabs and
	// the details panels they open.
	RecruitmentMenu Recruitment()
	{
		GameObject go = Child(GameObject.Find("UI Root"), "Recruitment");
		go.SetActive(false);
		RecruitmentMenu menu = go.AddComponent<RecruitmentMenu>();
		Labels(menu);
		menu.firefighterTable = Child(go, "Firefighters");
		menu.paramedicTable = Child(go, "Paramedics");
		menu.vehicleTable = Child(go, "Vehicles");
		menu.closeButton = Child(go, "Close");
		menu.rightColumn = Child(go, "Right");
		menu.hirePanel = Child(go, "Hire");
		menu.detailsBackground = Child(go, "Details");
		menu.detailsBackground.AddComponent<PanelToggleTweener>().widgetToUse = Ui<UISprite>(menu.detailsBackground, "Background");

		GameObject card = PlayerLoop.CreatePrefab("Tests/CharacterCard", "CharacterCard");
		Ui<UILabel>(card, "LabelName");
		card.AddComponent<SelectedCharacterCard>();
		menu.characterItemPrefab = card;
		GameObject details = PlayerLoop.CreatePrefab("Tests/RecruitmentDetails", "RecruitmentDetails");
		RecruitmentDetails recruit = details.AddComponent<RecruitmentDetails>();
		Labels(recruit);
		recruit.hireButton = Child(details, "Hire");
		recruit.portrait = Child(details, "Portrait");
		menu.characterDetailsPrefab = details;
		GameObject vehicleCard = PlayerLoop.CreatePrefab("Tests/VehicleCard", "VehicleCard");
		Ui<UILabel>(vehicleCard, "LabelName");
		SelectedVehicleCard vehicle = vehicleCard.AddComponent<SelectedVehicleCard>();
		vehicle.showVehicleNumber = vehicle.useCharacterSlots = false;
		vehicle.newItem = Child(vehicleCard, "New");
		menu.vehicleItemPrefab = vehicleCard;
		GameObject purchase = PlayerLoop.CreatePrefab("Tests/PurchaseDetails", "PurchaseDetails");
		PurchaseDetails buy = purchase.AddComponent<PurchaseDetails>();
		Labels(buy);
		buy.stripingSprite = Ui<UISprite>(purchase, "Striping");
		buy.portrait = Child(purchase, "Portrait");
		buy.purchaseButton = Child(purchase, "Buy");
		buy.infoButton = Child(purchase, "Info");
		buy.stripingPrev = Child(purchase, "Prev");
		buy.stripingNext = Child(purchase, "Next");
		buy.slotPosition = Child(purchase, "Slots").transform;
		buy.slotIconPrefab = PlayerLoop.CreatePrefab("Tests/SlotIcon", "SlotIcon");
		menu.vehicleDetailsPrefab = purchase;
		go.SetActive(true);
		return menu;
	}

	// A roster card as the personnel list shows it, with its assignment menu.
	CharacterInformation RosterCard(Character character)
	{
		GameObject go = Child(GameObject.Find("UI Root"), "CharacterCard");
		go.SetActive(false);
		CharacterInformation card = go.AddComponent<CharacterInformation>();
		Labels(card);
		card.jobList = Child(go, "Jobs").AddComponent<UIPopupList>();
		card.moraleBar = Child(go, "Morale").AddComponent<UISlider>();
		card.portraitObject = Child(go, "Portrait");
		card.buttonDismiss = Child(go, "Dismiss");
		Ui<UILabel>(go, "SkillsLabel");
		Ui<UILabel>(go, "LabelSkill");
		Ui<UILabel>(go, "LabelFitness");
		Child(go, "InfoButton");
		Child(go, "Traits").AddComponent<TraitIconTable>();
		card.assignmentList = Child(go, "Assignments").AddComponent<AssignmentList>();
		GameObject label = PlayerLoop.CreatePrefab("Tests/AssignmentLabel", "AssignmentLabel");
		AssignmentLabel assignment = label.AddComponent<AssignmentLabel>();
		assignment.label = Ui<UILabel>(label, "Label");
		assignment.highlight = Ui<UITiledSprite>(label, "Highlight");
		card.assignmentLabelPrefab = label;
		go.SetActive(true);
		card.CurrentCharacter = character;
		return card;
	}

	/// <summary>
	/// Returns the first label, in GetComponentsInChildren order, whose text starts with the given
	/// text, or null when none does. Inactive children are not searched.
	/// </summary>
	static GameObject Find(Component root, string text)
	{
		foreach (UILabel label in root.GetComponentsInChildren<UILabel>())
		{
			if (label.text.StartsWith(text)) return label.gameObject;
		}
		return null;
	}

	[Fact]
	public void CrewIsHiredFromThePoolAssignedWithinTheSlotsAndDismissedAboveTheMinimum()
	{
		AssetController.Instance.CurrentPlayerData.IncreaseExperienceLevel();
		// Tom (CHAR016) and CHAR048 are hired first. The firefighter pool then holds a single
		// card, for Max (CHAR015).
		Station("CHAR016", "CHAR048");
		RecruitmentMenu menu = Recruitment();
		Frames(1);
		Character max = AssetController.Instance.GetCharacterById("CHAR015");
		GameObject maxCard = menu.firefighterTable.transform.GetChild(0).gameObject;
		Assert.Equal(1, menu.firefighterTable.transform.childCount);
		Click(maxCard);
		RecruitmentDetails details = menu.rightColumn.GetComponentInChildren<RecruitmentDetails>();
		Assert.Equal("Max Wagner", details.nameLabel.text);
		Click(details.hireButton);
		Frames(1);
		Assert.True(max.IsHired);
		// Hiring Max empties the firefighter pool and puts a fireman for him in the station.
		Assert.Equal(0, RecruitmentPool.Instance.GetFiremenAvailableForHiring().Count);
		Assert.NotNull(_manager.GetFiremanObjectByCharacter(max));
		bool empty;
		// This month's salaries are 800 for each of the two first hires plus Max's own salary.
		Assert.Equal(2 * 800f + max.Salary, AssetController.Instance.Economy.GetTransactionData(AssetController.Instance.Time.Month, AssetController.Instance.Time.Year, PlayerEconomy.TransactionType.Salaries, out empty));

		CharacterInformation card = RosterCard(max);
		Frames(1);
		Assert.Equal("Max \"Wags\" Wagner", card.nameLabel.text);
		Assert.NotNull(card.transform.Find("Traits/trait_unmotivated"));
		// The label found is the child "Label"; its parent is the clickable assignment entry.
		Click(Find(card.assignmentList, AssetController.Instance.GetAssignmentName(Character.Assignment.Canteen)).transform.parent.gameObject);
		Assert.Equal(Character.Assignment.Canteen, max.CurrentAssignment);
		Assert.Equal("Canteen", max.CurrentRoom);

		// Dismissing Max asks for confirmation, and OK removes both the hire and his fireman.
		Click(card.buttonDismiss);
		Click(GameObject.Find("ButtonOK"));
		Frames(1);
		Assert.False(max.IsHired);
		Assert.Null(_manager.GetFiremanObjectByCharacter(max));
		card = RosterCard(AssetController.Instance.GetCharacterById("CHAR016"));
		// With only two firefighters left, dismissing Tom opens a message window and no
		// confirmation.
		Click(card.buttonDismiss);
		Assert.Null(GameObject.Find("ButtonOK"));
		Assert.NotNull(Object.FindObjectOfType<MessageWindow>());
	}

	// ---- 4. vehicles ----

	VehicleInformation VehicleCard(Vehicle vehicle)
	{
		GameObject go = Child(GameObject.Find("UI Root"), "VehicleCard");
		VehicleInformation card = go.AddComponent<VehicleInformation>();
		Labels(card);
		card.statusList = Child(go, "Status").AddComponent<UIPopupList>();
		card.portraitObject = Child(go, "Portrait");
		card.buttonSell = Child(go, "Sell");
		card.stripingPicture = Child(go, "Striping");
		card.CurrentVehicle = vehicle;
		Frames(1);
		return card;
	}

	[Fact]
	public void VehiclesAreBoughtWithAPaintSchemeIntoFreeSlotsAndSoldForHalfThePrice()
	{
		AssetController.Instance.CurrentPlayerData.IncreaseExperienceLevel();
		// On the 2,000 that the balance arithmetic below starts from, 402,000 is available.
		AssetController.Instance.Economy.AddFunds(400000f);
		Station();
		RecruitmentMenu menu = Recruitment();
		Frames(1);
		Assert.Equal(new string[] { "Fire engine", "Ambulance" }, System.Array.ConvertAll(menu.vehicleTable.GetComponentsInChildren<SelectedVehicleCard>(), card => card.name));
		Click(menu.vehicleTable.transform.Find("Fire engine").gameObject);
		PurchaseDetails details = menu.rightColumn.GetComponentInChildren<PurchaseDetails>();
		// The fire engine's details show one slot icon per seat, six here.
		Assert.Equal(6, details.slotPosition.childCount);
		Click(details.stripingNext);
		Assert.Equal("striping02", details.stripingSprite.spriteName);
		// Choosing the second paint scheme adds 600 to the price shown.
		Assert.Contains("+ 600", details.priceLabel.text);
		// The first purchase uses scheme 2 and costs 150,600. Prev returns to scheme 1, so the
		// second costs 150,000. The third click adds no vehicle, since both slots are taken.
		Click(details.purchaseButton);
		Click(details.stripingPrev);
		Click(details.purchaseButton);
		Click(details.purchaseButton);

		List<Vehicle> owned = AssetController.Instance.PlayersVehicles;
		Assert.Equal(2, owned.Count);
		Assert.Equal(2, owned[0].Striping);
		// 402,000 − 150,600 − 150,000 = 101,400.
		Assert.Equal(402000f - 150600f - 150000f, AssetController.Instance.Economy.CheckBalance());
		Assert.Equal(2, Object.FindObjectsOfType<VehicleSlot>().Length - System.Array.FindAll(Object.FindObjectsOfType<VehicleSlot>(), slot => slot.IsEmpty).Length);

		VehicleInformation card = VehicleCard(owned[0]);
		Click(card.buttonSell);
		Click(GameObject.Find("ButtonOK"));
		Assert.Single(AssetController.Instance.PlayersVehicles);
		// The sale returns 75,000, half of the 150,000 base price without the paint surcharge, for
		// 176,400.
		Assert.Equal(402000f - 150600f - 150000f + 75000f, AssetController.Instance.Economy.CheckBalance());
		// owned is the live list, so after the sale owned[0] is the remaining vehicle. Selling the
		// last vehicle asks no confirmation and keeps it.
		Click(VehicleCard(owned[0]).buttonSell);
		Assert.Null(GameObject.Find("ButtonOK"));
		Assert.Single(AssetController.Instance.PlayersVehicles);
	}

	[Fact]
	public void AVehicleCardSwitchedToAVehicleWithMoreSeatsShowsASlotForEachSeat()
	{
		GameObject slot = PlayerLoop.CreatePrefab("Tests/Slot", "Slot");
		slot.AddComponent<UISprite>().atlas = _gui.atlases[0];
		GameObject truck = new GameObject("Truck");
		// The truck stays inactive; the card receives only its FireTruck component.
		truck.SetActive(false);
		GameObject go = new GameObject("VehicleCard");
		go.SetActive(false);
		SelectedVehicleCard card = go.AddComponent<SelectedVehicleCard>();
		card.showVehicleNumber = false;
		card.freeSlotPrefab = card.occupiedSlotPrefab = slot;
		card.slotParent = Child(go, "Slots");
		card.fireTruck = truck.AddComponent<FireTruck>();
		// The card is set first to the third vehicle in the list and then to the first one. The
		// slot count asserted below (6) is the first vehicle's seats.
		card.CurrentVehicle = new Vehicle(AssetController.Instance.AllVechicles[2], true, null);
		card.CurrentVehicle = new Vehicle(AssetController.Instance.AllVechicles[0], true, null);
		Frames(1);
		Assert.Equal(6, card.slotParent.transform.childCount);
	}

	// Seats are crewed from the pool of the vehicle's profession: an ambulance offers paramedics only.
	[Fact]
	public void AmbulanceSeatsAreCrewedFromTheParamedicsOnly()
	{
		// These hires, funds and purchase run without loading the station scene.
		foreach (string id in new string[] { "CHAR016", "CHAR040" })
			AssetController.Instance.HireCharacter(AssetController.Instance.GetCharacterById(id), true, true);
		AssetController.Instance.Economy.AddFunds(100000f);
		Vehicle ambulance = AssetController.Instance.BuyVehicle(AssetController.Instance.GetVehicleById("VEH010"));
		new GameObject("UI Root").AddComponent<Camera>().gameObject.AddComponent<UICamera>();
		GameObject dispatch = new GameObject("DispatchMode");
		// The dispatch manager stays inactive until its prefabs and grid are assigned.
		dispatch.SetActive(false);
		DispatchModeManager manager = dispatch.AddComponent<DispatchModeManager>();
		GameObject details = manager.vehicleDetailsWindowPrefab = PlayerLoop.CreatePrefab("Tests/VehicleDetails", "VehicleDetails");
		GameObject frame = PlayerLoop.CreatePrefab("Tests/CharacterFrame", "CharacterFrame");
		Ui<UISprite>(frame, "Frame");
		Child(frame, "PortraitPosition");
		VehicleDetailsPanel panel = details.AddComponent<VehicleDetailsPanel>();
		panel.characterFramePrefab = frame;
		Labels(panel);
		panel.firstCharacterPortraitPosition = Child(details, "Seats").transform;
		panel.allCharactersPortraitPosition = Child(details, "Pool").transform;
		panel.portrait = Child(details, "Portrait");
		panel.button = Child(details, "Dispatch");
		panel.closeButton = Child(details, "Close");
		VehicleGrid grid = Ui<VehicleGrid>(dispatch, "Grid");
		grid.gameObject.AddComponent<UIGrid>();
		grid.gridItemPrefab = PlayerLoop.CreatePrefab("Tests/VehicleGridItem", "VehicleGridItem");
		grid.gridItemPrefab.AddComponent<VehicleGridItem>();
		dispatch.SetActive(true);
		Frames(1);
		// What entering dispatch mode does: the grid of own vehicles and the crew by profession.
		grid.SetGridItems();
		// SetAvailableCharacters is non-public and is invoked through reflection; GetMethod
		// returns null if no such method exists, and Invoke then throws.
		typeof(DispatchModeManager).GetMethod("SetAvailableCharacters", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(manager, null);

		Click(grid.GetComponentInChildren<VehicleGridItem>().gameObject);
		panel = Object.FindObjectOfType<VehicleDetailsPanel>();
		List<string> pool = new List<string>();
		// Pool entries are named after the characters; only RichterPaul (CHAR040) is offered for
		// the ambulance, and not Tom.
		foreach (Transform slot in panel.allCharactersPortraitPosition) pool.Add(slot.name);
		Assert.Equal(new string[] { "RichterPaul" }, pool.ToArray());
		Click(panel.allCharactersPortraitPosition.Find("RichterPaul").gameObject);
		Assert.Equal(new Character[] { AssetController.Instance.GetCharacterById("CHAR040") }, ambulance.CharactersIn.ToArray());
		// One of the ambulance's two seats is now filled.
		Assert.Contains("(1/2)", panel.unitStaffing.text);
	}

	// ---- 5. time and economy ----

	// The promotion window the rank-up opens: Panel with the texts, the image and the OK button.
	static void PromotionPrefab()
	{
		// The promotion window prefab registered under GUI/Promotion; the first-visit test finds
		// its "Promotion(Clone)".
		GameObject panel = Child(PlayerLoop.CreatePrefab("GUI/Promotion", "Promotion"), "Panel");
		Child(panel, "Background");
		Ui<UILabel>(Child(panel, "Headline"), "Label");
		GameObject contents = Child(panel, "Contents");
		foreach (string name in new string[] { "Content", "RewardInfo", "Reward", "SupportInfo", "Support", "UnlocksInfo", "Unlocks" })
			Ui<UILabel>(contents, name);
		GameObject button = Child(panel, "Button");
		Ui<UILabel>(button, "Label");
		Ui<UISprite>(button, "Background");
		Child(panel, "Disabler").AddComponent<BoxCollider>();
	}

	/// <summary>
	/// Built inactive and activated after its window, close button and labels are set.
	/// </summary>
	MonthlyPerformanceReport Report()
	{
		GameObject go = Child(GameObject.Find("UI Root"), "MonthlyReport");
		go.SetActive(false);
		MonthlyPerformanceReport report = go.AddComponent<MonthlyPerformanceReport>();
		report.window = Child(go, "Window");
		report.closeButton = Child(go, "Close");
		Labels(report);
		go.SetActive(true);
		return report;
	}

	[Fact]
	public void FirstVisitPromotesAndMonthEndPaysAllowanceAndSalariesIntoTheReport()
	{
		// The rank is not raised beforehand, so entering the station is a first visit.
		PromotionPrefab();
		Station();
		// The first visit reaches rank 1 with two characters and a fire engine.
		Assert.Equal(1, AssetController.Instance.CurrentPlayerData.ExperienceLevel);
		Assert.Equal(2, AssetController.Instance.PlayersCharacters.Count);
		Assert.NotNull(_manager.GetFiremanObjectByCharacter(AssetController.Instance.PlayersCharacters[1]));
		Assert.Equal(Vehicle.VehicleType.FireEngine, AssetController.Instance.PlayersVehicles[0].Type);
		Assert.NotNull(GameObject.Find("Promotion(Clone)"));

		new GameObject("_Economy").AddComponent<Economy>();
		MonthlyPerformanceReport report = Report();
		GameObject tool = new GameObject("TickerTool");
		tool.AddComponent<TickerTool>().target = Ticker.Instance;
		tool.GetComponent<TickerTool>().label = Ui<UILabel>(tool, "Label");
		Frames(1);
		// Day 30 sets up the month end. The tool's OnClick runs the ticker, and 60 frames carry it
		// into month 2 of year 1.
		AssetController.Instance.Time.SetDayTo30();
		float funds = AssetController.Instance.Economy.CheckBalance();
		tool.SendMessage("OnClick");
		Frames(60);

		Assert.Equal(2, AssetController.Instance.Time.Month);
		float allowance = Config.CountMonthlyPayment(1);
		bool empty;
		Assert.Equal(allowance, AssetController.Instance.Economy.GetTransactionData(2, 1, PlayerEconomy.TransactionType.MonthlyAllowance, out empty));
		// Two salaries of 800 each.
		Assert.Equal(1600f, AssetController.Instance.Economy.GetTransactionData(2, 1, PlayerEconomy.TransactionType.Salaries, out empty));
		// The balance moves by exactly the allowance minus the 1,600 in salaries.
		Assert.Equal(funds + allowance - 1600f, AssetController.Instance.Economy.CheckBalance());
		Assert.True(report.window.activeSelf);
		// The income label shows CountMonthlyPayment(0) formatted with the currency symbol.
		Assert.Equal(CultureFormat.GetNumberFormat(Config.CountMonthlyPayment(0)) + " " + Language.Get("CURRENCY_SYMBOL"), report.incomeLabel.text);
		// The report opens with the game paused.
		Assert.True(PauseMenu.Instance.GetPauseState());
		Click(report.closeButton);
		Assert.False(report.window.activeSelf);

		GameObject office = new GameObject("ChiefsOfficeEconomy");
		office.SetActive(false);
		UILabel balance = Ui<UILabel>(Child(office, "Balance"), "LabelBalance");
		office.AddComponent<ChiefsOfficeEconomy>();
		office.SetActive(true);
		// The office balance text contains the month's net change, allowance − 1,600.
		Assert.Contains(CultureFormat.GetNumberFormat(allowance - 1600f), balance.text);
	}

	// After a mission alarm the ticker, once resumed, runs on until the next mission is due.
	[Fact]
	public void TickerResumedAfterAMissionAlarmRunsOn()
	{
		AssetController.Instance.CurrentPlayerData.IncreaseExperienceLevel();
		Station();
		// The announcement prefab with the named labels and sprites that the mission alarm shows.
		GameObject note = PlayerLoop.CreatePrefab("GUI/Announcement", "Announcement");
		note.AddComponent<UIImageButton>();
		foreach (string name in new string[] { "Header", "Line", "Date" })
			Ui<UILabel>(note, name);
		Ui<UISprite>(note, "Background");
		Ui<UISprite>(note, "EventIcon");
		Child(note, "Extra");
		Ticker.Instance.TogglePause();
		// Forty one-second steps bring a mission alarm that leaves the ticker paused and a mission
		// on.
		PlayerLoop.Run(40, 1f);
		Assert.True(Ticker.Instance.Paused);
		Assert.True(AssetController.Instance.CurrentPlayerData.IsMissionOn);

		Ticker.Instance.TogglePause();
		// After resuming, ten more seconds pass with the ticker still running.
		PlayerLoop.Run(10, 1f);
		Assert.False(Ticker.Instance.Paused);
	}

	// ---- 6. staff in the station ----

	// Tom's station, whose camera follows the selected fireman inside bounds.
	void StationWithFollowingCamera()
	{
		AssetController.Instance.CurrentPlayerData.IncreaseExperienceLevel();
		Station("CHAR016");
		GameObject bounds = new GameObject("CameraBounds");
		// Camera bounds of 100 × 10 × 100, wide enough for the camera to follow anywhere in the
		// station.
		bounds.AddComponent<BoxCollider>().size = new Vector3(100f, 10f, 100f);
		Camera.main.gameObject.AddComponent<maxCamera>().cameraBoundCollider = bounds.GetComponent<BoxCollider>();
		Camera.main.gameObject.AddComponent<MMCamera>();
	}

	[Fact]
	public void SelectedFiremanIsFollowedAndWalksTheGridToHisNewPropAndUsesIt()
	{
		StationWithFollowingCamera();
		Character tom = AssetController.Instance.GetCharacterById("CHAR016");
		FiremanOnStation fireman = _manager.GetFiremanObjectByCharacter(tom);
		Frames(1);

		// Clicking the fireman's position selects Tom, marks his fireman selected, and makes the
		// camera target his CameraAnchor.
		ClickAt(fireman.transform.position);
		Assert.Same(tom, MMCommandSystem.Instance.SelectedCharacter);
		Assert.True(fireman.Selected);
		Assert.Same(fireman.transform.Find("CameraAnchor"), maxCamera.Instance.target);

		// Key 5 assigns Tom to the canteen, giving him a prop whose AnimationStartingPoint is the
		// cell he must reach.
		Keys(KeyCode.Alpha5);
		Assert.Equal(Character.Assignment.Canteen, tom.CurrentAssignment);
		Transform seat = tom.CurrentProp.GetGridObject().transform.Find("AnimationStartingPoint");
		bool used = false;
		// Over 500 frames, every position is checked against the wall band (within 0.4 of x 0.5
		// with z outside -1..0). The flag latches once he stands at the seat with the use clip
		// playing and the prop recorded as last used.
		for (int i = 0; i < 500; i++)
		{
			Frames(1);
			Vector3 at = fireman.transform.position;
			Assert.False(Mathf.Abs(at.x - 0.5f) < 0.4f && (at.z > 0f || at.z < -1f), "through the wall at " + at);
			used |= Vector3.Distance(seat.position, at) < 0.01f && fireman.GetComponent<Animation>()["fireman_mm_use"].enabled
				&& tom.LastUsedProp == tom.CurrentProp;
		}
		Assert.True(used);
	}

	// Max is in the recruitment pool, so no fireman of his stands in the station.
	[Fact]
	public void SelectingACharacterWithNoFiremanInTheStationLeavesTheCameraOnItsTarget()
	{
		StationWithFollowingCamera();
		FiremanOnStation fireman = _manager.GetFiremanObjectByCharacter(AssetController.Instance.GetCharacterById("CHAR016"));
		Frames(1);
		ClickAt(fireman.transform.position);

		// Max (CHAR015) is not hired and has no fireman. Selecting him deselects Tom's fireman but
		// leaves the camera on Tom's anchor.
		MMCommandSystem.Instance.SelectedCharacter = AssetController.Instance.GetCharacterById("CHAR015");

		Assert.False(fireman.Selected);
		Assert.Same(fireman.transform.Find("CameraAnchor"), maxCamera.Instance.target);
	}

	// ---- 7. scripted events ----

	// An instruction as the event editor makes it: created from its parameters, tied to its event.
	static T Step<T>(GameEvent owner, string parameters, params Instruction[] sub) where T : Instruction
	{
		T step = ScriptableObject.CreateInstance<T>();
		Dictionary<string, string> values = new Dictionary<string, string>();
		foreach (string pair in parameters.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
			values.Add(pair.Split('=')[0], pair.Split('=')[1]);
		step.Create(values, string.Empty);
		step.myEvent = owner;
		step.subInstructions = sub;
		return step;
	}

	[Fact]
	public void EventWhoseConditionPassesRunsOnATickAndItsDialogRunsTheChosenBranch()
	{
		AssetController.Instance.CurrentPlayerData.IncreaseExperienceLevel();
		GameEvent bike = ScriptableObject.CreateInstance<GameEvent>();
		bike.id = 1;
		// The event tree: if a character has the athletic trait, set the variable, then open the
		// complaint dialog whose two branches are AddMoney 500 and GiveTrait fatigued.
		bike.instructions = new Instruction[] {
			Step<CharacterHasTrait>(bike, "trait=athletic",
				Step<SetVariable>(bike, "variable=bikecomplaint;value=open"),
				Step<ComplaintDialog>(bike, "target=0",
					Step<AddMoney>(bike, "amount=500"),
					Step<GiveTrait>(bike, "target=0;trait=fatigued"))) };
		EventHolder.Instance.events.Add(bike);
		// At 100 the event runs at the first chance. The value is set back to 20 afterwards
		// because the static setting would otherwise carry into later tests.
		Config.RunEventChance = 100;
		Station("CHAR016", "CHAR048");
		float funds = AssetController.Instance.Economy.CheckBalance();
		Ticker.Instance.TogglePause();
		Frames(55);
		Ticker.Instance.Pause();
		Config.RunEventChance = 20;

		GameObject dialog = ManagementModeGUIManager.Instance.eventDialog;
		Assert.True(bike.HasRun);
		Assert.Equal("open", AssetController.Instance.CurrentPlayerData.Data.StatDictionary["bikecomplaint"]);
		Assert.True(dialog.activeSelf);
		Assert.Equal("Tom wants a new bike", dialog.transform.Find("Headline").GetComponent<UILabel>().text);
		Assert.Equal("Send Tom home", dialog.transform.Find("Button2/Label").GetComponent<UILabel>().text);
		// Button2 ("Send Tom home") runs the second branch, which makes Tom fatigued and leaves
		// the balance unchanged.
		Click(dialog.transform.Find("Button2").gameObject);
		Frames(2);
		Assert.False(dialog.activeSelf);
		Assert.True(AssetController.Instance.GetCharacterById("CHAR016").HasTraitNamed("fatigued"));
		Assert.Equal(funds, AssetController.Instance.Economy.CheckBalance());
	}

	// A HasVariable event waits for SetVariable; then its message goes to the action log and its
	// popup opens a message window.
	[Fact]
	public void EventWithHasVariableRunsOnceTheVariableIsSetAndShowsItsMessageAndPopup()
	{
		AssetController.Instance.CurrentPlayerData.IncreaseExperienceLevel();
		GameEvent barbecue = ScriptableObject.CreateInstance<GameEvent>();
		barbecue.id = 2;
		// HasVariable gates the message and the popup on the barbecue variable.
		barbecue.instructions = new Instruction[] {
			Step<HasVariable>(barbecue, "variable=barbecue",
				Step<ShowMessage>(barbecue, "id=EVENT_002_MESSAGE"),
				Step<ShowPopup>(barbecue, "")) };
		EventHolder.Instance.events.Add(barbecue);
		Config.RunEventChance = 100;
		Station();
		Ticker.Instance.TogglePause();
		Frames(55);
		// Without the variable, 55 frames pass with the event not run, no log line and no message
		// window.
		Assert.False(barbecue.HasRun);
		Assert.NotEqual("The crew enjoyed the barbecue.", LastLogLine());
		Assert.Null(Object.FindObjectOfType<MessageWindow>());
		// The SetVariable step runs as a coroutine on the ticker; the next 55 frames then let the
		// event run.
		Ticker.Instance.StartCoroutine(Step<SetVariable>(barbecue, "variable=barbecue;value=yes").Run());
		Frames(55);
		Ticker.Instance.Pause();
		Config.RunEventChance = 20;

		Assert.True(barbecue.HasRun);
		Assert.Equal("The crew enjoyed the barbecue.", LastLogLine());
		MessageWindow window = Object.FindObjectOfType<MessageWindow>();
		Assert.True(window.gameObject.activeSelf);
		Assert.Equal("The crew holds a barbecue in the yard.", window.messageLabel.text);
	}

	// Someone else in the room is not enough: the character found must have the trait.
	[Fact]
	public void TraitAndSomeoneElseInSameRoomPassesOnlyForACharacterWithTheTrait()
	{
		Station("CHAR016", "CHAR048");
		Character jan = AssetController.Instance.GetCharacterById("CHAR048");
		StationProp coffee = AssetController.Instance.GetStationPropsByName("PROP_COFFEEMACHINE01")[0];
		// Both characters use the pre-placed coffee machine, so they are in the same room.
		AssetController.Instance.GetCharacterById("CHAR016").StartUsingProp(coffee);
		jan.StartUsingProp(coffee);
		GameEvent chat = ScriptableObject.CreateInstance<GameEvent>();
		Instruction condition = Step<TraitAndSomeoneElseInSameRoom>(chat, "trait=fatigued;room=any", Step<SetVariable>(chat, "variable=chat;value=yes"));
		Dictionary<string, string> stats = AssetController.Instance.CurrentPlayerData.Data.StatDictionary;

		// With nobody fatigued, running the condition sets nothing.
		Ticker.Instance.StartCoroutine(condition.Run());
		Frames(1);
		Assert.False(stats.ContainsKey("chat"));

		// Once Jan has the trait, the same condition object runs again; it sets the variable and
		// records Jan as the first associated character.
		jan.AddTrait("fatigued");
		Ticker.Instance.StartCoroutine(condition.Run());
		Frames(1);
		Assert.Equal("yes", stats["chat"]);
		Assert.Same(jan, chat.AssociatedCharacters[0]);
	}

	// ---- 8. magazine and help ----

	// The chief's office library: the issue list (MagazineManager) beside the article display, the
	// first article selected when it opens (its display has woken before).
	MagazineManager Library()
	{
		GameObject library = Child(GameObject.Find("UI Root"), "Library");
		ArticleView(Child(library, "Display")).AddComponent<ArticleDisplay>();
		GameObject go = Child(library, "Magazine");
		go.SetActive(false);
		Child(go, "ReadArticles");
		Child(go, "ButtonNextIssue");
		Child(go, "ButtonPreviousIssue");
		Ui<UILabel>(go, "Headline");
		Ui<UILabel>(go, "Preface");
		GameObject item = PlayerLoop.CreatePrefab("Tests/ArticleItem", "ArticleItem");
		item.AddComponent<BoxCollider>();
		Ui<UISprite>(item, "Bullet");
		Ui<UILabel>(item, "Label");
		item.AddComponent<ArticleGuiItem>();
		MagazineManager magazine = go.AddComponent<MagazineManager>();
		magazine.articleItemPrefab = item;
		magazine.viewType = MagazineManager.ViewType.Display;
		go.SetActive(true);
		library.AddComponent<SelectFirstArticle>();
		return magazine;
	}

	/// <summary>
	/// Builds the children an article view is looked up by: ScrollView with a panel and PageTop,
	/// HeadlineLabel and CloseButton.
	/// </summary>
	static GameObject ArticleView(GameObject go)
	{
		GameObject scroll = Child(go, "ScrollView");
		scroll.AddComponent<UIPanel>();
		Child(scroll, "PageTop");
		Ui<UILabel>(go, "HeadlineLabel");
		Child(go, "CloseButton");
		return go;
	}

	/// <summary>
	/// Article ids of the list items under ReadArticles, in hierarchy order.
	/// </summary>
	static string[] Articles(MagazineManager magazine)
	{
		return System.Array.ConvertAll(magazine.transform.Find("ReadArticles").GetComponentsInChildren<ArticleGuiItem>(), item => item.ArticleId);
	}

	[Fact]
	public void IssuesOfThePlayersLevelArePagedWithTheirArticlesAndHelpTopicsOpenAndClose()
	{
		AssetController.Instance.CurrentPlayerData.IncreaseExperienceLevel();
		Station();
		MagazineManager magazine = Library();
		ArticleDisplay display = magazine.transform.parent.GetComponentInChildren<ArticleDisplay>();
		Assert.Equal("ARTICLE001", display.CurrentArticle.Id);
		Assert.Equal("Fire Watch 1", magazine.transform.Find("Headline").GetComponent<UILabel>().text);
		// At rank 1 the list starts on issue 1 with one article, which is shown.
		Assert.Equal(new string[] { "ARTICLE001" }, Articles(magazine));

		Click(magazine.transform.Find("ButtonNextIssue").gameObject);
		Frames(1);
		Assert.Equal("Fire Watch 2", magazine.transform.Find("Headline").GetComponent<UILabel>().text);
		Assert.Equal(new string[] { "ARTICLE002", "ARTICLE003" }, Articles(magazine));
		// A second Next stays on issue 2, the last issue paged to at this rank.
		Click(magazine.transform.Find("ButtonNextIssue").gameObject);
		Frames(1);
		Assert.Equal("Fire Watch 2", magazine.transform.Find("Headline").GetComponent<UILabel>().text);
		Click(magazine.transform.Find("ReadArticles").GetComponentsInChildren<ArticleGuiItem>()[1].gameObject);
		Assert.Equal("Keep fit", display.transform.Find("HeadlineLabel").GetComponent<UILabel>().text);
		Assert.Equal("A fit crew works faster.", display.transform.Find("ScrollView/Text").GetComponent<UILabel>().text);

		// Help: off through the checkbox, nothing shows; on, the topic is announced and its article
		// opens from the announcement and closes again.
		GameObject toggle = new GameObject("HelpToggle");
		UICheckbox box = toggle.AddComponent<UICheckbox>();
		toggle.AddComponent<ToggleHelp>();
		// The box is set checked before the click, and the click turns help on.
		box.isChecked = true;
		Click(toggle);
		Assert.True(PlayerData.HelpState);
		GameObject prompt = Child(PlayerLoop.CreatePrefab("GUI/InfoPrompt", "InfoPrompt"), "Panel");
		prompt.transform.parent.gameObject.AddComponent<UIAnchor>();
		Ui<UILabel>(Child(prompt, "Headline"), "Label");
		Ui<UILabel>(prompt, "Content");
		Ui<UILabel>(Child(prompt, "Button"), "Label");
		GameObject note = PlayerLoop.CreatePrefab("GUI/Announcement", "Announcement");
		note.AddComponent<UIImageButton>();
		foreach (string name in new string[] { "Header", "Line", "Date" })
			Ui<UILabel>(note, name);
		Ui<UISprite>(note, "Background");
		Ui<UISprite>(note, "EventIcon");
		Child(note, "Extra");
		ArticleView(PlayerLoop.CreatePrefab("GUI/ArticleView_wide", "ArticleView_wide")).AddComponent<ArticleView>();

		// The help request shows an info prompt and an announcement whose line names the topic.
		PauseMenu.CreateHelp("IsPropPlacementPromptShown", "MODE_ENTRY_PROPPLACEMENT", HelpTopic.ItemPlacement);
		Frames(1);
		Assert.NotNull(GameObject.Find("InfoPrompt(Clone)"));
		AnnouncementItem topic = Object.FindObjectOfType<AnnouncementItem>();
		Assert.Equal("Placing props", topic.transform.Find("Line").GetComponent<UILabel>().text);
		// One press and release, a frame each, before the hover on the announcement.
		PlayerLoop.SetMouseButton(0, true);
		Frames(1);
		PlayerLoop.SetMouseButton(0, false);
		Frames(1);
		// Hovering opens the topic's article view and removes the announcement. Its close button
		// then removes the view.
		topic.SendMessage("OnMouseOver");
		Frames(1);
		ArticleView view = Object.FindObjectOfType<ArticleView>();
		Assert.Equal("Placing props", view.transform.Find("HeadlineLabel").GetComponent<UILabel>().text);
		Assert.Null(Object.FindObjectOfType<AnnouncementItem>());
		Click(view.transform.Find("CloseButton").gameObject);
		Frames(1);
		Assert.Null(Object.FindObjectOfType<ArticleView>());
	}

	// An article whose sheet gives no page count has no pages: its headline still shows.
	[Fact]
	public void AnArticleWithoutPagesShowsItsHeadline()
	{
		Station();
		MagazineManager magazine = Library();
		ArticleDisplay display = magazine.transform.parent.GetComponentInChildren<ArticleDisplay>();
		// For this article the headline label shows the key text "ARTICLE009_NAME".
		display.SetupArticle(new Article("ARTICLE009", "Magazine"), MagazineManager.MagazineType.Magazine);
		Assert.Equal("ARTICLE009_NAME", display.transform.Find("HeadlineLabel").GetComponent<UILabel>().text);
	}

	// ---- rules the jobs rest on ----

	static string LastLogLine()
	{
		UILabel[] lines = ActionLog.Instance.logPanel.GetComponentsInChildren<UILabel>();
		return lines.Length == 0 ? null : lines[lines.Length - 1].text;
	}

	// A refused assignment names its reason: the room is full, the job is not unlocked yet, or the
	// station has no prop for it.
	[Theory]
	[InlineData(Character.Assignment.Canteen, "ACTIONMESSAGE_MM_CAPACITY_FULL_01")]
	[InlineData(Character.Assignment.Gym, "ACTIONMESSAGE_MM_CAPACITY_LOCKED_01")]
	[InlineData(Character.Assignment.CommandCenter, "ACTIONMESSAGE_MM_CAPACITY_NOPROPS_01")]
	public void AssignmentBeyondTheSlotsIsRefusedWithItsReason(Character.Assignment assignment, string message)
	{
		AssetController.Instance.CurrentPlayerData.IncreaseExperienceLevel();
		Station("CHAR016", "CHAR048");
		Character tom = AssetController.Instance.GetCharacterById("CHAR016");
		Character jan = AssetController.Instance.GetCharacterById("CHAR048");
		// Tom takes the canteen's only slot, so Jan's assignment meets each refusal case in turn.
		Assert.True(_manager.AssignCharacterToJob(tom, Character.Assignment.Canteen));

		Assert.False(_manager.AssignCharacterToJob(jan, assignment));
		// A refused assignment leaves Jan on Standby, and the log's last line is the message key
		// itself.
		Assert.Equal(Character.Assignment.Standby, jan.CurrentAssignment);
		Assert.Equal(message, LastLogLine());
	}

	// The next rank comes on entering the station when the completed missions reach exactly its
	// requirement (3 for rank 2), with its paramedics and ambulance.
	[Theory]
	[InlineData(2, 1)]
	[InlineData(3, 2)]
	public void RankRisesWhenTheCompletedMissionsMeetItsRequirement(int missions, int rank)
	{
		AssetController.Instance.CurrentPlayerData.IncreaseExperienceLevel();
		// Completed missions are recorded before the station is entered, and the rank is checked
		// on entry. Two missions keep rank 1; three reach rank 2.
		for (int i = 0; i < missions; i++)
			AssetController.Instance.CurrentPlayerData.SetMissionCompleted("mission" + i, PlayerData.MissionType.Medical);
		PromotionPrefab();
		Station("CHAR016", "CHAR048");

		Assert.Equal(rank, AssetController.Instance.CurrentPlayerData.ExperienceLevel);
		// Rank 2 brings two paramedics, an ambulance and an available gym; rank 1 brings none of
		// them.
		Assert.Equal(rank == 2 ? 2 : 0, AssetController.Instance.GetCharacterCount(Character.Profession.Paramedic));
		Assert.Equal(rank == 2, AssetController.Instance.PlayersVehicles.Exists(v => v.Type == Vehicle.VehicleType.Ambulance));
		Assert.Equal(rank == 2, StationRoom.GetRoomByName("Gym").IsRoomAvailable);
	}

	// A rank whose award finds no unhired rookie of its profession is still given, and the station
	// is set up with its crew.
	[Fact]
	public void RankRisesWhenNoRookieIsLeftForItsAward()
	{
		AssetController.Instance.CurrentPlayerData.IncreaseExperienceLevel();
		for (int i = 0; i < 3; i++)
			AssetController.Instance.CurrentPlayerData.SetMissionCompleted("mission" + i, PlayerData.MissionType.Medical);
		PromotionPrefab();
		// CHAR040 and CHAR026 are hired before the rank-2 award.
		Station("CHAR016", "CHAR040", "CHAR026");

		Assert.Equal(2, AssetController.Instance.CurrentPlayerData.ExperienceLevel);
		Assert.NotNull(_manager.GetFiremanObjectByCharacter(AssetController.Instance.GetCharacterById("CHAR040")));
	}

	[Fact]
	public void CheatKeysWorkOnlyWhereConfigEnablesThem()
	{
		AssetController.Instance.CurrentPlayerData.IncreaseExperienceLevel();
		Station();
		new GameObject("Cheats").AddComponent<Cheats>();
		float funds = AssetController.Instance.Economy.CheckBalance();
		// With cheats off, neither chord changes the balance or the day.
		Keys(KeyCode.LeftShift, KeyCode.LeftControl, KeyCode.K);
		Keys(KeyCode.LeftControl, KeyCode.F10);
		Assert.Equal(funds, AssetController.Instance.Economy.CheckBalance());
		Assert.Equal(1, AssetController.Instance.Time.Day);
		try
		{
			// cheatsEnabled is static. The finally block sets it back to Config.CheatsOn even if a
			// key step throws, so later tests see that value.
			Cheats.cheatsEnabled = true;
			Keys(KeyCode.LeftShift, KeyCode.LeftControl, KeyCode.K);
			Keys(KeyCode.LeftControl, KeyCode.F10);
		}
		finally
		{
			Cheats.cheatsEnabled = Config.CheatsOn;
		}
		// With cheats on, Shift+Ctrl+K adds 10,000 and Ctrl+F10 moves the day to 30.
		Assert.Equal(funds + 10000f, AssetController.Instance.Economy.CheckBalance());
		Assert.Equal(30, AssetController.Instance.Time.Day);
	}
}
