// Stand-in for the game engine (UnityEngine): keyboard, mouse and touch input, fed by the host (keys and text typed on the console).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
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
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
		Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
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
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260,
		Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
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
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289,
		F9 = 290, F10 = 291, F11 = 292, F12 = 293, F13 = 294, F14 = 295, F15 = 296,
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
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>
	/// Input as the scripts read it each frame. The host feeds it between frames (from any thread):
	/// PressKey (down for one frame, up the next), SetKey (held), FeedText (Input.inputString of the
	/// next frame), SetMousePosition, SetMouseButton / ClickMouse, SetScroll, SetAxis, SetTouch / EndTouch.
	/// </summary>
	public sealed class Input
	{
		static readonly object s_Lock = new object();
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		static readonly List<KeyValuePair<KeyCode, bool>> s_PendingKeys = new List<KeyValuePair<KeyCode, bool>>();
		static readonly Dictionary<string, float> s_AxisOverride = new Dictionary<string, float>();
		static string s_PendingText = "";
		static Vector3 s_PendingMouse;
		static float s_PendingScroll;
		static Vector3 s_Mouse;
		static Vector3 s_MouseDelta;
		static float s_Scroll;

		// Fingers on the screen, fed by the host: a new one begins, a moved one moves, a lifted one
		// ends (for one frame) and is gone.
		sealed class Finger
		{
			public Vector2 position;
			public Vector2 next;
			public bool began = true;
			public bool lifted;
		}

		static readonly SortedDictionary<int, Finger> s_Fingers = new SortedDictionary<int, Finger>();
		static readonly List<Touch> s_Touches = new List<Touch>();

		// ---- read by the scripts ----

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static Vector3 mousePosition { get { return s_Mouse; } }
		public static string inputString { get; private set; } = "";
		public static bool anyKey { get { return s_Held.Count > 0; } }
		public static bool anyKeyDown { get { return s_Down.Count > 0; } }

		/// <summary>The engine's default virtual buttons.</summary>
		static KeyCode[] ButtonKeys(string buttonName)
		{
			switch (buttonName)
			{
				case "Fire1": return new[] { KeyCode.LeftControl, KeyCode.Mouse0 };
				case "Fire2": return new[] { KeyCode.LeftAlt, KeyCode.Mouse1 };
				case "Fire3": return new[] { KeyCode.LeftCommand, KeyCode.Mouse2 };
				case "Jump": return new[] { KeyCode.Space };
				case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space };
				case "Cancel": return new[] { KeyCode.Escape };
				default: throw new ArgumentException("Input Button " + buttonName + " is not setup.");
			}
		}

		public static bool GetButton(string buttonName) { return Array.Exists(ButtonKeys(buttonName), GetKey); }

		/// <summary>Horizontal/Vertical from the arrow keys and WASD (-1, 0 or 1); Mouse X/Y from the mouse movement; Mouse ScrollWheel from SetScroll.</summary>
		public static float GetAxis(string axisName)
		{
			lock (s_Lock)
			{
				float v;
				if (s_AxisOverride.TryGetValue(axisName, out v)) return v;
			}
			switch (axisName)
			{
				case "Horizontal":
					return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
				case "Vertical":
					return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
				case "Mouse X": return s_MouseDelta.x * 0.1f;
				case "Mouse Y": return s_MouseDelta.y * 0.1f;
				case "Mouse ScrollWheel": return s_Scroll;
				default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
			}
		}

		public static bool touchSupported { get { return false; } }
		public static int touchCount { get { return s_Touches.Count; } }
		public static Touch[] touches { get { return s_Touches.ToArray(); } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_Touches.Count) throw new ArgumentException("Index out of bounds.");
			return s_Touches[index];
		}

		// ---- fed by the host ----

		/// <summary>The key goes down in the next frame and up in the frame after.</summary>
		public static void PressKey(KeyCode key)
		{
			lock (s_Lock)
			{
				s_PendingKeys.Add(new KeyValuePair<KeyCode, bool>(key, true));
				s_PendingKeys.Add(new KeyValuePair<KeyCode, bool>(key, false));
			}
		}

		/// <summary>Holds the key down (or lets it go) from the next frame on.</summary>
		public static void SetKey(KeyCode key, bool held)
		{
			lock (s_Lock) s_PendingKeys.Add(new KeyValuePair<KeyCode, bool>(key, held));
		}

		/// <summary>
		/// Text typed: Input.inputString of the next frame ('\b' backspace, '\n' return), and, as
		/// on a keyboard, each character's key pressed (letters, digits, space, return, backspace, tab, escape).
		/// </summary>
		public static void FeedText(string text)
		{
			lock (s_Lock) s_PendingText += text;
			foreach (char ch in text)
			{
				char c = char.ToLowerInvariant(ch);
				KeyCode key = KeyCode.None;
				if (c >= 'a' && c <= 'z') key = KeyCode.A + (c - 'a');
				else if (c >= '0' && c <= '9') key = KeyCode.Alpha0 + (c - '0');
				else if (c == ' ') key = KeyCode.Space;
				else if (c == '\n') key = KeyCode.Return;
				else if (c == '\b') key = KeyCode.Backspace;
				else if (c == '\t') key = KeyCode.Tab;
				else if (c == '\x1b') key = KeyCode.Escape;
				if (key != KeyCode.None) PressKey(key);
			}
		}

		public static void SetMousePosition(Vector3 position)
		{
			lock (s_Lock) s_PendingMouse = position;
		}

		/// <summary>Puts the finger down at the screen point (bottom-left origin), or moves it there, from the next frame on.</summary>
		public static void SetTouch(int fingerId, Vector2 position)
		{
			lock (s_Lock)
			{
				Finger f;
				if (!s_Fingers.TryGetValue(fingerId, out f) || f.lifted) s_Fingers[fingerId] = f = new Finger { position = position };
				f.next = position;
			}
		}

		/// <summary>Lifts the finger: its touch ends in the next frame.</summary>
		public static void EndTouch(int fingerId)
		{
			lock (s_Lock)
			{
				Finger f;
				if (s_Fingers.TryGetValue(fingerId, out f)) f.lifted = true;
			}
		}

		/// <summary>True while a key or button change fed is still to reach the scripts (a press's release comes the frame after it).</summary>
		public static bool KeysPending { get { lock (s_Lock) return s_PendingKeys.Count > 0; } }

		public static void SetMouseButton(int button, bool held) { SetKey(KeyCode.Mouse0 + button, held); }
		public static void ClickMouse(int button) { PressKey(KeyCode.Mouse0 + button); }
		public static void SetScroll(float amount) { lock (s_Lock) s_PendingScroll += amount; }

		/// <summary>Sets an axis to a fixed value (null clears it).</summary>
		public static void SetAxis(string axisName, float? value)
		{
			lock (s_Lock)
			{
				if (value.HasValue) s_AxisOverride[axisName] = value.Value;
				else s_AxisOverride.Remove(axisName);
			}
		}

		// ---- the player loop's ----

		internal static void BeginFrame()
		{
			lock (s_Lock)
			{
				s_Down.Clear();
				s_Up.Clear();
				int i = 0;
				HashSet<KeyCode> touched = new HashSet<KeyCode>();
				for (; i < s_PendingKeys.Count; i++)
				{
					KeyValuePair<KeyCode, bool> p = s_PendingKeys[i];
					// A key that changed once this frame waits for the next frame to change again.
					if (touched.Contains(p.Key)) break;
					touched.Add(p.Key);
					if (p.Value)
					{
						if (s_Held.Add(p.Key)) s_Down.Add(p.Key);
					}
					else if (s_Held.Remove(p.Key))
					{
						s_Up.Add(p.Key);
					}
				}
				s_PendingKeys.RemoveRange(0, i);
				inputString = s_PendingText;
				s_PendingText = "";
				s_MouseDelta = s_PendingMouse - s_Mouse;
				s_Mouse = s_PendingMouse;
				s_Scroll = s_PendingScroll;
				s_PendingScroll = 0f;
				s_Touches.Clear();
				List<int> gone = new List<int>();
				foreach (KeyValuePair<int, Finger> p in s_Fingers)
				{
					Finger f = p.Value;
					TouchPhase phase = f.began ? TouchPhase.Began : f.lifted ? TouchPhase.Ended : f.next != f.position ? TouchPhase.Moved : TouchPhase.Stationary;
					if (phase == TouchPhase.Ended) gone.Add(p.Key);
					f.began = false;
					f.position = f.next;
					s_Touches.Add(new Touch { fingerId = p.Key, position = f.position, phase = phase, tapCount = 1, deltaTime = Time.deltaTime });
				}
				foreach (int id in gone) s_Fingers.Remove(id);
			}
		}

		internal static void Reset()
		{
			lock (s_Lock)
			{
				s_Held.Clear();
				s_Down.Clear();
				s_Up.Clear();
				s_PendingKeys.Clear();
				s_AxisOverride.Clear();
				s_PendingText = "";
				inputString = "";
				s_PendingMouse = s_Mouse = s_MouseDelta = Vector3.zero;
				s_Scroll = s_PendingScroll = 0f;
				s_Fingers.Clear();
				s_Touches.Clear();
			}
		}
	}
}
