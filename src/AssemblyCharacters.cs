using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Personnel panel. The checked profession decides which characters appear, and the whole list is
/// rebuilt as one section per mod.
/// </summary>
public class AssemblyCharacters : MonoBehaviour
{
    public int gridLineHeight = 16;
    public int gridLineWidth = 200;

    private Character.Profession? _selectedContent;
    private UICheckbox _firemanCheckbox;
    private UICheckbox _paramedicCheckBox;
    private UIPanel _panel;
    private Transform _list;
    private Transform _table;
    private Vector3 _originalPosition;
    private AssemblyCharacterList _characterList;
    private Dictionary<RescueMod, AssemblyCharacterList> _characterLists = new Dictionary<RescueMod, AssemblyCharacterList>();

    #region Setup
    // Use this for initialization
    void Awake()
    {
        Init();
        // Captured in Awake, before Start's reset, so every reset returns the list to its prefab
        // position.
        _originalPosition = _list.localPosition;
    }

    void OnDestroy()
    {
        UnregisterEventListeners();
    }

    void Start()
    {
        ResetListPositionAndClipping();
        SetList(true);
    }

    void Init()
    {
        FindTransforms();
        FindAndGetComponents();
        RegisterListeners();
    }

    void FindTransforms()
    {
        _list = transform.Find("AssemblyCharacters/Content/PersonnelList");
        _table = transform.Find("AssemblyCharacters/Content/PersonnelList/PersonnelTable");

        if (_list == null || _table == null)
        {
            Debug.LogError("Unable to find transforms, check prefab!");
        }
    }

    void FindAndGetComponents()
    {
        Transform firemen = transform.Find("AssemblyCharacters/Content/PersonnelType/Firefighters");
        Transform paramedics = transform.Find("AssemblyCharacters/Content/PersonnelType/Paramedics");

        if (firemen == null || paramedics == null || _list == null)
        {
            Debug.LogError("Unable to find transforms, check prefab!");
            return;
        }

        _firemanCheckbox = firemen.GetComponent<UICheckbox>();
        _paramedicCheckBox = paramedics.GetComponent<UICheckbox>();
        _panel = _list.GetComponent<UIPanel>();

        if (_firemanCheckbox == null || _paramedicCheckBox == null || _panel == null)
        {
            Debug.LogError("Unable to get componenents, check prefab!");
        }
    }

    void RegisterListeners()
    {
        _firemanCheckbox.onStateChange += SetList;
        _paramedicCheckBox.onStateChange += SetList;
        
        // Adding a character to the roster removes it from the list, and removing it adds it back,
        // in the section of the character's mod.
        AssemblyRoster.AddCharacterPressed += HandleRosterAddPressed;
        AssemblyRoster.RemoveCharacterPressed += HandleRosterRemovePressed;
    }

    void HandleRosterRemovePressed(Character obj)
    {
        AssemblyCharacterList characterList = GetCharacterList(obj);
        if (characterList != null)
        {
            characterList.AddToList(obj);
        }
    }

    void HandleRosterAddPressed(Character obj)
    {
        AssemblyCharacterList characterList = GetCharacterList(obj);
        if (characterList != null)
        {
            characterList.RemoveItemFromList(obj);
        }
    }

    //the section that lists the character: its mod's, while its profession is shown
    AssemblyCharacterList GetCharacterList(Character character)
    {
        foreach (KeyValuePair<RescueMod, AssemblyCharacterList> section in _characterLists)
        {
            if (section.Key.ModCharacters != null && section.Key.ModCharacters.Contains(character) && character.CurrentProfession == _selectedContent)
            {
                return section.Value;
            }
        }

        return null;
    }

    void UnregisterEventListeners()
    {
        _firemanCheckbox.onStateChange -= SetList;
        _paramedicCheckBox.onStateChange -= SetList;
        
        AssemblyRoster.AddCharacterPressed -= HandleRosterAddPressed;
        AssemblyRoster.RemoveCharacterPressed -= HandleRosterRemovePressed;
    }
    #endregion

    /// <summary>
    /// Firefighter wins if both boxes are checked. Returns null when neither is, which makes every
    /// section empty.
    /// </summary>
    public Character.Profession? GetSelectedType()
    {
        if (_firemanCheckbox.isChecked)
        {
            return Character.Profession.Firefighter;
        }
        else if (_paramedicCheckBox.isChecked)
        {
            return Character.Profession.Paramedic;
        }

        return null;
    }
    
    /// <summary>
    /// Both checkboxes report unchecking as well. Acting only on the true state means one switch
    /// rebuilds the list once, not twice.
    /// </summary>
    public void SetList(bool state)
    {
        if (!state)
        {
            //we only need to update the list for pressed states, checkboxes are handled by logical AND
            return;
        }

        //update list
        _selectedContent = GetSelectedType();

        //Reset position and clipping to start from the top
        ResetListPositionAndClipping();

        //destroy existing characters
        DestroyChildren();

        //Create Grids
        CreateGrids();
    }

    //Create new grid for each mod with corrosponding characters, includes headline and collider setup
    void CreateGrids()
    {
        // One container per mod, named after the mod plus "Grid", kept in _characterLists under
        // its mod.
        _characterLists.Clear();
        foreach (RescueMod mod in RescueMod.AllRescueMods)
        {
            //setup gameobject with grid and listscript
            GameObject container = new GameObject(mod.Name + "Grid");
            container.transform.parent = _table;

            container.transform.localScale = Vector3.one;
            container.transform.localPosition = Vector3.zero;

            UIGrid grid = container.AddComponent<UIGrid>();
            grid.arrangement = UIGrid.Arrangement.Vertical;
            grid.cellWidth = gridLineWidth;
            grid.cellHeight = gridLineHeight;

            _characterList = container.AddComponent<AssemblyCharacterList>();
            _characterLists[mod] = _characterList;

            //get roster characters for this mod
            List<Character> charsDisabled = new List<Character>();
            // The same roster list is passed to every mod, so roster members are left out of all
            // sections.
            AssemblyRoster roster = GetComponent<AssemblyRoster>();
            if(roster != null)
            {
                charsDisabled = roster.GetAddedCharacters();
            }

            //Create headline, content and setttings
            _characterList.CreateCharacterList(mod, _selectedContent, charsDisabled);
        }
    }

    /// <summary>
    /// Destroy is deferred, so the child count does not shrink during the loop and every child is
    /// visited. Old sections stay under the table until the frame ends.
    /// </summary>
    void DestroyChildren()
    {
        for (int i = 0; i < _table.GetChildCount(); i++)
        {
            if (_table.GetChild(i) != null)
            {
                Destroy(_table.GetChild(i).gameObject);
            }
        }
    }

    //workaround for a bug
    void ResetListPositionAndClipping()
    {
        //clipping and position have to be reseted, after destroying items. Angry, because otherwise the list looks weird
        Vector4 clipping = _panel.clipRange;
        // Zeroing the vertical clip offset and restoring the position together scroll the list
        // back to the top.
        clipping.y = 0;
        _panel.clipRange = clipping;
        _list.localPosition = _originalPosition;
    }


}
