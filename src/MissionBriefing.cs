/*
 * Holds the label of a mission briefing menu and sets its text. Both children are looked up by
 * name on Start, and missing ones are only logged.
 */
using UnityEngine;

public class MissionBriefing : MonoBehaviour
{
    private UILabel _missionBriefingLabel;
    private MissionGrid _missionGridList;

	// Use this for initialization
	void Start ()
    {
        _missionBriefingLabel = transform.FindComponent<UILabel>("Content");
        _missionGridList = transform.FindComponent<MissionGrid>("MissionGrid");

        if (_missionBriefingLabel == null)
        {
            Debug.LogError("Couldn't find label for missionBriefing menu.");
        }

        if (_missionGridList == null)
        {
            Debug.LogError("Couldn't find mission grid list for missionBriefing.");
        }
	}

    /// <summary>
    /// Calls before Start, or after the Content label was not found, are ignored without error.
    /// </summary>
    public void SetMissionBriefingText(string text)
    {
        if (_missionBriefingLabel != null)
        {
            _missionBriefingLabel.text = text;
        }
    }
}
