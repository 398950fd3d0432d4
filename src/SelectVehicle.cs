/*
 * Data-only component that tags a GameObject with a vehicle type.
 */
using UnityEngine;

public class SelectVehicle : MonoBehaviour {

    public Vehicle.VehicleType vehicleType;
}
