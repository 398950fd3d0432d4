// Stand-in for the Standard Assets (Pro) Water script: draws nothing; keeps the reflection and
// refraction layer masks that QualityManager switches off (0) and restores.
using UnityEngine;

public class Water : MonoBehaviour
{
	public LayerMask m_ReflectLayers = -1;
	public LayerMask m_RefractLayers = -1;
}
