using UnityEngine;

/// <summary>
/// A floating sprite over a target, shown while Active. Sprite starts as the first UISprite in
/// the children.
/// </summary>
public class FloatingIcon : FloatingObject
{
    private UISprite _sprite;
    private bool _active;

    protected virtual void Awake()
    {
        _sprite = GetComponentInChildren<UISprite>();
    }

    public UISprite Sprite
    {
        get { return _sprite; }
        set { _sprite = value; }
    }

    public string SpriteName
    {
        get { return _sprite.spriteName; }
        set { _sprite.spriteName = value; }
    }

    public override bool Active
    {
        get { return _active; }
        set
        {
            _active = value;
            if (_sprite != null) _sprite.enabled = value;
        }
    }
}
