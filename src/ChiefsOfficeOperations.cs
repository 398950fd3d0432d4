/*
 * Fills a statistics panel with mission and patient counts read from the current player's data.
 * Awake looks up the value labels under this object's transform once, by child name. Every
 * OnEnable rereads the player data and rewrites the label texts, so the figures are current each
 * time the panel is shown. The fire and rescue totals are computed here by summing per-type counts
 * rather than read as stored totals.
 */
using UnityEngine;

public class ChiefsOfficeOperations : MonoBehaviour 
{
	private UILabel _totalMissionsLabel;
	private UILabel _completedMissionsLabel;
	private UILabel _abandonedMissionsLabel;
	private UILabel _fireMissionsLabel;
	private UILabel _exteriorFiresLabel;
	private UILabel _interiorFiresLabel;
	private UILabel _rescueMissionsLabel;
	private UILabel _rescuedPatientsLabel;
	private UILabel _diedPatientsLabel;
	
	private SetLabelPositionAfterAnotherLabel _totalMissionsLabelReposition;
	private SetLabelPositionAfterAnotherLabel _completedMissionsLabelReposition;
	private SetLabelPositionAfterAnotherLabel _abandonedMissionsLabelReposition;
	private SetLabelPositionAfterAnotherLabel _fireMissionsLabelReposition;
	private SetLabelPositionAfterAnotherLabel _exteriorFiresLabelReposition;
	private SetLabelPositionAfterAnotherLabel _interiorFiresLabelReposition;
	private SetLabelPositionAfterAnotherLabel _rescueMissionsLabelReposition;
	private SetLabelPositionAfterAnotherLabel _rescuedPatientsLabelReposition;
	private SetLabelPositionAfterAnotherLabel _diedPatientsLabelReposition;
	
	/// <summary>
	/// The labels are looked up in Awake because OnEnable, which follows it on first activation,
	/// writes to these labels immediately.
	/// </summary>
	private void Awake()
	{
		SetUILabels();
	}
	
	private void OnEnable()
	{
		SetValueLabelValues();
	}

	private void SetValueLabelValues()
	{
		SetCommonLabels();
		SetFireLabels();
		SetRescueLabels();
	}
	
	private void SetCommonLabels()
	{
		// GetTotalNumbersOfMissions returns the overall count and fills the aborted and completed
		// counts through its out parameters, so these zero initialisers are always overwritten by
		// the call.
		int numberOfAbortedMissions = 0;
		int numberOfCompletedMissions = 0;
		int numberOfAllMissions = AssetController.Instance.CurrentPlayerData.GetTotalNumbersOfMissions(out numberOfAbortedMissions, out numberOfCompletedMissions);
		
		_totalMissionsLabel.text = numberOfAllMissions.ToString();
		_completedMissionsLabel.text = numberOfCompletedMissions.ToString();
		_abandonedMissionsLabel.text = numberOfAbortedMissions.ToString();
	}

	private void SetFireLabels()
	{
		int numberOfInteriorMissions = AssetController.Instance.CurrentPlayerData.GetTotalNumberOfMissions(PlayerData.MissionType.InteriorFire);
		int numberOfExteriorMissions = AssetController.Instance.CurrentPlayerData.GetTotalNumberOfMissions(PlayerData.MissionType.ExteriorFire);
		// The fire total is the sum of the two fire types; for example, 3 interior and 5 exterior
		// missions show 8.
		int numberOfFireMissions = numberOfExteriorMissions + numberOfInteriorMissions;

		_fireMissionsLabel.text = numberOfFireMissions.ToString();
		_interiorFiresLabel.text = numberOfInteriorMissions.ToString();
		_exteriorFiresLabel.text = numberOfExteriorMissions.ToString();
	}

	private void SetRescueLabels()
	{
		int numberOfMedicalMissions = AssetController.Instance.CurrentPlayerData.GetTotalNumberOfMissions(PlayerData.MissionType.Medical);
		int numberOfTrafficMissions = AssetController.Instance.CurrentPlayerData.GetTotalNumberOfMissions(PlayerData.MissionType.TrafficAccident);
		// Rescue missions count medical and traffic accident missions together, while the rescued
		// and died patient figures come from separate player data counters rather than from these
		// mission counts.
		int numberOfRescueMissions = numberOfMedicalMissions + numberOfTrafficMissions;

		int numberOfRescuedPatients = AssetController.Instance.CurrentPlayerData.PatiensRescued;
		int numberOfDiedPatients = AssetController.Instance.CurrentPlayerData.PatiensDied;

		_rescuedPatientsLabel.text = numberOfRescuedPatients.ToString();
		_diedPatientsLabel.text = numberOfDiedPatients.ToString();
		_rescueMissionsLabel.text = numberOfRescueMissions.ToString();
	}
	
	private void SetUILabels()
	{
		// Each lookup searches below this transform by the child object's name, so these strings
		// must match the prefab's child names exactly.
		_totalMissionsLabel = 	transform.FindComponent<UILabel>("MissionsAttendedValue");
		_completedMissionsLabel = 	transform.FindComponent<UILabel>("MissionsCompletedValue");
		_abandonedMissionsLabel = 	transform.FindComponent<UILabel>("MissionsAbortedValue");
		
		_exteriorFiresLabel = 	transform.FindComponent<UILabel>("ExteriorFiresValue");
		_interiorFiresLabel = 	transform.FindComponent<UILabel>("InteriorFiresValue");
		_fireMissionsLabel = 	transform.FindComponent<UILabel>("FireMissionsAttendedValue");
		
		_rescueMissionsLabel = 	transform.FindComponent<UILabel>("RescueMissionsValue");
		_diedPatientsLabel = 	transform.FindComponent<UILabel>("PatientsDiedValue");
		_rescuedPatientsLabel = transform.FindComponent<UILabel>("PatientsRescueValue");
		
		// This check covers only the three common-mission labels and only logs an error; the
		// component stays enabled and OnEnable still writes to every label.
		if(_totalMissionsLabel == null 
		   || _completedMissionsLabel == null 
		   || _abandonedMissionsLabel == null)
		{
			Debug.LogError("Couldn't find all the needed UILabels. Your prefab is probably broken. If you can't fix this by yourself ask Jordan how to fix this.");
			return;
		}
	}
}
