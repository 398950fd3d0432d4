/*
 * Lists save slots as a vertical column of items under the child named "Content". Each enable
 * creates one item per slot, each disable destroys them, and a SaveGameDeleted event rebuilds the
 * list. In the Load state, an extra autosave item for slot 0 is added above the numbered slots 1
 * to Config.MaxNumberOfSaveSlots. Each item's label, saved-game flag and Id come from that slot's
 * state in SaveLoad.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaveLoadItemsContent : MonoBehaviour
{
	public GameObject saveLoadGameItemPrefab;

	public SaveLoadMenu.State state;  // Tells which state the table is built for.

	private Transform _itemsParent;

	/// <summary>
	/// Vertical step per slot index. Slot n sits at y = -n * spaceBetweenItems, so with 25, slot 3
	/// is at -75, and in the Save state the slot 0 position stays empty.
	/// </summary>
	public int spaceBetweenItems = 25;

	private List<GameObject> _saveLoadItems = new List<GameObject>();

	private void Awake()
	{
		_itemsParent = transform.FindByName("Content");
		if(_itemsParent == null) {
			Debug.LogError("Cannot find Transform called 'Content' from this GameObject's children.");
			return;
		}
		if(saveLoadGameItemPrefab == null) {
			Debug.LogError("No LoadItem-prefab found! Drag LoadItem-prefab to this GameObject.");
			return;
		}
	}

	private void Start()
	{
		// The handler is removed again in OnDestroy, so the static event stops calling this object
		// once it is destroyed.
		SaveLoad.SaveGameDeleted += HandleSaveLoadSaveGameDeleted;
	}

	private void HandleSaveLoadSaveGameDeleted (int obj)
	{
		RecreateSaveLoadMenuItems ();
	}

	private void OnDestroy()
	{
		SaveLoad.SaveGameDeleted -= HandleSaveLoadSaveGameDeleted;
	}

	private void OnEnable()
	{
		InstantiateSaveLoadItems();
	}

	private void OnDisable()
	{
		DestroySaveLoadItems();
	}

	private void RecreateSaveLoadMenuItems() {
		// Destroys first, so the list holds only the new items after the rebuild.
		DestroySaveLoadItems ();
		InstantiateSaveLoadItems ();
	}

	private void DestroySaveLoadItems()
	{
		foreach(GameObject item in _saveLoadItems) {
			Destroy (item);
		}
		_saveLoadItems.Clear();
	}

	private void InstantiateSaveLoadItems() 
	{
		// when loading, add the autosave slot item
		if (state == SaveLoadMenu.State.Load) 
		{
			// the autosave slot has the index 0
			InstentiateSaveLoadItem (0);
		}

		for(int i = 1; i <= Config.MaxNumberOfSaveSlots; ++i) {
			InstentiateSaveLoadItem(i);
		}
	}

	private void InstentiateSaveLoadItem(int index)
	{
		// Create item
		GameObject item = Instantiate(saveLoadGameItemPrefab) as GameObject;
		item.transform.parent = _itemsParent;
		item.transform.localScale = Vector3.one;

		// The item and all of its children take the layer of the Content object.
		GUIHelper.Instance.SetLayerForGameObjectAndAllItsChildren(item, _itemsParent.gameObject.layer);
		
		_saveLoadItems.Add(item);
		
		Vector3 position = Vector3.zero;
		position.y -= spaceBetweenItems*index;
		item.transform.localPosition = position;

		// Rooting every checkbox at this object groups them as radio buttons, so checking one
		// unchecks the others; each starts unchecked.
		UICheckbox checkBox = item.GetComponentInChildren<UICheckbox>();
		if(checkBox != null) {
			checkBox.radioButtonRoot = transform;
			checkBox.isChecked = false;
		}

		// Set right texts to item.
		LoadItem itemScript = item.GetComponent<LoadItem>();
		if(itemScript != null) {
			SetSaveLoadItem(itemScript, index);
		}
	}

	/**
	 * Sets all values, eg. file name and slot id for given item.
	 **/
	private void SetSaveLoadItem(LoadItem item, int index)
	{
		bool hasSaveGame = SaveLoad.DoesSlotContainSaveGame (index);

		// if a save game is available
		if (hasSaveGame) 
		{
			string timeStamp = SaveLoad.GetSaveGameTimeStamp (index);

			if(index == 0) {
				item.SetNameLabelText(Language.Get("MENU_LOADGAME_AUTOSAVE", "MenuTexts") + " - " + timeStamp);
				item.HasSavedGame = true;
			}
			else {
				// "D2" pads the slot number to two digits, so slot 3 becomes "03".
				item.SetNameLabelText(index.ToString("D2") + " - " + timeStamp);
				item.HasSavedGame = true;
			}
		} 
		// no save game available
		else  
		{
			// An empty slot, slot 0 included, is labelled with its padded number and the
			// empty-slot text.
			item.SetNameLabelText(index.ToString("D2") + " - " + Language.Get("MENU_SAVELOAD_EMPTYSLOT", "MenuTexts"));
			item.HasSavedGame = false;
		}

		// Id is set for every slot, empty or not.
		item.Id = index;
	}
}
