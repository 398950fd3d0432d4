/*
 * Aims and feeds a spray at a target on each physics step. It draws first from its own included
 * extinguishant and otherwise from a connected WaterSupply, whose truck is refreshed on every
 * step. While the target is active and spraying is allowed, the Extinguishant child is activated
 * and placed at the target, the nozzle is turned toward it and the amount is consumed. In every
 * other case the spray is switched off.
 */
using UnityEngine;

public class Extinguisher : MonoBehaviour {

	public Transform target;
	public Vector3 positionInTarget;
	public Transform wpcStart;
    public float extinguishingDistance = 10.0f;
    public float minExtinguishingDistance = 5f;
    public float extinguishantConsumption = 1;
    public bool stopExtinguishing;
    public bool isBeingUsed;

	private WaterParticleController wpc;
	private Extinguishant extinguishant;
    private FireTruck fireTruck;

	public float includedExtinguishant;
    
	[HideInInspector]
	public float startingIncludedExtinguishant;

        

	private float _skillModifier = 1.0f;

	public float SkillModifier
	{
		get { return _skillModifier; }
		set { _skillModifier = value; }
	}

	void Awake() {
		// Recorded before Start, as the full amount that emission scaling compares against.
		startingIncludedExtinguishant = includedExtinguishant;
	}

	void Start() {
		wpc = wpcStart.GetComponentInChildren<WaterParticleController>();
        extinguishant = GetComponentInChildren<Extinguishant>();
        extinguishant.gameObject.SetActive(false);
        if (fireTruck != null && ConnectedSupply != null)
        {
            extinguishant.waterAmount = ConnectedSupply.waterAmount;
            extinguishant.waterMaxAmount = ConnectedSupply.StartingWaterAmount;
        }
	}

    public WaterSupply ConnectedSupply
    {
        get;
        set;
    }

	void FixedUpdate() {
        // Consumption per second scaled by skill: 1 with modifier 2 uses 0.04 per 0.02 s step.
        float extConsScaled = extinguishantConsumption * _skillModifier;

        if ((fireTruck != null && ConnectedSupply != null) || (fireTruck == null && includedExtinguishant > 0))
        {
            // Built-in extinguishant takes precedence; the supply's amounts are used only once it
            // is empty.
            extinguishant.waterAmount = includedExtinguishant <= 0 ? ConnectedSupply.waterAmount : includedExtinguishant;
            extinguishant.waterMaxAmount = includedExtinguishant <= 0 ? ConnectedSupply.StartingWaterAmount : startingIncludedExtinguishant;
            extinguishant.doChangeEmissionRates = true;
        }
        else if(fireTruck == null) {
            extinguishant.doChangeEmissionRates = false;
        }

		// The truck is refreshed after the emission block, so that block sees the previous step's
		// truck.
		if(ConnectedSupply) {
			fireTruck = ConnectedSupply.FireTruck;
		}
		else {
			fireTruck = null;
		}

        isBeingUsed = false;

        if (target && target.gameObject.activeInHierarchy)
        {
            if (includedExtinguishant > 0 || CheckIfAllowedToExtinguish())
            {
                // The first frame of spraying links the particle endpoint and activates the
                // extinguishant.
                if (wpc.endPoint == null)
                {
                    wpc.endPoint = target;
                    extinguishant.gameObject.SetActive(true);
                }


                extinguishant.transform.position = target.transform.position + positionInTarget;

                var direction = ((target.position + positionInTarget) - wpcStart.position).normalized;

                Debug.DrawRay(wpcStart.position, direction, Color.black);
                // Points the nozzle's local x axis at the target and keeps its forward axis
                // horizontal through the cross product with world up.
                wpcStart.right = direction;
                wpcStart.forward = Vector3.Cross(wpcStart.right, Vector3.up);

                if (includedExtinguishant > 0)
                {
                    includedExtinguishant = Mathf.Max(0, includedExtinguishant - extConsScaled * Time.fixedDeltaTime);
                    isBeingUsed = true;
                }
                else if (ConnectedSupply)
                {
                    if (fireTruck != null && VehicleConfig.Instance.allowRechargeExtinguish)
                    {
                        // if extinguishing then slow down original wetting speed
                        extinguishant.reduceWettingSpeed = ConnectedSupply.slowExtinguishing;
                    }
                    

                    // Water never goes below 0, and SetWaterUsed tells the supply about the draw.
                    ConnectedSupply.waterAmount = Mathf.Max(0, ConnectedSupply.waterAmount - extConsScaled * Time.fixedDeltaTime);
					ConnectedSupply.SetWaterUsed();
                }
                

                // Skips the shutdown below while spraying continues.
                return;
            }
        }

        if(ConnectedSupply) {
            stopExtinguishing = ConnectedSupply.stopExtinguishing;
        }

        // Turns the spray off once, only when it is still attached or active.
        if (wpc.endPoint != null || extinguishant.gameObject.activeSelf)
        {
            wpc.endPoint = null;
            extinguishant.gameObject.SetActive(false);
        }
    }

    private bool CheckIfAllowedToExtinguish()
    {
        if(fireTruck != null) {
           // With a truck this reduces to: the supply does not recharge or recharge-extinguish is
           // allowed, and in both cases the supply must not be stopped.
           if((!ConnectedSupply.rechargeWater && !VehicleConfig.Instance.allowRechargeExtinguish)
                || (VehicleConfig.Instance.allowRechargeExtinguish)) {
                    if(!ConnectedSupply.stopExtinguishing) {
                        return true;
                    }
                }
        }

        // Without a truck, extinguishing is allowed only from a connected supply.
        if(fireTruck == null) {
            return ConnectedSupply != null;
        }

        return false;
    }
}
