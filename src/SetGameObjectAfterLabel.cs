/*
 * Puts gameObjectToMove below label by taking the label's rendered height plus offset off its
 * local y.
 */
using UnityEngine;

public class SetGameObjectAfterLabel : MonoBehaviour
{
    public UILabel label;
    public GameObject gameObjectToMove;
    public float offset;

    /// <summary>
    /// Sets gameObject to be below the given label.
    /// </summary>
    public void SetPosition()
    {
        if (label == null || gameObjectToMove == null)
        {
            Debug.LogError("label or gameObject is not set!");
            return;
        }

        Vector2 currentPosition = label.transform.localPosition;
        // With the label at y 100, height 20 and offset 5, the object goes to y 75; x follows the
        // label, and z becomes 0 through the Vector2.
        currentPosition.y -= GUIHelper.Instance.CalculateLabelSize(label).y + offset;
        gameObjectToMove.transform.localPosition = currentPosition;
    }
}
