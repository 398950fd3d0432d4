using UnityEngine;

/// <summary>
/// Scene settings for serial check (and for web licence page).
/// </summary>
public class SerialCheckSceneSettings : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Is game started in fullscreen mode.
    /// </summary>
    public bool isFullscreen = false;

    /// <summary>
    /// Screen's width.
    /// </summary>
    public int screenWidth = 1024;

    /// <summary>
    /// Screen's height.
    /// </summary>
    public int screenHeight = 768;

    #endregion

    #region Unity methods

    private void Awake()
    {
        SetScreen();
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Set screen size, screen mode (fullscreen, etc), etc.
    /// </summary>
    private void SetScreen()
    {
        // Applied once in Awake when the scene loads. The defaults are a 1024x768 window.
        Screen.SetResolution(screenWidth, screenHeight, isFullscreen);
    }

    #endregion
}
