/*
 * Fills the end-of-mission message box and, when its panel closes, sends the player back to the
 * management scene through the Loading scene. Start looks up any label left unassigned by its
 * child name. Only when all nine labels are found does it subscribe to the panel-closed event.
 * SetMessageboxLabels then writes the texts and re-runs the layout helpers, so positions follow
 * the new text.
 */
using UnityEngine;

public class LevelEndedMessage : MonoBehaviour
{
	#region Public

	public UILabel headline;
	public UILabel button;
	public UILabel message;
	public UILabel playTime;
	public UILabel missionIncome;
	public UILabel missionReward;
	public UILabel supportUnitCost;
	public UILabel patientsLost;
	public UILabel missionOutcome;

	// Leaves these paths here because of localization settings later
	public string pathToManagementMode;
	public string pathToDemoManagementMode;
	public string pathToDemoTrailer;

	/// <summary>
	/// Hidden from the inspector, so it is set only from code.
	/// </summary>
	[HideInInspector]
	public string missionName;

	#endregion

	#region Private

	private string _levelToLoad;

	#endregion

	#region MonoBehaviour

	void Start()
	{
		if (!CheckPublicFields())
		{
			Debug.LogError ("One or more of the public fields were null and they couldn't be found from the scene.");
			// Returning here skips the subscription, so closing the panel will not change scenes.
			return;
		}
		
		// This is a static event, so OnDestroy must unsubscribe or the event keeps a reference to
		// this destroyed component.
		OnDisableSendEvent.PanelClosed += BackToManagementMode;
	}
	
	void OnDestroy()
	{
		OnDisableSendEvent.PanelClosed -= BackToManagementMode;
	}

	#endregion
	#region Functionality
	private void BackToManagementMode()
	{
		// Records the current scene and stores the management path in DispatchData before
		// switching to the scene named Loading. The path itself is not loaded here.
		AssetController.Instance.PreviousScene = Application.loadedLevelName;
		
		_levelToLoad = pathToManagementMode;
		DispatchData.Instance.LevelToLoad = _levelToLoad;
		
		Application.LoadLevel( "Loading" );
	}
	
	private bool CheckPublicFields()
	{
		if (headline == null)
		{
			// Each unassigned label is looked up by its child object's name, and an inspector
			// assignment takes precedence.
			headline = (UILabel) transform.FindComponent<UILabel>("labelHeadline", false);
		}
		if (message == null)
		{
			message = (UILabel) transform.FindComponent<UILabel>("labelDescription", false);
		}
		if (button == null)
		{
			button = (UILabel) transform.FindComponent<UILabel>("LabelButton", false);
		}
		if (playTime == null)
		{
			playTime = (UILabel) transform.FindComponent<UILabel>("ValueTimeSpent", false);
		}
		if (missionOutcome == null)
		{
			missionOutcome = (UILabel) transform.FindComponent<UILabel>("ValueMissionOutcome", false);
		}
		if (missionIncome == null)
		{
			missionIncome = (UILabel) transform.FindComponent<UILabel>("ValueMissionIncome", false);
		}
		if (supportUnitCost == null)
		{
			supportUnitCost = (UILabel) transform.FindComponent<UILabel>("ValueSupportUnitCost", false);
		}
		if (missionReward == null)
		{
			missionReward = (UILabel) transform.FindComponent<UILabel>("ValueMissionReward", false);
		}
		if (patientsLost == null)
		{
			patientsLost = (UILabel) transform.FindComponent<UILabel>("ValuePatientsLostCost", false);
		}
		
		// True only when all nine labels are set after the lookups.
		return headline != null && message != null && button != null && playTime != null && 
		       missionOutcome != null && missionIncome != null && supportUnitCost != null && missionReward != null && patientsLost != null;
	}
	
	/// <summary>
	/// Sets the texts and positions of the labels in the end message gui.
	/// </summary>
	/// <param name="headline">Headline of the end message box.</param>
	/// <param name="button">LAbel for the button</param>
	/// <param name="message">End message.</param>
	/// <param name="playTime">Time spent in the game.</param>
	/// <param name="income">Mission income. E.g. patients beneficated.</param>
	/// <param name="reward">Mission reward.</param>
	/// <param name="lost">Transport penalties. E.g. patients lost during transport</param>
	/// <param name="supportUnitCost">Cost of the support units.</param>
	public void SetMessageboxLabels(string headline, string button,
                                string message, string playTime,
                                string income,
                                string reward,
                                string lost,
                                string supportUnitCost,
                                    string outcome)
	{
		// Assumes Start found every label; otherwise the first missing one throws on its text.
		this.headline.text = headline;
		this.button.text = button;
		this.message.text = message;
		this.playTime.text = playTime;
		this.missionIncome.text = income;
		this.missionReward.text = reward;
		this.patientsLost.text = lost;
		this.supportUnitCost.text = supportUnitCost;
		this.missionOutcome.text = outcome;

		SetLabelPositions();
	}
	#endregion

	private void SetLabelPositions()
	{
		// Y positions are applied first, then the objects placed after labels are positioned.
		var labelYPosSetters = GetComponentsInChildren<SetLabelsYPosition>();
		foreach (SetLabelsYPosition labelPositions in labelYPosSetters)
		{
			labelPositions.SetPosition();
		}
		
		var gameObjectXPositionSetters = GetComponentsInChildren<SetGameObjectAfterLabel>();
		foreach( SetGameObjectAfterLabel objectPosition in gameObjectXPositionSetters )
		{
			objectPosition.SetPosition();
		}
	}
}
