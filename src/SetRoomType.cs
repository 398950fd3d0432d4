using UnityEngine;

public class SetRoomType : MonoBehaviour {

	/// <summary>
	/// Applies the type chosen in ManagementModeManager to its selected room, then clears both
	/// choices.
	/// </summary>
	void OnClick() {
		// Find AssetManager
		GameObject ass = GameObject.Find("AssetManager");
		// Find the StationRoom component and the ManagementModeManager component
		ManagementModeManager station = ass.GetComponent<ManagementModeManager>();
		StationRoom room = station.SelectedRoom; 
		
		// The current type of room to station 
		room.CurrentArea = station.RoomType;
		
		// Remove the temp information about the room and room type
		station.RoomType = StationRoom.Area.NotAssigned;
		station.SelectedRoom = null;
		
		// Find the window and hide it
		GameObject window = GameObject.FindGameObjectWithTag("window");
		NGUITools.SetActive(window, false);
	}
}
