// Replacement for NGUI's UILabel: a text widget. It keeps its text and font; relativeSize is the
// text extent in font-size units (half a unit per character, one unit per line). Nothing is rendered.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	static readonly Regex ColorCodes = new Regex(@"\[(?:[0-9a-fA-F]{6}|-)\]");

	[SerializeField] UIFont _font;
	[SerializeField] string _text = "";

	public UIFont font
	{
		get { return _font; }
		set { _font = value; }
	}

	public string text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}

	public override Vector2 relativeSize
	{
		get
		{
			string[] lines = ColorCodes.Replace(_text, "").Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				if (line.Length > longest) longest = line.Length;
			}
			return new Vector2(longest * 0.5f, lines.Length);
		}
	}
}
