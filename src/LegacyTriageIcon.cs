/*
 * Shows a material for a patient's injury level on this renderer. It stays hidden until SetPatient
 * is called and the patient has been triaged. Update makes it visible when the patient is not
 * hidden, swaps the material only when the injury level changes, and hides it again if the patient
 * stops being triaged.
 */
using UnityEngine;

public class LegacyTriageIcon : MonoBehaviour {
	
	public Material minorInjuryMaterial;

	public Material moderateInjuryMaterial;
	
	public Material seriousInjuryMaterial;
	
	public Material deadMaterial;

	private AbstractPatient _patient;
	
	private Injury _previousInjurylevel;
	
	private bool _isInitializationDone;
	
	private void Start () 
	{	
		renderer.enabled = false;
	}

	/// <summary>
	/// Sets the material at once and remembers the level, so Update does not replace the material
	/// again on its first frame.
	/// </summary>
	public void SetPatient (AbstractPatient patient) {
		_patient = patient;		
		renderer.material = GetMaterialByInjury(_patient.InjuryLevel);
		_previousInjurylevel = _patient.InjuryLevel;
		_isInitializationDone = true;					
	}

	private void Update ()
	{
		if(!_isInitializationDone)
		{
			return;
		}
		
		if(_patient.Triaged)
		{
			// Hidden only blocks showing the icon; an icon that is already visible is turned off
			// only when the patient is no longer triaged.
			if(!_patient.Hidden && !renderer.enabled)
			{
				renderer.enabled = true;
			}
			
			// Change material when injury level changes
			if(_patient.InjuryLevel != _previousInjurylevel)
			{
				renderer.material = GetMaterialByInjury(_patient.InjuryLevel);	
				_previousInjurylevel = _patient.InjuryLevel;
			}
		}
		else
		{			
			if(renderer.enabled)
			{
				renderer.enabled = false;
			}		
		}		
	}
	
	private Material GetMaterialByInjury(Injury injuryLevel)
	{
		Material injuryMaterial;
		
		switch(injuryLevel)
		{
			case Injury.Minor: 
				injuryMaterial = minorInjuryMaterial;
				break;
	
			case Injury.Moderate: 
				injuryMaterial = moderateInjuryMaterial;
				break;
			
			case Injury.Serious: 
				injuryMaterial = seriousInjuryMaterial;
				break;

			case Injury.Dead:
				injuryMaterial = deadMaterial;
				break;
			
			// Any level outside the four listed cases uses the minor material.
			default : 
				injuryMaterial = minorInjuryMaterial;
				break;
		}
		
		return injuryMaterial;		
	}	
}
