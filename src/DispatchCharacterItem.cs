/*
 * One clickable character entry in a list or roster. It shows a hover highlight while the mouse is
 * over it, and only Roster items show a portrait sprite. Destroying a Roster item raises the
 * static ItemDestroyed event with its character.
 */
using UnityEngine;
using System;

public class DispatchCharacterItem : MonoBehaviour
{
    public enum ItemType { List, Roster }

    private UISprite _portrait;
    private UIWidget _hover;

    private ItemType _type;

    private Character _character;

    public static event Action<Character> ItemDestroyed;

#region Properties

    public Character MyCharacter
    {
        get
        {
            return _character;
        }
        set
        {
            _character = value;

            // _type defaults to List, so MyType must be set to Roster before MyCharacter for the
            // portrait to appear.
            if (_type == ItemType.Roster)
            {
                SetPortrait(value);
            }
        }
    }

    public ItemType MyType
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;
        }
    }

#endregion

#region Unity event functions

    private void Awake()
    {
        _hover = transform.Find("Hover").GetComponent<UIWidget>();

        if (_hover != null)
        {
            _hover.gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        // Only Roster items report their destruction.
        if (_type == ItemType.Roster && ItemDestroyed != null)
        {
            ItemDestroyed(_character);
        }
    }

#endregion

#region Portrait

    /// <summary>
    /// Looks up the portrait sprite on each call and names it from PathToPortrait. The portrait
    /// ends at z = -20 in the item's local space.
    /// </summary>
    public void SetPortrait(Character character)
    {
        _portrait = transform.Find("Portrait").GetComponent<UISprite>();
        _portrait.spriteName = character.PathToPortrait;
        _portrait.transform.localPosition = Vector3.zero;
        _portrait.transform.localPosition = new Vector3(0.0f, 0.0f, -20.0f);
    }

#endregion

#region Events
    
    private void OnMouseOver()
    {
        _hover.gameObject.SetActive(true);       
    }
    
    private void OnMouseExit()
    {
        _hover.gameObject.SetActive(false);
    }

#endregion
}
