/*
 * Drives the dispatch map panel. On Start it sets the headline text and a tooltip on the main
 * station. SetMission places one accident icon for the current mission, replacing any previous
 * icon, under a map area chosen by the mission's map name. The icon is offset randomly, given a
 * sprite, a collider sized to that sprite, and a tooltip with the localized mission address.
 */
using System;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class MapPanel : MonoBehaviour
{

    public UILabel headlineLabel;
    public GameObject missionPositions;
    public GameObject mainStation;
    /// <summary>
    /// This is the half-width of the random offset: with 25, the icon's x and y each fall in [-25,
    /// 25] local units around the area's origin.
    /// </summary>
    public float randomNumber = 25;
    public UIAtlas dispatchmodeAtlas;

    private GameObject _missionTooltip;
    private GameObject _accidentIcon;

    private void Start()
    {
        if (!CheckPublicFields())
        {
            Debug.LogError("None of the public fields can be null! Fix this!");
        }

        headlineLabel.text = Language.Get("DM_HEADLINE");
        SetTooltips();
    }

    private void SetTooltips()
    {
        ShowTooltip tooltip = mainStation.AddComponent<ShowTooltip>();
        tooltip.SetTooltip(mainStation, Language.Get("DM_TOOLTIP_MAINSTATION"), new Vector2(0, 0));
    }

    private bool CheckPublicFields()
    {
        // dispatchmodeAtlas and randomNumber are not part of this check.
        return headlineLabel != null &&
            missionPositions != null &&
            mainStation != null;
    }

    public void SetMission()
    {
        if (_accidentIcon != null)
        {
            Destroy(_accidentIcon);
        }

        // The icon object is created before its parent is known, and SetMissionIcon attaches and
        // configures it.
        _accidentIcon = new GameObject();

        float xPositionRandom = UnityEngine.Random.Range(-randomNumber, randomNumber);
        float yPositionRandom = UnityEngine.Random.Range(-randomNumber, randomNumber);
        string missionGraphics = string.Empty;

        MissionContainer missionContainer = GameManager.Instance.GetMissionContainer();
        
        if (missionContainer == null)
        {
            Debug.LogError("Cannot find MissionContainer");
        }

        AccidentData accident = missionContainer.GetCurrentMissionInstanceData();
        missionGraphics = "missionicon_generic";
        Transform parent = null;

        // Known map names select a child area found by name under missionPositions, and unknown
        // names use missionPositions itself. If the lookup gives null, the new icon object is left
        // unconfigured.
        switch (accident.mapName)
        {
            case "village01":
                parent = missionPositions.transform.FindByName("Village", true);
                break;

            case "highway01":
                parent = missionPositions.transform.FindByName("Highway", true);
                break;

            case "urban01":
                parent = missionPositions.transform.FindByName("Urban", true);
                break;

            case "industrial01":
                parent = missionPositions.transform.FindByName("Industrial", true);
                break;

            default:
                parent = missionPositions.transform;
                break;
        }

        if (parent != null)
        {
            SetMissionIcon(parent, missionGraphics, xPositionRandom, yPositionRandom);
        }


    }

    private void SetMissionIcon(Transform parent, string accidentIconName, float xPosition, float yPosition)
    {
        _accidentIcon.transform.parent = parent;
        _accidentIcon.transform.localScale = Vector3.one;

        Vector3 pos = Vector3.zero;
        pos.x += xPosition;
        pos.y += yPosition;

        _accidentIcon.transform.localPosition = pos;
        _accidentIcon.layer = parent.gameObject.layer;

        // Depth 100 places the icon above widgets of lower depth in the same panel.
        UISprite icon = NGUITools.AddSprite(_accidentIcon, dispatchmodeAtlas, accidentIconName);
        icon.depth = 100;

        // The sprite size from GUIHelper becomes the icon's local x and y scale with z fixed at
        // 10, and the collider below reuses the same vector as its size.
        Vector2 sprSize = GUIHelper.Instance.CalculateSpriteSize(icon);
        Vector3 scale = new Vector3(sprSize.x, sprSize.y, 10f);

        icon.transform.localScale = scale;

        Vector3 tooltipPos = Vector3.zero;
        // The collider is centred 50 units back along local z from the icon.
        tooltipPos.z = -50;

        BoxCollider col = _accidentIcon.AddComponent<BoxCollider>();
        col.size = scale;
        col.center = tooltipPos;

        MissionContainer missionContainer = GameManager.Instance.GetMissionContainer();
        if (missionContainer == null)
        {
            Debug.LogError("Cannot find MissionContainer");
        }
        AccidentData accident = missionContainer.GetCurrentMissionInstanceData();
        // Example: a mission object named fire01 gives the key FIRE01_ADDRESS, which is looked up
        // together with "Missions".
        string missionAddressID = accident.gameobjectName.ToUpper() + "_ADDRESS";

        string tooltipText = Language.Get("DM_MISSION_ADDRESS") + "\n" + Language.Get(missionAddressID, "Missions");
        if (string.IsNullOrEmpty(tooltipText))
        { tooltipText = "Accident"; }

        ShowTooltip tooltip = _accidentIcon.AddComponent<ShowTooltip>();
        tooltip.SetTooltip(_accidentIcon, tooltipText, new Vector2(0, 0));
    }


}
