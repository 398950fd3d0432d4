/*
 * Legacy patient that adds stat counting and replacement on extraction to AbstractPatient. Every
 * assignment to IsRescued after Start counts one rescued patient, or one died if the injury level
 * is Dead, unless the game was aborted from the pause menu. Taking the patient out of a vehicle
 * spawns a ground version that carries over triage and health, announces the swap through
 * PatientUpdated and destroys this object.
 */
using System;
using UnityEngine;

public class LegacyPatient : AbstractPatient
{		
	/// <summary>
	/// Hides the base class event, so subscribers to the base event do not receive this one.
	/// </summary>
	public new static event Action<LegacyPatient> PatientInitialized;
	public event Action<LegacyPatient, LegacyPatient> PatientUpdated; // <oldPatient, newPatient>

	public override bool IsRescued
	{
		get
		{
			return base.IsRescued;
		}
		set
		{
			base.IsRescued = value;
			PatientRescuedOrDead();
		}
	}

	/// <summary>
	/// Set in Start, so assignments to IsRescued before Start are not counted.
	/// </summary>
	private bool _isOnMission;
	private bool _isMissionAborted;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		PauseMenu.gameAborted += GameAborted;
		_isOnMission = true;

		if(PatientInitialized != null)
		{
			PatientInitialized(this);
		}
	}

	protected override void OnDestroy()
	{
		PauseMenu.gameAborted -= GameAborted;
		
		base.OnDestroy();
	}

	private void GameAborted(PauseMenu obj)
	{
		_isMissionAborted = true;
	}

	/// <summary>
	/// The new object copies triage and health before PatientUpdated is raised, so listeners such
	/// as Accident can swap in a patient that is already set up.
	/// </summary>
	public override void ExtractedFromVehicle()
	{
		GameObject obj = Instantiate(groundVersionPrefab, Seating.extractedVictimLocation.position, Seating.extractedVictimLocation.rotation) as GameObject;
		LegacyPatient patient = obj.GetComponent<LegacyPatient>();
		patient.Triaged = Triaged;
		patient.Health= Health;

		if(PatientUpdated != null)
		{
			PatientUpdated(this, patient);
		}
		Destroy(gameObject);
	}

	private void PatientRescuedOrDead()
	{
		if(!_isOnMission)
		{
			return;
		}

		if(!_isMissionAborted)
		{
			if(InjuryLevel == Injury.Dead)
			{
				AssetController.Instance.CurrentPlayerData.IncreasePatientsDied(1);
			}
			else
			{
				AssetController.Instance.CurrentPlayerData.IncreasePatientsRescued(1);
			}
		}
	}
}
