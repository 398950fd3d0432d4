using UnityEngine;

/// <summary>
/// Settings shared by all vehicles, loaded from Resources on first use.
/// </summary>
public class VehicleConfig : ScriptableObject {

	static VehicleConfig _instance;

	public static VehicleConfig Instance {
		get {
			if(_instance == null) {
				_instance = (VehicleConfig)Resources.Load("Scriptable Objects/VehicleConfig", typeof(VehicleConfig));
			}
			return _instance;
		}
	}

	public int walkableMask = -1;

	// Destructable vehicles get a BurningObject with these values.
	public bool useDestructableVehicles;
	public GameObject fireEffectPrefab;
	public float mass = 10f;
	public float fullyAshedWhenMassReducedBy = 10f;
	public BurningMaterial burningMaterial;
	public Transform ashedObject;
	public float maxTemperatureRise = 50f;
	public ExtinguishMethod extinguishMethod;
	public bool ashing = true;
	public bool ashingUntilShowObject;
	public bool changeMaterialWhenAshed;

	public bool allowRechargeExtinguish;
	public bool allowRechargeWater;
	/// <summary>
	/// Water added per second while a supply recharges.
	/// </summary>
	public float rechargeWaterAmount = 100f;
	/// <summary>
	/// The tank indicator blinks at or below this share of the starting water, every blink time seconds.
	/// </summary>
	public float waterSupplyAmountNeededToBlink = 0.2f;
	public float waterSupplyIndicatorBlinkTime = 0.5f;
}
