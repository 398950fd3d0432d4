/*
 * Keeps an on-screen roster of chosen characters and vehicles in step with the assembly cards.
 * Card add and remove events create or destroy roster item objects under two grids, and each
 * change is passed on through this class's own static events. Awake runs Init, which finds the
 * grids and the dispatch tab parts, subscribes to the card and item events, saves the tab's
 * colours and starts the tab disabled. Every grid update re-checks whether the dispatch tab should
 * be usable. OnDestroy unsubscribes, because static events would otherwise keep calling a
 * destroyed instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class AssemblyRoster : MonoBehaviour {
  #region Events
  /// <summary>
  /// Static, so listeners subscribe without a reference to the roster; each is raised only after
  /// the matching roster change has been made.
  /// </summary>
  public static event Action<Vehicle> AddVehiclePressed;
  public static event Action<Vehicle> RemoveVehiclePressed;
  public static event Action<Character> AddCharacterPressed;
  public static event Action<Character> RemoveCharacterPressed;
  public static event Action<Vehicle> VehicleSelected;
  public static event Action<Character> CharacterSelected;
  #endregion

  #region Inspector Fields
  public GameObject dispatchTab;
  /// <summary>
  /// Applied to the dispatch tab while it is disabled; the enabled look comes from the colours
  /// saved at start-up.
  /// </summary>
  public Color disabledFontColor, disabledBackgroundColor;
  #endregion

  #region Private Variables
  private UIGrid _characterGrid;
  private UIGrid _vehicleGrid;
  private UISlicedSprite _dispatchTabBackground;
  private UILabel _dispatchTabLabel;
  /// <summary>
  /// Characters currently on the roster, in the order added; vehicles are not recorded here.
  /// </summary>
  private List<Character> _addedCharacters;
  private Color _originalFontColor, _originalBackgroundColor;
  #endregion

  #region MonoBehaviour

  void Awake () {
    Init ();
  }

  #endregion
	
  #region Initialization

  private void Init () {
    _addedCharacters = new List<Character>();
    FindAndGetComponents();
    RegisterEventHandlers();
    SaveOriginalColors();
    // The tab stays disabled until a later grid update finds at least one vehicle on the roster.
    ToggleTabAvailability(false);
  }

  private void FindAndGetComponents () {
    Transform characterGridTransform = transform.Find("SelectedRoster/Personnel");
    Transform vehicleGridTransform = transform.Find("SelectedRoster/Vehicles");
    if (characterGridTransform == null || vehicleGridTransform == null) {
      Debug.LogError("Unable to find transforms, check prefab!");
      return;
    }
    _characterGrid = characterGridTransform.GetComponent<UIGrid>();
    _vehicleGrid = vehicleGridTransform.GetComponent<UIGrid>();
    // Looks under the inspector-assigned dispatchTab for its Background and Label children.
    _dispatchTabBackground = dispatchTab.transform.Find("Background").gameObject.GetComponent<UISlicedSprite>();
    _dispatchTabLabel = dispatchTab.transform.Find("Label").gameObject.GetComponent<UILabel>();
    if (_characterGrid == null || _vehicleGrid == null || _dispatchTabBackground == null || _dispatchTabLabel == null) {
      Debug.LogError("Unable to get componenents, check prefab!");
    }
  }

  private void SaveOriginalColors () {
    Transform dispatchBg, dispatchLabel;
    dispatchBg = dispatchTab.transform.Find("Background");
    dispatchLabel = dispatchTab.transform.Find("Label");
    if (dispatchBg == null || dispatchLabel == null) {
      Debug.LogError("Unable to find transforms, check prefab!");
      return;
    }
    // Must run before the first ToggleTabAvailability(false), which overwrites these colours;
    // otherwise the saved originals would be the disabled colours.
    _originalBackgroundColor = dispatchBg.gameObject.GetComponent<UISlicedSprite>().color;
    _originalFontColor = dispatchLabel.gameObject.GetComponent<UILabel>().color;
  }

  void ToggleTabAvailability (bool isActive) {
    if (isActive) {
      // Turning the BoxCollider on or off controls whether the tab can be clicked at all,
      // separately from how it looks.
      dispatchTab.GetComponent<BoxCollider>().enabled = true;
      _dispatchTabBackground.color = _originalBackgroundColor;
      _dispatchTabLabel.color = _originalFontColor;
    }
    else {
      dispatchTab.GetComponent<BoxCollider>().enabled = false;
      _dispatchTabBackground.color = disabledBackgroundColor;
      _dispatchTabLabel.color = disabledFontColor;    
    }
  }

  private void RegisterEventHandlers () {
    AssemblyCharacterCard.RosterAdd += AddCharacterItem;
    AssemblyVehicleCard.RosterAdd += AddVehicleItem;
    AssemblyCharacterCard.RosterRemove += RemoveCharacterItem;
    AssemblyVehicleCard.RosterRemove += RemoveVehicleItem;
    // Grid re-layout and the tab check also run on these item-destroyed events; the remove methods
    // themselves do not reposition the grids.
    AssemblyCharacterItem.ItemDestroyed += UpdateCharacterGrid;
    AssemblyVehicleItem.ItemDestroyed += UpdateVehicleGrid;
  }

  void OnDestroy () {
    UnegisterEventHandlers();
  }

  /// <summary>
  /// Removes exactly the delegates added in RegisterEventHandlers.
  /// </summary>
  private void UnegisterEventHandlers () {
    AssemblyCharacterCard.RosterAdd -= AddCharacterItem;
    AssemblyVehicleCard.RosterAdd -= AddVehicleItem;
    AssemblyCharacterCard.RosterRemove -= RemoveCharacterItem;
    AssemblyVehicleCard.RosterRemove -= RemoveVehicleItem;
    AssemblyCharacterItem.ItemDestroyed -= UpdateCharacterGrid;
    AssemblyVehicleItem.ItemDestroyed -= UpdateVehicleGrid;
  }

  #endregion

  #region Add And Remove

  public void AddCharacterItem (Character character) {
    // Setting transform.parent keeps world scale and position, so both are reset to be relative to
    // the grid.
    GameObject characterItem = Object.Instantiate(Resources.Load("GUI/RosterCharacterItem")) as GameObject;
    characterItem.transform.parent = _characterGrid.transform;
    characterItem.transform.localScale = Vector3.one;
    characterItem.transform.localPosition = Vector3.zero;
    AssemblyCharacterItem item = characterItem.AddComponent<AssemblyCharacterItem>();
    // Marking the item as Roster lets the remove methods tell it apart from other items of the
    // same class under this object.
    item.MyType = AssemblyCharacterItem.ItemType.Roster;
    item.MyCharacter = character;
    UIEventListener.Get(characterItem).onClick += CharacterClicked;
    // repositionNow makes the UIGrid lay out its children again, which places the new item.
    UpdateCharacterGrid();
    _addedCharacters.Add(character);

    if (AddCharacterPressed != null) {
      AddCharacterPressed(character);
    }
  }

  public void AddVehicleItem (Vehicle vehicle) {
    GameObject vehicleItem = Object.Instantiate(Resources.Load("GUI/RosterVehicleItem")) as GameObject;
    vehicleItem.transform.parent = _vehicleGrid.transform;
    vehicleItem.transform.localScale = Vector3.one;
    vehicleItem.transform.localPosition = Vector3.zero;
    AssemblyVehicleItem item = vehicleItem.AddComponent<AssemblyVehicleItem>();
    item.MyType = AssemblyVehicleItem.ItemType.Roster;
    item.MyVehicle = vehicle;
    UIEventListener.Get(vehicleItem).onClick += VehicleClicked;
    UpdateVehicleGrid();

    if (AddVehiclePressed != null) {
      AddVehiclePressed(vehicle);
    }
  }

  public void RemoveVehicleItem (Vehicle vehicle) {
    // Searches the whole hierarchy under this object, and only the first matching roster item is
    // destroyed. A vehicle added twice has two items and needs two removes.
    AssemblyVehicleItem[] vehicleItems = gameObject.GetComponentsInChildren<AssemblyVehicleItem>();
    foreach (AssemblyVehicleItem item in vehicleItems) {
      if (vehicle == item.MyVehicle && item.MyType == AssemblyVehicleItem.ItemType.Roster) {
        Destroy(item.gameObject);
        if (RemoveVehiclePressed != null) {
          RemoveVehiclePressed(vehicle);
        }
        break;
      }
    }
  }

  public void RemoveCharacterItem (Character character) {
    AssemblyCharacterItem[] characterItems = gameObject.GetComponentsInChildren<AssemblyCharacterItem>();
    foreach (AssemblyCharacterItem item in characterItems) {
      if (character == item.MyCharacter && item.MyType == AssemblyCharacterItem.ItemType.Roster) {
        Destroy(item.gameObject);
        if (RemoveCharacterPressed != null) {
          RemoveCharacterPressed(character);
        }
        // List.Remove takes out only the first equal entry, matching the single item destroyed
        // above.
        _addedCharacters.Remove(character);
        break;
      }
    }
  }

  #endregion

  #region Events

  void VehicleClicked (GameObject go) {
    // Relies on the clicked object carrying the item component attached when it was added.
    AssemblyVehicleItem vehicleItem = go.GetComponent<AssemblyVehicleItem>();
    Vehicle vehicle = vehicleItem.MyVehicle;
    if (VehicleSelected != null) {
      VehicleSelected(vehicle);
    }
  }

  void CharacterClicked (GameObject go) {
    AssemblyCharacterItem characterItem = go.GetComponent<AssemblyCharacterItem>();
    Character character = characterItem.MyCharacter;
    if (CharacterSelected != null) {
      CharacterSelected(character);
    }
  }

  #endregion

  #region Update Grids

  /// <summary>
  /// The optional parameter lets this method be both an ItemDestroyed handler and a plain call; its
  /// value is not used.
  /// </summary>
  void UpdateVehicleGrid (Vehicle vehicle = null) {
    _vehicleGrid.repositionNow = true;
    UpdateTabVisibility();    
  }

  void UpdateCharacterGrid (Character character = null) {
    _characterGrid.repositionNow = true;
    UpdateTabVisibility();
  }

  void UpdateTabVisibility () {
    // Availability follows FreePlayController's vehicle roster, not this grid's children. With
    // Count 0 the collider is off and the disabled colours are shown.
    if (FreePlayController.Instance.VehicleRoster.Count > 0) {
      ToggleTabAvailability(true);
    }
    else {
      ToggleTabAvailability(false);
    }
  }

  #endregion

  #region Getters

  /// <summary>
  /// Returns the live list, so changes made by a caller change the roster's own record.
  /// </summary>
  public List<Character> GetAddedCharacters () {
    return _addedCharacters;
  }

  #endregion
}
