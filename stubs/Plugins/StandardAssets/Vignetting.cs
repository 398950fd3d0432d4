// Stand-in for the Standard Assets (Pro) image effect Vignetting: draws nothing; only its enabled
// state (and SetEnabled/ToggleEnable from PostEffectsBase) is kept.
public class Vignetting : PostEffectsBase
{
}
