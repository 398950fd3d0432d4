/*
 * Drives a panel for picking which mission to start, cycling through the missions of the game's
 * MissionContainer. Start copies the container's current mission number, makes sure the labels
 * exist, draws the selection and assigns the button handlers. The next and previous buttons wrap
 * around the list, and the checkbox switches between the mission's requirement list and a warning.
 * OK writes the choice back, stores the checkbox state in the static RequireUnits and switches the
 * management state to dispatch mode. The panel closes itself whenever any inspector link is
 * missing.
 */
using UnityEngine;

public class MissionSelector : MonoBehaviour 
{
	/// <summary>
	/// Because it is static, the choice made by the last OK press is shared by every instance and
	/// outlives this panel.
	/// </summary>
	public static bool RequireUnits = true;
	
	public GameObject missionNumber;
	public GameObject missionName;
	public GameObject nextButton;
	public GameObject prevButton;
	public GameObject okButton;
	public GameObject closeButton;
	public GameObject checkBox;
	public GameObject requirements;
	
	/// <summary>
	/// This is a zero-based index into the container's mission instances; the number label shows it
	/// plus one.
	/// </summary>
	private int _selectedMission;
	private UILabel _missionNumberLabel;
	private UILabel _missionNameLabel;
	private UILabel _requirementLabel;
	private UICheckbox _missionRequirements;
	
	private string _warningString = "Warning! Disabling requirements might result in a mission that cannot be completed but you can proceed from Dispatch mode!";
	private string _requiredString = string.Empty;


	private void Start () 
	{
		if (CheckPublicLinks ()) 
		{
			Debug.LogError ("MissionSelector prefab mission labels/gameobjects, drag the correct objects to the script.");
			ClosePanel (gameObject);
            return;
		}
		
		MissionContainer mc = GameManager.Instance.GetMissionContainer();
		if(mc == null)
		{
			Debug.LogError("Cannot find MissionContainer");
		}
		_selectedMission = mc.currentMissionNumber;
		
		CheckLabels ();
		UpdateMissionInformation ();
		SetButtonListeners ();
	}
	
	private void OnEnable ()
	{
		if (CheckPublicLinks ()) 
		{
			Debug.LogError ("MissionSelector prefab mission labels/gameobjects, drag the correct objects to the script.");
			ClosePanel (gameObject);
            return;
		}
	}
	
	private void SetButtonListeners ()
	{
		// Plain assignment replaces any earlier handler on these listeners instead of adding
		// another.
		UIEventListener.Get (nextButton).onClick = SelectMission;
		UIEventListener.Get (prevButton).onClick = SelectMission;
		
		UIEventListener.Get (okButton).onClick = StartSelectedMission;
		UIEventListener.Get (closeButton).onClick = ClosePanel;
		
		UIEventListener.Get (checkBox).onClick = ToggleWarning;
		
	}
	
	private void CheckLabels ()
	{
		_missionNumberLabel = missionNumber.GetComponent<UILabel> ();
		if (_missionNumberLabel == null) 
		{
			// A missing label is added at runtime instead of reported; only the checkbox must
			// already carry its widget.
			_missionNumberLabel = missionNumber.AddComponent<UILabel> ();
		}
		
		_missionNameLabel = missionName.GetComponent<UILabel> ();
		if (_missionNameLabel == null) 
		{
			_missionNameLabel = missionName.AddComponent<UILabel> ();
		}
		
		_requirementLabel = requirements.GetComponent<UILabel> ();
		if (_requirementLabel == null) 
		{
			_requirementLabel = requirements.AddComponent<UILabel> ();
		}
		
		_missionRequirements = checkBox.GetComponent<UICheckbox> ();
		if (_missionRequirements == null) 
		{
			Debug.LogError (checkBox.name + " is missing checkBox widget!");
		}
	}
	
	private bool CheckPublicLinks ()
	{
		// Returns true when any link is unset, which both callers treat as a broken prefab.
		return missionNumber == null || missionName == null || nextButton == null || nextButton == null || prevButton == null 
				|| okButton == null || closeButton == null || checkBox == null || requirements == null;
	}
	
	private void UpdateMissionInformation ()
	{
		_missionNumberLabel.text = (_selectedMission + 1).ToString ();
		
		MissionContainer mc = GameManager.Instance.GetMissionContainer();
		if(mc == null)
		{
			Debug.LogError("Cannot find MissionContainer");
		}
		_missionNameLabel.text = mc.GetMissionInstanceData (_selectedMission).gameobjectName;
		
		_requiredString = GetMissionTypes ();
		
		// The checkbox state is read on every refresh, so ToggleWarning only has to redraw to
		// switch between the requirement list and the warning.
		bool toggle = _missionRequirements.isChecked;
		_requirementLabel.text = toggle ? _requiredString : _warningString;
		_requirementLabel.color = toggle ? Color.green : Color.red;
		
	}
	
	private void SelectMission (GameObject go)
	{
		// The direction comes from the clicked object's name: any name containing "Next" advances,
		// and every other name, including the previous button's, steps back.
		bool next = go.name.Contains ("Next");
		
		MissionContainer mc = GameManager.Instance.GetMissionContainer();
		if(mc == null)
		{
			Debug.LogError("Cannot find MissionContainer");
		}
		if (next) 
		{
			_selectedMission++;
			// Indices wrap: with 5 missions, Next from index 4 goes to 0, and Previous from 0 goes
			// to 4.
			if (_selectedMission > mc.GetMissionInstanceCount () - 1) 
			{
				_selectedMission = 0;
			}
		}
		else 
		{
			_selectedMission--;
			if (_selectedMission < 0) 
			{
				_selectedMission = mc.GetMissionInstanceCount () - 1;
			}
		}
		
		UpdateMissionInformation ();
		
	}
	private void StartSelectedMission (GameObject go)
	{
		MissionContainer mc = GameManager.Instance.GetMissionContainer();
		if(mc == null)
		{
			Debug.LogError("Cannot find MissionContainer");
		}
		mc.currentMissionNumber = _selectedMission;
		NGUITools.SetActive (gameObject, false);
		
		// The checkbox state is copied into the static flag only when a mission starts, so code
		// reading RequireUnits sees the value from the last started mission.
		RequireUnits = _missionRequirements.isChecked;
		
		// Both lookups find the object named "State" by name, and the state is assigned only when
		// it differs.
		if (GameObject.Find ("State").GetComponent<ManagementModeState> ().CurrentState != ManagementModeState.State.DispatchMode) 
		{
			GameObject.Find ("State").GetComponent<ManagementModeState> ().CurrentState = ManagementModeState.State.DispatchMode;
		}
	}
	
	private void ToggleWarning (GameObject go)
	{
		UpdateMissionInformation ();
	}
	
	
	private void ClosePanel (GameObject go)
	{
		NGUITools.SetActive (gameObject, false);
	}
	
	private string GetMissionTypes () 
	{
		MissionContainer mc = GameManager.Instance.GetMissionContainer();
		if(mc == null)
		{
			Debug.LogError("Cannot find MissionContainer");
		}
		
		// Each enabled flag appends one line in a fixed order; for example, the fire and medical
		// flags give "Fire Mission\nMedical Mission\n".
		string missionTypes = string.Empty;
		
		MissionTypes missions = mc.GetMissionInstanceData (_selectedMission).missionTypes;
		
		if (missions.fireMission) 
		{
			missionTypes += "Fire Mission\n";
		}
		if (missions.medicalMission) 
		{
			missionTypes += "Medical Mission\n";
		}
		if (missions.rescueMission) 
		{
			missionTypes += "Rescue Mission\n";
		}
		if (missions.interiorFireMission) 
		{
			missionTypes += "Interior Fire Mission\n";
		}
		
		return missionTypes;
	}
}
