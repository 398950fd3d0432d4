/*
 * Immutable description of an equipment item built from a key/value dictionary, with its category
 * parsed from text.
 */
using System;
using System.Collections.Generic;


public class Equipment
{
    public enum Category
    { 
        Clearing,
        Medical,
        Extinguishing,
        Gear
    }

    string _id;
    string _name;
    string _iconName;

	Category _category;

    public Equipment(Dictionary<string, string> info)
    { 
        _id = info["id"];
        _name = info["name"];
        _iconName = info["icon"];
		
		// The true argument makes the parse ignore case, so "medical" maps to Medical; an unknown
		// name throws ArgumentException.
		_category = (Category)Enum.Parse(typeof(Category), info["category"], true);
    }

    public string Id
    {
        get { return _id; }
    }

    public string Name
    {
        get { return _name; }
    }

    public string IconName
    {
        get { return _iconName; }
    }

    public Category CurrentCategory
    {
        get 
        {
            return _category;
        }
    }
}
