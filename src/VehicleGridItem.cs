using UnityEngine;

/// <summary>
/// Card of one of the player's vehicles in a VehicleGrid: shows the unit code and the name, and
/// highlights while its vehicle is the selected one.
/// </summary>
public class VehicleGridItem : MonoBehaviour
{
    public UILabel typeLabel;
    public UILabel nameLabel;
    public GameObject selection;

    private Vehicle _vehicle;

    public Vehicle CurrentVehicle
    {
        get { return _vehicle; }
        set
        {
            _vehicle = value;
            // The code reads type-id with the id in two digits, e.g. "P-03".
            if (typeLabel != null) typeLabel.text = _vehicle.UnitType + "-" + _vehicle.VehicleId.ToString("D2");
            if (nameLabel != null) nameLabel.text = _vehicle.Name;
        }
    }

    public void SetItemActive(bool active)
    {
        if (selection != null) NGUITools.SetActive(selection, active);
    }
}
