using UnityEngine;

//This script initializes RoomIcon, which is in charge of showing room icons in gameplay.
//Should be attached to prefabs that have station rooms.

public class AddRoomIcon : MonoBehaviour {
	
	public GameObject iconPrefab;
	private RoomIcon roomIcon;
	
	void Start(){
		if(iconPrefab != null){
			//instantiate room icon
			GameObject icon = Instantiate(iconPrefab) as GameObject;

			//set parent object and position
			Transform iconTransform = icon.transform;
			// Parented under the shared floating room icon root rather than under the room itself.
			iconTransform.parent = GUIHelper.Instance.FloatingRoomIconParent;
			iconTransform.position = Vector3.zero;
			iconTransform.localRotation = Quaternion.identity;
			iconTransform.localScale = Vector3.one;
			
			//set target room
			roomIcon = iconTransform.GetComponent<RoomIcon>();
			if(roomIcon != null){
				// Room becomes null when this object has no StationRoom.
				roomIcon.Room = GetComponent<StationRoom>();
			}
			
		}
	}


}
