using UnityEngine;

/// <summary>
/// Defines the render queue number for different layer types.
/// </summary>
public static class RenderQueue
{
    public const int Background = 1000;
    public const int ParallaxLayers = 1100;
    public const int GroundLines = 1200;
    /// <summary>
    /// Shares 1200 with GroundLines, so this value alone does not order tracks against ground
    /// lines.
    /// </summary>
    public const int Tracks = 1200;
    public const int Routes = 1201;
    public const int IndicatorRings = 1202;
    public const int Geometry = 2000;
    public const int Transparent = 3000;
    public const int ScreenLines = 3100;
    public const int Overlay = 4000;
}
