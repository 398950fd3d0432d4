/*
 * Keeps the amount of water left in a supply that extinguishers draw from. The waterAmount setter
 * reports a near-empty write: it pauses extinguishing briefly, logs and voices the empty tank,
 * starts recharging if allowed, and notifies subscribers before storing the value. FixedUpdate
 * refills while recharging, sets slowExtinguishing at or below 5 percent, and clears
 * isWaterSupplyBeingUsed 25 ms after the last SetWaterUsed call. Attaching or detaching a main
 * coupler adds or removes the truck's water indicator in the action-mode GUI.
 */
using UnityEngine;

public class WaterSupply : MonoBehaviour
{
    private MainCoupler _attachedMainCoupler = null;
    private FireTruck _fireTruck = null;

    public Transform attachPoint = null;
    /** The animation point is used by the various turrets when animated to
     * match with the attach arms. By default it will be set to the same as
     * attach point. It is up to whoever adds this behaviour to a water source
     * to add a proper set of animations, and maybe update this point.
     */ 
    public Transform animationPoint = null;
    private float _startingWaterAmount = 0f;
    private float _currentWaterAmount = 0f;

    /// <summary>
    /// Defaults to infinity, which acts as a supply that never runs out.
    /// </summary>
    public float startingWaterAmount = float.PositiveInfinity;

    #region Status Variables
    public bool rechargeWater = false;
    public bool stopExtinguishing = false;
    public bool slowExtinguishing = false;
    public bool isWaterSupplyBeingUsed = false;
    #endregion

    public FireTruck FireTruck
    {
        get { return _fireTruck; }
    }

    public MainCoupler AttachedMainCoupler 
    {
        get { return _attachedMainCoupler; }
        set
        {
            if (_fireTruck != null)
            {
                // The indicator changes only on a switch between no coupler and a coupler, so
                // replacing one coupler with another adds no second indicator.
                if (value != null && _attachedMainCoupler == null)
                {
                    GUIActionMode.Instance.AddWaterTankIndicator(_fireTruck);
                }
                else if (value == null && _attachedMainCoupler != null)
                {
                    GUIActionMode.Instance.DisableWaterIndicator(_fireTruck);
                }
            }

            _attachedMainCoupler = value;
        }
    }

    public float waterAmount
    {
        get { return _currentWaterAmount; }
        set {

            // A small threshold rather than exact zero also catches float residue from repeated
            // subtraction.
            if (value < 0.0001f)
            {
                string name = transform.root.name;
                if (GetComponent<FireTruck>())
                {
                    name = GetComponent<FireTruck>().GetVehicleName();
                }

                // Recharging starts only on a supply that belongs to a fire truck and only when
                // the vehicle config allows it.
                if (_fireTruck != null && VehicleConfig.Instance.allowRechargeWater)
                {
                    rechargeWater = true;
                }

                stopExtinguishing = true;
                // AllowExtinguish clears the flag 0.05 seconds later; each near-empty write
                // schedules another call.
                Invoke("AllowExtinguish", 0.05f);
                ActionLog.Instance.ShowAction(name + " " + Language.Get("ACTIONMESSAGE_AM_WATERLEVEL_EMPTY_01", "ActionLog"), ActionLog.Type.Default);
                SoundManager.Instance.PlayVoice(SoundManager.VoiceEvent.WaterTankEmpty);
                
            }

            // Subscribers get the new value before the field is updated, so reading waterAmount
            // inside a handler still returns the old amount.
            if (waterAmountChanged != null)
            {
                waterAmountChanged(value);
            }

            _currentWaterAmount = value;
        }
    }

   

    

    public float StartingWaterAmount
    {
        get { return _startingWaterAmount; }
        set { _startingWaterAmount = value; }
    }

    private void Start()
    {
        // The inspector value seeds both the capacity and the current amount.
        _startingWaterAmount = startingWaterAmount;
        _currentWaterAmount = startingWaterAmount;
        _fireTruck = GetComponent<FireTruck>();

        if (animationPoint == null)
        {
            GameObject go = new GameObject("AnimationPoint");
            go.transform.parent = this.transform;
            // When no animation point is set, this path needs a FireTruck and attachPoint on this
            // object, and GetPositionOnGround must return a value.
            go.transform.position = _fireTruck.GetPositionOnGround(attachPoint.position).Value;
            go.transform.localRotation = Quaternion.identity;

            animationPoint = go.transform;
        }
    }

	private void FixedUpdate () 
	{
        if (rechargeWater)
        {
            // Max keeps the refilled amount from going negative, and writing through the setter
            // notifies subscribers on every step.
            waterAmount = Mathf.Max(0, waterAmount + (VehicleConfig.Instance.rechargeWaterAmount * Time.fixedDeltaTime));

            // Recharging stops once the amount reaches capacity, which the last step may overshoot
            // slightly.
            if (waterAmount >= _startingWaterAmount)
            {
                rechargeWater = false;
            }

        }

        // Infinity divided by infinity is NaN, which fails this comparison, so a supply with
        // infinite water never turns on slowExtinguishing.
        if (waterAmount / _startingWaterAmount <= 0.05f)
        {
            slowExtinguishing = true;
        }
        else
        {
            slowExtinguishing = false;
        }

        // The reset is scheduled only when none is pending. SetWaterUsed cancels a pending reset,
        // so the flag stays true while it is called at least every 25 ms.
        if (isWaterSupplyBeingUsed && !IsInvoking("SetWaterNotUsed"))
        {
            Invoke("SetWaterNotUsed", 25 / 1000f);
        }
        
	}

    public void SetWaterUsed()
    {
        if (IsInvoking("SetWaterNotUsed"))
        {
            CancelInvoke("SetWaterNotUsed");
        }

        isWaterSupplyBeingUsed = true;
    }

    private void SetWaterNotUsed()
    {
        isWaterSupplyBeingUsed = false;
    }

    private void AllowExtinguish()
    {
        stopExtinguishing = false;
    }

    // Events
    public delegate void WaterAmountChanged(float newAmount);
    public WaterAmountChanged waterAmountChanged;
}
