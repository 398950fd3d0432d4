/*
 * Spawns support vehicles on request, with their crews, and keeps a running total of their cost.
 * The singleton is created on first access and loads three vehicle prefabs for the current game
 * version and three crew prefabs. CreateSupportUnit checks the player's rank, hands the matching
 * prefab to DispatchedCreator and adds the price. InstantiateCharactersToSupportVehicle fills a
 * truck with inactive crew members.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SupportUnitCreator : MonoBehaviour
{
	private GameObject[] _supportUnitsAvailable;
	private int _totalCost = 0;

	private GameObject[] _supportUnitPrefabs = new GameObject[3];
	private GameObject _EMSDoctorPrefab;
	private GameObject _supportFireFighterPrefab;
	private GameObject _supportParamedicPrefab;


	private static SupportUnitCreator _instance;

	public static SupportUnitCreator Instance
	{
		get
		{
			if (_instance == null)
			{	
				
				// Instantiate runs Awake before it returns, so the prefabs are loaded by the time
				// _instance is set. If the prefab has no SupportUnitCreator, the editor pauses and
				// null is returned.
				var go = Instantiate(Resources.Load("ActionMode/SupportUnitCreator")) as GameObject;
				_instance = go.GetComponent<SupportUnitCreator>(); 
				if (_instance == null) 
				{
					Debug.LogError("Could not load ActionMode/SupportUnitCreator from Resources! This is blocker bug so inform Jordan about this immediately!");
					Debug.Break();
				}			
				
				
			}
			return _instance;
		}
		
	}
	
	void Awake () 
	{
		MissionContainer container = GameManager.Instance.GetMissionContainer();
		if (container == null)	
		{
			Debug.LogError ("Cannot find a MissionContainer! Report this bug immediately.");
			// This only pauses the editor; the loading below still runs.
			Debug.Break ();
		}
		
		PopulateSupportUnitList();
		LoadSupportUnitPrefabs();
	}
	
	void OnDestroy()
	{
		_instance = null;
	}
	

	void PopulateSupportUnitList()
	{
		string path = "ActionMode/SupportUnits/Vehicles/" + GameManager.Instance.CurrentGameVersion + "/";
		
		// Index order here must match CreateSupportUnit: 0 is EMS, 1 is SupportAmbulance and 2 is
		// SupportFireEngine. A missing resource leaves a null slot.
		_supportUnitPrefabs[0] = Resources.Load(path + "EMSDoctorVehicle") as GameObject;	
		_supportUnitPrefabs[1] = Resources.Load(path + "SupportAmbulance") as GameObject;	
		_supportUnitPrefabs[2] = Resources.Load(path + "SupportFireEngine") as GameObject;	

	}
	
	void LoadSupportUnitPrefabs()
	{
		string path = "ActionMode/SupportUnits/";
		
		_EMSDoctorPrefab = Resources.Load(path + "EMSDoctor") as GameObject;	
		_supportFireFighterPrefab = Resources.Load(path + "FiremanVolunteer") as GameObject;	
		_supportParamedicPrefab = Resources.Load(path + "ParamedicSupport") as GameObject;	
	}

	public bool CreateSupportUnit(Vehicle.VehicleType supportUnitType)
	{
		// Returns false, with nothing spawned or charged, when the type is none of the three
		// support types or the player's rank is too low.
		if(supportUnitType == Vehicle.VehicleType.EMS && CheckSupportAvailability(supportUnitType))
		{
			DispatchedCreator.OfCurrentScene.CreateSupportUnit(_supportUnitPrefabs[0]);
		}
		else if(supportUnitType == Vehicle.VehicleType.SupportAmbulance && CheckSupportAvailability(supportUnitType))
		{
			DispatchedCreator.OfCurrentScene.CreateSupportUnit(_supportUnitPrefabs[1]);
		}
		else if(supportUnitType == Vehicle.VehicleType.SupportFireEngine && CheckSupportAvailability(supportUnitType))
		{
			DispatchedCreator.OfCurrentScene.CreateSupportUnit(_supportUnitPrefabs[2]);
		}
		else
		{
			return false;
		}
		
		IncreaseTotalCost(supportUnitType);

		return true;
	}

	public static bool CheckSupportAvailability(Vehicle.VehicleType supportUnitType)
	{
		if (Config.AreAllSupportUnitsAvailableForAllRanks)
		{
			return true;
		}
		
		// Example: experience level 3 against a RequiredRank of 5 gives false, and level 5 gives
		// true. GetVehicleByType must find the type.
		int experienceLevel = AssetController.Instance.CurrentPlayerData.ExperienceLevel;
		
		Vehicle vehicle = AssetController.Instance.GetVehicleByType(supportUnitType);
		
		if(experienceLevel >= vehicle.RequiredRank)
		{
			return true;
		}
		else
		{
			return false;
		}	
	}

	public int GetSupportUnitsTotalCost()
	{

		return _totalCost;
	}

	void IncreaseTotalCost(Vehicle.VehicleType supportUnitType)
	{
		
		Vehicle v = AssetController.Instance.AllVechicles.Find(veh => (veh.Type == supportUnitType));
		if (v != null)
		{
			// The price is read as text from the localized Vehicles table under the vehicle Id
			// plus "_PRICE". The text "1500" adds 1500; text that does not parse adds nothing and
			// logs an error.
			string id = Language.Get(v.Id + "_PRICE", "Vehicles");
			int price = 0;
			if (int.TryParse(id, out price))
			{
				_totalCost += price;
			}
			else 
			{
				Debug.LogError("Supportunit cost not found!");
			}
		}
		else 
		{
			Debug.LogError("Supportunit cost not found!");
		}
	}

	public bool InstantiateCharactersToSupportVehicle(FireTruck truck, Vehicle vehicle)
	{
		GameObject prefab = null;

		switch(vehicle.Type)
		{
			case Vehicle.VehicleType.EMS:
				prefab = _EMSDoctorPrefab;
			break;
			
			case Vehicle.VehicleType.SupportAmbulance:
				prefab = _supportParamedicPrefab; 
			break;
			
			case Vehicle.VehicleType.SupportFireEngine:
				prefab = _supportFireFighterPrefab;
			break;
			
			default:
				Debug.LogError("This vehicle is not a support unit!");
				return false;
		}
		
		List<Fireman> firemen = new List<Fireman>();

		// One crew member is created per character slot, and each success also raises the
		// vehicle's SupportUnitsIn count.
		for(int i = 0; i < vehicle.CharacterSlots; i++)
		{
			Fireman fireman = InstantiateSupportCharacter(prefab);
			
			if(fireman != null) 
			{
				firemen.Add(fireman);
				vehicle.SupportUnitsIn++;
			}
			else
			{
				Debug.LogError("Could not instantiate support character!");
				// On failure, characters already created stay in the scene and stay counted, and
				// the truck's FiremenInside is left as it was.
				return false;
			}
		}
		
		truck.FiremenInside = firemen.ToArray();
		
		return true;
	}

	private Fireman InstantiateSupportCharacter(GameObject prefab)
	{
		GameObject go = Instantiate(prefab) as GameObject;
		
		if(go != null)
		{
			Fireman fireman = go.GetComponent<Fireman>();
			
			if(fireman != null)
			{
				// Crew are created inactive. A prefab with no Fireman component gives null, and
				// its instance is left in the scene.
				go.SetActive(false);
				return fireman;
			}
		}
		else
		{
			Debug.LogError("Couldn't intsantiate support character GameObject. Are you referring to a correct prefab?");
		}
		
		return null;
	}
}
