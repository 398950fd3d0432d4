using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rescue mod. Represents a set of information related to a RescueMod
/// </summary>
public class RescueMod {

	/// <summary>
	/// List of all found mods.
	/// </summary>
	public static List<RescueMod> AllRescueMods = new List<RescueMod>();
	/// <summary>
	/// The loaded vehicles. This is where the all vehicles should be reteraved from, since a CTRL+C - CTRL+V (copy paste)
	/// is not easily done if we need two references to the same vehicle.
	/// </summary>
	public static Dictionary<string, ModdedVehicle> LoadedVehicles = new Dictionary<string, ModdedVehicle>();

	#region [ ### Mod attributes ### ]

	private string _name;
	private string _description;
	private string _author;
	private string _homepage;
	private string _version;

	private string _modPath;
	private string _modXmlPath;
	private string _vehiclesPath;

	private List<Character> _modCharacters;
	private List<Vehicle> _modVehicles;

	#endregion [ ### Mod attributes ### ]

	/// <summary>
	/// Gets the rescue mod by its name.
	/// </summary>
	/// <returns>The rescue mod by it's name if found, <code>null</code> otherwise.</returns>
	/// <param name="name">The mod name.</param>
	public static RescueMod GetModByName(string name)
	{
		// Returns the first mod whose name matches, or null when there is none.
		var rescueMod = AllRescueMods.Find(obj => obj.Name == name);
		
		return rescueMod;
	}
	
	/// <summary>
	/// Finds all mods in the Mods directory. 
	/// Any mod has to be declared with a xml file inside it's directory. The mod will not be found otherwise.
	/// </summary>
	public static void FindAllMods()
	{
		// The static list is cleared and filled again, so earlier references see it being rebuilt.
		if (AllRescueMods != null)
		{
			AllRescueMods.Clear();
		}
		else
		{
			AllRescueMods = new List<RescueMod>();
		}
		
		string modsDir = ModdingSupportManager.GetModsDirectory();
		
		if (!string.IsNullOrEmpty(modsDir))
		{
			try {
				//Get all possible mod candidates
				string[] modDirs = Directory.GetDirectories(modsDir);

				foreach (var modDir in modDirs)
				{
					//Get all Mod.xml files inside of that directory
					string[] modXmlFiles = Directory.GetFiles(modDir);
					
					foreach (var modXml in modXmlFiles)
					{
						//If we found a xml file, create mod
						if (Path.GetExtension(modXml).Equals(".xml") && Path.GetFileNameWithoutExtension(modXml).Equals("Mod"))
						{
							try
							{
								var rescueMod = new RescueMod(modDir);
								AllRescueMods.Add(rescueMod);
							}
							catch (Exception modException)
							{
								Debug.LogError(modException.Message);
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e.Message);
			}
		}
	}

	#region ### Properties ###

	public string Name
	{
		get { return _name; }
	}
	
	public string Description
	{
		get { return _description; }
	}
	
	public string Author
	{
		get { return _author; }
	}
	
	public string HomePage
	{
		get { return _homepage; }
	}
	
	public string Version
	{
		get { return _version; }
	}
	
	public string ModPath
	{
		get { return _modPath; }
	}
	
	public List<Vehicle> ModVehicles
	{
		get { return _modVehicles; }
	}
	
	public List<Character> ModCharacters
	{
		get { return _modCharacters; }
	}

	#endregion

	public RescueMod(string name, string description)
	{
		this._name = name;
		this._description = description;
		
		// Mods built this way share the asset controller's lists instead of reading from disk.
		_modVehicles = AssetController.Instance.AllVechicles;
		_modCharacters = AssetController.Instance.AllCharachters;
	}

	public RescueMod(string modDir)
	{
		_modPath = modDir + "/";
		_modXmlPath = modDir + "/Mod.xml";

		// Information is read first; the vehicles read afterwards depend on _modPath set above.
		ReadModInformation();
		ReadModVehicles();
	}

	/// <summary>
	/// Tries to create a new RescueMode. 
	/// The new mod will be created in the mods directory. A subdirectory will be created with the name of the Mod
	/// </summary>
	/// <returns><code>true</code> if the mod was created, <code>false</code> otherwise.</returns>
	/// <param name="name">The name of the new mod.</param>
	/// <param name="description">A short description of the new mod.</param>
	/// <param name="author">The author of the mod.</param>
	/// <param name="homepage">The homepage of the mod (not implemented in game).</param>
	/// <param name="version">The version of the new mod.</param>
	public static bool TryCreateRescueMod(string name, string description, string author, string homepage, string version)
	{
		//check if the directory already exists
		string modDir = ModdingSupportManager.GetModPath(name);
		string modXml = ModdingSupportManager.GetModXml(name);

		// An existing folder with the same name stops creation and nothing is overwritten.
		if (Directory.Exists(modDir))
		{
			return false;
		}

		//create directory
		Directory.CreateDirectory(modDir);

		var settings = new XmlWriterSettings();
		settings.Indent = true;
		
		//Create Mod.xml
		using (XmlWriter writer = XmlWriter.Create(modXml))
		{
			writer.WriteStartDocument();

			writer.WriteStartElement("RescueMod");
			
				writer.WriteElementString("name", name);
				writer.WriteElementString("description", description);
				writer.WriteElementString("author", author);
				writer.WriteElementString("version", version);
				writer.WriteElementString("homepage", homepage);

			writer.WriteEndElement();

			writer.WriteEndDocument();
			writer.Close();
		}
		
		//Update available mods
		FindAllMods();

		return true;
	}

	#region [ ### mod loading ### ]

	/// <summary>
	/// Reads all informations from the Mod.xml file
	/// </summary>
	private void ReadModInformation()
	{
		if (File.Exists(_modXmlPath))
		{
			XmlDocument xmlDocument = new XmlDocument();
			// With a null resolver, external DTDs and entities are not fetched while loading.
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(_modXmlPath);

			// The tags are searched anywhere in the document, and the first match is used.
			_name        = GetElementValue(xmlDocument.GetElementsByTagName("name"));
			_description = GetElementValue(xmlDocument.GetElementsByTagName("description"));
			_author      = GetElementValue(xmlDocument.GetElementsByTagName("author"));
			_version     = GetElementValue(xmlDocument.GetElementsByTagName("version"));
			_homepage    = GetElementValue(xmlDocument.GetElementsByTagName("homepage"));
		}
	}

	private string GetElementValue(XmlNodeList nodes)
	{
		if (nodes != null && nodes.Count > 0)
		{
			XmlNode first = nodes.Item(0);
			if (first != null && !string.IsNullOrEmpty(first.InnerText))
			{
				return first.InnerText;
			}
		}

		// Missing or empty elements become "-" rather than null.
		return "-";
	}

	/// <summary>
	/// Reads the mod vehicles from the vehicles directory
	/// </summary>
	private void ReadModVehicles()
	{
        List<Vehicle> vehicles = new List<Vehicle>();
		_vehiclesPath = _modPath + "Vehicles";
		
		if (Directory.Exists(_vehiclesPath))
		{
			string[] files = Directory.GetFiles(_vehiclesPath);
			
			foreach (var file in files)
			{
				if (Path.GetExtension(file).Equals(".xml"))
				{
					var vehicleInformation = ReadVehicleInformation(file);
					var defaultUnitType = "MODVEH";

					var modVeh = new ModdedVehicle(vehicleInformation, defaultUnitType, file);
					// Vehicle Ids are global across mods, so a later mod with the same Id replaces
					// the earlier entry.
					LoadedVehicles.AddOrSet(modVeh.Id, modVeh);
                    vehicles.Add(modVeh);
				}
			}

			// If the Vehicles folder is missing, _modVehicles stays null.
			_modVehicles = vehicles;
		}
	}
	
	/// <summary>
	/// Reads the vehicle information for one single vehicle
	/// </summary>
	/// <returns>A dictionary of element names and element values.</returns>
	/// <param name="xmlFile">The path to the xml file of the specific vehicle.</param>
	private Dictionary<string, string> ReadVehicleInformation(string xmlFile)
	{
		XmlDocument xmlVehicle = new XmlDocument();
		xmlVehicle.XmlResolver = null;
		xmlVehicle.Load(xmlFile);
		
		XmlNode         root         = xmlVehicle.SelectSingleNode("Rescue2013CustomObject");
		XmlNode         unitNode     = xmlVehicle.SelectSingleNode("Rescue2013CustomObject/name");
		XmlNode         unitType     = xmlVehicle.SelectSingleNode("Rescue2013CustomObject/unittype");
		XmlNode         vehicleType  = xmlVehicle.SelectSingleNode("Rescue2013CustomObject/vehicletype");
		XmlNode         description  = xmlVehicle.SelectSingleNode("Rescue2013CustomObject/description");
		XmlNode         waterTank    = xmlVehicle.SelectSingleNode("Rescue2013CustomObject/waterSupply");
		XmlNode         charSlots    = xmlVehicle.SelectSingleNode("Rescue2013CustomObject/charactersslots");
		XmlNode         portraitNode = xmlVehicle.SelectSingleNode("Rescue2013CustomObject/portrait");
		XmlNodeList     carryObjects = xmlVehicle.GetElementsByTagName("carryableObject");
		
		// The root element, its modName attribute and a portrait node with a path attribute are
		// required; without them this throws.
		string          modName      = root.Attributes["modName"].Value;
		string          pathToMod    = ModdingSupportManager.GetModPath(modName);
		// The portrait path resolves against the mod named in the XML, which can differ from the
		// folder the file is in.
		string          pathToTex    = pathToMod + portraitNode.Attributes["path"].Value;
		
		Dictionary<string, string> vehicleInformation = new Dictionary<string, string>();
		vehicleInformation.Add("name",            GetName(unitNode));
		vehicleInformation.Add("unittype",        GetUnitType(unitType));
		vehicleInformation.Add("watertank",       GetWaterTank(waterTank));
		vehicleInformation.Add("characterslots",  GetCharacterSlots(charSlots));
		vehicleInformation.Add("description",     GetDescription(description));
		vehicleInformation.Add("vehicletype",     GetVehicleType(vehicleType));
		// These keys get fixed defaults because mod vehicles do not define them.
		vehicleInformation.Add("portrait",        string.Empty);
		vehicleInformation.Add("portrait_big",    string.Empty);
		vehicleInformation.Add("required_rank",   "0");
		vehicleInformation.Add("issupport",       "false");
		vehicleInformation.Add("equipment",       GetCarriedObjects(carryObjects));
		vehicleInformation.Add("price",           "0");
		vehicleInformation.Add("pathtotexture",   pathToTex);
		vehicleInformation.Add("pathtoxml",       xmlFile);
		
		return vehicleInformation;
	}
	
	private string GetName(XmlNode node)
	{
		var name = "Mod Vehicle";
		if (node != null)
		{
			name = node.InnerText;
		}
		
		return name;
	}
	
	private string GetUnitType(XmlNode node)
	{
		var unitType = "MV";
		if (node != null)
		{
			unitType = node.InnerText;
		}
		
		return unitType;
	}
	
	private string GetWaterTank(XmlNode node)
	{
		var waterTank = "0";
		if (node != null)
		{
			// A waterSupply node must carry an amount attribute, or this throws.
			waterTank = node.Attributes["amount"].Value;
		}
		
		return waterTank;
	}
	
	private string GetCharacterSlots(XmlNode node)
	{
		var charSlots = "0";
		if (node != null)
		{
			charSlots = node.InnerText;
		}
		return charSlots;
	}
	
	private string GetDescription(XmlNode node)
	{
		var description = "N/A";
		if (node != null)
		{
			description = node.InnerText;
		}
		return description;
	}
	
	private string GetVehicleType(XmlNode node)
	{
		var vehicleType = Vehicle.VehicleType.ModFireVehicle.ToString();
		if (node != null)
		{
			vehicleType = node.InnerText;
		}
		
		return vehicleType;
	}
	
	private string GetWaterTankInfo(XmlNode node)
	{
		var amount = "0";
		if (node != null)
		{
			amount = node.Attributes["amount"].Value;
		}
		
		return amount;
	}

	/// <summary>
	/// Returns a list of all carried objects formatted in a string.
	/// Format is objectA_id, objectB_id, objectC_id
	/// </summary>
	/// <returns>The carried objects.</returns>
	/// <param name="nodes">Nodes.</param>
	private string GetCarriedObjects(XmlNodeList nodes)
	{
		string idString = string.Empty;
		for (int i = 0; i < nodes.Count; i++)
		{
			// Example: ids A, B, C join to "A, B, C"; no nodes give an empty string.
			idString += nodes[i].Attributes["id"].Value;
			if (i < nodes.Count-1)
			{
				idString += ", ";
			}
		}

		return idString;
	}
	#endregion [ ### mod loading ### ]
}
