using UnityEngine;

/// <summary>
/// A floating button over a target (the prop and fireman command buttons); Text is the text of
/// its label.
/// </summary>
public class FloatingButton : FloatingObject
{
    public string Text
    {
        get { return GetComponentInChildren<UILabel>().text; }
        set { GetComponentInChildren<UILabel>().text = value; }
    }
}
