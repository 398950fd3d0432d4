/*
 * Singleton registry of prefab arrays assigned in the inspector, with lookup methods that find a
 * prefab by name or id. The instance comes either from a scene object's Awake or, on first access,
 * from instantiating a Resources asset. It persists across scene loads. Most lookups are a linear
 * search that returns the first match, or null when nothing matches. Character lookups choose a
 * prefab name from a character's profession and sex and, for male firefighters, from the vehicle
 * type.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PrefabHolder : MonoBehaviour {
	private const string PathToPrefabHolder = "System/PrefabHolder";
	private const string EquipmentIdPrefix = "EQUIPMENT_";
	private static PrefabHolder _instance;
	
	public StationGridObject[] propPrefabs;
	public Fireman[] actionmodeCharacterPrefabs;
	public FiremanOnStation[] managementModeCharacterPrefabs;
    public List<GameObject> vehiclePrefabs = new List<GameObject>();
	public GameObject[] vehicleModelPrefabs;
	public GameObject[] actionModeButtons;
	public GameObject[] managementModeButtonPrefabs;
	public CarryableObject[] equipmentPrefabs;

	/// <summary>
	/// On first access with no scene instance, the resource is loaded and instantiated, and its
	/// component becomes the instance.
	/// </summary>
	public static PrefabHolder Instance{
		get{
			if(_instance == null){
				GameObject obj = Instantiate(Resources.Load(PathToPrefabHolder)) as GameObject;
				_instance = obj.GetComponent<PrefabHolder>(); 
 			}
			return _instance;
		}
	}

	void Awake()
	{
	    // A second PrefabHolder destroys its own GameObject, so the first one stays the singleton.
	    if(_instance == null) {
	        //If I am the first instance, make me the Singleton
	        _instance = this;
		} else if(_instance != this) {
			//If a Singleton alreadyexists and you find
			//another reference in scene, destroy it!
			Debug.LogError("There can only be one PrefabHolder in a scene at once!");
			Destroy(gameObject);    
		}
	}

	void Start () {
		// Passing the component marks its whole GameObject to survive scene loads.
		DontDestroyOnLoad(this);
	}
	
	public CarryableObject GetEquipmentById(string id){
		// For example, "EQUIPMENT_12" becomes "12" and parses to 12. Every occurrence of the
		// prefix is removed, wherever it appears.
		id = id.Replace(EquipmentIdPrefix, string.Empty);
		int value = 0;
		// Anything left that is not an integer yields null instead of throwing.
		if(!int.TryParse(id, out value)){
			return null;
		}
		return GetEquipmentById(value);
	}
	
	public CarryableObject GetEquipmentById(int id){
		// Matching is on the prefab's numeric id field, not its name.
		return Array.Find(equipmentPrefabs, obj => obj.id == id);
	}

    public StationGridObject GetStationGridObjectById(string id)
    {
        return Array.Find(propPrefabs, prefab => (prefab.name == id));
    }

	public GameObject GetVehicleById(string id)
	{
		return vehiclePrefabs.Find(prefab => (prefab.name == id));
	}

	public Fireman GetActionmodeCharacterById(string id)
	{
		return Array.Find(actionmodeCharacterPrefabs, prefab => (prefab.name == id));
	}
	
	/// <summary>
	/// Returns null for professions or sexes with no matching branch. Sex is compared
	/// case-insensitively.
	/// </summary>
	public Fireman GetActionmodeCharacterByCharacter(Character character, Vehicle vehicle = null)
	{
		if(character.CurrentProfession == Character.Profession.Firefighter){
			if(character.Sex != null && character.Sex.ToLower() == "male"){
				// With no vehicle the result is CHAR001. Otherwise the vehicle type decides
				// between CHAR001 and CHAR014.
				if(vehicle == null || CheckWhichFiremanToSpawn(vehicle)){
					return GetFiremanByName("CHAR001");
				}
				return GetFiremanByName("CHAR014");
			} else if(character.Sex != null && character.Sex.ToLower() == "female"){
			}
		} else if(character.CurrentProfession == Character.Profession.Paramedic){
			if(character.Sex != null && character.Sex.ToLower() == "male"){
				return GetFiremanByName("CHAR002");
			} else if(character.Sex != null && character.Sex.ToLower() == "female"){
			}
		}
		return null;
	}
	
	private bool CheckWhichFiremanToSpawn(Vehicle vehicle)
	{
		// The five listed tender and engine types return false, which selects CHAR014. Every other
		// type returns true.
		switch(vehicle.Type){
			case Vehicle.VehicleType.DryPowderTender:
			case Vehicle.VehicleType.FoamTender:
			case Vehicle.VehicleType.FireEngine:
			case Vehicle.VehicleType.TerrainFireEngine:
			case Vehicle.VehicleType.WaterTender:
				return false;
			default:
				return true;
		}
	}

	public FiremanOnStation GetManagmentmodeCharacter(Character.Profession profession)
	{
		// Firefighters get element 0 and every other profession gets element 1.
		if(managementModeCharacterPrefabs.Length > 0){
			if(profession == Character.Profession.Firefighter){
				return managementModeCharacterPrefabs[0];
			}
			return managementModeCharacterPrefabs[1];
		}
		return null;
	}
	
	public GameObject GetVehicleModelPrefab(string name)
	{
		return Array.Find(vehicleModelPrefabs, prefab => (prefab.name == name));
	}
	
	public GameObject GetActionModeButton(string name)
	{
		return Array.Find(actionModeButtons, prefab => (prefab.name == name));
	}
	
	public GameObject GetManagementModeButtonPrefab(string name)
	{
		return Array.Find(managementModeButtonPrefabs, prefab => (prefab.name == name));
	}
	
	/// <summary>
	/// Returns the first prefab whose name matches, or null.
	/// </summary>
	private Fireman GetFiremanByName(string name)
	{
		foreach(Fireman prefab in actionmodeCharacterPrefabs){
			if(prefab.name == name){
				return prefab;
			}
		}
		return null;
	}
}
