/*
 * Tests the modding features end to end. Each test writes OBJ models, short PNG files and mod XML
 * to disk, then drives the game through direct calls and through simulated mouse clicks and typed
 * GUI text. It advances frames, then checks the objects built or the XML read back. Most helpers
 * act and then run one frame with Frames, so an effect is in place before the next step.
 * BuildTruck and AssertTruckDressed are shared by the tests that load a mod vehicle: one builds
 * the truck and the other checks it against the values in VehicleXml or their workshop
 * equivalents.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;
using Xunit;

/// Mods: loading mod vehicles, the vehicle workshop (ModdingGUI) and the map editor (MapCreator).
public class ModTests : EngineTest
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this setup runs before every test. It gives
	/// the PrefabHolder an empty equipment list, registers a VehicleConfig asset and resets the
	/// asset controller, so each test starts from the same assets.
	/// </summary>
	public ModTests()
	{
		Language.SwitchLanguage(LanguageCode.EN);
		PlayerLoop.CreatePrefab("System/PrefabHolder", "PrefabHolder").AddComponent<PrefabHolder>().equipmentPrefabs = new CarryableObject[0];
		PlayerLoop.RegisterAsset("Scriptable Objects/VehicleConfig", ScriptableObject.CreateInstance<VehicleConfig>());
		AssetController.Instance.ResetAssetController();
	}

	// An OBJ box of size 1 around x, with faces given by negative (relative) indices.
	static string Box(string name, float x)
	{
		// Bits 0, 1 and 2 of i choose the x, y and z corner. For example, with x = 3, vertex 0 is
		// (2.5, -0.5, -0.5) and vertex 7 is (3.5, 0.5, 0.5). InvariantCulture keeps "." as the
		// decimal mark in any locale.
		StringBuilder sb = new StringBuilder("g " + name + "\n");
		for (int i = 0; i < 8; i++)
			sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "v {0} {1} {2}\n", x + ((i & 1) - 0.5f), (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f);
		// Each face uses negative indices, which count back from the last vertex written, so -8 is
		// corner 0 of this box. Because of this, several boxes can be joined in one file without
		// renumbering. "-8 -7 -5 -6" is the z = -0.5 side, going through corners 0, 1, 3 and 2.
		foreach (string f in new string[] { "-8 -7 -5 -6", "-4 -3 -1 -2", "-8 -7 -3 -4", "-6 -5 -1 -2", "-8 -6 -2 -4", "-7 -5 -1 -3" })
			sb.Append("f " + f + "\n");
		return sb.ToString();
	}

	/// <summary>
	/// Writes 33 bytes: a fixed 16-byte start, then width and height, with the rest left zero. That
	/// is enough for the loader to read the texture size, which the tests check.
	/// </summary>
	static void Png(string path, int width, int height)
	{
		byte[] data = new byte[33];
		new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52 }.CopyTo(data, 0);
		// Sizes are stored as two bytes, high byte first, so only values up to 65535 fit. For
		// example, 128 becomes 0x00, 0x80 at offsets 18 and 19.
		data[18] = (byte)(width >> 8); data[19] = (byte)width;
		data[22] = (byte)(height >> 8); data[23] = (byte)height;
		File.WriteAllBytes(path, data);
	}

	// A model with a body, a wheel and a door, its texture (64x32) and a portrait (128x64) in folder.
	string WriteModelFiles(string folder)
	{
		Directory.CreateDirectory(folder);
		// Three unit boxes at x = 0, 3 and -3 become the groups Body, Wheel and Door. Later tests
		// find them by these names and click on them.
		File.WriteAllText(folder + "/truck.obj", "# truck\n" + Box("Body", 0) + Box("Wheel", 3) + Box("Door", -3));
		Png(folder + "/truck.png", 64, 32);
		Png(folder + "/portrait.png", 128, 64);
		return folder + "/truck.obj";
	}

	static Camera MainCamera(Vector3 position, Vector3 lookAt)
	{
		GameObject go = new GameObject("Main Camera", typeof(Camera));
		// The tag is what lets Camera.main return this camera. ClickOn relies on that.
		go.tag = "MainCamera";
		go.transform.position = position;
		go.transform.LookAt(lookAt);
		return go.camera;
	}

	// A left click on the object through the main camera.
	static void ClickOn(GameObject target)
	{
		// The click goes to the screen point of the collider's centre, so the target needs a
		// collider that the main camera can see.
		PlayerLoop.SetMousePosition(Camera.main.WorldToScreenPoint(target.collider.bounds.center));
		// The button is held down for one frame and released in the next. Code that watches for a
		// press and then a release therefore sees each change in its own frame.
		PlayerLoop.SetMouseButton(0, true);
		Frames(1);
		PlayerLoop.SetMouseButton(0, false);
		Frames(1);
	}

	static void Gui(string click, string afterLabel = null)
	{
		PlayerLoop.ClickGUI(click, afterLabel);
		Frames(1);
	}

	static void Type(string label, string text)
	{
		PlayerLoop.TypeGUI(label, text);
		Frames(1);
	}

	// What FreeplayStationManager does for a mod vehicle: load its model, then dress a VEHMOD truck with it.
	static GameObject BuildTruck(Vehicle vehicle)
	{
		GameObject model = null;
		Action<GameObject> loaded = delegate(GameObject go) { model = go; };
		// The load is started first and the handler is attached only afterwards, before Frames(1).
		// The assertion expects the loaded event to fire during that frame. If it fires earlier or
		// later, model stays null and the test fails.
		ModdedFireTruck.LoadCustomVehicleModel(vehicle.PathToXml);
		ModelImporter.ObjectLoaded += loaded;
		Frames(1);
		ModelImporter.ObjectLoaded -= loaded;
		Assert.NotNull(model);
		// The truck carries both a FireTruck and a ModdedFireTruck. SetFireTruck places the loaded
		// model under the truck's transform and sets up doors, wheels and water as the vehicle
		// describes.
		GameObject truck = new GameObject("VEHMOD", typeof(FireTruck), typeof(ModdedFireTruck));
		truck.GetComponent<ModdedFireTruck>().SetFireTruck(model, truck.transform, vehicle);
		return truck;
	}

	/// <summary>
	/// The expected values come from VehicleXml: the door Door as LeftDoor with time 1.5, one
	/// Rotating tire called Wheel, the AttachPoint object and 4 character slots. Only the water
	/// amount changes between tests.
	/// </summary>
	static void AssertTruckDressed(GameObject truck, float water)
	{
		FireTruck fireTruck = truck.GetComponent<FireTruck>();
		Assert.Equal("Door", Assert.Single(fireTruck.accessDoors).name);
		ContainerDoor door = fireTruck.accessDoors[0].GetComponent<ContainerDoor>();
		Assert.Equal(ContainerDoor.AccessType.LeftDoor, door.type);
		Assert.Equal(1.5f, door.time);
		VehicleWheel wheel = Assert.Single(truck.GetComponent<VehicleControl>().wheels);
		Assert.Equal(VehicleWheel.WheelType.Rotating, wheel.type);
		Assert.Equal(water, truck.GetComponent<WaterSupply>().startingWaterAmount);
		Assert.Equal("AttachPoint", truck.GetComponent<WaterSupply>().attachPoint.name);
		Assert.Equal(4, fireTruck.vehicleCapacity);
	}

	/// <summary>
	/// Model, texture and portrait paths are relative to the mod folder that WriteTestMod fills.
	/// The waterSupply amount of 2000 is what the tests read back as Watertank.
	/// </summary>
	const string VehicleXml = @"<Rescue2013CustomObject modName='TestMod'>
<name>Pumper</name><description>A pumper</description><unittype>PMP</unittype><vehicletype>ModFireVehicle</vehicletype>
<charactersslots>4</charactersslots><model path='truck.obj' /><material texture='truck.png' /><portrait path='portrait.png' />
<rotation>(0.000, 0.000, 0.000, 1.000)</rotation><scale>(1.000, 1.000, 1.000)</scale>
<waterSupply amount='2000'><gameObjectName>AttachPoint</gameObjectName><parent>truck</parent><position>(0.000, 1.000, 0.000)</position><rotation>(0.000, 0.000, 0.000, 1.000)</rotation></waterSupply>
<doors><door object='Door' accesstype='Personnel' type='LeftDoor' time='1.5' easetype='linear' /></doors>
<tires><tire object='Wheel' type='Rotating' /></tires>
</Rescue2013CustomObject>";

	string WriteTestMod()
	{
		// File names are appended straight onto the returned path, so the tests expect it to end
		// with a separator.
		string modPath = ModdingSupportManager.GetModPath("TestMod");
		WriteModelFiles(modPath);
		File.WriteAllText(modPath + "Mod.xml", "<RescueMod><name>TestMod</name><author>Me</author></RescueMod>");
		Directory.CreateDirectory(modPath + "Vehicles");
		File.WriteAllText(modPath + "Vehicles/Pumper.xml", VehicleXml);
		return modPath;
	}

	[Fact]
	public void ModVehicleJoinsCatalogueAndIsBuiltAsTruck()
	{
		WriteTestMod();
		RescueMod.FindAllMods();

		RescueMod mod = RescueMod.GetModByName("TestMod");
		Assert.Equal("Me", mod.Author);
		// GetModVehicles is given the fire vehicle list and the mod. With one vehicle file,
		// exactly one ModdedVehicle is expected back.
		Vehicle vehicle = Assert.Single(FreePlayController.Instance.GetModVehicles(FreePlayConfig.GetVehiclesByType(FreePlayConfig.FreePlayVehicleType.Fire), mod));
		Assert.IsType<ModdedVehicle>(vehicle);
		Assert.Equal("Pumper", vehicle.Name);
		Assert.Equal("PMP", vehicle.UnitType);
		Assert.Equal(2000f, vehicle.Watertank);
		// 128 is the width written into portrait.png. The portrait texture also takes the
		// vehicle's name.
		Assert.Equal(128, vehicle.PortraitTexture.width);
		Assert.Equal("Pumper", vehicle.PortraitTexture.name);

		GameObject truck = BuildTruck(vehicle);
		AssertTruckDressed(truck, 2000f);
		Assert.Equal(64, truck.GetComponentInChildren<MeshRenderer>().material.mainTexture.width);
	}

	[Fact]
	public void ModTruckIsBuiltWhenADoorIsMissingFromItsModel()
	{
		string modPath = WriteTestMod();
		// A door entry for Hatch, which the model does not contain, is put before the real one.
		// The truck should still be built with Door as its only access door.
		File.WriteAllText(modPath + "Vehicles/Pumper.xml", VehicleXml.Replace("<doors>", "<doors><door object='Hatch' accesstype='Personnel' type='LeftDoor' time='1' easetype='linear' />"));
		RescueMod.FindAllMods();
		AssertTruckDressed(BuildTruck(RescueMod.GetModByName("TestMod").ModVehicles[0]), 2000f);
	}

	[Fact]
	public void WorkshopSavesImportedVehicleAsModThatLoads()
	{
		string objPath = WriteModelFiles(DataFolder + "/work");
		string png = DataFolder + "/work/truck.png";
		MainCamera(new Vector3(0, 0, -10), Vector3.zero);
		new GameObject("ModEditor", typeof(ModEditor));
		new GameObject("ModdingGUI", typeof(ModdingGUI));
		Frames(1);

		// The clicks follow the workshop screens in order: create and name the mod, open it, start
		// a new vehicle and load the OBJ. Type(null, …) fills the field that has no label.
		Gui("Create new Mod:");
		Type("Name: ", "Workshop");
		Gui("Create!");
		Gui("Workshop");
		Gui("Mod");
		Gui("Create new");
		Type(null, objPath);
		Gui("Load");
		Frames(1);
		GameObject model = ModelImporter.GetLastLoadedGameObject();
		Assert.Equal("truck", model.name);
		// Loading adds a MeshCollider to each part. Without one, the later clicks on Wheel and
		// Door would have nothing to hit.
		Assert.NotNull(model.transform.FindByName("Wheel").GetComponent<MeshCollider>());

		Type("Select texture (.png)", png);
		Gui("Load texture");
		Assert.Equal(64, model.transform.FindByName("Body").renderer.material.mainTexture.width);
		Type("Vehicle name: ", "Tender");
		Type("Amount of personnel: ", "4");
		Type("Unit type: (example: DPT)", "TND");
		Type("Select portrait texture (.png)", DataFolder + "/work/portrait.png");

		Gui("Select tire");
		ClickOn(model.transform.FindByName("Wheel").gameObject);
		// These option clicks do not advance a frame themselves. The frame that the following
		// Gui("OK") runs comes after all of them.
		PlayerLoop.ClickGUI("Rotating");
		Gui("OK");
		Gui("Select door");
		ClickOn(model.transform.FindByName("Door").gameObject);
		PlayerLoop.ClickGUI("LeftDoor");
		PlayerLoop.ClickGUI("Personnel");
		PlayerLoop.ClickGUI("linear");
		Type("Door opening time:", "1.5");
		Gui("OK");

		Gui("Does vehicle have water supply?");
		Type("Water amount:", "750");
		Gui("Create water supply's gameObject");
		Frames(1);
		// After the water supply object is made and a frame has passed, the next click lands on
		// Body.
		ClickOn(model.transform.FindByName("Body").gameObject);
		Gui("Save");

		RescueMod.FindAllMods();
		Vehicle vehicle = Assert.Single(RescueMod.GetModByName("Workshop").ModVehicles);
		Assert.Equal("Tender", vehicle.Name);
		Assert.Equal(4, vehicle.CharacterSlots);
		Assert.Equal(128, vehicle.PortraitTexture.width);
		// The workshop entries (door time 1.5, 4 personnel, water 750) should give the same truck
		// as a hand-written XML file.
		AssertTruckDressed(BuildTruck(vehicle), 750f);
	}

	[Fact]
	public void ImportedModelIsShownIn3DView()
	{
		string objPath = WriteModelFiles(DataFolder + "/work");
		new GameObject("GUICamera", typeof(Camera));
		GameObject spawn = new GameObject("RenderTargetSpawnPoint");
		new GameObject("Container").transform.parent = spawn.transform;
		GameObject viewCamera = new GameObject("3DViewCamera", typeof(Camera));
		viewCamera.transform.position = new Vector3(0, 0, -10);
		viewCamera.camera.fieldOfView = 40;
		GameObject view = new GameObject("_3DView");
		// View3D is added while the object is inactive, so automatic rotation can be switched off
		// before the component runs. Then the object is turned back on.
		view.SetActive(false);
		view.AddComponent<View3D>().automaticRotationEnabled = false;
		view.SetActive(true);
		GameObject display = new GameObject("Display", typeof(View3DDisplay));
		ModelImporter.Load3d(objPath);
		Frames(2);

		GameObject shown = view.GetComponent<View3D>().SpawnTarget(ModelImporter.GetLastLoadedGameObject(), true);
		Assert.Equal(View3D.container.transform, shown.transform.parent);
		Assert.Equal(3, shown.GetComponentsInChildren<MeshFilter>().Length);

		display.SendMessage("OnDrag", new Vector2(30, 0));
		// A horizontal drag of 30 turns the container by -30 degrees, which reads as 330. The last
		// argument is xUnit's number of decimal places to round to.
		Assert.Equal(330f, View3D.container.transform.localEulerAngles.z, 1);
		PlayerLoop.SetMouseButton(0, true);
		// With the button held and Mouse X at 9 for one frame, the camera should orbit the origin.
		// It leaves z = -10 but stays at distance 10 and keeps facing the origin.
		PlayerLoop.SetAxis("Mouse X", 9f);
		Frames(1);
		Assert.NotEqual(-10f, viewCamera.transform.position.z, 1);
		Assert.Equal(10f, viewCamera.transform.position.magnitude, 2);
		Assert.True(Vector3.Angle(viewCamera.transform.forward, -viewCamera.transform.position) < 0.1f);
	}

	// The map editor, its camera looking down on (centre, 0, centre), working on the new mod "Maps".
	void MapEditorOnModMaps(float centre)
	{
		// The 0.01 offset in z keeps the view direction from being exactly parallel to the world
		// up axis that LookAt uses.
		MainCamera(new Vector3(centre, 100, centre), new Vector3(centre, 0, centre + 0.01f));
		new GameObject("MapCreator", typeof(MapCreator));
		new GameObject("MapEditorGUI", typeof(MapEditorGUI));
		Frames(1);
		// The mod is created first, so setting the name in the editor refers to a mod that already
		// exists.
		RescueMod.TryCreateRescueMod("Maps", "", "", "", "1");
		Type("Name of mod:", "Maps");
		Gui("Set name");
	}

	[Fact]
	public void MapEditorExportsMapThatReadsBack()
	{
		MapEditorOnModMaps(80);
		Type("Decription of mod:", "Two by two");
		Gui("Store");
		Type("Map size", "2");
		Gui("Set", "Map size");
		GameObject plane = GameObject.Find("map00");
		// Size 2 gives four tiles, named map00 to map03.
		Assert.NotNull(GameObject.Find("map03"));

		ClickOn(plane);
		Png(ModdingSupportManager.GetModPath("Maps") + "Maps/Textures/grass.png", 16, 16);
		Type("Set texture name", "grass");
		Gui("Set", "Set texture name");
		Gui("Rotate clockwise");
		Gui("Mirror");
		Gui("Write map to file");

		XmlDocument document = new XmlDocument();
		document.Load(ModdingSupportManager.GetModPath("Maps") + "Maps/Config.xml");
		XmlElement map = document.DocumentElement;
		Assert.Equal("2", map.GetAttribute("size"));
		Assert.Equal("Two by two", map.GetAttribute("description"));
		// Only the tile that was given a texture is written, so exactly one plane entry is
		// expected.
		XmlElement entry = (XmlElement)Assert.Single(map.SelectNodes("Ground/plane"));
		Assert.Equal("00", entry.GetAttribute("id"));
		Assert.Equal("grass", entry.GetAttribute("texture"));
		// The mirror flag is written as "True".
		Assert.Equal("True", entry.GetAttribute("mirror"));
		Assert.Equal(plane.transform.position, Vector3.zero.FromString(entry.GetAttribute("position")));
		Quaternion r = Quaternion.identity.FromString(entry.GetAttribute("rotation"));
		// The rotation read from text may not be exactly unit length, so it is normalised before
		// the angle check. A tolerance of 1 degree allows for rounding in the text.
		float n = Mathf.Sqrt(r.x * r.x + r.y * r.y + r.z * r.z + r.w * r.w);
		Assert.True(Quaternion.Angle(plane.transform.rotation, new Quaternion(r.x / n, r.y / n, r.z / n, r.w / n)) < 1f);
	}

	[Fact]
	public void MapEditorKeepsTileTextureInItsPlaceWhenMapIsResized()
	{
		MapEditorOnModMaps(160);
		Type("Map size", "2");
		Gui("Set", "Map size");
		// Tile 03 is at cell (1, 1), since 1·2+1 = 3.
		ClickOn(GameObject.Find("map03"));
		Png(ModdingSupportManager.GetModPath("Maps") + "Maps/Textures/grass.png", 16, 16);
		Type("Set texture name", "grass");
		Gui("Set", "Set texture name");

		Type("Map size", "3");
		Gui("Set", "Map size");
		// After resizing to 3, the same cell is 1·3+1 = 4. The texture must move to map04, and the
		// exported id must follow it.
		Assert.Equal("grass", GameObject.Find("map04").renderer.material.mainTexture.name);
		Gui("Write map to file");
		XmlDocument document = new XmlDocument();
		document.Load(ModdingSupportManager.GetModPath("Maps") + "Maps/Config.xml");
		Assert.Equal("04", ((XmlElement)Assert.Single(document.SelectNodes("Map/Ground/plane"))).GetAttribute("id"));
	}

	[Fact]
	public void ImporterMakesOneMeshPerGroupFromObjFaces()
	{
		string path = DataFolder + "/quad.obj";
		// There are four vertices, two texture coordinates and one normal. The quad under "o Quad"
		// uses absolute indices counted from 1, and the triangle under "g Tri" uses -4 -3 -2,
		// which are vertices 1 to 3.
		File.WriteAllText(path, "v 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 0\nvt 0 0\nvt 1 0\nvn 0 0 1\no Quad\nf 1/1/1 2/2/1 3/1/1 4/2/1\ng Tri\nf -4 -3 -2\n");
		ModelImporter.Load3d(path);
		Frames(1);

		GameObject[] gos = ModelImporter.LastLoaded;
		// The root object takes the file name, followed by one object for each o or g block.
		Assert.Equal(new string[] { "quad", "Quad", "Tri" }, Array.ConvertAll(gos, delegate(GameObject go) { return go.name; }));
		Mesh quad = gos[1].GetComponent<MeshFilter>().mesh;
		// The quad 0,1,2,3 is split into a fan from vertex 0 with the winding reversed: (0,2,1)
		// and (0,3,2).
		Assert.Equal(new int[] { 0, 2, 1, 0, 3, 2 }, quad.triangles);
		// The first vertex, (1, 0, 0), comes back with x negated.
		Assert.Equal(new Vector3(-1, 0, 0), quad.vertices[0]);
		Assert.Equal(new Vector2(1, 0), quad.uv[1]);
		Assert.Equal(new Vector3(0, 0, 1), quad.normals[3]);
		Mesh tri = gos[2].GetComponent<MeshFilter>().mesh;
		Assert.Equal(new int[] { 0, 2, 1 }, tri.triangles);
		Assert.Equal(new Vector3(-1, 1, 0), tri.vertices[1]);
		// Group objects sit two levels below the root, not directly under it.
		Assert.Equal(gos[0].transform, gos[2].transform.parent.parent);
	}

	[Fact]
	public void ImporterReplacesLastModelUnlessKeptAndSurvivesMissingFile()
	{
		string path = WriteModelFiles(DataFolder + "/work");
		ModelImporter.Load3d(path);
		Frames(1);
		GameObject first = ModelImporter.GetLastLoadedGameObject();
		// When the second argument is true, GetLastLoadedGameObject returns null after the load. A
		// plain load then sets it again.
		ModelImporter.Load3d(path, true);
		Frames(1);
		GameObject second = ModelImporter.GetLastLoadedGameObject();
		ModelImporter.Load3d(path);
		Frames(1);
		GameObject third = ModelImporter.GetLastLoadedGameObject();
		Assert.True(first != null && second == null && third != null);

		// A path with no file behind it must leave the last loaded object unchanged.
		ModelImporter.Load3d(DataFolder + "/missing.obj");
		Frames(1);
		Assert.Same(third, ModelImporter.GetLastLoadedGameObject());
	}

	[Fact]
	public void ModsNeedModXmlAndNamesAreUnique()
	{
		Directory.CreateDirectory(ModdingSupportManager.GetModPath("NoXml"));
		// The only file here is Readme.xml, so NoXml is not counted as a mod. Bare has Mod.xml and
		// is the single mod found.
		File.WriteAllText(ModdingSupportManager.GetModPath("NoXml") + "Readme.xml", "<RescueMod />");
		Directory.CreateDirectory(ModdingSupportManager.GetModPath("Bare"));
		File.WriteAllText(ModdingSupportManager.GetModXml("Bare"), "<RescueMod><name>Bare</name></RescueMod>");
		RescueMod.FindAllMods();

		RescueMod bare = Assert.Single(RescueMod.AllRescueMods);
		// A mod XML without an author gives "-".
		Assert.Equal("-", bare.Author);
		// A mod with no vehicles gives null rather than an empty list.
		Assert.Null(FreePlayController.Instance.GetModVehicles(FreePlayConfig.FireVehicles, bare));
		// An existing name is refused and the mod list stays as it was. A new name is added,
		// giving 2 mods.
		Assert.False(RescueMod.TryCreateRescueMod("Bare", "", "Other", "", "2"));
		Assert.True(RescueMod.TryCreateRescueMod("New", "", "Me", "", "1"));
		Assert.Equal("Me", RescueMod.GetModByName("New").Author);
		Assert.Equal(2, RescueMod.AllRescueMods.Count);
	}

	[Fact]
	public void ModVehicleWithoutPortraitFileGetsGenericPortraitAlsoWhenBought()
	{
		Texture2D generic = new Texture2D(32, 32);
		// Registered under GenericVehiclePortrait, this texture is used when a vehicle's portrait
		// file is missing.
		PlayerLoop.RegisterAsset(ModdingSupportManager.GenericVehiclePortrait, generic);
		string modPath = WriteTestMod();
		File.Delete(modPath + "portrait.png");
		RescueMod.FindAllMods();

		Vehicle vehicle = RescueMod.GetModByName("TestMod").ModVehicles[0];
		Assert.Same(generic, vehicle.PortraitTexture);
		// The shared generic texture is renamed to the vehicle that uses it.
		Assert.Equal("Pumper", generic.name);
		// A vehicle built from this one keeps the same portrait object and XML path.
		Vehicle bought = new ModdedVehicle(vehicle, true, null);
		Assert.Same(generic, bought.PortraitTexture);
		Assert.Equal(vehicle.PathToXml, bought.PathToXml);
	}

	[Fact]
	public void SavedVehicleKeepsFirstSaveUnlessReplacedAndListsContainerDoors()
	{
		string path = WriteModelFiles(DataFolder + "/work");
		ModelImporter.Load3d(path);
		Frames(1);
		ModelImporter.SaveObjectParameters parameters = new ModelImporter.SaveObjectParameters
		{
			gos = ModelImporter.LastLoaded, modName = "Saved", modelPath = path, modelName = "Rescue", personnel = 2,
			vehicleType = Vehicle.VehicleType.ModRescueVehicle, tires = new System.Collections.Generic.List<TireInfo>(),
			doors = new System.Collections.Generic.List<DoorInfo> { new DoorInfo { gameObjectName = "Door", doorAccessType = DoorAccessType.Container } },
		};
		// Without replace, the second save with 6 personnel must leave the first file alone, so
		// the file still says 2. Setting replace to true then overwrites it with 6.
		ModelImporter.SaveObject(parameters);
		parameters.personnel = 6;
		ModelImporter.SaveObject(parameters);

		XmlDocument document = new XmlDocument();
		document.Load(ModdingSupportManager.GetModPath("Saved") + "Vehicles/Rescue.xml");
		Assert.Equal("2", document.SelectSingleNode("//charactersslots").InnerText);
		Assert.Equal("Door", document.SelectSingleNode("//containerdoor/@object").Value);
		Assert.Equal("EQUIPMENT_003", document.SelectSingleNode("//carryableObject/@id").Value);
		// Saving copies the model file into the mod folder.
		Assert.True(File.Exists(ModdingSupportManager.GetModPath("Saved") + "truck.obj"));
		parameters.replace = true;
		ModelImporter.SaveObject(parameters);
		document.Load(ModdingSupportManager.GetModPath("Saved") + "Vehicles/Rescue.xml");
		Assert.Equal("6", document.SelectSingleNode("//charactersslots").InnerText);
	}

	[Fact]
	public void ModTruckWheelsTurnAboutThemselvesWhileBodyKeepsItsRotation()
	{
		string modPath = WriteTestMod();
		// A fourth box, FrontWheel, is added at x = 6 and listed as a Turning tire after Wheel.
		File.AppendAllText(modPath + "truck.obj", Box("FrontWheel", 6));
		File.WriteAllText(modPath + "Vehicles/Pumper.xml", VehicleXml.Replace("</tires>", "<tire object='FrontWheel' type='Turning' /></tires>"));
		RescueMod.FindAllMods();
		GameObject truck = BuildTruck(RescueMod.GetModByName("TestMod").ModVehicles[0]);
		Transform body = truck.transform.Find("truck(Clone)");
		// Over 11 frames the truck moves 0.3 per step along z and turns 3 degrees per step. It
		// ends at z = 3 with a yaw of 30.
		for (int i = 0; i <= 10; i++)
		{
			truck.transform.position = new Vector3(0, 0, 0.3f * i);
			truck.transform.rotation = Quaternion.Euler(0, 3 * i, 0);
			Frames(1);
		}

		VehicleWheel[] wheels = truck.GetComponent<VehicleControl>().wheels;
		Assert.Equal(2, wheels.Length);
		// Each wheel gets its own holder object with the model part as its only child.
		Assert.Equal("Wheel", ((Transform)Assert.Single(wheels[0].wheelGo.transform)).name);
		Assert.Equal("FrontWheel", ((Transform)Assert.Single(wheels[1].wheelGo.transform)).name);
		// The importer negates x, so the FrontWheel centre at OBJ x = 6 is at -6 in the body's
		// local space.
		Assert.True(Vector3.Distance(new Vector3(-6, 0, 0), body.InverseTransformPoint(wheels[1].wheelGo.transform.position)) < 0.01f);
		// Both wheels have turned about themselves. The turning wheel's holder's parent has also
		// turned, while the body keeps its local rotation.
		Assert.True(Quaternion.Angle(wheels[0].wheelGo.transform.localRotation, Quaternion.identity) > 1f);
		Assert.True(Quaternion.Angle(wheels[1].wheelGo.transform.localRotation, Quaternion.identity) > 1f);
		Assert.True(Quaternion.Angle(wheels[1].wheelGo.transform.parent.localRotation, Quaternion.identity) > 1f);
		Assert.True(Quaternion.Angle(body.localRotation, Quaternion.identity) < 0.01f);
	}

	[Fact]
	public void WorkshopCancelStartsNextVehicleWithoutTheLastOnesParts()
	{
		string objPath = WriteModelFiles(DataFolder + "/work");
		File.WriteAllText(DataFolder + "/work/van.obj", Box("Hull", 0) + Box("Tire", 3));
		MainCamera(new Vector3(0, 0, -10), Vector3.zero);
		new GameObject("ModEditor", typeof(ModEditor));
		new GameObject("ModdingGUI", typeof(ModdingGUI));
		Frames(1);
		RescueMod.TryCreateRescueMod("Workshop", "", "", "", "1");
		Gui("Workshop");
		Gui("Mod");
		Gui("Create new");
		Type(null, objPath);
		Gui("Load");
		Frames(1);
		GameObject model = ModelImporter.GetLastLoadedGameObject();
		Gui("Select tire");
		ClickOn(model.transform.FindByName("Wheel").gameObject);
		Gui("OK");
		Gui("Select door");
		ClickOn(model.transform.FindByName("Door").gameObject);
		Gui("OK");
		Gui("Does vehicle have pressure point?");
		Gui("Does vehicle have water supply?");
		Gui("Create water supply's gameObject");
		Frames(1);
		ClickOn(model.transform.FindByName("Wheel").gameObject);
		// The attach point's place is taken after the click on Wheel and before saving. truck.xml
		// must store this position.
		Vector3 attachPoint = GameObject.Find("AttachPoint").transform.position;
		Gui("Save");
		// Cancel ends the first vehicle. The next vehicle must start with none of its tire, door,
		// pressure point or water supply.
		Gui("Cancel");
		Gui("Mod");
		Gui("Create new");
		Type(null, DataFolder + "/work/van.obj");
		Gui("Load");
		Frames(1);
		Gui("Select tire");
		ClickOn(ModelImporter.GetLastLoadedGameObject().transform.FindByName("Tire").gameObject);
		Gui("OK");
		Gui("Save");

		XmlDocument document = new XmlDocument();
		// No vehicle name is typed in this test, and the XML files read back are named after the
		// model files.
		document.Load(ModdingSupportManager.GetModPath("Workshop") + "Vehicles/truck.xml");
		Assert.True(Vector3.Distance(attachPoint, Vector3.zero.FromString(document.SelectSingleNode("//waterSupply/position").InnerText)) < 0.01f);
		document.Load(ModdingSupportManager.GetModPath("Workshop") + "Vehicles/van.xml");
		Assert.Equal("Tire", document.SelectSingleNode("//tire/@object").Value);
		Assert.Equal(1, document.SelectNodes("//tire").Count);
		// Only the van's own tire may be written. Any door, container door, water supply or
		// pressure entry left from the first vehicle fails this check.
		Assert.Null(document.SelectSingleNode("//door | //containerdoor | //waterSupply | //pressure"));
		RescueMod.FindAllMods();
		Vehicle van = RescueMod.GetModByName("Workshop").ModVehicles.Find(delegate(Vehicle v) { return v.PathToXml.EndsWith("van.xml"); });
		Assert.Equal("Tire", Assert.Single(BuildTruck(van).GetComponent<VehicleControl>().wheels).wheelGo.transform.GetChild(0).name);
	}
}
