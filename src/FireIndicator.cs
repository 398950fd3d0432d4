/*
 * Shows one progress bar with a column of trend arrows. Red arrows and a plus mark appear when a
 * new value is higher than the last one, and blue arrows and a minus mark appear when it is lower.
 * Awake clones the arrow sprites and subscribes to GUIActionMode's state event, and OnDestroy
 * unsubscribes. The GameObject's active state follows PlayerData's fire indicator state.
 */
using UnityEngine;

public class FireIndicator : MonoBehaviour 
{
	#region Private and hidden

	private const float changedRange = 0.0f;
	
	private float _lastValue;
	
	private UISprite[] _redArrows;
	private UISprite[] _blueArrows;

	#endregion
	#region Public

	public UISlider progressBar;
	
	public int arrowCount = 3;
	
	public int trendArrowSpacing;
	
	public UISprite redArrowStart;
	
	public UISprite blueArrowStart;
	
	public GameObject minus;
	
	public GameObject plus;
	#endregion
	#region Public methods

	public void SetProgressBarValue (float value)
	{
		// With changedRange at zero, any difference switches the arrows, and an equal value leaves
		// them as they are. _lastValue starts at 0, so a first value above 0 shows red.
		if (Mathf.Abs (_lastValue - value) > changedRange)
		{
			if (_lastValue < value)
			{
				SetTrendIndicator (true);
			}
			else
			{
				SetTrendIndicator (false);
			}
		}
		
		_lastValue = value;
		
		progressBar.sliderValue = value;
	}

	#endregion
	#region Monobehaviour

	void Awake ()
	{
		_redArrows = CreateArrows (redArrowStart);
		_blueArrows = CreateArrows (blueArrowStart);
		
		// Applies the stored state once before subscribing, so the indicator starts out matching
		// it.
		FireIndicatorStateChanged ();
		RegisterEventHandlers ();
	}

	void OnDestroy ()
	{
		UnregisterEventHandlers ();
	}

	#endregion
	#region Private methods

	private UISprite[] CreateArrows (UISprite firstArrow)
	{
		var arrows = new UISprite[arrowCount];
		// The scene-placed sprite becomes slot 0, and every slot starts hidden until
		// SetTrendIndicator shows a set.
		arrows[0] = firstArrow;
		
		NGUITools.SetActive (arrows[0].gameObject, false);
		
		for (int i = 1; i < arrows.Length; i++)
		{
			var sprite = NGUITools.AddSprite (gameObject, firstArrow.atlas, firstArrow.spriteName);
			// Each copy sits i * trendArrowSpacing along local y from the first, e.g. spacing 10
			// puts arrows 1 and 2 at +10 and +20.
			sprite.transform.localPosition = firstArrow.transform.localPosition + new Vector3 (0, i * trendArrowSpacing, 0);
			sprite.transform.localScale = firstArrow.transform.localScale;
			
			arrows[i] = sprite;
			NGUITools.SetActive (sprite.gameObject, false);
		}
		return arrows;
	}

	#endregion
	#region Event handlers methods

	void RegisterEventHandlers ()
	{
		GUIActionMode.FireIndicatorStateChanged += FireIndicatorStateChanged;
		
	}

	void UnregisterEventHandlers ()
	{
		GUIActionMode.FireIndicatorStateChanged -= FireIndicatorStateChanged;
		
	}

	public void HideArrows (UISprite[] arrows)
	{
		for (var i = 0; i < arrows.Length; i++)
		{
			NGUITools.SetActive (arrows[i].gameObject, false);
		}
	}

	public void HideBothIndicatorArrows ()
	{
		HideArrows (_redArrows);
		HideArrows (_blueArrows);
	}

	public void SetTrendIndicator (bool growing)
	{
		// One set is shown and the other hidden, so red and blue never show together after this
		// call.
		UISprite[] arrowsToActivate = growing ? _redArrows : _blueArrows;
		UISprite[] arrowsToDeactivate = growing ? _blueArrows : _redArrows;
		
		foreach (var arrow in arrowsToActivate)
		{
			NGUITools.SetActive (arrow.gameObject, true);
		}
		
		if (growing)
		{
			NGUITools.SetActive (plus, true);
			NGUITools.SetActive (minus, false);
		}
		else
		{
			NGUITools.SetActive (plus, false);
			NGUITools.SetActive (minus, true);
		}
		
		HideArrows (arrowsToDeactivate);
	}

	void FireIndicatorStateChanged ()
	{
		NGUITools.SetActive (gameObject, PlayerData.FireIndicatorState);
	}
	
	public void ShowFireIndicator()
	{
		ShowFireIndicator(true);
	}

	public void HideFireIndicator()
	{
		ShowFireIndicator(false);
	}
	
	private void ShowFireIndicator (bool doShow)
	{
		float alpha = 0;
		
		if (doShow)
		{
			alpha = 1;
		}
	
		// Fades every child UIWidget through alpha instead of deactivating the GameObject, so the
		// component stays active.
		var indicators = GetComponentsInChildren<UIWidget> ();
		
		foreach(var indicator in indicators)
		{
			indicator.alpha = alpha;
		}
	}

	#endregion
}
