using UnityEngine;

/// <summary>
/// Lists hired characters in a UIGrid; unlike the table lists it has no hire or manage mode.
/// </summary>
public class InstantiatePersonnelScrollItems : MonoBehaviour {
	
	// Is UITable enabled, used to wait UITable to become enabled before instatiating items
	private bool _isEnabled;
	public GameObject personPrefab;


	// Selected personnel
	private Character _selectedCharacter;
	public Character SelectedCharacter {
		get {
			return _selectedCharacter;
		}
		set {
			_selectedCharacter = value;
		}
	}
	
	void OnEnable() {
		_isEnabled = true;
	}

	/// <summary>
	/// The first Update after enabling does the rebuild and the reposition, and only once per
	/// enable.
	/// </summary>
	void Update() {
		if (_isEnabled) {
			// Call method below to instatiate items
			ReInstantiatePersonnelItems();
			// Do this only once
			_isEnabled = false;
		}
	}
	
	
	/// <summary>
	/// Membership in PlayersCharacters filters AllCharachters, which keeps that list's order.
	/// </summary>
	void InstantiateHiredPersonnel() {
			foreach (Character item in AssetController.Instance.AllCharachters) {
				if (AssetController.Instance.PlayersCharacters.Contains(item)) {
					GameObject personnelItem = Instantiate(personPrefab) as GameObject;
					personnelItem.transform.parent = gameObject.transform;
					personnelItem.GetComponent<PersonnelItem>().SetCharacter(item);
					personnelItem.transform.localScale = new Vector3(1,1,1);
				}
			}

		}
	
	// This method setups position of the items in UITable
	void RepositionItemsInTable() {
		gameObject.GetComponent<UIGrid>().repositionNow = true;
		// Move items behind the file
		GameObject[] personel = GameObject.FindGameObjectsWithTag("personnelItem");
		foreach (GameObject p in personel) {
			Vector3 bookPosition = p.transform.localPosition;
			bookPosition.z = -1;
			p.transform.localPosition = bookPosition;
		}
	}
	
	
	/// <summary>
	/// This removes every personnelItem in the scene, including items that belong to other lists.
	/// </summary>
	void DestroyAllPersonnelItems() {
		GameObject[] vehicleObjects = GameObject.FindGameObjectsWithTag("personnelItem");
		foreach(GameObject obj in vehicleObjects) { 
			Debug.Log("Item " + obj.name + " tuhottu"); 
			Destroy(obj);
		}
	}
	
	
	// Calling this method re-instantiates the personnel items in UIGrid
	// Destroys old ones and creates new ones.
	public void ReInstantiatePersonnelItems() {
		DestroyAllPersonnelItems();
		InstantiateHiredPersonnel();
		RepositionItemsInTable();
	}
	
}
