using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class for storing and retrieving all data.
/// Also contains access to all existing EntityData.
/// 
/// Data is stored as key-data pairs in a <string, string> directory
/// Key usually contains information what can be found from data.
/// Id for entity is stored with key "id"
/// 
/// EntityData objects should refer to objects physically existing in the game.
/// </summary>
[System.Serializable]
public class EntityData {
	// List of all EntityData created
	public static List<EntityData> allEntities = new List<EntityData>();
	//public variable for setting id
	public static int idCounter =0;
	
	// Stored data
	private Dictionary<string, string> _statDictionary = null;
	
	public string Id {
		// This throws KeyNotFoundException if the dictionary lacks "id", for example when the
		// store was never built through the constructor.
		get { return _statDictionary["id"]; }
	}
	
	// Stats
	public Dictionary<string, string> StatDictionary {
		// This creates an empty dictionary if none exists. The other members use _statDictionary
		// directly and do not get this fallback.
		get { if (_statDictionary == null) { _statDictionary = new Dictionary<string, string>(); } return _statDictionary; }
	}
	// Adds object to list of all entities
	public EntityData(Dictionary<string, string> statDictionary) {
		// The caller's dictionary is kept by reference, not copied, so outside changes to it show
		// up here. A null argument throws on ContainsKey.
		_statDictionary = statDictionary;
		if (!_statDictionary.ContainsKey("id")) {
			// An id is generated only when none is supplied. Ids given by the caller are not
			// checked against the counter, so a generated id can repeat a supplied one. For
			// example, if the counter is at 4, the next generated id is "5".
			_statDictionary.Add("id", (++idCounter).ToString());
		}
		// Every constructed entity is registered here, so it stays referenced until removeFromList
		// or Reset is called.
		allEntities.Add(this);
	}
	//removes object from list of all entities
	public bool removeFromList() {
		return allEntities.Remove(this);
	}
	
	// Loop trough all created entities to match id
	public static EntityData GetEntityDataById(string id) {
		// This is a linear scan, and the first match wins if two entities share an id.
		foreach (EntityData entityData in allEntities) {
			if (id == entityData.StatDictionary["id"]) {
				return entityData;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns true when key-stat has given value.
	/// </summary>
	/// <returns>
	/// True if key matches, false otherwise.
	/// </returns>
	/// <param name='key'>
	/// Key which value is checked.
	/// </param>
	/// <param name='value'>
	/// Value to be checked for the key.
	/// </param>
	public bool Is(string key, string value) {
		if (!Has(key)) { return false; }
		return Get(key) == value;
	}
	
	/// <summary>
	/// Returns true if kv-pair with given key is found from this EntityData dictionary.
	/// </summary>
	/// <returns>
	/// True if the key is found, false otherwise.
	/// </returns>
	/// <param name='key'>
	/// Key to be found from dictionary.
	/// </param>
	public bool Has(string key) {
		return _statDictionary.ContainsKey(key);
	}
	
	/// <summary>
	/// Returns value of given key. 
	/// If key not found, error will be printed and null returned.
	/// </summary>
	/// <returns>
	/// Value of the stat found with given key.
	/// </returns>
	/// <param name='key'>
	/// Key of the stat which value is wanted.
	/// </param>
	public string Get(string key) {
		// Id is used in the message, so an entity missing "id" throws here instead of logging.
		if (!Has(key)) { Debug.LogError(Id + " missing stat " + key); return null; }
		return _statDictionary[key];
	}

	/// <summary>
	/// Returns value of given key as int value.
	/// If key not found, default value is returned.
	/// </summary>
	/// <returns>
	/// Int value of the key.
	/// </returns>
	/// <param name='key'>
	/// Key which value is expected.
	/// </param>
	/// <param name='defaultValue'>
	/// Default value to be returned when the key is not found.
	/// </param>
	public int GetAsInt(string key, int defaultValue) {
		if (!Has(key)) { return defaultValue; }
		int result = defaultValue;
		// A value that fails to parse gives 0, not defaultValue, because TryParse sets the out
		// value to 0 on failure. For example, "abc" returns 0.
		int.TryParse(Get(key), out result);
		return result;
	}
	
	/// <summary>
	/// Returns value of given key as float value.
	/// If key not found, default value is returned.
	/// </summary>
	/// <returns>
	/// Float value of the key.
	/// </returns>
	/// <param name='key'>
	/// Key which value is expected.
	/// </param>
	/// <param name='defaultValue'>
	/// Default value to be returned when the key is not found.
	/// </param>
	public float GetAsFloat(string key, float defaultValue) {
		if (!Has(key)) { return defaultValue; }
		float result = defaultValue;
		// As above, an unparsable value gives 0f.
		float.TryParse(Get(key), out result);
		return result;
	}
	
	/// <summary>
	/// Returns value of given key as boolean value.
	/// If key not found, default value is returned.
	/// </summary>
	/// <returns>
	/// Boolean value of the key.
	/// </returns>
	/// <param name='key'>
	/// Key which value is expected.
	/// </param>
	/// <param name='defaultValue'>
	/// Default value to be returned when the key is not found.
	/// </param>
	public bool GetAsBool(string key, bool defaultValue) {
		if (!Has(key)) { return defaultValue; }
		bool result = defaultValue;
		// bool.TryParse accepts only "True" or "False" in any letter case. Anything else, such as
		// "1", gives false.
		bool.TryParse(Get(key), out result);
		return result;
	}
	
	/// <summary>
	/// Returns all stats of the EntityData as a string.
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	public override string ToString() {
		string result = string.Empty;
		foreach (KeyValuePair<string, string> pair in StatDictionary) {
			result += "Id: " + pair.Key + ", Value: " + pair.Value + "\n";
		}
		return result;
	}
	
	/// <summary>
	/// Adds the specified key-value pair. Overrides if key already exists.
	/// </summary>
	/// <param name='key'>
	/// Key to be added.
	/// </param>
	/// <param name='value'>
	/// Value of the pair to be added.
	/// </param>
	public void Add(string key, string value) {
		if (Has(key)) {
			_statDictionary[key] = value;
		}
		else {
			_statDictionary.Add(key, value);
		}
	}
	
	/// <summary>
	/// Removes the given key from the EntityData along with the stored value.
	/// </summary>
	/// <returns>
	/// Returns true if key is found and removed succesfully. Returns false otherwise.
	/// </returns>
	/// <param name='key'>
	/// Key of the pair to be deleted from the EntityData.
	/// </param>
	public bool Remove(string key) {
		if (Has(key)) {
			return _statDictionary.Remove(key);
		}
		return false;
	}
	
	/// <summary>
	/// Returns items wich key begins with given keyBeginning
	/// </summary>
	/// <returns>
	/// A <see cref="Dictionary<string, string>"/>
	/// </returns>
	/// <param name='keyBeginning'>
	/// A <see cref="System.String"/>
	/// </param>
	public Dictionary<string, string> GetAllWhichKeyBeginsWith(string keyBeginning) {
		Dictionary<string, string> result = new Dictionary<string, string>();
		
		foreach (KeyValuePair<string, string> pair in _statDictionary) {
			// StartsWith here compares using the current culture.
			if (pair.Key.StartsWith(keyBeginning)) {
				result.Add(pair.Key, pair.Value);
			}
		}
		
		return result;
	}
	
	public void RemoveAllWhichKeyBeginsWith(string keyBeginning) {
		
		// Keys are collected first because removing entries while enumerating the dictionary would
		// throw InvalidOperationException.
		List<string> keysToBeRemoved = new List<string>();
		
		foreach (KeyValuePair<string, string> pair in _statDictionary) {
			if (pair.Key.StartsWith(keyBeginning)) {
				keysToBeRemoved.Add(pair.Key);
			}
		}
		
		foreach (string key in keysToBeRemoved) {
			_statDictionary.Remove(key);
		}
	}
	//Just removes all instances of Entity data, Meaning that all created objects needs to be recreated
	public static void Reset() {
		// This only clears the registry. idCounter is not reset, so ids generated afterwards
		// continue from the previous count.
		allEntities.Clear();
	}
}
