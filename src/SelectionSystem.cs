/*
 * Turns mouse and keyboard input into a unit selection and routes orders given to that selection.
 * MouseDown, MouseStay and MouseUp must be called in that order, since each reads state the
 * earlier one set, and together they build a click or drag selection. Update purges inactive units
 * and polls Shift, Ctrl/Alt and number keys for waypoint queuing, selection shortcuts and control
 * groups. The shared list _selection drives the target pointers placed over command targets, the
 * commands offered for a target, and group moves. Moves ordered while Shift is held are recorded
 * as WaypointMovement steps in a WaypointSystem, and releasing Shift sends the first step.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelectionSystem : MonoBehaviour
{
    /// <summary>
    /// Chooses how MoveInGroup lays out destinations: RelativePositions keeps the units' current
    /// offsets, Grid packs them into a grid centred on the clicked point, and None falls to the
    /// default branch that sends every unit to the same point.
    /// </summary>
    public enum GroupMoveType
    {
        RelativePositions,
        Grid,
        None
    }

    /// <summary>
    /// Static, so every listener hears it whichever instance raises it; the system is passed in so
    /// handlers can read Selected from it.
    /// </summary>
    public static event Action<SelectionSystem> charactersSelected;
    public static event Action SelectionCleared;

    /// <summary>
    /// Set from the inspector but overwritten with Grid in Awake.
    /// </summary>
    public GroupMoveType groupMoveType = GroupMoveType.Grid;

    public Transform targetPointerPrefab;
    
    /// <summary>
    /// True once the mouse has moved since MouseDown; it makes MouseUp treat the release as a drag
    /// selection and makes OnGUI draw the box.
    /// </summary>
    private bool _mouseDownAndMoved = false;
    private List<Unit> _selection = new List<Unit>();
    /// <summary>
    /// Units listed here are skipped by drag, click, C/V shortcut and group selection; membership
    /// is tested by reference.
    /// </summary>
    private List<Unit> _ignoredUnits = new List<Unit>();
    /// <summary>
    /// Kept in GUI coordinates, with y measured from the top of the screen, so MouseUp can test it
    /// against flipped screen points and GUI.Box can draw it directly.
    /// </summary>
    private Rect _selectionRect = new Rect();
    private Vector2 _selectionStartPoint = new Vector2();
    private Vector2 _selectionEndPoint = new Vector2();

    /// <summary>
    /// Pointer objects currently spawned over targets; DoUpdateTargetPointers rebuilds them from
    /// scratch.
    /// </summary>
    private List<Transform> _targetPointers = new List<Transform>();

    [HideInInspector]
    public ParticleSystem waypointCommandEffect;

    /// <summary>
    /// Follows the left Shift key via ShiftHandling. wasShiftOn is set on the frame Shift is
    /// released and cleared on the next Shift-up frame or by MoveInGroup.
    /// </summary>
    [HideInInspector]
    public bool shiftOn;
    [HideInInspector]
    public bool wasShiftOn;
    /// <summary>
    /// Set by MoveToGrid whenever a move is ordered; ShiftHandling dispatches the queued path on
    /// release only if it is true, and clears it on every Shift-up frame.
    /// </summary>
    [HideInInspector]
    public bool pathWasSet;
    [HideInInspector]
    public WaypointSystem waypointSystem;
    [HideInInspector]
    public List <WaypointSystem> waypoints = new List<WaypointSystem>();
    [HideInInspector]
    public int waypointIndex = -1;

    
    /// <summary>
    /// Captured at MouseDown so a press that began over a UI element neither draws a box nor
    /// changes the selection.
    /// </summary>
    private bool _isMouseOverGUI = false;

    /// <summary>
    /// Returns the live list, not a copy, so callers see and can alter the selection directly.
    /// </summary>
    public List<Unit> Selected
    {
        get
        {
            return _selection;
        }
    }

    public List<Unit> IgnoredUnits
    {
        get
        {
            return _ignoredUnits;
        }
        set
        {
            _ignoredUnits = value;
        }
    }

    public bool IsLassoSelection
    {
        get
        {
            return _mouseDownAndMoved;
        }
    }

    private static SelectionSystem _instance;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; WaypointSystem.DestroyWaypoints reaches back through
    /// it, so it must be set while paths are being finished.
    /// </summary>
    public static SelectionSystem Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Control groups keyed by number key; each Group holds its own list of units.
    /// </summary>
    public List<Group> groups = new List<Group>();

    [HideInInspector]
    public int lastGroup = -1;

    void Awake()
    {
        _instance = this;
        // Forces grid formation whatever the inspector held.
        groupMoveType = GroupMoveType.Grid;
    }

    void OnDestroy()
    {
        _instance = null;
    }


    /// <summary>
    /// Re-raises charactersSelected without changing the selection, so listeners can refresh when a
    /// unit drops out.
    /// </summary>
    public void UnitBecameInactive()
    {
        if (charactersSelected != null)
            charactersSelected(this);
    }

    public void MouseDown()
    {
        _mouseDownAndMoved = false;
        _selectionStartPoint.x = Input.mousePosition.x;
        // Input.mousePosition has its origin at the bottom left, GUI space at the top left, so y
        // is flipped: mouse y 100 on a 1080-pixel camera becomes 980.
        _selectionStartPoint.y = Camera.main.pixelHeight - Input.mousePosition.y;
        _isMouseOverGUI = UICamera.hoveredObject != null;
    }

    /// <summary>
    /// Called while the button is held; any change from the start point, even one pixel, switches
    /// the press from click to drag for the rest of the press.
    /// </summary>
    public void MouseStay()
    {
        if (_isMouseOverGUI)
            return;

        if (_selectionStartPoint.x != Input.mousePosition.x ||
            _selectionStartPoint.y != (Camera.main.pixelHeight - Input.mousePosition.y))
        {
            _mouseDownAndMoved = true;
        }

        // Update selection rect

        if (_mouseDownAndMoved)
        {
            // The end point is refreshed only once dragging; before that the rect is built from an
            // old end point, but MouseUp and OnGUI ignore it while _mouseDownAndMoved is false.
            _selectionEndPoint.x = Input.mousePosition.x;
            _selectionEndPoint.y = Camera.main.pixelHeight - Input.mousePosition.y;
        }

        // Normalises the rect so min stays below max whatever the drag direction: start (100, 50)
        // dragged to (40, 80) gives xMin 40, xMax 100, yMin 50, yMax 80.
        if ((_selectionEndPoint.x >= _selectionStartPoint.x))
        {
            _selectionRect.xMin = _selectionStartPoint.x;
            _selectionRect.xMax = _selectionEndPoint.x;
        }
        else
        {
            _selectionRect.xMin = _selectionEndPoint.x;
            _selectionRect.xMax = _selectionStartPoint.x;
        }

        if ((_selectionEndPoint.y >= _selectionStartPoint.y))
        {
            _selectionRect.yMin = _selectionStartPoint.y;
            _selectionRect.yMax = _selectionEndPoint.y;
        }
        else
        {
            _selectionRect.yMin = _selectionEndPoint.y;
            _selectionRect.yMax = _selectionStartPoint.y;
        }
    }

    /// <summary>
    /// Resolves the press as a drag, a click on a unit, or nothing, then raises charactersSelected
    /// and rebuilds target pointers. Shift makes drags add to the selection and lets clicks remove
    /// units.
    /// </summary>
    public void MouseUp()
    {
        // Don't change selection after clicking on GUI elements.
        if (_isMouseOverGUI)
        {
            _isMouseOverGUI = false;
            return;
        }
			
        // Without Shift the old selection is dropped on any drag, and on a click unless the cursor
        // is over a UI element at release.
        if (!shiftOn)
        {
            //ClearSelection when we don't have anything to select.
            if (UICamera.hoveredObject == null || (_mouseDownAndMoved && !shiftOn))
            {
                ClearSelection();
            }
        }

        if (_mouseDownAndMoved)
        {
            HideEveryWaypointPaths();

            // Find things to select.
            bool firstToSelect = true;
            // Each active unit is projected to screen space and its y flipped to match the
            // GUI-space rect; p.z > 0 keeps out units behind the camera, whose projections can
            // still land inside the rect.
            foreach (Unit unit in Unit.allUnits)
            {
                if (unit.gameObject.activeSelf)
                {
                    Vector3 p = Camera.main.WorldToScreenPoint(unit.transform.position);
                    p.y = Camera.main.pixelHeight - p.y;
                    if (p.z > 0 && _selectionRect.Contains(p))
                    {
                        if (!_selection.Contains(unit))
						{
							if (!CheckIfUnitIsIgnored(unit))
							{
                                _selection.Add(unit);

                                unit.Selected = true;
                                // Only the first unit added by this drag gets isPressed true;
                                // every later one gets false.
                                unit.isPressed = firstToSelect;
                                firstToSelect = false;
                            }
                        }
                    }
                }
            }
        }
        else if (UICamera.hoveredObject == null)
        {
            HideEveryWaypointPaths();
            // The list runs from the topmost object down; the first non-ignored Unit found is
            // acted on and the loop stops there, so nothing beneath it is picked.
            List<maxCamera.UnderCursor> list = maxCamera.Instance.GetObjectsUnderCursorFromTopToBottom();
            foreach (maxCamera.UnderCursor under in list)
            {
                Unit unit = under.gameObject.GetComponent<Unit>();
                if (unit && !CheckIfUnitIsIgnored(unit))
                {
                    // With Shift, clicking an already selected unit removes it; without Shift the
                    // selection was cleared above, so the unit is simply added again.
                    if (!_selection.Contains(unit))
                    {
                        _selection.Add(unit);
                        unit.Selected = true;
                    }
                    else if (shiftOn)
                    {
                        _selection.Remove(unit);
                        unit.Selected = false;
                    }
                    // Called for adding and removing alike, so either counts toward the
                    // repeat-click check in UnitClicked.
                    UnitClicked(unit);
                    break;
                }
            }
        }

        if (charactersSelected != null) charactersSelected(this);

        // Reset so OnGUI stops drawing the box after release.
        _mouseDownAndMoved = false;

        UpdateTargetPointers();
    }

    public void UpdateTargetPointers()
    {
        StartCoroutine(DoUpdateTargetPointers());
    }

    /// <summary>
    /// All the work happens before the single yield, so the coroutine finishes on its first step.
    /// The old pointers are copied out first and destroyed only after the new ones are spawned.
    /// </summary>
    IEnumerator DoUpdateTargetPointers()
    {
        Transform[] pointers = _targetPointers.ToArray();
        _targetPointers.Clear();
        
        foreach (CommandTarget target in CommandTarget.allCommandTargets)
        {
            if (target.gameObject.activeInHierarchy && !target.GetComponent<Terrain>())
            {
                // Only one pointer is placed per exact position, even when several targets share
                // it.
                if (_targetPointers.Exists(tgp => tgp.position == target.transform.position))
                {
                    continue;
                }

                List<Unit.Command> commands = new List<Unit.Command>();
                // A pointer needs at least one command that every selected unit can run on the
                // target, and one of the four types CommandTypes accepts; with an empty selection
                // no commands are gathered, so no pointers appear.
                GetSelectionCommandsForTarget(target, ref commands);
                if (commands.Count > 0 && CanWeShowIndicatorHere(commands))
                {
                    CarryableObject carryableObject = target.GetComponent<CarryableObject>();
                    // Stored and PartOfOther carryables get no pointer, and a stretcher already
                    // holding a patient gets none either.
                    if (!carryableObject || carryableObject.currentState != CarryableObject.State.InStorage &&
                        carryableObject.currentState != CarryableObject.State.PartOfOther && CheckIfStretcherIsUsed(carryableObject))
                    {
                        Transform targetPointer = Instantiate(targetPointerPrefab,  target.transform.position, Quaternion.identity) as Transform;
                        _targetPointers.Add(targetPointer);
                    }
                }
            }
        }

        foreach (Transform t in pointers)
        {
            Destroy(t.gameObject);
        }
        yield return null;
    }

    /// <summary>
    /// Returns false only for a Stretcher whose carryPatient is set; every other carryable returns
    /// true.
    /// </summary>
    private bool CheckIfStretcherIsUsed(CarryableObject carryableObject)
    {
        if (carryableObject is Stretcher)
        {
            Stretcher stretcher = carryableObject as Stretcher;

            if (stretcher.carryPatient != null)
            {
                return false;
            }
            return true;
        }
        return true;

    }

    private bool CanWeShowIndicatorHere(List<Unit.Command> commands)
    {
        if (commands.Exists(cmd => CommandTypes(cmd.type)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Lists the command types that earn a target a pointer.
    /// </summary>
    private bool CommandTypes(Unit.CommandType command)
    {
        switch (command)
        {
            case Unit.CommandType.AttachHoseToSupply: return true;
            case Unit.CommandType.AttachHoseToCoupler: return true;
            case Unit.CommandType.Examine: return true;
            case Unit.CommandType.TakeOtherEndOfStretcher: return true;
            default: return false;
        }
    }

    /// <summary>
    /// Inactive units are purged before anything else reads the selection this frame. ShiftHandling
    /// must run before HideShowWaypointPathForUnits, whose show and hide branches key off the
    /// shiftOn/wasShiftOn pair it has just updated.
    /// </summary>
    public void Update()
    {
        _selection.RemoveAll(unit => !unit.gameObject.activeSelf);

        ShiftHandling();
        
        HideShowWaypointPathForUnits();

        GroupHandling();
        KeySelectionHandling();
        
    }
    
    private void ShiftHandling()
    {
        // Only the left Shift key counts.
        if (Input.GetKey(KeyCode.LeftShift))
        {
            shiftOn = true;
        }
        else
        {
            if (shiftOn)
            {
                // On the release frame wasShiftOn is raised, so HideShowWaypointPathForUnits hides
                // the paths and the next Shift-up frame resets waypointIndex.
                wasShiftOn = shiftOn;
                // If moves were queued during this hold, each node of the first WaypointMovement
                // is sent as a MoveTo; later steps are sent by WaypointSystem.GetAnotherWayPoint
                // when it is called.
                if (waypointIndex >= 0 && waypointSystem != null && waypointSystem.waypointMovements.Count > 0 && pathWasSet)
                {
                    foreach (WaypointNode wayPointNode in waypointSystem.GetWaypoint(0).waypointNodes)
                    {
                        wayPointNode.unit.SendCommand(Unit.CommandType.MoveTo, wayPointNode.node);
                    }
                }
            }
            else if (wasShiftOn)
            {
                wasShiftOn = false;
                waypointIndex = -1;
            }
            pathWasSet = false;
            shiftOn = false;
        }
    }

    private void UnitClicked(Unit unit)
    {
        unit.UnitClickAmount++;
        // A second click on the same unit selects every unit of the same kind. The ignore check
        // uses each candidate u, so ignored units of that kind are skipped here.
        if (unit.UnitClickAmount >= 2)
        {
            // The selection is rebuilt from scratch, clicked unit first. Firemen match on
            // MyCharacter profession when both have a character, otherwise on support character
            // profession; fire trucks match on vehicle type; any SpecialUnit matches any other.
            ClearSelection();
            _selection.Add(unit);
            foreach (Unit u in Unit.allUnits)
            {
                if (!CheckIfUnitIsIgnored(u) && u != unit)
                {
                    if (unit is Fireman && u is Fireman)
                    {
                        Fireman fireman = unit as Fireman;
                        Fireman tempFireman = u as Fireman;
                        if (fireman.MyCharacter != null && tempFireman.MyCharacter != null)
                        {
                            if (fireman.MyCharacter.CurrentProfession == tempFireman.MyCharacter.CurrentProfession)
                            {
                                _selection.Add(u);
                            }
                        }
                        else if (fireman.CurrentSupportCharacter != null && tempFireman.CurrentSupportCharacter != null)
                        {
                            if (fireman.CurrentSupportCharacter.Profession == tempFireman.CurrentSupportCharacter.Profession)
                            {
                                _selection.Add(u);
                            }
                        }
                    }
                    else if (unit is FireTruck && u is FireTruck)
                    {
                        if ((unit as FireTruck).MyVehicle.Type == (u as FireTruck).MyVehicle.Type)
                        {
                            _selection.Add(u);
                        }
                    }
                    else if (unit is SpecialUnit && u is SpecialUnit)
                    {
                        _selection.Add(u);
                    }
                }
            }
            // UpdateSelection marks every collected unit selected, notifies listeners and rebuilds
            // pointers; SetClickAmountToZero is then called on the clicked unit.
            UpdateSelection();
            unit.SetClickAmountToZero();
        }
    }

    /// <summary>
    /// With left Ctrl or left Alt held, A selects every unit, C firemen and special units, and V
    /// fire trucks. C and V skip ignored units, while A copies Unit.allUnits as is. Each clears the
    /// old selection and replaces the list with a new one.
    /// </summary>
    public void KeySelectionHandling()
    {
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.LeftAlt))
        {
            List<Unit> selectThese = new List<Unit>();
            if (Input.GetKeyDown(KeyCode.A))
            {
                ClearSelection();
                _selection = new List<Unit>(Unit.allUnits);
                UpdateSelection();
            }
            else if (Input.GetKeyDown(KeyCode.C))
            {
                ClearSelection();
                selectThese = new List<Unit>();
                foreach (Unit unit in Unit.allUnits)
                {
                    if (unit is Fireman || unit is SpecialUnit)
						if (!CheckIfUnitIsIgnored(unit))
							selectThese.Add(unit);
                }
                _selection = new List<Unit>(selectThese);
                UpdateSelection();
            }
            else if (Input.GetKeyDown(KeyCode.V))
            {
                ClearSelection();
                selectThese = new List<Unit>();
                foreach (Unit unit in Unit.allUnits)
                {
                    if (unit is FireTruck)
                        if (!CheckIfUnitIsIgnored(unit))
							selectThese.Add(unit);
                }
                _selection = new List<Unit>(selectThese);
                UpdateSelection();
            }
        }
    }

    /// <summary>
    /// Marks every unit in _selection selected, then notifies and rebuilds pointers; code that
    /// assigns _selection directly relies on this to bring the units' flags in line.
    /// </summary>
    public void UpdateSelection()
    {
        SetUnitsActive(true, _selection);

        if (charactersSelected != null)
            charactersSelected(this);

        UpdateTargetPointers();
    }

    /// <summary>
    /// Units are deselected and their paths hidden while still in the list, then the list is
    /// emptied and SelectionCleared raised; charactersSelected is not raised here.
    /// </summary>
    public void ClearSelection()
    {
        SetUnitsActive(false, _selection);
        _selection.Clear();
        if (SelectionCleared != null)
            SelectionCleared();
    }

    /// <summary>
    /// When deselecting, each unit's own path is hidden. The closing HideEveryWaypointPaths acts
    /// only if _selection is empty at that moment.
    /// </summary>
    public void SetUnitsActive(bool active, List<Unit> units)
    {
        foreach (Unit unit in units)
        {
            if (!active)
			{
                HideShowWaypointPathForSelectedUnit(unit, false);
            }
            unit.Selected = active;
        }
        HideEveryWaypointPaths();
    }

    public bool CheckIfSpecificUnitIsSelected(Unit unit)
    {
        return _selection.Exists(m => m == unit);
    }

    /// <summary>
    /// Does nothing when the unit isn't selected, and then no event fires.
    /// </summary>
    public void DeselectSpecificUnit(Unit unit)
    {
        if (_selection.Exists(m => m == unit))
        {
            unit.Selected = false;
            _selection.Remove(unit);

            if (charactersSelected != null)
            {
                charactersSelected(this);
            }

            UpdateTargetPointers();
        }
    }

    public void IgnoreSpecificUnit(Unit unit)
    {
        _ignoredUnits.Add(unit);
    }

    public void IgnoreSpecificUnits(List<Unit> units)
    {
        _ignoredUnits.AddRange(units);
    }

    public void RemoveIgnoredUnit(Unit unit)
    {
        _ignoredUnits.Remove(unit);
    }
    

    public void RemoveIgnoredUnits(List<Unit> units)
    {
        foreach (Unit unit in units)
        {
            _ignoredUnits.Remove(unit);
        }
    }

    /// <summary>
    /// Reference comparison. Ignoring a unit doesn't remove it from the selection, so a unit
    /// selected before being ignored stays selected.
    /// </summary>
    public bool CheckIfUnitIsIgnored(Unit unit)
    {
        return _ignoredUnits.Exists(m => m == unit);
    }

    /// <summary>
    /// Unlike clicks, this does not consult the ignore list.
    /// </summary>
    public void SelectSpecificUnit(Unit unit)
    {
        ClearSelection();

        _selection.Add(unit);
        SetUnitsActive(true, _selection);
        
        if (charactersSelected != null)
            charactersSelected(this);

        UpdateTargetPointers();
    }

    private Unit unitToInvoke;

    /// <summary>
    /// Delays SelectSpecificUnit with Unity's Invoke, 0.01 seconds by default. Only one pending
    /// unit is stored, so a second call before the delay replaces the first.
    /// </summary>
    public void InvokeSelectSpecificUnit(Unit unit, float time = 0.01f)
    {
        unitToInvoke = unit;
        Invoke("InvokeSelectSpecificUnitNow", time);
    }

    private void InvokeSelectSpecificUnitNow()
    {
        SelectSpecificUnit(unitToInvoke);
        unitToInvoke = null;
    }

    /// <summary>
    /// The box is drawn only during a drag and only when it is wider and taller than the box skin's
    /// borders, so a tiny drag shows nothing.
    /// </summary>
    public void OnGUI()
    {
        if (_mouseDownAndMoved)
        {
            if (_selectionRect.width > GUI.skin.box.border.horizontal &&
                _selectionRect.height > GUI.skin.box.border.vertical)
			{
                GUI.Box(_selectionRect, string.Empty);
            }
        }
    }

    /// <summary>
    /// Appends the target's commands that every selected unit also has, then filters them by
    /// selection size, fire-truck state, target type and the Extinguish rule. Nothing is added when
    /// the selection is empty, yet the filters still run on whatever the list already held.
    /// </summary>
    public void GetSelectionCommandsForTarget(CommandTarget target, ref List<Unit.Command> commands)
    {
        Unit.Command[] targetCommands = target.GetAvailableCommands();

        foreach (Unit.Command command in targetCommands)
        {
            // Each command is added, then removed again at the first selected unit that lacks it,
            // leaving the intersection.
            if (Selected.Count > 0)
            {
                commands.Add(command);

                foreach (Unit unit in Selected)
                {
                    Unit.Command[] unitCommands = unit.GetAvailableCommands();
                    if (!CommandSystem.CommandInArray(unitCommands, command))
                    {
                        commands.Remove(command);
                        break;
                    }
                }
            }
        }
        // A multi-unit selection keeps only the six types CommandTypesNotToBeRemoved returns false
        // for: MoveTo, Extinguish, GetInVehicle, AttachHoseToCoupler, DetachHoseFromCoupler and
        // PutInContainer.
        if (Selected.Count > 1)
        {
            commands.RemoveAll(cmd => CommandTypesNotToBeRemoved(cmd.type));
        }
        else if (Selected.Count == 1)
        {
            if (Selected[0] is FireTruck)
            {
                FireTruck fireTruck = Selected[0] as FireTruck;
                // For a lone fire truck, MoveTo is dropped when CheckIfNothingIsConnected returns
                // false.
                if (fireTruck.CheckIfNothingIsConnected() == false)
                {
                    commands.RemoveAll(cmd => cmd.type == Unit.CommandType.MoveTo);
                }
            }
        }

        FireTruck targetFireTruck = target.GetComponent<FireTruck>();
        Vehicle.VehicleType typeOfTargetTruck = targetFireTruck != null ? targetFireTruck.MyVehicle.Type : Vehicle.VehicleType.None;

        bool b = CanWeAllowAttachHoseToSupply(typeOfTargetTruck, target.tag);
        if (!b)
        {
            commands.RemoveAll(cmd => cmd.type == Unit.CommandType.AttachHoseToSupply);
        }

        // If Extinguish survives, every other command type is removed.
        if (commands.Find(cmd => cmd.type == Unit.CommandType.Extinguish) != null)
        {
            commands.RemoveAll(cmd => cmd.type != Unit.CommandType.Extinguish);
        }
    }

    /// <summary>
    /// Blocks supply-hose attachment on FoamTender and DryPowderTender trucks and on objects tagged
    /// Interiorhydrant; the tag comparison is exact and case-sensitive.
    /// </summary>
    private bool CanWeAllowAttachHoseToSupply(Vehicle.VehicleType type, string tag)
    {
        if (type == Vehicle.VehicleType.FoamTender || type == Vehicle.VehicleType.DryPowderTender)
        {
            return false;
        }

        if(tag == "Interiorhydrant")
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true for the types to drop, so it works directly as a RemoveAll predicate.
    /// </summary>
    private bool CommandTypesNotToBeRemoved(Unit.CommandType command)
    {
        switch (command)
        {
            case Unit.CommandType.MoveTo: return false;
            case Unit.CommandType.Extinguish: return false;
            case Unit.CommandType.GetInVehicle: return false;
            case Unit.CommandType.AttachHoseToCoupler: return false;
            case Unit.CommandType.DetachHoseFromCoupler: return false;
            case Unit.CommandType.PutInContainer: return false;
            default: return true;
        }
    }

    /// <summary>
    /// MoveTo with a non-empty selection becomes a formation move. Any other command goes to each
    /// unit that supports it, using the command's default parameter if set and otherParam
    /// otherwise; units lacking it but able to MoveTo walk to otherParam instead, and units with
    /// neither get nothing.
    /// </summary>
    public void SetCommandForSelection(Unit.Command commandToSet, Unit.CommandParameter otherParam)
    {
        if (Selected.Count > 0 && commandToSet.type == Unit.CommandType.MoveTo)
        {
            MoveInGroup(Selected, otherParam);
        }
        else
		{
            foreach (Unit unit in Selected)
            {
                Unit.Command[] unitCommands = unit.GetAvailableCommands();

				if (CommandSystem.CommandInArray(unitCommands, commandToSet))
				{
                    Unit.CommandParameter myParam = commandToSet.defaultParameter;
                    if (myParam == null)
                        myParam = otherParam;
                    Debug.Log("Command: " + commandToSet.type);

                    if (commandToSet.type == Unit.CommandType.GetInVehicle)
                    {
                        HandleGetInVehicleCommand(unit, commandToSet, myParam);
                    }
                    else
                    {
                        unit.SendCommand(commandToSet.type, myParam);
                    }
                }
				else if (System.Array.Exists<Unit.Command>(unitCommands, unitCommand => unitCommand.type == Unit.CommandType.MoveTo))
				{
					Debug.Log("Move independently");   //The unit is not ment to be grouped.
					unit.SendCommand(Unit.CommandType.MoveTo, otherParam);
				}
			}
        }
    }

    /// <summary>
    /// Only targets carrying a FireTruck component are handled. RoomForFireman is asked once per
    /// unit as the loop reaches it, and each refusal logs a localised error.
    /// </summary>
    private void HandleGetInVehicleCommand(Unit unit, Unit.Command commandToSet, Unit.CommandParameter param)
    {
        GameObject targetObject = param.target;
        if (targetObject != null)
        {
            FireTruck truck = targetObject.GetComponent<FireTruck>();
            if(truck != null)
            {
                bool b = truck.RoomForFireman();
                if (b)
                {
                    unit.SendCommand(commandToSet.type, param);
                }
                else
                {
                    ActionLog.Instance.ShowAction(Language.Get("ACTIONMESSAGE_MM_VEHICLES_FULL_01", "ActionLog"), ActionLog.Type.Error);
                }
            }
        }
    }

    /// <summary>
    /// If Shift was released on the last frame, the waypoint chain is reset first, so the next
    /// shift-order starts a new WaypointSystem.
    /// </summary>
    public void MoveInGroup(List<Unit> unitsToMove, Unit.CommandParameter commandParameter)
    {
        if (unitsToMove.Count == 0)
            return;
        
        if (wasShiftOn)
        {
            wasShiftOn = false;
            waypointIndex = -1;
        }
        switch (groupMoveType)
        {
            case GroupMoveType.Grid:
                MoveToGrid(unitsToMove, commandParameter);
                break;
            case GroupMoveType.RelativePositions:
                MoveToRelativePositions(unitsToMove, commandParameter);
                break;
            default:
                MoveAllToTheSamePoint(unitsToMove, commandParameter);
                break;
        }
    }

    /// <summary>
    /// One candidate destination slot in MoveToGrid.
    /// </summary>
    public class GridPositionClass
    {
        public Vector3 position;
        public Vector3 movedFrom;
    }

    /// <summary>
    /// Builds destinations for a group move or, with Shift held, records them as the next
    /// WaypointMovement. The first step of a chain uses the close-together or grid logic below;
    /// later steps shift the previous step's nodes.
    /// </summary>
    private void MoveToGrid(List<Unit> unitsToMove, Unit.CommandParameter commandParameter)
    {
        Debug.Log("Move in group!");
        // Grid width is the floor of the square root: 5 units give 2 columns and 3 rows. With at
        // least one unit it is never zero, so the modulo and division below always have a divisor.
        int squareRoot = Mathf.FloorToInt(Mathf.Sqrt(unitsToMove.Count));
        float diameter;
        bool shouldShowFeedback = true;
        pathWasSet = true;

        Vector3 tempTarget = commandParameter.point;
        Vector3 center = Vector3.zero;
        Vector3 collectiveCenter = Vector3.zero;
        Vector3 difference = Vector3.zero;

        List<GridPositionClass> grid = new List<GridPositionClass>();

        // Once a chain holds 255 movements, further shift-orders are ignored.
        if(shiftOn && waypointSystem != null && waypointSystem.waypointMovements.Count >= 255)
        {
            return;
        }


        int waypointMovement = 0;
        if (shiftOn)
        {
            // First shift-order of a hold: a new WaypointSystem is added to waypoints with
            // UnitsMoving set to the group size, and becomes current.
            if (waypointIndex < 0)
            {
                waypoints.Add(new WaypointSystem());
                waypointSystem = waypoints[waypoints.Count - 1];
                waypointSystem.UnitsMoving = unitsToMove.Count;
                waypointIndex = waypoints.Count - 1;
            }
            waypointSystem.waypointMovements.Add(new WaypointMovement());
            waypointMovement = waypointSystem.waypointMovements.Count - 1;
        }

        // Runs for normal moves and for the first movement of a shift chain; later shift-orders
        // take the else branch.
        if (!shiftOn || waypointMovement < 1)
        {
            // Slot spacing is four times the largest agent radius, so radius 0.5 gives 2.
            diameter = GetRadius(unitsToMove, 0) * 4;
            //Calculate the current center
            foreach (Unit unit in unitsToMove)
            {
                collectiveCenter += unit.transform.position;
            }
            collectiveCenter /= unitsToMove.Count;

            // If every unit is within 10 of the group's average position on the XZ plane,
            // formation is kept: each unit moves by click point minus that average instead of into
            // a grid.
            if (CheckHowCloseTheyAreToCenter(collectiveCenter, unitsToMove))
            {

                if (shiftOn)
                {
                    waypointSystem.GetWaypoint(waypointMovement).center = commandParameter.point;
                    waypointSystem.GetWaypoint(waypointMovement).particleSystem = PlayParticle(waypointSystem.GetWaypoint(waypointMovement).center);

                    Vector3 dist = commandParameter.point - collectiveCenter;
                    foreach (Unit unit in unitsToMove)
                    {
                        Vector3 destination = unit.transform.position + dist;
                        commandParameter.point = destination;
                        commandParameter.showFeedback = shouldShowFeedback;
                        shouldShowFeedback = false;
                        NewWayPointNode(unit, commandParameter, waypointMovement, commandParameter.point);
                    }
                }
                else
                {
                    MoveToRelativePositions(unitsToMove, commandParameter, collectiveCenter);
                }
                return;
            }

            // Worked example: 5 units, spacing 2, target (10, y, 10) give slots x 10, 12, 10, 12,
            // 10 and z 10, 10, 12, 12, 14, with center (10.8, y, 11.6).
            for (int i = 0; i < unitsToMove.Count; i++)
            {
                grid.Add(new GridPositionClass());
                Vector3 gridpoint = tempTarget;
                gridpoint.x += ((i % squareRoot) * diameter);
                gridpoint.z += ((i / squareRoot) * diameter);

                grid[i].position = gridpoint;
                center.x += grid[i].position.x;
                center.z += grid[i].position.z;
            }

            center /= unitsToMove.Count;
            center.y = tempTarget.y;
            if (shiftOn)
            {
                // This equals tempTarget, so the waypoint marker sits on the clicked point.
                waypointSystem.GetWaypoint(waypointMovement).center = center - (center - tempTarget);
                waypointSystem.GetWaypoint(waypointMovement).particleSystem = PlayParticle(waypointSystem.GetWaypoint(waypointMovement).center);
            }

            // Units are ordered furthest first from the unshifted grid center, so outlying units
            // claim their nearest slot while most slots are still free.
            List<Unit> temp = SortTheUnitList(center, unitsToMove);

            // Shifting every slot by center minus target centres the grid on the click; in the
            // example the difference is (0.8, 0, 1.6), moving the first slot to (9.2, y, 8.4).
            difference = center - tempTarget;

            foreach (GridPositionClass item in grid)
                item.position = item.position - difference;

            foreach (Unit unit in temp)
            {
                int t = GetClosestGridPosition(unit.transform.position, grid);
                // Only the first unit's command shows feedback. The same parameter object is
                // reused, with point overwritten before each send.
                commandParameter.showFeedback = shouldShowFeedback;

                commandParameter.point = grid[t].position;
                shouldShowFeedback = false;

                if (!shiftOn)
                    unit.SendCommand(Unit.CommandType.MoveTo, commandParameter);
                else
                    NewWayPointNode(unit, commandParameter, waypointMovement, commandParameter.point);

                // Removing the claimed slot keeps two units from sharing it.
                grid.RemoveAt(t);
            }
        }
        else
        {
            // Later shift-orders build on the previous movement's nodes.
            MoveToRelativePositions(commandParameter);
        }
    }

    /// <summary>
    /// Acts only when nothing is selected, and then hides paths for all units.
    /// </summary>
    private void HideEveryWaypointPaths()
    {
        if (_selection.Count <= 0)
        {
            foreach (Unit unit in Unit.allUnits)
            {
                HideShowWaypointPathForSelectedUnit(unit, false);
            }
        }
    }

    /// <summary>
    /// While Shift is held and wasShiftOn is clear, paths are shown; on the release frame they are
    /// hidden. Either applies to the selection or, if it is empty, to every unit; repeated calls
    /// change nothing because HideShowPath skips an unchanged state.
    /// </summary>
    private void HideShowWaypointPathForUnits()
    {
        if (shiftOn && !wasShiftOn)
        {
            if (_selection.Count > 0)
            {
                foreach (Unit unit in _selection)
                {
                    HideShowWaypointPathForSelectedUnit(unit, true);
                }
            }
            else
            {
                foreach (Unit unit in Unit.allUnits)
                {
                    HideShowWaypointPathForSelectedUnit(unit, true);
                }
            }
        }
        else if (!shiftOn && wasShiftOn)
        {
            if (_selection.Count > 0)
            {
                foreach (Unit unit in _selection)
                {
                    HideShowWaypointPathForSelectedUnit(unit, false);
                }
            }
            else
            {
                foreach (Unit unit in Unit.allUnits)
                {
                    HideShowWaypointPathForSelectedUnit(unit, false);
                }
            }
        }
    }

    /// <summary>
    /// Only units following a waypoint path with a system attached are affected.
    /// </summary>
    private void HideShowWaypointPathForSelectedUnit(Unit unit, bool value)
    {
        if (unit.followingWaypoint && unit.waypointSystem != null)
        {
            unit.waypointSystem.HideShowPath(value);
        }
    }

    /// <summary>
    /// Moves every unit by one offset: click point minus correctCenterPosition, or minus the first
    /// unit's position when that argument is the zero vector. Click (20, 0, 5) with center (15, 0,
    /// 5) sends a unit at (14, 0, 7) to (19, 0, 7).
    /// </summary>
    private void MoveToRelativePositions(List<Unit> unitsToMove, Unit.CommandParameter commandParameter, Vector3 correctCenterPosition = default(Vector3))
    {
        Vector3 dist = commandParameter.point - (correctCenterPosition != Vector3.zero ? correctCenterPosition : unitsToMove[0].transform.position);
        bool shouldShowFeedback = true;
        foreach (Unit unit in unitsToMove)
        {
            Vector3 destination = unit.transform.position + dist;
            commandParameter.point = destination;
            commandParameter.showFeedback = shouldShowFeedback;
            shouldShowFeedback = false;
            unit.SendCommand(Unit.CommandType.MoveTo, commandParameter);

        }
    }

    /// <summary>
    /// Adds a later chain step: the previous movement's nodes are copied into the newest movement,
    /// each shifted by the click minus the previous step's center, and a line is drawn between the
    /// two centers. MoveToGrid calls this only when the new index is 1 or more, so a previous
    /// movement exists.
    /// </summary>
    private void MoveToRelativePositions(Unit.CommandParameter commandParameter)
    {
        int index = waypointSystem.waypointMovements.Count - 1;

        Vector3 dist = commandParameter.point - waypointSystem.GetWaypoint(index - 1).center;

        AddWaypointLine(waypointSystem.GetWaypoint(index - 1).center, commandParameter.point, dist, waypointSystem.GetWaypoint(index));

        waypointSystem.GetWaypoint(index).center = commandParameter.point;
        waypointSystem.GetWaypoint(index).particleSystem = PlayParticle(commandParameter.point);

        foreach (WaypointNode wayPointNode in waypointSystem.GetWaypoint(index - 1).waypointNodes)
        {
            NewWayPointNode(wayPointNode.unit, wayPointNode.node, index, wayPointNode.node.point + dist);
        }
    }

    /// <summary>
    /// Every unit gets the clicked point unchanged; only the first shows feedback.
    /// </summary>
    private void MoveAllToTheSamePoint(List<Unit> unitsToMove, Unit.CommandParameter commandParameter)
    {
        bool shouldShowFeedback = true;
        foreach (Unit unit in unitsToMove)
        {
            commandParameter.showFeedback = shouldShowFeedback;
            shouldShowFeedback = false;
            unit.SendCommand(Unit.CommandType.MoveTo, commandParameter);
        }
    }

    /// <summary>
    /// Returns the larger of the radius argument and the Radius of every unit's agent.
    /// </summary>
    private float GetRadius(List<Unit> units, float radius)
    {
        foreach (Unit unit in units)
        {
            IMovementAgent agent = unit.GetMovementAgent();
            if (agent.Radius > radius)
            {
                radius = agent.Radius;
            }
        }
        return radius;
    }
    
    /// <summary>
    /// Linear scan; strict &lt; keeps the earliest slot on ties, and an empty list gives 0.
    /// </summary>
    private int GetClosestGridPosition(Vector3 pos, List<GridPositionClass> Grids)
    {
        int Counter = 0, CounterZ = 0;
        float LowestDistance = Mathf.Infinity;

        foreach (GridPositionClass g in Grids)
        {
            float Distance = Vector3.Distance(pos, g.position);
            if (Distance < LowestDistance)
            {
                CounterZ = Counter; LowestDistance = Distance;
            }
            Counter++;
        }

        return CounterZ;
    }

    /// <summary>
    /// Returns true when the furthest unit is no more than 10 from position on the XZ plane:
    /// distances 3 and 9 pass, 3 and 11 fail. An empty list also passes.
    /// </summary>
    private bool CheckHowCloseTheyAreToCenter(Vector3 position, List<Unit> Units)
    {
        List<float> distToCenter = new List<float>();
        float furtherestAway = Mathf.NegativeInfinity;
        int i = 0;

        foreach (Unit item in Units)
        {
            float tempX = item.transform.position.x - position.x;
            float tempZ = item.transform.position.z - position.z;
            distToCenter.Add(Mathf.Sqrt((tempX * tempX) + (tempZ * tempZ)));
            i = distToCenter.Count - 1;
            if (distToCenter[i] >= furtherestAway)
            {
                furtherestAway = distToCenter[i];
            }
        }

        if (furtherestAway > 10)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the units ordered furthest to nearest on the XZ plane; &gt;= makes ties take the
    /// later index, so distances 3, 7, 7 pick the third unit first.
    /// </summary>
    private List<Unit> SortTheUnitList(Vector3 position, List<Unit> Units)
    {
        List<Unit> sortedList = new List<Unit>();
        List<Unit> UnitsCloned = new List<Unit>(Units);
        List<float> distToCenter = new List<float>();

        foreach (Unit item in Units)
        {
            float tempX = item.transform.position.x - position.x;
            float tempZ = item.transform.position.z - position.z;
            distToCenter.Add(Mathf.Sqrt((tempX * tempX) + (tempZ * tempZ)));
        }

        // a stays zero, so the loop runs once per unit until UnitsCloned is empty; the distance
        // list is trimmed in step so indices keep matching.
        for (int a = 0; a < UnitsCloned.Count; a--, a++)
        {
            float furtherestAway = Mathf.NegativeInfinity;
            int index = 0;
            for (int b = 0; b < UnitsCloned.Count; b++)
            {
                if (distToCenter[b] >= furtherestAway)
                {
                    furtherestAway = distToCenter[b];
                    index = b;
                }
            }

            sortedList.Add(UnitsCloned[index]);
            UnitsCloned.RemoveAt(index);
            distToCenter.RemoveAt(index);

        }
        return sortedList;
    }

    /// <summary>
    /// One queued chain of shift-ordered movements shared by a group of units; each movement holds
    /// one node per unit.
    /// </summary>
    public class WaypointSystem
    {
        public List<WaypointMovement> waypointMovements = new List<WaypointMovement>();
        public bool showingPath = true;
        private int unitsMoving = 0;
        public int UnitsMoving { get
            {
                return unitsMoving;
            }
            set
            {
                unitsMoving = value;
            }
        }
        

        /// <summary>
        /// Touches the movements' visuals only when visibility actually changes.
        /// </summary>
        public void HideShowPath(bool value)
        {
            if (showingPath != value)
            {
                showingPath = value;
                foreach (WaypointMovement movement in waypointMovements)
                {
                    movement.HideShowWaypoint(value);
                }
            }
        }

        /// <summary>
        /// Each call counts one unit down; at zero the markers are destroyed and the system drops
        /// itself from Instance.waypoints.
        /// </summary>
        public void DoneWithThePath()
        {
            unitsMoving--;
            if (unitsMoving <= 0)
            {
                DestroyWaypoints();
            }
        }

        public void DestroyWaypoints()
        {
            foreach (WaypointMovement movement in waypointMovements)
            {
                movement.DestroyWaypoint();
            }
            waypointMovements.Clear();
            Instance.waypoints.Remove(this);
        }

        /// <summary>
        /// Returns null for indices past the end.
        /// </summary>
        public WaypointMovement GetWaypoint(int index)
        {
            if (waypointMovements.Count > index)
            {
                return waypointMovements[index];
            }
            return null;
        }

        /// <summary>
        /// Sends the unit its node from the movement after wayPoint and returns true; returns false
        /// if there is no later movement or the unit has no node in it. On the last movement, whose
        /// node id equals the last index, the node's wayPoint flag is cleared first.
        /// </summary>
        public bool GetAnotherWayPoint(int wayPoint, Unit unit)
        {
            int index = wayPoint + 1;
            if (waypointMovements.Count > index)
            {
                WaypointNode waypointNode = waypointMovements[index].waypointNodes.Find(m => m.unit == unit);
                if (waypointNode != null)
                {
                    if (waypointNode.node.id == waypointMovements.Count - 1)
                    {
                        waypointNode.node.wayPoint = false;
                        unit.SendCommand(Unit.CommandType.MoveTo, waypointNode.node);
                    }
                    else
                    {
                        unit.SendCommand(Unit.CommandType.MoveTo, waypointNode.node);
                    }
                    return true;
                }
                return false;
            }
            return false;
        }
    }

    /// <summary>
    /// One step of a chain: its marker particle, per-unit nodes, center and, from the second step
    /// on, the line pieces AddWaypointLine creates.
    /// </summary>
    public class WaypointMovement
    {
        public ParticleSystem particleSystem;
        public List<WaypointNode> waypointNodes = new List<WaypointNode>();
        public Vector3 center = Vector3.zero;

        public GameObject waypointLine;
        public GameObject waypointLineEnd;
        public GameObject waypointLineStart;
        public void HideShowWaypoint(bool value)
        {
            particleSystem.renderer.enabled = value;
            // The first movement has no line pieces, hence the null check.
            if (waypointLine != null)
            {
                waypointLine.renderer.enabled = value;
                waypointLineEnd.renderer.enabled = value;
                waypointLineStart.renderer.enabled = value;
            }
        }

        public void DestroyWaypoint()
        {
            Destroy(particleSystem.gameObject);
            Destroy(waypointLine);
            Destroy(waypointLineEnd);
            Destroy(waypointLineStart);
        }

        public WaypointNode GetNode(int index)
        {
            if (waypointNodes.Count > index)
            {
                return waypointNodes[index];
            }
            return null;
        }
    }

    /// <summary>
    /// Pairs a unit with the move parameter built from commandParameter for one step.
    /// </summary>
    public class WaypointNode
    {
        public Unit.CommandParameter node;
        public Unit unit;
        public WaypointNode(Unit unit, Unit.CommandParameter commandParameter)
        {
            this.unit = unit;
            node = new Unit.CommandParameter(commandParameter);
        }
    }

    /// <summary>
    /// Appends a node for the unit to movement index and overwrites its point, marks it as a
    /// waypoint, hides feedback and stores the movement index as id, which GetAnotherWayPoint uses
    /// to spot the last step. The system link comes from looking waypointSystem up in waypoints,
    /// which gives null if it is no longer listed.
    /// </summary>
    private void NewWayPointNode(Unit unit, Unit.CommandParameter commandParameter, int index, Vector3 position)
    {
        waypointSystem.GetWaypoint(index).waypointNodes.Add(new WaypointNode(unit, commandParameter));
        int wayPointIndex = waypointSystem.GetWaypoint(index).waypointNodes.Count - 1;
        WaypointNode waypoint = waypointSystem.GetWaypoint(index).GetNode(wayPointIndex);
        waypoint.node.point = position;
        waypoint.node.wayPoint = true;
        waypoint.node.WaypointSystem = waypoints.Find(m => m == waypointSystem);
        waypoint.node.showFeedback = false;
        waypoint.node.id = index;
    }

    /// <summary>
    /// Returns null when no effect is assigned.
    /// </summary>
    private ParticleSystem PlayParticle(Vector3 position)
    {
        if (waypointCommandEffect)
        {
            return ParticleHelper.CreateMoveEffect(waypointCommandEffect, position);
        }
        return null;
    }

    /// <summary>
    /// Builds a line between two step centers from three prefabs loaded from Resources, all raised
    /// by 1 in y.
    /// </summary>
    private void AddWaypointLine(Vector3 position, Vector3 nextPosition, Vector3 difference, WaypointMovement waypoint)
    {
        Vector3 offset = new Vector3(0, 1, 0);
        GameObject line = Instantiate(Resources.Load("ActionMode/Waypoint/waypoint_line_tile")) as GameObject;
        GameObject lineEnd = Instantiate(Resources.Load("ActionMode/Waypoint/waypoint_line_gradient_flip")) as GameObject;
        GameObject lineStart = Instantiate(Resources.Load("ActionMode/Waypoint/waypoint_line_gradient")) as GameObject;

        // degrees is the heading from nextPosition back to position: position (0, 0, 0) and next
        // (0, 0, 10) give atan2(0, -10) = 180, so the start cap is turned to 0, facing the next
        // point.
        float degrees = Mathf.Atan2(position.x - nextPosition.x, position.z - nextPosition.z) * Mathf.Rad2Deg;
        line.transform.eulerAngles = new Vector3(0, degrees, 180);
        lineEnd.transform.eulerAngles = new Vector3(0, degrees, 0);
        lineStart.transform.eulerAngles = new Vector3(0, degrees - 180, 0);

        float scale = 0.125f;

        // The end cap is pulled 0.125 back along the line toward the start; in the example it sits
        // at (0, 1, 9.875), and the start cap, set below, at (0, 1, 0.125).
        float z = scale * Mathf.Cos((degrees - 180) * Mathf.Deg2Rad);
        float x = scale * Mathf.Sin((degrees - 180) * Mathf.Deg2Rad);
        Vector3 otherPosition = new Vector3(x, 0, z);

        lineEnd.transform.position = nextPosition + offset - otherPosition;

        z = scale * Mathf.Cos(degrees * Mathf.Deg2Rad);
        x = scale * Mathf.Sin(degrees * Mathf.Deg2Rad);
        otherPosition = new Vector3(x, 0, z);
        lineStart.transform.position = position + offset - otherPosition;

        

        // The tile sits at the midpoint and its z scale grows by the length minus 1.25 minus the
        // end cap's x scale; length 10 with cap scale 1 adds 7.75.
        line.transform.position = position + (difference / 2) + offset;
        line.transform.localScale += new Vector3(0, 0, difference.magnitude - 1.25f - lineEnd.transform.localScale.x);

        waypoint.waypointLine = line;
        waypoint.waypointLineEnd = lineEnd;
        waypoint.waypointLineStart = lineStart;
    }

    /// <summary>
    /// Number keys 0 to 9 store the current selection as a group when left Ctrl or left Alt is
    /// held, and recall that group otherwise.
    /// </summary>
    private void GroupHandling()
    {
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.LeftAlt))
        {
            for (int i = 0; i < 10; i++)
            {
                if (Input.GetKeyDown(i.ToString()))
                {
                    SetGroup(i);
                }
            }

        }
        else
        {
            for (int i = 0; i < 10; i++)
            {
                if (Input.GetKeyDown(i.ToString()))
                {
                    SelectGroup(i);
                }
            }
        }
    }
    
    /// <summary>
    /// An existing group is overwritten with a copy of the selection; otherwise a new group is
    /// added.
    /// </summary>
    private void SetGroup(int index)
    {
        Group group = groups.Find(m => m.groupId == index);
        //Don't add the item but set a new one.
        if (group != null)
        {
            group.units = new List<Unit>(_selection);
        }
        else
        {
            groups.Add(new Group(new List<Unit>(_selection), index));
        }
    }

    /// <summary>
    /// Works on a copy of the stored group, so dropping ignored units leaves the stored group
    /// unchanged; the copied list then becomes the selection.
    /// </summary>
    private void SelectGroup(int index)
    {
        Group originalGroup = groups.Find(g => g.groupId == index);
        if (originalGroup != null)
        {
            Group group = new Group(originalGroup);
            ClearSelection();

            List<Unit> removeUnits = new List<Unit>();
            foreach (Unit unit in group.units)
            {
                if(CheckIfUnitIsIgnored(unit))
                {
                    removeUnits.Add(unit);
                }
            }
            foreach (Unit unit in removeUnits)
            {
                group.units.Remove(unit);
            }

            if (group != null)
            {
                lastGroup = index;
                SetUnitsActive(true, group.units);
                _selection = new List<Unit>(group.units);
            }

            if (charactersSelected != null)
                charactersSelected(this);

            UpdateTargetPointers();
        }
    }

    /// <summary>
    /// The copy constructor makes its own list; the other constructor stores the list it is given.
    /// </summary>
    public class Group
    {
        public int groupId;
        public List<Unit> units;
        public Group(Group group)
        {
            groupId = group.groupId;
            units = new List<Unit>(group.units);
        }
        public Group(List<Unit> units, int groupId)
        {
            this.groupId = groupId;
            this.units = units;
        }
    }

}
