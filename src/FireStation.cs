/*
 * Wraps an EntityData of string stats for the fire station, with cleanliness and maintenance kept
 * as floats clamped to 0..100. A new station without data starts both at 50 and play-time at 0.
 * GetValue and SetValue reach any stat directly, without clamping.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireStation {

    private EntityData _data;

	public FireStation(EntityData data = null)
	{
		if (data != null) {
			_data = data;	
		} else {
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict.Add("cleanliness", 50.ToString());
			dict.Add("maintenance", 50.ToString());
			dict.Add("type", "firestation");
			dict.Add("play-time", 0.ToString());
			_data = new EntityData(dict);
		}
	}

	/// <summary>
	/// Returns -1 when cleanliness is missing, the same value the increase and decrease helpers
	/// treat as unset.
	/// </summary>
	public float GetCleanlinessLevel()
	{
		return _data.GetAsFloat("cleanliness", -1);
	}
	
	public float GetMaintenanceLevel()
	{
		return _data.GetAsFloat("maintenance", -1);
	}

	public void IncreaseCleanlinessLevel(float amount)
	{
		IncreaseValue("cleanliness", amount);
	}

	public void DecreaseCleanlinessLevel(float amount)
	{
		DecreaseValue("cleanliness", amount);
	}
	
	public void IncreaseMaintenanceLevel(float amount)
	{
		IncreaseValue("maintenance", amount);
	}

	public void DecreaseMaintenanceLevel(float amount)
	{
		DecreaseValue("maintenance", amount);
	}

	public string GetValue(string variable)
	{
		return _data.Get(variable);
	}

	public void SetValue(string variable, string value)
	{
		_data.StatDictionary[variable] = value;
	}

	private void IncreaseValue(string key, float amount)
	{
		float value = _data.GetAsFloat(key, -1);
		// Any negative stored value, not only the -1 fallback, is refused and left unchanged.
		if (value < 0) {
			Debug.LogError("Value " + key + " is not set");
			return;
		}

		float output = value + amount;
		// Clamped: 95 + 10 gives 100, and 10 + -30 gives 0.
		if (output > 100) {
			output = 100;
		} else if (output < 0) {
			output = 0;
		}

		_data.StatDictionary[key] = output.ToString();
	}
	
	private void DecreaseValue(string key, float amount)
	{
		float value = _data.GetAsFloat(key, -1);
		if (value < 0) {
			Debug.LogError("Value " + key + " is not set");
			return;
		}

		// Decreasing by a negative amount raises the value, still capped at 100.
		float output = value - amount;
		if (output < 0) {
			output = 0;
		} else if (output > 100) {
			output = 100;
		}

		_data.StatDictionary[key] = output.ToString();
	}
}
