/*
 * Tracks whether a station is active and shows or hides the PersonnelPool and VehiclesPanel
 * objects to match; both are found by name in Start, so the setter and activation methods need
 * Start to have run. OnDispatchModeActive clears the selected vehicle item and empties every
 * player vehicle's crew list, while OnManagementModeActive shows both panels whatever
 * StationActive holds.
 */
using UnityEngine;
using System.Collections.Generic;


public class DispatchModeController : MonoBehaviour {

    private bool _stationActive;
    private GameObject _personnelPool;
    private GameObject _vehiclesList;
    private VehicleItem _selectedVehicleItem;

    public VehicleItem SelectedVehicleItem
    {
        get { return _selectedVehicleItem; }
        set { _selectedVehicleItem = value; }
    }

    // Use this for initialization
    void Start()
    {
        _personnelPool = GameObject.Find("PersonnelPool");
        _vehiclesList = GameObject.Find("VehiclesPanel");
    }

    void OnDispatchModeActive()
    {
        Debug.Log(gameObject.name + " aktivoituu");
        _selectedVehicleItem = null;

        List<Vehicle> vehicles = AssetController.Instance.PlayersVehicles;
        foreach (Vehicle vehicle in vehicles)
        {
            vehicle.CharactersIn.Clear();
        }
    }
	
    void OnManagementModeActive()
    {
		NGUITools.SetActive(_personnelPool, true);
		NGUITools.SetActive(_vehiclesList,  true);
	}
	
	public bool StationActive {
		get {return _stationActive;}
		// Setting the flag applies it to both panels at once.
		set {_stationActive = value; ActivateStation();}
	}
	
	public void ActivatePersonnelPool()
    {
		NGUITools.SetActive(_personnelPool, StationActive);
	}
	
	public void ActivateVehiclesList()
    {
		NGUITools.SetActive(_vehiclesList, StationActive);
    }
	

	private void ActivateStation()
    {
		NGUITools.SetActive(_personnelPool, 	StationActive);
		NGUITools.SetActive(_vehiclesList,		StationActive);
	}
}
