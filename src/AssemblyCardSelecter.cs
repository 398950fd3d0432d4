/*
 * Shows one details card at a time for whichever character or vehicle was last picked in the
 * lists, selected in the roster, or added to or removed from the roster by a card. Each of these
 * static events destroys the previous card, instantiates the matching prefab from Resources under
 * the "SelectedUnit" child, and hands it the unit. The "Dotlines" child is visible only while a
 * card exists. Listeners attach in Awake and detach in OnDestroy, because the events are static
 * and would otherwise keep calling a destroyed selecter.
 */
using UnityEngine;

public class AssemblyCardSelecter : MonoBehaviour {

    private GameObject _detailsCard;
    private Transform _selectionT;
    private Transform _dotlinesT;
    private AssemblyRoster _roster;
    private UILabel _rosterCharacters;
    private UILabel _rosterVehicles;

    public string charDetailsCardPath = "GUI/CharacterAssemblyDetailsCard";
    public string vehDetailsCardPath = "GUI/VehicleAssemblyDetailsCard";


    void Awake()
    {
        Init();
    }

    void OnDestroy()
    {
        UnregisterEventListeners();
    }

    void Init()
    {
        // Transforms are found first because SetDotLines at the end of Init needs _dotlinesT. No
        // card exists yet at this point, so the dot lines start hidden.
        FindTransforms();
        FindAndGetComponents();
        RegisterEventListeners();
        SetDotLines();
    }

    void RegisterEventListeners()
    {
        AssemblyCharacterList.ItemPressed += SetCharacterDetails;
        AssemblyVehicleList.ItemPressed += SetVehicleDetails;
        AssemblyRoster.VehicleSelected += SetVehicleDetails;
        AssemblyRoster.CharacterSelected += SetCharacterDetails;
        // A card that raises RosterAdd or RosterRemove is itself the current _detailsCard, so the
        // handler destroys it and builds a fresh card for the same unit.
        AssemblyCharacterCard.RosterAdd += SetCharacterDetails;
        AssemblyVehicleCard.RosterAdd += SetVehicleDetails;
        AssemblyCharacterCard.RosterRemove += SetCharacterDetails;
        AssemblyVehicleCard.RosterRemove += SetVehicleDetails;
    }

    void UnregisterEventListeners()
    {
        AssemblyCharacterList.ItemPressed -= SetCharacterDetails;
        AssemblyVehicleList.ItemPressed -= SetVehicleDetails;
        AssemblyRoster.VehicleSelected -= SetVehicleDetails;
        AssemblyRoster.CharacterSelected -= SetCharacterDetails;
        AssemblyCharacterCard.RosterAdd -= SetCharacterDetails;
        AssemblyVehicleCard.RosterAdd -= SetVehicleDetails;
        AssemblyCharacterCard.RosterRemove -= SetCharacterDetails;
        AssemblyVehicleCard.RosterRemove -= SetVehicleDetails;
    }

    void FindAndGetComponents()
    {
        _roster = gameObject.GetComponent<AssemblyRoster>();
        if (_roster == null)
        {
            Debug.LogError("Unable to get components, check prefab!");
        }
    }

	void FindTransforms()
	{
        //Find one parent transform that holds transforms that will be altered
        _selectionT = transform.Find("SelectedUnit");
        _dotlinesT = transform.Find("Dotlines");
	}

    public void SetCharacterDetails(Character character)
    {
		//Check if we already have a details card
		if(_detailsCard != null)
		{
            Destroy(_detailsCard);
		}

	   //Create new card and get components and set details
        _detailsCard = Instantiate(Resources.Load(charDetailsCardPath)) as GameObject;

        // Assigning the parent keeps the world position, so the local position and scale are reset
        // to put the card at the origin of SelectedUnit at unit scale.
        _detailsCard.transform.parent = _selectionT;
        _detailsCard.transform.localPosition = Vector3.zero;
        _detailsCard.transform.localScale = Vector3.one;

        AssemblyCharacterCard card = _detailsCard.GetComponent<AssemblyCharacterCard>();
        card.MyCharacter = character;

        SetDotLines();

    }

    public void SetVehicleDetails(Vehicle vehicle)
    {
        //Check if we already have a details card
        if (_detailsCard != null)
        {
            Destroy(_detailsCard);
        }

        //Create new card and get components and set details
        _detailsCard = Instantiate(Resources.Load(vehDetailsCardPath)) as GameObject;

        _detailsCard.transform.parent = _selectionT;
        _detailsCard.transform.localPosition = Vector3.zero;
        _detailsCard.transform.localScale = Vector3.one;

        AssemblyVehicleCard card = _detailsCard.GetComponent<AssemblyVehicleCard>();
        card.MyVehicle = vehicle;

        SetDotLines();
    }

    public void SetDotLines()
    {
        // Active exactly when a card exists: false before the first pick, and true after any
        // SetCharacterDetails or SetVehicleDetails call.
        bool state = false;

        if (_detailsCard != null)
        {
            state = true;
        }

        NGUITools.SetActive(_dotlinesT.gameObject, state);
    }
	
}
