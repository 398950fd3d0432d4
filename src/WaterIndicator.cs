/*
 * Shows the water level of a water supply or a carried extinguisher on a slider, with a trend
 * display. Plus and red arrows appear while the amount rises, minus and blue arrows while it falls
 * or holds, and nothing while the source is neither used nor recharging. Each SetProgressBarValue
 * call compares the new value with the previous one and passes the direction to SetTrendIndicator.
 * An arrow column is the template sprite at index 0 plus clones offset by trendArrowSpacing, and
 * its length comes from GetArrowCount. Either waterSupply or extinguisher has to be set, in the
 * inspector or through an Initialize overload, before the first value arrives.
 */
using UnityEngine;

public class WaterIndicator : MonoBehaviour
{
    private const int _arrowCount = 9;
    private const int _arrowCountForFireman = 3;

    public UISlider progressBar;
    public UISprite redArrow;
    public UISprite blueArrow;
    public int trendArrowSpacing;

    private UISprite[] _redArrows;
    private UISprite[] _blueArrows;

    public GameObject minus;
    public GameObject plus;

    private int _currentArrowCount;
    private bool? _currentGrowth;

    private bool _isBeingRecharged;
    private bool _isBeingUsed;
    /// <summary>
    /// Both start at positive infinity, so the first value is always below the "previous" one and
    /// shows as falling.
    /// </summary>
    private float _lastWaterAmount = float.PositiveInfinity;
    private float _currentWaterAmount = float.PositiveInfinity;

    public WaterSupply waterSupply;
    public Extinguisher extinguisher;

    public void InitializeWaterIndicator(WaterSupply waterSupply)
    {
        this.waterSupply = waterSupply;
    }

    public void InitializeWaterIndicator(CarryableObject carryableObject)
    {
        extinguisher = carryableObject.GetComponent<Extinguisher>();
    }

    public void SetProgressBarValue(float value)
    {
        if (waterSupply != null)
        {
            _isBeingRecharged = waterSupply.rechargeWater;
            _isBeingUsed = waterSupply.isWaterSupplyBeingUsed;
        }
        else
        {
            _isBeingUsed = extinguisher.isBeingUsed;
        }

        _lastWaterAmount = _currentWaterAmount;
        _currentWaterAmount = value;

        // Equal values count as not growing, so a steady level shows the blue arrows.
        SetTrendIndicator(_currentWaterAmount > _lastWaterAmount ? true : false);
        progressBar.sliderValue = value;
    }

    private void Awake()
    {
        // _currentArrowCount is still 0 here, so each array holds just its template sprite.
        _redArrows = CreateArrows(redArrow, true);
        _blueArrows = CreateArrows(blueArrow, true);
    }

    public void SetTrendIndicator(bool growing)
    {
        if (_isBeingUsed || _isBeingRecharged)
        {
            UISprite[] visibleArrows = new UISprite[0];
            UISprite[] hiddenArrows = new UISprite[0];

            int newArrowCount = GetArrowCount();

            // A column is rebuilt only on the first call, a change of direction or a new count.
            // Only the set for the new direction is rebuilt; the other keeps its old length.
            if (_currentGrowth == null || _currentGrowth != growing || newArrowCount != _currentArrowCount)
            {
                _currentGrowth = growing;
                _currentArrowCount = newArrowCount;

                if (growing)
                {
                    _redArrows = RemoveArrows(_redArrows);
                    _redArrows = CreateArrows(redArrow, false);
                }
                else
                {
                    _blueArrows = RemoveArrows(_blueArrows);
                    _blueArrows = CreateArrows(blueArrow, false);
                }
            }

            //set visual indicator state
            NGUITools.SetActive(plus, growing ? true : false);
            NGUITools.SetActive(minus, growing ? false : true);

            visibleArrows = growing ? _redArrows : _blueArrows;
            hiddenArrows = growing ? _blueArrows : _redArrows;

            HideShowArrows(visibleArrows, false);
            HideShowArrows(hiddenArrows, true);
        }
        else
        {
            HideBothIndicatorArrows();
        }
    }

    private UISprite[] RemoveArrows(UISprite[] arrows)
    {
        // Starts at 1 because index 0 is the template sprite, which is kept and reused by
        // CreateArrows.
        for (int i = 1; i < arrows.Length; i++)
        {
            if (arrows[i] != null && arrows[i].gameObject != null)
            {
                Destroy(arrows[i].gameObject);
            }
        }
        return new UISprite[0];
    }

    private UISprite[] CreateArrows(UISprite arrow, bool hide)
    {
        UISprite[] arrows = new UISprite[1];
        arrows[0] = arrow;

        // For a count of 3, the template sits at index 0 and clones at 1 and 2 sit 1 and 2 times
        // trendArrowSpacing higher in y. All start inactive, and SetTrendIndicator activates them
        // afterwards.
        if (_currentArrowCount > 0)
        {
            arrows = new UISprite[_currentArrowCount];
            arrows[0] = arrow;
            NGUITools.SetActive(arrows[0].gameObject, false);

            for (int i = 1; i < arrows.Length; i++)
            {
                UISprite sprite = NGUITools.AddSprite(base.gameObject, arrow.atlas, arrow.spriteName);
                sprite.transform.localPosition = arrow.transform.localPosition + new Vector3(0, i * trendArrowSpacing, 0);
                sprite.transform.localScale = arrow.transform.localScale;

                arrows[i] = sprite;
                NGUITools.SetActive(sprite.gameObject, false);
            }
        }
        return arrows;
    }

    private int GetArrowCount()
    {
        // A water supply without an attached coupler falls through to the fixed 3 arrows, as an
        // extinguisher does.
        if (waterSupply != null)
        {
            if (waterSupply.AttachedMainCoupler != null)
            {
                int count = 0;

                foreach (MainCoupler.HosePoint attachedHose in waterSupply.AttachedMainCoupler.hosePoints)
                {
                    // Each hose whose owner is extinguishing adds 3 minus the fireman's rank
                    // level, or 3 for a support unit. For example, rank levels 0 and 1 plus a
                    // support unit give 3+2+3 = 8, and totals are capped at 9.
                    if (attachedHose.attachedHose != null && attachedHose.attachedHose.owner != null)
                    {
                        Fireman fireman = attachedHose.attachedHose.owner;

                        if (fireman.CurrentTask is Extinguish)
                        {
                            if (!fireman.isSupportUnit)
                            {
                                count = count + (_arrowCountForFireman - fireman.MyCharacter.GetRankLevelAsInt());
                            }
                            else
                            {
                                count = count + _arrowCountForFireman;
                            }
                        }
                    }
                }
                if (count > _arrowCount)
                {
                    count = _arrowCount;
                }

                return count;
            }
        }
        else if (extinguisher == null)
        {
            Debug.LogError("There be no water supply nor extinguiher!");
        }
        // fire extinguisher will use 3 arrows
        return _arrowCountForFireman;
    }

    /// <summary>
    /// When hide is true, each non-null sprite is deactivated; when false, it is activated.
    /// </summary>
    public void HideShowArrows(UISprite[] arrows, bool hide)
    {
        for (int i = 0; i < arrows.Length; i++)
        {
            if (arrows[i] != null && arrows[i].gameObject != null)
            {
                NGUITools.SetActive(arrows[i].gameObject, !hide);
            }
        }
    }

    public void HideBothIndicatorArrows()
    {
        NGUITools.SetActive(minus, false);
        NGUITools.SetActive(plus, false);

        HideShowArrows(_redArrows, true);
        HideShowArrows(_blueArrows, true);
    }
}
