using UnityEngine;

/// <summary>
/// A roster variant without selection; managed cards wire their click to OnClickInstantiatePrefab.
/// </summary>
public class InstantiateRosterCards : MonoBehaviour {
	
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
	
	void OnEnable() {
		_isEnabled = true;
		_needRepositioning = true;
	}
	
	/// <summary>
	/// Reposition runs in the frame of the rebuild, because the build sets the flag again.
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
		// The tag search is scene-wide, so cards in any other open list are destroyed too.
		GameObject[] agentObjects = GameObject.FindGameObjectsWithTag("personnelItem");
		foreach(GameObject obj in agentObjects) { 
			Debug.Log("PersonnelItem destroyed"); 
			Destroy(obj);
		}
	}
	
	void InstantiatePersonnelAvailableToHire() {
		Debug.Log("Instantiate available personnel");
		// Hire shows characters not yet employed, and Manage shows only those the player employs.
		foreach (Character item in AssetController.Instance.AllCharachters) {
			if (state == State.Hire) {
				if (!AssetController.Instance.PlayersCharacters.Contains(item)) {
					Debug.Log("PersonnelItem instantiated");
					GameObject personnelItem = Instantiate(personPrefab) as GameObject;
					personnelItem.GetComponent<PersonnelItem>().ShowPicture = this.showPictures;
					personnelItem.transform.parent = gameObject.transform;
					personnelItem.GetComponent<PersonnelItem>().SetCharacter(item);
					personnelItem.transform.localScale = new Vector3(1,1,1);
				}
			} else if (state == State.Manage) {
				if (AssetController.Instance.PlayersCharacters.Contains(item)) {
					GameObject personnelItem = Instantiate(personPrefab) as GameObject;
					personnelItem.GetComponent<PersonnelItem>().ShowPicture = this.showPictures;
					personnelItem.transform.parent = gameObject.transform;
					personnelItem.GetComponent<PersonnelItem>().SetCharacter(item);
					personnelItem.transform.localScale = new Vector3(1,1,1);
					// This requires the prefab to carry OnClickInstantiatePrefab in Manage mode,
					// or it throws.
					personnelItem.GetComponent<OnClickInstantiatePrefab>().SetParent(parentForChildObjects);
				}
			}
		}		
		
		_needRepositioning = true;
	}
	
	// This method setups position of the items in UITable
	// Add the Z value to move personnel items behind the vehicle objects
	void RepositionItemsInTable() {
		// The z change goes to all personnelItem objects in the scene, not only children here.
		gameObject.GetComponent<UITable>().repositionNow = true;
		// Move items behind the file
		GameObject[] personel = GameObject.FindGameObjectsWithTag("personnelItem");
		foreach (GameObject p in personel) {
			Vector3 bookPosition = p.transform.localPosition;
			bookPosition.z = -1;
			p.transform.localPosition = bookPosition;
		}
	}
	
	// Calling this method re-instantiates the personnel items in UITable
	// Destroys old ones and creates new ones.
	public void ReInstantiatePersonnelItems() {
		DestroyAllPersonnelItems();
		InstantiatePersonnelAvailableToHire();
	}
}
