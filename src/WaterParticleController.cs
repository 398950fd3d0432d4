/*
 * Aims the water particle effect at an optional target each frame and keeps its sound in step with
 * the settings. Every frame, the launch angle, start speed and lifetime are solved from the
 * horizontal and vertical distance to endPoint, so particles arc onto the target under gravity.
 * Outside callers can scale the emission rates and the extinguish sound volume by the water left,
 * then restore them. Start must run first, because it records the base rates and base volume that
 * the scaling uses. It also subscribes to the static settings events that OnDestroy removes.
 */
using UnityEngine;

public class WaterParticleController : MonoBehaviour
{
	private ParticleSystem[] _particleSystems;
	/// <summary>
	/// Base emission rates recorded in Start, indexed in parallel with _particleSystems, used for
	/// scaling and restoring.
	/// </summary>
	private float[] _emissionRates;

	public Transform endPoint;

	public GameObject _extinguishSound;
	public float _extinguishSoundVolume;

	public float velocity = 25;
	public float alpha=45;
	public float vectorX;
	public float vectorY;
	public float t;
	public float height;
	public float d;
	public float gravity=9.81f;
	public float additionalLifetime=0.1f;

	public float minimumAmountOfEmissionRate = 0.15f;
	public float minimumAmountOfAudioVolume = 0.05f;
	
	private bool _emit;
	/// <summary>
	/// The sound is started or stopped only when the value actually changes, so setting it every
	/// frame does not restart the clip.
	/// </summary>
	private bool Emit
	{
		get { return _emit; }
		set
		{
			if(_emit != value)
			{
				if(value)
				{
					if(_extinguishSound && !_extinguishSound.audio.isPlaying)
					{
						_extinguishSound.audio.Play();
					}
				}
				else
				{
					if(_extinguishSound && _extinguishSound.audio.isPlaying)
					{
						_extinguishSound.audio.Stop();
					}
				}						
			}
			_emit = value;
		}
	}

	public bool solutionToggle=false;
	public bool emissionChanged;
	
	// Use this for initialization
	void Start ()
	{
		// Unity's GetComponentsInChildren also returns a ParticleSystem on this GameObject itself.
		_particleSystems = GetComponentsInChildren<ParticleSystem>();
		// remember the original emission rates
		_emissionRates = new float[_particleSystems.Length];

		int i = 0;		
		foreach (ParticleSystem ps in _particleSystems)
		{
			ps.enableEmission = false;
			_emissionRates[i] = ps.emissionRate;
			i++;
		}

		Emit = false;

		// The inspector volume is kept so each settings change multiplies this base, not an
		// already scaled value.
		_originalVolume = _extinguishSound.audio.volume;

		SetSFXState(PlayerData.SFXEnabled);
		SetSFXVolume(PlayerData.SFXVolume);

		RegisterEventHandlers();
	}


	void OnDestroy()
	{
		// The events are static, so without this they would keep calling handlers on a destroyed
		// object.
		UnregisterEventHandlers();
	}



	private void RegisterEventHandlers()
	{
		Settings.SFXStateChanged += HandleSettingsSFXStateChanged;
		Settings.SFXVolumeChanged += HandleSFXVolumeChanged;
	}

	
	private void UnregisterEventHandlers()
	{
		Settings.SFXStateChanged -= HandleSettingsSFXStateChanged;
		Settings.SFXVolumeChanged -= HandleSFXVolumeChanged;
	}

	private void HandleSettingsSFXStateChanged(Settings obj)
	{
		SetSFXState(obj.IsSFXOn());
	}

	private void HandleSFXVolumeChanged ()
	{
		SetSFXVolume(PlayerData.SFXVolume);
	}
	
	private void SetSFXState(bool state)
	{
		if(_extinguishSound != null && _extinguishSound.audio != null)
		{
			_extinguishSound.audio.mute = !state;
		}
	}

	private void SetSFXVolume(float volume)
	{
		_extinguishSoundVolume = _originalVolume * volume;
		_extinguishSound.audio.volume = _extinguishSoundVolume;
	}


	private float _originalVolume;
	// will allow to decrease the emission of the WaterParticle depending on the active amount of water
	public void ChangeEmissionRates(float waterAmount, float waterMaxAmount)
	{
		emissionChanged = true;
		// Emission keeps at least the minimum fraction: ratio 0.6 gives base × 0.6, while ratio
		// 0.1 with minimum 0.15 gives base × 0.15.
		float ratio = waterAmount / waterMaxAmount;  // calculate ratio of remaining water -> 1 = full, 0 = empty

		for(int i = 0; i < _particleSystems.Length; i++)
		{
			// if val under minimum, keep minimal emision rate of particles alive (for having at least something != 0)
			// otherwise take the normal calculated ratio
			_particleSystems[i].emissionRate = _emissionRates[i] * (ratio > minimumAmountOfEmissionRate ? ratio : minimumAmountOfEmissionRate);
		}

		// The fallback factor simplifies to minimum + ratio: ratio 0.03 with minimum 0.05 gives
		// 0.08, and any ratio above the minimum keeps the full settings volume.
		_extinguishSound.audio.volume = _extinguishSoundVolume 
					* (ratio > minimumAmountOfAudioVolume ? 1f : minimumAmountOfAudioVolume + 1f - (1 - ratio));			
	}

	public void ChangeEmissionRatesBackToNormal()
	{
		// Restores the rates from Start and the volume last set from the settings.
		emissionChanged = false;
		for(int i = 0; i < _particleSystems.Length; i++)
		{
			_particleSystems[i].emissionRate = _emissionRates[i];
		}
		_extinguishSound.audio.volume = _extinguishSoundVolume;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The gravity field is overwritten every frame, so only Physics.gravity matters.
		gravity = -Physics.gravity.y;
		changeWaterParticleAngle();
	}



	void changeWaterParticleAngle()
	{
		// With no target, emission is switched off once and the aim is left unchanged.
		if(!endPoint)
		{
			if(Emit)
			{
				foreach(ParticleSystem ps in _particleSystems)
				{
					ps.enableEmission = false;
				}
				Emit = false;
			}
			return;
		}

		if(!Emit)
		{
			foreach(ParticleSystem ps in _particleSystems)
			{
				ps.enableEmission = true;
			}
			Emit = true;
		}

		// When true, the steeper of the two launch-angle solutions is used.
		solutionToggle = false;
		if(endPoint.GetComponent<BurningObject>())
		{
			solutionToggle = endPoint.GetComponent<BurningObject>().extinguishMethod.highLocationExtinguishing;
		}
		
		Vector3 diff = endPoint.position-transform.position;
		// d is the distance along the parent's right axis, while height is the world-space
		// vertical difference.
		d = Vector3.Project(diff,transform.parent.right).magnitude;
		height = diff.y;
		// Speed grows with the straight-line distance: velocity 25 and a target 10 away give 35.
		trueVelocity = velocity + Vector3.Distance(transform.position,endPoint.position);
		float realVelocitySquared = trueVelocity*trueVelocity;

		float dSquared = d*d;
		

		float realAlpha;
		if(!solutionToggle)
		{
	        // Projectile angle: tan α = (v² − √(v⁴ − g(g·d² + 2·h·v²))) / (g·d), the flatter of
	        // the two arcs. A negative root term or d of zero makes the result NaN.
	        realAlpha = Mathf.Atan((realVelocitySquared - Mathf.Sqrt(realVelocitySquared * realVelocitySquared - gravity * (gravity * dSquared + 2 * height * realVelocitySquared)))/(gravity * d));
		}
		else
		{
			// Same formula with the plus root, the higher arc.
			realAlpha = Mathf.Atan((realVelocitySquared + Mathf.Sqrt(realVelocitySquared * realVelocitySquared - gravity * (gravity * dSquared + 2 * height * realVelocitySquared)))/(gravity * d));
		}

		alpha = (realAlpha)*Mathf.Rad2Deg;

		float sinAlpha = Mathf.Sin(realAlpha);
		float cosAlpha = Mathf.Cos(realAlpha);

		vectorY = trueVelocity * sinAlpha;
		vectorX = trueVelocity* cosAlpha;
		// Time to cover d horizontally, reused as the particle lifetime.
		t = d/vectorX;

		// The speed is applied even when the angle turns out NaN below.
		particleSystem.startSpeed = trueVelocity;

	    // On NaN the previous angle and lifetime are kept.
	    if (float.IsNaN (alpha))
		return;

		// The sign is negated because a positive X rotation in Unity pitches the forward axis
		// downward.
		transform.localEulerAngles = new Vector3(-alpha, 90, 0);
		particleSystem.startLifetime = t+additionalLifetime;
		Debug.DrawRay(transform.position,new Vector3(vectorX,0,0),Color.red);
		Debug.DrawRay(transform.position,new Vector3(0,vectorY,0),Color.blue);
		Vector3 realVel = new Vector3(vectorX,vectorY,0);
		Debug.DrawRay(transform.position,realVel,Color.yellow);
		Vector3 diff2 = endPoint.position-transform.position;
		Debug.DrawRay(transform.position,diff2,Color.cyan);
	}
	
	
	private float trueVelocity = 25;

	
	/// <summary>
	/// Alternate aim using world X distance and the direct angle to the target.
	/// </summary>
	void test1()
	{
	    height = endPoint.position.y-transform.position.y;
		d = endPoint.position.x-transform.position.x;

	 	Vector3 forward =endPoint.position-transform.position;
	 	alpha = Vector3.Angle(forward,Vector3.right);

		float sinAlpha = Mathf.Sin(Mathf.Deg2Rad*(alpha));
		float cosAlpha = Mathf.Cos(Mathf.Deg2Rad*(alpha));

		// The vertical speed comes from v_y² = (v·sin α)² + 2·g·h.
		vectorY = Mathf.Sqrt(velocity*sinAlpha*velocity*sinAlpha+2*gravity*height);
		vectorX = velocity * cosAlpha;
		t = d/vectorX;

		Vector3 realVel = new Vector3(vectorX ,vectorY,0);

		Debug.DrawRay (transform.position,new Vector3(vectorX/10,0,0), Color.red);
		Debug.DrawRay (transform.position, new Vector3(0,vectorY/10,0), Color.blue);
		Debug.DrawRay (transform.position, realVel*0.1f,Color.yellow);

		particleSystem.startSpeed = realVel.magnitude;

		float realAlpha = Vector2.Angle(new Vector2(vectorX,vectorY),new Vector3(1,0,0));
		Vector3 newEulers = new Vector3(-(realAlpha),90,0);
		transform.localEulerAngles = newEulers;
		particleSystem.startLifetime = t;

	}
}
