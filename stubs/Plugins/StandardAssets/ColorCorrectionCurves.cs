// Stand-in for the Standard Assets (Pro) image effect ColorCorrectionCurves: draws nothing; only its enabled
// state (and SetEnabled/ToggleEnable from PostEffectsBase) is kept.
public class ColorCorrectionCurves : PostEffectsBase
{
}
