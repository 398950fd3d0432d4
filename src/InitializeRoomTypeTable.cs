/*
 * Fills this UITable with one prefab item per room area of a chosen functional type. Enabling the
 * object clears all children. SetItems clears them again, instantiates the type's prefab once per
 * area, and sits each item under this transform at unit scale and zero local position. It then
 * sets each item's RoomTypeItem area, requests a table layout and pushes the items to z = -5.
 */
using UnityEngine;

public class InitializeRoomTypeTable : MonoBehaviour {
	public GameObject WorkItem;
	public GameObject RecreationItem;
	public GameObject FacilitiesItem;
	public GameObject TrainingItem;
	public GameObject CommonItem;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Runs on each enable, so the table starts empty until SetItems fills it.
	/// </summary>
	void OnEnable() {
		DestroyAllItems();
	}

	void DestroyAllItems() {
		// Destroy only marks objects for removal at the end of the frame, so the loop can walk the
		// children while destroying them.
		foreach (Transform child in this.transform) {
			Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// For example, Work makes two items from WorkItem (Office, MaintenanceRoom), Training makes
	/// three from TrainingItem, and Common makes none, which leaves the table empty.
	/// </summary>
	void SetItems(StationRoom.RoomFunctionalType roomType) {
		DestroyAllItems();
		switch(roomType) {
		case StationRoom.RoomFunctionalType.Common : 
			// Not used currently
			break;
		case StationRoom.RoomFunctionalType.Facilities : 
			GameObject bathroomItem = Instantiate(FacilitiesItem) as GameObject;
			GameObject lavatoryItem = Instantiate(FacilitiesItem) as GameObject;
			GameObject canteenItem = Instantiate(FacilitiesItem) as GameObject;
			SetItemDimentions(bathroomItem);
			SetItemDimentions(lavatoryItem);
			SetItemDimentions(canteenItem);
			// Each prefab needs a RoomTypeItem on its root; otherwise GetComponent returns null
			// and this assignment throws.
			bathroomItem.transform.GetComponent<RoomTypeItem>().roomType = StationRoom.Area.Lavatory;
			lavatoryItem.transform.GetComponent<RoomTypeItem>().roomType = StationRoom.Area.Bathroom;
			canteenItem.transform.GetComponent<RoomTypeItem>().roomType = StationRoom.Area.Canteen;
			break;
		case StationRoom.RoomFunctionalType.Recreation : 
			GameObject dormitoryItem = Instantiate(RecreationItem) as GameObject;
			GameObject staffRoomItem = Instantiate(RecreationItem) as GameObject;
			SetItemDimentions(dormitoryItem);
			SetItemDimentions(staffRoomItem);
			dormitoryItem.transform.GetComponent<RoomTypeItem>().roomType = StationRoom.Area.Dormitory;
			staffRoomItem.transform.GetComponent<RoomTypeItem>().roomType = StationRoom.Area.StaffRoom;
			break;
		case StationRoom.RoomFunctionalType.Training : 
			GameObject lectureRoomItem = Instantiate(TrainingItem) as GameObject;
			GameObject gymItem = Instantiate(TrainingItem) as GameObject;
			GameObject fireDenartmentMuseumItem = Instantiate(TrainingItem) as GameObject;
			SetItemDimentions(lectureRoomItem);
			SetItemDimentions(gymItem);
			SetItemDimentions(fireDenartmentMuseumItem);
			lectureRoomItem.transform.GetComponent<RoomTypeItem>().roomType = StationRoom.Area.LectureRoom;
			gymItem.transform.GetComponent<RoomTypeItem>().roomType = StationRoom.Area.Gym;
			fireDenartmentMuseumItem.transform.GetComponent<RoomTypeItem>().roomType = StationRoom.Area.FireDepartmentMuseum;
			break;
		case StationRoom.RoomFunctionalType.Work : 
			GameObject officeItem = Instantiate(WorkItem) as GameObject;
			GameObject maintenanceRoomItem = Instantiate(WorkItem) as GameObject;
			SetItemDimentions(officeItem);
			SetItemDimentions(maintenanceRoomItem);
			officeItem.transform.GetComponent<RoomTypeItem>().roomType = StationRoom.Area.Office;
			maintenanceRoomItem.transform.GetComponent<RoomTypeItem>().roomType = StationRoom.Area.MaintenanceRoom;
			break;
		}
		// Call UITable repositionNow method 
		RepositionTable();
	}

	void SetItemDimentions(GameObject item) {
		// Changing the parent keeps the world transform and rewrites the local values, so scale
		// and position are reset afterwards to put the item at the table origin.
		item.transform.parent = this.transform;
		item.transform.localScale = Vector3.one;
		item.transform.localPosition = Vector3.zero;
	}

	// Call this method after all items have been added to table
	void RepositionTable() {
		// The flag asks UITable for a layout; the loop then sets every child's local z to -5 and
		// keeps its x and y.
		this.GetComponent<UITable>().repositionNow = true;
		foreach (Transform child in this.transform) {
			Vector3 bookPosition = child.localPosition;
			bookPosition.z = -5;
			child.localPosition = bookPosition;
		}
	}
}
