/*
 * Runs the vehicle selection panel. Three checkboxes pick Fire, Rescue or Ems, and when one
 * becomes checked the table is emptied and rebuilt with one AssemblyVehicleList grid per mod,
 * filtered by that type. Awake finds transforms and components, subscribes to the checkboxes and
 * stores the list's start position. Start builds the first list. After each rebuild the list
 * position and the panel clip offset are reset, so the view starts at the top.
 */
using UnityEngine;

public class AssemblyVehicles : MonoBehaviour 
{
    /// <summary>
    /// Applied as cell height and width to every generated grid.
    /// </summary>
    public int gridLineHeight = 16;
    public int gridLineWidth = 200;

    /// <summary>
    /// Null when no checkbox is checked; each list then creates nothing.
    /// </summary>
    private FreePlayConfig.FreePlayVehicleType? _selectedContent;

    private UICheckbox _fire;
    private UICheckbox _rescue;
    private UICheckbox _ems;

    private UIPanel _panel;

    private Transform _list;
    private Transform _table;
    private Vector3 _originalPosition;

#region Unity event funtions

    private void Awake()
    {
        Init();
        // Read after Init because _list is only found there.
        _originalPosition = _list.localPosition;
    }

    private void Start()
    {
        SetList(true);
        ResetListPositionAndClipping();
    }

    private void OnDestroy()
    {
        UnregisterEventListeners();
    }


#endregion

#region Init

    private void Init()
    {
        FindTransforms();
        FindAndGetComponents();
        RegisterEventListeners();
    }

    private void RegisterEventListeners()
    {
        // SetList ignores false states, so only a checkbox becoming checked triggers a rebuild.
        _fire.onStateChange += SetList;
        _rescue.onStateChange += SetList;
        _ems.onStateChange += SetList;
    }

    private void UnregisterEventListeners()
    {
        _fire.onStateChange -= SetList;
        _rescue.onStateChange -= SetList;
        _ems.onStateChange -= SetList;
    }

    private void FindTransforms()
    {
        _list = transform.Find("AssemblyVehicles/Content/VehicleList");
        _table = transform.Find("AssemblyVehicles/Content/VehicleList/VehicleTable");

        if (_list == null || _table == null)
        {
            Debug.LogError("Unable to find transforms, check prefab!");
        }
    }

    private void FindAndGetComponents()
    {
        Transform fire = transform.Find("AssemblyVehicles/Content/VehicleType/Fire");
        Transform rescue = transform.Find("AssemblyVehicles/Content/VehicleType/Rescue");
        Transform ems = transform.Find("AssemblyVehicles/Content/VehicleType/Ems");

        if (fire == null || rescue == null || ems == null)
        {
            Debug.LogError("Unable to find transforms, check prefab!");
            return;
        }

        _fire = fire.GetComponent<UICheckbox>();
        _rescue = rescue.GetComponent<UICheckbox>();
        _ems = ems.GetComponent<UICheckbox>();

        _panel = _list.GetComponent<UIPanel>();

        if (_fire == null || _rescue == null || _ems == null || _panel == null)
        {
            Debug.LogError("Unable to get componenents, check prefab!");
        }
    }

#endregion

#region Vehicletype

    public FreePlayConfig.FreePlayVehicleType? GetSelectedType()
    {
        // Checked in the order Fire, Rescue, Ems, so the first checked one wins if several are
        // set.
        if (_fire.isChecked)
        {
            return FreePlayConfig.FreePlayVehicleType.Fire;
        }
        if (_rescue.isChecked)
        {
            return FreePlayConfig.FreePlayVehicleType.Rescue;
        }
        if (_ems.isChecked)
        {
            return FreePlayConfig.FreePlayVehicleType.Ems;
        }

        return null;
    }

#endregion

#region Lists

    public void SetList(bool state)
    {
        if (state == false) // only interested in TRUE
        {
            return;
        }

        _selectedContent = GetSelectedType();

        // Old grids are only queued for destruction here, so they still exist while the new grids
        // are added.
        DestroyChildren();
        CreateGrids();

        ResetListPositionAndClipping();
    }

    private void CreateGrids()
    {
        foreach (RescueMod mod in RescueMod.AllRescueMods)
        {
            GameObject go = new GameObject(mod.Name + "Grid");
            go.transform.parent = _table;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            // add grid
            UIGrid grid = go.AddComponent<UIGrid>();
            grid.arrangement = UIGrid.Arrangement.Vertical;
            grid.cellWidth = gridLineWidth;
            grid.cellHeight = gridLineHeight;

            // add list
            AssemblyVehicleList list = go.AddComponent<AssemblyVehicleList>();
            list.CreateVehicleList(mod, _selectedContent);
        }
    }

    private void DestroyChildren()
    {
        // Destroy is deferred until the end of the frame, so the child count and indices stay
        // stable during this loop.
        for(int i = 0; i < _table.GetChildCount(); i++)
        {
            if (_table.GetChild(i) != null)
            {
                Destroy(_table.GetChild(i).gameObject);
            }
        }
    }

    private void ResetListPositionAndClipping()
    {
        // clipRange returns a Vector4 copy, so it is changed and assigned back for the panel to
        // see it.
        Vector4 clipRange = _panel.clipRange;
        clipRange.y = 0.0f;
        _panel.clipRange = clipRange;

        _list.localPosition = _originalPosition;
    }

#endregion     

}
