/*
 * Holds one character in a vehicle slot, shown as a portrait sprite on the slot. A double-click
 * broadcasts the character back to the DispatchMode object's table, asks the grandparent to remove
 * it from its vehicle, and deletes the sprite. Drops on the slot are passed on to the
 * grandparent's Background child.
 */
using UnityEngine;

public class CharacterSlot : MonoBehaviour
{
    private Character _character;
    public UIAtlas portraitAtlas;

    
    private void SetCharacterToSlot(Character character)
    {
        _character = character;

        if(_character != null)
        {
            var characterSprite = NGUITools.AddSprite(gameObject, portraitAtlas, Character.PathToPortrait);
            // The portrait copies the scale of the child CharacterCard so it matches the card it
            // sits on.
            Vector3 cardScale = transform.FindChild("CharacterCard").GetComponent<UISprite>().transform.localScale;
            characterSprite.transform.localScale = cardScale;
            Vector3 localPosition = characterSprite.transform.localPosition;
            localPosition.z = -1.5f;
            characterSprite.transform.localPosition = localPosition;
        }
    }

    public Character Character
    {
        get { return _character; }
    }
    
    private void OnDoubleClick()
    {
        if(_character != null)
        {
            GameObject dispatchMode = GameObject.Find("DispatchMode");
            dispatchMode.BroadcastMessage("AddCharacterToTable", _character);

            
            // Both messages carry _character, so it is cleared only after they are sent and the
            // sprite is destroyed.
            var characterSprite = transform.FindChild("Sprite").gameObject;
            transform.parent.parent.gameObject.SendMessage("RemoveCharacterFromVehicle", _character);

            Destroy(characterSprite);
            _character = null;
        }
    }




    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnDrop(GameObject go)
    {
        // Lets a drop on the slot be handled as if it had landed on the Background two levels up.
        GameObject background = transform.parent.parent.FindChild("Background").gameObject;
        background.SendMessage("OnDrop", go, SendMessageOptions.DontRequireReceiver);
    }
}
