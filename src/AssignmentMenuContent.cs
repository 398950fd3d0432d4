using UnityEngine;
using System;


/// <summary>
/// Handles the character assignment bar tooltips
/// </summary>
public class AssignmentMenuContent : MonoBehaviour
{
	public Character.Assignment assignment;
	
	public UILabel capacityLabel;
	public UILabel effectLabel;
	
	#region Initialization
	
	/// <summary>
	/// Awake this instance and registers for assignment change events,
	/// so the texts are only refreshed when an assignment changes.
	/// </summary>
	private void Awake()
	{
        // Subscribed for the component's whole lifetime, not just while enabled, and removed again
        // in OnDestroy so the static event does not keep a destroyed component alive.
        this.RegisterEventHandlers();
	}
	
    private void OnEnable()
    {
        // Refreshes on enable as well, because assignment changes can happen while the panel is
        // hidden.
        this.UpdateEffectTexts();
    }
	
	/// <summary>
	/// This is being monitored for destroy cleanup
	/// </summary>
	private void OnDestroy()
	{
        this.UnregisterEventHandlers();
	}
	
	#endregion Initialization
	
	#region Event handling
	
    private void RegisterEventHandlers()
    {
        ManagementModeManager.CharacterAssignedForAJob += this.UpdateEffectTexts;
    }
    
    private void UnregisterEventHandlers()
    {
        ManagementModeManager.CharacterAssignedForAJob -= this.UpdateEffectTexts;
    }
    
    /// <summary>
    /// Updates the menu items current text fields and the progress bar
    /// </summary>
    private void UpdateEffectTexts()
    {
		// obtaining number of available slots for assignment
        int capacity = ManagementModeManager.Instance.GetAvailableSlotsForAssingment(this.assignment, true);
		
		// obtaining number of taken slots 
		int takenSlots = ManagementModeManager.Instance.GetTakenSlotsForAssingment(this.assignment);
		
		// Displaying Capacity text - Capacity: X/N
        this.capacityLabel.text = Language.Get("MM_CHARACTERROSTER_CAPACITY")+ " "+ takenSlots .ToString() + "/" + capacity.ToString();
		
		// Finding the progress bar slider
        UISlider slider = this.GetComponentInChildren<UISlider>();

        if (slider != null)
        {
			// Handling divide by 0 (empty bar if capacity = 0)
			slider.sliderValue = (capacity != 0) ? ((float)takenSlots / (float)capacity) : 0f;
        }
		
		SetEffectText();
    }
	
    /// <summary>
    /// Extra handler for the event source type which must use this signature
    /// </summary>
    /// <param name='obj'>
    /// Object.
    /// </param>
    private void UpdateEffectTexts(ManagementModeManager obj)
    {
        this.UpdateEffectTexts();
    }
	#endregion Event handling
	
	/// <summary>
	/// Assignments not listed here leave the effect label unchanged.
	/// </summary>
	private void SetEffectText()
	{		
		switch(assignment)
		{
			case Character.Assignment.Canteen:
				effectLabel.text = ManagementModeManager.Instance.GetAssignmentEffectString("MM_CHARACTERROSTER_CANTEEN_EFFECT_0", Config.CanteenPerformanceLevel,assignment);
			break;
			case Character.Assignment.CommandCenter:
				effectLabel.text = ManagementModeManager.Instance.GetAssignmentEffectString("MM_CHARACTERROSTER_COMMANDCENTER_EFFECT_0", Config.CommandCenterPerformanceLevel,assignment);
			break;
			case Character.Assignment.Maintenance:
				effectLabel.text = ManagementModeManager.Instance.GetMaintenanceEffectString();
			break;
			case Character.Assignment.Gym:
				effectLabel.text = GetRoomEffectText(assignment);
			break;
			case Character.Assignment.LectureRoom:
				effectLabel.text = GetRoomEffectText(assignment);
			break;
		}		
	}
	
	/// <summary>
	/// Lists each character's name and progress toward the next fitness or skill threshold. Once
	/// the level index is past the end of the threshold array, the MAX text is shown instead. An
	/// empty room gets the single "00" text.
	/// </summary>
	private string GetRoomEffectText(Character.Assignment assignment)
	{
		string tempString = string.Empty;
		string str = string.Empty;
		
		Character[] characters = AssetController.Instance.GetCharactersInAssignment(assignment);
		
		if(characters == null || characters.Length == 0)
		{
			if(assignment == Character.Assignment.Gym)
			{
				str = Language.Get("MM_CHARACTERROSTER_GYM_EFFECT_00");
			}
			else if(assignment == Character.Assignment.LectureRoom)
			{
				str = Language.Get("MM_CHARACTERROSTER_LECTUREROOM_EFFECT_00");
			}
			return str;
		}
		
		foreach(Character character in characters)
		{  
			switch(assignment)
			{
				case Character.Assignment.Gym:				
					tempString = Language.Get("MM_CHARACTERROSTER_GYM_EFFECT");	
			
					str += tempString.Replace("$Char00", character.FirstName) + "\n";
					
					int fitnessLevelIndex = character.GetFitnessLevelIndex();
					
					str += (fitnessLevelIndex >= Config.fitnessLevelThreshold.Length) ? Language.Get("MM_CHARACTER_FITNESS_MAX") 
																											          : character.GetFitnessValue() + " / " + Config.fitnessLevelThreshold[fitnessLevelIndex];	
				break;
				case Character.Assignment.LectureRoom:
					tempString = Language.Get("MM_CHARACTERROSTER_LECTUREROOM_EFFECT");
					str += tempString.Replace("$Char00", character.FirstName) + "\n";
					int skillLevelIndex = character.GetSkillLevelIndex();
					str += (skillLevelIndex >= Config.skillLevelThreshold.Length) ? Language.Get("MM_CHARACTER_SKILL_MAX") 
																					  : character.GetSkillValue() + " / " + Config.skillLevelThreshold[skillLevelIndex];
				break;
			}
			// Adds a blank line between characters; the last entry also ends with one.
			str += "\n";
		}
		return str;
	}
}
