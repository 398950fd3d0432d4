using UnityEngine;

/// <summary>
/// Lists owned vehicles; state is stored but not read when the items are built.
/// </summary>
public class InstantiateVehicleItems : MonoBehaviour {
	
	// Is UITable enabled, used to wait UITable to become enabled before instatiating items
	private bool _isEnabled;
	// Is UITable repositioning made
	private bool _needRepositioning;
	// Shall image show up
	public bool showPictures;

	public State state;
	public GameObject vehiclePrefab;
	public enum State { Hire, Manage }

	public GameObject parentForChildObjects;
	// Selected vehicle
	private Vehicle _selectedVehicle;
	public Vehicle SelectedVehicle {
		get {
			return _selectedVehicle;
		}
		set {
			_selectedVehicle = value;
		}
	}
	
	void OnEnable() {
		_isEnabled = true;
		_needRepositioning = true;
		
		// A null or empty PlayersVehicles leaves the selection unset, so no details open.
		if (_selectedVehicle == null && AssetController.Instance.PlayersVehicles != null 
		    && AssetController.Instance.PlayersVehicles.Count > 0) { 
			_selectedVehicle = AssetController.Instance.PlayersVehicles[0]; 
		}
	}
	
	void Update() {
		if (_isEnabled) {
			ReInstantiateVehicleItems();
			_isEnabled = false;
		}
		
		if (_needRepositioning) {
			RepositionItemsInTable();
			_needRepositioning = false;
		}
	}
	
	/// <summary>
	/// Every vehicleItem in the scene is destroyed, including those of the scroll list.
	/// </summary>
	void DestroyAllVehileItems() {
		GameObject[] vehicleObjects = GameObject.FindGameObjectsWithTag("vehicleItem");
		foreach(GameObject obj in vehicleObjects) { 
			obj.transform.parent = null;
			Destroy(obj);
		}
	}
	
	// Method insantiates the vehicles owned by the player
	void InstantiateVehiclesAvailable() {

			// Each item is named after its vehicle and routes child windows to
			// parentForChildObjects.
			foreach (Vehicle item in AssetController.Instance.PlayersVehicles) {
				GameObject vehicleItem = Instantiate(vehiclePrefab) as GameObject;
				vehicleItem.name = item.Name;
				vehicleItem.GetComponent<VehicleItem>().ShowPicture = this.showPictures;
				vehicleItem.transform.parent = gameObject.transform;
				vehicleItem.GetComponent<VehicleItem>().SetVehicle(item);
				vehicleItem.transform.localScale = new Vector3(1,1,1);
				vehicleItem.GetComponent<VehicleItem>().SetParent(parentForChildObjects);
			}
		
		_needRepositioning = true;

	}
	
	// This method setups position of the items in UITable
	// Add the Z value to move personnel items behind the vehicle objects
	void RepositionItemsInTable() {
		gameObject.GetComponent<UITable>().repositionNow = true;
		// Move items behind the file
		GameObject[] vehicles = GameObject.FindGameObjectsWithTag("vehicleItem");
		foreach (GameObject vehicleObj in vehicles) {
			Vector3 bookPosition = vehicleObj.transform.localPosition;
			bookPosition.z = -1;
			vehicleObj.transform.localPosition = bookPosition;
		}
		// Select item
		SelectItem();
	}

	// Method selects the correct UI item
	private void SelectItem() {
		// Selection matches by vehicle reference, and the first match opens its details.
		foreach(Transform item in gameObject.transform) {
			if (item.gameObject != gameObject) {
				VehicleItem p = item.GetComponent<VehicleItem>();
				if (p && p.Vehicle == _selectedVehicle) {
					p.ShowDetails();
					break;
				}
			}
		}		
	}
	
	
	public void ReInstantiateVehicleItems() {
		DestroyAllVehileItems();
		InstantiateVehiclesAvailable();
	}
	
	/// <summary>
	/// The loop finds the matching items but does not change them.
	/// </summary>
	private void UpdateVehicleStatus(Vehicle veh) {
		foreach (Transform item in transform) {
			VehicleItem p = item.GetComponent<VehicleItem>();
			if (p != null && p.Vehicle == veh) {
			}
		}
	}
}
