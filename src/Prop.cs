using UnityEngine;

/// <summary>
/// Price and rank requirement gate buying; key-prop flag, icon, headline and description are fixed
/// once built.
/// </summary>
[System.Serializable]
public class Prop
{
	private string _name;
	public string Name {
		get {
			return _name;
		}
		set {
			_name = value;
		}
	}

	private string _id;
	public string Id {
		get {
			return _id;
		}
		set {
			_id = value;
		}
	}

	private float _price;
	public float Price {
		get {
			return _price;
		}
		set {
			_price = value;
		}
	}
	
	private int _rankRequirement;
	public int RankRequirement {
		get {
			return _rankRequirement;
		}
		set {
			_rankRequirement = value;
		}
	}
	
	private bool _isKeyProp;
	public bool IsKeyProp {
		get {
			return _isKeyProp;
		}
	}

	private string _iconName;
	public string IconName {
		get {
			return _iconName;
		}
	}

	private string _headline;
	public string Headline {
		get {
			return _headline;
		}
	}

	private string _description;
	public string Description {
		get {
			return _description;
		}
	}
	
	private string _tag;

	public string Tag {
		get {
			return _tag;
		}
		set {
			_tag = value;
		}
	}

	public Prop(string name, string id, float price, string tag, bool isKeyProp, string iconName, string headline, string description, int rankRequirement)
	{
		_name = name;
		_id = id;
		_price = price;
		_tag = tag;
		_isKeyProp = isKeyProp;
		_iconName = iconName;
		_headline = headline;
		_description = description;
		_rankRequirement = rankRequirement;
	}
	
	/// <summary>
	/// Copy constructor; every field is a value or string, so the copy shares no mutable state with
	/// the source.
	/// </summary>
	public Prop(Prop prop)
	{
		_name = prop.Name;
		_id = prop.Id;
		_price = prop.Price;
		_tag = prop._tag;
		_isKeyProp = prop._isKeyProp;
		_iconName = prop.IconName;
		_headline = prop.Headline;
		_description = prop.Description;
		_rankRequirement = prop.RankRequirement;
	}
}
