/*
 * Holds one character reference and one fire truck reference in public fields, so the Inspector or
 * other scripts can set them.
 */
using UnityEngine;

public class ExitPersonFromVehicleData : MonoBehaviour
{
   public Character character;
   public FireTruck truck;
}
