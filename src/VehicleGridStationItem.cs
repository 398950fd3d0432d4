using UnityEngine;
using System;

/// <summary>
/// Vehicle card in the free play station; its manage button asks for the vehicle to be managed.
/// </summary>
public class VehicleGridStationItem : VehicleGridItem
{
    public static event Action<Vehicle> VehicleManagePressed;

    public GameObject manageButton;

    void Start()
    {
        UIEventListener.Get(manageButton).onClick += ManagePressed;
    }

    private void ManagePressed(GameObject go)
    {
        if (VehicleManagePressed != null) VehicleManagePressed(CurrentVehicle);
    }
}
