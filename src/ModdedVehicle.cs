/*
 * Vehicle subclass whose portrait comes from the modding support manager, not the base class. Both
 * constructors copy the XML and texture paths, then register the portrait under this instance when
 * a texture path is present, and PortraitTexture reads it back from the manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModdedVehicle : Vehicle
{
	public ModdedVehicle (Dictionary<string,string> info, string id, string xmlPath) : base(info, id)
	{
		// Keys in the info dictionary overwrite whatever the base constructor set for these paths.
		if(info.ContainsKey("pathtoxml")){
			PathToXml = info["pathtoxml"];
		} 
		if(info.ContainsKey("pathtotexture")){
			PathToTexture = info["pathtotexture"];
		}

		if(!string.IsNullOrEmpty(PathToTexture)){
			ModdingSupportManager.Instance.AddOrUpdateVehiclePortrait(this, PathToTexture);
		}
	}
	
	public ModdedVehicle(Vehicle vehicle, bool isPlayerVehicle, EntityData data) : base (vehicle, isPlayerVehicle, data)
	{
		// The copy constructor takes the paths from the source vehicle and re-registers the
		// portrait for the new instance.
		PathToXml = vehicle.PathToXml;
		PathToTexture = vehicle.PathToTexture;
		
		if(!string.IsNullOrEmpty(PathToTexture)){
			ModdingSupportManager.Instance.AddOrUpdateVehiclePortrait(this, PathToTexture);
		}
	}

	public override Texture2D PortraitTexture {
		get {
			return ModdingSupportManager.Instance.GetVehiclePortrait(this);
		}
	}
}
