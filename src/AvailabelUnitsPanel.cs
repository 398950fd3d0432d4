/*
 * Fills the available-units panel's two labels with localized text on Start and caches the child
 * VehicleGrid, through which a vehicle's card is enabled or disabled.
 */
using UnityEngine;

public class AvailabelUnitsPanel : MonoBehaviour
{
    public UILabel headlineLabel;
    public UILabel stationNameLabel;

    private VehicleGrid _vehicleGrid;

    public VehicleGrid AvailableVehiclesGrid
    {
        get { return _vehicleGrid; }
    }

    // Use this for initialization
    void Start()
    {
        if (!CheckLabels())
        {
            Debug.Log("Some of the labels are null! Insert better error message here!");
        }

        SetLabelTexts();
        // The grid is looked up only here, so AvailableVehiclesGrid returns null and SetItemActive
        // has no grid until Start has run.
        _vehicleGrid = GetComponentInChildren<VehicleGrid>();
    }

    //Check if the public labels is set
    private bool CheckLabels()
    {
        return headlineLabel != null && stationNameLabel != null;
    }

    //Set text to labels
    private void SetLabelTexts()
    {
        headlineLabel.text = Language.Get("DM_AVAILABLEUNITS_HEADLINE");
        stationNameLabel.text = Language.Get("DM_AVAILABLEUNITS_MAINSTATION");
    }

    //Set vehicle in list active
    public void SetItemActive(Vehicle vehicle, bool active)
    {
        _vehicleGrid.SetCardActiveByVehicle(vehicle, active, true);
    }
}
