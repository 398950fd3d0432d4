/*
 * Drives one entry of the assignment menu. It highlights the entry on hover, keeps the highlight
 * shown only while currentAssignment is true, and greys out the text with a tooltip when the
 * player's experience level is below the level configured for its assignment. AssignmentList sets
 * currentAssignment and then calls UpdateHighlight to refresh the look.
 */
#region

using UnityEngine;

#endregion

public class AssignmentLabel : MonoBehaviour
{
#region Public fields

    public Character.Assignment assignment;
    public Color mouseOverColor;
    public Color activeColor;
    public Color inactiveColor;
    public Color inactiveText;
    public UILabel label;
    public UITiledSprite highlight;

    //The changer should update this value outside this script!
    [HideInInspector]
    public bool currentAssignment;
    #region Private fields

    private GameObject _highlightGo;
    private bool _isAssignmentAvailable;
    private Color _hlColor;
#endregion

    #endregion

    // Use this for initialization
    private void Start()
    {
        CheckPublicLinks();
        _highlightGo = highlight.gameObject;

        // The highlight starts visible in activeColor only for the entry that matches the
        // character's current job.
        SetHighlight(activeColor, currentAssignment);

        CheckAssignmentAvailability();

        // Must follow CheckAssignmentAvailability, because _isAssignmentAvailable stays false
        // until that call sets it. Available entries keep their prefab text color.
        label.color = _isAssignmentAvailable ? label.color : inactiveText;
    }

    private void CheckAssignmentAvailability()
    {
        // Looks up the required level by assignment. A level equal to the required one counts as
        // available.
        if (AssetController.Instance.CurrentPlayerData.ExperienceLevel < Config.AssignmentAvailableDictionary[assignment])
        {
            GUIHelper.Instance.CreateTooltip(gameObject, Language.Get("TOOLTIP_ASSIGNMENT_NOT_AVAILABLE", "IngameTooltips"));
            _isAssignmentAvailable = false;
        }
        else
        {
            _isAssignmentAvailable = true;
        }
    }

    private void CheckPublicLinks()
    {
        if (label == null || highlight == null)
        {
            Debug.LogError("Script is missing links to objects, drag correct objects to the script fields!");
        }
    }

    private void OnMouseEnter()
    {
        // Unavailable entries still highlight on hover, but in inactiveColor instead of
        // mouseOverColor.
        var color = _isAssignmentAvailable ? mouseOverColor : inactiveColor;
        SetHighlight(color, true);
    }

    private void OnMouseExit()
    {
        UpdateHighlight();
    }

    private void SetHighlight(Color color, bool active)
    {
        highlight.color = color;
        NGUITools.SetActive(_highlightGo, active);
    }


    public void UpdateHighlight()
    {
        SetHighlight(activeColor, currentAssignment);
    }

    public void SetLabelText(string text)
    {
        label.text = text;
    }
}
