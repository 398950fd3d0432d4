/*
 * Shows the chosen vehicle's name and price, and the player's owned vehicle count against a
 * maximum read from ManagementModeManager. OnEnable raises a flag so the next Update hides the
 * no-more-vehicles label once, and SetVehicle with null blanks both labels.
 */
using UnityEngine;

public class VehicleInfo : MonoBehaviour {

	private string _name;
	private float _price;
	private int _maxVehicles;
	
	private Vehicle _selectedVehicle;
	public Vehicle SelectedVehicle{
		get{return _selectedVehicle;}
	}
	private bool _setInactive;
	
	void OnEnable () {
		_setInactive = true;

		UpdateNumberOfOwnedVehicles ();
	}
	
	void Start () {
		// Read only here, so the first OnEnable, which runs before Start, shows " / 0 vehicles."
		// until this call refreshes the label.
		_maxVehicles = GameObject.Find("AssetManager").GetComponent<ManagementModeManager>().maxNumberOfVehicles;/// only used for display

		UpdateNumberOfOwnedVehicles ();
	}

	void Update()
	{
		if(_setInactive){
			_setInactive = false;
			NGUITools.SetActive(transform.Find("LabelNoMoreVehiclesForYou").gameObject, false);
		}
	}

	public void UpdateNumberOfOwnedVehicles()
	{
		int vehicles = AssetController.Instance.PlayersVehicles.Count;
		transform.Find("LabelNumberOfVehicles").GetComponent<UILabel>().text = vehicles.ToString();
		transform.Find("LabelMaxNumberOfVehicles").GetComponent<UILabel>().text = " / " + _maxVehicles.ToString() + " vehicles.";
	}

	public void SetVehicle(Vehicle selected){
		if(selected != null)
		{
			transform.FindChild("LabelName").GetComponent<UILabel>().text = selected.Name.ToString();
			transform.FindChild("LabelPrice").GetComponent<UILabel>().text =selected.Price.ToString();
		}
		else
		{
			transform.FindChild("LabelName").GetComponent<UILabel>().text = string.Empty;
			transform.FindChild("LabelPrice").GetComponent<UILabel>().text = string.Empty;
		}
		// Stored even when null, so SelectedVehicle then reports no selection.
		_selectedVehicle = selected;
	}

}
