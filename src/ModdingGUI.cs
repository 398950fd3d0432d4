/*
 * Draws a two-column immediate-mode editor that leads a user through four steps: picking or
 * creating a mod, choosing a modding type, loading a 3D model and describing it as a vehicle to
 * save. Progress is held in boolean stage flags. Each drawing method checks them and draws nothing
 * when its stage is not active, so the visible controls change as the flags change. Clicks on the
 * model arrive through the ModEditor.ObjectClicked event and complete tire, door, water supply and
 * pressure point selections that buttons in the second column start. Save gathers the collected
 * values into ModelImporter.SaveObjectParameters, Cancel clears the vehicle data, and Update
 * captures a screenshot on F12.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

public class ModdingGUI : MonoBehaviour
{
    /// <summary>
    /// Upper bound on the number of button groups in the ease-type grid drawn by
    /// SelectDoorEaseType.
    /// </summary>
    private const int buttonsInRow = 5;

    /// <summary>
    /// Reference objects for judging model size, each shown or hidden by its own button; the
    /// buttons appear only when all four are assigned.
    /// </summary>
    public GameObject scaleHuman;
    public GameObject scaleLarge;
    public GameObject scaleMedium;
    public GameObject scaleSmall;

    /// <summary>
    /// The flags below are walked in order by the first column: mod name chosen, modding type
    /// chosen, ready to load, model loaded. The Back and Cancel buttons clear some of them to step
    /// back.
    /// </summary>
    private ModdingType _moddingType = ModdingType.Mod;
    private bool _isModdingTypeSet;

    private bool _isModNameSet;

    private bool _isReadyToLoadModel;
    private bool _isModelLoaded;

    private bool _isTextureSet;
    private bool _isPortraitTextureSet;

    /// <summary>
    /// Root of the loaded model. The model panels fill it lazily from
    /// ModelImporter.GetLastLoadedGameObject, and the water and pressure marker objects are
    /// parented to it.
    /// </summary>
    private GameObject _loadedObject;
    /// <summary>
    /// Tire picking: _isSelectingTire starts it, the next model click sets _tireObjectSelected, and
    /// _selectedObjectName holds the most recent click, which becomes the tire's object name on OK.
    /// </summary>
    private bool _isSelectingTire;
    private bool _tireObjectSelected;
    private TireType _tireType;
    private string _selectedObjectName = string.Empty;
    /// <summary>
    /// Door picking mirrors tire picking, but _doorInfo captures only the first clicked object;
    /// later clicks change _selectedObjectName without touching it until OK resets the flags.
    /// </summary>
    private bool _isSelectingDoor;
    private bool _doorObjectSelected;
    private DoorInfo _doorInfo;
    private int _personnel;
    private bool _hasPressurePoint;
    private string _pressureAttachPoint;
    private string _pressureAnimationPoint;

    private bool _hasWaterSupply;
    private float _waterAmount;
    private string _waterAttachPoint;
    private string _waterAnimationPoint;

    private string _modName = string.Empty;
    private string _pathToModel = string.Empty;
    private string _texturePath = string.Empty;
    private string _modelName = string.Empty;
    private string _modelDescription = string.Empty;
    private string _portraitTexturePath = string.Empty;

    /// <summary>
    /// Shared by water supply and pressure point placement; while it is true, OnGUI turns
    /// ModEditor.ShowObject on. _modifyingWaterSupply and _modifyPressurePoint tell the click
    /// handler which marker to place.
    /// </summary>
    private bool _selectingAttachPoint;
    private bool _selectingAnimationPoint;

    private bool _modifyingWaterSupply;

    private bool _modifyPressurePoint;

    private bool _setWaterSupplyPoint;
    /// <summary>
    /// Marker objects created on click; Save writes out their local position and rotation in the
    /// model's frame.
    /// </summary>
    private GameObject _waterSupplyPointGo;
    private bool _setPressurePoint;
    private GameObject _pressurePointGo;
    private string _doorOpeningTime = string.Empty;

    /// <summary>
    /// Each list holds at most one entry per gameObjectName, because the OK handlers remove any
    /// entry with the same name before adding.
    /// </summary>
    private readonly List<TireInfo> _tireInfos = new List<TireInfo>();
    private readonly List<DoorInfo> _doorInfos = new List<DoorInfo>();
    private string _personnelString = string.Empty;

    private bool _isCreatingMod;
    /// <summary>
    /// Set by the Fire, Rescue and Medical buttons and passed on Save.
    /// </summary>
    private Vehicle.VehicleType _vehicleType = Vehicle.VehicleType.ModFireVehicle;
    private string _unitType = string.Empty;
    private string _amountString = string.Empty;
    private string _modDescription = string.Empty;
    private string _modAuthor = string.Empty;
    private string _modHomepage = string.Empty;
    private string _modVersion = string.Empty;
    private string _errorMessage = string.Empty;
    private string _scale = string.Empty;

    /// <summary>
    /// Base for ScaleObject: typed scale values multiply this vector, so they are absolute rather
    /// than cumulative.
    /// </summary>
    private Vector3 _originalScale = Vector3.one;

    private void Awake()
    {
        // The mods folder is created before RescueMod.FindAllMods runs, so the search has a
        // directory to read.
        if (!Directory.Exists(ModdingSupportManager.GetModsDirectoryPath()))
        {
            Directory.CreateDirectory(ModdingSupportManager.GetModsDirectoryPath());
        }
        RescueMod.FindAllMods();
        // Routes model clicks into HandleObjectClicked.
        ModEditor.ObjectClicked += HandleObjectClicked;
    }

    private void HandleObjectClicked(ModEditor.ObjHitInfo info)
    {
        // Every click updates the shown name, whatever mode is active. The branches are checked in
        // order, so when several selections are pending, an active tire selection wins over door,
        // water and pressure.
        GameObject selectedGo = info.hitGo;
        _selectedObjectName = selectedGo.name;

        if (_isSelectingTire)
        {
            // Only marks that a tire was clicked; the name used on OK is whatever
            // _selectedObjectName holds at that moment.
            _tireObjectSelected = true;
        }
        else if (_isSelectingDoor && !_doorObjectSelected)
        {
            // The door entry is built only on the first click; this branch ignores further clicks
            // until SaveDoorInfo clears _doorObjectSelected.
            _doorInfo = new DoorInfo {gameObjectName = selectedGo.name};
            _doorObjectSelected = true;
        }
        else if (_modifyingWaterSupply)
        {
            SelectWaterSupply(info);
        }
        else if (_modifyPressurePoint)
        {
            SelectPressure(info);
        }
    }

    /// <summary>
    /// Places the water supply marker at the hover object's spot when placement was requested, then
    /// ends water mode either way, so one click always uses up the mode.
    /// </summary>
    private void SelectWaterSupply(ModEditor.ObjHitInfo info)
    {
        // Select attach point
        if (_selectingAttachPoint)
        {
            if (_waterSupplyPointGo != null)
            {
                Destroy(_waterSupplyPointGo);
            }
            // The marker is copied from the hover object and parented to the model, in whose frame
            // its position is saved. Any earlier marker is destroyed first, which keeps at most
            // one water supply point.
            _waterSupplyPointGo = Instantiate(info.hoverGo) as GameObject;
            _waterSupplyPointGo.transform.parent = _loadedObject.transform;
            _waterSupplyPointGo.name = "AttachPoint";
            _waterAttachPoint = _waterSupplyPointGo.name;
            _selectingAttachPoint = false;
        }
        _modifyingWaterSupply = false;
    }

    /// <summary>
    /// Same click handling as SelectWaterSupply(info), applied to the compressor marker.
    /// </summary>
    private void SelectPressure(ModEditor.ObjHitInfo info)
    {
        // Select compressor
        if (_selectingAttachPoint)
        {
            if (_pressurePointGo != null)
            {
                Destroy(_pressurePointGo);
            }
            // Works the same way as the water supply marker: one compressor marker, parented
            // to the model.
            _pressurePointGo = Instantiate(info.hoverGo) as GameObject;
            _pressurePointGo.transform.parent = _loadedObject.transform;
            _pressurePointGo.name = "Compressor";
            _pressureAttachPoint = _pressurePointGo.name;
            _selectingAttachPoint = false;
        }
        _modifyPressurePoint = false;
    }

    private void OnGUI()
    {
        // Both columns sit side by side in one horizontal group. Unity calls OnGUI once per GUI
        // event, several times a frame, so every method below runs and redraws on each call.
        GUILayout.BeginHorizontal();
        DrawFirstColumn();
        DrawSecondColumn();
        GUILayout.EndHorizontal();
        // ShowObject follows _selectingAttachPoint after drawing, so a placement button pressed in
        // this pass turns it on in the same call.
        if (_selectingAttachPoint)
        {
            ModEditor.ShowObject = true;
        }
        else
        {
            ModEditor.ShowObject = false;
        }

    }

    private void DrawFirstColumn()
    {
        // Sections stack top to bottom in this order. Each one returns early or draws nothing when
        // its stage flags do not match, so only the controls for the current stage show.
        GUILayout.BeginVertical();
        GiveModName();
        CreateNewMod();
        SetModType();
        FindAndListMods();
        ModelGUI();
        VehicleGUI();

        SaveVehicle();
        ShowHierarchy();
        GUILayout.EndVertical();
    }

    private void DrawSecondColumn()
    {
        // Tools for a loaded model. Apart from the scale buttons, each section returns early until
        // _isModelLoaded is true.
        GUILayout.BeginVertical();
        ToggleScaleExample();
        DrawSelectedObjectName();
        SelectTire();
        SelectDoor();
        SelectPressure();
        SelectWaterSupply();
        SelectContainer();
        GUILayout.EndVertical();
    }

    private void ModelGUI()
    {
        if (_isModelLoaded)
        {
            GUILayout.Label("Model information: ");
        }
        LoadModel();
        SelectTexture();
        RotateObject();
        ScaleObject();
    }

    private void VehicleGUI()
    {
        if (_isModelLoaded)
        {
            GUILayout.Label("Vehicle information: ");
        }

        GiveVehicleName();
        GiveVehicleDescription();
        GivePersonnelAmount();
        GiveUnitType();
        SelectPortraitPicture();
    }

    private void GiveUnitType()
    {
        if (!_isModelLoaded)
        {
            return;
        }
        GUILayout.BeginHorizontal();
        GUILayout.Label("Unit type: (example: DPT)");
        _unitType = GUILayout.TextField(_unitType, GUILayout.MinWidth(20));
        GUILayout.EndHorizontal();
    }

    private void ShowHierarchy()
    {
        // The hierarchy list stays hidden until the model object is known, which happens once a
        // model panel has fetched it.
        if (!_isModelLoaded || _loadedObject == null)
        {
            return;
        }
        ToggleChildrenRecursively(_loadedObject.transform);
    }

    /// <summary>
    /// Draws one toggle per transform, depth first, and applies each toggle back with SetActive on
    /// every pass. The label starts with one space plus three per level, so depth 2 gets a
    /// seven-space indent. Turning a parent off leaves each child's own toggle and activeSelf as
    /// they were.
    /// </summary>
    private void ToggleChildrenRecursively(Transform self, int depth = 0)
    {
        string prefix = " ";
        for (int i = 0; i < depth; i++)
        {
            prefix += "   ";
        }
        string name = prefix + self.name;
        // Incremented after the label is built, so children are indented one level deeper than
        // this node.
        depth++;
        bool state = GUILayout.Toggle(self.gameObject.activeSelf, name);
        self.gameObject.SetActive(state);
        foreach (Transform child in self)
        {
            ToggleChildrenRecursively(child, depth);
        }
    }

    private void SelectContainer()
    {
        if (!_isModelLoaded)
        {
            return;
        }

        GUILayout.BeginVertical();
        GUILayout.Label("Vehicle type(Creates preset items):");
        // The choice persists across passes and defaults to ModFireVehicle; none of these buttons
        // marks which one is current.
        if (GUILayout.Button("Fire"))
        {
            _vehicleType = Vehicle.VehicleType.ModFireVehicle;
        }
        if (GUILayout.Button("Rescue"))
        {
            _vehicleType = Vehicle.VehicleType.ModRescueVehicle;
        }
        if (GUILayout.Button("Medical"))
        {
            _vehicleType = Vehicle.VehicleType.ModMedicalVehicle;
        }
        GUILayout.EndVertical();
    }

    private void SelectWaterSupply()
    {
        if (!_isModelLoaded)
        {
            return;
        }
        GUILayout.BeginHorizontal();
        // Turning the toggle off also cancels a pending water placement click, through the else
        // branch.
        _hasWaterSupply = GUILayout.Toggle(_hasWaterSupply, "Does vehicle have water supply?");
        if (_hasWaterSupply)
        {
            GUILayout.BeginVertical();
            SelectAmountOfWater();
            SelectWaterSupplyPoints();
            GUILayout.EndVertical();
        }
        else
        {
            _modifyingWaterSupply = false;
        }
        GUILayout.EndHorizontal();
    }

    private void SelectWaterSupplyPoints()
    {
        GUILayout.BeginHorizontal();
        // Arms placement: the next model click creates the water marker through
        // HandleObjectClicked and SelectWaterSupply(info).
        if (GUILayout.Button("Create water supply's gameObject"))
        {
            _modifyingWaterSupply = true;
            _selectingAttachPoint = true;
        }
        GUILayout.EndHorizontal();
    }

    private void SelectAmountOfWater()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Water amount:");
        _amountString = GUILayout.TextField(_amountString, GUILayout.MinWidth(20));
        // Parsed on every pass. Text that does not parse, including an empty field, is replaced by
        // "0" and the amount is set to 0, so the field never stays blank.
        if (!float.TryParse(_amountString, out _waterAmount))
        {
            _waterAmount = 0;
            _amountString = "0";
        }
        GUILayout.EndHorizontal();
    }

    private void SelectPressure()
    {
        if (!_isModelLoaded)
        {
            return;
        }
        GUILayout.BeginHorizontal();
        _hasPressurePoint = GUILayout.Toggle(_hasPressurePoint, "Does vehicle have pressure point?");
        if (_hasPressurePoint)
        {
            // Arms compressor placement for the next model click.
            if (GUILayout.Button("Create pressure point's gameobject"))
            {
                _modifyPressurePoint = true;
                _selectingAttachPoint = true;
            }
        }
        GUILayout.EndHorizontal();
    }

    private void GivePersonnelAmount()
    {
        if (!_isModelLoaded)
        {
            return;
        }

        GUILayout.BeginHorizontal();
        GUILayout.Label("Amount of personnel: ");
        _personnelString = GUILayout.TextField(_personnelString, GUILayout.MinWidth(20));
        // Same parse rule as the water amount: anything that is not an integer, including empty
        // text, resets both the field and _personnel to 0.
        if (!int.TryParse(_personnelString, out _personnel))
        {
            _personnel = 0;
            _personnelString = "0";
        }
        GUILayout.EndHorizontal();
    }

    private void ToggleScaleExample()
    {
        // If any of the four references is unassigned, no scale buttons are drawn at all.
        if (scaleHuman != null && scaleSmall != null && scaleMedium != null && scaleLarge != null)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Human"))
            {
                scaleHuman.SetActive(!scaleHuman.activeSelf);
            }
            if (GUILayout.Button("Small"))
            {
                scaleSmall.SetActive(!scaleSmall.activeSelf);
            }
            if (GUILayout.Button("Medium"))
            {
                scaleMedium.SetActive(!scaleMedium.activeSelf);
            }
            if (GUILayout.Button("Large"))
            {
                scaleLarge.SetActive(!scaleLarge.activeSelf);
            }
            GUILayout.EndHorizontal();
        }
    }

    private void DrawSelectedObjectName()
    {
        if (!_isModelLoaded)
        {
            return;
        }

        GUILayout.BeginHorizontal();
        GUILayout.Label("Selected object: " + _selectedObjectName);
        GUILayout.EndHorizontal();
    }

    private void SelectDoor()
    {
        if (!_isModelLoaded)
        {
            return;
        }
        // Door editing runs in stages: the button starts selection, a model click fills _doorInfo,
        // and then the option rows and OK appear.
        if (_isSelectingDoor)
        {
            if (_doorObjectSelected)
            {
                SelectDoorContainerAccessType();
                SelectDoorOpeningTime();
                SelectDoorEaseType();
                SelectDoorAccssType();
                SaveDoorInfo();
            }
            else
            {
                GUILayout.Label("Click the door you want to select");
            }
        }
        else if (GUILayout.Button("Select door"))
        {
            _isSelectingDoor = true;
        }

    }

    private void SaveDoorInfo()
    {

        if (GUILayout.Button("OK"))
        {
            // Re-saving a door whose object name is already in the list replaces the earlier
            // entry, which FindExistingDoorInfo finds. The new entry is appended at the end.
            DoorInfo info = new DoorInfo(_doorInfo);
            DoorInfo? existingInfo = FindExistingDoorInfo(info);
            if (existingInfo != null)
            {
                _doorInfos.Remove(existingInfo.Value);
            }
            _doorInfos.Add(info);
            _isSelectingDoor = false;
            _doorObjectSelected = false;
            // Resetting _doorInfo clears its choices for the next door. The opening-time text is
            // kept, and it is parsed into the new entry when the next door's panel is drawn.
            _doorInfo = new DoorInfo();
        }
    }

    private void SelectDoorAccssType()
    {
        GUILayout.BeginHorizontal();
        // One button per DoorAccessType value; a click stores that value in _doorInfo.
        Array values = Enum.GetValues(typeof(DoorAccessType));
        foreach (DoorAccessType value in values)
        {
            if (GUILayout.Button(value.ToString()))
            {
                _doorInfo.doorAccessType = value;
            }
        }
        GUILayout.EndHorizontal();
    }

    private void SelectDoorEaseType()
    {
        GUILayout.BeginHorizontal();
        iTween.EaseType[] values = (iTween.EaseType[]) Enum.GetValues(typeof(iTween.EaseType));
        // Lays the ease types out as vertical groups of valuesPerRow buttons inside one horizontal
        // row, so there are at most buttonsInRow groups. With 32 values, 32 / 5 = 6.4 rounds up to
        // 7, giving groups of 7, 7, 7, 7 and 4.
        float length = values.Length / (float) buttonsInRow;
        int valuesPerRow = Mathf.CeilToInt(length);
        for (int i = 0; i < values.Length; i++)
        {
            if (i % valuesPerRow == 0)
            {
                GUILayout.BeginVertical();
            }
            if (GUILayout.Button(values[i].ToString()))
            {
                _doorInfo.easeType = values[i];
            }
            // A group ends on its last slot or on the final value, so a short last group is still
            // closed and the Begin/End calls stay balanced.
            if (i % valuesPerRow == valuesPerRow - 1 || i == values.Length - 1)
            {
                GUILayout.EndVertical();
            }
        }
        GUILayout.EndHorizontal();
    }

    private void SelectDoorOpeningTime()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Door opening time:");
        _doorOpeningTime = GUILayout.TextField(_doorOpeningTime, GUILayout.MinWidth(20));
        // The parse writes straight into _doorInfo.openingTime. On failure TryParse leaves it at 0
        // and the text is cleared, so a partial entry such as a lone "." is erased on the next
        // pass.
        if (!float.TryParse(_doorOpeningTime, out _doorInfo.openingTime))
        {
            _doorOpeningTime = string.Empty;
        }
        GUILayout.EndHorizontal();
    }

    private void SelectDoorContainerAccessType()
    {
        GUILayout.BeginHorizontal();
        // ContainerDoor.AccessType is stored in _doorInfo.type, separately from the DoorAccessType
        // row drawn later.
        Array values = Enum.GetValues(typeof(ContainerDoor.AccessType));
        foreach (ContainerDoor.AccessType value in values)
        {
            if (GUILayout.Button(value.ToString()))
            {
                _doorInfo.type = value;
            }
        }
        GUILayout.EndHorizontal();
    }

    private void SelectTire()
    {
        if (!_isModelLoaded)
        {
            return;
        }
        if (_isSelectingTire)
        {
            if (_tireObjectSelected)
            {
                // The tire type row appears only after a click. _tireType keeps the last pick, so
                // a new tire starts with the previous tire's type.
                foreach (TireType tireType in Enum.GetValues(typeof(TireType)))
                {
                    if (GUILayout.Button(tireType.ToString()))
                    {
                        _tireType = tireType;
                    }
                }
                if (GUILayout.Button("OK"))
                {
                    // Built from the most recently clicked name; an existing entry for that name
                    // is replaced, as for doors.
                    TireInfo info = new TireInfo(_tireType, _selectedObjectName);
                    TireInfo? existingInfo = FindExistingTireInfo(info);
                    if (existingInfo != null)
                    {
                        _tireInfos.Remove(existingInfo.Value);
                    }
                    _tireInfos.Add(info);
                    _isSelectingTire = false;
                    _tireObjectSelected = false;
                }
            }
            else
            {
                GUILayout.Label("Click the tire you want to select");
            }

        }
        else if (GUILayout.Button("Select tire"))
        {
            _isSelectingTire = true;
        }
    }

    /// <summary>
    /// Linear search by gameObjectName that returns the first match, or null if there is none; the
    /// nullable result lets callers tell "no match" apart from a default value.
    /// </summary>
    private DoorInfo? FindExistingDoorInfo(DoorInfo info)
    {
        foreach (var doorInfo in _doorInfos)
        {
            if (doorInfo.gameObjectName == info.gameObjectName)
            {
                return doorInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Tire counterpart of FindExistingDoorInfo.
    /// </summary>
    private TireInfo? FindExistingTireInfo(TireInfo info)
    {
        foreach (TireInfo tireInfo in _tireInfos)
        {
            if (tireInfo.gameObjectName == info.gameObjectName)
            {
                return tireInfo;
            }
        }
        return null;
    }

    private void RotateObject()
    {
        if (_isModelLoaded)
        {
            GUILayout.BeginHorizontal();
            // The object is fetched from the importer the first time this panel is drawn after
            // loading; the rotate buttons are skipped until it exists.
            if (_loadedObject == null)
            {
                _loadedObject = ModelImporter.GetLastLoadedGameObject();
            }

            if (_loadedObject != null)
            {
                // Angles are read once per pass. Each button adds 90 degrees about one axis (for
                // example x goes from 0 to 90) and rebuilds the rotation from the Euler angles.
                // eulerAngles reads back in the range 0 to 360.
                Vector3 angles = _loadedObject.transform.localRotation.eulerAngles;
                if (GUILayout.Button("Rotate x"))
                {
                    angles.x += 90f;
                    _loadedObject.transform.localRotation = Quaternion.Euler(angles);
                }

                if (GUILayout.Button("Rotate y"))
                {
                    angles.y += 90f;
                    _loadedObject.transform.localRotation = Quaternion.Euler(angles);
                }

                if (GUILayout.Button("Rotate z"))
                {
                    angles.z += 90f;
                    _loadedObject.transform.localRotation = Quaternion.Euler(angles);
                }
            }

            GUILayout.EndHorizontal();
        }
    }

    private void ScaleObject()
    {
        if (_isModelLoaded)
        {
            GUILayout.BeginHorizontal();
            if (_loadedObject == null)
            {
                _loadedObject = ModelImporter.GetLastLoadedGameObject();
            }

            if (_loadedObject != null)
            {
                GUILayout.Label("Scale: ");
                _scale = GUILayout.TextField(_scale);
                // Text that does not parse leaves the scale unchanged. Values are absolute:
                // entering 2 twice gives twice _originalScale, not four times.
                if (GUILayout.Button("Set scale"))
                {
                    float scale = 1f;
                    if (float.TryParse(_scale, out scale))
                    {
                        _loadedObject.transform.localScale = scale * _originalScale;
                    }
                }
            }

            GUILayout.EndHorizontal();
        }
    }

    private void SelectPortraitPicture()
    {
        if (_isModelLoaded)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Select portrait texture (.png)");
            _portraitTexturePath = GUILayout.TextField(_portraitTexturePath, GUILayout.MinWidth(20));
            if (GUILayout.Button("Load texture"))
            {
                // Only records the flag; the typed path itself is sent as portraitTexturePath when
                // Save is pressed.
                _isPortraitTextureSet = true;
            }
            GUILayout.EndHorizontal();
        }
    }

    private void GiveVehicleName()
    {
        if (_isModelLoaded)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Vehicle name: ");
            _modelName = GUILayout.TextField(_modelName, GUILayout.MinWidth(20));
            GUILayout.EndHorizontal();
        }
    }

    private void GiveVehicleDescription()
    {
        if (_isModelLoaded)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Vehicle description: ");
            _modelDescription = GUILayout.TextField(_modelDescription, GUILayout.MinWidth(20));
            GUILayout.EndHorizontal();
        }
    }

    private void SelectTexture()
    {
        if (_isModelLoaded)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Select texture (.png)");
            _texturePath = GUILayout.TextField(_texturePath, GUILayout.MinWidth(20));
            if (GUILayout.Button("Load texture"))
            {
                if (_loadedObject == null)
                {
                    _loadedObject = ModelImporter.GetLastLoadedGameObject();
                }
                if (_loadedObject != null)
                {
                    Texture2D texture = Toolkit.LoadTextureFromPath("file://" + _texturePath, false);
                    Toolkit.SetTextureRecursively(_loadedObject, texture);
                    _isTextureSet = true;
                }
            }
            GUILayout.EndHorizontal();
        }
    }

    private void GiveModName()
    {
        // The starting screen, shown only while no mod is chosen and the create form is closed.
        if (_isModNameSet || _isCreatingMod)
        {
            return;
        }

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Create new Mod:"))
        {
            _isCreatingMod = true;
        }
        GUILayout.EndHorizontal();
        // The list comes from RescueMod.AllRescueMods, which FindAllMods fills in Awake. Clicking
        // a mod sets its name and moves on to the modding type step.
        GUILayout.Label("Select mod: found " + RescueMod.AllRescueMods.Count + " mods.");
        foreach (RescueMod rescueMod in RescueMod.AllRescueMods)
        {
            if (GUILayout.Button(rescueMod.Name))
            {
                _modName = rescueMod.Name;
                _isModNameSet = true;
            }
        }
    }

    private void CreateNewMod()
    {
        if (!_isCreatingMod)
        {
            return;
        }
        GUILayout.Label("Mod Information: ");
        GUILayout.BeginHorizontal();
        GUILayout.Label("Name: ");
        // Shares _modName with mod selection, so the typed name stays in the field after the form
        // closes.
        _modName = GUILayout.TextField(_modName, GUILayout.MinWidth(100));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Description ");
        _modDescription = GUILayout.TextField(_modDescription, GUILayout.MinWidth(100));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Author ");
        _modAuthor = GUILayout.TextField(_modAuthor, GUILayout.MinWidth(100));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Homepage: ");
        _modHomepage = GUILayout.TextField(_modHomepage, GUILayout.MinWidth(100));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Version: ");
        _modVersion = GUILayout.TextField(_modVersion, GUILayout.MinWidth(100));
        GUILayout.EndHorizontal();
        GUILayout.Label(_errorMessage);
        if (GUILayout.Button("Create!"))
        {
            // The checks run in order: empty name first, then TryCreateRescueMod, whose false
            // result is reported as a name clash. Either error keeps the form open, and the
            // message shows in the label above.
            if (string.IsNullOrEmpty(_modName))
            {
                _errorMessage = "Mod Requires a name!";
                return;
            }
            if (!RescueMod.TryCreateRescueMod(_modName, _modDescription, _modAuthor, _modHomepage, _modVersion))
            {
                _errorMessage = "Mod of that name already exists!";
                return;
            }
            // On success the form closes and the start screen returns; _isModNameSet is left false
            // here.
            _isCreatingMod = false;
            _errorMessage = string.Empty;
        }
        if (GUILayout.Button("Back"))
        {
            _isCreatingMod = false;
            _errorMessage = string.Empty;
        }
    }

    private void SetModType()
    {
        if (!_isModNameSet || _isModdingTypeSet)
        {
            return;
        }

        // One button per ModdingType name; the chosen name is parsed back to its enum value.
        string[] names = Enum.GetNames(typeof(ModdingType));
        for (int i = 0; i < names.Length; i++)
        {
            if (GUILayout.Button(names[i]))
            {
                _moddingType = (ModdingType)Enum.Parse(typeof(ModdingType), names[i]);
                _isModdingTypeSet = true;
            }
        }

        if (GUILayout.Button("Back"))
        {
            _isModNameSet = false;
        }
    }

    private void FindAndListMods()
    {
        // Shown once the name and type are chosen and before a model is loaded; Create new reveals
        // the model path field in LoadModel.
        if (_isModNameSet && _isModdingTypeSet && !_isModelLoaded)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Create new"))
            {
                CreateANewMod();
            }
            GUILayout.EndHorizontal();
            ShowExistingMods();

            if (GUILayout.Button("Back"))
            {
                _isModNameSet = false;
                _isModdingTypeSet = false;
                _isReadyToLoadModel = false;
            }
        }
    }

    private void ShowExistingMods()
    {
        // Only ModdingType.Mod lists files; any other type logs a message on every OnGUI call
        // while this stage is showing.
        switch (_moddingType)
        {
            case ModdingType.Mod:
                ShowExistingVehicles();
                break;
            default:
                Debug.Log("Not implemented yet!");

                break;
        }
    }

    private void CreateANewMod()
    {
        _isReadyToLoadModel = true;
    }

    private void ShowExistingVehicles()
    {
        // Each file in the mod's folder becomes a button; a folder that exists but is empty shows
        // no buttons and no message.
        if (Directory.Exists(ModdingSupportManager.GetModPath(_modName)))
        {
            string[] paths = Directory.GetFiles(ModdingSupportManager.GetModPath(_modName));
            if (paths != null && paths.Length > 0)
            {
                foreach (string pathToModel in paths)
                {
                    LoadModelOnButtonClick(pathToModel);
                }
            }
        }
        else
        {
            GUILayout.TextField("No mods exist!");
        }
    }

    private void LoadModelOnButtonClick(string pathToModel)
    {
        // Calls Load3d with the path alone; unlike LoadModel, it passes no AfterLoadActions
        // callback and does not set _isModelLoaded.
        if (GUILayout.Button(Path.GetFileName(pathToModel)))
        {
            ModelImporter.Load3d(pathToModel);
        }
    }

    private void LoadModel()
    {
        if (_isReadyToLoadModel && !_isModelLoaded)
        {
            GUILayout.BeginHorizontal();
            _pathToModel = GUILayout.TextField(_pathToModel, GUILayout.MinWidth(20));
            if (GUILayout.Button("Load"))
            {
                // Loading is tried only for a file that exists; a missing path does nothing and
                // shows no error.
                if (File.Exists(_pathToModel))
                {
                    ModelImporter.Load3d(_pathToModel, false, AfterLoadActions);
                    // _isModelLoaded is set right after the call, which hides this field and opens
                    // the model and vehicle panels; those panels fetch _loadedObject later.
                    _isModelLoaded = true;
                }
            }
            GUILayout.EndHorizontal();
        }
    }

    private void SaveVehicle()
    {
        if (_isModelLoaded)
        {
            if (GUILayout.Button("Save"))
            {
                // Every value is taken as it currently stands in the GUI; earlier parse failures
                // have already turned personnel into 0.
                var parameters = new ModelImporter.SaveObjectParameters
                {
                    gos = ModelImporter.LastLoaded,
                    modName = _modName,
                    texturePath = _texturePath,
                    type = _moddingType,
                    modelName = _modelName,
                    modelDescription = _modelDescription,
                    replace = true,
                    portraitTexturePath = _portraitTexturePath,
                    modelPath = _pathToModel,
                    tires = _tireInfos,
                    doors = _doorInfos,
                    personnel = _personnel,
                    vehicleType = _vehicleType,
                    unitType = _unitType,
                };
                // The water and pressure helpers run after the initializer and fill nested fields
                // of the same parameters variable, which is passed by ref before SaveObject
                // receives it.
                AddWaterSupplyInfoToParameters(ref parameters);
                AddPressureInfoToParameters(ref parameters);
                ModelImporter.SaveObject(parameters);
            }
            // Cancel returns to the mod type choice and leaves the mod name set. Tire, door, water
            // and pressure data are cleared, so the next vehicle starts clean.
            if (GUILayout.Button("Cancel"))
            {
                ModelImporter.DestroyLastLoaded();
                _loadedObject = null;
                _isTextureSet = false;
                _isModelLoaded = false;
                _isModdingTypeSet = false;
                _isPortraitTextureSet = false;
                _isReadyToLoadModel = false;
                _tireInfos.Clear();
                _doorInfos.Clear();
                _hasWaterSupply = false;
                _amountString = string.Empty;
                _hasPressurePoint = false;
            }
        }
    }

    /// <summary>
    /// hasPressurePoint is always written; the name, parent and transform are added only when the
    /// compressor marker exists. Position and rotation are local to the model and formatted with
    /// three decimals, for example (1.250, 0.000, -2.000).
    /// </summary>
    private void AddPressureInfoToParameters(ref ModelImporter.SaveObjectParameters parameters)
    {
        parameters.pressureInfo.hasPressurePoint = _hasPressurePoint;
        if (_hasPressurePoint && _pressurePointGo != null)
        {
            parameters.pressureInfo.goName = _pressurePointGo.name;
            parameters.pressureInfo.parent = _loadedObject.name;
            parameters.pressureInfo.rotation = _pressurePointGo.transform.localRotation.ToString("F3");
            parameters.pressureInfo.position = _pressurePointGo.transform.localPosition.ToString("F3");
        }
    }

    /// <summary>
    /// Same pattern as the pressure helper; the water amount is also written only when the marker
    /// exists.
    /// </summary>
    private void AddWaterSupplyInfoToParameters(ref ModelImporter.SaveObjectParameters parameters)
    {
        parameters.waterSupplyInfo.hasWaterSupply = _hasWaterSupply;
        if (_hasWaterSupply && _waterSupplyPointGo != null)
        {
            parameters.waterSupplyInfo.amount = _waterAmount;
            parameters.waterSupplyInfo.goName = _waterSupplyPointGo.name;
            parameters.waterSupplyInfo.parent = _loadedObject.name;
            parameters.waterSupplyInfo.rotation = _waterSupplyPointGo.transform.localRotation.ToString("F3");
            parameters.waterSupplyInfo.position = _waterSupplyPointGo.transform.localPosition.ToString("F3");
        }
    }

    /// <summary>
    /// Callback that LoadModel gives to Load3d; it is applied to each object the importer passes
    /// in.
    /// </summary>
    private void AfterLoadActions(GameObject[] gameObjects)
    {
        foreach (GameObject go in gameObjects)
        {
            AddMeshCollider(go);
        }
    }

    /// <summary>
    /// Adds a MeshCollider only when the object has a MeshFilter with a mesh and no MeshCollider
    /// yet, so running it twice adds nothing.
    /// </summary>
    private void AddMeshCollider(GameObject go)
    {
        MeshFilter meshFilter = go.GetComponent<MeshFilter>();
        if (meshFilter != null && meshFilter.mesh != null && go.GetComponent<MeshCollider>() == null)
        {
            go.AddComponent<MeshCollider>();
        }
    }

    private void Update()
    {
        TakeScreenShot();
    }

    private void TakeScreenShot()
    {
        // F12 saves a screenshot at native resolution, since the size multiplier is 1.
        if (Input.GetKeyDown(KeyCode.F12))
        {
            Debug.Log("Taking screenshot");
            // The directory string is joined directly to the file name, so it must end with its
            // own separator.
            if (!Directory.Exists(Config.GetScreenShotDirectory()))
            {
                Directory.CreateDirectory(Config.GetScreenShotDirectory());
            }
            // The timestamp stops at seconds, so two shots taken within the same second get the
            // same name.
            string name = Config.ScreenShotBaseName + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") +
                          Config.ScreenShotExtension;
            Application.CaptureScreenshot(Config.GetScreenShotDirectory() + name, 1);
        }
    }
}
