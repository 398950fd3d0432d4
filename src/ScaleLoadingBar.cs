#region

using UnityEngine;

#endregion

/// <summary>
///     Scales the loading bar to fit the currently set aspect ratio of the screen.
///     Formula: ( defaultAspectRatio - currentAspectRatio ) * defaultLenght + defaultLength
///     Pretty much the width of the screen will be scaled.
/// </summary>
public class ScaleLoadingBar : MonoBehaviour
{
    private const float _defaultAspectRatio1 = 16/(float) 9;

    private const float _defaultLength1 = 1722f;

    private const float _defaultAspectRatio2 = 5/(float) 4;
    private const float _defaultLength2 = 1152f;

    private UISlicedSprite _line;

    private float _currentAspectRatio;

    private float _currentWidth;

    private void Start()
    {
        _line = GetComponent<UISlicedSprite>();
        if (_line == null)
        {
            Debug.LogError("Couldn't find UISlicedSprite form this component!");
        }

        SetNewScale();
    }

    private void Update()
    {
        // Rescales only when the width changes; a height-only change is not picked up.
        if (_currentWidth != Screen.width)
        {
            SetNewScale();
        }
    }

    /// <summary>
    /// Scales only x; the height is taken as 1080 units.
    /// </summary>
    private void SetNewScale()
    {
        _currentWidth = Screen.width;
        _currentAspectRatio = (Screen.width/(float) Screen.height);

        var height = 1080; //Let's keep this constant for now.
        // Width grows by 1080 units per unit of aspect ratio above 16:9. At 16:10 that gives
        // 1080*1.6 - 1920 + 1722 = 1530. The 5:4 constants are not used here.
        var newWidth = height*_currentAspectRatio - height*_defaultAspectRatio1 + _defaultLength1;
        var oldScale = transform.localScale;
        oldScale.x = newWidth;
        transform.localScale = oldScale;
    }
}
