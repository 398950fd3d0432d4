/*
 * A row of a UIList, with a label showing Name and a Highlight child shown on hover or selection.
 * Clicking makes this item the list's Selected. Mouse exit hides the highlight unless the list
 * still has this item selected. Components are found in Awake but the owning list only in Start,
 * so mouse handlers need Start to have run.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Item for UIList.
/// </summary>
public class UIListItem : MonoBehaviour
{
	private UILabel _label;
	private Transform _highlight;
	private UIList _uiList;
	private string _name;

	public string Name
	{
		get { return _name; }
		set
		{
			_name = value;
			// Needs _label from Awake; UIList.AddItem sets Name right after instantiating the
			// prefab.
			_label.text = value;
		}
	}

	private void Awake()
	{
		if (!FindRequiredComponents())
		{
			Debug.LogError("Could not find all required components");
		}

		Init();
	}

	private void Start()
	{
		// Searches up the parents, so the item must sit somewhere below a UIList.
		_uiList = transform.GetComponentInParents<UIList>();
		if (_uiList == null)
		{
			Debug.LogError("Could not found UIList form this object's parents.");
		}
	}

	/// <summary>
	/// Find all required components for this script.
	/// </summary>
	/// <returns>true if everything was set corectly.</returns>
	private bool FindRequiredComponents()
	{
		_label = GetComponentInChildren<UILabel>();
		_highlight = transform.FindByName("Highlight", true, true);
		return Toolkit.AreAllAttributesNotNull(_label, _highlight);
	}

	/// <summary>
	/// Sets initial values.
	/// </summary>
	private void Init()
	{
		// Starts hidden, so a row shows its highlight only after hover or selection.
		_highlight.gameObject.SetActive(false);
	}

	private void OnMouseEnter()
	{
		ActivateHighlight(true);
	}

	private void OnMouseExit()
	{
		if (!_uiList.IsSelected(this))
		{
			ActivateHighlight(false);
		}
	}

	private void OnClick()
	{
		_uiList.Selected = this;
	}

	public void ActivateHighlight(bool active)
	{
		_highlight.gameObject.SetActive(active);
	}
}
