/*
 * Holds per-material burning settings that BurningObject reads on each step.
 */
using UnityEngine;

public class BurningMaterial : MonoBehaviour {
	
	public float temperatureAcceptance = 0.5f;
    public float temperatureDropFactor = 0.05f;
    public float massConsumptionSpeed = 0.1f;
	public float temperatureRisingSpeedWhenBurning = 10f;
	public float temperatureReachedByBurning = 800f;
    public float ignitionTemperature = 225f;
	public float smokingTemperature = 180f;
	public float wetnessReductionFactor = 0.1f;
	public float maxWetness = 100f;
    public float smokeProduction = 1f;

	/// <summary>
	/// Band below ignition in which the fire indicator stays up, which is 10% of ignition: 225
	/// gives 22.5.
	/// </summary>
	public float ignitionThreshold {
		get { return ignitionTemperature * 0.1f; }
	}
}
