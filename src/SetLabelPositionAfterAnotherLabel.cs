/*
 * Places labelToMove after this object's UILabel through GUIHelper, using offset, at Start.
 * SetPosition is public and re-reads the label, so it can be called again after either label
 * changes.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class SetLabelPositionAfterAnotherLabel : MonoBehaviour {
    public UILabel labelToMove;

    public int offset;

    UILabel _firstLabel;

	// Use this for initialization
	void Start () {
        SetPosition();
    }

    public void SetPosition()
    {
        _firstLabel = GetComponent<UILabel>();

        if (labelToMove == null)
        {
            Debug.LogError("Drag the label which should move to this gameObject: " + gameObject.name + "! ");
            return;
        }

        GUIHelper.Instance.SetSecondLabelPositionAfterFirst(_firstLabel, labelToMove, offset);
    }
}
