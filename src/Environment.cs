/*
 * Holds scene-wide heat constants in Celsius and exposes the last constructed instance through
 * Singleton for BurningObject's heat and temperature maths.
 */
using UnityEngine;

public class Environment : MonoBehaviour {

	private static Environment m_singleton = null;

	public static Environment Singleton
	{
		get { return m_singleton; }
	}

	public float AbsoluteZeroC = -273.15f;
	
	/// <summary>
	/// Degrees lost per unit of distance from a heat source in BurningObject.GetHeatAt.
	/// </summary>
	public float heatDissipationFactor = 100f;
	public float heatDissipationFactorThroughOpening = 1f;
	public float ambientTemperature = 20f;
	public Room outsideRoom;
	
	public float heatTransferRateThroughCeiling = 0.005f;
	public float heatTransferRateThroughWall = 0.002f;
	public float heatTransferRateThroughFloor = 0.0005f;
	public float[] heatTransferRateThroughOpening = { 0.02f, 0.01f, 0.005f, 0f };
	public float[] smokeTransferRateThroughOpening = { 0.02f, 0.01f, 0.005f, 0f };
	public float fireMergeFactor = 0.6f;

	private Environment()
	{
		m_singleton = this;
	}
}
