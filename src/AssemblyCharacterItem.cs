/*
 * Represents one character entry. Items of type Roster load the character's portrait texture and
 * announce ItemDestroyed when destroyed, and every item shows its "Hover" widget while the mouse
 * is over it.
 */
using UnityEngine;

public class AssemblyCharacterItem : MonoBehaviour {

	public enum ItemType 
	{ 
		List, 
		Roster 
	}
	
	private UITexture _portrait;
	private UIWidget _hover;
	
	private ItemType _type;
	private Character _character;
	
	/// <summary>
	/// MyType must be set before MyCharacter, because the portrait loads only when _type is already
	/// Roster; the default is List.
	/// </summary>
	public Character MyCharacter
	{
		get { return _character; }
		set
		{
			_character = value;
			//set portrait
			if (_type == ItemType.Roster)
			{
				SetPortrait(value);
			}

		}
	}

	public static event System.Action<Character> ItemDestroyed;
	
	public ItemType MyType
	{
		get { return _type; }
		set
		{
			_type = value;
		}
	}
	
	void Awake()
	{
		_hover = transform.Find("Hover").GetComponent<UIWidget>();
		if(_hover != null)
		{
			_hover.gameObject.SetActive(false);
		}
	}

    void OnDestroy()
    {
        if (_type == ItemType.Roster)
        {
            if (ItemDestroyed != null)
            {
                ItemDestroyed.Invoke(_character);
            }
        }
    }
	
	public void SetPortrait(Character character)
	{
		_portrait = transform.Find("Portrait").GetComponent<UITexture>();
		_portrait.mainTexture = character.PortraitTexture;
	}
	
	void OnMouseOver()
	{
		_hover.gameObject.SetActive(true);
	}
	
	void OnMouseExit()
	{
		_hover.gameObject.SetActive(false);
	}
}
