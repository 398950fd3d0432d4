/*
 * Builds and runs the hiring screen. On enable it fills a firefighter table and a paramedic table
 * with the characters the recruitment pool can hire, and a vehicle table with its available
 * vehicles. Each table is laid out as a grid sorted by name, and on disable every created item is
 * destroyed. Clicking an item sets SelectedCharacter or SelectedVehicle, whose setters move the
 * highlight and slide in the details background; then a new details prefab is instantiated in the
 * right column at the hire panel's position. Characters and vehicles share one details panel, and
 * ContentChanged or a rebuild clears the selection and highlights.
 */
using UnityEngine;
using System.Collections.Generic;
/**
 * Menu for recruiting new characters and buying vehicles.
 * Has tables for firefighters, paramedics and vehicles.
 * Clicking an item selects it and opens its details panel.
 * */
public class RecruitmentMenu : ManagementModeMenu 
{
	/// <summary>
	/// Chooses which selection, character or vehicle, SetSelectionIndicator and ContentChanged act
	/// on.
	/// </summary>
	public enum RecruitmentType  {
		Character = 0,
		Vehicle = 1
	};

	public GameObject firefighterTable; // GameObject to which firefighters are instantiated
	public GameObject paramedicTable;	
	public GameObject vehicleTable; // GameObject to which vehicles are instantiated

	public GameObject characterItemPrefab;	
	public GameObject characterDetailsPrefab;
	public GameObject vehicleItemPrefab;	
	public GameObject vehicleDetailsPrefab;
	public GameObject closeButton; // X, clicking will close menu

	/// <summary>
	/// Parent for the details panel that a click instantiates.
	/// </summary>
	public GameObject rightColumn;

	public UILabel firemanLabel;
	public UILabel paramedicLabel;
	public UILabel vehicleLabel;
	
	public UILabel firemanAvailable;
	public UILabel paramedicsAvailable;

	/// <summary>
	/// Number of grid columns used by RepositionTable; with the default 3, index 4 lands in column
	/// 1 of row 1.
	/// </summary>
	public int itemsOnRow = 3;
	public float xPadding = 5f;
	public float yPadding = 5f;

	/// <summary>
	/// Holds the items of both the firefighter and paramedic tables, so highlighting and
	/// destruction cover both tables.
	/// </summary>
	private List<GameObject> _characterTableItems;
	private List<GameObject> _vehicleTableItems;
	/// <summary>
	/// The one details panel that is currently alive; opening, clearing or changing content
	/// destroys the previous instance first.
	/// </summary>
	private GameObject _detailsPanel;

	public GameObject detailsBackground;
	public GameObject hirePanel;
	/// <summary>
	/// Slides the details background in and out; it is fetched from detailsBackground in Awake.
	/// </summary>
	private PanelToggleTweener _detailsTween;

	private Character _selectedCharacter;
	/// <summary>
	/// Assigning through this property, unlike writing the field, recomputes highlights and shows
	/// the details background; assigning null destroys the details panel instead.
	/// </summary>
	public Character SelectedCharacter {
		get {
			return _selectedCharacter;
		}
		set {
			_selectedCharacter = value;
			SetSelectionIndicator(RecruitmentType.Character);
		}
	}

	/// <summary>
	/// Works the same as SelectedCharacter, but for the vehicle table.
	/// </summary>
	private Vehicle _selectedVehicle;
	public Vehicle SelectedVehicle {
		get {
			return _selectedVehicle;
		}
		set {
			_selectedVehicle = value;
			SetSelectionIndicator(RecruitmentType.Vehicle);
		}
	}

	void Awake () 
	{
		// The lists are created before the field check, so the destroy methods never iterate a
		// null list even when Awake returns early.
		_characterTableItems = new List<GameObject>();
		_vehicleTableItems = new List<GameObject>();

		if(!CheckAllPublicFields()) {
			Debug.LogError("Some of the public fields are null! Drag correct objects to this script in Unity.");
			return;
		}

		firemanLabel.text = Language.Get("MM_REKRY_FIREFIGHTERS");
		paramedicLabel.text = Language.Get("MM_REKRY_PARAMEDICS");
		vehicleLabel.text = Language.Get("MM_VEHICLESHOP_HEADLINE");
		firemanAvailable.text = Language.Get("MM_NOFIREMEN_AVAILABLE");
		paramedicsAvailable.text = Language.Get("MM_NO_PARAMEDICS_AVAILABLE");

		// Refreshes the "none available" labels now; PopulateTables refreshes them again on each
		// enable.
		CheckFiremenAvailability();
		CheckParamedicAvailability();

		// detailsBackground must carry a PanelToggleTweener; the background starts hidden until
		// something is selected.
		_detailsTween = detailsBackground.GetComponent<PanelToggleTweener>();
		_detailsTween.HidePanel();

		UIEventListener.Get(closeButton).onClick += CloseMenu;
	}

	/// <summary>
	/// Deactivating the menu object runs OnDisable, which destroys all table items and hides the
	/// details.
	/// </summary>
	private void CloseMenu(GameObject go) {
		NGUITools.SetActive(gameObject, false);
	}

	/// <summary>
	/// If the given type has no selection, only the details panel is destroyed. Otherwise that
	/// type's highlights are recomputed and the background is shown. The other type's highlights
	/// are left as they are.
	/// </summary>
	private void SetSelectionIndicator(RecruitmentType type = RecruitmentType.Character) {
		if(IsNothingSelected(type)) {
			if(_detailsPanel != null) {
				Destroy (_detailsPanel);
				_detailsPanel = null;
			}
		}
		// Set high light to characters
		else if(type == RecruitmentType.Character) {
			SetCharacterHighLight();

			_detailsTween.ShowPanel();
		}
		// Set high light to vehicles
		else if(type == RecruitmentType.Vehicle) {
			SetVehicleHighLight();
			_detailsTween.ShowPanel();
		}
	}

	/// <summary>
	/// Turns on the child named "highlight" only on the item whose card holds the selected
	/// character, and turns it off on every other item. Items with no card or no such child are
	/// skipped.
	/// </summary>
	void SetCharacterHighLight() {
		foreach(GameObject item in _characterTableItems) {
			SelectedCharacterCard card = item.GetComponentInChildren<SelectedCharacterCard>();
			if(card != null) {
				bool showHighlight = _selectedCharacter == card.CurrentCharacter;
				Transform highlight = item.transform.FindByName("highlight");
				if(highlight != null) {
					NGUITools.SetActive(highlight.gameObject, showHighlight);
				}
			}
		}
	}

	void SetVehicleHighLight() {
		foreach(GameObject item in _vehicleTableItems) {
			SelectedVehicleCard card = item.GetComponentInChildren<SelectedVehicleCard>();
			if(card != null) {
				bool showHighlight = _selectedVehicle == card.CurrentVehicle;
				Transform highlight = item.transform.FindByName("highlight");
				if(highlight != null) {
					NGUITools.SetActive(highlight.gameObject, showHighlight);
				}
			}
		}
	}

	/// <summary>
	/// Only the requested type is checked, so a selected vehicle still counts as nothing selected
	/// when asked about Character.
	/// </summary>
	bool IsNothingSelected(RecruitmentType type) {
		return (type == RecruitmentType.Character && _selectedCharacter == null) ||
			(type == RecruitmentType.Vehicle && _selectedVehicle == null);
	}

	/// <summary>
	/// Drops the details panel, hides the details background, and clears both selections and all
	/// highlights. The 3D view is hidden only for the Character type.
	/// </summary>
	public void ContentChanged(RecruitmentType type) {
		if(_detailsPanel != null) {
			Destroy(_detailsPanel);
			_detailsPanel = null;
		}
		Debug.LogWarning("Content changed!");
		// Hide 3D view
		if(type == RecruitmentType.Character) {
			NGUITools.SetActive(ManagementModeGUIManager.Instance.view3D, false);
		}
		// Hide detailspanel
		if(_detailsTween != null) {
			_detailsTween.HidePanel();
		}

		SetAllHighLightsOff();
	}

	/// <summary>
	/// Writes the backing fields directly instead of the properties, so SetSelectionIndicator does
	/// not run and the details panel is not touched here.
	/// </summary>
	private void SetAllHighLightsOff() {
		_selectedCharacter = null;
		if(_characterTableItems != null) {
			foreach(GameObject item in _characterTableItems) {
				SelectedCharacterCard card = item.GetComponentInChildren<SelectedCharacterCard>();
				if(card != null) {
					Transform highlight = item.transform.FindByName("highlight");
					if(highlight != null) {
						NGUITools.SetActive(highlight.gameObject, false);
					}
				}
			}
		}

		_selectedVehicle = null;
		if(_vehicleTableItems != null) {
			foreach(GameObject item in _vehicleTableItems) {
				SelectedVehicleCard card = item.GetComponentInChildren<SelectedVehicleCard>();
				if(card != null) {
					Transform highlight = item.transform.FindByName("highlight");
					if(highlight != null) {
						NGUITools.SetActive(highlight.gameObject, false);
					}
				}
			}
		}
	}

	/// <summary>
	/// The two availability labels are tested through Unity's implicit bool conversion, which is
	/// false for null or destroyed objects.
	/// </summary>
	private bool CheckAllPublicFields() {
		return firefighterTable != null && paramedicTable != null && vehicleTable != null &&
			characterItemPrefab != null && characterDetailsPrefab != null  &&
				vehicleItemPrefab != null && vehicleDetailsPrefab != null  &&
				rightColumn != null && firemanLabel != null && paramedicLabel != null && vehicleLabel != null &&
				closeButton != null && firemanAvailable && paramedicsAvailable && 
				hirePanel != null && detailsBackground != null;
	}

	/// <summary>
	/// The tables are rebuilt on every enable, so they show the pool as it is each time the menu
	/// opens.
	/// </summary>
	void OnEnable () 
	{
		PopulateTables();
		PopulateVehicleTable();
	}

	public void SelectFirst(RecruitmentType type = RecruitmentType.Character) {
	}

	/// <summary>
	/// Hides the 3D view, then destroys all items (Unity removes them at the end of the frame),
	/// then hides the details background.
	/// </summary>
	void OnDisable()
	{ 
		NGUITools.SetActive(ManagementModeGUIManager.Instance.view3D, false);
		DestroyTableItems();
		DestroyVehicleTableItems();
		
		if(_detailsTween != null) {
			_detailsTween.HidePanel();
		}
	}

	/// <summary>
	/// Destroys and recreates both character tables; the vehicle table is not touched.
	/// </summary>
	public void RepopulateTables() {
		DestroyTableItems();
		PopulateTables();
	}

	public void RepopulateVehicleTable() {
		DestroyVehicleTableItems();
		PopulateVehicleTable();
	}

	/// <summary>
	/// Both character tables add into the shared _characterTableItems list. The selection is then
	/// cleared, so no highlight from before the rebuild survives.
	/// </summary>
	private void PopulateTables() {
		PopulateCharacterTable(firefighterTable, RecruitmentPool.Instance.GetFiremenAvailableForHiring());
		PopulateCharacterTable(paramedicTable, RecruitmentPool.Instance.GetParamedicsAvailableForHiring());
		SelectFirst(RecruitmentType.Character);
		CheckFiremenAvailability();
		CheckParamedicAvailability();

		SetAllHighLightsOff();
	}

	/// <summary>
	/// Shows the "no firefighters" label only when the pool returns an empty list.
	/// </summary>
	private void CheckFiremenAvailability() {
		bool show = false;
		if(RecruitmentPool.Instance.GetFiremenAvailableForHiring().Count == 0) {
			show = true;
		}

		NGUITools.SetActive(firemanAvailable.gameObject, show);
	}

	private void CheckParamedicAvailability() {
		bool show = false;
		if(RecruitmentPool.Instance.GetParamedicsAvailableForHiring().Count == 0) {
			show = true;
		}
		NGUITools.SetActive(paramedicsAvailable.gameObject, show);
	}

	/**
	 * table parameter tells in which table character will be instantiated.
	 **/
	private void PopulateCharacterTable(GameObject table, List<Character> characterList) {
		//table items size
		Vector2 itemSize = Vector2.zero;
		// Height of the tallest label across all items; it is added to the item height so rows do
		// not overlap the labels.
		float highestLabelSpace = 0f;

		// A list for this table only, so each table is sorted and positioned on its own while
		// _characterTableItems collects items from both.
		List<GameObject> items = new List<GameObject>();
		int index = 0;

		foreach(Character character in characterList) {
			// Create item
			GameObject item = Instantiate(characterItemPrefab) as GameObject;
			// This name is the sort key in RepositionTable, so items are ordered by last name
			// followed directly by first name, with no separator.
			item.name = character.LastName + character.FirstName;
			item.transform.parent = table.transform;
			item.transform.localScale = Vector3.one;
			
			// Get scripts and set vars
			SelectedCharacterCard itemCard = item.GetComponent<SelectedCharacterCard>();
			if(itemCard == null) {
				Debug.LogError("characterItem-prefab doesn't contain script SelectedCharacterCard.");
				Destroy(item);
				continue;
			}
			itemCard.CurrentCharacter = character;
			_characterTableItems.Add(item); // Save reference to created item.

			// index advances only for items that passed the card check, so the size comes from the
			// first valid item. If that item has no UISprite, the size stays zero.
			if(index++ == 0) {
				// Get table item size.
				UISprite itemSprite = item.GetComponentInChildren<UISprite>();
				if(itemSprite != null) {
					itemSize = GUIHelper.Instance.CalculateSpriteSize(itemSprite);
				}
			}
			// save height of the tallest label space.
			UILabel label = item.GetComponentInChildren<UILabel>();
			if(label != null) {
				// Label height in the item's space: the label's relative height times its y scale.
				float height = label.relativeSize.y * label.transform.localScale.y;
				if(height > highestLabelSpace) {
					highestLabelSpace = height;
				}
			}

			items.Add(item);

			// For showing details.
			UIEventListener.Get(item).onClick += OnClickShowDetails;
		}

		// Add label space size to y component of itemSize.
		itemSize.y += highestLabelSpace;

		// Sorting reorders this local list only, not _characterTableItems.
		RepositionTable(items, itemSize);
	}

	/// <summary>
	/// Sorts the items by name in place, then places them row by row. With itemsOnRow 3, index 4
	/// gets x = 1*(itemSize.x+xPadding) and y = -1*(itemSize.y+yPadding). Rows grow downward, and
	/// every item gets z = -1.
	/// </summary>
	private void RepositionTable(List<GameObject> items, Vector2 itemSize) {
		int index = 0;
		items.Sort(delegate(GameObject x, GameObject y) {
			return string.Compare(x.name, y.name);
		});
		foreach(GameObject item in items) {
			// Set x and y position for each item.
			float posX = (index % itemsOnRow) * (itemSize.x + xPadding);
			float posY = (index / itemsOnRow) * (itemSize.y + yPadding);
			float posZ = -1f;
			Vector3 pos = new Vector3(posX, -posY, posZ);
			item.transform.localPosition = pos;
			index++;
		}
	}

	/// <summary>
	/// Follows the same steps as PopulateCharacterTable for a single table, but sorts and positions
	/// the shared _vehicleTableItems list directly.
	/// </summary>
	private void PopulateVehicleTable() {
		bool first = true;
		float highestLabelSpace = 0f;
		Vector2 itemSize = Vector2.zero;

		foreach(Vehicle vehicle in RecruitmentPool.Instance.availableVehicles) {
			// Support units never get an item.
			if(vehicle.IsSupportUnit) {
				// Do not include support units.
				continue;
			}
			// Create item
			GameObject item = Instantiate(vehicleItemPrefab) as GameObject;
			item.name = vehicle.Name;
			item.transform.parent = vehicleTable.transform;
			item.transform.localScale = Vector3.one;
			
			// Get scripts and set vars
			SelectedVehicleCard itemCard = item.GetComponent<SelectedVehicleCard>();
			if(itemCard == null) {
				Debug.LogError("vehicleItem-prefab doesn't contain script SelectedVehcleCard. " +
				               "Make sure you are using correct prefab.");
				Destroy(item);
				continue;
			}
			// The card is checked before this, so the size comes from the first vehicle whose item
			// has a SelectedVehicleCard.
			if(first) {
				first = false;
				// Get table item size.
				UISprite itemSprite = item.GetComponentInChildren<UISprite>();
				if(itemSprite != null) {
					itemSize = GUIHelper.Instance.CalculateSpriteSize(itemSprite);
				}
			}
			// save height of the tallest label space.
			UILabel label = item.GetComponentInChildren<UILabel>();
			if(label != null) {
				float height = label.relativeSize.y * label.transform.localScale.y;
				if(height > highestLabelSpace) {
					highestLabelSpace = height;
				}
			}
			
			itemCard.CurrentVehicle = vehicle;
			_vehicleTableItems.Add(item); // Save reference to created item.
			
			// For showing details.
			UIEventListener.Get(item).onClick += OnClickShowVehicleDetails;
		}
		// Add label space size to y component of itemSize.
		itemSize.y += highestLabelSpace;
		
		RepositionTable(_vehicleTableItems, itemSize);
	}

	/// <summary>
	/// Unlike the character click, this also marks the card as seen and turns on the 3D view before
	/// opening the panel.
	/// </summary>
	void OnClickShowVehicleDetails(GameObject go) {
		SelectedVehicleCard card = go.GetComponent<SelectedVehicleCard>();
		if(card == null) {
			Debug.LogError("No SelectedVehicleCard-script found.");
			return;
		}
		Vehicle vehicle = card.CurrentVehicle;
		// Goes through the property setter, which highlights this vehicle and shows the details
		// background.
		SelectedVehicle = vehicle;
		
		card.SetVehicleSeen();

		NGUITools.SetActive(ManagementModeGUIManager.Instance.view3D, true);
		
		OpenVehicleDetailsPanel(vehicle);
	}

	/// <summary>
	/// Replaces any existing details panel with a vehicleDetailsPrefab instance placed at
	/// hirePanel's local position with z forced to 0, then hands it the vehicle. If the prefab has
	/// no PurchaseDetails, the instance is logged and destroyed.
	/// </summary>
	private void OpenVehicleDetailsPanel(Vehicle vehicle) {
		// Destroy previous details objects
		if(_detailsPanel != null) {
			Destroy (_detailsPanel);
			_detailsPanel = null;
		}

		// Show details panel
		_detailsPanel = Instantiate(vehicleDetailsPrefab) as GameObject;
		_detailsPanel.transform.parent = rightColumn.transform;
		_detailsPanel.transform.localScale = Vector3.one;
		Vector3 position = hirePanel.transform.localPosition;
		position.z = 0f;
		_detailsPanel.transform.localPosition = position;
		
		PurchaseDetails details = _detailsPanel.GetComponent<PurchaseDetails>();
		if(details == null) {
			Debug.LogError("No PurchaseDetails-script found from vehicleDetailsPrefab. " +
				"Make sure you are using correct prefab.");
			Destroy(_detailsPanel);
			return;
		}
		details.CurrentVehicle = vehicle;
	}

	/// <summary>
	/// A card whose character is null clears the selection and leaves no details panel open.
	/// </summary>
	void OnClickShowDetails(GameObject go) {
		// Get reference to clicked character.
		SelectedCharacterCard card = go.GetComponent<SelectedCharacterCard>();
		if(card == null) {
			Debug.LogError("No SelectedCharacterCard-script found.");
			return;
		}
		Character character = card.CurrentCharacter;

		SelectedCharacter = character;

		OpenCharacterDetailsPanel(character);
	}

	/// <summary>
	/// Works like OpenVehicleDetailsPanel, but uses characterDetailsPrefab and RecruitmentDetails,
	/// and also gives the details a reference to this menu through Menu.
	/// </summary>
	void OpenCharacterDetailsPanel(Character character) {
		// Destroy previous details objects
		if(_detailsPanel != null) {
			Destroy (_detailsPanel);
			_detailsPanel = null;
		}
		if(character == null) {
			return;
		}

		// Show details panel
		_detailsPanel = Instantiate(characterDetailsPrefab) as GameObject;
		_detailsPanel.transform.parent = rightColumn.transform;
		_detailsPanel.transform.localScale = Vector3.one;
		Vector3 position = hirePanel.transform.localPosition;
		position.z = 0f;
		_detailsPanel.transform.localPosition = position;

		RecruitmentDetails details = _detailsPanel.GetComponent<RecruitmentDetails>();
		if(details == null) {
			Debug.LogError("No RecruitmentDetails-script found from characterDetailsPrefab. " +
				"Make sure you are using correct prefab.");
			Destroy(_detailsPanel);
			return;
		}

		details.CurrentCharacter = character;
		details.Menu = this;
	}

	private Character GetSelectedCharacter() {
		if(_characterTableItems == null || _characterTableItems.Count == 0) {
			return null;
		}
		GameObject firstItem = _characterTableItems[0];
		SelectedCharacterCard card = firstItem.GetComponent<SelectedCharacterCard>();
		if(card == null) {
			return null;
		}
		return card.CurrentCharacter;
	}

	private Vehicle GetSelectedVehicle() {
		if(_vehicleTableItems == null || _vehicleTableItems.Count == 0) {
			return null;
		}
		GameObject firstItem = _vehicleTableItems[0];
		SelectedVehicleCard card = firstItem.GetComponent<SelectedVehicleCard>();
		if(card == null) {
			return null;
		}
		return card.CurrentVehicle;
	}
	
	/// <summary>
	/// Destroys every item of both character tables and empties the list; runs on disable and
	/// before repopulating.
	/// </summary>
	private void DestroyTableItems() {
		foreach(GameObject item in _characterTableItems) {
			Destroy (item);
		}
		_characterTableItems.Clear();
	}

	private void DestroyVehicleTableItems() {
		foreach(GameObject item in _vehicleTableItems) {
			Destroy (item);
		}
		_vehicleTableItems.Clear();
	}
}
