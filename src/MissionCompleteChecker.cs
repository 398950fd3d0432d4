/*
 * Turns the Accident end and fail events into UI and rewards. Awake fetches the current mission
 * data from the mission container, and the Accident event handlers are attached in OnEnable and
 * removed in OnDisable. A failure only shows the failure prefab. An ended mission runs a coroutine
 * that works out the payout, waits, shows the summary box and then books the money and the mission
 * result in the player data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionCompleteChecker : MonoBehaviour
{
	private bool _isMissionCompleted;

    public float waitTimeBeforeMissionEnds = 3f;
    private AccidentData _instanceData;
	private string _message;
    
    private string missionEndedPrefab = "GUI/MissionEnded";
    private string missionFailedPrefab = "GUI/MissionFailed";
	
	/// <summary>
	/// Logs when the container is missing, but still reads from it afterwards.
	/// </summary>
	private void Awake()
	{
		MissionContainer missionContainer = GameManager.Instance.GetMissionContainer();
        if(missionContainer == null)
        {
            Debug.LogError("Cannot find MissionContainer");
        }
		
		_instanceData = missionContainer.GetCurrentMissionInstanceData();
	}

    private void Update()
    {
        #region Cheats
        if(Cheats.cheatsEnabled)
        {
            // With cheats on, F10 ends the mission at once; _isMissionCompleted stops the shortcut
            // from firing again once the coroutine has started.
            if(!_isMissionCompleted && Input.GetKeyDown(KeyCode.F10))
            {
                HandleMissionEnded(null);
            }
        }
        #endregion Cheats
    }


	private void OnEnable()
	{
		Accident.MissionEnded += HandleMissionEnded;
        Accident.MissionFailed += HandleMissionFailed;
	}

    private void HandleMissionFailed(Accident obj)
    {
        GameObject obj2 = Instantiate(Resources.Load(missionFailedPrefab)) as GameObject;
        obj2.transform.parent = UICamera.mainCamera.transform;
        obj2.transform.localPosition = Vector3.zero;
        obj2.transform.localScale = Vector3.one;
        obj2.SetActive(true);
    }

	private void HandleMissionEnded(Accident obj)
	{
		StartCoroutine(MissionCompleted());
	}
	
	private void OnDisable()
	{
		Accident.MissionEnded -= HandleMissionEnded;
        Accident.MissionFailed -= HandleMissionFailed;
	}

    private void CreateMessageBox(string headline, string button, string message, string playTime, string income, string reward, string cost, string supportUnitCost, string outcome)
    {
        GameObject obj = Instantiate(Resources.Load(missionEndedPrefab)) as GameObject;
        obj.transform.parent = UICamera.mainCamera.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        LevelEndedMessage message2 = obj.GetComponent<LevelEndedMessage>();
        message2.SetMessageboxLabels(headline, button, message, playTime, income, reward, cost, supportUnitCost, outcome);
        message2.missionName = _instanceData.gameobjectName;
    }

    /// <summary>
    /// The net payout is the reward minus the support-unit cost minus 100 per lost patient: a
    /// reward of 1000, a cost of 250 and two dead patients give 550.
    /// </summary>
    private IEnumerator MissionCompleted()
    {
        Cursor.SetCursor("cursor_arrow");

        _isMissionCompleted = true;
        MissionPlayTime.Instance.StopUpdatingPlayTime();

        string message = Language.Get("MISSIONCOMPLETE_CONTENT");
        string headline = Language.Get("MISSIONCOMPLETE_HEADLINE");
        string button = Language.Get("MISSIONCOMPLETE_BUTTON");

        float reward = 1000;
        // The reward comes from the localized "<NAME>_REWARD" entry in the Missions sheet.
        // TryParse sets it to 0 when it fails, which is why it is set to 1000 again below.
        bool result = float.TryParse(Language.Get(_instanceData.gameobjectName.ToUpper() + "_REWARD", "Missions"), out reward);
        if(!result)
        {
            reward = 1000;
            Debug.LogError("Couldn't find field money from GDocs or couldn\'t parse it. Reward set to 1000.");
        }

        // The summary appears only after this delay, while the play time has already stopped at
        // the start of the coroutine.
        yield return new WaitForSeconds(waitTimeBeforeMissionEnds);
        SoundManager.Instance.PlayEffect("missionVictory");        

        message = message.Replace("$amount;", reward.ToString());

        float supportUnitCost = SupportUnitCreator.Instance.GetSupportUnitsTotalCost();
        float patientFine = GetLostPatientsAmount() * 100;        

        string outComeText = Language.Get(_instanceData.gameobjectName.ToUpper() + "_OUTCOMETEXT", "Missions");
        string playTimeText = MissionPlayTime.Instance.ToString();
        string incomeText = "[00FF00]" + CultureFormat.GetNumberFormat(reward - supportUnitCost - patientFine) + " " + Language.Get("CURRENCY_SYMBOL");
        string rewardText = "[00FF00]" + CultureFormat.GetNumberFormat(reward) + " " + Language.Get("CURRENCY_SYMBOL");
        string spentText = "[FF0000]" + CultureFormat.GetNumberFormat(patientFine) + " " + Language.Get("CURRENCY_SYMBOL");
        string supportUnitText = "[FF0000]" + CultureFormat.GetNumberFormat(supportUnitCost) + " " + Language.Get("CURRENCY_SYMBOL");
        string outCome = outComeText;

        CreateMessageBox(headline, button, message, playTimeText, incomeText, rewardText, spentText, supportUnitText, outCome);

        reward = reward - (supportUnitCost + patientFine);
        MissionEndedLogging(_instanceData, reward);
    }

    /// <summary>
    /// A patient counts as lost when its Health is 0 or less.
    /// </summary>
    public int GetLostPatientsAmount()
    {
        List<AbstractPatient> lostPatients = _instanceData.Patients.FindAll(obj => obj.Health <= 0);
        if(lostPatients != null)
        {
            return lostPatients.Count;
        }
        return 0;
    }

    /// <summary>
    /// Adds the net money as mission income, advances the mission counter and clears IsMissionOn.
    /// The mission is recorded as completed only if the "&lt;NAME&gt;_MISSIONTYPE" entry maps to a
    /// known type; otherwise an error is logged.
    /// </summary>
    public static void MissionEndedLogging(AccidentData data, float money)
    {
        AssetController.Instance.Economy.AddFunds(money);
        AssetController.Instance.Economy.IncreaseTransactionData(PlayerEconomy.TransactionType.MissionIncome, money);
        AssetController.Instance.CurrentPlayerData.CurrentMission++;
        
        PlayerData.MissionType? type = AssetController.Instance.CurrentPlayerData.GetMissionTypeByString(Language.Get(data.gameobjectName.ToUpper() + "_MISSIONTYPE", "Missions"));
        AssetController.Instance.CurrentPlayerData.IsMissionOn = false;

        if(type != null)
        {
            AssetController.Instance.CurrentPlayerData.SetMissionCompleted(data.gameobjectName, (PlayerData.MissionType)type, AssetController.Instance.Time.Year, AssetController.Instance.Time.Month);
        }
        else
        {
            Debug.LogError("Incorrect MissionType! Check the field " + data.gameobjectName.ToUpper() + "_MISSIONTYPE from GDocs.");
        }
    }
}
