/*
 * Assigning Character adds a portrait sprite under the child CharacterPortrait. The sprite is
 * scaled like the scene object CharacterCardBackground and placed at z -1.5, in front of the card.
 */
using UnityEngine;

public class CharacterItem : MonoBehaviour
{
    private Character _character;

    public Character Character
    {
        get { return _character; }
        set
        {
            _character = value;
            SetCharacter();
        }
    }

    private UISprite _characterSprite;
    public UIAtlas portraitAtlas;

    private void SetCharacter()
    {
        if (_character != null)
        {
            var characterPortrait = transform.FindChild("CharacterPortrait").gameObject;
            // The sprite name is PathToPortrait, looked up in portraitAtlas; each assignment of a
            // non-null character adds another sprite rather than replacing one.
            var characterSprite = NGUITools.AddSprite(characterPortrait, portraitAtlas, Character.PathToPortrait);
            Vector3 cardScale = GameObject.Find("CharacterCardBackground").GetComponent<UISprite>().transform.localScale;
            characterSprite.transform.localScale = cardScale;
            Vector3 localPosition = characterSprite.transform.localPosition;
            localPosition.z = -1.5f;
            characterSprite.transform.localPosition = localPosition;
        }
    }
}
