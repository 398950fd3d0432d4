// Replacement for NGUI's UISlider: keeps sliderValue clamped to 0..1 and calls onValueChange when it
// changes (and once at Start, so listeners see the starting value). Nothing is drawn or dragged.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	public OnValueChange onValueChange;

	[SerializeField] float _value = 1f;

	public float sliderValue
	{
		get { return _value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == _value) return;
			_value = v;
			if (onValueChange != null) onValueChange(_value);
		}
	}

	void Start()
	{
		if (onValueChange != null) onValueChange(_value);
	}
}
