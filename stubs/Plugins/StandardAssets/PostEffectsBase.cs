// Stand-in for the Standard Assets (Pro) image effects base class PostEffectsBase: a camera effect
// that draws nothing here and only keeps its enabled state, switched by QualityManager and QualitySetter.
using UnityEngine;

public class PostEffectsBase : MonoBehaviour
{
	public void SetEnabled(bool state)
	{
		enabled = state;
	}

	public void ToggleEnable()
	{
		enabled = !enabled;
	}
}
