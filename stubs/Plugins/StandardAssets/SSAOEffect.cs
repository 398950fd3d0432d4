// Stand-in for the Standard Assets (Pro) image effect SSAOEffect: draws nothing; only its enabled
// state (and SetEnabled/ToggleEnable from PostEffectsBase) is kept.
public class SSAOEffect : PostEffectsBase
{
}
