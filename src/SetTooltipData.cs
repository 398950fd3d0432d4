/*
 * At Start, resolves the tooltip text and passes it, with layout settings, to the required
 * ShowTooltip. Text comes from the Language sheet when textId is set, or from text otherwise. The
 * two setters change the text later and push it to ShowTooltip once Start has run.
 */
using UnityEngine;

[RequireComponent(typeof(ShowTooltip))]
public class SetTooltipData : MonoBehaviour {

    public string textId;

    public string gDocsSheet;

    public string text;

    public Vector2 offset;

    public Vector2 extraMargin;

    public GameObject tooltipTarget;

    public int maxWidth;

    public bool followMouse;

    private ShowTooltip tooltip;

	private void Start() {
	    // Start stops only when text is empty and textId or gDocsSheet is missing.
	    if (string.IsNullOrEmpty(textId) || string.IsNullOrEmpty(gDocsSheet)) {
	        if (string.IsNullOrEmpty(text)) {
                Debug.LogError("Either textId or text has to have a value. If textId has a value, gDocsSheet must be defined also.");
	            return;
	        }
	    }
	    if (tooltipTarget == null) {
	        tooltipTarget = this.gameObject;
	    }
        if (!string.IsNullOrEmpty(textId)) {
            text = Language.Get(textId, gDocsSheet);
        }
	    tooltip = GetComponent<ShowTooltip>();
	    if (tooltip == null) {
	        Debug.LogError("This script requires component ShowTooltip!");
	        return;
	    }
	    tooltip.SetTooltip(tooltipTarget, text, offset, extraMargin, maxWidth, followMouse);
	}

    /// <summary>
    /// Clears textId so that, if Start has not run yet, Start uses this literal text instead of a
    /// lookup.
    /// </summary>
    public void SetNewTextToToolTip(string text) {
        this.textId = null;
        this.text = text;
        if (tooltip != null) {
            tooltip.TooltipText = text;
        }
    }

    /// <summary>
    /// The text is resolved immediately, so tooltip gets the localized string rather than the id.
    /// </summary>
    public void SetNewTextIdToToolTip(string textId, string sheet) {
        this.textId = textId;
        this.gDocsSheet = sheet;
        this.text = Language.Get(textId, sheet);
        if (tooltip != null) {
            tooltip.TooltipText = text;
        }
    }

}
