/*
 * Shows the station-wide slot total as occupied over capacity and acts as the on/off switch for
 * all room icons. It recounts when initialization finishes, when a character is assigned or when a
 * prop is sold. It raises the static RoomIconStateChanged event, which RoomIcon instances listen
 * to, when the settings change or when the indicator state is toggled by a click or key press.
 */
using UnityEngine;
using System;

public class RoomIconHandler : MonoBehaviour {

    public static event Action RoomIconStateChanged;

    private UILabel _capacityCountLabel;    

	
    void Awake()
    {
        RegisterEventHandlers();
    }
    
    void Start()
    {
        //Get UILabel from children.
        _capacityCountLabel = GetComponentInChildren<UILabel>();

        if (_capacityCountLabel == null)
        {
            Debug.LogError("Couldn't found component UILabel from RoomIconHandler's children! Add an UILabelas RoomIconHandler's child (use Widget Tool).");
            return;
        }
    }

    void OnDestroy()
    {
        UnregisterEventHandlers();
    }

    private void RegisterEventHandlers()
    {
        ManagementModeManager.InitializationDone += CharacterAssignmentChanged;
        ManagementModeManager.CharacterAssignedForAJob += CharacterAssignmentChanged;
        MMCommandSystem.PropSold += PropSold;
        Settings.RoomIndicatorStateChanged += HandleRoomIconStateChanged;
        ManagementModeGUIManager.RoomIconKeyPressed += ToggleRoomIconState;
    }

    private void UnregisterEventHandlers()
    {
        ManagementModeManager.InitializationDone -= CharacterAssignmentChanged;
        ManagementModeManager.CharacterAssignedForAJob -= CharacterAssignmentChanged;
        MMCommandSystem.PropSold -= PropSold;
        Settings.RoomIndicatorStateChanged -= HandleRoomIconStateChanged;
        ManagementModeGUIManager.RoomIconKeyPressed -= ToggleRoomIconState;
    }

    private void HandleRoomIconStateChanged()
    {
        if (RoomIconStateChanged != null) RoomIconStateChanged();
    }
	
	void CharacterAssignmentChanged (ManagementModeManager obj)
	{
        CountAndSetNewValues();		
	}
	
	void PropPlaced (Prop prop)
	{		
		CountAndSetNewValues();
	}
    
    void PropSold(MMCommandSystem obj)
    {
        Debug.Log("Prop sold!");
        CountAndSetNewValues();
    }

    void CountAndSetNewValues()
    {
        int occupied = 0;
        int capacity = 0;

		// Sums over every value of Character.Assignment, asking the manager twice per value: once
		// with true for capacity and once with false.
		foreach(Character.Assignment assignment in Enum.GetValues(typeof(Character.Assignment)))
		{
			capacity += ManagementModeManager.Instance.GetAvailableSlotsForAssingment(assignment, true);
			occupied += ManagementModeManager.Instance.GetAvailableSlotsForAssingment(assignment, false);
		}

        // The label shows capacity minus the second sum, so totals of 10 and 4 give 6/10.
        int occupiedSlots = capacity - occupied;

        _capacityCountLabel.text = occupiedSlots + "/" + capacity;		
    }

    void OnClick()
    {
        ToggleRoomIconState();
    }

    private void ToggleRoomIconState()
    {		
        // The state is flipped first so listeners read the new value from PlayerData.
        PlayerData.ToggleRoomIdicatorState();

        // Notify listeners about state change, since event is no longer fired when indicators are enabled directly form GlobalSettings-object.
        if (RoomIconStateChanged != null) RoomIconStateChanged();
    }
}
