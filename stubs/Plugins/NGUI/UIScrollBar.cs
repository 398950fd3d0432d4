// Replacement for NGUI's UIScrollBar: keeps scrollValue clamped to 0..1. Nothing is drawn or dragged.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	[SerializeField] float _value;

	public float scrollValue
	{
		get { return _value; }
		set { _value = Mathf.Clamp01(value); }
	}
}
