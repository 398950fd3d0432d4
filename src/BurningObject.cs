/*
 * Simulates the temperature, wetness and mass of one flammable object, and how heat spreads
 * between such objects. Start schedules two repeating calls: FindCollidersUnderRadius every 2 s
 * caches colliders within the heat radius, and IntervalUpdate every 0.5 s runs one step. Each step
 * cools the object by wetness, pulls its temperature toward the average of the heaters registered
 * on it, burns mass above ignition and registers itself as a heater on nearby objects in the same
 * room. It also warns close fire trucks, toggles the fire effect and drives the fire indicator.
 * Enabled instances are listed in allBurningObjects, and a linked Ashing component reads mass from
 * here.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class ExtinguishMethod {
    public bool highLocationExtinguishing;
    public bool useAlternativeDistance;
    public float maxDistance;
    public float minDistance;
    public bool useAlternativeDetection;
}

public class BurningObject : TaskTarget, IHeater {

    public GameObject fireEffectPrefab;
    public float wetness;
    public BurningMaterial burningMaterial;
    public Transform ashedObject;

    private FireIndicator _fireIndicator;
    private float _lastTemperature;

    public ExtinguishMethod extinguishMethod;

    public bool ashingUntilShowObject;
    public bool changeMaterialWhenAshed;

    private float _originalMass;
    private float _originalTemperature;
    private float _originalWetness;

    private Ashing _ashing;

    /// <summary>
    /// Every enabled instance, added in OnEnable and removed in OnDisable.
    /// </summary>
    public static List<BurningObject> allBurningObjects = new List<BurningObject>();

    [Serializable]
    public class MissionTypeData
    {
        public float ignitionTemperature;
        public float temperatureReachedByBurning;
    }

    [Serializable]
    public class MissionInstanceData {
        public float temperature;
    }

    public float mass = 10f;
    public float fullyAshedWhenMassReducedBy = 10f;
    public float temperature = 20f;
    public float temperatureDropAtExtinguish = 100f;
    public float maxTemperatureRise = 50f;
    public bool ashing = true;


    [HideInInspector]
    public float airOxygenFactor = 1;

    [HideInInspector]
    public float surfaceOxygenFactor = 1;

    /// <summary>
    /// FindCollidersUnderRadius runs every colliderFindInterval seconds and IntervalUpdate every
    /// intervalUpdateInterval seconds; both start after one interval.
    /// </summary>
    public const float colliderFindInterval = 2.0f,
        intervalUpdateInterval = 0.5f;
    /// <summary>
    /// Temperature drop per unit of wetness on each step, halved in use: wetness 0.1 cools by 25
    /// degrees per step.
    /// </summary>
    private const float wetnessTemperatureDifferenceConst = 500;

    public List<Vector3> HeaterLocations
    {
        get
        {
            var ret = new List<Vector3>();
            foreach(IHeater h in _heaters)
                ret.Add(h.GetHeatPosition());
            return ret;
        }
    }

    /// <summary>
    /// Objects currently heating this one; the set makes a repeated SetHeater call a no-op, and
    /// heaters whose heat here has fallen to ambient are dropped on each step.
    /// </summary>
    private HashSet<IHeater> _heaters = new HashSet<IHeater>();
    public Room CurrentRoom {
        get; set;
    }

    Collider[] collidersUnderRadius;
    GameObject fireEffect;
    private float startingMass;
    private float surroundingTemperature = 20f, surroundingTemperatureK = 0f;

    public bool ShowGizmosInEditor {
        get { return _showGizmosInEditor; }
        set { _showGizmosInEditor = value; }
    }
    private bool _showGizmosInEditor = true;

    protected override void Awake()
    {
        base.Awake();

        gameObject.layer = LayerMask.NameToLayer("BurningObject");
    }

    void OnEnable()
    {
        allBurningObjects.Add(this);
    }

    void OnDisable()
    {
        // Throws when the object was never added, so each OnDisable must follow a matching
        // OnEnable.
        if (!allBurningObjects.Remove(this))
            throw new Exception("Could not remove burning object because it wasn't added!");
    }

    void Start () {
        // Captures the inspector values that Reset restores later.
        StoreOriginalValues();

        // A spawned effect is parented to this object and starts inactive; IntervalUpdate turns it
        // on above smokingTemperature.
        if (!fireEffect && fireEffectPrefab) {
            fireEffect = Instantiate(fireEffectPrefab, this.transform.position, Quaternion.identity) as GameObject;
            fireEffect.transform.parent = this.transform;
            fireEffect.SetActive(false);
        }

        if (!fireEffect) {
            // Falls back to an existing FireEffect child, inactive ones included, when no prefab
            // was given.
            FireEffect[] fireEffects = GetComponentsInChildren<FireEffect>(true);
            if (fireEffects != null && fireEffects.Length > 0) {
                fireEffect = fireEffects[0].gameObject;
            }
        }

        // Reference for the burn-rate falloff in IntervalUpdate.
        startingMass = mass;

        //start periodic calculation of colliders under extinguishing radius
        InvokeRepeating("FindCollidersUnderRadius", colliderFindInterval, colliderFindInterval);
        InvokeRepeating("IntervalUpdate", intervalUpdateInterval, intervalUpdateInterval);

        if (!GetComponent<CommandTarget>())
            gameObject.AddComponent("CommandTarget");

        if (ashedObject != null)
            _ashing = ashedObject.gameObject.GetComponent<Ashing>();

        // Adds an Ashing component only when the ashed object has a renderer, which Ashing needs
        // in its Start.
        if (ashedObject && ashedObject.renderer && _ashing == null)
            _ashing = ashedObject.gameObject.AddComponent<Ashing>();

        if (_ashing != null && !_ashing.AddBurningObject(this)) Debug.LogError("There is already a burgning object added for ashing-script! BurningObject: " + name + " Ashing: " + _ashing.name);
    }

    void StoreOriginalValues() {
        this._originalMass = mass;
        this._originalTemperature = temperature;
        this._originalWetness = wetness;
    }

    public void Reset() {
        this.mass = _originalMass;
        this.temperature = _originalTemperature;
        this._lastTemperature = _originalTemperature;
        this.wetness = _originalWetness;
    }

    static float HeatRadius(float temperature)
    {
        // Distance at which GetHeatAt falls back to ambient: temperature 820, ambient 20 and
        // factor 100 give radius 8.
        return Mathf.Max(temperature - Environment.Singleton.ambientTemperature, 0) / Environment.Singleton.heatDissipationFactor;
    }

    static float HeatRadius(float temperature, float temperatureAtRadius)
    {
        // Distance at which the heat above ambient is still temperatureAtRadius.
        return Mathf.Max(temperature - Environment.Singleton.ambientTemperature - temperatureAtRadius, 0) / Environment.Singleton.heatDissipationFactor;
    }

    void FindCollidersUnderRadius()
    {
        // The cached result feeds heat propagation until the next call, and the radius shrinks as
        // the object cools.
        this.collidersUnderRadius = Physics.OverlapSphere(this.transform.position, HeatRadius(temperature));
    }
    
    public bool IsBurning()
    {
        return temperature >= burningMaterial.ignitionTemperature;
    }

    void UpdateIndicator() {
        if (_fireIndicator == null || !_fireIndicator.gameObject.activeSelf) return;

        // Position between ignition and peak burning temperature: with 225 and 800, a temperature
        // of 512.5 gives 0.5, and the value is clamped before it is shown.
        float progressValue = (temperature - burningMaterial.ignitionTemperature) / (burningMaterial.temperatureReachedByBurning - burningMaterial.ignitionTemperature);

        // The indicator is shown while the temperature changed since the last step and hidden once
        // it holds steady.
        if (temperature != _lastTemperature) {
            _fireIndicator.ShowFireIndicator();
        }
        else {
            _fireIndicator.HideFireIndicator();
        }

        _fireIndicator.SetProgressBarValue(Mathf.Clamp(progressValue, 0f, 1f));
    }

    void IntervalUpdate()
    {
        //TEMPERATURE RISE AND SELF COOLING
        this.temperature = Mathf.Max(Environment.Singleton.ambientTemperature, this.temperature - (wetness * wetnessTemperatureDifferenceConst / 2));

        _heaters.RemoveWhere((heater) => heater.GetHeatAt(this.transform.position, this.CurrentRoom) <= Environment.Singleton.ambientTemperature);
        surroundingTemperatureK = 0;
        
        foreach (IHeater h in _heaters) {
            // Heats are summed in Kelvin, averaged over the heaters and then converted back to
            // Celsius.
            surroundingTemperatureK += h.GetHeatAt(this.transform.position, this.CurrentRoom) - Environment.Singleton.AbsoluteZeroC;
        }

        if (_heaters.Count > 0) {
            surroundingTemperatureK /= (float)_heaters.Count;
            surroundingTemperature = surroundingTemperatureK + Environment.Singleton.AbsoluteZeroC;

            // Moves toward the surrounding average only when it is hotter, at half the acceptance
            // rate and capped at maxTemperatureRise: surrounding 320, own 20 and acceptance 0.5
            // give 75, capped to 50. Any rise also dries the object.
            float riseSurrounding = Mathf.Min(maxTemperatureRise, Mathf.Max(surroundingTemperature - this.temperature, 0) * burningMaterial.temperatureAcceptance / 2);
            this.temperature += riseSurrounding;
            this.wetness = Mathf.Max(this.wetness - riseSurrounding * this.burningMaterial.wetnessReductionFactor, 0);
        }

        // Warms toward ambient only while the object is colder than ambient.
        float rise = Mathf.Min(maxTemperatureRise, Mathf.Max(Environment.Singleton.ambientTemperature - this.temperature, 0) * burningMaterial.temperatureAcceptance / 2);

        this.temperature += rise;
        this.wetness = Mathf.Max(this.wetness - rise * this.burningMaterial.wetnessReductionFactor, 0);

        //BURNING LOGIC
        if (temperature >= burningMaterial.ignitionTemperature && this.mass > 0) {
            // Full burn heat until mass drops to 20% of starting mass, then linear in the
            // remaining mass: speed 10 at 10% mass gives 10 * 0.5 / 2 = 2.5 per step with both
            // oxygen factors at 1.
            float burningAdd = burningMaterial.temperatureRisingSpeedWhenBurning * Mathf.Min(5 * mass / startingMass, 1) * airOxygenFactor * surfaceOxygenFactor / 2;
            // Caps the temperature at temperatureReachedByBurning instead of overshooting.
            if (temperature + burningAdd > burningMaterial.temperatureReachedByBurning) {
                burningAdd = Mathf.Max(0, burningMaterial.temperatureReachedByBurning - temperature);
            }

            this.temperature += burningAdd;
            this.wetness = Mathf.Max(this.wetness - burningAdd * this.burningMaterial.wetnessReductionFactor, 0);
            // Each step uses half of massConsumptionSpeed, so 0.1 consumes 10 mass in 200 steps,
            // which is about 100 s at two steps per second.
            this.mass = Mathf.Max(this.mass - burningMaterial.massConsumptionSpeed / 2, 0);

            // The indicator is created lazily on the first burning step.
            if (_fireIndicator == null) {
                _fireIndicator = GUIActionMode.Instance.CreateFireIndicator(this);
            }

            UpdateIndicator();
        }
        else {
            // Not burning: loses half of temperatureDropFactor of its excess over ambient on each
            // step.
            this.temperature -= Mathf.Max(this.temperature - Environment.Singleton.ambientTemperature, 0) * burningMaterial.temperatureDropFactor / 2;

            // The indicator stays up in the threshold band below ignition, so a cooling fire still
            // shows its state until it drops further.
            if (temperature < burningMaterial.ignitionTemperature - burningMaterial.ignitionThreshold) {
                GUIActionMode.Instance.DisableFireIndicator(this);
            }
            else {
                UpdateIndicator();
            }
        }

        //clamp values
        this.wetness = Mathf.Min(this.burningMaterial.maxWetness, this.wetness);

        //HEAT PROPAGATION
        if (collidersUnderRadius != null) {
            // A collider is skipped when it has been destroyed since the last cache.
            foreach (Collider col in collidersUnderRadius) {
                if (col) {
                    var burningObject = col.GetComponent<BurningObject>();
                    // Heat spreads only between objects in the same room; the receiver keeps this
                    // object in its heater set until the heat there drops to ambient.
                    if (burningObject && burningObject != this && burningObject.CurrentRoom == this.CurrentRoom) {
                        burningObject.SetHeater(this);
                    }
                    else {
                        FireTruck truck = col.GetComponent<FireTruck>();
                        if (truck != null) {
                            //tell fire truck that a fire is near it
                            if (this.temperature >= burningMaterial.smokingTemperature) {
                                truck.TellFireTruckToBackOff(this.transform.position, this);
                            }
                        }
                    }
                }
            }
        }

        if (temperature > this.burningMaterial.smokingTemperature) {
            //start smoke system
            if (!fireEffect.activeSelf) {
                fireEffect.SetActive(true);
            }
        }
        else if (fireEffect.activeSelf) {
            fireEffect.SetActive(false);
        }

        if (this.temperature > this.burningMaterial.ignitionTemperature)
            this.UpdateIndicator();

        // Detects a crossing from above ignition to below it during this step and sets the
        // temperature to at most ambient: 224 with a drop of 100 becomes min(124, 20) = 20.
        if (_lastTemperature > this.burningMaterial.ignitionTemperature && this.temperature < this.burningMaterial.ignitionTemperature) {
            temperature = Mathf.Min(this.temperature - temperatureDropAtExtinguish, Environment.Singleton.ambientTemperature);
        }

        // Used by the next step's crossing check and by UpdateIndicator to see whether the
        // temperature is still changing.
        _lastTemperature = this.temperature;
    }

    public float GetHeatAt(Vector3 pos, Room room)
    {
        float heat = 0;
        // Linear falloff with distance, never below ambient, returned as a temperature like
        // Opening's; room is not used.
        heat = System.Math.Max(0, this.temperature - Environment.Singleton.ambientTemperature - (pos - this.transform.position).magnitude * Environment.Singleton.heatDissipationFactor);

        return Environment.Singleton.ambientTemperature + heat;
    }

    public Vector3 GetHeatPosition()
    {
        return this.transform.position;
    }


    public void SetHeater(IHeater heater)
    {
        // Adding to a HashSet already ignores duplicates, so the Contains check changes nothing.
        if (!_heaters.Contains(heater))
            _heaters.Add(heater);
    }

    public MissionTypeData GetMissionTypeData()
    {
        return new MissionTypeData()
        {
            ignitionTemperature = burningMaterial.ignitionTemperature,
            temperatureReachedByBurning = burningMaterial.temperatureReachedByBurning
        };
    }

    void OnDrawGizmos()
    {
        if (ShowGizmosInEditor)
        {
            BoxCollider col = this.collider as BoxCollider;

            if (transform.parent)
            {
                Gizmos.color = Color.black;
                Gizmos.DrawLine(transform.position, transform.parent.position);
            }

            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.color = Color.blue * 0.5f;
            Gizmos.DrawCube(col.center, col.size);

            Gizmos.color = Color.white;
            Gizmos.matrix = Matrix4x4.Scale(Vector3.one * 2);
            Gizmos.DrawIcon(transform.position, "button alarm loc 1.png", false);
        }
    }

    void OnDrawGizmosSelected()
    {
        if (ShowGizmosInEditor)
        {
            Gizmos.color = Color.red * 0.3f;
            // Radius within which a fully burning object still yields heat of ignitionTemperature
            // above ambient: (800 - 20 - 225) / 100 = 5.55 with the default environment.
            Gizmos.DrawSphere(transform.position,
                HeatRadius(burningMaterial.temperatureReachedByBurning, burningMaterial.ignitionTemperature));
        }
    }
}
