/*
 * Shows the current mission's name and description in a popup when the scene starts, and keeps the
 * game paused until the player clicks its button. Start first fills any unassigned label, button
 * and pause-menu references from the hierarchy or scene. If one is still missing, the popup
 * removes itself without pausing. Otherwise it pauses, hooks up the click handler and writes the
 * texts, and the click unpauses and destroys the popup.
 */
using UnityEngine;

public class MissionBeginInfo : MonoBehaviour
{
	public UILabel headline;
	public UILabel message;
	public GameObject button;
	public PauseMenu pauseMenu;
	
	private UILabel _buttonLabel;
	
	private void Start()
	{
		// Check public links.
		if(!CheckPublicFields())
		{
			Debug.LogError("One or more of the public fields were null and they couldn't be found from the scene.");
			// Destroying here leaves the game unpaused, because the pause call below is never
			// reached.
			Destroy(gameObject);
			return;
		}

		// Pause the game.
		pauseMenu.SetPauseWithoutMenu(true);
		
		UIEventListener.Get(button).onClick += OnClickStartGame;
		SetLabelTexts();
	}
	
	private void SetLabelTexts()
	{
		MissionContainer missionContainer = GameManager.Instance.GetMissionContainer();
		if(missionContainer == null)
		{
			Debug.LogError("Cannot find a MissionContainer! Report this bug immediately.");
			Debug.Break();
		}
		AccidentData currentMission = missionContainer.GetCurrentMissionInstanceData();
		
		string missionName = currentMission.gameobjectName.ToUpper();
		string languageFile = "Missions";
		
		// Keys come from the mission object's upper-cased name, so a mission named crash reads
		// CRASH_NAME and CRASH_DESCRIPTION from the Missions file.
		headline.text = Language.Get(missionName + "_NAME", languageFile);
		message.text = Language.Get(missionName + "_DESCRIPTION", languageFile);
		_buttonLabel.text = "OK";
	}
		
	private bool CheckPublicFields()
	{
		if(headline == null)
		{
			headline = transform.FindComponent<UILabel>("labelHeadline", false);
		}
		
		if(message == null)
		{
			message = transform.FindComponent<UILabel>("labelDescription", false);
		}
		
		if(button == null)
		{
			Transform okButton = transform.FindByName("OKButton", true, false);
			if(okButton != null)
			{
				button = okButton.gameObject;
				_buttonLabel = okButton.GetComponentInChildren<UILabel>();
			}
		}
		
		// Covers a button assigned in the inspector, whose label the lookup above never reached.
		if(button != null && _buttonLabel == null)
		{
			_buttonLabel = button.GetComponentInChildren<UILabel>();
		}
		
		if(pauseMenu == null)
		{
			GameObject pauseGameObject = GameObject.Find("PauseMenu");
			if(pauseGameObject != null)
			{
				pauseMenu = pauseGameObject.GetComponentInChildren<PauseMenu>();
			}
		}
		
		return headline != null && message != null && button != null && pauseMenu != null;	
	}
	
	private void OnClickStartGame(GameObject go)
	{
		pauseMenu.SetPauseWithoutMenu(false);
		Destroy(gameObject);
	}
}
