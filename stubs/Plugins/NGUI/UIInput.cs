// Replacement for NGUI's UIInput: a text field. It keeps its text and shows it on its label; there is
// no keyboard entry (hosts set text).
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;

	string _text;

	public string text
	{
		get
		{
			if (_text == null) return label != null ? label.text : "";
			return _text;
		}
		set
		{
			_text = value ?? "";
			if (label != null) label.text = _text;
		}
	}
}
