/*
 * On start, writes a localized loading text into a label, taking the first child UILabel when none
 * is linked. Menu, management and freeplay levels get a generic empty loading text, and any other
 * level shows the address of the current mission.
 */
#region

using UnityEngine;

#endregion

public class GetStreetAddressNameFromGDocsAndSetItToLabel : MonoBehaviour
{
    public UILabel label;
    public string sheet = "Missions";

    private void Start()
    {
        if (label == null)
        {
            label = GetComponentInChildren<UILabel>();
            if (label == null)
            {
                Debug.LogError("No label is set and couldn't find one from " + gameObject.name + "'s children.");
                return;
            }
        }
        label.text = GetLoadingText(DispatchData.Instance.LevelToLoad);
    }

    private string GetLoadingText(string levelToLoad)
    {
        if (levelToLoad == "2_MainMenu" || levelToLoad == "DEMO_MainMenu")
            return Language.Get("MM_LOADING_EMPTY");

        if (levelToLoad == "3_ManagementMode" || levelToLoad == "DEMO_ManagementMode")
            return Language.Get("MM_LOADING_EMPTY");

        if (levelToLoad == "freeplay01")
            return Language.Get("MM_LOADING_EMPTY");

        var missionCon = GameManager.Instance.GetMissionContainer();

        if (missionCon == null)
        {
            Debug.LogError("Cannot find MissionContainer");
        }

        var mission = missionCon.GetCurrentMissionInstanceData();
        // The key is the mission's object name upper-cased plus "_ADDRESS", so an object named
        // house_fire looks up HOUSE_FIRE_ADDRESS. The lookup uses the configured sheet, or the
        // default lookup when sheet is empty.
        var missionKey = mission.gameobjectName.ToUpper();
        string langStr;
        if (string.IsNullOrEmpty(sheet))
        {
            langStr = Language.Get(missionKey + "_ADDRESS");
        }
        else
        {
            langStr = Language.Get(missionKey + "_ADDRESS", sheet);
        }

        return langStr;
    }
}
