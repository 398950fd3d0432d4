/// <summary>
/// Raises the alarm for the player's next campaign mission in management mode.
/// </summary>
public class MissionLauncher
{
	private static MissionLauncher _instance;

	public static MissionLauncher Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MissionLauncher();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Makes the player's current mission the one on alarm, marks a mission as on (so a loaded game
	/// raises the alarm again), adds the alarm notice and opens the alarm window.
	/// </summary>
	public void NextMission()
	{
		PlayerData playerData = AssetController.Instance.CurrentPlayerData;
		GameManager.Instance.GetMissionContainer().currentMissionNumber = playerData.CurrentMission;
		playerData.IsMissionOn = true;
		Announcements.Instance.CreateAnnouncement();
		ManagementModeGUIManager.Instance.ShowAlarmWindow();
	}
}
