/*
 * Represents one vehicle entry in the dispatch station UI as either a list or a roster item.
 * Roster items show the vehicle's portrait and, when destroyed, raise a static event that carries
 * their vehicle.
 */
using System;
using UnityEngine;

public class DispatchStationVehicleItem : MonoBehaviour
{
    public enum ItemType
    {
        List,
        Roster
    }

    public static event Action<Vehicle> ItemDestroyed;
    
    private UITexture _portrait;
    private ItemType _type;
    private Vehicle _vehicle;

    public Vehicle MyVehicle
    {
        get { return _vehicle; }
        // The portrait is only updated for roster items, so MyType must be set before MyVehicle,
        // or a roster item keeps its old texture.
        set
        {
            _vehicle = value;

            if (_type == ItemType.Roster)
                SetPortrait(value);
        }
    }

    public ItemType MyType
    {
        get { return _type; }
        set { _type = value; }
    }

    private void Awake()
    {
        FindAndGetComponents();
    }

    private void FindAndGetComponents()
    {
        Transform spriteTF = transform.Find("Portrait/Sprite");

        if (!Toolkit.AreAllAttributesNotNull(spriteTF))
            Debug.LogError("Unable to find transforms, check prefab!");

        _portrait = spriteTF.GetComponent<UITexture>();

        if(!Toolkit.AreAllAttributesNotNull(_portrait))
            Debug.LogError("Unable to get component, check prefab!");
    }

    public void SetPortrait(Vehicle vehicle)
    {
        _portrait.mainTexture = vehicle.PortraitTexture;
    }

    private void OnDestroy()
    {
        // Only roster items announce their destruction, and list items are removed without raising
        // the event.
        if(_type == ItemType.Roster)
        {
            if (ItemDestroyed != null)
                ItemDestroyed(_vehicle);
        }
    }
}
