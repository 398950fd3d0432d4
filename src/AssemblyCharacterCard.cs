/*
 * Fills a details card from a Character and lets the player add or remove that character from
 * FreePlayController.Instance.CharacterRoster, a dictionary from character to roster status. Awake
 * finds the portrait, labels and buttons, then hooks the two buttons. Because the hooks use
 * _buttonAdd and _buttonRemove, component lookup must run first. Setting MyCharacter refreshes the
 * labels, and each successful roster change is announced through the static RosterAdd or
 * RosterRemove event.
 */
using UnityEngine;

public class AssemblyCharacterCard : MonoBehaviour
{

    public static event System.Action<Character> RosterAdd;
    public static event System.Action<Character> RosterRemove;

    private UISprite _portrait;
    private UILabel _name;
    private UILabel _rank;
    private UILabel _age;

    private UIImageButton _buttonAdd;
    private UIImageButton _buttonRemove;

    private UILabel _rosterCharacters;
    private UILabel _rosterVehicles;

    private Character _character;

    /// <summary>
    /// The setter writes straight into the labels, so it needs the components found in Awake. Awake
    /// runs during Instantiate for an active object, so assigning right after instantiating works.
    /// </summary>
    public Character MyCharacter
    {
        get { return _character; }
        set
        {
            _character = value;
            SetDetails();
        }
    }

    void Awake()
    {
        Init();
        RegisterEventListeners();
    }

    void OnDestroy()
    {
        UnregisterEventListeners();
    }

    void Init()
    {
        FindAndGetComponents();
    }

    void FindAndGetComponents()
    {
        Transform spr = transform.Find("Portrait/Sprite");
        Transform n = transform.Find("Description/Name/NameValue");
        Transform r = transform.Find("Description/Rank/RankValue");
        Transform a = transform.Find("Description/Age/AgeValue");

        Transform badd = transform.Find("ButtonAdd");
        Transform brem = transform.Find("ButtonRemove");

        // If any child is missing, the method returns before any component is read, leaving every
        // widget field null.
        if(spr == null || n == null || r == null || a == null || badd == null || brem == null)
        {
            Debug.LogError("Unable to find transforms, check prefab!");
            return;
        }

        _portrait = spr.GetComponent<UISprite>();
        _name = n.GetComponent<UILabel>();
        _rank = r.GetComponent<UILabel>();
        _age = a.GetComponent<UILabel>();

        _buttonAdd = badd.GetComponent<UIImageButton>();
        _buttonRemove = brem.GetComponent<UIImageButton>();

        if(_portrait == null || 
            _name == null || 
            _rank == null ||
            _age == null ||
            _buttonAdd == null ||
            _buttonRemove == null)
        {
            Debug.LogError("Unable to get components, check prefab!");
        }
    }

    void RegisterEventListeners()
    {
        // UIEventListener.Get returns the listener on the button object, adding one if needed, so
        // the same lookup in UnregisterEventListeners removes these handlers.
        UIEventListener.Get(_buttonAdd.gameObject).onClick += AddCharacterToRoster;
        UIEventListener.Get(_buttonRemove.gameObject).onClick += RemoveCharacterFromRoster;
    }

    void UnregisterEventListeners()
    {
        UIEventListener.Get(_buttonAdd.gameObject).onClick -= AddCharacterToRoster;
        UIEventListener.Get(_buttonRemove.gameObject).onClick -= RemoveCharacterFromRoster;
    }

    void SetDetails()
    {
        //portrait
        _portrait.spriteName = _character.PathToPortrait;
        //Name
        _name.text = _character.FirstName + " " + _character.LastName;
        //Rank
        _rank.text = _character.GetRank();
        //Age
        _age.text = _character.GetAge().ToString();
    }

    void AddCharacterToRoster(GameObject go)
    {
      //make sure we are not at max characters capacity and char is not already added
        if (!FreePlayController.Instance.CharacterRoster.ContainsKey(_character) 
            &&
            FreePlayController.Instance.CharacterRoster.Count < 16)
        {
            //Add char to roster
            FreePlayController.Instance.CharacterRoster.Add(_character, FreePlayController.RosterStatus.OnStation);

            //inform character list
            if (RosterAdd != null)
            {
                RosterAdd.Invoke(_character);
            }
        }
        
    }

    void RemoveCharacterFromRoster(GameObject go)
    {
        //only remove if char is on station (not on missions)
        bool rosterContainsChar = FreePlayController.Instance.CharacterRoster.ContainsKey(_character);
        bool charOnStation = false;

        // The status is read only after ContainsKey, so the dictionary indexer is never used for
        // an absent character. Absent characters, and characters with any status other than
        // OnStation, are left alone and no event fires.
        if(rosterContainsChar)
        {
            charOnStation = FreePlayController.Instance.CharacterRoster[_character] == FreePlayController.RosterStatus.OnStation;
        }

        if (charOnStation)
        {
            //remove from dict
            FreePlayController.Instance.CharacterRoster.Remove(_character);

            //inform character list
            if (RosterRemove != null)
            {
                RosterRemove.Invoke(_character);
            }
        }
    }

}
