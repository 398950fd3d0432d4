using UnityEngine;

/**
 * This class enables few cheat keys.
 * Currently shift-CTRL-e increases players level with 1 and shift-CTRL-m opens mission selector menu.
 */
public class Cheats : MonoBehaviour {

    /// <summary>
    /// This is read once from Config when the class is initialised, and it is shared by every
    /// Cheats instance.
    /// </summary>
    public static bool cheatsEnabled = Config.CheatsOn; //!< Indicates if cheats are enabled or not

    public GameObject missionSelector; //!< Reference to the mission selector component
   
	void Start ()
    {
        //for testing
        MissionSelector.RequireUnits = true;
	}

	void Update ()
    {
        if (!cheatsEnabled) 
			return;

        //CTRL-SHIFT-e
        if (Input.GetKey (KeyCode.LeftShift) && Input.GetKey (KeyCode.LeftControl) && 
            Input.GetKeyDown (KeyCode.E))
		{
			IncreasePlayerRank();
        }

        //CTRL-SHIFT-m
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.LeftControl) &&
            Input.GetKeyDown(KeyCode.M))
        {
            OpenMissionSelector();
        }

        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.LeftControl) &&
            Input.GetKeyDown(KeyCode.K))
        {
            ManipulateFunds(10000);
        }

        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.LeftControl) &&
            Input.GetKeyDown(KeyCode.L))
        {
            ManipulateFunds(-10000);
        }

        // F10 needs no Shift. With Left Ctrl held it ends the month, and on its own it advances
        // the mission.
        if (Input.GetKeyDown(KeyCode.F10))
        {
            if (Input.GetKey(KeyCode.LeftControl))
            {
                EndMonth();
            }
            else
            {
                NextMission();
            }
        }

    }

    private void EndMonth()
    {
        // This sets the game day to 30.
        AssetController.Instance.Time.SetDayTo30();
    }    

    private void NextMission()
    {
        if (MissionLauncher.Instance != null)
        {
            MissionLauncher.Instance.NextMission();
        }
    }

    /**
     * Increases players experience level with 1, if the game wasn't paused.
     */
    private void IncreasePlayerRank()
    {		
		if (PauseMenu.Instance != null) 
		{
			// The rank is raised only while the game is unpaused.
			if (!PauseMenu.Instance.GetPauseState ()) 
			{
				ExperienceLevel.Instance.TryCheatedIncrease ();
			}
		}
    }

    /**
     * Opens the missionselector window
     */
    private void OpenMissionSelector()
    {
        // missionSelector must be assigned in the inspector.
        if (!missionSelector.activeSelf)
        {
            NGUITools.SetActive(missionSelector, true);
        }
    }

    /**
     * @param amount - adds funds if positive, substracts them if given a negative value.
     */
    private void ManipulateFunds(int amount)
    {
        // An amount of zero goes to SubstractFunds(0). Negative amounts are negated, so -10000
        // subtracts 10000.
        if (amount > 0)
            AssetController.Instance.Economy.AddFunds(amount);
        else
            AssetController.Instance.Economy.SubstractFunds(-amount);
    }
}
