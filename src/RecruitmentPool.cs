/*
 * Keeps a persistent pool of unhired characters the player may recruit, and a list of vehicles the
 * player's rank allows. The pool is stored in an EntityData as prefixed key/value pairs, such as
 * "firefighter_<id>" mapped to the id. It is rebuilt at random when the singleton is created and
 * on each in-game month change. Callers read the pool as Character objects and remove entries once
 * a character is hired.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RecruitmentPool : MonoBehaviour
{
	private const string _DataId = "recruitmentpooldata";
	private static RecruitmentPool _instance;
	private EntityData _data;
	public List<Vehicle> availableVehicles;

	public static RecruitmentPool Instance
	{
		get {
			// SetData runs before the instance is returned, so _data is filled before any other
			// method uses it.
			if (_instance == null) {
				GameObject prefabObj = Resources.Load("ManagementMode/RecruitmentPool") as GameObject;
				GameObject obj = Instantiate(prefabObj) as GameObject;
				obj.name = "RecruitmentPool";
				_instance = obj.GetComponent<RecruitmentPool>();
				_instance.SetData();
			}
			return _instance;
		}
	}

	private void SetData(){
		_data = EntityData.GetEntityDataById(_DataId);
		// With no saved record, a new EntityData is created with only its id set.
		if(_data == null){
			Dictionary<string, string> info = new Dictionary<string, string>();
			info.Add("id", _DataId);
			_data = new EntityData(info);
		}
		
		UpdateCharacterRecruitmentList();
		UpdateVehicleList();
	}

	void Start ()
	{
		// Subscribed in Start and removed in OnDisable. Only the character pool refreshes monthly,
		// not the vehicle list.
		AssetController.Instance.Time.MonthChanged += MonthChanged;
	}

	void OnDisable ()
	{
		AssetController.Instance.Time.MonthChanged -= MonthChanged;
	}

	void MonthChanged (MMTime obj)
	{
		UpdateCharacterRecruitmentList();
	}

	public void UpdateVehicleList()
	{
		if(availableVehicles == null){
			availableVehicles = new List<Vehicle>();
		}
		availableVehicles.Clear();
		int playerRank = AssetController.Instance.CurrentPlayerData.ExperienceLevel;
		foreach(Vehicle vehicle in AssetController.Instance.AllVechicles){
			// Here the rank comparison uses ExperienceLevel directly. Each eligible vehicle is
			// added as a new Vehicle built from the catalog entry.
			if(vehicle.RequiredRank <= playerRank){
				availableVehicles.Add(new Vehicle(vehicle, false, null));
			}
		}
	}

	public void UpdateCharacterRecruitmentList ()
	{
		// Both professions are cleared before either is refilled, so the stored keys hold only
		// this draw.
		ClearRecruitmentList(Character.Profession.Firefighter);
		ClearRecruitmentList(Character.Profession.Paramedic);
		UpdateRecruitmentList(Character.Profession.Firefighter);
		UpdateRecruitmentList(Character.Profession.Paramedic);
	}

	public List<Character> GetFiremenAvailableForHiring()
	{
		return GetPersonnelAvailableForHiring(Character.Profession.Firefighter);
	}
	
	public List<Character> GetParamedicsAvailableForHiring()
	{
		return GetPersonnelAvailableForHiring(Character.Profession.Paramedic);
	}

	private void UpdateRecruitmentList (Character.Profession profession)
	{
		int currentRank = AssetController.Instance.CurrentPlayerData.ExperienceLevel - 1; // Rank is 0-indexed
		List<Character> templist = new List<Character>();
		foreach (var character in AssetController.Instance.AllCharachters) {
			// Below the profession's unlock level, no character qualifies and that profession's
			// pool stays empty.
			if(!character.IsHired && character.CurrentProfession == profession && currentRank >= Config.GetProfessionUnlockLevel(profession)){
				 templist.Add(character);
			}
		}

		int maxAmount = GetMaxAmountOfCharactersThatCanBeHired(profession);
		int templistCount = templist.Count;
		int amountOfPersonnelInPool = Mathf.Min(maxAmount, templistCount); 
		
		// Draws without repeats: with 10 eligible firefighters and a cap of 6, six distinct
		// characters are picked from a list that shrinks after each pick.
		for (int i = 0; i < amountOfPersonnelInPool; i++) {
			// The upper bound is exclusive for integers, so the index stays within the shrinking
			// list.
			int randomIndex = UnityEngine.Random.Range(0, templistCount);
			AddCharacterToRecruitmentList(templist[randomIndex]);
			templist.RemoveAt(randomIndex);
			templistCount --;
		}
	}

	private void AddCharacterToRecruitmentList(Character character)
	{
		string key = FormKey(character.CurrentProfession, character.Id);
		_data.Add(key, character.Id);
	}
	
	private int GetMaxAmountOfCharactersThatCanBeHired(Character.Profession profession)
	{
		int maxAmount = 0;
		if(profession == Character.Profession.Firefighter){
			// Pool caps: six firefighters, three paramedics, zero for any other profession.
			maxAmount = 6;
		} else if(profession == Character.Profession.Paramedic){
			maxAmount = 3;
		}
		return maxAmount;
	}
	
	private List<Character> GetPersonnelAvailableForHiring(Character.Profession profession)
	{
		List<Character> chars = new List<Character>();
		List<string> personnelInPool = GetAllAvailableToRecruit(profession);
		foreach(string id in personnelInPool){
			Character c = AssetController.Instance.GetCharacterById(id);
			// Stored ids that no longer resolve to a character are skipped.
			if(c != null){
				chars.Add(c);
			}
		}
		return chars;
	}
	
	public bool RemoveCharacterFromPool(Character character)
	{
		string key = FormKey(character.CurrentProfession, character.Id);
		// Returns whether the key existed, so it is false for someone who was not in the pool.
		return _data.Remove(key);
	}
	
	private void ClearRecruitmentList(Character.Profession profession)
	{
		string key = FormKey(profession);
		_data.RemoveAllWhichKeyBeginsWith(key);
	}
	
	private List<string> GetAllAvailableToRecruit(Character.Profession type)
	{
		List<string> list = new List<string>();
		Dictionary<string, string> charDictionary = _data.GetAllWhichKeyBeginsWith(FormKey(type));
		foreach(KeyValuePair<string, string> pair in charDictionary){
			list.Add(pair.Value);
		}
		return list;
	}
	
	private string FormKey(Character.Profession type, string id = "")
	{
		// For example, Firefighter with id "7" gives "firefighter_7". With the default id it gives
		// the prefix "firefighter_" used for clearing and listing.
		return type.ToString().ToLower() + "_" + id;
	}
}
