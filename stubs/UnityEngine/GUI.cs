// Stand-in for Unity's immediate-mode GUI (engine stand-in): GUI, GUILayout, GUILayoutOption, GUIStyle,
// GUISkin, RectOffset and GUIUtility, and the GUIElement components GUITexture and GUIText. Nothing is drawn:
// image buttons return false, text fields and toggles return what they were given, unless the host clicked or typed
// into them (PlayerLoop.ClickGUI/TypeGUI, see GUIInput).
using System.Collections.Generic;

namespace UnityEngine
{
	public class RectOffset
	{
		private int _left, _right, _top, _bottom;

		public int left { get { return _left; } set { _left = value; } }
		public int right { get { return _right; } set { _right = value; } }
		public int top { get { return _top; } set { _top = value; } }
		public int bottom { get { return _bottom; } set { _bottom = value; } }
		public int horizontal { get { return _left + _right; } }
		public int vertical { get { return _top + _bottom; } }
	}

	public class GUIStyle
	{
		private RectOffset _border = new RectOffset();

		public RectOffset border { get { return _border; } set { _border = value; } }
	}

	public class GUISkin : Object
	{
		private GUIStyle _box = new GUIStyle();

		public GUIStyle box { get { return _box; } set { _box = value; } }
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption()
		{
		}
	}

	public static class GUIUtility
	{
		private static int _hotControl;

		public static int hotControl { get { return _hotControl; } set { _hotControl = value; } }

		internal static void ResetState()
		{
			_hotControl = 0;
			GUI.enabled = true;
			GUI.skin = null;
			GUIInput.ResetState();
		}
	}

	// Host input for GUILayout and GUI's text buttons (not Unity's): a queued click or text is taken once by the next matching
	// control drawn. A control is matched by its text (clicks) and by the last Label drawn before it in
	// this frame's OnGUI pass (a null label: none was drawn, or for clicks: any).
	internal static class GUIInput
	{
		private static readonly List<string[]> _clicks = new List<string[]>();
		private static readonly List<string[]> _typed = new List<string[]>();
		private static string _lastLabel;

		internal static void Click(string text, string afterLabel) { _clicks.Add(new string[] { text, afterLabel }); }
		internal static void Type(string afterLabel, string text) { _typed.Add(new string[] { afterLabel, text }); }
		internal static void BeginPass() { _lastLabel = null; }
		internal static void Label(string text) { _lastLabel = text; }

		internal static bool Clicked(string text)
		{
			string[] entry = _clicks.Find(delegate(string[] e) { return e[0] == text && (e[1] == null || e[1] == _lastLabel); });
			return entry != null && _clicks.Remove(entry);
		}

		internal static string Typed(string text)
		{
			string[] entry = _typed.Find(delegate(string[] e) { return e[0] == _lastLabel; });
			if (entry == null)
				return text;
			_typed.Remove(entry);
			return entry[1];
		}

		internal static void ResetState()
		{
			_clicks.Clear();
			_typed.Clear();
			_lastLabel = null;
		}
	}

	public static class GUI
	{
		private static bool _enabled = true;
		private static GUISkin _skin;

		public static bool enabled { get { return _enabled; } set { _enabled = value; } }

		public static GUISkin skin
		{
			get
			{
				if (_skin == null)
					_skin = new GUISkin();
				return _skin;
			}
			set { _skin = value; }
		}

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }

		public static bool Button(Rect position, string text) { return GUIInput.Clicked(text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return GUIInput.Clicked(text); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return false; }

		public static string TextField(Rect position, string text, GUIStyle style) { return text; }
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { GUIInput.Label(text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUIInput.Clicked(text); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUIInput.Typed(text); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUIInput.Clicked(text) ? !value : value; }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }
	}

	public class GUIElement : Behaviour
	{
	}

	public class GUITexture : GUIElement
	{
		private Texture _texture;
		private Rect _pixelInset;

		public Texture texture { get { return _texture; } set { _texture = value; } }
		public Rect pixelInset { get { return _pixelInset; } set { _pixelInset = value; } }
	}

	public class GUIText : GUIElement
	{
		private string _text = string.Empty;

		public string text { get { return _text; } set { _text = value; } }
	}
}
