/*
 * Keyboard controls for free play. Space toggles the station menu object. Return spawns every
 * roster character and vehicle not already on a mission, lined up from two named spawn points, and
 * then marks all of them OnMission.
 */
using UnityEngine;
using System.Collections.Generic;

public class TempActivateStationMenu : MonoBehaviour {

	public GameObject stationMenu;
	Transform _spawnCharacter;
	Transform _spawnVehicle;

	#region Initialization
	/// <summary>
	/// Both spawn objects must exist in the scene at Start, because a null result from
	/// GameObject.Find makes .transform throw.
	/// </summary>
	void Start() {
		_spawnCharacter = GameObject.Find("SpawnPosition2").transform;
		_spawnVehicle = GameObject.Find("SpawnPosition").transform;
	}
	#endregion


	void Update() {
		if(Input.GetKeyUp(KeyCode.Space)) {

			stationMenu.SetActive(!stationMenu.activeSelf);
		}

		if(Input.GetKeyUp(KeyCode.Return)) {
			// Roster changes are collected here and applied after both loops, because writing to a
			// Dictionary while a foreach enumerates it throws InvalidOperationException.
			List<Character> activeCharacters = new List<Character>();
			List<Vehicle> activeVehicles = new List<Vehicle>();
			float offset = 0;
			foreach(KeyValuePair<Character, FreePlayController.RosterStatus> kvp in FreePlayController.Instance.CharacterRoster){
				if(kvp.Value == FreePlayController.RosterStatus.OnMission) { continue;}
				Fireman character = Instantiate(PrefabHolder.Instance.GetActionmodeCharacterByCharacter(kvp.Key, null)) as Fireman;
				character.transform.localScale = Vector3.one;
				// Characters are placed 1 unit apart along x, so the third one lands at +2.
				character.transform.position = _spawnCharacter.position + new Vector3(offset, 0f, 0f);
				character.MyCharacter = kvp.Key;
				activeCharacters.Add(kvp.Key);
				offset++;
			}
			
			float offset2 = 0;
			foreach (KeyValuePair<Vehicle, FreePlayController.RosterStatus> kvp in FreePlayController.Instance.VehicleRoster)
			{
				if(kvp.Value == FreePlayController.RosterStatus.OnMission) { continue;}
				// The vehicle prefab needs a FireTruck component; without one, GetComponent
				// returns null and the MyVehicle assignment throws.
				GameObject vehicle = Instantiate(PrefabHolder.Instance.GetVehicleById(kvp.Key.Id)) as GameObject;
				vehicle.transform.localScale = Vector3.one;
				vehicle.transform.position = _spawnVehicle.position + new Vector3(offset2, 0f, 0f);
				vehicle.GetComponent<FireTruck>().MyVehicle = kvp.Key;
				activeVehicles.Add(kvp.Key);
				// Vehicles are spaced 4 units apart, so the third one lands at +8.
				offset2 += 4;
			}

			activeCharacters.ForEach(obj => { FreePlayController.Instance.CharacterRoster[obj]  = FreePlayController.RosterStatus.OnMission; });
			activeVehicles.ForEach(obj => { FreePlayController.Instance.VehicleRoster[obj]  = FreePlayController.RosterStatus.OnMission; });
		}
	}
}
