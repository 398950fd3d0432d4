/*
 * Fills a panel's labels and portrait from a character or a vehicle passed in beforehand. When
 * both are set, only the character is shown. SetData must follow SetCharacter or SetVehicle, and
 * neither setter clears the other field.
 */
using UnityEngine;

/// <summary>
/// Defines the unit information type of UI type. Used to display selected character informations.
/// </summary>
public class UnitInformation : MonoBehaviour
{
	#region Private Fields

	private Character _ch;
	private Vehicle _veh;

	#endregion

	#region Public Variables
	public GameObject unitName;
	public GameObject unitPortrait;
	public GameObject traitDefaultPosition;
	public GameObject moraleDefaultPosition;
	public GameObject salary;
	public GameObject currentJob;
	public GameObject vehicleDescription;
	#endregion

	public void SetCharacter(Character character)
	{
		_ch = character;
	}

	public void SetVehicle(Vehicle vehicle)
	{
		_veh = vehicle;
	}

	public void SetData()
	{
		if(_ch != null)
		{
			// Each slot is optional, and a null slot is skipped.
			if(unitName != null ) 
			{
				UILabel label = unitName.GetComponentInChildren<UILabel>();
				if(label != null)
				{
					// Shows the name as First "Nick" Last, with the nickname in literal double
					// quotes.
					label.text= _ch.FirstName + " \"" + _ch.NickName + "\" " + _ch.LastName;
				}
			}
			
			if( unitPortrait != null)
				GUIHelper.Instance.CreateCharacterPortrait(_ch, Vector3.one, ref unitPortrait);
			
			if(salary != null)
			{
				UILabel salaryLabel = salary.GetComponentInChildren<UILabel>();
				if(salaryLabel != null)
				{
					salaryLabel.text = _ch.Salary.ToString();
				}
			}
			
			if(currentJob != null)
			{
				UILabel currentJobLabel = currentJob.GetComponentInChildren<UILabel>();
				currentJobLabel.text = _ch.CurrentAssignment.ToString();
			}
		}
		else if(_veh != null)
		{
			if(unitName != null) 
			{
				UILabel label = unitName.GetComponentInChildren<UILabel>();
				if(label != null)
				{
					label.text = _veh.Name;
				}
			}
			
			if(vehicleDescription != null)
			{
				// This slot looks for the label on the object itself, while the other slots search
				// its children.
				UILabel vehicleLabel = vehicleDescription.GetComponent<UILabel>();
				vehicleLabel.text = _veh.Description;
			}
		}
	}
}
