using UnityEngine;

/// <summary>
/// Vehicle strip in a UIGrid; each item drags the grid itself rather than the item.
/// </summary>
public class InstantiateVehicleScrollItems : MonoBehaviour {
	
	// Is UITable enabled, used to wait UITable to become enabled before instatiating items
	private bool _isEnabled;
	public GameObject vehicleItemPrefab;
	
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
	}
	
	void Update() {
		if (_isEnabled) {
			ReInstantiateVehicleItems();
			_isEnabled = false;
		}
	}
	
	
	void InstantiateOwnedVehicles() {
			foreach (Vehicle item in AssetController.Instance.PlayersVehicles) {
					GameObject vehicleItem = Instantiate(vehicleItemPrefab) as GameObject;
					vehicleItem.transform.parent = gameObject.transform;
					vehicleItem.GetComponent<VehicleItem>().SetVehicle(item);
					vehicleItem.transform.localScale = new Vector3(1,1,1);
					// The prefab must carry a UIDragObject, or this line throws.
					vehicleItem.GetComponent<UIDragObject>().target = transform;
			}

	}
	
	// This method setups position of the items in UITable
	void RepositionItemsInTable() {
		// The z is set on every vehicleItem in the scene, including those of the table list.
		gameObject.GetComponent<UIGrid>().repositionNow = true;
		// Move items behind the file
		GameObject[] vehicles = GameObject.FindGameObjectsWithTag("vehicleItem");
		foreach (GameObject vehicleObj in vehicles) {
			Vector3 bookPosition = vehicleObj.transform.localPosition;
			bookPosition.z = -1;
			vehicleObj.transform.localPosition = bookPosition;
		}
	}
	
	
	void DestroyAllVehicleItems() {
		GameObject[] vehicleObjects = GameObject.FindGameObjectsWithTag("vehicleItem");
		foreach(GameObject obj in vehicleObjects) { 
			Destroy(obj);
		}
	}
	
	
	// Calling this method re-instantiates the vehicle items in UITable
	// Destroys old ones and creates new ones.
	public void ReInstantiateVehicleItems() {
		DestroyAllVehicleItems();
		InstantiateOwnedVehicles();
		RepositionItemsInTable();
	}
	
}
