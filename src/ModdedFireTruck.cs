/*
 * Builds a playable fire truck from a model and an XML description that a mod supplies.
 * SetFireTruck loads the XML into _document, puts a copy of the model under the given parent, and
 * then runs the Add* methods in turn. Those methods read _document and _vehicleModelGo, create
 * attach points, doors, wheels and containers, and add components. Two results are gathered along
 * the way, the personnel doors in _accessDoors and the pressure point in _pressurePoint. Both are
 * handed to the FireTruck component at the end, so SetFireTruck must be called before any of the
 * other instance methods.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

/// <summary>
/// This class is part of a system that loads custom vehicle models made with a
/// modding kit.
/// </summary>
public class ModdedFireTruck : MonoBehaviour
{
	/// <summary>
	/// Single-node lookups build their paths as this root plus "/" plus an element name, so they
	/// only match direct children of the root. Lookups done with GetElementsByTagName search the
	/// whole document instead.
	/// </summary>
	private const string XmlElementRoot = "Rescue2013CustomObject";

	//////////////////
	// Elements:
	//////////////////
	private const string XmlElementName = "name";
	private const string XmlElementDescription = "description";
	private const string XmlElementModel = "model";
	private const string XmlElementRotation = "rotation";
	private const string XmlElementScale = "scale";
	private const string XmlElementParent = "parent";
	private const string XmlElementPosition = "position";
	private const string XmlElementMaterial = "material";
	private const string XmlElementPortrait = "portrait";
	private const string XmlElementCapacity = "capacity";
	private const string XmlElementPressure = "pressure";
	private const string XmlElementGameObjectName = "gameObjectName";
	/// <summary>
	/// Despite its group, this name is read as an attribute on door, tire and containerdoor
	/// elements. Its value names a transform inside the model.
	/// </summary>
	private const string XmlElementObjectName = "object";

	private const string XmlElementWaterSupply = "waterSupply";
	private const string XmlElementContainer = "container";
	private const string XmlElementSubContainer = "subContainer";
	private const string XmlElementCarryableObject = "carryableObject";
	private const string XmlElementLocations = "locations";
	private const string XmlElementLocation = "location";
	private const string XmlElementContainerDoors = "containerdoors";
	private const string XmlElementContainerDoor = "containerdoor";
	private const string XmlElementDoors = "doors";
	private const string XmlElementDoor = "door";
	private const string XmlElementTires = "tires";
	private const string XmlElementTire = "tire";
	private const string XmlElementSounds = "sounds";
	private const string XmlElementEngine = "engine";
	private const string XmlElementSiren = "siren";

	private const string XmlElementDoorObject = "doorObject";

	private const string XmlAttributeName = "name";
	private const string XmlAttributeId = "id";
	private const string XmlAttributeModName = "modName";
	private const string XmlAttributeTexture = "texture";
	private const string XmlAttributePath = "path";
	private const string XmlAttributeShader = "shader";
	private const string XmlAttributeNormalMap = "normalmap";
	private const string XmlAttributeAttachPoint = "attachPoint";
	private const string XmlAttributeAnimationPoint = "animationPoint";
	private const string XmlAttributeAmount = "amount";
	private const string XmlAttributeType = "type";
	private const string XmlAttributeTime = "time";
	private const string XmlAttributeEaseType = "easetype";
	private const string XmlAttributeAccessType = "accesstype";
	private const string XmlAttributeGameObject = "gameObject";

	/// <summary>
	/// Found on this GameObject rather than added, so a FireTruck component must already be there
	/// when SetFireTruck runs.
	/// </summary>
	private FireTruck _firetruck;
	private Vehicle _vehicle;

	private GameObject _vehicleModelGo;
	private Transform _pressurePoint;
	private XmlDocument _document;
	/// <summary>
	/// Filled by AddContainerDoor and copied once into FireTruck.accessDoors at the end of
	/// SetFireTruck.
	/// </summary>
	private List<GameObject> _accessDoors = new List<GameObject>();

	/// <summary>
	/// Passes the file path on to ModelImporter and returns nothing to the caller.
	/// </summary>
	public static void LoadCustomVehicleModel(string path)
	{
		ModelImporter.ImportGameObjectFromFile(path);
	}

	public void SetFireTruck(GameObject model, Transform parent, Vehicle vehicle)
	{
		// Every Add* and Get* method reads this document, so it has to be loaded before any of
		// them run.
		_document = new XmlDocument();
		_document.Load(vehicle.PathToXml);

		_vehicle = vehicle;
		_vehicleModelGo = Instantiate(model) as GameObject;
		_vehicleModelGo.transform.parent = parent;
		_vehicleModelGo.transform.localScale = GetVehicleScale();
		_vehicleModelGo.transform.localPosition = Vector3.zero;

		// AddContainerDoors reads _vehicle.PathToXml, so _vehicle must be set first. It also has
		// to run before _accessDoors is copied into the FireTruck further down.
		AddContainerDoors();
		AddCarryableContainer();
		AddPressure();
		AddWaterSupply();
		AddWheels();
		AddRenderQueue();

		_vehicleModelGo.transform.localRotation = GetVehicleRotation();

		// Set components on this object
		_firetruck = gameObject.GetComponent<FireTruck>();
		_firetruck.MyVehicle = vehicle;
		_firetruck.vehicleCapacity = vehicle.CharacterSlots;

		_firetruck.accessDoors = _accessDoors.ToArray();
		_firetruck.pressureAttachPoint = _pressurePoint;
	}

	private Quaternion GetVehicleRotation()
	{
		Quaternion rotationValue = Quaternion.identity;
		XmlNode node = _document.SelectSingleNode(XmlElementRoot + "/" + XmlElementRotation);
		// The root must contain a rotation element. Its text is turned into a Quaternion by the
		// FromString extension.
		return rotationValue.FromString(node.InnerText);
	}

	private Vector3 GetVehicleScale()
	{
		Vector3 scale = Vector3.one;
		XmlNode node = _document.SelectSingleNode(XmlElementRoot + "/" + XmlElementScale);
		return scale.FromString(node.InnerText);
	}

	private void AddRenderQueue()
	{
		Renderer[] renderers = _vehicleModelGo.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers)
		{
			SetRenderQueue queue = r.gameObject.AddComponent<SetRenderQueue>();
			// Every renderer under the model, at any depth, gets its own SetRenderQueue component
			// with this same queue value.
			queue.queue = 2501;
		}
	}

	private void AddWaterSupply()
	{
		// Check for empty reference or parsing error        
		XmlNode node = _document.SelectSingleNode(XmlElementRoot + "/" + XmlElementWaterSupply);
		XmlNode name = _document.SelectSingleNode(XmlElementRoot + "/" + XmlElementWaterSupply + "/" + XmlElementGameObjectName);
		XmlNode parent = _document.SelectSingleNode(XmlElementRoot + "/" + XmlElementWaterSupply + "/" + XmlElementParent);
		XmlNode position = _document.SelectSingleNode(XmlElementRoot + "/" + XmlElementWaterSupply + "/" + XmlElementPosition);
		XmlNode rotation = _document.SelectSingleNode(XmlElementRoot + "/" + XmlElementWaterSupply + "/" + XmlElementRotation);

		// The water supply is only created when the waterSupply element and all four of its
		// children exist. If any one is missing, nothing is added. The parent child is checked for
		// presence, but its text is not used, and the attach point is always parented to the model
		// root.
		if (node != null && name != null && parent != null && position != null && rotation != null)
		{
			Vector3 p = Vector3.zero;
			Quaternion r = Quaternion.identity;
			GameObject attachPoint = new GameObject(name.InnerText);
			attachPoint.transform.parent = _vehicleModelGo.transform;
			attachPoint.transform.localRotation = r.FromString(rotation.InnerText);
			attachPoint.transform.localPosition = p.FromString(position.InnerText);

			float amount = 0.0f;
			// If the amount text does not parse, TryParse sets amount to 0. For example,
			// amount="500" gives a starting amount of 500, and amount="full" gives 0.
			float.TryParse(node.Attributes[XmlAttributeAmount].Value, out amount);
			// The component goes on this GameObject, while its attach point lives under the model.
			WaterSupply supply = gameObject.AddComponent<WaterSupply>();
			supply.startingWaterAmount = amount;
			supply.attachPoint = attachPoint.transform;
		}
	}

	private void AddPressure()
	{
		// Check for empty reference or parsing error
		XmlNode node = _document.SelectSingleNode(XmlElementRoot + "/" + XmlElementPressure);
		XmlNode name = _document.SelectSingleNode(XmlElementRoot + "/" + XmlElementPressure + "/" + XmlElementGameObjectName);
		XmlNode parent = _document.SelectSingleNode(XmlElementRoot + "/" + XmlElementPressure + "/" + XmlElementParent);
		XmlNode position = _document.SelectSingleNode(XmlElementRoot + "/" + XmlElementPressure + "/" + XmlElementPosition);
		XmlNode rotation = _document.SelectSingleNode(XmlElementRoot + "/" + XmlElementPressure + "/" + XmlElementRotation);

		// If any of these nodes is missing, _pressurePoint keeps its earlier value. SetFireTruck
		// then hands that value to FireTruck.pressureAttachPoint.
		if (node != null && name != null && parent != null && position != null && rotation != null)
		{
			Vector3 p = Vector3.zero;
			Quaternion r = Quaternion.identity;
			GameObject pressurePoint = new GameObject(name.InnerText);
			pressurePoint.transform.parent = _vehicleModelGo.transform;
			pressurePoint.transform.localPosition = p.FromString(position.InnerText);
			pressurePoint.transform.localRotation = r.FromString(rotation.InnerText);

			_pressurePoint = pressurePoint.transform;
		}
	}

	private void AddContainerDoors()
	{
		XmlDocument document = new XmlDocument();
		document.Load(_vehicle.PathToXml);

		// If the doors collection is found add the doors
		XmlNodeList nodeList = _document.GetElementsByTagName(ModdedFireTruck.XmlElementDoors);
		foreach (XmlNode doorsNode in nodeList)
		{
			// Add the individual containerdoors
			AddContainerDoor(doorsNode, _vehicleModelGo);
		}
	}

	private void AddContainerDoor(XmlNode node, GameObject go)
	{
		// Only children named door are used. The named object must be found under the model, or
		// that door is skipped.
		foreach (XmlNode doorNode in node.ChildNodes)
		{
			// Get the door object reference
			if (doorNode.Name.Equals(ModdedFireTruck.XmlElementDoor))
			{
				XmlNode doorObject = doorNode.Attributes[ModdedFireTruck.XmlElementObjectName];

				var doorTransform = ExtensionMethods.FindByName(go.transform, doorObject.Value);
				GameObject doorGo = doorTransform != null ? doorTransform.gameObject : null;
				if (doorGo != null)
				{
					// If the door is a personnel door we need to add it into the access doors collection
					if (doorNode.Attributes[ModdedFireTruck.XmlAttributeAccessType].Value.Equals(DoorAccessType.Personnel.ToString()))
					{
						_accessDoors.Add(doorGo);
					}

					ContainerDoor door = doorGo.AddComponent<ContainerDoor>();
					door.type = ParseDoorType(doorNode.Attributes[ModdedFireTruck.XmlAttributeType].Value);
					door.time = ParseDoorTime(doorNode.Attributes[ModdedFireTruck.XmlAttributeTime].Value);
					door.easetype = ParseDoorEaseType(doorNode.Attributes[ModdedFireTruck.XmlAttributeEaseType].Value);
					// Init is called only after type, time and easetype have all been assigned.
					door.Init();
				}
			}
		}
	}

	private ContainerDoor.AccessType ParseDoorType(string value)
	{
		return PlayerData.GetParsedEnum<ContainerDoor.AccessType>(value);
	}

	private float ParseDoorTime(string value)
	{
		float returnvalue = 1.0f;
		// TryParse writes 0 to the out value when parsing fails, so text that is not a number
		// yields 0 rather than the initial 1.0. For example, "0.5" yields 0.5.
		float.TryParse(value, out returnvalue);
		return returnvalue;
	}

	private iTween.EaseType ParseDoorEaseType(string value)
	{
		return PlayerData.GetParsedEnum<iTween.EaseType>(value);
	}

	/// <summary>
	/// Creates a "Container" child of this GameObject, not of the model, with an identity local
	/// transform. It fills that child with one SubContainer per subContainer element found anywhere
	/// in the document, then calls Init once the whole array is assigned.
	/// </summary>
	public GameObject AddCarryableContainer()
	{
		GameObject container = new GameObject("Container");
		container.transform.parent = gameObject.transform;
		container.transform.localScale = Vector3.one;
		container.transform.localPosition = Vector3.zero;
		container.transform.localRotation = Quaternion.identity;

		CarryableObjectContainer objectContainer = container.AddComponent<CarryableObjectContainer>();

		List<SubContainer> containers = new List<SubContainer>();

		XmlNodeList subContainers = _document.GetElementsByTagName(XmlElementSubContainer);
		foreach (XmlNode subcontainer in subContainers)
		{
			SubContainer c = new SubContainer();
			List<CarryableObject> objects = new List<CarryableObject>();

			// Within one subContainer, equipment is added in document order, looked up by its id
			// attribute through PrefabHolder. If several locations children appear, the last one
			// overwrites c.location.
			foreach (XmlNode subContainerChild in subcontainer.ChildNodes)
			{
				if (subContainerChild.Name == XmlElementCarryableObject)
				{
					CarryableObject o = PrefabHolder.Instance.GetEquipmentById(subContainerChild.Attributes[XmlAttributeId].Value);
					objects.Add(o);
				}
				else if (subContainerChild.Name == XmlElementLocations)
				{
					c.location = CreateSubContainerLocations(subContainerChild).ToArray();
				}
			}

			c.objectsInsidePrefabs = objects.ToArray();
			containers.Add(c);
		}

		objectContainer.containers = containers.ToArray();
		objectContainer.Init();

		return container;
	}

	/// <summary>
	/// Returns one entry per child node of the locations element. A child that is not a location
	/// element still adds an entry, but that entry has no doors assigned.
	/// </summary>
	private List<SubContainerLocation> CreateSubContainerLocations(XmlNode node)
	{
		List<SubContainerLocation> subContainerLocations = new List<SubContainerLocation>();

		foreach (XmlNode locationNode in node.ChildNodes)
		{
			SubContainerLocation location = new SubContainerLocation();

			if (locationNode.Name == XmlElementLocation)
			{
				foreach (XmlNode locationChildren in locationNode.ChildNodes)
				{
					// If a location has more than one containerdoors child, only the last one's
					// list remains in location.doors.
					if (locationChildren.Name == XmlElementContainerDoors)
					{
						List<GameObject> doors = new List<GameObject>();

						foreach (XmlNode doorNode in locationChildren.ChildNodes)
						{
							if (doorNode.Name == XmlElementContainerDoor)
							{
								string objectName = doorNode.Attributes[XmlElementObjectName].Value;

								GameObject go = ExtensionMethods.FindByName(_vehicleModelGo.transform, objectName).gameObject;
								// A name containing "-Pivot" selects the found object's parent
								// instead. For example, "RearDoor-Pivot" adds the object that
								// holds that pivot.
								if (objectName.Contains("-Pivot"))
								{
									go = go.transform.parent.gameObject;
								}

								doors.Add(go);
							}
						}

						location.doors = doors.ToArray();
					}
				}
			}

			subContainerLocations.Add(location);
		}

		return subContainerLocations;
	}

	private void AddWheels()
	{
		// Find the wheels if any are present add them
		XmlNodeList nodeList = _document.GetElementsByTagName(ModdedFireTruck.XmlElementTire);

		// VehicleControl is added even when the XML has no tire elements, and in that case it ends
		// up with an empty wheels array.
		VehicleControl vehicleControl = gameObject.AddComponent<VehicleControl>();
		List<VehicleWheel> wheels = new List<VehicleWheel>();

		foreach (XmlNode tireNode in nodeList)
		{
			GameObject wheelGo = ExtensionMethods.FindByName(_vehicleModelGo.transform, tireNode.Attributes[ModdedFireTruck.XmlElementObjectName].Value).gameObject;
			// The named object is looked up under the model, but its parent is what gets passed to
			// VehicleWheel. For example, a tire whose object is "WheelFL" registers the transform
			// that holds WheelFL.
			GameObject tireGo = wheelGo.transform.parent.gameObject;
		
			VehicleWheel.WheelType type = ParseWheelType(tireNode.Attributes[ModdedFireTruck.XmlAttributeType].Value);
			wheels.Add(new VehicleWheel(tireGo, type));
		}

		vehicleControl.wheels = wheels.ToArray();
	}

	private VehicleWheel.WheelType ParseWheelType(string value)
	{
		// The tire's type attribute text is converted to a WheelType through
		// PlayerData.GetParsedEnum.
		return PlayerData.GetParsedEnum<VehicleWheel.WheelType>(value);
	}
}
