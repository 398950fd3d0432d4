using System;
using UnityEngine;
/// <summary>
/// Shows tooltip created by TooltipManager.
/// </summary>
public class ShowTooltip : MonoBehaviour
{
    
    // Indicates if tool tip should be shown 
    private bool _showTooltip;
    /// <summary>
    /// Tooltip settings are kept between calls so that assigning TooltipText can reuse the last
    /// target, offset, margin, width and follow mode.
    /// </summary>
    private string _text;
    private Vector2 _offset;
    private Vector2? _extraMargin;
    // Indicates if tool tip is set
    private bool _isTooltipSet;
    private GameObject _tooltipTarget;
    // Maximum width of the tooltip
    private int _maxWidth;
    /// <summary>
    /// Taken on mouse enter. The tooltip shows only after 500 ms of hovering from this moment.
    /// </summary>
    private DateTime _timeWhenMouseEnters;
    private bool _followMouse;

    // Use this for initialization
    private void Start()
    {
		// The tooltip starts as not shown. Text set before Start is kept.
		Reset();
    }
	
	/// <summary>
	/// Tooltip's text. Set tooltip by assigning this property.
	/// </summary>
	public string TooltipText
	{
		get
		{
			return _text;
		}
		set
		{
			// Hide first, so a tooltip already on screen is not left showing the old text.
			HideTooltip();
			SetTooltip(_tooltipTarget, value, _offset, _extraMargin, _maxWidth, _followMouse);
		}
	}

	
    /// <summary>
    /// Assign tooltip to this control.
    /// </summary>
	/// <param name="tooltipTarget">Target gameobject under which to position the tooltip</param>
    /// <param name="text">The tooltip text to show</param>
    /// <param name="maxWidth">Maximum width of the tooltip. Default is 0, meaning as wide as the text is</param>
	/// <param name="offset">Offset from parent</param>
	/// <param name="extraMargin">Extra bg margin around the tooltip</param>
	/// <param name="followMouse">Position tooltip to follow mouse around</param>
	public void SetTooltip(GameObject tooltipTarget, string text, Vector2 offset, Vector2? extraMargin = null, int maxWidth = 0, bool followMouse = false)
    {
        _text = text;
		_offset = offset;
        _extraMargin = extraMargin;
        _tooltipTarget = tooltipTarget;
        _maxWidth = maxWidth;
        // Null, empty and "N/A" texts count as no tooltip, so hovering the control shows nothing.
        _isTooltipSet = !string.IsNullOrEmpty(_text) && !_text.Equals("N/A");
		_followMouse = followMouse;
    }

    /// <summary>
    /// Unset assigned tooltip from this control.
    /// </summary>
    public void UnSetTooltip()
    {
        _isTooltipSet = false;
    }
    
    /// <summary>
    /// Only hides when this control showed the tooltip. Otherwise the tooltip belongs to
    /// another control and is left alone.
    /// </summary>
    private void OnDisable()
    {
        // When removing this control, hide tooltip 
        if (_showTooltip)
        {
            HideTooltip();
        }
    }

    private void OnMouseEnter()
    {
        if (_isTooltipSet)
        {
            _timeWhenMouseEnters = DateTime.Now;
        }
    }
    
    private void OnMouseOver()
    {
        if (!_isTooltipSet)
        {
            return;
        }

        if (_showTooltip)
        {
            // Tooltip target should be self but is not; let the new guy take over and hide self tooltip.
            if (_tooltipTarget != null)
            {
                return;
            }

            // The tooltip was shown for this control itself. It is torn down here and built again
            // below once the delay passes.
            HideTooltip();
        }
        
        // Show tooltip after a small delay so it dont flicker all the time when we pass buttons
        if ((DateTime.Now - _timeWhenMouseEnters).TotalMilliseconds >= 500 && _isTooltipSet)
        {
            TooltipManager.Instance.CreateTooltip(_tooltipTarget, _text, _maxWidth, _extraMargin, _offset, _followMouse);
            TooltipManager.Instance.ShowTooltip();
            _showTooltip = true;
        }
    }
    
    private void OnMouseExit()
    {
        HideTooltip();
    }

    /// <summary>
    /// Hide shown tooltip (if any)
    /// </summary>
    public void HideTooltip()
    {
        // The manager holds only one tooltip. Hiding it only when this control showed it keeps a
        // tooltip shown for another control on screen.
        if (_showTooltip)
        {
			TooltipManager.Instance.HideTooltip();
			TooltipManager.Instance.DestroyTooltip();
        }
		Reset();
    }

    // Reset variables
    private void Reset()
    {
        _showTooltip = false;
    }
}
