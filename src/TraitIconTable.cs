/*
 * Builds one icon sprite for each trait of the assigned character, up to maxNumberOfIcons, and
 * places them under this object in rows of iconsInRow. Each icon gets a collider and a tooltip
 * with the trait's name and description. Setting CurrentCharacter starts the build, and disabling
 * the object destroys the icons.
 */
using System.Collections.Generic;
using UnityEngine;

public class TraitIconTable : MonoBehaviour {
	public UIAtlas iconAtlas;
	
	public int iconsInRow = 4;	// How many icons shown in row (horizontally).
	public float ySpaceBetween = -5;
	public float xSpaceBetween = 2;
	public int maxNumberOfIcons = 8;	// How many icons shown on page. Avoids overflow if characters have too many traits.
	
	private Character _character;
	private List<GameObject> _traitIcons;
	
	public Character CurrentCharacter {
		get { return _character; }
		set {
			_character = value;
			SetCharacter();
		}
	}
	
	private void Awake() {
		_traitIcons = new List<GameObject>();
		
		if(iconAtlas == null) {
			Debug.LogError("Missing atlas, which contains trait icons. Drag correct atlas prefab to this script.");
		}
	}
	
	private void OnDisable() {
		foreach(GameObject trait in _traitIcons) {
			// Destroying the parent objects also removes the sprites, colliders and tooltips
			// created under them.
			Destroy(trait);
		}
		_traitIcons.Clear();
	}
	
	private void SetCharacter() {
		int i = 0;
		
		foreach(Trait trait in CurrentCharacter.GetAllTraits()) {
			// i counts only icons actually placed, so traits skipped for having no icon name do
			// not use up a slot or leave a gap.
			if(i >= maxNumberOfIcons) {
				break;
			}
			
			string spriteName = trait.IconName;
			if(string.IsNullOrEmpty(spriteName)) {
				continue;
			}
			
			GameObject traitIconParent = new GameObject(spriteName);
			traitIconParent.transform.parent = transform;
			traitIconParent.transform.localPosition = Vector3.zero;
			traitIconParent.transform.localScale = Vector3.one;
			traitIconParent.layer = gameObject.layer;
			_traitIcons.Add(traitIconParent);
			
			UISprite traitIcon = NGUITools.AddSprite(traitIconParent, iconAtlas, spriteName);
			
			Vector2 uiScale = GUIHelper.Instance.CalculateSpriteSize(traitIcon);
			traitIcon.transform.localScale = new Vector3(uiScale.x, uiScale.y, 1);
			traitIcon.depth = 100;	// Let's make sure sprite is drawn on top of the background sprite.
			
			// Add hitbox to show tool-tip.
			BoxCollider hitbox = traitIconParent.gameObject.AddComponent<BoxCollider>();
			// The box matches the icon's scaled size, so only the icon area catches the pointer
			// for its tooltip.
			hitbox.size = new Vector3(uiScale.x, uiScale.y, 1);
			
			string tooltipText = trait.Name + ":\n\n" + trait.Description;
			
			Vector3 pos = Vector3.zero;
			// With 4 per row, the sixth icon (i = 5) sits in column 1, row 1: x = uiScale.x + 2
			// and y = -(uiScale.y - 5), so the default negative ySpaceBetween pulls the rows
			// closer together.
			pos.x += (uiScale.x + xSpaceBetween) * (i % iconsInRow);
			pos.y -= (uiScale.y + ySpaceBetween) * Mathf.FloorToInt(i / iconsInRow);
			traitIconParent.transform.localPosition = pos;
			
			GUIHelper.Instance.CreateTooltip(traitIconParent, tooltipText, new Vector2(uiScale.x*2f, uiScale.y*2f), null, 100, false);
			
			i++;
		}
	}
}
