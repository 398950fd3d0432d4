/*
 * Fills a briefing panel with the current mission's name and description each time it is enabled,
 * along with localized headline and button texts. Awake only logs missing label links. SetLabels
 * then repositions the labels through a SetLabelsYPosition on the same object before writing the
 * text.
 */
using UnityEngine;

public class MissionBriefingInfo : MonoBehaviour 
{
	public UILabel headline, missionName, missionDescription, buttonLabel;
	
	private SetLabelsYPosition _setLabelPosition;
	
	private void Awake()
	{
		CheckPublicLinks();
	}
	
	private void OnEnable()
	{
		SetLabels();
	}
	
	private void SetLabels()
	{
		MissionContainer missionContainer = GameManager.Instance.GetMissionContainer();
		if(missionContainer == null)
		{
			Debug.LogError("Cannot find MissionContainer");
		}
		AccidentData currentMission = missionContainer.GetCurrentMissionInstanceData();

		// This is looked up on every enable rather than cached in Awake, and it is called
		// unconditionally, so the component must be on this object.
		_setLabelPosition = gameObject.GetComponent<SetLabelsYPosition>();
		_setLabelPosition.SetPosition();

		headline.text = Language.Get("PAUSEMENU_MISSION_BRIEFING");
		missionName.text = Language.Get(currentMission.gameobjectName.ToUpper() + "_NAME", "Missions");
		missionDescription.text = Language.Get(currentMission.gameobjectName.ToUpper() + "_DESCRIPTION", "Missions");
		buttonLabel.text = Language.Get("PAUSEMENU_MISSION_BRIEFING_BUTTON");
	}
	
	private void CheckPublicLinks()
	{
		if(headline == null || missionName == null || missionDescription == null || buttonLabel == null)
		{
			Debug.LogError("Prefab is missing links to labels, drag the correct labels to the prefab!");
		}
	}
}
