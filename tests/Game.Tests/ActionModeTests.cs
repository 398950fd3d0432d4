/*
 * Drives action mode end to end through the simulated player loop. Each test builds the scene with
 * Map, adds firemen, trucks, fires, patients and equipment with the builders below, then plays as
 * a user would: it sets the mouse position and buttons, presses keys and sends OnClick to menu
 * buttons, steps frames, and asserts on the game objects. The builders create each object
 * inactive, add and wire its components, and activate it last, so the components wake up with
 * their fields already set. The constructor clears the static registries of units and command
 * targets, so each test sees only the objects it made.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// Action mode on a mission map: selection and commands, fire, water and hoses, rescue and
/// medical, vehicles and equipment.
public class ActionModeTests : EngineTest
{
	/// <summary>
	/// Filled by Map; the tests read the current selection and its waypoint list from it.
	/// </summary>
	SelectionSystem _selection;
	/// <summary>
	/// Filled by Map; Click turns world points into screen points through this camera.
	/// </summary>
	Camera _camera;

	/// <summary>
	/// Runs before each test: English texts, a PrefabHolder prefab for the menu code to find, a
	/// fresh asset controller with a new game, and empty unit and command target lists left over
	/// from earlier tests.
	/// </summary>
	public ActionModeTests()
	{
		Language.SwitchLanguage(LanguageCode.EN);
		PlayerLoop.CreatePrefab("System/PrefabHolder", "PrefabHolder").AddComponent<PrefabHolder>();
		AssetController.Instance.ResetAssetController();
		AssetController.Instance.StartNewGame();
		Unit.allUnits.Clear();
		CommandTarget.allCommandTargets.Clear();
	}

	/// <summary>
	/// Writes a field by reflection, public or not. GetField with NonPublic does not return private
	/// fields declared on a base class, so the loop climbs one base type at a time until the field
	/// turns up.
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

	/// <summary>
	/// A menu button prefab under "Tests/": a UIImageButton whose target is a UISprite on a child
	/// named "Sprite".
	/// </summary>
	static GameObject Button(string name)
	{
		GameObject button = PlayerLoop.CreatePrefab("Tests/" + name, name);
		button.AddComponent<UIImageButton>().target = Child(button, "Sprite").AddComponent<UISprite>();
		return button;
	}

	/// <summary>
	/// A child at the parent's own position (local position zero), so callers move it only when it
	/// needs an offset.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	// The action mode's scene: a camera looking straight down on flat ground, the UI camera, the sound
	// manager, the action log and _ActionMode with the selection and command systems.
	void Map()
	{
		// The mouse starts at the centre of the screen, before any camera exists.
		PlayerLoop.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0f));
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		_camera = cam.AddComponent<Camera>();
		// 50 m above the origin, pitched 90 degrees so it looks straight down; a ray through a
		// screen point then meets the ground near the world point it came from.
		cam.transform.position = new Vector3(0f, 50f, 0f);
		cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		// A 300 x 10 x 300 box around the origin that the camera controller gets as its bound
		// collider.
		GameObject bounds = new GameObject("CameraBounds");
		bounds.AddComponent<BoxCollider>().size = new Vector3(300f, 10f, 300f);
		cam.AddComponent<maxCamera>().cameraBoundCollider = bounds.GetComponent<BoxCollider>();

		GameObject ui = new GameObject("UI Root");
		// The UI camera sees only layer 8, so in the mouse raycast its ray tests nothing but UI on
		// that layer; world objects are hit only through the main camera's ray.
		ui.layer = 8;
		ui.AddComponent<Camera>().cullingMask = 1 << 8;
		ui.AddComponent<UICamera>();

		GameObject sounds = new GameObject("_SoundManager");
		// Kept inactive while the one UI sound, "actionlogError" with its AudioSource, is put into
		// the list, then activated.
		sounds.SetActive(false);
		SoundManager.NamedSound error = new SoundManager.NamedSound();
		error.name = "actionlogError";
		error.clipGo = Child(sounds, "Error");
		error.clipGo.AddComponent<AudioSource>();
		sounds.AddComponent<SoundManager>().uiSounds = new SoundManager.NamedSound[] { error };
		sounds.SetActive(true);
		// The action log writes its entries as labels from this prefab into the child panel.
		GameObject log = new GameObject("ActionLog");
		log.AddComponent<ActionLog>().logPanel = Child(log, "Panel").AddComponent<UIPanel>();
		log.GetComponent<ActionLog>().labelPrefab = PlayerLoop.CreatePrefab("Tests/Label", "Label").AddComponent<UILabel>();
		GameObject menu = PlayerLoop.CreatePrefab("GUI/UnitContextMenu", "UnitContextMenu");
		GUIActionMode gui = menu.AddComponent<GUIActionMode>();
		gui.prefabHolder = PlayerLoop.CreatePrefab("Tests/Holder", "Holder");
		gui.contextPanel = Child(menu, "ContextPanel").AddComponent<UIPanel>();
		gui.commandIcons = new System.Collections.Generic.List<GUIActionMode.CommandTypeImageStringPair>();
		// One icon entry for every value of the command type enum, named "icon_" plus the value,
		// so any command the menu shows has an icon.
		foreach (Unit.CommandType type in System.Enum.GetValues(typeof(Unit.CommandType)))
			gui.commandIcons.Add(new GUIActionMode.CommandTypeImageStringPair(type, "icon_" + type));
		GameObject arrow = PlayerLoop.CreatePrefab("Tests/sprite_arrow", "sprite_arrow");
		arrow.AddComponent<UISprite>();
		// The menu's button prefabs, plus the arrow sprite as the fifth entry.
		PrefabHolder.Instance.actionModeButtons = new GameObject[] { Button("button_"), Button("button_pickup_Medical"), Button("button_pickup_Extinguishing"), Button("button_item"), arrow };
		// The fire indicator, the water tank indicator and the coupler indicator below are each
		// built inactive and activated after their bar, arrows and plus/minus children are set.
		GameObject fire = PlayerLoop.CreatePrefab("Tests/FireIndicator", "FireIndicator");
		fire.SetActive(false);
		FireIndicator fireIndicator = fire.AddComponent<FireIndicator>();
		fireIndicator.progressBar = Child(fire, "Bar").AddComponent<UISlider>();
		fireIndicator.redArrowStart = Child(fire, "Red").AddComponent<UISprite>();
		fireIndicator.blueArrowStart = Child(fire, "Blue").AddComponent<UISprite>();
		fireIndicator.plus = Child(fire, "Plus");
		fireIndicator.minus = Child(fire, "Minus");
		fire.SetActive(true);
		gui.fireIndicatorPrefab = fire;
		GameObject water = PlayerLoop.CreatePrefab("Tests/WaterIndicator", "WaterIndicator");
		water.SetActive(false);
		WaterIndicator waterIndicator = water.AddComponent<WaterIndicator>();
		waterIndicator.progressBar = Child(water, "Bar").AddComponent<UISlider>();
		waterIndicator.redArrow = Child(water, "Red").AddComponent<UISprite>();
		waterIndicator.blueArrow = Child(water, "Blue").AddComponent<UISprite>();
		waterIndicator.plus = Child(water, "Plus");
		waterIndicator.minus = Child(water, "Minus");
		water.SetActive(true);
		gui.waterTankIndicatorPrefab = water;
		GameObject coupler = PlayerLoop.CreatePrefab("Tests/MainCouplerIndicator", "MainCouplerIndicator");
		// Two slot sprites, matching the two hose points that CouplerPrefab gives a coupler.
		coupler.AddComponent<MainCouplerIndicator>().slots = new UISprite[] { Child(coupler, "1").AddComponent<UISprite>(), Child(coupler, "2").AddComponent<UISprite>() };
		gui.mainCouplerIndicatorPrefab = coupler;
		PlayerLoop.RegisterAsset("Scriptable Objects/GUIHelper", ScriptableObject.CreateInstance<GUIHelper>());

		// The ground: a 400 x 0.1 x 400 box on the Floor layer centred on the origin, whose top
		// lies just above y 0, where all test positions are.
		GameObject ground = new GameObject("Terrain");
		ground.layer = LayerMask.NameToLayer("Floor");
		ground.AddComponent<BoxCollider>().size = new Vector3(400f, 0.1f, 400f);
		// Terrain.SampleHeight answers 0 everywhere, which matches the flat box.
		ground.AddComponent<Terrain>();
		// Right-clicking bare ground offers these three commands: moving there, putting down what
		// is carried, and placing a hose coupler.
		ground.AddComponent<CommandTarget>().availableCommandTypes = new Unit.CommandType[] { Unit.CommandType.MoveTo, Unit.CommandType.PutOnGround, Unit.CommandType.PlaceHoseCoupler };

		GameObject actionMode = new GameObject("_ActionMode");
		// The selection and command systems are wired while the object is inactive and start
		// together when it is activated.
		actionMode.SetActive(false);
		_selection = actionMode.AddComponent<SelectionSystem>();
		CommandSystem commands = actionMode.AddComponent<CommandSystem>();
		commands.moveCommandEffect = new GameObject("selection target").AddComponent<ParticleSystem>();
		commands.waypointCommandEffect = new GameObject("waypoint target").AddComponent<ParticleSystem>();
		// Only the waypoint marker gets a MeshRenderer besides its particle system.
		commands.waypointCommandEffect.gameObject.AddComponent<MeshRenderer>();
		// The three waypoint line prefabs, each with a MeshRenderer, under ActionMode/Waypoint.
		foreach (string line in new string[] { "waypoint_line_tile", "waypoint_line_gradient_flip", "waypoint_line_gradient" })
			PlayerLoop.CreatePrefab("ActionMode/Waypoint/" + line, line).AddComponent<MeshRenderer>();
		_selection.targetPointerPrefab = PlayerLoop.CreatePrefab("Tests/TargetPointer", "TargetPointer").transform;
		actionMode.SetActive(true);
	}

	/// <summary>
	/// A walking fireman: a 1 x 2 x 1 collider for clicks, animation, a hand point for what he
	/// carries and a child used as selection indicator.
	/// </summary>
	Fireman AddFireman(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
		go.AddComponent<Animation>();
		GameObject indicator = Child(go, "SelectionIndicator");
		go.AddComponent<FiremanAnimator>();
		Fireman fireman = go.AddComponent<Fireman>();
		fireman.carriedObjectAttachPoint = Child(go, "Hand").transform;
		// What he may pick up; a test narrows this list when it needs only one kind.
		fireman.carryableObjectTypes = new string[] { "FirstAidKit", "PortableExtinguisher", "MainCoupler", "Firehose", "Stretcher", "HydraulicRescueTool" };
		fireman.radius = 0.4f;
		// 3 m/s walking and a full turn per second.
		fireman.maxSpeed = 3f;
		fireman.angularSpeed = 360f;
		fireman.height = 2f;
		// Set by reflection, since the helper writes non-public fields as well.
		Set(fireman, "selectionIndicator", indicator);
		// The commands his own context menu can offer.
		fireman.availableCommandTypes = new Unit.CommandType[] { Unit.CommandType.MoveTo, Unit.CommandType.Extinguish, Unit.CommandType.Triage, Unit.CommandType.TakeOtherEndOfStretcher,
			Unit.CommandType.Examine, Unit.CommandType.TriageVehicle, Unit.CommandType.ExtractVictimFromVehicle };
		go.SetActive(true);
		return fireman;
	}

	/// <summary>
	/// Registers a blank VehicleConfig asset the first time and returns the instance; later calls
	/// reuse it.
	/// </summary>
	static VehicleConfig Config()
	{
		if (VehicleConfig.Instance == null)
			PlayerLoop.RegisterAsset("Scriptable Objects/VehicleConfig", ScriptableObject.CreateInstance<VehicleConfig>());
		return VehicleConfig.Instance;
	}

	// A truck of the catalogue (its object is named by its vehicle id), with a seat for each of
	// capacity firemen and a spawn box beside it where they get out.
	FireTruck AddTruck(string id, Vector3 position, int capacity, System.Action<GameObject> fit, params CarryableObject[] equipment)
	{
		// The vehicle config must exist before the truck component is added.
		Config();
		GameObject go = new GameObject(id);
		go.SetActive(false);
		go.transform.position = position;
		// A 2.5 x 3 x 6 body: its length runs along z, so the rear face is 3 m behind the centre.
		go.AddComponent<BoxCollider>().size = new Vector3(2.5f, 3f, 6f);
		go.AddComponent<CommandTarget>();
		GameObject spawn = Child(go, "SpawnBox");
		// The spawn box sits 4 m to the truck's right (+x); firemen who get out are placed there,
		// within 1 m of it in the boarding test.
		spawn.transform.localPosition = new Vector3(4f, 0f, 0f);
		BoxCollider box = spawn.AddComponent<BoxCollider>();
		box.size = new Vector3(2f, 1f, 4f);
		box.isTrigger = true;
		// Without equipment the truck has no container at all.
		if (equipment.Length > 0)
		{
			// One compartment behind a door on the truck's left side.
			SubContainer compartment = new SubContainer();
			// The given prefabs are what the compartment holds at the start; AllObjects later
			// reports what remains inside.
			compartment.objectsInsidePrefabs = equipment;
			SubContainerLocation location = new SubContainerLocation();
			GameObject door = Child(go, "Door");
			// The door is 2 m to the left, the side a fireman walks to for the compartment.
			door.transform.localPosition = new Vector3(-2f, 0f, 0f);
			location.doors = new GameObject[] { door };
			compartment.location = new SubContainerLocation[] { location };
			Child(go, "Container").AddComponent<CarryableObjectContainer>().containers = new SubContainer[] { compartment };
		}
		// Lets a test add parts, such as a turret, while the object is still inactive and before
		// the FireTruck component comes in.
		if (fit != null)
			fit(go);
		FireTruck truck = go.AddComponent<FireTruck>();
		// Seats in the truck: FiremenInside is indexed from 0 to capacity - 1, and a capacity of 0
		// leaves no room to board.
		truck.vehicleCapacity = capacity;
		truck.spawnBox = box;
		truck.maxSpeed = 10f;
		// The truck itself is only ever ordered to move.
		truck.availableCommandTypes = new Unit.CommandType[] { Unit.CommandType.MoveTo };
		Set(truck, "selectionIndicator", Child(go, "SelectionIndicator"));
		go.SetActive(true);
		return truck;
	}

	// A burning object of plain material at a temperature, with the blank fire effect it shows.
	static BurningObject Burnable(string name, Vector3 position, float temperature)
	{
		// Each fire gets its own effect prefab path, "Tests/FireEffect" plus the name, so two
		// burnables never share one prefab.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = position;
		go.AddComponent<BoxCollider>();
		BurningObject burning = go.AddComponent<BurningObject>();
		burning.burningMaterial = go.AddComponent<BurningMaterial>();
		burning.fireEffectPrefab = PlayerLoop.CreatePrefab("Tests/FireEffect" + name, "FireEffect");
		// A blank extinguish method, material and start temperature; 20 is used for cold objects,
		// 600 to 800 for objects already on fire.
		burning.extinguishMethod = new ExtinguishMethod();
		burning.temperature = temperature;
		go.SetActive(true);
		return burning;
	}

	/// <summary>
	/// A carryable prefab with a 0.6 x 0.4 x 0.6 collider and a command target. The id is what the
	/// item buttons are chosen by later: id 5 with "button_item_5", 6 with "button_item_6", 1, 2
	/// likewise.
	/// </summary>
	static T Equipment<T>(string name, int id) where T : CarryableObject
	{
		GameObject prefab = PlayerLoop.CreatePrefab("Tests/" + name, name);
		prefab.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.4f, 0.6f);
		prefab.AddComponent<CommandTarget>();
		T item = prefab.AddComponent<T>();
		item.id = id;
		return item;
	}

	// A nozzle aiming the spray (a trigger volume that wets what it overlaps) at the target.
	static Extinguisher Nozzle(GameObject owner, float included)
	{
		// How much extinguishant the nozzle carries itself; 0 means its water has to come from a
		// supply.
		Extinguisher extinguisher = owner.AddComponent<Extinguisher>();
		extinguisher.includedExtinguishant = included;
		extinguisher.wpcStart = Child(owner, "Nozzle").transform;
		// The water particle controller sits on a child of the nozzle point, with its own
		// extinguishing sound on the owner.
		GameObject jet = Child(extinguisher.wpcStart.gameObject, "Water");
		jet.AddComponent<ParticleSystem>();
		WaterParticleController particles = jet.AddComponent<WaterParticleController>();
		particles._extinguishSound = Child(owner, "Sound");
		particles._extinguishSound.AddComponent<AudioSource>();
		GameObject spray = Child(owner, "Spray");
		// The trigger box that, through the Extinguishant component, wets what it overlaps at
		// speed 1.
		spray.AddComponent<BoxCollider>().isTrigger = true;
		spray.AddComponent<Extinguishant>().wettingSpeed = 1f;
		return extinguisher;
	}

	// An injured person lying on the ground, to be treated or put on a stretcher.
	static Patient AddPatient(Vector3 position, float health)
	{
		GameObject go = new GameObject("Patient");
		go.SetActive(false);
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = new Vector3(2f, 0.4f, 0.8f);
		// Right-clicking the patient offers treatment or putting him on a stretcher.
		go.AddComponent<CommandTarget>().availableCommandTypes = new Unit.CommandType[] { Unit.CommandType.Treat, Unit.CommandType.PutPatientOnStretcher };
		go.AddComponent<PrefabChanger>();
		Patient patient = go.AddComponent<Patient>();
		// Health starts at the given value; the treatment test starts at 50 and expects it to drop
		// before anyone helps.
		patient.Health = health;
		go.SetActive(true);
		return patient;
	}

	// A crashed car with a victim in its driver's seat, examined from its left side.
	static AccidentVehicle AddCrashedCar(Vector3 position, out Patient victim)
	{
		GameObject go = new GameObject("Car");
		go.SetActive(false);
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = new Vector3(2f, 1.5f, 4f);
		go.AddComponent<CommandTarget>();
		AccidentVehicle car = go.AddComponent<AccidentVehicle>();
		// The examine point lies 2 m to the car's left; the jaws point and the extraction point
		// lie beside it, 1 m forward and 1 m back.
		car.examinePoints = new Transform[] { Child(go, "ExaminePoint").transform };
		car.examinePoints[0].localPosition = new Vector3(-2f, 0f, 0f);
		car.jawsUsagePoints = new Transform[] { Child(go, "JawsPoint").transform };
		car.jawsUsagePoints[0].localPosition = new Vector3(-2f, 0f, 1f);
		Seat seat = Child(go, "Seat").AddComponent<Seat>();
		seat.extractAnimationPoint = Child(go, "ExtractPoint").transform;
		seat.extractAnimationPoint.localPosition = new Vector3(-2f, 0f, -1f);
		seat.extractedVictimLocation = Child(go, "VictimLocation").transform;
		// The extracted victim is laid 4 m left and 1 m back; the extraction test asserts that he
		// ends up parented to this child.
		seat.extractedVictimLocation.localPosition = new Vector3(-4f, 0f, -1f);
		// The victim sits as a child of the seat, so Seating can find the seat from him.
		GameObject person = Child(seat.gameObject, "Victim");
		person.AddComponent<PrefabChanger>();
		victim = person.AddComponent<Patient>();
		victim.Health = 60f;
		// The lying version of the victim that replaces the seated one on the ground, with a
		// collider to click.
		victim.groundVersionPrefab = PlayerLoop.CreatePrefab("Tests/LyingVictim", "LyingVictim");
		victim.groundVersionPrefab.AddComponent<BoxCollider>();
		go.SetActive(true);
		return car;
	}

	// A stretcher, with the place of its second carrier at its foot end.
	static Stretcher StretcherPrefab()
	{
		// Id 2, chosen later with "button_item_2".
		Stretcher stretcher = Equipment<Stretcher>("Stretcher", 2);
		// The patient model shown on the stretcher while it carries someone.
		stretcher.carryPatient = Child(stretcher.gameObject, "CarryPatient");
		stretcher.carryPatient.AddComponent<MeshRenderer>();
		stretcher.secondCarrierNode = Child(stretcher.gameObject, "SecondCarrier").transform;
		// The second carrier stands 2 m behind, at the stretcher's foot end.
		stretcher.secondCarrierNode.localPosition = new Vector3(0f, 0f, -2f);
		return stretcher;
	}

	// A truck's water tank, with its attach point at the back.
	static WaterSupply Tank(FireTruck truck, float water)
	{
		// The tank belongs to the truck's own object.
		WaterSupply supply = truck.gameObject.AddComponent<WaterSupply>();
		supply.startingWaterAmount = water;
		supply.attachPoint = Child(truck.gameObject, "AttachPoint").transform;
		// 3.5 m behind the truck's centre, which is 0.5 m beyond the rear face of its 6 m body; a
		// truck at z 18 has its attach point at z 14.5.
		supply.attachPoint.localPosition = new Vector3(0f, 0f, -3.5f);
		return supply;
	}

	// A coupler with two hose points and the supply hose laid from where it is attached.
	static MainCoupler CouplerPrefab()
	{
		// Id 6, chosen later with "button_item_6".
		MainCoupler coupler = Equipment<MainCoupler>("MainCoupler", 6);
		GameObject go = coupler.gameObject;
		GameObject points = Child(go, "HoseCoupler");
		points.AddComponent<MeshRenderer>();
		// Two hose points, one for each slot of the coupler indicator.
		Child(points, "HosePoint");
		Child(points, "HosePoint");
		Child(go, "RadiusIndicator");
		Child(go, "CarryHose").AddComponent<MeshRenderer>();
		// The supply hose reaches 20 m from the attach point.
		Child(Child(go, "Supplyhose"), "Hose").AddComponent<NavigatingHose>().maximumLength = 20f;
		return coupler;
	}

	// A rolled-up hose whose nozzle draws water from the supply feeding its coupler.
	static Firehose FirehosePrefab()
	{
		// Id 1, chosen later with "button_item_1".
		Firehose hose = Equipment<Firehose>("Firehose", 1);
		Child(hose.gameObject, "CarryHose").AddComponent<MeshRenderer>();
		Child(hose.gameObject, "Hose").AddComponent<NavigatingHose>().maximumLength = 20f;
		// The nozzle carries no water of its own, so it sprays only what a connected supply gives.
		Nozzle(hose.gameObject, 0f);
		return hose;
	}

	// The fireman takes the coupler from the truck and attaches it to the truck's supply.
	MainCoupler AttachCoupler(Fireman fireman, FireTruck truck)
	{
		// Selects the fireman, opens the truck's menu, picks the coupler from the extinguishing
		// equipment, and waits 300 frames for him to fetch it.
		Click(0, fireman.transform.position);
		Click(1, truck.transform.position);
		Choose("button_pickup_Extinguishing");
		Frames(1);
		Choose("button_item_6");
		Frames(300);
		// With the coupler in hand, right-clicking the truck again offers attaching it to the
		// supply; 400 frames are left for that.
		Click(1, truck.transform.position);
		Choose("button_attachhosetosupply");
		Frames(400);
		// The returned coupler is the one he still carries after attaching it, now laying the
		// supply hose.
		return (MainCoupler)fireman.carriedObject;
	}

	// The command menu's button for a command (or a pickup category or item), clicked as NGUI sends it.
	static void Choose(string button)
	{
		// GameObject.Find returns only active objects, so the button must be showing; the button
		// is then clicked by message, not through the mouse.
		GameObject.Find(button).SendMessage("OnClick");
	}

	/// <summary>
	/// Button 0 selects and button 1 orders. The press and the release fall on separate frames,
	/// each followed by one stepped frame, so the selection or command is processed before Click
	/// returns.
	/// </summary>
	void Click(int button, Vector3 world)
	{
		// The world point is turned into a screen point through the main camera, and the mouse
		// raycast then finds whatever collider lies under it.
		PlayerLoop.SetMousePosition(_camera.WorldToScreenPoint(world));
		PlayerLoop.SetMouseButton(button, true);
		Frames(1);
		PlayerLoop.SetMouseButton(button, false);
		Frames(1);
	}

	[Fact]
	public void TruckDrivesToItsOrderAndCrewGetsInAndOut()
	{
		Map();
		// A one-seat truck at the origin; the fireman stands at (-6, 0, 24), near where the truck
		// is ordered to.
		FireTruck truck = AddTruck("VEH001", new Vector3(0f, 0f, 0f), 1, null);
		Fireman fireman = AddFireman("Fireman", new Vector3(-6f, 0f, 24f));
		Frames(2);

		Click(0, truck.transform.position);
		Click(1, new Vector3(0f, 0f, 30f));
		// 1000 frames to drive 30 m; it must end within 3 m of the order.
		Frames(1000);
		Assert.True(Vector3.Distance(truck.transform.position, new Vector3(0f, 0f, 30f)) < 3f);

		// The fireman is sent in through the command menu that right-clicking the truck opens.
		Click(0, fireman.transform.position);
		Click(1, truck.transform.position);
		GameObject getIn = GameObject.Find("button_getinvehicle");
		Assert.True(getIn.activeInHierarchy);
		getIn.SendMessage("OnClick");
		// Boarding is a walk to the truck first, then the GetInVehicle task queued after it.
		Assert.IsType<MoveTo>(fireman.CurrentTask);
		Assert.IsType<GetInVehicle>(fireman.NextTask);
		Frames(800);
		Assert.Same(fireman, truck.FiremenInside[0]);
		// A fireman inside is inactive and fills seat 0.
		Assert.False(fireman.gameObject.activeSelf);

		Click(0, truck.transform.position);
		Click(1, truck.transform.position);
		GameObject.Find("button_exitpersonnel").SendMessage("OnClick");
		// After exiting he is active again, the seat is free, and he stands in the spawn box.
		Frames(5);
		Assert.True(fireman.gameObject.activeSelf);
		Assert.Null(truck.FiremenInside[0]);
		Assert.True(Vector3.Distance(fireman.transform.position, truck.spawnBox.transform.position) < 1f);
	}

	[Fact]
	public void EquipmentIsTakenFromTheCompartmentAndPutBackWhileThereIsRoom()
	{
		Map();
		FirstAidKit kit = Equipment<FirstAidKit>("FirstAidKit", 5);
		FireTruck truck = AddTruck("VEH001", new Vector3(0f, 0f, 0f), 1, null, kit);
		Fireman fireman = AddFireman("Fireman", new Vector3(-6f, 0f, 4f));
		// The compartment holds the one kit at the start.
		CarryableObjectContainer container = truck.GetComponentInChildren<CarryableObjectContainer>();
		Frames(2);

		Click(0, fireman.transform.position);
		Click(1, truck.transform.position);
		Choose("button_pickup_Medical");
		Frames(1);
		Choose("button_item_5");
		Frames(400);
		FirstAidKit carried = fireman.carriedObject as FirstAidKit;
		Assert.NotNull(carried);
		Assert.Equal(CarryableObject.State.Carried, carried.currentState);
		// Taking the kit empties the compartment and the kit is in the carried state.
		Assert.Empty(container.AllObjects());

		Click(1, truck.transform.position);
		Choose("button_putincontainer");
		Frames(400);
		Assert.Null(fireman.carriedObject);
		Assert.Equal(CarryableObject.State.InStorage, carried.currentState);
		// Stowed again, the kit is inactive and is the compartment's only object.
		Assert.False(carried.gameObject.activeSelf);
		Assert.Equal(new CarryableObject[] { carried }, container.AllObjects());
	}

	// A fireman sent for a hose that the truck's compartment does not hold gives up once there.
	[Fact]
	public void FiremanSentForAHoseTheCompartmentDoesNotHoldGivesUpThere()
	{
		Map();
		FireTruck truck = AddTruck("VEH001", new Vector3(0f, 0f, 0f), 1, null, Equipment<FirstAidKit>("FirstAidKit", 5));
		Tank(truck, 100f);
		Fireman fireman = AddFireman("Fireman", new Vector3(-6f, 0f, 4f));
		Frames(2);

		// The command is sent directly, not through the menu, because the menu only offers what
		// the compartment holds.
		fireman.SendCommand(Unit.CommandType.SetupFirehose, new Unit.CommandParameter(truck.transform.position, truck.gameObject));
		Frames(400);
		Assert.Null(fireman.CurrentTask);
		Assert.Null(fireman.carriedObject);
		// Nothing is taken: the kit is still the compartment's single object.
		Assert.Single(truck.GetComponentInChildren<CarryableObjectContainer>().AllObjects());
	}

	[Fact]
	public void FireSpreadsToItsNeighbourBurnsDownItsMassAndGoesOut()
	{
		Map();
		new GameObject("Environment").AddComponent<Environment>();
		BurningObject fire = Burnable("Sofa", new Vector3(0f, 0f, 0f), 600f);
		// The table is 1.5 m from the sofa and starts at 20 degrees.
		BurningObject neighbour = Burnable("Table", new Vector3(1.5f, 0f, 0f), 20f);
		// Both burn at one unit of mass per consumption step.
		fire.burningMaterial.massConsumptionSpeed = neighbour.burningMaterial.massConsumptionSpeed = 1f;

		Frames(600);
		Assert.True(neighbour.IsBurning());
		Assert.True(neighbour.mass < 10f);
		// The first child of the burning sofa stays active while it burns.
		Assert.True(fire.transform.GetChild(0).gameObject.activeSelf);

		// 2500 more frames burn both objects down to no mass, and both fires go out.
		Frames(2500);
		Assert.Equal(0f, fire.mass);
		Assert.Equal(0f, neighbour.mass);
		Assert.False(fire.IsBurning());
		Assert.False(neighbour.IsBurning());
	}

	[Fact]
	public void FireIgnitesANeighbourThatItsHeatWarmsAboveIgnition()
	{
		Map();
		new GameObject("Environment").AddComponent<Environment>();
		Burnable("Sofa", new Vector3(0f, 0f, 0f), 800f);
		// 5.2 m off, the sofa's heat alone holds the table near 256 degrees, above its ignition at 225.
		BurningObject neighbour = Burnable("Table", new Vector3(5.2f, 0f, 0f), 20f);

		Frames(2500);
		Assert.True(neighbour.IsBurning());
	}

	[Fact]
	public void FiremanPicksUpAnExtinguisherAndWetsTheFireUntilItIsOut()
	{
		Map();
		new GameObject("Environment").AddComponent<Environment>();
		PortableExtinguisher prefab = Equipment<PortableExtinguisher>("PortableExtinguisher", 0);
		prefab.currentState = CarryableObject.State.OnGround;
		Nozzle(prefab.gameObject, 30f);
		// The prefab was set to OnGround first, so the copy made here lies on the ground 3 m from
		// the fireman and can be picked up by a right-click.
		PortableExtinguisher extinguisher = (PortableExtinguisher)Object.Instantiate(prefab, new Vector3(-3f, 0f, 0f), Quaternion.identity);
		// 8 m ahead of the extinguisher, so the fireman has to walk into range before spraying.
		BurningObject fire = Burnable("Sofa", new Vector3(0f, 0f, 8f), 600f);
		Fireman fireman = AddFireman("Fireman", new Vector3(-6f, 0f, 0f));
		Frames(2);

		Click(0, fireman.transform.position);
		Click(1, extinguisher.transform.position);
		Frames(200);
		// Right-clicking the extinguisher with the fireman selected is enough to pick it up.
		Assert.Same(extinguisher, fireman.carriedObject);

		Click(1, fire.transform.position);
		Frames(100);
		Assert.IsType<Extinguish>(fireman.CurrentTask);
		Frames(600);
		Assert.True(fire.wetness > 0f);
		Assert.True(fire.temperature < fire.burningMaterial.smokingTemperature);
		// Once the fire is cooled below its smoking temperature the extinguisher has no target
		// left, and some of its 30 units are spent.
		Assert.Null(extinguisher.GetComponent<Extinguisher>().target);
		Assert.True(extinguisher.GetComponent<Extinguisher>().includedExtinguishant < 30f);
	}

	[Fact]
	public void CouplerIsLaidFromTheSupplyAndAHoseOnItCarriesItsWaterThenIsDetachedAndStowed()
	{
		Map();
		new GameObject("Environment").AddComponent<Environment>();
		// The compartment holds the coupler (id 6) and a hose (id 1).
		FireTruck truck = AddTruck("VEH001", new Vector3(0f, 0f, 0f), 1, null, CouplerPrefab(), FirehosePrefab());
		WaterSupply supply = Tank(truck, 100f);
		Fireman fireman = AddFireman("Fireman", new Vector3(-6f, 0f, 4f));
		// The fire is 8 m beyond where the coupler is laid.
		BurningObject fire = Burnable("Sofa", new Vector3(-8f, 0f, 16f), 600f);
		Frames(2);

		// Take the coupler, attach it to the truck's supply and lay it 10 m away.
		MainCoupler coupler = AttachCoupler(fireman, truck);
		Assert.Same(coupler, supply.AttachedMainCoupler);
		// Right after attaching, the fireman is laying the supply hose from the truck.
		Assert.True(fireman.currentHose.laying);
		Click(1, new Vector3(-6f, 0f, 8f));
		Frames(600);
		Assert.Equal(CarryableObject.State.OnGround, coupler.currentState);
		Assert.True(Vector3.Distance(new Vector3(-6f, 0f, 8f), coupler.transform.position) < 0.5f);
		// Putting the coupler down within 0.5 m of the click ends the hose he was laying.
		Assert.Null(fireman.currentHose);

		// A hose from the truck on the coupler sprays the truck's water.
		Click(1, truck.transform.position);
		Choose("button_pickup_Extinguishing");
		Frames(1);
		Choose("button_item_1");
		Frames(400);
		Firehose hose = (Firehose)fireman.carriedObject;
		// Right-clicking the coupler while carrying the hose attaches the hose to it, and through
		// it the nozzle to the truck's tank.
		Click(1, coupler.transform.position);
		Frames(400);
		Assert.Same(coupler, hose.AttachedToCoupler);
		Assert.Same(supply, hose.GetComponent<Extinguisher>().ConnectedSupply);
		Click(1, fire.transform.position);
		Frames(400);
		// Spraying draws on the truck's 100 units of water.
		Assert.True(supply.waterAmount < 100f);
		Assert.True(fire.temperature < fire.burningMaterial.smokingTemperature);

		// Detached from the coupler, it is rolled up and stowed again.
		Click(1, coupler.transform.position);
		Frames(400);
		Assert.Null(hose.AttachedToCoupler);
		Assert.Null(fireman.currentHose);
		Click(1, truck.transform.position);
		Choose("button_putincontainer");
		Frames(400);
		Assert.Equal(CarryableObject.State.InStorage, hose.currentState);
	}

	[Fact]
	public void InjuredPatientLosesHealthIsTriagedAndTreatedWithAKit()
	{
		Map();
		// A two-seat vehicle with one first aid kit.
		FireTruck ambulance = AddTruck("VEH010", new Vector3(0f, 0f, 0f), 2, null, Equipment<FirstAidKit>("FirstAidKit", 5));
		Patient patient = AddPatient(new Vector3(-6f, 0f, 10f), 50f);
		Fireman fireman = AddFireman("Paramedic", new Vector3(-4f, 0f, 0f));
		// 50 frames with nobody treating him, so his health falls from 50.
		Frames(50);
		Assert.True(patient.Health < 50f);
		Assert.False(patient.Triaged);

		Click(0, fireman.transform.position);
		Click(1, patient.transform.position);
		// Right-clicking an untriaged patient queues triage after the walk there.
		Assert.IsType<Triage>(fireman.NextTask);
		Frames(700);
		Assert.True(patient.Triaged);

		Click(1, ambulance.transform.position);
		Choose("button_pickup_Medical");
		Frames(1);
		Choose("button_item_5");
		Frames(300);
		Assert.IsType<FirstAidKit>(fireman.carriedObject);
		Click(1, patient.transform.position);
		// Treatment is recognised as any one frame in which health rises by more than 4 points;
		// slow natural changes never reach that in one frame.
		bool healed = false;
		for (int i = 0; i < 1400; i++)
		{
			float before = patient.Health;
			Frames(1);
			healed |= patient.Health > before + 4f;
		}
		Assert.True(healed);
		// When treatment ends the paramedic has no task left.
		Assert.Null(fireman.CurrentTask);
	}

	[Fact]
	public void TwoFiremenCarryThePatientOnAStretcherIntoTheAmbulanceWhichHandsThemOverAtTheEntry()
	{
		Map();
		// The prefab the game uses for two firemen carrying a stretcher as one unit, walking at 2
		// m/s.
		GameObject special = PlayerLoop.CreatePrefab("ActionMode/SpecialUnit", "SpecialUnit");
		special.AddComponent<BoxCollider>();
		SpecialUnit prefab = special.AddComponent<SpecialUnit>();
		prefab.maxSpeed = 2f;
		Set(prefab, "selectionIndicator", Child(special, "SelectionIndicator"));
		GameObject entry = new GameObject("EnterExitPoint");
		// A 20 m wide trigger 80 m north of the ambulance, where vehicles leave the map.
		entry.transform.position = new Vector3(0f, 0f, 80f);
		BoxCollider gate = entry.AddComponent<BoxCollider>();
		gate.size = new Vector3(20f, 4f, 4f);
		gate.isTrigger = true;
		entry.AddComponent<EnterExitPoint>();
		// The compartment holds only the stretcher (id 2).
		FireTruck ambulance = AddTruck("VEH010", new Vector3(0f, 0f, 0f), 2, null, StretcherPrefab());
		Patient patient = AddPatient(new Vector3(-6f, 0f, 10f), 50f);
		Fireman bearer = AddFireman("Bearer", new Vector3(-4f, 0f, 0f));
		Fireman helper = AddFireman("Helper", new Vector3(-10f, 0f, 6f));
		Frames(2);

		Click(0, bearer.transform.position);
		Click(1, ambulance.transform.position);
		Choose("button_pickup_Medical");
		Frames(1);
		Choose("button_item_2");
		Frames(300);
		Stretcher stretcher = (Stretcher)bearer.carriedObject;
		Click(1, patient.transform.position);
		Frames(400);
		Assert.Same(patient, stretcher.PatientCarried);
		// A patient put on the stretcher becomes inactive and is its PatientCarried.
		Assert.False(patient.gameObject.activeSelf);

		Click(0, helper.transform.position);
		Click(1, stretcher.transform.position);
		Frames(400);
		Assert.Same(helper, stretcher.SecondCarrier);
		// Once the helper takes the other end, the selection holds the combined carrier unit in
		// place of the firemen.
		SpecialUnit carriers = (SpecialUnit)_selection.Selected[0];

		Click(1, ambulance.transform.position);
		Choose("button_putincontainer");
		Frames(600);
		Assert.Equal(CarryableObject.State.InStorage, stretcher.currentState);
		// Uses == because a destroyed Unity object compares equal to null there, while Assert.Null
		// would still see the live reference.
		Assert.True(carriers == null);
		// Stowing the stretcher puts its patient into the ambulance.
		Assert.Equal(1, ambulance.PatientsInVehicleAmount);

		Click(0, ambulance.transform.position);
		Click(1, ambulance.transform.position);
		Choose("button_transporttohospital");
		Frames(800);
		Assert.True(patient.IsRescued);
		Assert.Null(stretcher.PatientCarried);
		// The ambulance drives to the exit point and becomes inactive, with the patient rescued
		// and off the stretcher.
		Assert.False(ambulance.gameObject.activeSelf);
	}

	[Fact]
	public void CrashedCarIsExaminedTriagedCutOpenAndItsVictimExtracted()
	{
		Map();
		HydraulicRescueTool tool = Equipment<HydraulicRescueTool>("HydraulicRescueTool", 8);
		Child(tool.gameObject, "Hose").AddComponent<NavigatingHose>().maximumLength = 30f;
		// A rescue truck with no seats; its compartment holds the hydraulic tool (id 8) with a 30
		// m hose.
		FireTruck rescue = AddTruck("VEH005", new Vector3(0f, 0f, 0f), 0, null, tool);
		rescue.pressureAttachPoint = Child(rescue.gameObject, "PressurePoint").transform;
		Patient victim;
		AccidentVehicle car = AddCrashedCar(new Vector3(-10f, 0f, 12f), out victim);
		Fireman rescuer = AddFireman("Rescuer", new Vector3(-4f, 0f, 2f));
		Fireman second = AddFireman("Second", new Vector3(-6f, 0f, 2f));
		Frames(2);
		// After two frames the victim has found the seat he sits in.
		Assert.Same(victim.Seating, car.GetComponentInChildren<Seat>());

		Click(0, rescuer.transform.position);
		// The first right-click on the car examines it; the second, after 600 frames, triages it
		// and its victim.
		Click(1, car.transform.position);
		Frames(600);
		Assert.True(car.hasBeenExamined);
		Click(1, car.transform.position);
		Frames(400);
		Assert.True(car.hasBeenTriaged);
		Assert.True(victim.Triaged);

		// Right-clicking the rescue truck fetches the tool without the menu, as it is the only
		// thing stored there.
		Click(1, rescue.transform.position);
		Frames(500);
		Assert.IsType<HydraulicRescueTool>(rescuer.carriedObject);
		Click(1, car.transform.position);
		Frames(600);
		Assert.True(car.hasBeenOpened);

		// A second fireman's right-click on the opened car extracts the victim, who leaves the
		// seat and is placed at VictimLocation.
		Click(0, second.transform.position);
		Click(1, car.transform.position);
		Frames(600);
		Assert.Null(victim.Seating);
		Assert.Same(car.transform.Find("VictimLocation"), victim.transform.parent);
	}

	[Fact]
	public void ShiftClickedWaypointsAreWalkedInTurn()
	{
		Map();
		Fireman fireman = AddFireman("Fireman", new Vector3(0f, 0f, 0f));
		Frames(2);
		Click(0, fireman.transform.position);

		// Shift is held for a frame before the clicks and released after both, so each right-click
		// adds a waypoint instead of replacing the order.
		PlayerLoop.PressKey(KeyCode.LeftShift);
		Frames(1);
		Click(1, new Vector3(10f, 0f, 0f));
		Click(1, new Vector3(10f, 0f, 10f));
		PlayerLoop.ReleaseKey(KeyCode.LeftShift);
		// The smallest distance to the first waypoint seen over 600 frames: passing within 1.1 m
		// of it shows he walked there before turning to the second.
		float nearestToFirst = float.MaxValue;
		for (int i = 0; i < 600; i++)
		{
			Frames(1);
			nearestToFirst = Mathf.Min(nearestToFirst, Vector3.Distance(fireman.transform.position, new Vector3(10f, 0f, 0f)));
		}
		Assert.True(nearestToFirst < 1.1f);
		Assert.True(Vector3.Distance(fireman.transform.position, new Vector3(10f, 0f, 10f)) < 0.3f);
		// Reaching the last waypoint clears the list.
		Assert.Empty(_selection.waypoints);
	}

	[Fact]
	public void CameraPansZoomsAndOrbits()
	{
		Map();
		Frames(2);
		float fov = _camera.fieldOfView;
		// The camera starts over the origin; 20 frames of the up arrow move it beyond z 1.
		PlayerLoop.PressKey(KeyCode.UpArrow);
		Frames(20);
		PlayerLoop.ReleaseKey(KeyCode.UpArrow);
		Assert.True(_camera.transform.position.z > 1f);

		// A scroll of 1 for 5 frames narrows the field of view.
		PlayerLoop.SetAxis("Mouse ScrollWheel", 1f);
		Frames(5);
		PlayerLoop.SetAxis("Mouse ScrollWheel", 0f);
		Assert.True(_camera.fieldOfView < fov);

		float yaw = _camera.transform.eulerAngles.y;
		PlayerLoop.PressKey(KeyCode.E);
		Frames(20);
		PlayerLoop.ReleaseKey(KeyCode.E);
		// E turns the camera about the vertical axis; the yaw must differ even after rounding to
		// one decimal place.
		Assert.NotEqual(yaw, _camera.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void FireHeatsItsRoomWhichIgnitesWhatIsInsideButNotWhatIsOutside()
	{
		Map();
		new GameObject("Environment").AddComponent<Environment>();
		BurningObject fire = Burnable("Sofa", new Vector3(0f, 0f, 0f), 700f);
		BurningObject inside = Burnable("Shelf", new Vector3(8f, 0f, 0f), 20f);
		BurningObject outside = Burnable("Bench", new Vector3(-8f, 0f, 0f), 20f);
		GameObject level = new GameObject("1");
		GameObject room = Child(level, "Kitchen");
		// The room's 12 m box centred at x 5 runs from x -1 to 11, so the sofa at 0 and the shelf
		// at 8 are inside and the bench at -8 is outside.
		room.transform.position = new Vector3(5f, 0f, 0f);
		room.AddComponent<BoxCollider>().size = new Vector3(12f, 4f, 6f);
		Room kitchen = room.AddComponent<Room>();

		Frames(1500);
		// Objects find the room they stand in; the room warms above 100 degrees and ignites the
		// shelf, while the bench stays cold.
		Assert.Same(kitchen, inside.CurrentRoom);
		Assert.True(kitchen.temperature > 100f);
		Assert.True(inside.IsBurning());
		Assert.False(outside.IsBurning());
	}

	[Fact]
	public void FireInARoomWithoutSmokeBurnsAsFastAsInTheOpen()
	{
		Map();
		new GameObject("Environment").AddComponent<Environment>();
		BurningObject inside = Burnable("Shelf", new Vector3(5f, 0f, 0f), 300f);
		// 40 m away, far from the room and from the other object.
		BurningObject outside = Burnable("Bench", new Vector3(-40f, 0f, 0f), 300f);
		GameObject room = Child(new GameObject("1"), "Kitchen");
		room.transform.position = new Vector3(5f, 0f, 0f);
		room.AddComponent<BoxCollider>().size = new Vector3(12f, 4f, 6f);
		room.AddComponent<Room>();

		Frames(250);
		// After 250 frames the object in the room is at most 10 degrees colder than the one in the
		// open.
		Assert.True(inside.temperature > outside.temperature - 10f);
	}

	[Fact]
	public void FiremanIsPulledBackWhenTheSupplyHoseRunsOut()
	{
		Map();
		// The truck stands at z 18, so the supply attach point is at z 14.5.
		FireTruck truck = AddTruck("VEH001", new Vector3(0f, 0f, 18f), 1, null, CouplerPrefab());
		WaterSupply supply = Tank(truck, 100f);
		Fireman fireman = AddFireman("Fireman", new Vector3(-4f, 0f, 14f));
		Frames(2);
		MainCoupler coupler = AttachCoupler(fireman, truck);

		// The order at z -19 is 33.5 m from the attach point, more than the 20 m supply hose
		// reaches.
		Click(1, new Vector3(0f, 0f, -19f));
		float farthest = 0f;
		for (int i = 0; i < 1500; i++)
		{
			Frames(1);
			// The largest distance from the attach point over 1500 frames; it stays below 31 m.
			farthest = Mathf.Max(farthest, Vector3.Distance(fireman.transform.position, supply.attachPoint.position));
		}
		Assert.True(farthest < 31f);
		Assert.Same(coupler, fireman.carriedObject);
		// He keeps the coupler and is sent back towards the attach point.
		Assert.Equal(supply.attachPoint.position, ((MoveTo)fireman.CurrentTask).MoveTarget);
	}

	[Fact]
	public void HighPressureHoseFromATenderIsNotStuckAtItAndComesLooseFromACrateOnTheWayBack()
	{
		Map();
		// Id 3, with a 40 m hose and a nozzle holding no water of its own.
		HighPressureHose prefab = Equipment<HighPressureHose>("HighPressureHose", 3);
		Child(prefab.gameObject, "Hose").AddComponent<NavigatingHose>().maximumLength = 40f;
		Nozzle(prefab.gameObject, 0f);
		FireTruck tender = AddTruck("VEH005", new Vector3(0f, 0f, 0f), 0, null, prefab);
		// The tank's attach point, 3.5 m behind the tender, is where the hose starts.
		Vector3 start = Tank(tender, 100f).attachPoint.position;
		GameObject crate = new GameObject("Crate");
		// The crate spans z -8.5 to -7.5 and x -4 to -2, between the fireman's start and the point
		// he is sent to.
		crate.transform.position = new Vector3(-3f, 0f, -8f);
		crate.AddComponent<BoxCollider>().size = new Vector3(2f, 3f, 1f);
		Fireman fireman = AddFireman("Fireman", new Vector3(-4f, 0f, 2f));
		// He may carry only this hose, so right-clicking the tender takes it.
		fireman.carryableObjectTypes = new string[] { "HighPressureHose" };
		Frames(2);

		// Taken beside the tender, whose body lies between the fireman and the attach point.
		Click(0, fireman.transform.position);
		Click(1, tender.transform.position);
		Frames(500);
		NavigatingHose hose = fireman.currentHose;
		// Though the tender's body lies between him and the attach point, the hose starts with the
		// attach point as its only stuck point.
		Assert.Equal(new Vector3[] { start }, hose.StuckPoints);

		// Walked out behind the crate, the hose sticks there; walked back, it comes loose.
		Click(1, new Vector3(-6f, 0f, -12f));
		Frames(600);
		Assert.Equal(2, hose.StuckPoints.Count);
		// Walked to (-6, 0, -12), the hose bends around the crate, adding a stuck point beyond z
		// -8.
		Assert.True(hose.GetLastStuckPoint().z < -8f);
		Click(1, new Vector3(-4f, 0f, 2f));
		Frames(600);
		// Walking back to the start frees it, leaving the attach point alone.
		Assert.Equal(new Vector3[] { start }, hose.StuckPoints);
	}

	[Fact]
	public void FullCompartmentRefusesWhatIsCarriedBack()
	{
		Map();
		// The compartment is full with its one kit.
		FireTruck truck = AddTruck("VEH010", new Vector3(0f, 0f, 0f), 1, null, Equipment<FirstAidKit>("FirstAidKit", 5));
		FirstAidKit prefab = Equipment<FirstAidKit>("SpareKit", 5);
		prefab.currentState = CarryableObject.State.OnGround;
		// The prefab was set to OnGround first, so this copy lies on the ground 1 m from the
		// fireman.
		FirstAidKit spare = (FirstAidKit)Object.Instantiate(prefab, new Vector3(-5f, 0f, 3f), Quaternion.identity);
		Fireman fireman = AddFireman("Fireman", new Vector3(-6f, 0f, 4f));
		Frames(2);
		Click(0, fireman.transform.position);
		Click(1, spare.transform.position);
		Frames(200);
		Assert.Same(spare, fireman.carriedObject);

		Click(1, truck.transform.position);
		Choose("button_putincontainer");
		Frames(400);
		Assert.Same(spare, fireman.carriedObject);
		Assert.Equal(CarryableObject.State.Carried, spare.currentState);
		// The full compartment refuses it: he keeps carrying it and the compartment still holds
		// only the first kit.
		Assert.Single(truck.GetComponentInChildren<CarryableObjectContainer>().AllObjects());
	}

	[Fact]
	public void FullTruckIsNotOfferedToBoard()
	{
		Map();
		FireTruck truck = AddTruck("VEH001", new Vector3(0f, 0f, 0f), 1, null);
		Fireman first = AddFireman("First", new Vector3(-4f, 0f, 0f));
		Fireman second = AddFireman("Second", new Vector3(-6f, 0f, 0f));
		Frames(2);
		// The only seat is filled directly, without the walk.
		truck.EnterFireman(first);

		Click(0, second.transform.position);
		Click(1, truck.transform.position);
		// With no room the boarding button is not shown at all, so Find returns null and nothing
		// is queued.
		Assert.Null(GameObject.Find("button_getinvehicle"));
		Assert.Null(second.NextTask);
		Assert.False(truck.RoomForFireman());
	}

	[Fact]
	public void TruckTurretDrivesInRangeAndSpraysTheTankWaterOnTheFire()
	{
		Map();
		new GameObject("Environment").AddComponent<Environment>();
		// The turret is added through the fit callback, 1.5 m up and 2 m forward, with its own
		// nozzle holding no water.
		FireTruck truck = AddTruck("VEH001", new Vector3(0f, 0f, 0f), 1, delegate(GameObject go)
		{
			GameObject turret = Child(go, "Turret");
			turret.transform.localPosition = new Vector3(0f, 1.5f, 2f);
			Nozzle(turret, 0f);
			turret.AddComponent<Waterturret>();
		});
		WaterSupply supply = Tank(truck, 100f);
		// The shed is 18 m ahead, so the truck has to close in to 10 m or less before spraying.
		BurningObject fire = Burnable("Shed", new Vector3(0f, 0f, 18f), 600f);
		Frames(2);

		Click(0, truck.transform.position);
		Click(1, fire.transform.position);
		Frames(1000);
		Assert.True(Vector3.Distance(truck.transform.position, fire.transform.position) <= 10f);
		Assert.True(supply.waterAmount < 100f);
		Assert.True(fire.temperature < fire.burningMaterial.smokingTemperature);
	}

	// Each selected fireman gets a card, and the same card again when he is selected once more.
	[Fact]
	public void FiremenSelectedAgainGetTheirOwnCardsBack()
	{
		Map();
		Fireman[] firemen = new Fireman[3];
		// Character ids from the asset controller's new game; each fireman is named by his id and
		// given that character.
		string[] ids = { "CHAR016", "CHAR040", "CHAR026" };
		for (int i = 0; i < 3; i++)
		{
			firemen[i] = AddFireman(ids[i], new Vector3(i * 2f, 0f, 0f));
			firemen[i].MyCharacter = AssetController.Instance.GetCharacterById(ids[i]);
		}
		GameObject go = new GameObject("SelectedCards");
		go.SetActive(false);
		SelectedCharacterCardManager manager = go.AddComponent<SelectedCharacterCardManager>();
		// The manager is set up inactive with its mode and card prefab, then activated.
		manager.mode = SelectedCharacterCardManager.Mode.ActionMode;
		manager.characterCardPrefab = PlayerLoop.CreatePrefab("Tests/CharacterCard", "CharacterCard");
		manager.characterCardPrefab.AddComponent<SelectedCharacterCard>();
		go.SetActive(true);
		Frames(2);

		// Each fireman is clicked twice, in turn; six selections must still leave only three
		// cards.
		foreach (Fireman selected in new Fireman[] { firemen[0], firemen[1], firemen[2], firemen[0], firemen[1], firemen[2] })
		{
			Click(0, selected.transform.position);
			Frames(5);
		}
		Assert.Equal(3, go.GetComponentsInChildren<SelectedCharacterCard>(true).Length);
	}

	[Fact]
	public void ClickAndBoxSelectUnitsAndAMoveOrderWalksThemThere()
	{
		Map();
		Fireman first = AddFireman("First", new Vector3(0f, 0f, 0f));
		Fireman second = AddFireman("Second", new Vector3(4f, 0f, 0f));
		Frames(2);

		Click(0, first.transform.position);
		Assert.Equal(new Unit[] { first }, _selection.Selected);

		// A drag from (-2, 0, -2) to (6, 0, 2): the press, the move and the release each take a
		// frame, and the box covers both firemen at x 0 and 4.
		PlayerLoop.SetMousePosition(_camera.WorldToScreenPoint(new Vector3(-2f, 0f, -2f)));
		PlayerLoop.SetMouseButton(0, true);
		Frames(1);
		PlayerLoop.SetMousePosition(_camera.WorldToScreenPoint(new Vector3(6f, 0f, 2f)));
		Frames(1);
		PlayerLoop.SetMouseButton(0, false);
		Frames(1);
		Assert.Equal(2, _selection.Selected.Count);

		// One right-click orders every selected unit; the first has a MoveTo task at once, and
		// after 800 frames both are within 3 m of the point.
		Click(1, new Vector3(0f, 0f, 20f));
		Assert.IsType<MoveTo>(first.CurrentTask);
		Frames(800);
		Assert.True(Vector3.Distance(first.transform.position, new Vector3(0f, 0f, 20f)) < 3f);
		Assert.True(Vector3.Distance(second.transform.position, new Vector3(0f, 0f, 20f)) < 3f);
	}
}
