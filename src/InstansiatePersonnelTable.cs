/*
 * Fills an NGUI table with one item per player character when dispatch mode activates, clearing
 * earlier items first. Repositioning is deferred through a flag, so any number of additions in one
 * frame lead to a single layout request on the next Update. That request also sets every child's
 * local z to -1.
 */
using UnityEngine;
using System.Collections.Generic;

public class InstansiatePersonnelTable : MonoBehaviour
{
    private List<Character> _characters;
    private bool _repositionNow;
    public GameObject characterItem;
    private bool _hide;

    // Use this for initialization
    private void Start()
    {
        _repositionNow = false;

        _characters = new List<Character>();
    }

    private void Update()
    {
        if (_hide)
        {
            _hide = false;
            GameObject personnelPool = GameObject.Find("PersonnelPool");
            NGUITools.SetActive(personnelPool, false);
        }

        if (_repositionNow)
        {
            // The table's own layout handles x and y, while this loop fixes each child's local z
            // at -1.
            GetComponent<UITable>().repositionNow = true;

            foreach (Transform child in transform)
            {
                Vector3 pos = child.localPosition;
                pos.z = -1.0f;
                child.localPosition = pos;
            }

            _repositionNow = false;
        }
    }

    /// <summary>
    /// Rebuilds the table from scratch: old items are destroyed, the character list is replaced by
    /// the asset controller's list, and one item is added per character. Only then is the personnel
    /// pool activated.
    /// </summary>
    private void OnDispatchModeActive()
    {
        Debug.Log(gameObject.name + " aktivoituu");
        DestroyExtraItems();
        _characters = AssetController.Instance.PlayersCharacters;
        Debug.Log("Henkilostoa: " + _characters.Count);

        foreach (Character character in _characters)
        {
            Debug.Log("Lisataan palomies taulukkoon");
            AddCharacterToTable(character);
        }

        _repositionNow = true;
        var dispatchModeController = GameObject.Find("DispatchModeController").GetComponent<DispatchModeController>();
        dispatchModeController.ActivatePersonnelPool();
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so old children stay under this transform
    /// until then.
    /// </summary>
    private void DestroyExtraItems()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }

    public void AddCharacterToTable(Character character)
    {
        GameObject item = Instantiate(characterItem) as GameObject;
        // Assigning a parent keeps the world transform and changes the local scale, so local scale
        // is reset to one after attaching.
        item.transform.parent = transform;
        item.transform.localScale = Vector3.one;
        item.GetComponent<CharacterItem>().Character = character;

        _repositionNow = true;
    }
}
