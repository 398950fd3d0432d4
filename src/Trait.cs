/*
 * Wraps an EntityData's string stats as a trait. The constructor fills in a default "icon" entry,
 * and numeric and enum values are parsed from the strings on every read.
 */
using System;
using UnityEngine;

public class Trait
{
	private readonly EntityData _data;
	
	public Trait(EntityData data)
	{
		_data = data;
		// A missing or empty icon is replaced with "traitExample", so right after construction
		// IconName yields that default.
		if (!_data.Has("icon"))
		{
			_data.StatDictionary.Add("icon", "traitExample");
		}
		else if (String.IsNullOrEmpty(_data.Get("icon")))
		{
			_data.StatDictionary["icon"] = "traitExample";
		}
	}

	public string GetString(string variable)
	{
		if (_data.StatDictionary.ContainsKey(variable))
		{
			return _data.StatDictionary[variable];
		}
		return null;
	}

	public int GetInt(string variable, int defaultValue)
	{
		if (_data.StatDictionary.ContainsKey(variable))
		{
			// Int32.Parse throws FormatException on non-numeric text; the default is used only
			// when the key is absent.
			return Int32.Parse(_data.StatDictionary[variable]);
		}
		return defaultValue;
	}

	public Type? TraitType
	{
		get
		{
			
			var type = _data.Get("traittype");
			
			// Enum.Parse throws when the stored text is not a Type name.
			return type != null ? (Type) System.Enum.Parse(typeof (Type), type) : (Type?) null;
		}
		set
		{
			// Stores the enum name as text, overwriting an existing entry or adding a new one.
			if (_data.Has("traittype"))
			{
				_data.StatDictionary["traittype"] = value.ToString();
			}
			else
			{
				_data.StatDictionary.Add("traittype", value.ToString());	
			}
		}
	}

	public Character.Assignment? GetRelatedAssignment()
	{
		// Both a missing and an empty "relatedjob" give null; any other text must be an Assignment
		// name, or Enum.Parse throws.
		if (_data.Has("relatedjob") && !string.IsNullOrEmpty(_data.Get("relatedjob")))
		{
			return (Character.Assignment) System.Enum.Parse(typeof (Character.Assignment), _data.Get("relatedjob"));
		}
		return null;
	}

	public float EffectOnMorale
	{
		get { return _data.GetAsFloat("morale", 0); }
	}

	public float EffectOnPerformance
	{
		get { return _data.GetAsFloat("jobvalue", 0); }
	}

	public string Description
	{
		get { return _data.Get ("description"); }
	}

	public string Name
	{
		get
		{
			return _data.Has("name") ? _data.Get("name") : null;
		}
	}

	public string Id
	{
		get
		{
			return _data.Has("id") ? _data.Get("id") : null;
		}
	}

	public string IconName
	{
		get
		{
			return _data.Has("icon") ? _data.Get("icon") : null;
		}
	}

    public enum Type
    {
        Personality,
        Skill,
        MinorSkill,
        Status,
        Morale,
    }
}
