using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Shows cards for the selected units. In ActionMode it follows SelectionSystem and vehicle
/// enter/exit events; in ManagementMode it shows one card for MMCommandSystem's selected character.
/// </summary>
public class SelectedCharacterCardManager : MonoBehaviour
{
	public enum Mode{ ManagementMode, ActionMode }

	public GameObject characterCardPrefab;
	public GameObject vehicleCardPrefab;
	public GameObject supportCharacterPrefab;
	public GameObject supportVehicleCardPrefab;
	public GameObject cardBackgroundPrefab;
	public GameObject menuToOpenOnClick;

	private GameObject cardBackground;
	private Vector3 cardBackgroundPosition = Vector3.zero;

	public float animationTime;
	public float targetYPosition;

	public Mode mode;

	public GameObject unitSlotsPrefab;

	/// <summary>
	/// Units the shown cards were built from. Starts empty in Start, so HasSomethingChanged needs
	/// Start to have run before the first rebuild.
	/// </summary>
	private List<Unit> _selectedUnits;
	private List<Unit> _nextSelectedUnits;
	
	/// <summary>
	/// Set by the event handlers and cleared by Update. While doneCreatingCards is false, a request
	/// waits, and only the last selection it got is used.
	/// </summary>
	private bool newCards = false;
	private bool destroyCardBackground = true;
	private bool doneCreatingCards = true;

	private Vector3 currentPosition = Vector3.zero;
	private Vector3 startPosition = Vector3.zero;
	/// <summary>
	/// Kept sorted by CardCompareClass so that CheckIfCardExistsInList can binary-search it. Cards
	/// stay in this list after they are hidden and are reused when the same name comes back.
	/// </summary>
	private List<SelectedUnitCard> cards = new List<SelectedUnitCard>();
	/// <summary>
	/// Cards for the current selection, in display order. RearrangeCards and CalculateCardPosition
	/// read from this list.
	/// </summary>
	private List<SelectedUnitCard> tempCards = new List<SelectedUnitCard>();
	private GameObject unitSlotsGO;
	private SelectedVehicleCard currentlyOpenSlotsCard;

	private int _cardWidth = 0;

	private bool hideCardDetails = false;

	/// <summary>
	/// A scratch card used only as the search key for BinarySearch. It is created once and renamed
	/// for each lookup.
	/// </summary>
	private SelectedUnitCard temporaryCard;
	private GameObject temporaryGameObject;

	void Start ()
	{
		_selectedUnits = new List<Unit>();
		RegisterEventHandlers();
	}

	/// <summary>
	/// Handlers are added in Start but removed in OnDisable. A component that is disabled and then
	/// enabled again will not resubscribe.
	/// </summary>
	void OnDisable()
	{
		UnregisterEventHandlers();
	}

	void RegisterEventHandlers()
	{
		if(mode == Mode.ManagementMode)
			MMCommandSystem.CharacterSelected += CharacterSelected;
		else
		{
			SelectionSystem.charactersSelected += ShowSelectedCharacterCards;
			FireTruck.UnitEnteredOrExittedVehicle += ShowSelectedCharacterCards2;
			FireTruck.PatientPlacedOrRemovedFromVehicle += ShowSelectedCharacterCards2;
		}
	}

	void UnregisterEventHandlers()
	{
		if(mode == Mode.ManagementMode)
			MMCommandSystem.CharacterSelected -= CharacterSelected;
		else
		{
			SelectionSystem.charactersSelected -= ShowSelectedCharacterCards;
			FireTruck.UnitEnteredOrExittedVehicle -= ShowSelectedCharacterCards2;
			FireTruck.PatientPlacedOrRemovedFromVehicle -= ShowSelectedCharacterCards2;
		}
	}

	// Update enables us to wait until the cards are finished to create new ones.
	// That way the game does not crash because two coroutines are trying to modify the same cards at the same time
	private void Update()
	{
		if(newCards && doneCreatingCards)
		{
			newCards = false;
			doneCreatingCards = false;
			StartCoroutine(DestroyPreviousCardAndCreateNew(_nextSelectedUnits));
		}
	}

	/// <summary>
	/// Receives event from SelectionSystem and sets a boolean on so
	/// the update function so it can wait until the cards are done with the animation.
	/// </summary>
	/// <param name="obj"></param>
	private void ShowSelectedCharacterCards(SelectionSystem obj)
	{
		newCards = true;
		// The list is copied so that later changes to obj.Selected don't affect the pending
		// rebuild.
		_nextSelectedUnits = new List<Unit>(obj.Selected);
	}


	/// <summary>
	/// Same as above, but for units or patients entering or leaving a vehicle
	/// </summary>
	/// <param name="trk"></param>
	private void ShowSelectedCharacterCards2(FireTruck trk)
	{
		newCards = true;
		_nextSelectedUnits = new List<Unit>(SelectionSystem.Instance.Selected);
	}

	/// <summary>
	/// Same as above, but for MMCommandSystem
	/// </summary>
	/// <param name="obj"></param>
	private void CharacterSelected(MMCommandSystem obj)
	{
		newCards = true;
		// Null tells the coroutine to use the ManagementMode path. HasSomethingChanged returns
		// true without reading the list.
		_nextSelectedUnits = null;
	}

	/// <summary>
	/// This coroutine checks if there are any cards shown to the player
	/// (in other words if there are any characters shown).
	/// If that's the case it will wait for them to hide and then destroy them.
	/// It will then create new ones.
	/// </summary>
	private IEnumerator DestroyPreviousCardAndCreateNew(List<Unit> selectedUnits = null)
	{			
		// Also set in Update. Clearing it here as well guards against this coroutine being started
		// directly.
		doneCreatingCards = false;
		bool hasSomethingChanged = HasSomethingChanged(selectedUnits);

		if(transform.childCount > 0 && hasSomethingChanged)
		{
			// The wait is skipped only when the last selection was empty, because then no card
			// animation is running.
			bool waitForSeconds = true;
			if(selectedUnits != null)
				waitForSeconds =  _selectedUnits.Count > 0 ? true : false;

			// Started as its own coroutine so that the new cards can come in while the old
			// background slides away. This coroutine waits only animationTime, not the full
			// hide-and-destroy.
			StartCoroutine(HideAndDestroyCards(selectedUnits , hasSomethingChanged));

			if(waitForSeconds)
				yield return new WaitForSeconds(animationTime);
		}

		if( mode == Mode.ManagementMode && MMCommandSystem.Instance.SelectedCharacter != null)
		{
			if(CreateManagementModeCard())
				yield return new WaitForSeconds(animationTime);
		}
		else if(mode == Mode.ActionMode && hasSomethingChanged)
		{
			CreateCards(selectedUnits);
			yield return new WaitForSeconds(animationTime);
		}

		doneCreatingCards = true;
	}

	/// <summary>
	/// This function creates cards for the ActionMode
	/// </summary>
	/// <param name="selectedUnits"></param>
	private void CreateCards(List<Unit> selectedUnits)
	{
		// We need dictionaries so we can use the fireman associated with the character
		Dictionary<Character, Fireman> characters = new Dictionary<Character, Fireman>();
		Dictionary<Vehicle, FireTruck> vehicles = new Dictionary<Vehicle, FireTruck>();
		Dictionary<SupportCharacter, Fireman> supportCharacters = new Dictionary<SupportCharacter, Fireman>();

		int index = 0;
		// Copied before the loop. The "> 6" checks elsewhere compare against this count, not
		// against the number of cards created.
		_selectedUnits = new List<Unit>(selectedUnits);
		currentPosition = Vector3.zero;
		startPosition = Vector3.zero;
		tempCards = new List<SelectedUnitCard>();


		// Separate the units into characters and vehicles
		foreach(Unit unit in selectedUnits)
		{
			if(unit is Fireman)
			{

				Fireman fireman = unit as Fireman;
				// Dictionary.Add throws when a key appears twice, for example two firemen sharing
				// one Character.
				if(fireman.isSupportUnit)
					supportCharacters.Add(fireman.CurrentSupportCharacter,fireman);
				else
					characters.Add(fireman.MyCharacter, fireman);
			}
			else if(unit is FireTruck)
			{
				FireTruck truck = unit as FireTruck;
				vehicles.Add(truck.MyVehicle, truck);
			}
		}

		//the group is too large. Display only the vehicle sprites,
		hideCardDetails = _selectedUnits.Count > 6;

		foreach(Character curUnit in characters.Keys)
		{
			if(index >= 6 && !hideCardDetails) //if we're going to display more than 6 cards, just stop at 6.
				break;
			CreateCharacterCard(curUnit, ref index, characters[curUnit]);
		}

		foreach(Vehicle curUnit in vehicles.Keys)
		{
			if(index >= 6 && !hideCardDetails) //if we're going to display more than 6 cards, just stop at 6.
				break;
			CreateVehicleCard(curUnit, ref index, vehicles[curUnit]);
		}

		foreach(SupportCharacter curUnit in supportCharacters.Keys)
		{
			if(index >= 6 && !hideCardDetails) //if we're going to display more than 6 cards, just stop at 6.
				break;
			CreateSupportUnitCard(curUnit, ref index, supportCharacters[curUnit]);
		}
		
		RearrangeCards();
		CreateBackgroundIfMultipleCardsAreShown() ;
	}

	private bool CreateManagementModeCard()
	{
		int index = 0;	
		GameObject cardGO = Instantiate(characterCardPrefab) as GameObject;
		SelectedCharacterCard card = cardGO.GetComponent<SelectedCharacterCard>();
		card.SetupUnitCard(transform, ref index);
		card.SetupAnimationValues(new Vector3(0, targetYPosition/Screen.height, 0), animationTime);
		cardGO.name = MMCommandSystem.Instance.SelectedCharacter.FirstName + " " +
								MMCommandSystem.Instance.SelectedCharacter.LastName;
		if(card != null)
		{
			card.CurrentCharacter = MMCommandSystem.Instance.SelectedCharacter;
			UIEventListener.Get(cardGO).onClick += OnClickOpenUnitManagement;
			card.ShowCard();
		}
		else
		{
			Destroy(cardGO);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Keeps track of the current position and changes the position
	/// of the GameObject so in order to make them appear next to
	/// each other in the game.
	/// </summary>
	private void RearrangeCards()
	{
		Vector3 offset = Vector3.zero;
		int i = 0;
		// Positions add up from card to card. startPosition holds the sum of all offsets, so
		// subtracting it centres the row. For example, two cards with offsets 0 and 30:
		// currentPosition reaches 30, so the x values are 0*2-30=-30 and 30*2-30=30.
		foreach(SelectedUnitCard card in tempCards)
		{

			if(card != null && card.gameObject.activeSelf)
			{
				offset = Vector3.zero;
				currentPosition += card.position;

				// In compact mode, a card that starts a column (offset.x > 0, or the first card)
				// is lowered by one card height so it sits in the lower row.
				if(card.position.x > 0 || i == 0)
				{
					if(hideCardDetails)
					{
						offset = new Vector3(0, card.CardActualSize.y, 0);
					}
				}


				card.transform.localPosition = (currentPosition * 2) - startPosition - offset;
				card.InitialPosition = card.transform.position;

				// The second card of a column (offset.x == 0) rises one card height further, into
				// the upper row.
				if(card.position.x == 0 && hideCardDetails && i > 0)
				{
					offset = new Vector3(0, card.CardActualSize.y, 0);
				}

				card.SetupAnimationValues(new Vector3(0, (targetYPosition + offset.y*2)/Screen.height, 0), animationTime);
				card.ShowCard();
				i++;
			}
		}
	}


	/// <summary>
	/// Instantiates a background GameObject and scales it so
	/// that it wraps the cards. This only happens if more than
	/// six units are selected.
	/// </summary>
	private void CreateBackgroundIfMultipleCardsAreShown() 
	{
		// Height is taken from the first card only, and is 0 when there are no cards.
		float cardHeight = tempCards.Count > 0 && tempCards[0] != null ? tempCards[0].CardActualSize.y : 0;

		// Scale the BG
		if(6 < _selectedUnits.Count && tempCards.Count > 0) 
		{	
			if(cardBackground == null)
			{
				cardBackground = Instantiate(cardBackgroundPrefab) as GameObject;
				cardBackground.transform.parent = transform;
				cardBackground.transform.localPosition = Vector3.zero - new Vector3(0 , cardHeight/2, 0);
				cardBackgroundPosition = cardBackground.transform.localPosition;
			}
			else
				cardBackground.transform.localPosition = cardBackgroundPosition;

			// Width covers the spread of the cards plus 1.25 card heights of margin. Height is 2.2
			// cards, for the two compact rows.
			cardBackground.transform.localScale = new Vector3(currentPosition.x * 2 + cardHeight*1.25f , cardHeight * 2.2f , 1);
			destroyCardBackground = false;
			
			// move the card down
			float totalMovement = (targetYPosition + cardHeight * 2)/Screen.height;
			iTween.MoveBy(cardBackground, new Vector3(0f, totalMovement , 0.1f), animationTime);
		}
	}


	/// <summary>
	/// Hides the cards and deletes them.
	/// </summary>
	/// <param name="selectedUnits"></param>
	private IEnumerator HideAndDestroyCards(List<Unit> selectedUnits, bool hasSomethingChanged)
	{
		if(mode == Mode.ActionMode)
		{
			foreach(SelectedUnitCard card in cards)
			{
				if(card != null && card.gameObject.activeSelf)
					card.HideCard();
			}

			if(cardBackground != null)
			{
				// Moves down by twice its local y plus half its scale, so it leaves the screen
				// before it may be destroyed.
				iTween.MoveBy(cardBackground, new Vector3(0f, -(cardBackground.transform.localPosition.y*2 + cardBackground.transform.localScale.y/2)/Screen.height , 0.1f), animationTime);
				destroyCardBackground = true;
			}

			HideUnitSlots();
		}
		else
		{
			foreach(Transform child in transform)
			{
				// Iterating a Transform gives only its children, so this check is always true.
				if(child != transform)
				{
					SelectedUnitCard unitCard = child.GetComponentInChildren<SelectedUnitCard>();
					unitCard.HideCard();
				}
			}
		}

		// Cards are only hidden in ActionMode so they can be reused through the cards list. In
		// ManagementMode they are destroyed after the hide animation.
		yield return new WaitForSeconds(animationTime);

		if(mode == Mode.ActionMode)
		{
			// The background is kept when the new selection still needs one. destroyCardBackground
			// turns false again if CreateBackgroundIfMultipleCardsAreShown ran in the meantime.
			if(6 >= selectedUnits.Count && cardBackground != null && destroyCardBackground)
				Destroy(cardBackground);
		}
		else
		{
			foreach(Transform child in transform)
			{
				if(child != transform)
					Destroy(child.gameObject);
			}
		}
	}

	/// <summary>
	/// //Executes the first time and then every time a character is added or removed from a squad
	/// </summary>
	/// <param name="selectedUnits"></param>
	/// <returns></returns>
	private bool HasSomethingChanged(List<Unit> selectedUnits)
	{
		if(mode == Mode.ActionMode)
		{
			// The counts are compared first, so a selection that only grew is also caught.
			// CheckIfAnythingHasChanged only looks for removed units.
			if(_selectedUnits.Count != selectedUnits.Count || CheckIfAnythingHasChanged(selectedUnits, _selectedUnits))
			{
				return true;
			}
			else 
				return false;
		}
		else
			return true;
	}

	/// <summary>
	/// Calculates how many cards the screen can currently fit.
	/// So not all cards takes up as much space and makes the UI cramp.
	/// </summary>
	/// <param name="cardsShown"></param>
	/// <returns></returns>
	private bool CanShowMoreCards(ref int cardsShown)
	{
		if(_cardWidth == 0)
			return true;
		else
		{
			int width = cardsShown * _cardWidth;
			if(width + _cardWidth > Screen.width/2)
				return false;
			else
				cardsShown++;
		}
		
		return true;
	}

	#region CARD CREATION
	/// <summary>
	/// Instantiates a GameObject with a SelectedUnitCard attached to it.
	/// Also keeps track of where the vehicle is on the selected screen already
	/// by keeping a list of cards - if it already exists, no new card is created.
	/// </summary>
	/// <param name="vehicle"></param>
	/// <param name="index"></param>
	/// <param name="truck"></param>
	private void CreateVehicleCard(Vehicle vehicle, ref int index, FireTruck truck)
	{
		if(vehicle == null)
			return;

		int returnIndex = CheckIfCardExistsInList(truck.GetVehicleName());
		SelectedVehicleCard card = null;
		GameObject go = null;
		if(returnIndex < 0)
		{
			if(vehicle.IsSupportUnit)
				go = Instantiate(supportVehicleCardPrefab) as GameObject;
			else
				go = Instantiate(vehicleCardPrefab) as GameObject;
			
			card = go.GetComponent<SelectedVehicleCard>();
			
			card.name = truck.GetVehicleName();
			go.name = truck.GetVehicleName();

			UIEventListener.Get(go).onClick += VehicleCardClicked;

			// When the name is not found, BinarySearch returns the bitwise complement of the
			// insertion point. ~returnIndex turns it back, which keeps cards sorted.
			cards.Insert(~returnIndex, card);
		}
		else
			card = cards[returnIndex] as SelectedVehicleCard;

		tempCards.Add(card);
		
		if(card != null)
		{
			SetupCard(card, truck, ref index);
			card.fireTruck = truck;
			card.CurrentVehicle = vehicle;
		}
		else
			Destroy(go);
	}

	/// <summary>
	/// Same as above, but for characters.
	/// </summary>
	/// <param name="character">Character.</param>
	/// <param name="index">Index.</param>
	private void CreateCharacterCard(Character character, ref int index, Fireman fireman)
	{
		if(character == null)
			return;

		string characterName = character.FirstName + " " + character.LastName;

		int returnIndex = CheckIfCardExistsInList(characterName);

		SelectedCharacterCard card = null;
		GameObject go = null;
		if(returnIndex < 0)
		{
			

			go = Instantiate(characterCardPrefab) as GameObject;
			card = go.GetComponent<SelectedCharacterCard>();
			card.name = characterName;
			go.name = characterName;

			UIEventListener.Get(go).onClick += MoveCameraToSelectedCharacter;

			cards.Insert(~returnIndex, card);
		}
		else
			card = cards[returnIndex] as SelectedCharacterCard;

		tempCards.Add(card);

		if(card != null)
		{
			SetupCard(card,fireman, ref index);
			card.CurrentCharacter = character;
		}
		else
			Destroy(go);
	}

	private void CreateSupportUnitCard(SupportCharacter character, ref int index, Fireman fireman)
	{
		if(character == null)
			return;

		string characterName = character.Name + character.UniqueId;

		int returnIndex = CheckIfCardExistsInList(characterName);

		SelectedSupportCharacterCard card = null;
		GameObject go = null;
		if(returnIndex < 0)
		{
			
				
			go = Instantiate(supportCharacterPrefab) as GameObject;
			card = go.GetComponent<SelectedSupportCharacterCard>();
			card.name = characterName;
			go.name = characterName;

			UIEventListener.Get(go).onClick += MoveCameraToSelectedCharacter;

			cards.Insert(~returnIndex, card);
		}
		else
			card = cards[returnIndex] as SelectedSupportCharacterCard;

		tempCards.Add(card);

		if(card != null)
		{			
			SetupCard(card, fireman, ref index);			
			card.CurrentCharacter = character;
		}
		else
			Destroy(go);
	}

	private void SetupCard(SelectedUnitCharInterface card, Unit owner, ref int index)
	{
		(((SelectedUnitCard) card).gameObject).SetActive(true);
		if(hideCardDetails)
		{
			card.HideDetailsNow();
		}
		else
		{	
			card.ShowDetailsNow();
		}

		card.CardOwner = owner;
		card.SetupUnitCard(transform, ref index);	
		// index has already been advanced by SetupUnitCard, so index-1 is this card's slot.
		CalculateCardPosition(((SelectedUnitCard)card), index-1);
		_cardWidth = (int)card.CardSize.x;
	}

	private void CalculateCardPosition(SelectedUnitCard card, int index)
	{
		if(index > 0)
		{
			// The card before this one is second to last in tempCards, because the caller adds the
			// card before calling SetupCard.
			float prevCardWidth = tempCards[tempCards.Count-2].CardActualSize.x/2;
			float cardWidth = card.CardActualSize.x/2;
			float zPosition = 0;

			if(hideCardDetails)
				zPosition = index % 2 == 0 ? (prevCardWidth + cardWidth)/2 : 0 ;
			else
				zPosition = ((prevCardWidth + cardWidth))/2;

			card.position = new Vector3(zPosition, 0, 0);
			startPosition += card.position;
		}
		else
			card.position = Vector3.zero;
	}

	private void CalculateCardWidth(Transform card)
	{
		if(_cardWidth == 0)
		{
			Bounds cardBounds = NGUIMath.CalculateRelativeWidgetBounds(card);
			_cardWidth = (int)cardBounds.size.x;
		}
	}
	#endregion
	#region  CARD ACTIONS
	/// <summary>
	/// Activated by the card on click.
	/// It's in SelectedCharacterCardManager because we need the camera positions,
	/// we alter the camera to go to the character that is attached to this card.
	/// </summary>
	/// <param name="go"></param>
	private void MoveCameraToSelectedCharacter(GameObject go)
	{
		SelectedUnitCard card = go.GetComponent<SelectedUnitCard>();
		if(card == null)
			return;

		MoveCameraToFireman(card);
	}

	private void MoveCameraToFireman(SelectedUnitCard card)
	{
		Character character = null;
		SupportCharacter supportChar = null;
		if(card is SelectedCharacterCard)
			character = ((SelectedCharacterCard)card).CurrentCharacter;
		else
			supportChar = ((SelectedSupportCharacterCard)card).CurrentCharacter;
		
		Fireman fireman = null;
		foreach(Unit unit in _selectedUnits) // Find the fireman the card is associated with 
		{
			if(unit is Fireman)
			{
				Fireman tempFireman = unit as Fireman;
				if(character != null && tempFireman.MyCharacter == character)
				{
					fireman = tempFireman;
					break;
				}
				if (supportChar != null && tempFireman.CurrentSupportCharacter == supportChar)
				{
					fireman = tempFireman;
					break;
				}
			}
		}
		
		if(fireman != null)
			SetNewTargetForCamera(fireman);
		
		// Every card passed in here is also a SelectedUnitCharInterface. A card that isn't would
		// get the camera move but no click counting.
		if(card is SelectedUnitCharInterface)
			CardClicked(card);
	}

	private void VehicleCardClicked(GameObject go)
	{
		SelectedVehicleCard card = go.GetComponent<SelectedVehicleCard>();
		if(card == null )
			return;

		Vehicle vehicle = card.CurrentVehicle;
		
		MoveCameraToSelectedVehicle(vehicle);

		// Clicking the open card again closes its slots. With more than 6 units the slots never
		// open.
		if(currentlyOpenSlotsCard != card && 6 >= _selectedUnits.Count)
		{
			if(currentlyOpenSlotsCard != null)
				HideUnitSlots();

			ShowUnitsInVehicle(card);
		}
		else
		{
			HideUnitSlots();
		}

		if(card is SelectedUnitCharInterface)
		{
			CardClicked(card);
		}
	}

	/// <summary>
	/// Removes all the units and background from the slots.
	/// </summary>
	private void HideUnitSlots()
	{
		currentlyOpenSlotsCard = null;
		if(unitSlotsGO != null)
		{
			foreach(Transform child in unitSlotsGO.transform)
			{
				foreach(Transform c in child.transform)
				{
					Destroy(c.gameObject);
				}
			}
			NGUITools.SetActive(unitSlotsGO, false);
		}
	}

	/// <summary>
	/// Activated on card click, spawns a unitslots under the vehicle card, and instantiates the prefab in a free slot.
	/// </summary>
	/// <param name="card"></param>
	private void ShowUnitsInVehicle(SelectedVehicleCard card)
	{
		int charactersAmount = card.CurrentVehicle.CharactersIn.Count;
		if(charactersAmount == 0)
		{ 
			return;
		}

		currentlyOpenSlotsCard = card;

		if(unitSlotsGO != null)
			Destroy(unitSlotsGO);
		
		unitSlotsGO = Instantiate(unitSlotsPrefab) as GameObject;
		unitSlotsGO.transform.parent  = transform;

		UISprite bgSprite = ExtensionMethods.FindComponent<UISprite>(unitSlotsGO.transform, "background");
		float spriteSizeY = GUIHelper.Instance.CalculateSpriteSize(bgSprite).y;

		float cardSizeY = GUIHelper.Instance.CalculateSpriteSize(card.transform.GetChild(0).FindComponent<UISprite>("Background")).y;
		

		// With fewer than 3 occupants, the background is halved and the slots are raised to y 0,
		// giving one row.
		if(charactersAmount < 3)
		{
			Vector3 bgScale = bgSprite.transform.localScale;
			spriteSizeY = spriteSizeY/2;
			bgScale.y = spriteSizeY;
			bgSprite.transform.localScale = bgScale;
		}

		float offset = cardSizeY/2 + spriteSizeY/2;

		unitSlotsGO.transform.localPosition = card.transform.localPosition + new Vector3(0, offset, 0); 
		unitSlotsGO.transform.localScale = Vector3.one;

		UnitSlots slots = unitSlotsGO.GetComponent<UnitSlots>();

		foreach(Character curUnit in card.CurrentVehicle.CharactersIn)
		{
			GameObject go = slots.GetNextFreeSlot();

			Vector3 slotPos = go.transform.localPosition;
			if(charactersAmount < 3)
			{
				if(slotPos.y < 0)
				{
					slotPos.y = 0;
				}

				
			}
			else
				if(slotPos.y == 0)
				{
					// With 3 or more occupants, slots at y 0 move down by 20 so they form a second
					// row.
					slotPos.y= -20;
				}


			go.transform.localPosition = slotPos;

			GUIHelper.Instance.CreateCharacterPortrait(curUnit, Vector3.one, ref go);
			if(go.collider == null)
			{
				BoxCollider coll = go.AddComponent<BoxCollider>();
				coll.size = Vector3.one;
			}
			// Assigned with = rather than +=, so a reused slot keeps only one handler.
			UIEventListener.Get(go).onClick = PortraitClicked;

			ExitPersonFromVehicleData exitPersonData = go.GetComponent<ExitPersonFromVehicleData>();
			if(exitPersonData == null)
			{
				exitPersonData = go.AddComponent<ExitPersonFromVehicleData>();
			}

			exitPersonData.character = curUnit;
			exitPersonData.truck = card.fireTruck;

			string tooltipText = Language.Get("AM_TOOLTIP_EXIT_CHARACTER") + " " + curUnit.LastName;
			Vector3 offsetVector = new Vector3(0, go.transform.localScale.y);
			GUIHelper.Instance.CreateTooltip(go, tooltipText, offsetVector);
		}
	}

	private void PortraitClicked(GameObject go)
	{
		ExitPersonFromVehicleData info = go.GetComponent<ExitPersonFromVehicleData>();
		if(info != null)
		{
			info.truck.ExitPerson(null, info.character);
			// The portrait, its exit data and its collider are removed so the empty slot can no
			// longer be clicked.
			Destroy(go.transform.GetChild(0).gameObject);
			Destroy(info);
			Destroy(go.collider);
		}
	}

	/// <summary>
	/// Same as above, but for vehicles.
	/// </summary>
	/// <param name="vehicle"></param>
	private void MoveCameraToSelectedVehicle(Vehicle vehicle)
	{
		FireTruck truck = null;
		foreach(Unit unit in _selectedUnits) // Find the Truck the card is associated with 
		{
			if(unit is FireTruck)
			{
				FireTruck tempFireTruck = unit as FireTruck;
				if(tempFireTruck.MyVehicle == vehicle)
				{
					truck = tempFireTruck;
					break;
				}
			}
		}
		
		if(truck != null)
			SetNewTargetForCamera(truck);
	}

	/// <summary>
	/// Handles the double-click on a card.
	/// </summary>
	/// <param name="card"></param>
	private void CardClicked(SelectedUnitCharInterface card)
	{
		card.CardClickAmount ++;

		// With shift held, a single click deselects the unit and the click count is not reset.
		if(SelectionSystem.Instance.shiftOn)
		{
			SelectionSystem.Instance.DeselectSpecificUnit(card.CardOwner);
		}
		else if(card.CardClickAmount >= 2)
		{
			if(card.CardOwner != null)
				SelectionSystem.Instance.SelectSpecificUnit(card.CardOwner);
			card.SetCardToZero();
		}
	}


	/// <summary>
	/// Used by other functions to transfer the camera to a character or a vehicle.
	/// </summary>
	/// <param name="unit"></param>
	private void SetNewTargetForCamera(Unit unit)
	{
		if(!SelectionSystem.Instance.shiftOn)
		{
			Transform cameraAnchor = unit.transform.FindByName("CameraAnchor", true, false);
			
			if(cameraAnchor != null)
			{
				maxCamera.Instance.SetNewTarget(cameraAnchor);
			}
		}
	}

	#endregion

	#region CARD FUNCTIONS

	public void OnHoverShowTooltip(GameObject go, bool isOver)
	{
		Tooltip tooltip = go.GetComponentInChildren<Tooltip>();
		if(tooltip != null)	tooltip.ShowTooltip(isOver);
	}

	/// <summary>
	/// This function is for the management mode.
	/// Closes the stats window (if it is open) when opening a new unit
	/// </summary>
	/// <param name="go"></param>
	public void OnClickOpenUnitManagement(GameObject go)
	{
		GameObject[] windows = GameObject.FindGameObjectsWithTag("window");
		foreach(GameObject window in windows)
		{
			NGUITools.SetActive(window, false);
		}

		if(menuToOpenOnClick != null)
		{
			InstantiatePersonnelItems table = menuToOpenOnClick.transform.FindComponent<InstantiatePersonnelItems>("PersonnelTable");
			if(table != null)
			{
				
				table.SelectedCharacter = MMCommandSystem.Instance.SelectedCharacter;
			}
			
			NGUITools.SetActive(menuToOpenOnClick, true);
		}
	}

	#endregion

	#region HELPER FUNCTIONS

	private bool CheckIfAnythingHasChanged(List<Unit> selected, List<Unit> lastSelected)
	{
		// first we check if there is some unit(s) that is not in the new list
		foreach(Unit unit in lastSelected)
		{
			if(!selected.Exists(m => m == unit))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the card's index when the name is found. Otherwise it returns a negative value whose
	/// complement is where to insert it.
	/// </summary>
	private int CheckIfCardExistsInList(string name)
	{
		if(temporaryGameObject == null)
			temporaryGameObject = new GameObject();

		if(temporaryCard == null)
			temporaryCard = temporaryGameObject.AddComponent<SelectedUnitCard>();


		temporaryCard.name = name;
		var comp = new CardCompareClass();
		int search = cards.BinarySearch(temporaryCard, comp);
		return search;
	}
	#endregion
}


#region CARD COMPARER
public class CardCompareClass : IComparer<SelectedUnitCard>
{
	/// <summary>
	/// The left-hand name of the comparison in progress.
	/// </summary>
	string x =  null;
	
	
	/// <summary>
	/// a compare to function that compares all the cards names ...
	/// Fancy comparison magic
	/// </summary>
	/// <param name="thisCard"></param>
	/// <param name="thatCard"></param>
	/// <returns></returns>
	public int Compare(SelectedUnitCard thisCard, SelectedUnitCard thatCard)
	{
		x = thisCard.name;

		string y = thatCard.name;
		if(x == null)
		{
			if(y == null)
				return 0;
			else
				return -1;
		}
		else
		{
			if(y == null)
				return 1;

			// Shorter names sort first. Names of equal length use string.CompareTo. The cards list
			// must stay in this order.
			int retVal = x.Length.CompareTo(y.Length);
			
			if(retVal != 0)
				return retVal;
			
			return x.CompareTo(y);
		}
	}
	
}
#endregion
