using UnityEngine;

public class SetSelectedItem : MonoBehaviour {

	public enum ItemType {
		PersonnelItem,
		VehicleItem
	}

	public ItemType type;
	
	void Start () {
	
	}

	/// <summary>
	/// Every enable clears the earlier selection and its highlights.
	/// </summary>
	void OnEnable () {
		DeselectAllItems ();
	}

	public void DeselectAllItems () {
		// Find all the items
		GameObject[] items = GameObject.FindGameObjectsWithTag (type.ToString ());
		
		foreach (GameObject i in items) {
			// The current script that selects or deselects the item
			if (type == ItemType.PersonnelItem) {
				i.GetComponent<PersonnelItem>().Selected = false;
			} else if (type == ItemType.VehicleItem) {
				i.GetComponent<VehicleItem>().Selected = false;
			}
			
			// Get the highlight and hide it
			Transform highl = i.transform.FindChild("Highlight");
			if (highl != null) {
				highl.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// This only refreshes highlights to match each item's Selected flag; it does not change any
	/// selection.
	/// </summary>
	public void SetItem () {
		// Find all the items
		GameObject[] items = GameObject.FindGameObjectsWithTag (type.ToString ());
		
		foreach (GameObject i in items) {
			// The current script that selects or deselects the item
			bool selected = false;
			if (type == ItemType.PersonnelItem) {
				selected = i.GetComponent<PersonnelItem>().Selected;
			} else if (type == ItemType.VehicleItem) {
				selected = i.GetComponent<VehicleItem>().Selected;
			}
			
			// Get the highlight and show it if the item is selected
			Transform highl = i.transform.FindChild("Highlight");
			if (highl != null) {
				highl.gameObject.SetActive(selected);
			}
		}
	}

	// Used with VehicleSelection
	public Vehicle GetSelectedVehicle () {
		// Find all the vehicle items
		GameObject[] items = GameObject.FindGameObjectsWithTag (type.ToString ());
		
		// Returns the first selected item found; the scene search order is not defined, so only
		// one item should be selected.
		foreach (GameObject i in items){

			// Get the script component VehicleItem from the vehicle item
			bool selected = i.GetComponent<VehicleItem>().Selected;

			// CHeck if the item is selected
			if (selected) {
				// Return the vehicle the item stores
				return i.GetComponent<VehicleItem>().Vehicle;
			}
		}
		// No item selected, return null
		return null;
	}

	// Used with PersonnelSelection
	public Character GetSelectedCharacter () {
		Debug.Log ("Fire3");
		// Find all the personnel items
		GameObject[] items = GameObject.FindGameObjectsWithTag (type.ToString ());
		Debug.Log ("Fire4");
		foreach (GameObject i in items) {
			Debug.Log ("Fire5");
			// Access to PersonnelItem-script and check if its selected
			bool selected = i.GetComponent<PersonnelItem>().Selected;

			// Check if item is selected
			if (selected) {
				// Return the character the selected item stores
				return i.GetComponent<PersonnelItem>().Character;
			}
		}
		// No item selected, return null
		return null;
	}
}
