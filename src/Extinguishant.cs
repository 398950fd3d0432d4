/*
 * Wets every BurningObject inside its trigger on each physics step and scales the particle
 * emission by the remaining amount of water. BurningObject then turns that wetness into cooling.
 */
using UnityEngine;

public class Extinguishant : MonoBehaviour {


	public float wettingSpeed;
	public bool reduceWettingSpeed;
    public float wettingSpeedReduction = 0.25f;

	public WaterParticleController particleController;

    public float waterAmount = Mathf.Infinity;
    public float waterMaxAmount = Mathf.Infinity;

    public bool doChangeEmissionRates = true;

	void Awake() {
        gameObject.layer = LayerMask.NameToLayer("Extinguishant");
	}

    void Update()
    {
        // Emission follows waterAmount against waterMaxAmount while enabled; otherwise any changed
        // emission is restored once.
        if (particleController != null && doChangeEmissionRates)
            particleController.ChangeEmissionRates(waterAmount, waterMaxAmount);
        else if (particleController != null && particleController.emissionChanged)
            particleController.ChangeEmissionRatesBackToNormal();
    }

    void OnTriggerStay(Collider col) {
        BurningObject burningObject = col.GetComponent<BurningObject>();
        if (burningObject) {
			if(!reduceWettingSpeed){
            	// Wetness per physics step: wettingSpeed 4 with a 0.02 s step adds 0.08, or 0.02
            	// with the default 0.25 reduction.
            	burningObject.wetness += wettingSpeed * Time.fixedDeltaTime;
			}
			else {
				burningObject.wetness += wettingSpeed * wettingSpeedReduction * Time.fixedDeltaTime;
			}
        }
    }
}
