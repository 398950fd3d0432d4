/*
 * Scales the emission rates of the ParticleSystem flames and smoke from the state of the parent's
 * BurningObject. Start caches each system's rate, silences it and schedules IntervalUpdate each
 * second from the first frame. IntervalUpdate sets flames from a fire power built from
 * temperature, remaining mass and oxygen, and sets smoke from where temperature lies between the
 * smoking and ignition points.
 */
using UnityEngine;

public class ShuFireEffect : MonoBehaviour
{
	public const float intervalUpdateInterval = 1f;
	
	public ParticleSystem[] fires;
	public ParticleSystem[] smokes;
	/// <summary>
	/// Cached in Start; each update scales these, so rates never compound.
	/// </summary>
	private float[] originalFireEmissionRates;
	private float[] originalSmokeEmissionRates;

	private BurningObject _burningObject;
	private float _burningObjectStartingMass;
	
	private SoundPlayer soundPlayer;
	
	private void Awake()
	{
		soundPlayer = transform.GetComponent<SoundPlayer>();
	}
	
	private void Start()
	{
		if(soundPlayer)
		soundPlayer.StartPlayingSound();
		originalFireEmissionRates = new float[fires.Length];
		for(int i=0; i<fires.Length; ++i)
		{
			originalFireEmissionRates[i] = fires[i].emissionRate;
			// Flames stay silent until the first IntervalUpdate.
			fires[i].emissionRate = 0f;
		}
		originalSmokeEmissionRates = new float[smokes.Length];
		for(int i=0; i<smokes.Length; ++i)
		{
            originalSmokeEmissionRates[i] = smokes[i].emissionRate;
            smokes[i].emissionRate = 0f;
		}
		
		InvokeRepeating("IntervalUpdate", 0f, intervalUpdateInterval);
		
		_burningObject = transform.parent.GetComponent<BurningObject>();
		_burningObjectStartingMass = _burningObject.mass;
	}
	
	private void IntervalUpdate()
	{
		Vector3 direction = new Vector3(0,0,0);
		if(_burningObject.HeaterLocations.Count > 0)
		{
			foreach(Vector3 location in _burningObject.HeaterLocations)
			{
				Vector3 heaterVector = location - this._burningObject.transform.position;
				
				if(heaterVector.magnitude != 0 && heaterVector.magnitude < 3)
					direction += heaterVector / (heaterVector.magnitude * 2 * Environment.Singleton.fireMergeFactor);
			}
			
			direction /= _burningObject.HeaterLocations.Count;
		}
		// Ramps between ignition and temperatureReachedByBurning, stays full until mass drops
		// below a fifth of its start, then is scaled by both oxygen factors; at 10% mass it is
		// halved.
		float firePower = Mathf.Min(1f, Mathf.Max(_burningObject.temperature-_burningObject.burningMaterial.ignitionTemperature, 0f) / (_burningObject.burningMaterial.temperatureReachedByBurning - _burningObject.burningMaterial.ignitionTemperature));
		firePower *= Mathf.Min(5f*_burningObject.mass/_burningObjectStartingMass, 1f);
		firePower *= _burningObject.airOxygenFactor*_burningObject.surfaceOxygenFactor;
		
		for(int i=0; i<fires.Length; ++i)
		{
			fires[i].emissionRate = originalFireEmissionRates[i] * firePower;
		}

        for (int i = 0; i < smokes.Length; ++i)
		{

            // Smoking 200 and ignition 300 at temperature 250 give half the cached rate.
            smokes[i].emissionRate = originalSmokeEmissionRates[i] * Mathf.Min(
                                            1f,
                                            Mathf.Max(_burningObject.temperature - _burningObject.burningMaterial.smokingTemperature, 0f) /
                                                (_burningObject.burningMaterial.ignitionTemperature - _burningObject.burningMaterial.smokingTemperature));
		}
	}
}
