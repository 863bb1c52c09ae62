// Stand-in for Rewired's Keyboard controller (input library not available here): key states set through DeviceInput, latched per frame.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Rewired
{
	public class Keyboard : Controller
	{
		internal HashSet<KeyCode> keysDown = new HashSet<KeyCode>();   // as set by DeviceInput
		internal HashSet<KeyCode> keysTapped = new HashSet<KeyCode>(); // went down since the last frame
		internal HashSet<KeyCode> keysCur = new HashSet<KeyCode>();
		internal HashSet<KeyCode> keysPrev = new HashSet<KeyCode>();

		internal Keyboard() : base(ControllerType.Keyboard, 0, "Keyboard", Guid.Empty)
		{
		}

		internal void SetKey(KeyCode key, bool down)
		{
			if (down)
			{
				keysDown.Add(key);
				keysTapped.Add(key);
			}
			else
			{
				keysDown.Remove(key);
			}
		}

		internal override void Latch()
		{
			HashSet<KeyCode> t = keysPrev;
			keysPrev = keysCur;
			keysCur = t;
			keysCur.Clear();
			keysCur.UnionWith(keysDown);
			keysCur.UnionWith(keysTapped);   // a press and release between two frames still counts for one frame
			keysTapped.Clear();
		}

		internal override bool ButtonHeld(ElementMapData d)
		{
			return keysCur.Contains(d.keyCode);
		}

		internal override List<ControllerPollingInfo> NewElements()
		{
			List<ControllerPollingInfo> ret = new List<ControllerPollingInfo>();
			foreach (KeyCode k in keysCur)
				if (!keysPrev.Contains(k))
					ret.Add(new ControllerPollingInfo(this, ElementType.Button, (int)k, k, AxisRange.Full));
			ret.Sort((a, b) => a.elementId.CompareTo(b.elementId));
			return ret;
		}

		// Label of a key: "UpArrow" -> "Up Arrow", "Alpha1" -> "1"
		internal static string KeyName(KeyCode key)
		{
			string s = key.ToString();
			if (s.Length == 6 && s.StartsWith("Alpha"))
				return s.Substring(5);
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (i > 0 && char.IsUpper(s[i]) && char.IsLower(s[i - 1]))
					sb.Append(' ');
				sb.Append(s[i]);
			}
			return sb.ToString();
		}
	}
}
