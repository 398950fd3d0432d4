/*
 * Tracks whether vehicle slots are open and flips the flag on each click. On Start it plays every
 * UITweener under its grandparent in reverse.
 */
using UnityEngine;

public class OpenVehicleSlots : MonoBehaviour 
{
    private bool _areVehicleSlotsOpen;

    public bool AreVehicleSlotsOpen
    {
        get { return _areVehicleSlotsOpen; }
    }

	// Use this for initialization
	void Start () 
    {
        Transform rootGO = transform.parent.parent;
        UITweener[] tweeners = rootGO.GetComponentsInChildren<UITweener>();
        foreach (UITweener tw in tweeners)
        {
            tw.Play(false);
        }
	}

    void OnClick()
    {
        _areVehicleSlotsOpen = !_areVehicleSlotsOpen;
    }
}
