using UnityEngine;
/// <summary>
/// Handles creating and destroying game objects that are used as tool tips.
/// </summary>
public class TooltipManager : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake. Instance is null again whenever the manager it holds is disabled.
    /// </summary>
    private static TooltipManager _instance;
    public GameObject tooltipPrefab;
    
    private FloatingText _tooltip;
    private Transform _tooltipRoot;
    
    // Indicates if tool tip has been created
    private bool _tooltipCreated;
    
    /// <summary>
    /// Single instance of TooltipManager.
    /// </summary>
    public static TooltipManager Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Debug.LogError("There can be only one TooltipManager on a scene at once!");
            // A second manager removes its whole GameObject, so the first one stays the Instance.
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        // Tooltips are parented here. If this transform is not found, they go to the scene root.
        _tooltipRoot = transform.FindByName("TooltipPosition", true, false);
        
        if (tooltipPrefab == null)
        {
            Debug.LogError("TooltipManager has no tooltipPrefab. Please drag prefab called tooltipPrefab to TooltipManager.");
        }
    }

    private void OnDisable()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Create tooltip after a delay.
    /// </summary>
    /// <param name="target">The gameObject that tool tip follows</param>
    /// <param name="text">The tool tip text</param>
    /// <param name="maxWidth">Maximum width of the tooltip. Default is 0, meaning as wide as the text is</param>
    /// <param name="extraMargin">The extra margin around the tool tip. Default will be used if this parameter is not given</param>
	/// <param name="offset">Offset position from target</param>
	/// <param name="followMouse">Should position follow mouse</param>
    public void CreateTooltip(GameObject target, string text, int maxWidth = 0, Vector2? extraMargin = null, Vector3? offset = null, bool followMouse = false)
    {
        // Ensure there only one tool tip at a time
        DestroyTooltip();

		// A Vector2 offset passed in becomes a Vector3 with z = 0.
		GameObject floatingObject = Instantiate(tooltipPrefab) as GameObject;
		// The tooltip takes the manager's layer so the same camera draws it as the rest of this
		// UI.
		GUIHelper.Instance.SetLayerForGameObjectAndAllItsChildren(floatingObject, gameObject.layer);

		floatingObject.transform.parent = _tooltipRoot;
		// Parenting keeps the world scale, so the local scale is reset to match the UI root.
		floatingObject.transform.localScale = Vector3.one;
		
		_tooltip = floatingObject.GetComponent<FloatingText>();
		if(_tooltip == null)
		{
			Debug.LogError("TooltipPrefab doesn't contain FloatingText-script! Are you sure you are using right prefab?");
			Destroy(floatingObject);
			// _tooltipCreated stays false on this path. ShowTooltip(bool) is therefore never
			// reached with a null _tooltip.
			return;
		}
		
        _tooltip.Text = text;
        _tooltip.Type = FloatingText.FloatingType.Tooltip;
		// In follow-mouse mode the given target and offset are ignored. The shared TooltipTarget
		// object is used with the default offset from Config.
		if (followMouse && TooltipTarget.GetTooltipTarget() != null)
		{
			_tooltip.Target = TooltipTarget.GetTooltipTarget().gameObject;
			_tooltip.Offset = Config.DefaultTooltipOffset;
		}
		else
		{
        	_tooltip.Target = target;
			if( offset != null)
			{
				_tooltip.Offset = offset.Value;
			}
		}
		
        _tooltip.Z = -100;
        _tooltip.SetLabelMaxWidth(maxWidth);
        _tooltip.SetDepth(201);
        _tooltip.TextColor = new Color(0.8f, 0.8f, 0.8f, 1.0f);
        _tooltip.Effect = UILabel.Effect.Outline;
        if (extraMargin != null)
        {
            _tooltip.ExtraMargin = extraMargin.Value;
        }
		//Hide tooltip till delay is expired
		_tooltip.Active = false;
        _tooltipCreated = true;
    }

    /// <summary>
    /// Destroy current tool tip.
    /// </summary>
    public void DestroyTooltip()
    {
        if (_tooltip != null)
        {
            Destroy(_tooltip.gameObject);
            _tooltip = null;
        }
        // Cleared even when no tooltip existed, so Show and Hide do nothing until the next
        // CreateTooltip.
        _tooltipCreated = false;
    }

    /// <summary>
    /// Show tool tip (if created).
    /// </summary>
    public void ShowTooltip()
    {
        if (_tooltipCreated)
        {
            ShowTooltip(true);
        }
    }
    
    /// <summary>
    /// Hide current tool tip (if created).
    /// </summary>
    public void HideTooltip()
    {
        if (_tooltipCreated)
        {
            ShowTooltip(false);
        }
    }
    
    private void ShowTooltip(bool doShow)
    {
        _tooltip.Active = doShow;
    }
    
	/// <summary>
	///  Destroy current tooltip manager
	/// </summary>
	public void DestroyCurrentTooltipManager()
	{
		_instance = null;
		Destroy(gameObject);
	}
}
