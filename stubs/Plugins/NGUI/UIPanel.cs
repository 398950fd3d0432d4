// Replacement for NGUI's UIPanel: the container that draws and clips the widgets under it; only the
// clip range (centre x, y, width, height) is kept.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange = Vector4.zero;
}
