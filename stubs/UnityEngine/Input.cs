// Stand-in for Unity's Input and KeyCode (engine stand-in): reads back what the host set through
// PlayerLoop (keys, mouse buttons as Mouse0..Mouse6, mouse position, axes, buttons). A press or release
// made between two frames shows in GetKeyDown/GetKeyUp (and the button/mouse forms) for the next frame only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Input
	{
		private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> _pressedPending = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> _releasedPending = new HashSet<KeyCode>();
		private static HashSet<KeyCode> _down = new HashSet<KeyCode>();
		private static HashSet<KeyCode> _up = new HashSet<KeyCode>();
		private static readonly HashSet<string> _buttonsHeld = new HashSet<string>();
		private static readonly HashSet<string> _buttonsPressedPending = new HashSet<string>();
		private static readonly HashSet<string> _buttonsReleasedPending = new HashSet<string>();
		private static HashSet<string> _buttonsDown = new HashSet<string>();
		private static HashSet<string> _buttonsUp = new HashSet<string>();
		internal static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
		internal static Vector3 _mousePosition = Vector3.zero;

		public static Vector3 mousePosition { get { return _mousePosition; } }
		public static bool anyKey { get { return _held.Count > 0 || _buttonsHeld.Count > 0; } }
		public static bool anyKeyDown { get { return _down.Count > 0 || _buttonsDown.Count > 0; } }

		public static bool GetKey(KeyCode key) { return _held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static float GetAxis(string axisName)
		{
			float value;
			// An axis the host never set reads 0 here, whereas Unity throws an ArgumentException
			// for an axis that is not set up in its input settings.
			return _axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		// "Fire1" also answers to the left mouse button and left control, as in Unity's default input.
		public static bool GetButton(string buttonName)
		{
			// A button name the host never set gives false here, whereas Unity throws an
			// ArgumentException for a button that is not set up in its input settings.
			return _buttonsHeld.Contains(buttonName) || (buttonName == "Fire1" && (GetKey(KeyCode.Mouse0) || GetKey(KeyCode.LeftControl)));
		}

		public static bool GetButtonDown(string buttonName)
		{
			return _buttonsDown.Contains(buttonName) || (buttonName == "Fire1" && (GetKeyDown(KeyCode.Mouse0) || GetKeyDown(KeyCode.LeftControl)));
		}

		public static bool GetButtonUp(string buttonName)
		{
			return _buttonsUp.Contains(buttonName) || (buttonName == "Fire1" && (GetKeyUp(KeyCode.Mouse0) || GetKeyUp(KeyCode.LeftControl)));
		}

		// Unity's key names: "a", "1", "[1]" (keypad), "up", "left shift", "escape", "f1", "mouse 0"...
		private static KeyCode KeyFromName(string name)
		{
			string n = (name ?? string.Empty).Trim().ToLowerInvariant();
			if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z')
				return KeyCode.A + (n[0] - 'a');
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
				return KeyCode.Alpha0 + (n[0] - '0');
			if (n.Length == 3 && n[0] == '[' && n[2] == ']' && n[1] >= '0' && n[1] <= '9')
				return KeyCode.Keypad0 + (n[1] - '0');
			if (n.StartsWith("mouse ") && n.Length == 7 && n[6] >= '0' && n[6] <= '6')
				return KeyCode.Mouse0 + (n[6] - '0');
			int f;
			if (n.Length > 1 && n[0] == 'f' && int.TryParse(n.Substring(1), out f) && f >= 1 && f <= 15)
				return KeyCode.F1 + (f - 1);
			switch (n)
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "left shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
				case "left ctrl": return KeyCode.LeftControl;
				case "right ctrl": return KeyCode.RightControl;
				case "left alt": return KeyCode.LeftAlt;
				case "right alt": return KeyCode.RightAlt;
				case "escape": return KeyCode.Escape;
				case "space": return KeyCode.Space;
				case "return": return KeyCode.Return;
				case "enter": return KeyCode.KeypadEnter;
				case "tab": return KeyCode.Tab;
				case "backspace": return KeyCode.Backspace;
				case "delete": return KeyCode.Delete;
				case "[+]": return KeyCode.KeypadPlus;
				case "[-]": return KeyCode.KeypadMinus;
			}
			// An unknown name gives None, so the string forms of GetKey return false, whereas
			// Unity throws an ArgumentException for an unknown key name.
			return KeyCode.None;
		}

		internal static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && _held.Add(key))
				_pressedPending.Add(key);
			else if (!pressed && _held.Remove(key))
				_releasedPending.Add(key);
		}

		internal static void SetButton(string name, bool pressed)
		{
			if (pressed && _buttonsHeld.Add(name))
				_buttonsPressedPending.Add(name);
			else if (!pressed && _buttonsHeld.Remove(name))
				_buttonsReleasedPending.Add(name);
		}

		// The presses and releases since the last frame become this frame's Down and Up.
		internal static void BeginFrame()
		{
			_down = new HashSet<KeyCode>(_pressedPending);
			_up = new HashSet<KeyCode>(_releasedPending);
			_pressedPending.Clear();
			_releasedPending.Clear();
			_buttonsDown = new HashSet<string>(_buttonsPressedPending);
			_buttonsUp = new HashSet<string>(_buttonsReleasedPending);
			_buttonsPressedPending.Clear();
			_buttonsReleasedPending.Clear();
		}

		internal static void ResetState()
		{
			_held.Clear();
			_pressedPending.Clear();
			_releasedPending.Clear();
			_down.Clear();
			_up.Clear();
			_buttonsHeld.Clear();
			_buttonsPressedPending.Clear();
			_buttonsReleasedPending.Clear();
			_buttonsDown.Clear();
			_buttonsUp.Clear();
			_axes.Clear();
			_mousePosition = Vector3.zero;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Exclaim = 33,
		DoubleQuote = 34,
		Hash = 35,
		Dollar = 36,
		Ampersand = 38,
		Quote = 39,
		LeftParen = 40,
		RightParen = 41,
		Asterisk = 42,
		Plus = 43,
		Comma = 44,
		Minus = 45,
		Period = 46,
		Slash = 47,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		Colon = 58,
		Semicolon = 59,
		Less = 60,
		Equals = 61,
		Greater = 62,
		Question = 63,
		At = 64,
		LeftBracket = 91,
		Backslash = 92,
		RightBracket = 93,
		Caret = 94,
		Underscore = 95,
		BackQuote = 96,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		Delete = 127,
		Keypad0 = 256,
		Keypad1 = 257,
		Keypad2 = 258,
		Keypad3 = 259,
		Keypad4 = 260,
		Keypad5 = 261,
		Keypad6 = 262,
		Keypad7 = 263,
		Keypad8 = 264,
		Keypad9 = 265,
		KeypadPeriod = 266,
		KeypadDivide = 267,
		KeypadMultiply = 268,
		KeypadMinus = 269,
		KeypadPlus = 270,
		KeypadEnter = 271,
		KeypadEquals = 272,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289,
		F9 = 290,
		F10 = 291,
		F11 = 292,
		F12 = 293,
		F13 = 294,
		F14 = 295,
		F15 = 296,
		Numlock = 300,
		CapsLock = 301,
		ScrollLock = 302,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		RightCommand = 309,
		RightApple = 309,
		LeftCommand = 310,
		LeftApple = 310,
		LeftWindows = 311,
		RightWindows = 312,
		AltGr = 313,
		Help = 315,
		Print = 316,
		SysReq = 317,
		Break = 318,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
		Mouse3 = 326,
		Mouse4 = 327,
		Mouse5 = 328,
		Mouse6 = 329
	}
}
