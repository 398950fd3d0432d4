using UnityEngine;

/// <summary>
/// Flashes the light on this object on and off twice a second.
/// </summary>
public class EmergencyLightsFlicker01 : MonoBehaviour {

	private float _intensity;

	void Start() {
		if(light) {
			_intensity = light.intensity;
		}
	}

	void Update() {
		if(light) {
			light.intensity = Mathf.Repeat(Time.time, 0.5f) < 0.25f ? _intensity : 0f;
		}
	}
}
