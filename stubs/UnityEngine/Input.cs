// Stand-in for UnityEngine's Input and KeyCode (engine not available here): no keyboard; keys are pressed
// by the host or a test through InputDevice, and a press shows as "down" during the first frame after it
// (latched when the frame starts).
using System;
using System.Collections.Generic;

namespace UnityEngine {

	// A plain keyboard: the keys the game names, and those the host and tests press by name (GameHost parses KeyCode
	// names). F1..F15 follow each other, as the game compares ranges of them.
	public enum KeyCode {
		None,
		Backspace, Return, Escape, Space,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		UpArrow, DownArrow, RightArrow, LeftArrow
	}

	public static class Input {
		// True during the frame in which any key went down.
		public static bool anyKeyDown { get { return InputDevice.AnyDown; } }

		// name as Unity spells it: "a", "1", "f1", "space", "return", "escape", "up", "left shift", "[1]"...
		public static bool GetKeyDown(string name) {
			return InputDevice.WentDown(InputDevice.Normalize(name));
		}
	}

	// The stand-in's own keyboard device: the host or a test presses keys by name (Unity's key names, or KeyCode
	// names such as "Return" or "Alpha1"). Each Press counts as one key-down, seen by Input during the next frame.
	public static class InputDevice {
		private static readonly HashSet<string> pending = new HashSet<string>();
		private static readonly HashSet<string> down = new HashSet<string>();

		static InputDevice() {
			EngineLoop.FrameStarting += Latch;
			EngineLoop.Resetting += Clear;
		}

		public static void Press(string key) {
			pending.Add(Normalize(key));
		}

		// Input only reports key-downs, so letting a key go changes nothing here.
		public static void Release(string key) {
		}

		internal static bool AnyDown { get { return down.Count > 0; } }

		internal static bool WentDown(string normalizedKey) {
			return down.Contains(normalizedKey);
		}

		private static void Latch() {
			down.Clear();
			down.UnionWith(pending);
			pending.Clear();
		}

		private static void Clear() {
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

		// Unity's name of a key, as Input.GetKeyDown(string) takes it: "1", "a", "f1", "up", "return"...
		static string KeyName(KeyCode code) {
			if (code >= KeyCode.Alpha0 && code <= KeyCode.Alpha9) {
				return ((int)(code - KeyCode.Alpha0)).ToString();
			}
			switch (code) {
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.RightArrow: return "right";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.None: return "";
				default: return code.ToString().ToLowerInvariant();
			}
		}
	}
}
