/*
 * Sets alpha once at Start, either on this object's own widget or on every widget beneath it.
 */
using UnityEngine;

public class SetWidgetAlpha : MonoBehaviour
{
    public bool includeChildren;
    public float alpha = 0.7f;

	// Use this for initialization
	void Start ()
    {
        if (!includeChildren)
        {
            UIWidget parent = GetComponent<UIWidget>();
            if (parent != null)
            {
                parent.alpha = alpha;
            }
        }
        else
        {
            // The true argument includes inactive children, and the search also covers this
            // object's own widget.
            UIWidget[] WidgetsInChildren = GetComponentsInChildren<UIWidget>(true);

            if (WidgetsInChildren != null && WidgetsInChildren.Length > 0)
            {
                foreach (UIWidget widget in WidgetsInChildren)
                {
                    widget.alpha = alpha;
                }
            }
        }
	}
}
