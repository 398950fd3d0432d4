/*
 * Holds the fixed settings for free-play mode: mission timing, map-piece size and capacity limits,
 * the high-score file's name, folder and list length, and the grouping of vehicle types into three
 * service categories. The two lookups convert between a category and its vehicle-type array in
 * both directions, and both return null when nothing matches. HighScore builds its file path from
 * GetHighScorePath followed by the file name and extension declared here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FreePlayConfig {

	#region Public Types

	public enum FreePlayVehicleType {
		Fire,
		Rescue,
		Ems
	}

	#endregion
	
	#region Public Constants
	
	public const int TimeBetweenMissionsInSeconds = 240;
	public const int MapPieceSize = 16;
	public const int MaxAmountOfFailedMissions = 3;
	public const int MaxAmountOfActiveMissions = 5;
	public const int MaxAmountOfPersonnel = 16;
	public const int MaxAmountOfVehicles = 4;

	public const string HighScoreFileName = "highscore";
	public const string HighScoreFileExtension = ".save";
	public const int LengthOfHighScoreList = 10;
	
	public static readonly Vehicle.VehicleType[] FireVehicles = { 
																Vehicle.VehicleType.FireEngine,
																Vehicle.VehicleType.FoamTender,
																Vehicle.VehicleType.HoseCarrierVehicle,
																Vehicle.VehicleType.TerrainFireEngine,
																Vehicle.VehicleType.DryPowderTender,
																Vehicle.VehicleType.WaterCarrier,
																Vehicle.VehicleType.WaterTender,
																Vehicle.VehicleType.ModFireVehicle
															  };
	public static readonly Vehicle.VehicleType[] RescueVehicles = { 
																Vehicle.VehicleType.HeavyRescueVehicle,
																Vehicle.VehicleType.LightRescueVehicle,
																Vehicle.VehicleType.ModRescueVehicle
															  };
	public static readonly Vehicle.VehicleType[] EmsVehicles = { 
																Vehicle.VehicleType.Ambulance,
																Vehicle.VehicleType.LargeAmbulance,
																Vehicle.VehicleType.ModMedicalVehicle
															  };

	public static readonly Dictionary<int, int> DifficultyTimeDictionary = new Dictionary<int, int> { { 5, 180 }, { 9, 150 }, { 12, 120 } };
	
	#endregion

	#region General
	
	/// <summary>
	/// The trailing slash lets callers append a file name directly.
	/// </summary>
	public static string GetHighScorePath() {
		return Application.persistentDataPath + "/Highscore/";
	}
	
	/// <summary>
	/// Returns the shared static array itself, not a copy, so writing into the result changes it
	/// for every later caller; readonly only protects the field. A null argument, or an enum value
	/// outside the three cases, returns null.
	/// </summary>
	public static Vehicle.VehicleType[] GetVehiclesByType(FreePlayVehicleType? type) {
		if (type != null) {
			switch(type)
            {
                case FreePlayVehicleType.Fire: return FireVehicles;
                case FreePlayVehicleType.Rescue: return RescueVehicles;
				case FreePlayVehicleType.Ems: return EmsVehicles;
            }
		}

		return null;
	}

	/// <summary>
	/// The arrays are checked in the order fire, rescue, then EMS, so the first array holding the
	/// type decides. Any VehicleType found in none of the three returns null.
	/// </summary>
	public static FreePlayVehicleType? GetVehicleType(Vehicle.VehicleType type) {
		if (Array.Exists(FireVehicles, obj => obj == type)) { return FreePlayVehicleType.Fire; }
		if (Array.Exists(RescueVehicles, obj => obj == type)) { return FreePlayVehicleType.Rescue; }
		if (Array.Exists(EmsVehicles, obj => obj == type)) { return FreePlayVehicleType.Ems; }

		return null;
	}

	#endregion
}
