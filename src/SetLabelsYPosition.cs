using UnityEngine;

public class SetLabelsYPosition : MonoBehaviour
{
    public UILabel[] labels;
    public float padding;
    private float _totalOffset;

    /// <summary>
    /// Calculates new position for all labels and sets labels to new positions.
    /// </summary>
    public void SetPosition()
    {
        // The first label is the anchor and stays in place; each following label is stacked below
        // the one before it.
        _totalOffset = labels[0].transform.localPosition.y;

        for (int i = 1; i < labels.Length; i++)
        {
            Vector2 labelSize = GUIHelper.Instance.CalculateLabelSize(labels[i - 1]);
            // Example: first y 0, heights 20 and padding 5 put the second label at -25 and the
            // third at -50.
            _totalOffset -= labelSize.y + padding;
            Vector3 position = labels[i].transform.localPosition;
            position.y = _totalOffset;
            labels[i].transform.localPosition = position;
        }
    }
}
