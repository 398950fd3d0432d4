using UnityEngine;

/// <summary>
/// Marks a vehicle made destructable: it burns through its BurningObject.
/// </summary>
public class BurningVehicle : MonoBehaviour {
}
