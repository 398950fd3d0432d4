/*
 * Holds one placed prop as a string-keyed EntityData record, plus an optional link to its
 * StationGridObject in the scene. New props write their position, direction, room, tag and a
 * session-unique id into the record. Loaded props are rebuilt from a saved record and only raise
 * the id counter. Getters parse those strings back into positions, directions and flags, and look
 * up Prop and room definitions by the stored names. Sell credits the player and drops the prop
 * from both registries.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[System.Serializable]
public class StationProp
{
    /// <summary>
    /// The counter starts at 0 in each session and is raised past the ids of props loaded from
    /// saved data.
    /// </summary>
    private static int _propIdCounter = 0;
    public bool IsBeingMoved { get; set; }
 
    private EntityData _data;
    private StationGridObject _propGameObject;
    public FiremanOnStation fireman;

    public StationProp(Prop prop, Vector3 position, StationGridObject.Direction direction, StationRoom room, StationGridObject sgo)
    {
        Dictionary<string, string> stats = new Dictionary<string, string>();
        // Values are stored with culture-dependent ToString; GetPosition reads them with the
        // invariant culture first and falls back to the current culture.
        stats.Add("x", position.x.ToString());
        stats.Add("y", position.y.ToString());
        stats.Add("z", position.z.ToString());
        stats.Add("prop", prop.Id);
        stats.Add("direction", direction.ToString());
        stats.Add("type", "prop");
        // Pre-increment, so the first new prop gets "1", and after loading a prop with id 7 the
        // next one gets "8".
        stats.Add("id", (++_propIdCounter).ToString());
        stats.Add("room", room.name);
        stats.Add("tag",prop.Tag);
        bool isUsable = false;
        if (sgo != null)
        {
            // The prop counts as usable when any child carries an AnimationStartingPoint.
            AnimationStartingPoint animationStartingPoint = sgo.transform.GetComponentInChildren<AnimationStartingPoint>();
            if (animationStartingPoint != null)
            {
                isUsable = true;
            }

        }
        // Stored through bool.ToString as "True" or "False", which IsUsable parses back.
        stats.Add("isusable", isUsable.ToString());
        _data = new EntityData(stats);
        _propGameObject = sgo;
        IsBeingMoved = false;
    }

    public StationProp(EntityData data)
    {
        // With null data the record stays null, and every member that reads it throws.
        if (data != null)
            _data = data;
        int loadedId;
        // A missing or unparsable id leaves the counter unchanged; loading ids 3 and 7 leaves it
        // at 7.
        if (data != null && data.StatDictionary.ContainsKey("id")
            && int.TryParse(data.StatDictionary["id"], out loadedId) && loadedId > _propIdCounter)
            _propIdCounter = loadedId;
    }

    public string Name
    {
        // Returns the stored prop id.
        get { return _data.StatDictionary["prop"]; }
    }

    public bool IsKeyProp
    {
        get
        {
            string propId = _data.Get("prop");
            Prop prop = AssetController.Instance.GetPropByName(propId);
            return prop.IsKeyProp;
        }
    }
  
    // Returns the StationGridObject
    public StationGridObject GetGridObject()
    {
        return _propGameObject;
    }

    // Returns the Prop
    public Prop GetProp()
    {
        return AssetController.Instance.GetPropById(_data.StatDictionary["prop"]);
    }

    public StationGridObject.Direction GetDirection()
    {
        // Parses the stored enum name; a missing key or an unknown name throws.
        return (StationGridObject.Direction)System.Enum.Parse(typeof(StationGridObject.Direction),_data.StatDictionary["direction"]);
    }

    public void AddStationGridObject(StationGridObject sgo)
    {
        _propGameObject = sgo;
    }

    public bool IsUsable()
    {
        if (_data.StatDictionary.ContainsKey("isusable"))
            return bool.Parse(_data.StatDictionary["isusable"]);
        return false;
    }



    public Vector3 GetPosition()
    {
        float x = ParseStoredFloat(_data.StatDictionary["x"]);
        float y = ParseStoredFloat(_data.StatDictionary["y"]);
        float z = ParseStoredFloat(_data.StatDictionary["z"]);
        return new Vector3(x, y, z);
    }

    private static float ParseStoredFloat(string value)
    {
        float result;
        // NumberStyles.Float does not accept a comma, so "1,5" fails here and is read as 1.5 by
        // the current-culture fallback in a comma-decimal culture; if both attempts fail,
        // float.Parse throws.
        if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            return result;
        return float.Parse(value);
    }

    public StationRoom Room
    {
        get
        { 
            // Null when no room name is stored; otherwise the lookup by name decides the result.
            if (_data.StatDictionary.ContainsKey("room"))
            return StationRoom.GetRoomByName(_data.StatDictionary["room"]);
            return null;
        }
        set
        {
            // value must not be null, since its name is read.
            if (_data.StatDictionary.ContainsKey("room"))
                _data.StatDictionary["room"] = value.name;
            else
                _data.StatDictionary.Add("room", value.name);
        }
    }

    // Returns all the areas that the prop can be placed to.
    public List<StationRoom.Area> GetAreas(bool includeAllRooms=true)
    {
        Prop prop = GetProp();
        // The allowed areas come from the prefab's AreaField, not from the scene object.
        StationGridObject gridObject = PrefabHolder.Instance.GetStationGridObjectById(prop.Id);
        return gridObject.areas.GetAllAllowedAreas(includeAllRooms);
    }

    // Returns the current area the prop is on.
    public StationRoom.Area GetCurrentArea()
    {
        // Requires a "room" entry naming a room that GetRoomByName finds.
        return StationRoom.GetRoomByName(_data.StatDictionary["room"]).CurrentArea;
    }

    // Sells the prop
    public bool Sell()
    {
        float price = GetProp().Price;
        // Refunds half the price: a price of 100 adds 50 and records 50 as item sales.
        AssetController.Instance.Economy.AddFunds(price / 2);
        AssetController.Instance.Economy.IncreaseTransactionData(PlayerEconomy.TransactionType.ItemSales,
            price / 2);
        // Funds are added before removal; && skips the second removal when the first fails, and
        // true means both registries held the prop.
        return AssetController.Instance.StationProps.Remove(this) && EntityData.allEntities.Remove(_data);
    }

    // Removes the StationGridObject from StationProp
    public void RemoveStationGridObject()
    {
        _propGameObject = null;
    }

    // Sets the station grid object of the prop.
    public void SetStationGridObject(StationGridObject sgo)
    {
        _propGameObject = sgo;
    }

	//Resets the prop's position information
	public void ResetPropInformation(Vector3 position, StationGridObject.Direction direction,StationRoom room)
	{
		// Formatted with the current culture like the constructor, so GetPosition reads it back
		// the same way; id, prop and tag are left unchanged.
		_data.Add ("x",position.x.ToString());
		_data.Add ("y",position.y.ToString());
		_data.Add ("z",position.z.ToString());
		_data.Add ("direction", direction.ToString());
		_data.Add ("room", room.name);
	}
}
