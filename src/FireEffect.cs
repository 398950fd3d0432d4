/*
 * Drives legacy particle emitters, an optional light and an optional projector from the state of
 * the BurningObject on the parent transform. Start caches each emitter's original emission,
 * velocity and position, silences the emitters, records the starting mass and schedules
 * IntervalUpdate once per second. IntervalUpdate computes a lean toward heaters and a fire power
 * from temperature, remaining mass and oxygen, then scales flames, smoke placement, light and
 * projector from them. Update shows or hides every child renderer each frame to match the burning
 * object's visibility.
 */
using UnityEngine;

public class FireEffect : MonoBehaviour
{
	/// <summary>
	/// Seconds between IntervalUpdate calls, also used as the first delay, so Start has filled the
	/// cached arrays before they are read.
	/// </summary>
	public const float intervalUpdateInterval = 1f;
	
	public BurningObject burning;
	public ParticleEmitter[] fires;
	/// <summary>
	/// Parallel to fires and filled in Start; IntervalUpdate always scales these cached values, so
	/// repeated updates never compound.
	/// </summary>
	public float[] originalFireMaxEmission;
	public Vector3[] originalFireWorldVelocity;
	public Vector3[] originalFireRndVelocity;
	
	public ParticleEmitter[] smokes;
	public float[] originalSmokeMaxEmission;
	public Vector3[] originalSmokeLocalPosition;
	public Vector3[] originalSmokeRndVelocity;
	
	public Light fireLight;
	private float originalLightIntensity;
	
	public Projector projector;
	/// <summary>
	/// Far clip the projector reaches once all mass is gone; at half the starting mass it is 100.
	/// </summary>
	public float maxFarClipPlane = 200f;
	private float startingMass;
	private SoundPlayer soundPlayer;
	
	private void Awake()
	{
		soundPlayer = transform.GetComponent<SoundPlayer>();
	}

	// Use this for initialization
	private void Start()
	{
		soundPlayer.StartPlayingSound();
		if(burning == null)
		{
			burning = transform.parent.GetComponent<BurningObject>();
		}
		
		originalSmokeMaxEmission = new float[smokes.Length];
		originalSmokeLocalPosition = new Vector3[smokes.Length];
		originalSmokeRndVelocity = new Vector3[smokes.Length];
		for(int i=0; i<smokes.Length; ++i)
		{
			originalSmokeMaxEmission[i] = smokes[i].maxEmission;
			originalSmokeLocalPosition[i] = smokes[i].transform.localPosition;
			originalSmokeRndVelocity[i] = smokes[i].rndVelocity;
			// Smoke stays silent until IntervalUpdate sets its emission from temperature.
			smokes[i].maxEmission = 0f;
		}
		
		originalFireMaxEmission = new float[fires.Length];
		originalFireWorldVelocity = new Vector3[fires.Length];
		originalFireRndVelocity = new Vector3[fires.Length];
		for(int i=0; i<fires.Length; ++i)
		{
			originalFireMaxEmission[i] = fires[i].maxEmission;
			originalFireWorldVelocity[i] = fires[i].worldVelocity;
			originalFireRndVelocity[i] = fires[i].rndVelocity;
			fires[i].maxEmission = 0f;
		}
		
		if(fireLight)
		{
			originalLightIntensity = fireLight.intensity;
		}
		
		burning = this.transform.parent.GetComponent<BurningObject>();
		// Denominator of both the mass term in firePower and the projector ratio.
		startingMass = burning.mass;
		
		InvokeRepeating("IntervalUpdate", intervalUpdateInterval, intervalUpdateInterval);
	}
	
	private void IntervalUpdate()
	{
		// Sums unit vectors toward each heater, each divided by fireMergeFactor, then averages;
		// heaters one unit along +x and +z with factor 2 give (0.25, 0, 0.25).
		Vector3 fireVelocity = new Vector3(0,0,0);
		if(burning.HeaterLocations.Count > 0)
		{
			foreach(Vector3 location in burning.HeaterLocations)
			{
				Vector3 heaterVector = location - this.burning.transform.position;
				if(heaterVector.magnitude != 0)
					fireVelocity += heaterVector / (heaterVector.magnitude * Environment.Singleton.fireMergeFactor);
			}
			fireVelocity /= burning.HeaterLocations.Count;
		}
		// Per-axis absolute lean widens the random spread on every axis the flame leans along.
		Vector3 rndVelocity = new Vector3(Mathf.Abs(fireVelocity.x), Mathf.Abs(fireVelocity.y), Mathf.Abs(fireVelocity.z));
		
		// Ramps from 0 at ignition to 1 at temperatureReachedByBurning; ignition 300, peak 700,
		// temperature 500 gives 0.5.
		float firePower = Mathf.Min(1f, Mathf.Max(burning.temperature-burning.burningMaterial.ignitionTemperature, 0f) / (burning.burningMaterial.temperatureReachedByBurning - burning.burningMaterial.ignitionTemperature));
		// Full strength until mass falls below a fifth of the start; at 10% remaining this halves
		// the power.
		firePower *= Mathf.Min(5f*burning.mass/startingMass, 1f);
		firePower *= burning.airOxygenFactor*burning.surfaceOxygenFactor;
		
		float heightOffset = 0;
		for(int i=0; i<fires.Length; ++i)
		{
			fires[i].maxEmission = originalFireMaxEmission[i] * firePower;
			fires[i].worldVelocity = originalFireWorldVelocity[i] + fireVelocity;
			fires[i].rndVelocity = originalFireRndVelocity[i] + rndVelocity;
			
			// Largest rise speed times particle lifetime among the flames, roughly how high they
			// reach; used to lift the smoke above them.
			heightOffset = Mathf.Max(heightOffset, (fires[i].localVelocity.y+fires[i].rndVelocity.y)*fires[i].maxEnergy);
		}
		
		for(int i=0; i<smokes.Length; ++i)
		{
			// Smoke ramps from none at smokingTemperature to full at ignitionTemperature.
			smokes[i].maxEmission = originalSmokeMaxEmission[i] * Mathf.Min(
				1f,
				Mathf.Max(burning.temperature - burning.burningMaterial.smokingTemperature, 0f) /
					(burning.burningMaterial.ignitionTemperature - burning.burningMaterial.smokingTemperature));
			// Smoke drifts with the lean in proportion to fire power and is raised by the flame
			// height only while the fire burns.
			smokes[i].transform.localPosition = originalSmokeLocalPosition[i] + firePower * fireVelocity + (firePower>0f ? heightOffset*Vector3.up : Vector3.zero);
			// Smoke gets no vertical jitter.
			rndVelocity.y = 0;
			smokes[i].rndVelocity = originalSmokeRndVelocity[i] + rndVelocity;
			
			// Inside a room, smoke stops while the fire burns; otherwise it rises at 2/maxEnergy,
			// about two units over its longest lifetime.
			if(burning.CurrentRoom)
			{
				if(firePower > 0f)
				{
					smokes[i].emit = false;
				}
				else
				{
					smokes[i].localVelocity = new Vector3(0f, 2f/smokes[i].maxEnergy, 0f);
					smokes[i].rndVelocity = new Vector3(smokes[i].rndVelocity.x, 0, smokes[i].rndVelocity.z);
				}
			}
		}
		
		if(fireLight)
		{
			fireLight.intensity = originalLightIntensity * firePower;
		}
		
		if(projector)
		{
			projector.farClipPlane = maxFarClipPlane * (1f - burning.mass/startingMass);
		}
	}
	
	private void Update()
	{
		// Because && binds tighter than ||, this is true when the object's own renderer is
		// enabled, or when there is no parent, no parent renderer, or an enabled parent renderer.
		bool visibility = ( burning.renderer && burning.renderer.enabled
			|| (!burning.transform.parent || !burning.transform.parent.renderer || burning.transform.parent.renderer.enabled));
		
		// Fetched every frame, so it includes renderers added at runtime and those on this object.
		Renderer[] extraRenderers = GetComponentsInChildren<Renderer>();
		foreach(Renderer draw in extraRenderers)
		{
			draw.enabled = visibility;
		}
	}
}
