/*
 * Builds one collapsible list of one mod's vehicles under a UIGrid. The list has a headline entry
 * that toggles visibility, followed by one entry per vehicle of the chosen type. Clicking the
 * headline shows or hides every entry. Clicking an entry raises the static ItemPressed event with
 * its vehicle. Grid and parent table layout is requested right after building and again on the
 * next Update after each toggle. CreateVehicleList relies on Awake having found the grid and
 * table.
 */
using UnityEngine;
using System;

public class AssemblyVehicleList : MonoBehaviour
{
    public static event Action<Vehicle> ItemPressed;

    private const string assemblyListGridItemPath = "GUI/UnitListGridItem";

    private bool _active;

    private UIGrid _grid;
    private UITable _table;

    private string _listName;
    private UILabel _headline;

    private GameObject[] _items;

    /// <summary>
    /// Set by ToggleItems and cleared in Update, so repositioning after a toggle runs in the next
    /// frame.
    /// </summary>
    private bool _repositionNow;

#region Unity event functions

    private void Awake()
    {
        Init();
    }

#endregion

#region Init

    private void Init()
    {
        _active = false;
        FindAndGetComponents();
    }

    private void FindAndGetComponents()
    {
        _grid = gameObject.GetComponent<UIGrid>();
        _table = transform.GetComponentInParents<UITable>();

        if (_grid == null || _table == null)
        {
            Debug.LogError("Unable to get components, check prefab!");
        }
    }

#endregion

#region Events

    private void ToggleItems(GameObject go)
    {
        _active = !_active;
        // The prefix shows state: expanding a list named N gives " - N", collapsing gives " + N".
        _headline.text = _active ? " - " : " + ";
        _headline.text += _listName;
        // Null when CreateItems found no vehicles, so only the headline changes.
        if (_items != null)
        {
            foreach (GameObject item in _items)
            {
                item.SetActive(_active);
            }
        }

        _repositionNow = true;
    }

    private void RepositionGridAndTable()
    {
        _grid.repositionNow = true;
        _table.repositionNow = true;
    }

    private void SetDetails(GameObject go)
    {
        // Clicks on objects without an item component are ignored.
        AssemblyVehicleItem item = go.GetComponent<AssemblyVehicleItem>();
        if (item == null)
        {
            return;
        }

        Vehicle _vehicle = item.MyVehicle;
        if (ItemPressed != null)
        {
            ItemPressed(_vehicle);
        }
    }

#endregion

#region Lists

    public void CreateVehicleList(RescueMod mod, FreePlayConfig.FreePlayVehicleType? type)
    {
        // A null type returns before anything is built, so that mod gets no headline and no
        // entries.
        if (type == null)
        {
            return;
        }

        // Create headline
        _listName = mod.Name;
        CreateHeadline();

        // Create FPCs
        CreateItems(type, mod);

        // Enable items
        ToggleItems(null);

        // Reposition
        RepositionGridAndTable();
    }

    private void CreateHeadline()
    {
        GameObject go = GameObject.Instantiate(Resources.Load(assemblyListGridItemPath)) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.name = "headline";

        BoxCollider collider = go.GetComponent<BoxCollider>();
        Vector3 center = collider.center;
        // Moves the headline collider's center to z = -1 in its local space.
        center.z = -1.0f;
        collider.center = center;

        _headline = go.GetComponentInChildren<UILabel>();
        _headline.text = _listName;
        _headline.MakePixelPerfect();
        UIEventListener.Get(go).onClick += ToggleItems;
    }

    private void CreateItems(FreePlayConfig.FreePlayVehicleType? type, RescueMod mod)
    {
        Vehicle.VehicleType[] vehicleTypes = FreePlayConfig.GetVehiclesByType(type);

        Vehicle[] vehicles = FreePlayController.Instance.GetModVehicles(vehicleTypes, mod);
        // A null result leaves _items as it was, so ToggleItems has no entries to show.
        if (vehicles == null)
        {
            return;
        }

        _items = null;
        _items = new GameObject[vehicles.Length];
        for (int i = 0; i < vehicles.Length; i++)
        {
            GameObject go = GameObject.Instantiate(Resources.Load(assemblyListGridItemPath)) as GameObject;
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.name = "item";

            _items[i] = go;

            // set vehicle
            AssemblyVehicleItem item = go.AddComponent<AssemblyVehicleItem>();
            item.MyVehicle = vehicles[i];

            // set name
            UILabel label = item.GetComponentInChildren<UILabel>();
            label.text = item.MyVehicle.Name;
            label.MakePixelPerfect();

            // register listener
            UIEventListener.Get(go).onClick += SetDetails;

            // hide them
            go.SetActive(_active);
        }
    }

#endregion

#region Update

    private void Update()
    {
        if (_repositionNow)
        {
            _repositionNow = false;
            RepositionGridAndTable();
        }
    }

#endregion

}
