/*
 * Drives a character card in the personnel roster. Assigning CurrentCharacter fills the name,
 * salary, portrait, trait icons, morale, recent thought and skill values, hooks the info button
 * and builds the assignment menu, so every linked label must be set first. Awake localizes the
 * heading labels and hooks the dismiss button. Clicks on an assignment entry reach AssignJob,
 * which assigns through ManagementModeManager, broadcasts updates and raises the static
 * AssignmentPressed event. Dismissal checks the profession's minimum head count, asks for
 * confirmation and, once confirmed, removes the character and destroys this card.
 */
#region

using System;
using UnityEngine;

#endregion

public class CharacterInformation : MonoBehaviour
{
    private Character _character;
    public UILabel nameLabel;
    public UIPopupList jobList;
    public UILabel salaryLabel;
    public GameObject portraitObject;
    public GameObject buttonDismiss;


    public UILabel moraleNameLabel;
    public UILabel traitsNameLabel;
    public UILabel salaryNameLabel;
    public UILabel currentJobNameLabel;
    public UILabel dismissButtonNameLabel;
    public UILabel moraleLabel;
    public UISlider moraleBar;
    public UILabel thoughtHeadlineLabel;
    public UILabel thoughtContentLabel;

    private GameObject _confirmDialog = null;
    public AssignmentList assignmentList;
    public GameObject assignmentLabelPrefab;

    public Character CurrentCharacter
    {
        get { return _character; }
        set
        {
            _character = value;
            SetCharacter();
        }
    }
    private void SetCharacter()
    {
        
        nameLabel.text = CurrentCharacter.FirstName + " \"" + CurrentCharacter.NickName + "\" " +
                         CurrentCharacter.LastName;

        
        salaryLabel.text = CultureFormat.GetNumberFormat(CurrentCharacter.Salary) + " " + Language.Get("CURRENCY_SYMBOL");

        GUIHelper.Instance.CreateCharacterPortrait(CurrentCharacter, Vector3.one, ref portraitObject);

        var tis = GetComponentInChildren<TraitIconTable>();
        if (tis != null)
            tis.CurrentCharacter = _character;

        moraleLabel.text = CurrentCharacter.Morale.ToString();
        // Morale maps onto the slider on a 0–10 scale, so a morale of 7 fills the bar to 0.7.
        moraleBar.sliderValue = CurrentCharacter.Morale/10f;
        thoughtContentLabel.text = CurrentCharacter.RecentThought;
        
        SetSkills();
        SetInfoButton();
        SetAssignmentList();
    }

    private void Awake()
    {
        GetLabelTexts();
        CheckPublicLinks();
        SetDismissButton();
    }

    private void GetLabelTexts()
    {
        if (moraleNameLabel == null || traitsNameLabel == null || salaryLabel == null || currentJobNameLabel == null ||
            dismissButtonNameLabel == null || thoughtHeadlineLabel == null || thoughtContentLabel == null)
        {
            Debug.LogError("One or more labels are null. Drag correct labels to this script.");
            return;
        }

        moraleNameLabel.text = Language.Get("MM_CHARACTERROSTER_LABELMORALE");
        traitsNameLabel.text = Language.Get("MM_CHARACTERROSTER_LABELTRAITS");
        salaryNameLabel.text = Language.Get("MM_CHARACTERROSTER_LABELSALARY");
        currentJobNameLabel.text = Language.Get("MM_CHARACTERROSTER_CURRENTJOB");
        dismissButtonNameLabel.text = Language.Get("MM_CHARACTERROSTER_BUTTON_DISMISS");
        thoughtHeadlineLabel.text = Language.Get("MM_CHARACTERROSTER_RTHOUGHT_HEADLINE");
    }

    private void CheckPublicLinks()
    {
        if (assignmentLabelPrefab == null)
        {
            Debug.LogError("Missing a prefab link!");
        }
    }

    
    /// <summary>
    /// Handles a click forwarded from an assignment entry. Clicks on objects without an
    /// AssignmentLabel are ignored.
    /// </summary>
    private void AssignJob(GameObject go)
    {
        var lbl = go.GetComponent<AssignmentLabel>();
        if (lbl == null)
            return;

        var newAssignment = lbl.assignment;
        if (newAssignment == null)
            return;

        var freePlaces = ManagementModeManager.Instance.GetAvailableSlotsForAssingment((Character.Assignment)newAssignment, false);
        // Assigns only when the target job has a free slot and differs from the current job, while
        // Standby is always accepted. With 0 free slots, a click on another job does nothing, but
        // Standby still goes through.
        if ((freePlaces > 0 && _character.CurrentAssignment != newAssignment) || newAssignment == Character.Assignment.Standby )
        {
            ManagementModeManager.Instance.AssignCharacterToJob(_character, (Character.Assignment) newAssignment);            
            // The broadcasts let other UI objects refresh the character's assignment and the
            // capacity labels. The event then lets every AssignmentList update its counts.
            NGUITools.Broadcast("UpdateCharacterAssignment", _character);
            NGUITools.Broadcast("SetCapacityLabel");
            if (AssignmentPressed != null)
            {
                AssignmentPressed(_character);
            }
        }
    }

    /// <summary>
    /// Static, so it fires for assignment changes made on any card. Subscribers must unsubscribe
    /// when they are destroyed.
    /// </summary>
    public static event Action<Character> AssignmentPressed; 

    private void DismissCharacter(GameObject go)
    {
        // Refused when the profession is at or below its minimum head count. The error text names
        // firefighters for firefighters and paramedics for any other profession.
        if (!IsThereEnoughCharactersToDismissThisOne(_character))
        {
            string text = string.Empty;
            if (_character.CurrentProfession == Character.Profession.Firefighter)
            {
                text = Language.Get("ERROR_MM_PERSONNEL_CANNOT_DISMISS_FIREFIGHTERS", "ErrorMessages");
            }
            else
            {
                text = Language.Get("ERROR_MM_PERSONNEL_CANNOT_DISMISS_PARAMEDICS", "ErrorMessages");
            }
            MessageWindow messageWindow = GUIHelper.Instance.CreateMessageWindow(text, Language.Get("ERROR_GENERIC_HEADLINE", "ErrorMessages"), Language.Get("DM_ERROR_BUTTON"), false);
            messageWindow.ShowMessage(true);   
            return;
        }

        // Prevent user from spawning more than one dialog. Prevents also other kind of spam :)
        if (_confirmDialog != null)
            return;

        const string sheet = "Dialogs";
        var confirmTopic = Language.Get("MM_DISMISS_CHARACTER_HEADLINE", sheet);
        var confirmText = Language.Get("MM_DISMISS_CHARACTER_MESSAGE", sheet);
        var confirmOK = Language.Get("MM_DISMISS_CHARACTER_OK", sheet);
        var confirmCancel = Language.Get("MM_DISMISS_CHARACTER_CANCEL", sheet);
        ConfirmDialog.ConfirmDialogActionDelegate action = DoDismissCharacter;

        // The dialog stays referenced until DoDismissCharacter clears it, which is what the guard
        // above checks.
        _confirmDialog = GUIHelper.Instance.CreateConfirmDialog(action, confirmTopic, confirmText, confirmOK, confirmCancel);        
    }

    /// <summary>
    /// Requires strictly more than the configured minimum. With a minimum of 4 firefighters and 4
    /// on the roster, 4 &gt; 4 is false and dismissal is refused. Professions other than
    /// firefighter and paramedic always return false.
    /// </summary>
    private bool IsThereEnoughCharactersToDismissThisOne(Character characterToDismiss)
    {
        var amountOfCharactersToThisProfession = AssetController.Instance.GetCharacterCount(characterToDismiss.CurrentProfession);
        if(characterToDismiss.CurrentProfession == Character.Profession.Firefighter)
        {
            return amountOfCharactersToThisProfession > Config.MinAmountOfFirefighters;
        }

        if (characterToDismiss.CurrentProfession == Character.Profession.Paramedic)
        {
            return amountOfCharactersToThisProfession > Config.MinAmountOfParamedics;
        }
        return false;
    }

    private void SetDismissButton()
    {

        UIEventListener.Get(buttonDismiss).onClick += DismissCharacter;
    }

    private void DoDismissCharacter(bool doDismiss)
    {
        // Cleared before the answer is checked, so both OK and Cancel allow a new dialog later.
        _confirmDialog = null;
        if (doDismiss)
        {
            // Failing to remove the floating name aborts the whole dismissal. A failed scene
            // removal below is only logged, and the character is still dismissed from the roster.
            if (!GUIHelper.Instance.DestroyCharactersFloatingName(_character))
            {
                Debug.LogError(
                    "Couldn't remove characters floating name! File a bug report about this!");
                return;
            }

            if (!ManagementModeManager.Instance.RemoveCharacterFromScene(_character))
            {
                Debug.LogError("Destroying character's gameobject failed! What did you do?");
            }
            AssetController.Instance.DismissCharacter(_character);

            // The card is destroyed before the broadcast that asks the personnel list to rebuild
            // its items.
            Destroy(gameObject);

            NGUITools.Broadcast("ReInstantiatePersonnelItems");
        }  
        
        

    }

    //Use _character object here to populate skill icons and numbers on the CharacterDetailsCard prefab
    private void SetSkills()
    {
        var skillText = transform.FindComponent<UILabel>("SkillsLabel");
        if (skillText == null)
        {
            Debug.LogError(
                "No label called SkillsLabel were found from CharacterDetailsCard-prefab. Add UILabel with that name to the prefab.");
        }
        else
        {
            skillText.text = Language.Get("MM_CHARACTERROSTER_SKILLS");
        }

        // Only the icon of the character's own profession stays visible. Firefighters hide the
        // paramedic icon, and every other profession hides the firefighter icon.
        if (CurrentCharacter.CurrentProfession == Character.Profession.Firefighter)
        {
            var icon = transform.FindComponent<UISprite>("ParamedicSkillIcon");
            if (icon != null)
                NGUITools.SetActive(icon.gameObject, false);
        }
        else
        {
            var icon = transform.FindComponent<UISprite>("FirefighterSkillIcon");
            if (icon != null)
                NGUITools.SetActive(icon.gameObject, false);
        }

        var skillLabel = transform.FindComponent<UILabel>("LabelSkill");
        var fitnessLabel = transform.FindComponent<UILabel>("LabelFitness");

        if (skillLabel == null)
        {
            Debug.LogError(
                "No label called SkillLabel found from this prefab. Without this label no skill value can be shown.");
        }

        if (fitnessLabel == null)
        {
            Debug.LogError(
                "No label called FitnessLabel found from this prefab. Without this label no fitness value can be shown.");
        }

        // Skill and fitness levels are cast to int, which drops the fractional part, so 3.8 shows
        // as 3.
        var skillLevel = (int) CurrentCharacter.GetSkillLevel();
        var fitnessLevel = (int) CurrentCharacter.GetFitnessLevel();

        skillLabel.text = skillLevel.ToString();
        fitnessLabel.text = fitnessLevel.ToString();
    }

    private void SetInfoButton()
    {
        var infoBtn = transform.FindByName("InfoButton");
        if (infoBtn == null)
        {
            Debug.LogError("No GameObject 'InfoButton' found from prefab. Can't show character's info without that button.");
            return;
        }

        UIEventListener.Get(infoBtn.gameObject).onClick += ShowInfoPanel;
    }

    private void ShowInfoPanel(GameObject go)
    {        
        MessageWindow messageWindow = GUIHelper.Instance.CreateMessageWindow(CurrentCharacter.Biography,CurrentCharacter.FirstName + " " + CurrentCharacter.LastName, Language.Get("MESSAGEWINDOW_CLOSE_BUTTON"), false);
        messageWindow.ShowMessage(true);   
        
    }

    private void SetAssignmentList()
    {
        if (assignmentList == null)
        {
            // Falls back to the first AssignmentList found among the card's children when none is
            // linked.
            assignmentList = gameObject.GetComponentInChildren<AssignmentList>();
        }
        // The menu is set up without recalculating the Background size, so the prefab's Background
        // size drives the label layout.
        assignmentList.SetupList(assignmentLabelPrefab, CurrentCharacter, AssignJob );        
    }
}
