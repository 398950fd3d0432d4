using System;
using System.Collections.Generic;
using UnityEngine;

public class UIList : MonoBehaviour
{
	public UIListItem listItemPrefab;

	private List<UIListItem> _items;
	private UIGrid _itemParent;
	private UIListItem _selected;

	public UIListItem Selected
	{
		get { return _selected; }
		set
		{
			_selected = value;
			HighlightSelected();
		}
	}

	public string SelectedName
	{
		// Throws when nothing is selected.
		get { return _selected.Name; }
		set
		{
			// Returns null when no item has that name; HighlightSelected then clears every
			// highlight.
			_selected = _items.Find(item => item.Name == value);
			HighlightSelected();
		}
	}
	
	private void Awake()
	{
		_items = new List<UIListItem>();

		if (!FindRequiredComponents())
		{
			Debug.LogError("Could not found all required components!");
		}
	}

	/// <summary>
	/// Find all required components.
	/// </summary>
	/// <returns>true on success.</returns>
	private bool FindRequiredComponents()
	{
		// Items are parented under a child named "Grid", and setting repositionNow lets UIGrid
		// re-layout them.
		_itemParent = transform.FindComponent<UIGrid>("Grid", true);
		return Toolkit.AreAllAttributesNotNull(_itemParent, listItemPrefab);
	}
	
	/// <summary>
	/// Adds item from prefab to the list
	/// </summary>
	/// <param name="item">Prefab of UIListItem</param>
	public void AddItem(UIListItem item)
	{
		// The item is only recorded here; it is not reparented under the grid, so the caller must
		// place it.
		_items.Add(item);
		_itemParent.repositionNow = true;
	}

	/// <summary>
	/// Adds item to the list.
	/// </summary>
	/// <param name="itemName">Text of the item.</param>
	public void AddItem(string itemName)
	{
		// The new item gets parent, position and scale reset so it lays out in the grid's space.
		var newItem = Instantiate(listItemPrefab) as UIListItem;
		newItem.transform.parent = _itemParent.transform;
		newItem.transform.localPosition = Vector3.zero;
		newItem.transform.localScale = Vector3.one;
		newItem.Name = itemName;
		_items.Add(newItem);
		_itemParent.repositionNow = true;
	}

	/// <summary>
	/// Adds items to the list.
	/// </summary>
	/// <param name="itemNames">List of item names.</param>
	public void AddRange(List<string> itemNames)
	{
		foreach (var itemName in itemNames)
		{
			AddItem(itemName);
		}
		_itemParent.repositionNow = true;
	}

	/// <summary>
	/// Adds items to the list
	/// </summary>
	/// <param name="items">List of item prefabs.</param>
	public void AddRange(List<UIListItem> items)
	{
		foreach (var item in items)
		{
			AddItem(item);
		}
		_itemParent.repositionNow = true;
	}

	/// <summary>
	/// Remove item from the list.
	/// </summary>
	/// <param name="item">UIListItem</param>
	/// <param name="removeAll">Set true if you want to remove all the matched items.</param>
	public bool RemoveItem(UIListItem item, bool removeAll = false)
	{
		bool removed = false;

		if (removeAll)
		{
			// Removes every item that shares the given item's name, not only that instance.
			foreach (var match in _items.FindAll((UIListItem i) => i.Name == item.Name))
			{
				if (_selected == match) _selected = null;
				Destroy(match.gameObject);
			}
			int removeCount = _items.RemoveAll((UIListItem i) => i.Name == item.Name);
			removed = removeCount > 0;
		}
		else
		{
			// Removal drops the item from the list and destroys its GameObject.
			removed = _items.Remove(item);
			if (removed)
			{
				if (_selected == item) _selected = null;
				Destroy(item.gameObject);
			}
		}
		_itemParent.repositionNow = true;
		return removed;
	}

	/// <summary>
	/// Gets item on the list with given name.
	/// </summary>
	/// <param name="name"></param>
	public UIListItem GetItemNamed(string name)
	{
		return _items.Find(item => item.Name == name);
	}

	public UIListItem GetItemAt(int index)
	{
		if (index < _items.Count && index >= 0)
		{
			return _items[index];
		}
		
		return null;
	}
	
	/// <summary>
	/// Remove item at index.
	/// </summary>
	/// <param name="index">Insert index so that removeAt(index) is valid.</param>
	/// <returns>true if removed, false if not.</returns>
	public bool RemoveAt(int index)
	{
		// Negative indices are not checked here and reach List.RemoveAt.
		if (index >= _items.Count)
		{
			return false;
		}
		
		var removedItem = _items[index];
		_items.RemoveAt(index);
		if (_selected == removedItem) _selected = null;
		Destroy(removedItem.gameObject);
		_itemParent.repositionNow = true;
		return true;
	}

	/// <summary>
	/// Clear the list.
	/// </summary>
	public void ClearList()
	{
		// Clearing forgets the items and destroys their GameObjects.
		foreach (var item in _items)
		{
			Destroy(item.gameObject);
		}
		_selected = null;
		_items.Clear();
		_itemParent.repositionNow = true;
	}

	/// <summary>
	/// Check if given item is selected.
	/// </summary>
	/// <param name="item">UILIstItem</param>
	/// <returns>true if item is selected.</returns>
	public bool IsSelected(UIListItem item)
	{
		// Compares against Selected, so items are matched by reference, not by name.
		return item == Selected;
	}

	/// <summary>
	/// Check if the given name match any item in the list.
	/// </summary>
	/// <param name="itemName"></param>
	/// <returns>trus if found any match.</returns>
	public bool Contains(string itemName)
	{
		foreach (var item in _items)
		{
			if (item.Name == itemName)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sets only selected item list item highlight visible.
	/// </summary>
	private void HighlightSelected()
	{
		foreach (var item in _items)
		{
			item.ActivateHighlight(Selected == item);
		}
	}
}
