/*
 * One clickable entry in a vehicle list or roster. It holds a vehicle, shows a hover highlight
 * while the mouse is over it, and shows the vehicle portrait only for Roster items. Destroying a
 * Roster item raises the static ItemDestroyed event with its vehicle.
 */
using UnityEngine;

using System;

public class AssemblyVehicleItem : MonoBehaviour
{
    public enum ItemType { List, Roster }

    private UITexture _portrait;
    private UIWidget _hover;

    private ItemType _type;

    private Vehicle _vehicle;

    public static event Action<Vehicle> ItemDestroyed;

#region Properties

    public Vehicle MyVehicle
    {
        get
        {
            return _vehicle;
        }
        set
        {
            _vehicle = value;

            // _type defaults to List, so MyType must be set to Roster before MyVehicle or no
            // portrait is drawn.
            if (_type == ItemType.Roster)
            {
                SetPortrait(value);
            }
        }
    }

    public ItemType MyType
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;
        }
    }

#endregion

#region Unity event functions

    private void Awake()
    {
        _hover = transform.Find("Hover").GetComponent<UIWidget>();

        if (_hover != null)
        {
            _hover.gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        // List items never report their destruction.
        if (_type == ItemType.Roster && ItemDestroyed != null)
        {
            ItemDestroyed(_vehicle);
        }
    }

#endregion

#region Portrait

    /// <summary>
    /// The parameter shadows the field, so this shows the passed vehicle without storing it. The
    /// portrait is looked up again on each call.
    /// </summary>
    public void SetPortrait(Vehicle _vehicle)
    {
        _portrait = transform.Find("Portrait").GetComponent<UITexture>();
        _portrait.mainTexture = _vehicle.PortraitTexture;
    }

#endregion

#region Events

    private void OnMouseOver()
    {
        _hover.gameObject.SetActive(true);
    }

    private void OnMouseExit()
    {
        _hover.gameObject.SetActive(false);
    }

#endregion
}
