// Stand-in for UnityEngine's Input and KeyCode (engine not available here): no keyboard; keys are pressed
// and released by the host or a test through InputDevice, and a press shows as "down" during the first
// frame after it (latched when the frame starts).
using System;
using System.Collections.Generic;

namespace UnityEngine {

	// A keyboard-and-mouse set; F1..F15 follow each other, as the game compares ranges of them.
	public enum KeyCode {
		None,
		Backspace, Tab, Return, Escape, Space, Pause,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		Insert, Delete, Home, End, PageUp, PageDown,
		LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
		Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
		Comma, Period, Minus, Equals, Slash, Semicolon, Quote, LeftBracket, RightBracket, Backslash, BackQuote,
		Mouse0, Mouse1, Mouse2
	}

	public static class Input {
		// True during the frame in which any key went down.
		public static bool anyKeyDown { get { return InputDevice.AnyDown; } }

		// name as Unity spells it: "a", "1", "f1", "space", "return", "escape", "up", "left shift", "[1]"...
		public static bool GetKeyDown(string name) {
			return InputDevice.WentDown(InputDevice.Normalize(name));
		}
	}

	// The stand-in's own keyboard device: the host or a test presses and releases keys by name (Unity's key
	// names, or KeyCode names such as "Return" or "Alpha1"). Each Press counts as one key-down, seen by
	// Input during the next frame.
	public static class InputDevice {
		private static readonly HashSet<string> held = new HashSet<string>();
		private static readonly HashSet<string> pending = new HashSet<string>();
		private static readonly HashSet<string> down = new HashSet<string>();

		static InputDevice() {
			EngineLoop.FrameStarting += Latch;
			EngineLoop.Resetting += Clear;
		}

		public static void Press(string key) {
			key = Normalize(key);
			held.Add(key);
			pending.Add(key);
		}

		public static void Release(string key) {
			held.Remove(Normalize(key));
		}

		internal static bool AnyDown { get { return down.Count > 0; } }

		internal static bool WentDown(string normalizedKey) {
			return down.Contains(normalizedKey);
		}

		internal static bool IsHeld(string key) {
			return held.Contains(Normalize(key));
		}

		// The keys that went down this frame (Unity's names).
		internal static IEnumerable<string> KeysDown { get { return down; } }

		private static void Latch() {
			down.Clear();
			down.UnionWith(pending);
			pending.Clear();
		}

		private static void Clear() {
			held.Clear();
			pending.Clear();
			down.Clear();
		}

		internal static string Normalize(string key) {
			if (key == null) {
				return "";
			}
			string trimmed = key.Trim();
			KeyCode code;
			if (trimmed.Length > 1 && !char.IsDigit(trimmed[0]) && Enum.TryParse(trimmed, true, out code)) {
				return KeyName(code);
			}
			return trimmed.ToLowerInvariant();
		}

		internal static bool TryKeyCode(string key, out KeyCode code) {
			string name = Normalize(key);
			foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) {
				if (k != KeyCode.None && KeyName(k) == name) {
					code = k;
					return true;
				}
			}
			code = KeyCode.None;
			return false;
		}

		// Unity's name of a key, as Input.GetKeyDown(string) takes it.
		internal static string KeyName(KeyCode code) {
			if (code >= KeyCode.Alpha0 && code <= KeyCode.Alpha9) {
				return ((int)(code - KeyCode.Alpha0)).ToString();
			}
			if (code >= KeyCode.A && code <= KeyCode.Z) {
				return ((char)('a' + (code - KeyCode.A))).ToString();
			}
			if (code >= KeyCode.F1 && code <= KeyCode.F15) {
				return "f" + (1 + (code - KeyCode.F1));
			}
			if (code >= KeyCode.Keypad0 && code <= KeyCode.Keypad9) {
				return "[" + (code - KeyCode.Keypad0) + "]";
			}
			if (code >= KeyCode.Mouse0 && code <= KeyCode.Mouse2) {
				return "mouse " + (code - KeyCode.Mouse0);
			}
			switch (code) {
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.RightArrow: return "right";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.PageUp: return "page up";
				case KeyCode.PageDown: return "page down";
				case KeyCode.LeftShift: return "left shift";
				case KeyCode.RightShift: return "right shift";
				case KeyCode.LeftControl: return "left ctrl";
				case KeyCode.RightControl: return "right ctrl";
				case KeyCode.LeftAlt: return "left alt";
				case KeyCode.RightAlt: return "right alt";
				case KeyCode.KeypadPeriod: return "[.]";
				case KeyCode.KeypadDivide: return "[/]";
				case KeyCode.KeypadMultiply: return "[*]";
				case KeyCode.KeypadMinus: return "[-]";
				case KeyCode.KeypadPlus: return "[+]";
				case KeyCode.KeypadEnter: return "enter";
				case KeyCode.Comma: return ",";
				case KeyCode.Period: return ".";
				case KeyCode.Minus: return "-";
				case KeyCode.Equals: return "=";
				case KeyCode.Slash: return "/";
				case KeyCode.Semicolon: return ";";
				case KeyCode.Quote: return "'";
				case KeyCode.LeftBracket: return "[";
				case KeyCode.RightBracket: return "]";
				case KeyCode.Backslash: return "\\";
				case KeyCode.BackQuote: return "`";
				case KeyCode.None: return "";
				default: return code.ToString().ToLowerInvariant();
			}
		}
	}
}
