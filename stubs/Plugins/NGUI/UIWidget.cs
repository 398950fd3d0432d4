// Replacement for NGUI's UIWidget: the base of every drawn UI element. It keeps the colour, alpha,
// depth, pivot and material it is given; nothing is rendered.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] Color _color = Color.white;
	[SerializeField] Pivot _pivot = Pivot.Center;
	[SerializeField] int _depth = 0;
	[SerializeField] Material _material;
	Transform _cachedTransform;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public float alpha
	{
		get { return _color.a; }
		set { _color.a = value; }
	}

	public int depth
	{
		get { return _depth; }
		set { _depth = value; }
	}

	public Pivot pivot
	{
		get { return _pivot; }
		set { _pivot = value; }
	}

	public Transform cachedTransform
	{
		get
		{
			if (_cachedTransform == null) _cachedTransform = transform;
			return _cachedTransform;
		}
	}

	public virtual Material material
	{
		get { return _material; }
		set { _material = value; }
	}

	public virtual Texture mainTexture
	{
		get { return _material != null ? _material.mainTexture : null; }
		set { if (_material != null) _material.mainTexture = value; }
	}

	// Size before the transform's scale: one unit for sprites and textures, the text extent for labels.
	public virtual Vector2 relativeSize
	{
		get { return Vector2.one; }
	}

	public virtual void MakePixelPerfect()
	{
		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		cachedTransform.localPosition = pos;
	}
}
