/*
 * Builds and maintains the assignment menu of a character card. CreateAssignmentMenuItems
 * instantiates one AssignmentLabel per assignment value, stacks them downward and wires their
 * clicks to the caller's handler. SetupList runs that, optionally sizes the Background to fit the
 * labels, and then sizes each label's collider and highlight from the Background. Each label reads
 * its name plus taken/available slot counts from ManagementModeManager. The static
 * CharacterInformation.AssignmentPressed event makes every live list refresh those counts and the
 * current-job highlight after an assignment change.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class AssignmentList : MonoBehaviour
{
    private List<AssignmentLabel> labels;
    private float _offset = 10f;

    /// <summary>
    /// Subscribes to a static event, so the matching unsubscribe in OnDestroy keeps the event from
    /// calling into a destroyed list.
    /// </summary>
    private void Awake()
    {
        if (labels != null)
        {
            labels.Clear();
        }
        labels = new List<AssignmentLabel>();
        CharacterInformation.AssignmentPressed += UpdateLabel;
    }
    private void OnDestroy()
    {
        CharacterInformation.AssignmentPressed -= UpdateLabel;
    }
    /// <summary>
    /// Refreshes every label, not just the clicked one, because one reassignment changes the taken
    /// counts and which entry is current.
    /// </summary>
    private void UpdateLabel(Character character)
    {
        foreach (var label in labels)
        {
            SetCorrectAssignmentTextToLabel(label);
            label.currentAssignment = label.assignment == character.CurrentAssignment;
            label.UpdateHighlight();
        }
    }

    /*
     * Finds the background sprite and calculates the size of that sprite, finally returns it. 
     * Returns (0,0) size if no background sprite was found.
     */

    private Vector2 CalculateSizeByBackground()
    {
        var bg = transform.FindByName("Background");
        if (bg != null)
        {
            UISprite sprite = bg.GetComponent<UISprite>();
            if (sprite != null)
            {
                return GUIHelper.Instance.CalculateWidgetSize(sprite);
            }
        }

        return Vector2.zero;
    }

    public void CreateAssignmentMenuItems(GameObject assignmentLabelPrefab, Character character, UIEventListener.VoidDelegate assignJob)
    {
        var index = 0;
        foreach (Character.Assignment assignment in System.Enum.GetValues(typeof (Character.Assignment)))
        {
            // Any is skipped, so the menu holds one entry for each other enum value.
            if (assignment == Character.Assignment.Any)
                continue;
            var assignmentLabelObj = Instantiate(assignmentLabelPrefab) as GameObject;
            assignmentLabelObj.transform.parent = gameObject.transform;
            assignmentLabelObj.transform.localScale = Vector3.one;
            var assignmentLabel = assignmentLabelObj.GetComponent<AssignmentLabel>();
            // A prefab without an AssignmentLabel is discarded and does not advance index, so no
            // gap is left in the stack.
            if (assignmentLabel == null)
            {
                Destroy(assignmentLabelObj);
                continue;
            }
            assignmentLabel.assignment = assignment;
            SetCorrectAssignmentTextToLabel(assignmentLabel);
            // With a null character, no entry is marked current.
            if (character != null)
            {
                assignmentLabel.currentAssignment = assignmentLabel.assignment == character.CurrentAssignment;
            }
            Vector2 labelSize = GUIHelper.Instance.CalculateLabelSize(assignmentLabel.label);

            var labelLocalPos = Vector3.zero;
            // Stacks labels downward from the top-left offset. With a label height of 20 and
            // _offset 10, the third label (index 2) sits at y = -(2*20 + 10) = -50.
            labelLocalPos.y = (index*labelSize.y + _offset)*-1;
            labelLocalPos.x = _offset;
            labelLocalPos.z = -1f;

            assignmentLabelObj.transform.localPosition = labelLocalPos;

            index++;
            UIEventListener.Get(assignmentLabelObj).onClick += assignJob;
            labels.Add(assignmentLabel);
        }
    }

    public void SetupList(GameObject prefab, Character character, UIEventListener.VoidDelegate assignJob, bool recalculateSize = false)
    {
        CreateAssignmentMenuItems(prefab, character, assignJob);
        if (recalculateSize)
        {
            SetBgSize();
        }
        // Runs after SetBgSize because the label appearance is derived from the Background size
        // that SetBgSize writes.
        SetAssignmentMenuLabelsAppearance();
    }

    private void SetCorrectAssignmentTextToLabel(AssignmentLabel assignmentLabel )
    {
        var translatedPosition = AssetController.Instance.GetAssignmentName(assignmentLabel.assignment);
        // Standby gets no slot counts. Other assignments append taken over available, for example
        // the translated name followed by " 2/3".
        if (assignmentLabel.assignment != Character.Assignment.Standby)
        {
            var availablePositions = ManagementModeManager.Instance.GetAvailableSlotsForAssingment(assignmentLabel.assignment, true);
            var takenPositions = ManagementModeManager.Instance.GetTakenSlotsForAssingment(assignmentLabel.assignment );                
            translatedPosition = translatedPosition + " " + takenPositions + "/" + availablePositions;
        }
        assignmentLabel.SetLabelText(translatedPosition);
    }

    /*
     * This method calculates the longest label and sets it as the bacground's width. Height is same as before.
     * This method can't be run after SetAssinmentMenuLabelsAppearance()!
     */

    public void SetBgSize()
    {
        var newSize = Vector2.zero;
        foreach (var assignmentLabel in labels)
        {
            var size = GUIHelper.Instance.CalculateLabelSize(assignmentLabel.label);
            // Width is the widest label and height is the sum of all label heights, each padded by
            // _offset on both sides. Labels of 80×20 and 120×20 give a Background scale of 140×60.
            newSize.x = newSize.x < size.x ? size.x : newSize.x;
            newSize.y += size.y;
        }

        newSize.x += _offset*2;
        newSize.y += _offset*2;

        var bgObj = transform.FindByName("Background");
        if (bgObj != null)
        {
            bgObj.localScale = newSize;
        }
    }

    public void SetAssignmentMenuLabelsAppearance()
    {
        foreach (var item in labels)
        {
            // Returns zero when no Background sprite is found, which makes width equal to
            // -_offset.
            var bgSize = CalculateSizeByBackground();

            //Setting  Highlight and Label's Interaction Collider size and highlight localPosition
            var sprite = item.GetComponentInChildren<UISlicedSprite>();
            var boxCollider = item.GetComponent<BoxCollider>();

            var width = bgSize.x - _offset;
            var newSize = new Vector3(width, 12, 1);

            if (boxCollider != null)
            {                
                boxCollider.size = newSize;
                var pos = boxCollider.center;
                // Centering the collider at half its width makes it extend from the label's origin
                // rightward across the menu.
                pos.x = newSize.x/2;
                boxCollider.center = pos;
            }

            if (sprite != null)
            {
                var pos = sprite.transform.localPosition;
                // The shift is relative to the sprite's current position, so each call moves it
                // another half offset to the left.
                pos.x -= _offset/2;
                sprite.transform.localPosition = pos;

                sprite.transform.localScale = newSize;
            }
        }
    }
}
