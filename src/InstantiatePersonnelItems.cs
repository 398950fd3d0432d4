using UnityEngine;

/// <summary>
/// Lists characters for hiring or for management, as chosen by state, as children of this UITable.
/// </summary>
public class InstantiatePersonnelItems : MonoBehaviour {
	
	// Is UITable enabled, used to wait UITable to become enabled before instatiating items
	private bool _isEnabled;
	// Is UITable repositioning made
	private bool _needRepositioning;
	// Shall image show up
	public bool showPictures;

	public State state;
	public GameObject personPrefab;
	public enum State { Hire, Manage }

	public GameObject parentForChildObjects;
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

	/// <summary>
	/// Building is deferred to Update so the items are created while the table is active.
	/// </summary>
	void OnEnable() {
		_isEnabled = true;
		_needRepositioning = true;

		// Without an earlier choice, the first player character is selected so that a details view
		// is open.
		if (_selectedCharacter == null && AssetController.Instance.GetAllPlayerCharacters().Length > 0) {
			_selectedCharacter = AssetController.Instance.GetAllPlayerCharacters()[0]; 
		}
	}

	/// <summary>
	/// Rebuild runs before reposition in the same frame; the rebuild sets _needRepositioning again.
	/// </summary>
	void Update() {
		if (_isEnabled) {
			ReInstantiatePersonnelItems();
			_isEnabled = false;
		}
		
		if (_needRepositioning) {
			RepositionItemsInTable();
			_needRepositioning = false;
		}
	}

	void DestroyAllPersonnelItems() {
		// This finds every object tagged personnelItem in the scene, including those of other
		// lists.
		GameObject[] agentObjects = GameObject.FindGameObjectsWithTag("personnelItem");
		foreach(GameObject obj in agentObjects) { 
			obj.transform.parent = null;
			Destroy(obj);
		}
	}

	void InstantiatePersonnelAvailableToHire() {
		// AllCharachters decides the order; Hire lists those not employed and Manage those
		// employed.
		foreach (Character item in AssetController.Instance.AllCharachters) {
			if (state == State.Hire) {
				if (!AssetController.Instance.PlayersCharacters.Contains(item)) {
					GameObject personnelItem = Instantiate(personPrefab) as GameObject;
					personnelItem.GetComponent<PersonnelItem>().ShowPicture = this.showPictures;
					personnelItem.transform.parent = gameObject.transform;
					personnelItem.GetComponent<PersonnelItem>().SetCharacter(item);
					personnelItem.transform.localScale = new Vector3(1,1,1);
				}
			} else if (state == State.Manage) {
				if (AssetController.Instance.PlayersCharacters.Contains(item)) {
					GameObject personnelItem = Instantiate(personPrefab) as GameObject;
					// Only managed items are renamed, to first name plus last name with no space
					// between.
					personnelItem.name = item.FirstName + item.LastName;
					personnelItem.GetComponent<PersonnelItem>().ShowPicture = this.showPictures;
					personnelItem.transform.parent = gameObject.transform;
					personnelItem.GetComponent<PersonnelItem>().SetCharacter(item);
					personnelItem.transform.localScale = new Vector3(1,1,1);
					// Methods for child objects that are instantiated on click
					personnelItem.GetComponent<PersonnelItem>().SetParent(parentForChildObjects);

					// Setup rank icon images
					Transform rankIconTr = personnelItem.transform.FindByName("RankIcon");
					// The rank icon is optional in the prefab; without it no rank picture is
					// built.
					if (rankIconTr != null) {
						GUIHelper.Instance.CreateRankMenuPicture(item.GetRankLevel(), rankIconTr.gameObject);
					}
				}
			}
		}		

		_needRepositioning = true;
	}

	// This method setups position of the items in UITable
	// Add the Z value to move personnel items behind the vehicle objects
	void RepositionItemsInTable() {
		// The tagged items are found scene-wide, so items outside this table also get z = -1.
		gameObject.GetComponent<UITable>().repositionNow = true;
		// Move items behind the file
		GameObject[] personnel = GameObject.FindGameObjectsWithTag("personnelItem");
		foreach (GameObject vehicleObj in personnel) {
			Vector3 bookPosition = vehicleObj.transform.localPosition;
			bookPosition.z = -1;
			vehicleObj.transform.localPosition = bookPosition;
		}
		// Select item
		SelectItem();
	}

	// Method selects the correct UI item
	private void SelectItem() {
		// The first item whose character matches is shown; a null selection matches nothing.
		foreach(Transform item in gameObject.transform) {
			if (item.gameObject != gameObject) {
				PersonnelItem p = item.GetComponent<PersonnelItem>();
				if (p && p.Character == _selectedCharacter) {
					p.ShowDetails();
					break;
				}
			}
		}		
	}

	
	// Calling this method re-instantiates the personnel items in UITable
	// Destroys old ones and creates new ones.
	public void ReInstantiatePersonnelItems() {
		DestroyAllPersonnelItems();
		InstantiatePersonnelAvailableToHire();
	}

	// Will be called when employment status is changed (character fired/hired)
	private void UpdateCharacterAssignment(Character character) {
		foreach (Transform item in transform) {
			PersonnelItem p = item.GetComponent<PersonnelItem>();
			if (p != null && p.Character == character) {
				p.UpdateCharacterAssignment();
			}
		}
	}
}
