/*
 * Card for one vehicle in the dispatch unit grid. Assigning CurrentVehicle fills the type and name
 * labels. For own units it also builds a row of slot markers and adds the vehicle to
 * DispatchData's vehicle collection. The close button, wired in Start, asks DispatchModeManager to
 * remove the vehicle from dispatch.
 */
using UnityEngine;

public class UnitGridItem : MonoBehaviour 
{
    public UILabel typeLabel;
    public UILabel nameLabel;
    public GameObject closeButton;
    public Transform slotParent;
    public GameObject takenSlotPrefab;
    public GameObject freeSlotPrefab;
    public UnitCardType type;

    private Vehicle _vehicle;

    public Vehicle CurrentVehicle
    {
        get { return _vehicle; }
        set 
        {
            _vehicle = value;
            SetVehicle();
        }
    }

    private void SetVehicle()
    {
        // D2 pads the id to two digits, so unit type X with id 3 shows as X-03.
        typeLabel.text = _vehicle.UnitType + "-" + _vehicle.VehicleId.ToString("D2");
        nameLabel.text = _vehicle.Name;

        if (type == UnitCardType.OwnUnit)
        {
            SetSlots();
        }
    }

	// Use this for initialization
	void Start () 
    {	
        if (!CheckPublicFields())
        {
            Debug.Log("Some of the public fields are null. Drag correct components to this script.");
        }

        UIEventListener.Get(closeButton).onClick += OnClickRemoveUnitFromDispatch;
	}

    /// <summary>
    /// The slot fields are required only for own units.
    /// </summary>
    private bool CheckPublicFields()
    {
        if (type == UnitCardType.OwnUnit)
        {
            if (slotParent == null ||
                takenSlotPrefab == null ||
                freeSlotPrefab == null)
            {
                return false;
            }
        }

        return typeLabel != null &&
            nameLabel != null &&
            closeButton != null;
    }

    private void SetSlots()
    {
        // Free slots come first and taken ones after, placed leftward from the slot parent's
        // origin at a step of one slot width plus one unit. Example: with width 20, two free slots
        // and one taken, free slots sit at x = 0 and -21 and the taken slot at -42.
        int freeSlots = _vehicle.CharacterSlots - _vehicle.CharactersIn.Count;
        int takenSlots = _vehicle.CharactersIn.Count;

        // Taken slots also use the free slot prefab's scale.
        Vector3 scale = freeSlotPrefab.transform.localScale;

        int index = 0;

        for (int i = 0; i < freeSlots; i++)
        {
            GameObject freeSlot = Instantiate(freeSlotPrefab) as GameObject;
            freeSlot.transform.parent = slotParent;
            freeSlot.transform.localScale = scale;

            Vector3 pos = Vector3.zero;
            pos.x -= index * (scale.x + 1);

            freeSlot.transform.localPosition = pos;
            index++;
        }

        for (int i = 0; i < takenSlots; i++)
        {
            GameObject takenSlot = Instantiate(takenSlotPrefab) as GameObject;
            takenSlot.transform.parent = slotParent;
            takenSlot.transform.localScale = scale;

            Vector3 pos = Vector3.zero;
            pos.x -= index * (scale.x + 1);
            
            takenSlot.transform.localPosition = pos;
            index++;
        }

        // Every call adds the vehicle to this collection, and slot markers from an earlier call
        // stay under slotParent.
        DispatchData.Instance.Vehicles.Add(_vehicle);
    }

    private void OnClickRemoveUnitFromDispatch(GameObject go)
    {
        DispatchModeManager.Instance.RemoveVehicleFromBeingDispatched(_vehicle);
    }

    public enum UnitCardType
    {
        OwnUnit,
        SupportUnit
    }
}
