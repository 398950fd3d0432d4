using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Loads the OBJ models of mod vehicles and saves the vehicles made in the workshop as mod files.
/// A model is ready one frame after Load3d: one GameObject named after the file, with a child at
/// the centre of each group or object of the file, holding that group's mesh. Its objects come
/// through the callback and ObjectLoaded.
/// </summary>
public class ModelImporter : MonoBehaviour
{
	public struct SaveObjectParameters
	{
		public GameObject[] gos;
		public string modName;
		public ModdingType type;
		public bool replace;
		public string modelPath;
		public string texturePath;
		public string portraitTexturePath;
		public string modelName;
		public string modelDescription;
		public Vehicle.VehicleType vehicleType;
		public string unitType;
		public int personnel;
		public List<TireInfo> tires;
		public List<DoorInfo> doors;
		public WaterSupplyInfo waterSupplyInfo;
		public PressureInfo pressureInfo;
	}

	private const string XmlElementRoot = "Rescue2013CustomObject";

	/// <summary>
	/// The equipment a new mod vehicle carries, by its type: what the game's own fire, rescue and
	/// medical vehicles carry.
	/// </summary>
	private static readonly Dictionary<Vehicle.VehicleType, string[]> PresetItems = new Dictionary<Vehicle.VehicleType, string[]>
	{
		{ Vehicle.VehicleType.ModFireVehicle, new string[] { "EQUIPMENT_001", "EQUIPMENT_001", "EQUIPMENT_004" } },
		{ Vehicle.VehicleType.ModRescueVehicle, new string[] { "EQUIPMENT_003" } },
		{ Vehicle.VehicleType.ModMedicalVehicle, new string[] { "EQUIPMENT_002" } }
	};

	public static event Action<GameObject> ObjectLoaded;

	/// <summary>
	/// The objects of the latest model: the model itself first, then its parts.
	/// </summary>
	public static GameObject[] LastLoaded { get; private set; }

	private static ModelImporter _instance;

	private static ModelImporter Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("ModelImporter").AddComponent<ModelImporter>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Loads the OBJ file at path. Unless keepPrevious is set, the model loaded before is destroyed.
	/// </summary>
	public static void Load3d(string path, bool keepPrevious = false, Action<GameObject[]> loaded = null)
	{
		Instance.StartCoroutine(Load(path, keepPrevious, loaded));
	}

	/// <summary>
	/// Loads the model of a mod vehicle from its vehicle xml, with its texture. Models loaded before
	/// are kept, since a station shows several vehicles.
	/// </summary>
	public static void ImportGameObjectFromFile(string path)
	{
		XmlDocument document = new XmlDocument();
		document.Load(path);
		string modPath = ModdingSupportManager.GetModPath(document.SelectSingleNode(XmlElementRoot + "/@modName").Value);
		XmlNode texture = document.SelectSingleNode(XmlElementRoot + "/material/@texture");
		Load3d(modPath + document.SelectSingleNode(XmlElementRoot + "/model/@path").Value, true, delegate(GameObject[] gos) {
			if (texture != null)
			{
				Toolkit.SetTextureRecursively(gos[0], Toolkit.LoadTextureFromPath(modPath + texture.Value, true));
			}
		});
	}

	public static GameObject GetLastLoadedGameObject()
	{
		return LastLoaded != null ? LastLoaded[0] : null;
	}

	public static void DestroyLastLoaded()
	{
		if (LastLoaded != null)
		{
			Destroy(LastLoaded[0]);
			LastLoaded = null;
		}
	}

	private static IEnumerator Load(string path, bool keepPrevious, Action<GameObject[]> loaded)
	{
		WWW www = new WWW("file://" + path);
		yield return www;
		if (www.error != null)
		{
			Debug.LogError(www.error);
			yield break;
		}
		if (!keepPrevious)
		{
			DestroyLastLoaded();
		}
		LastLoaded = ParseObj(www.text, Path.GetFileNameWithoutExtension(path));
		if (loaded != null)
		{
			loaded(LastLoaded);
		}
		if (ObjectLoaded != null)
		{
			ObjectLoaded(LastLoaded[0]);
		}
	}

	/// <summary>
	/// Reads vertices, texture coordinates, normals and faces; polygons become triangle fans. OBJ is
	/// right-handed, so x is mirrored and the winding turned, as the engine imports it.
	/// </summary>
	private static GameObject[] ParseObj(string text, string name)
	{
		List<Vector3> v = new List<Vector3>();
		List<Vector2> vt = new List<Vector2>();
		List<Vector3> vn = new List<Vector3>();
		List<FaceIndices[]> faces = new List<FaceIndices[]>();
		List<GameObject> gos = new List<GameObject>();
		gos.Add(new GameObject(name));
		string part = "default";

		foreach (string line in text.Split('\n'))
		{
			string[] p = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (p.Length == 0)
			{
				continue;
			}
			switch (p[0])
			{
			case "v":
				v.Add(new Vector3(-ParseFloat(p[1]), ParseFloat(p[2]), ParseFloat(p[3])));
				break;
			case "vt":
				vt.Add(new Vector2(ParseFloat(p[1]), p.Length > 2 ? ParseFloat(p[2]) : 0f));
				break;
			case "vn":
				vn.Add(new Vector3(-ParseFloat(p[1]), ParseFloat(p[2]), ParseFloat(p[3])));
				break;
			case "f":
				FaceIndices[] face = new FaceIndices[p.Length - 1];
				for (int i = 1; i < p.Length; i++)
				{
					string[] idx = p[i].Split('/');
					face[i - 1].vi = ParseIndex(idx, 0, v.Count);
					face[i - 1].vu = ParseIndex(idx, 1, vt.Count);
					face[i - 1].vn = ParseIndex(idx, 2, vn.Count);
				}
				faces.Add(face);
				break;
			case "g":
			case "o":
				AddPart(gos, part, faces, v, vt, vn);
				part = p.Length > 1 ? string.Join(" ", p, 1, p.Length - 1) : "default";
				break;
			}
		}
		AddPart(gos, part, faces, v, vt, vn);
		return gos.ToArray();
	}

	private static float ParseFloat(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// 1-based, or counted back from the end when negative; -1 where the entry is left out.
	/// </summary>
	private static int ParseIndex(string[] idx, int slot, int count)
	{
		if (idx.Length <= slot || idx[slot].Length == 0)
		{
			return -1;
		}
		int i = int.Parse(idx[slot]);
		return i < 0 ? count + i : i - 1;
	}

	/// <summary>
	/// Builds a part of the model from the faces read since the last group; each distinct corner
	/// becomes one mesh vertex.
	/// </summary>
	private static void AddPart(List<GameObject> gos, string part, List<FaceIndices[]> faces, List<Vector3> v, List<Vector2> vt, List<Vector3> vn)
	{
		if (faces.Count == 0)
		{
			return;
		}
		Dictionary<FaceIndices, int> corners = new Dictionary<FaceIndices, int>();
		List<FaceIndices> order = new List<FaceIndices>();
		List<int> triangles = new List<int>();
		foreach (FaceIndices[] face in faces)
		{
			int[] ids = new int[face.Length];
			for (int i = 0; i < face.Length; i++)
			{
				if (!corners.TryGetValue(face[i], out ids[i]))
				{
					ids[i] = order.Count;
					corners.Add(face[i], ids[i]);
					order.Add(face[i]);
				}
			}
			for (int i = 1; i + 1 < ids.Length; i++)
			{
				triangles.Add(ids[0]);
				triangles.Add(ids[i + 1]);
				triangles.Add(ids[i]);
			}
		}
		faces.Clear();

		Vector3[] vertices = new Vector3[order.Count];
		Vector2[] uv = new Vector2[order.Count];
		Vector3[] normals = new Vector3[order.Count];
		bool hasNormals = true;
		for (int i = 0; i < order.Count; i++)
		{
			vertices[i] = v[order[i].vi];
			uv[i] = order[i].vu >= 0 ? vt[order[i].vu] : Vector2.zero;
			hasNormals &= order[i].vn >= 0;
			normals[i] = order[i].vn >= 0 ? vn[order[i].vn] : Vector3.zero;
		}
		Mesh mesh = new Mesh();
		mesh.name = part;
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles.ToArray();
		if (hasNormals)
		{
			mesh.normals = normals;
		}
		else
		{
			mesh.RecalculateNormals();
		}

		GameObject go = new GameObject(part);
		go.AddComponent<MeshFilter>().mesh = mesh;
		go.AddComponent<MeshRenderer>();
		// Each part hangs from its own pivot at the group's centre, so a wheel turns about itself.
		// The part keeps its place, since setting the parent keeps the world position.
		GameObject pivot = new GameObject("Pivot_" + part);
		pivot.transform.parent = gos[0].transform;
		pivot.transform.localPosition = mesh.bounds.center;
		go.transform.parent = pivot.transform;
		gos.Add(go);
	}

	/// <summary>
	/// Writes the vehicle xml into the mod's Vehicles folder, in the form RescueMod and
	/// ModdedFireTruck read, and copies the model, texture and portrait into the mod's folder.
	/// Paths in the xml are relative to the mod's folder.
	/// </summary>
	public static void SaveObject(SaveObjectParameters parameters)
	{
		string modPath = ModdingSupportManager.GetModPath(parameters.modName);
		string fileName = string.IsNullOrEmpty(parameters.modelName) ? Path.GetFileNameWithoutExtension(parameters.modelPath) : parameters.modelName;
		string xmlPath = modPath + "Vehicles/" + fileName + ".xml";
		if (File.Exists(xmlPath) && !parameters.replace)
		{
			Debug.LogWarning("Vehicle " + xmlPath + " exists already.");
			return;
		}
		Directory.CreateDirectory(modPath + "Vehicles");
		Transform model = parameters.gos[0].transform;

		XmlDocument document = new XmlDocument();
		XmlElement root = AddElement(document, document, XmlElementRoot, null);
		root.SetAttribute("modName", parameters.modName);
		AddElement(document, root, "name", parameters.modelName);
		AddElement(document, root, "description", parameters.modelDescription);
		AddElement(document, root, "unittype", parameters.unitType);
		AddElement(document, root, "vehicletype", parameters.vehicleType.ToString());
		AddElement(document, root, "charactersslots", parameters.personnel.ToString());
		AddElement(document, root, "model", null).SetAttribute("path", CopyToMod(parameters.modelPath, modPath));
		if (!string.IsNullOrEmpty(parameters.texturePath))
		{
			AddElement(document, root, "material", null).SetAttribute("texture", CopyToMod(parameters.texturePath, modPath));
		}
		AddElement(document, root, "portrait", null).SetAttribute("path", CopyToMod(parameters.portraitTexturePath, modPath));
		AddElement(document, root, "rotation", model.localRotation.ToString("F3"));
		AddElement(document, root, "scale", model.localScale.ToString("F3"));

		WaterSupplyInfo water = parameters.waterSupplyInfo;
		if (water.hasWaterSupply)
		{
			XmlElement waterElement = AddElement(document, root, "waterSupply", null);
			waterElement.SetAttribute("amount", water.amount.ToString());
			AddAttachPoint(document, waterElement, water.goName, water.parent, water.position, water.rotation);
		}
		PressureInfo pressure = parameters.pressureInfo;
		if (pressure.hasPressurePoint)
		{
			AddAttachPoint(document, AddElement(document, root, "pressure", null), pressure.goName, pressure.parent, pressure.position, pressure.rotation);
		}

		XmlElement doors = AddElement(document, root, "doors", null);
		foreach (DoorInfo door in parameters.doors)
		{
			XmlElement doorElement = AddElement(document, doors, "door", null);
			doorElement.SetAttribute("object", door.gameObjectName);
			doorElement.SetAttribute("accesstype", door.doorAccessType.ToString());
			doorElement.SetAttribute("type", door.type.ToString());
			doorElement.SetAttribute("time", door.openingTime.ToString());
			doorElement.SetAttribute("easetype", door.easeType.ToString());
		}
		XmlElement tires = AddElement(document, root, "tires", null);
		foreach (TireInfo tire in parameters.tires)
		{
			XmlElement tireElement = AddElement(document, tires, "tire", null);
			tireElement.SetAttribute("object", tire.gameObjectName);
			tireElement.SetAttribute("type", tire.type.ToString());
		}

		// The preset items lie behind the vehicle's container doors.
		XmlElement subContainer = AddElement(document, AddElement(document, root, "container", null), "subContainer", null);
		foreach (string id in PresetItems[parameters.vehicleType])
		{
			AddElement(document, subContainer, "carryableObject", null).SetAttribute("id", id);
		}
		XmlElement containerDoors = AddElement(document, AddElement(document, AddElement(document, subContainer, "locations", null), "location", null), "containerdoors", null);
		foreach (DoorInfo door in parameters.doors)
		{
			if (door.doorAccessType == DoorAccessType.Container)
			{
				AddElement(document, containerDoors, "containerdoor", null).SetAttribute("object", door.gameObjectName);
			}
		}

		document.Save(xmlPath);
	}

	private static XmlElement AddElement(XmlDocument document, XmlNode parent, string name, string text)
	{
		XmlElement element = document.CreateElement(name);
		if (text != null)
		{
			element.InnerText = text;
		}
		parent.AppendChild(element);
		return element;
	}

	/// <summary>
	/// Name, parent and transform of an attach point, when its marker was made.
	/// </summary>
	private static void AddAttachPoint(XmlDocument document, XmlElement element, string goName, string parent, string position, string rotation)
	{
		if (goName != null)
		{
			AddElement(document, element, "gameObjectName", goName);
			AddElement(document, element, "parent", parent);
			AddElement(document, element, "position", position);
			AddElement(document, element, "rotation", rotation);
		}
	}

	/// <summary>
	/// Copies the file into the mod's folder and gives its name there; empty when there is no file.
	/// </summary>
	private static string CopyToMod(string path, string modPath)
	{
		if (string.IsNullOrEmpty(path) || !File.Exists(path))
		{
			return string.Empty;
		}
		string fileName = Path.GetFileName(path);
		if (Path.GetFullPath(path) != Path.GetFullPath(modPath + fileName))
		{
			File.Copy(path, modPath + fileName, true);
		}
		return fileName;
	}
}
