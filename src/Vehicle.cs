/*
 * Holds one vehicle's catalog data and, for vehicles the player owns, an EntityData stat record.
 * The dictionary constructor builds a catalog entry from string fields, reads its equipment list
 * through AssetController and caches its portrait texture in a static table keyed by id. The copy
 * constructor derives a new instance from such an entry. Owned copies take a running number per
 * vehicle type from the static ownedVehiclesOfType counter and, when no saved data is given, get a
 * fresh stat record. CanBeSold, Striping, Condition and VehicleId read and write that record, so
 * they need a copy that has one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class Vehicle
{
    /// <summary>
    /// Resources folder prefix, so a portrait field p becomes VehicleTextures/p.
    /// </summary>
    private const string VehicleTexturesPath = "VehicleTextures";
    private String _unitType;
    private VehicleType _type;
    private float _price;
    private float _watertank;
    private String _description;
    private String _name;
    private String _id;
    private int _characterSlots;
    private List<Character> _charactersIn;
    private EntityData _data;
    private string _portrait;
    private string _portraitBig;
    private int _requiredRank;
    private Dictionary<Equipment, int> _equipments;
    private bool _isSupportUnit;
    /// <summary>
    /// Catalog-level striping, exposed as SelectStriping and passed on to copies. It is separate
    /// from Striping, which lives in _data.
    /// </summary>
    private int _striping;
    /// <summary>
    /// Starts equal to Price, can be changed through FinalPrice, and is inherited by copies.
    /// </summary>
    private float _finalPrice;
    private int _supportUnitsIn;

    // Owned vehicle count per type. e.g number of firetrucks owned
    public static Dictionary<VehicleType, int> ownedVehiclesOfType = new Dictionary<VehicleType, int>();

    /// <summary>
    /// Filled by the catalog constructor and read by PortraitTexture through the id, so every copy
    /// that shares an id shares the texture.
    /// </summary>
    private static Dictionary<string, Texture2D> _vehiclePortraits = new Dictionary<string, Texture2D>();

    private static void AddOrUpdateVehiclePortrait(string vehicleId, string pathToPortrait)
    {
        // Resources.Load returns null when nothing is at the path, and the as-cast gives null for
        // non-textures, so a null entry can be stored.
        var texture2D = Resources.Load(pathToPortrait) as Texture2D;
        _vehiclePortraits.AddOrSet(vehicleId, texture2D);
    }

    /// <summary>
    /// Returns null for ids that no catalog entry has registered.
    /// </summary>
    private static Texture2D GetVehiclePortrait(string vehicleId)
    {
        if (_vehiclePortraits.ContainsKey(vehicleId))
        {
        return _vehiclePortraits[vehicleId];            
        }
        return null;
    }

    public enum VehicleType
    {
        FireEngine,
        TerrainFireEngine,
        WaterTender,
        LightRescueVehicle,
        HeavyRescueVehicle,
        ContainerTransportVehicle,
        LadderVehicle,
        AerialPlatformVehicle,
        CraneVehicle,
        Ambulance,
        MassCasualtyVehicle,
        LargeAmbulance,
        SupportFireEngine,
        SupportAmbulance,
        DryPowderTender,
        CommandVehicle,
        EMS,
        FoamTender,
        HoseCarrierVehicle,
        WaterCarrier,
        None,
        ModFireVehicle,
        ModRescueVehicle,
        ModMedicalVehicle

    }

    public bool CanBeSold
    {
        get
        {
            return _data.GetAsBool("canbesold", true);
        }
        set
        {
            // Stores the bool's string form, "True" or "False".
            _data.Add("canbesold",value.ToString());
        }
    }

    public string ModelName { get; private set; }
    public int SupportUnitsIn
    {
        get
        {
            return _supportUnitsIn;
        }
        set
        {
            _supportUnitsIn = value;
        }
    }

    public void IncreaseSupportUnitsIn()
    {
        _supportUnitsIn += 1;
    }

    public void DecreaseSupportUnitsIn()
    {
        // Clamped at zero, so decreasing from 0 leaves 0.
        _supportUnitsIn = _supportUnitsIn > 0 ? _supportUnitsIn - 1 : 0;
    }

    public string PathToTexture { get; protected set; }

    public string PathToXml { get; protected set; }

    public virtual Texture2D PortraitTexture
    {
        get { 
        return Vehicle.GetVehiclePortrait(_id);
        }
    }

    /// <summary>
    /// Only twelve of the enum's types get a name; for the rest, ModelName stays null. Some names
    /// differ from the enum text, for example DryPowderTender maps to DryPowderVehicle.
    /// </summary>
    private void SetModelName()
    {
        if (Type == VehicleType.FireEngine)
        {
            ModelName = "FireEngine";
        }
        else if (Type == VehicleType.HeavyRescueVehicle)
        {
            ModelName = "HeavyRescueVehicle";
        }
        else if (Type == VehicleType.LightRescueVehicle)
        {
            ModelName = "LightRescueVehicle";
        }
        else if (Type == VehicleType.TerrainFireEngine)
        {
            ModelName = "TerrainFireEngine";
        }
        else if (Type == VehicleType.WaterTender)
        {
            ModelName = "WaterTender";
        }
        else if (Type == VehicleType.Ambulance)
        {
            ModelName = "Ambulance";
        }
        else if (Type == VehicleType.LargeAmbulance)
        {
            ModelName = "LargeAmbulance";
        }
        else if (Type == VehicleType.ContainerTransportVehicle)
        {
            ModelName = "ContainerTransportVehicle";
        }
        else if (Type == VehicleType.DryPowderTender)
        {
            ModelName = "DryPowderVehicle";
        }
        else if (Type == VehicleType.FoamTender)
        {
            ModelName = "Foamtender";
        }
        else if (Type == VehicleType.HoseCarrierVehicle)
        {
            ModelName = "HoseCarrier";
        }
        else if (Type == VehicleType.WaterCarrier)
        {
            ModelName = "WaterCarrier";
        }
    }

    /// <summary>
    /// Catalog constructor. Every key read with the indexer must be present or a
    /// KeyNotFoundException is thrown; the price parses with the invariant culture, other numbers
    /// with the current culture.
    /// </summary>
    public Vehicle(Dictionary<string, string> info, string id)
    {
        _id = id;
        _unitType = info["unittype"];
        _watertank = float.Parse(info["watertank"]);
        _characterSlots = int.Parse(info["characterslots"]);
        _description = info["description"];
        _name = info["name"];
        _price = float.Parse(info["price"], System.Globalization.CultureInfo.InvariantCulture);
        _finalPrice = _price;
        // Enum.Parse here is case-sensitive and throws ArgumentException for text that names no
        // VehicleType.
        _type = (VehicleType) Enum.Parse(typeof (VehicleType), info["vehicletype"]);
        _portrait = info["portrait"];
        _portraitBig = info["portrait_big"];
        _requiredRank = int.Parse(info["required_rank"]);
        _striping = 1;
        // Only the key's presence counts and its value is ignored, so an "issupport" entry of
        // "false" still marks a support unit.
        if (info.ContainsKey("issupport")) { 
            _isSupportUnit = true;
        }
        _charactersIn = new List<Character>();
        ReadEquipmentInfo(info["equipment"]);
        SetModelName();

        PathToTexture = VehicleTexturesPath + "/" + info["portrait"];

        // Registers this entry's portrait under its id for PortraitTexture.
        AddOrUpdateVehiclePortrait(id, PathToTexture);
    }

    public Vehicle(Vehicle v, bool isPlayerVehicle, EntityData data)
    {
        _id = v.Id;
        _unitType = v.UnitType;
        _type = v.Type;
        _price = v.Price;
        _finalPrice = v.FinalPrice;
        _watertank = v.Watertank;
        _description = v.Description;
        _name = v.Name;
        _characterSlots = v.CharacterSlots;
        // Passengers are not carried over, so each copy starts empty.
        _charactersIn = new List<Character>();
        _portrait = v.Portrait;
        _portraitBig = v.PortraitBig;
        _requiredRank = v.RequiredRank;
        // The equipment dictionary is shared with the source rather than copied, so a change
        // through either instance shows in both.
        _equipments = v._equipments ?? null;
        _isSupportUnit = v._isSupportUnit;
        _striping = v._striping;

        // Only player vehicles get a number and a stat record; other copies leave _data null.
        if (isPlayerVehicle)
        {
            // This counts up even when saved data is passed in. Loading three saved fire engines
            // makes the next new one number 4.
            int vehicleOfTypeId = IncreaseOwnedVehicles(_type);
            if (data == null)
            {
                Dictionary<string, string> stats = new Dictionary<string, string>();
                stats.Add("id", _id);
                stats.Add("isplayervehicle", isPlayerVehicle.ToString());
                stats.Add("striping", _striping.ToString());
                stats.Add("playervehicleid", (vehicleOfTypeId).ToString()); //playervehicleid = vehicleid
                stats.Add("vehicleid", (vehicleOfTypeId).ToString()); //vehicleid = playervehicleid
                // A new vehicle starts at condition 100.
                stats.Add("condition", "100");
                stats.Add("type", "vehicle");
                _data = new EntityData(stats);
            }
            else
            {
                _data = data;
            }
        }

        SetModelName();
    }

    private void ReadEquipmentInfo(string equipments)
    {
        _equipments = new Dictionary<Equipment,int>();
        // Ids are comma-separated and trimmed. Unknown ids are dropped and repeats are counted, so
        // "a, a, b" gives a=2 and b=1 when both exist.
        var equipmentsString = equipments.Split(',');
        foreach (string equipmentString in equipmentsString)
        {
            var equipment = AssetController.Instance.GetEquipmentById(equipmentString.Trim());
            if (equipment != null)
            {
                if (_equipments.ContainsKey(equipment))
                {
                    _equipments[equipment]++;    
                }
                else
                {
                    _equipments.Add(equipment,1);
                }
            }
        }
    }

    private int IncreaseOwnedVehicles(VehicleType type)
    {
        if (!ownedVehiclesOfType.ContainsKey(type))
        {
            ownedVehiclesOfType.Add(type, 0);
        }
        // Pre-increment means the first vehicle of a type gets 1 and the second gets 2. The static
        // counter only grows within this class.
        return ++ownedVehiclesOfType[type];
    }

    public Dictionary<Equipment, int> Equipments {
        get { return _equipments; }
    }

    public EntityData Data {
        get { return _data; }
    }

    public bool IsSupportUnit
    {
        get {
            return _isSupportUnit;
        }
    }

    /// <summary>
    /// Reads and writes the catalog-level field, not the stat record used by Striping.
    /// </summary>
    public int SelectStriping
    {
        get
        {
            return _striping;
        }
        set
        {
            _striping = value;   
        }
    }

    public int Striping {
        get { return _data.GetAsInt("striping",1); }
        // Overwrites an existing entry in place and adds the key otherwise.
        set { if (_data.Has("striping")){
                 _data.StatDictionary["striping"] = value.ToString();
              } else {                  
                 _data.Add("striping",value.ToString());
              }
        }
    }

    public List<Character> CharactersIn {
        get { return _charactersIn; }
    }

    public float Condition {
        get {
            // Parsed with the current culture, matching the setter's value.ToString(). -1 means no
            // condition is stored.
            if (_data.StatDictionary.ContainsKey("condition")) 
            {
                return float.Parse(_data.StatDictionary["condition"]);
            }
            return -1;
        }
        set
        {
            if (_data.StatDictionary.ContainsKey("condition")) 
            {
                _data.StatDictionary["condition"] = value.ToString();
            } else {
                _data.StatDictionary.Add("condition",value.ToString());
            }
        }
    }

    public string UnitType {
        get { return _unitType; }
    }

    public float Price {
        get { return _price; }
    }

    public float FinalPrice {
        get { return _finalPrice; }
        set { _finalPrice = value; }
    }

    public string Name {
        get { return _name; }
    }

    public string Id {
        get { return _id; }
    }

    public VehicleType Type {
        get { return _type; }
    }

    public string Description {
        get { return _description; }
    }

    public float Watertank {
        get { return _watertank; }
    }

    public int CharacterSlots {
        get { return _characterSlots; }
    }

    public string Portrait {
        get { return _portrait; }
    }

    public string PortraitBig {
        get { return _portraitBig; }
    }

    public int RequiredRank {
        get { return _requiredRank; }
    }

    /// <summary>
    /// This is the per-type running number assigned when an owned copy was created.
    /// </summary>
    public int VehicleId {
        get { return _data.GetAsInt("vehicleid",1); }
    }

}
