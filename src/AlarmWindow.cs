/*
 * Fills and drives an alarm popup for the current mission. Start reads the mission data from the
 * game manager's mission container, writes localized texts into the labels, picks a mission-type
 * image and hooks up the two buttons. Enabling the window turns off the colliders of the top
 * button panel. The wait button turns those colliders back on before hiding the window, while the
 * proceed button opens dispatch mode and hides it.
 */
using System;
using UnityEngine;

/* 
 * The purpose of this script is to control the Alarm Window.
 * 
 * The window will be triggered by an outside method.
 * 
 * It will take the image from the selected mission from the 	MissionContainer
 * 
 */

public class AlarmWindow : MonoBehaviour
{



	public GameObject proceedButton;
	public GameObject waitButton;
	public GameObject topButtonsPanel;
	
	public UILabel headline;
	public UILabel briefingLabel;
	public UILabel missionNameLabel;
	public UILabel proceedButtonLabel;
	public UILabel waitButtonLabel;

    private UISprite _sprite;
    private OnPauseDisableButton _onPauseButton;

    void Start()
    {
        Transform alarmImageTransform = transform.Find("MissionImage");
        if (alarmImageTransform == null)
        {
            Debug.LogError("Couldn't find missionimage!");
        }

        if (proceedButton == null || waitButton == null || topButtonsPanel == null)
        {
            Debug.LogError("Couldn't find all gameobjects. Please drag gameobjects in inspector to " + gameObject.name);
        }

        if (headline == null || briefingLabel == null || missionNameLabel == null || proceedButtonLabel == null || waitButtonLabel == null)
        {
            Debug.LogError("Found one or more UILabel which was null! Please fix this in inspector for " + gameObject.name);
        }

        // Unity calls Start once per component, so the texts and image below are set once, from
        // the mission that is current when the window first runs.
        _sprite = transform.Find("MissionImage").gameObject.GetComponent<UISprite>();

        UIEventListener.Get(proceedButton).onClick += ProceedToDispatchMode;

        UIEventListener.Get(waitButton).onClick += DisableWindow;

        MissionContainer missionContainer = GameManager.Instance.GetMissionContainer();
        AccidentData mission = missionContainer.GetCurrentMissionInstanceData();

	    // Keys are built from the mission's object name in upper case, so an object named "house"
	    // reads "HOUSE_NAME" and "HOUSE_DESCRIPTION" from the Missions table.
	    string title = Language.Get(mission.gameobjectName.ToUpper() + "_NAME", "Missions");
	    string desc = Language.Get(mission.gameobjectName.ToUpper() + "_DESCRIPTION", "Missions");

	    string alarmTitle = Language.Get("MM_EVENTBOX_ALARM_TITLE");
	    string proceed = Language.Get("MM_ALARMWINDOW_PROCEED");
	    string wait = Language.Get("MM_ALARMWINDOW_WAIT");

		missionNameLabel.text = title;
		briefingLabel.text = desc;
	    headline.text = alarmTitle;
	    proceedButtonLabel.text = proceed;
	    waitButtonLabel.text = wait;

	    // The checks are not exclusive; when several type flags are set the last matching one
	    // wins, so fire plus rescue shows the rescue image.
	    if(mission.missionTypes.fireMission)
        {
            _sprite.spriteName = "fire_mission";
        }
	    if (mission.missionTypes.medicalMission)
        {
            _sprite.spriteName = "medical_mission";
        }
        if (mission.missionTypes.rescueMission)
        {
            _sprite.spriteName = "rescue_mission";
        }
        
    }

    void OnEnable()
    {
        var pauseButtons = topButtonsPanel.GetComponent<OnPauseDisableButton>();
        pauseButtons.SetColliders(false);
    }

	
	private void ProceedToDispatchMode(GameObject go)
	{
		Announcements.Instance.OpenDispatchMode();
	    NGUITools.SetActive(gameObject, false);
	}
	
	
	private void DisableWindow(GameObject go)
	{
        var pauseButtons = topButtonsPanel.GetComponent<OnPauseDisableButton>();
        pauseButtons.SetColliders(true);
		NGUITools.SetActive(gameObject, false);
	}
}
