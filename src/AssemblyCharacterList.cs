using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// One foldable section per mod: a headline item followed by one item per character. Clicking the
/// headline folds or unfolds the section.
/// </summary>
public class AssemblyCharacterList : MonoBehaviour
{
	private bool _active;
    private UIGrid _grid;
    private UITable _table;
    
    private string _listName;
    private UILabel _headline;
    private Dictionary<Character, GameObject> _items;
    
    public static event System.Action<Character> ItemPressed;
    
   
    //Misc
    private const string assemblyListGridItemPath = "GUI/UnitListGridItem";

    //secure the reposition call
    private bool _repositionNow;

    void Awake()
    {
        Init();
    }

    void Init()
    {
		_active = false;
        FindAndGetComponents();
    }

    void FindAndGetComponents()
    {
		_grid = gameObject.GetComponent<UIGrid>();
        _table = transform.GetComponentInParents<UITable>();

		if(_grid == null || _table == null)
		{
			Debug.LogError("Unable to get components, check prefab!");
		}
    }

    /// <summary>
    /// Flips the fold state and prefixes the headline: " - " when open, "+" when folded. The
    /// clicked object is not used.
    /// </summary>
    void ToggleItems(GameObject go)
    {
        _active = !_active;
        //headline string
        _headline.text = _active ? " - " :"+";
        _headline.text += _listName;

        //items active state
        if (_items != null)
        {
            foreach (var item in _items)
            {
                item.Value.SetActive(_active);
            }
        }
	
	//secure the need for a reposition call
	_repositionNow = true;
   }
   
   void RepositionGridAndTable()
   {
	_grid.repositionNow = true;
	_table.repositionNow = true;
   }

    void SetDetails(GameObject go)
    {
        AssemblyCharacterItem itemDetails = go.GetComponent<AssemblyCharacterItem>();
        if (itemDetails == null)
        {
            return;
        }

        Character c = itemDetails.MyCharacter;

        if (ItemPressed != null && c != null)
        {
            ItemPressed.Invoke(c);
        }
    }
    
    //create new section for a mod and all the characters
    public void CreateCharacterList(RescueMod mod, Character.Profession? type, List<Character> charactersToDiscard)
    {
		//every mod needs a type, npc like ambulance crew should already be filtered
        if (type == null)
        {
            return;
        }

		//sort main headline
		_listName = mod.Name;
		
		//create headline
		CreateHeadline();
		
		//create all items
		CreateItems(type,mod, charactersToDiscard);
		
		//proper activation
		ToggleItems(null);
    }
	
	void CreateHeadline()
	{
		//create grid item with collider
	        GameObject gridItem = Instantiate(Resources.Load(assemblyListGridItemPath)) as GameObject;
	        gridItem.transform.parent = transform;
	        gridItem.transform.localScale = Vector3.one;
	        gridItem.transform.localPosition = Vector3.zero;
	        gridItem.name = "headline";
	
	        BoxCollider collider = gridItem.GetComponent<BoxCollider>();
	        var pos = collider.center;
	        pos.z = -1.0f;
	        collider.center = pos;
	        
	        //set text
	        _headline = gridItem.GetComponentInChildren<UILabel>();
	        _headline.text = _listName;
	        _headline.MakePixelPerfect();
	        
	        //register event listener
	        UIEventListener.Get(gridItem).onClick += ToggleItems;
	}
	
	void CreateItems( Character.Profession? type, RescueMod mod, List<Character> charactersToDiscard)
	{
		//find characters
	        List<Character> characters = new List<Character>();
	        
	        if (mod.ModCharacters != null)
	        {
	            // Compares against the nullable profession. Only characters of the selected
	            // profession are listed.
	            characters = mod.ModCharacters.FindAll(obj => obj.CurrentProfession == type);
	        }
		
		//clear dic
		_items = null;
		// A fresh dictionary for each build. Items tracked before are no longer reachable through
		// it.
		_items = new  Dictionary<Character, GameObject>();
		
		//create gridItems
	        foreach (Character c in characters)
	        {
	        	// Characters already in the roster get no list item.
	        	if(charactersToDiscard.Contains(c))
	        	{
	        	}
	        	else
	        	{
			        AddCharacterToList(c);
	        	}
	        }
	}
	
	void AddCharacterToList(Character character)
	{
	     //create grid item with collider
	        GameObject gridItem = Instantiate(Resources.Load(assemblyListGridItemPath)) as GameObject;
	        gridItem.transform.parent = transform;
	        gridItem.transform.localScale = Vector3.one;
	        gridItem.transform.localPosition = Vector3.zero;
	        gridItem.name = "item";

	        //add details to gridItem
	        AssemblyCharacterItem gridItemDetails = gridItem.AddComponent<AssemblyCharacterItem>();
	        gridItemDetails.MyCharacter = character;

	        //set text
	        UILabel text = gridItemDetails.GetComponentInChildren<UILabel>();
	        text.text = gridItemDetails.MyCharacter.FirstName + " " + gridItemDetails.MyCharacter.LastName;
	        text.MakePixelPerfect();

	        //register event listener
	        UIEventListener.Get(gridItem).onClick += SetDetails;

	        //add item to dict
            _items.Add(character, gridItem);
	
		//set active state
	        gridItem.SetActive(_active);
	}
	
    public void AddToList(Character character)
    {
	//abort if there is already an item
        if (_items.ContainsKey(character))
        {
            return;
        }

      AddCharacterToList(character);
	
	//secure the need for a reposition call
	_repositionNow = true;
    }
    
    /// <summary>
    /// Returns false and leaves the list unchanged when the character has no item.
    /// </summary>
    public bool RemoveItemFromList(Character character)
    {
		//return if item is not in dic
        if (!_items.ContainsKey(character))
        {
            return false;
        }
        
        //destroy object
        Destroy(_items[character]);
        //remove
        _items.Remove(character);
	
	//secure the need for a reposition call
	_repositionNow = true;
	
	return true;
    }
    
    void Update()
    {
	//reposition to preven glulty animation collapsings in clipping children
	if(_repositionNow)
	{
		//reset flag to prevent unneccessary repositionings
		_repositionNow = false;
		//reposition
		RepositionGridAndTable();
	}
    }
}
