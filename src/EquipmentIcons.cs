/*
 * Builds one sprite icon with a tooltip for each equipment entry of a vehicle and lays them out in
 * the GUITable on the same object. AddIcons creates a child object per entry with a sprite, a box
 * collider and a tooltip, adds it to the table, and repositions the table once after the loop. The
 * atlas it draws from is resolved in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(GUITable))]
public class EquipmentIcons : MonoBehaviour 
{
	public int iconDepth = 2;
	
	private GUITable _table;
	private UIAtlas _atlas;
	
	private void Awake()
	{
		_table = GetComponent<GUITable>();
		
		_atlas = GUIHelper.Instance.GetAtlasByName("ManagementModeAtlas");
		if(_atlas == null)
		{
			Debug.LogError("No atlas for managementmode found!");
		}
	}
	
	public void AddIcons(Vehicle vehicle)
	{
		Dictionary<Equipment, int> equipments = vehicle.Equipments;
		// Only the first icon's pixel-perfect size becomes the table's item size, so every cell
		// takes that size.
		bool first = true;
		
		foreach(KeyValuePair<Equipment, int> equipment in equipments)
		{
			GameObject item = new GameObject();
			item.layer = gameObject.layer;
			item.transform.parent = this.transform;
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = Vector3.zero;
			
			UISprite sprite = NGUITools.AddSprite(item, _atlas, equipment.Key.IconName);
			sprite.MakePixelPerfect();
			
			BoxCollider boxCollider = item.AddComponent<BoxCollider>();
			
			Vector2 newSize = GUIHelper.Instance.CalculateSpriteSize(sprite);
			// The collider matches the sprite's width and height, with a fixed depth of 20.
			Vector3 newSize3 = new Vector3(newSize.x, newSize.y, 20f);
			boxCollider.size = newSize3;
						
			sprite.depth = 2;
			
			if(first)
			{
				first = false;
				_table.itemSize = newSize;
			}
			
			// The tooltip combines the equipment's localized description, keyed by its upper-cased
			// id plus "_TOOLTIP", with a localized amount label and the count stored as the
			// dictionary value.
			string text = Language.Get(equipment.Key.Id.ToUpper() + "_TOOLTIP") + "\n" 
				+ Language.Get("MM_EQUIPMENT_TOOLTIP_AMOUNT") + " " + equipment.Value.ToString();
			GUIHelper.Instance.CreateTooltip(item, text, new Vector2(50f, 50f));
			
			_table.AddItem(item);
		}
		_table.Reposition();
	}
	
	private Dictionary<string, int> GetIconNamesOfVehicle(Vehicle vehicle)
	{
		Dictionary<string, int> names = new Dictionary<string, int>();
		Dictionary<Equipment, int> equipments = vehicle.Equipments;
		
		foreach(KeyValuePair<Equipment, int> equipment in equipments)
		{
			names.Add(equipment.Key.IconName, equipment.Value);
		}

		return names;
	}
}
