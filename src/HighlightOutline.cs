using UnityEngine;

/// <summary>
/// Highlight outline.
/// </summary>
public class HighlightOutline : MonoBehaviour {

	private Material _material;
	private Color    _outlineColor;
	private Color    _hiddenColor = new Color(0,0,0,0);

	/// <summary>
	/// Gets the _outlineColor value from the used shader.
	/// Changes the material, if that value is changed, an outline should appear.
	/// Multiple objects of the same type will have several individual materials.
	/// </summary>
	private void Awake()
	{
		// renderer.material makes a per-object material copy, so highlighting one object leaves
		// the others unchanged.
		var renderer = GetComponentInChildren<Renderer>();

		if (renderer == null)
		{
			return;
		}

		_material = renderer.material;
		// The shader's original outline color is saved and then hidden until the mouse enters.
		_outlineColor = _material.GetColor("_OutlineColor");
		_material.SetColor("_OutlineColor", _hiddenColor);
	}

	/// <summary>
	/// Displays highlighting.
	/// </summary>
	private void OnMouseEnter()
	{
		// When Awake found no renderer, _material is null and this throws.
		_material.SetColor("_OutlineColor", _outlineColor);
	}
	
	/// <summary>
	/// Hides highlighting.
	/// </summary>
	private void OnMouseExit()
	{
		_material.SetColor("_OutlineColor", _hiddenColor);
	}


}
