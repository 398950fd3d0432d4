using UnityEngine;

/// <summary>
/// A floating label: character names over the firemen (Constant) and tooltips (Tooltip). The
/// first UILabel in the children shows the text; the other widgets are its background.
/// </summary>
public class FloatingText : FloatingObject
{
    public enum FloatingType
    {
        Constant,
        Tooltip
    }

    private UILabel _label;
    private FloatingType _type;
    private UILabel.Effect _effect;
    private Vector2 _extraMargin;
    private int _labelMaxWidth;

    private UILabel Label
    {
        get
        {
            if (_label == null) _label = GetComponentInChildren<UILabel>();
            return _label;
        }
    }

    public string Text
    {
        get { return Label.text; }
        set { Label.text = value; }
    }

    public Color TextColor
    {
        get { return Label.color; }
        set { Label.color = value; }
    }

    public UILabel.Effect Effect
    {
        get { return _effect; }
        set { _effect = value; }
    }

    public FloatingType Type
    {
        get { return _type; }
        set { _type = value; }
    }

    public Vector2 ExtraMargin
    {
        get { return _extraMargin; }
        set { _extraMargin = value; }
    }

    // 0 means as wide as the text is.
    public void SetLabelMaxWidth(int maxWidth)
    {
        _labelMaxWidth = maxWidth;
    }

    /// <summary>
    /// The background widgets get the depth and the label is drawn one above them.
    /// </summary>
    public void SetDepth(int depth)
    {
        foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
        {
            widget.depth = widget == Label ? depth + 1 : depth;
        }
    }
}
