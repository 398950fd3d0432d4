/*
 * Grid cell for one mission requirement, holding a mission type, needed and current vehicle
 * counts, up to two icons with amount labels, and a disabler sprite. SetItemActive hides the
 * disabler when the item is active and shows it at disablerAlpha when inactive. Start makes every
 * item active. Icon sprites are fetched on first color change and cached.
 */
using UnityEngine;

public class MissionGridItem : MonoBehaviour
{
    public UILabel amountLabel;
    public UILabel amountLabel2;
    public GameObject icon;
    public GameObject icon2;
    public UISprite disabler;
    public float disablerAlpha = 0.7f;

    private int missionType = -1;
    private int neededVehicles;
    private int currentVehicles;
    private UISprite sprite;
    private UISprite sprite2;

    public int MissionType
    {
        get { return missionType; }
        set { missionType = value; }
    }

    public int NeededVehicles
    {
        get { return neededVehicles; }
        set { neededVehicles = value; }
    }

    public int CurrentVehicles
    {
        get { return currentVehicles; }
        set { currentVehicles = value; }
    }

    // Use this for initialization
    void Start()
    {
        if (!CheckLabels())
        {
            Debug.LogError("Prefab is broken!");
        }

        disabler.alpha = disablerAlpha;
        SetItemActive(true);
    }

    /// <summary>
    /// This overload looks for a child named Sprite under icon, while the indexed overload uses the
    /// UISprite on icon itself. Both cache into the same field, so whichever call runs first
    /// decides the sprite the other one colors.
    /// </summary>
    public void SetColor(Color color)
    {
        if (sprite == null)
        {
            sprite = icon.transform.FindComponent<UISprite>("Sprite");
        }

        if (sprite != null)
        {
            sprite.color = color;
        }
    }

    /// <summary>
    /// Index values other than 0 and 1 change nothing.
    /// </summary>
    public void SetColor(Color color, int index)
    {
        if (index == 0)
        {
            if (sprite == null)
            {
                sprite = icon.GetComponent<UISprite>();
            }

            if (sprite != null)
            {
                sprite.color = color;
            }
        }
        else if (index == 1)
        {
            if (sprite2 == null)
            {
                sprite2 = icon2.GetComponent<UISprite>();
            }

            if (sprite2 != null)
            {
                sprite2.color = color;
            }
        }
    }

    /// <summary>
    /// Passes whenever amountLabel, disabler and icon are set, so amountLabel2 and icon2 are
    /// optional.
    /// </summary>
    private bool CheckLabels()
    {
        return (amountLabel != null && disabler != null && icon != null) || 
            (amountLabel != null && amountLabel2 != null && disabler != null && icon != null && icon2 != null);
    }

    public void SetItemActive(bool active)
    {
        NGUITools.SetActive(disabler.gameObject, !active);
    }
}
