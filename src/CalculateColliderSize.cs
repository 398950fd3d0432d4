/*
 * Keeps a BoxCollider sized to a linked UI widget, recalculating it on enable and, when
 * updateAfterJobAssign is set, whenever a character is assigned a job.
 */
using UnityEngine;

public class CalculateColliderSize : MonoBehaviour {
    public UIWidget widget;
    public bool updateAfterJobAssign = true;
    private BoxCollider _collider;

    private void Awake()
    {
        if (updateAfterJobAssign)
        {
            // Paired with the removal in OnDestroy; both are gated by the same flag.
            ManagementModeManager.CharacterAssignedForAJob += UpdateSizeAndPosition;
        }
    }

    private void OnDestroy()
    {
        if (updateAfterJobAssign)
        {
            ManagementModeManager.CharacterAssignedForAJob -= UpdateSizeAndPosition;
        }
    }
    private void OnEnable()
    {
        CheckLinks();
        CalculateSizeAndPosition();
    }

    private void CheckLinks()
    {
        _collider = gameObject.GetComponent<BoxCollider>();
        if (_collider == null)
        {
            _collider = gameObject.AddComponent<BoxCollider>();
        }

        if (widget == null)
        {
            Debug.LogError("Script is missing a link to UIWidget, drag the wanted widget to the script!");
        }
    }

    private void CalculateSizeAndPosition()
    {
        Vector2 widgetSize = GUIHelper.Instance.CalculateWidgetSize(widget);
        
        // Center x stays 1 from Vector2.one. For a widget 40 high at local y 10, y becomes -(20 -
        // 10) = -10.
        Vector3 collisionPoint = Vector2.one;
        collisionPoint.y = -(widgetSize.y / 2 - widget.transform.localPosition.y);
        collisionPoint.z = -1.0f;
        _collider.size = widgetSize;
        _collider.center = collisionPoint;
    }

    private void UpdateSizeAndPosition(ManagementModeManager obj)
    {
        CalculateSizeAndPosition();
    }
}
