/*
 * Looks up the label and sprite name to show for a joystick element or a keyboard key, using lists
 * set up on a prefab. The static accessor loads that prefab from Resources on first use and keeps
 * it across scene loads. It then runs Initialize once, which parses each controller's GUID text
 * into a Guid. Joystick lookups compare against those parsed values, so they only match after that
 * step. Keyboard lookups always return an entry, built from the KeyCode itself when the key has no
 * entry.
 */
using UnityEngine;

public class ControllerGlyphs : MonoBehaviour 
{
	public ControllerEntry[] controllers;
	public KeyEntry[] keys;

	/// <summary>
	/// Static, so the GUID conversion runs at most once per run, however many times Initialize is
	/// called.
	/// </summary>
	static bool initialized = false;

	static ControllerGlyphs _instance;
	public static ControllerGlyphs instance
	{
		get
		{
			if (_instance == null) 
			{
				GameObject _obj = Resources.Load("Controller Glyphs") as GameObject;
				// _instance is assigned before Initialize runs, so the instance checks inside
				// ConvertGuidStrings see this object instead of re-entering this branch.
				_instance = _obj.GetComponent<ControllerGlyphs>();
				DontDestroyOnLoad(_obj);
				_instance.Initialize();
			}

			return _instance;
		}
	}

	public void Initialize()
	{
		if(initialized)
			return;
		
		initialized = true;
		ConvertGuidStrings();
	}

	void ConvertGuidStrings()
	{
		if(instance == null || instance.controllers == null)
		{
			Debug.LogError("ControllerGlyphs : No hay lista de joysticks.");
			return;
		}

		foreach(ControllerEntry entry in controllers)
		{
			// The Guid constructor throws on text that is not a valid GUID, which ends the loop
			// and leaves later entries unconverted.
			entry.guid = new System.Guid(entry.guidStr);
		}
	}

	public GlyphInfo GetJoystickGlyphInfo(System.Guid joystickGuid, int elementId)
	{
		if(instance == null || instance.controllers == null)
		{
			Debug.LogError("ControllerGlyphs : No hay lista de joysticks.");
			return null;
		}

		// The first controller with a matching GUID decides the result. No match, or a match
		// without that element, yields null.
		for(int i = 0; i < instance.controllers.Length; i++)
		{
			if(instance.controllers[i].guid == joystickGuid)
			{
				return instance.controllers[i].GetGlyphData(elementId);
			}
		}

		return null;
	}

	public GlyphInfo GetKeyboardGlyphInfo(KeyCode keyCode)
	{
		GlyphInfo info = new GlyphInfo();

		foreach(KeyEntry key in keys)
		{
			if(key.keyCode == keyCode)
			{
				info.name = key.name;
				info.spriteName = key.spriteName;
				// elementId carries the numeric KeyCode value, so keyboard results have the same
				// shape as joystick ones.
				info.elementId = (int)key.keyCode;

				return info;
			}
		}

		// Fallback for keys without an entry: the enum name is the label, and the sprite name is
		// the literal text "null", not a null reference.
		info.name = keyCode.ToString();
		info.spriteName = "null";
		info.elementId = (int)keyCode;

		return info;
	}


	[System.Serializable]
	public class ControllerEntry
	{
		public string name;

		public string guidStr;
		public System.Guid guid;

		public GlyphInfo[] glyphs;

		public GlyphInfo GetGlyphData(int elementId)
		{
			if(glyphs == null)
			{
				return null;
			}

			for(int i = 0; i < glyphs.Length; i++)
			{
				// Null slots in the serialized array are skipped. When an element id appears
				// twice, the first entry wins.
				if(glyphs[i] != null && glyphs[i].elementId == elementId)
				{
					return glyphs[i];
				}
			}

			return null;
		}
	}

	[System.Serializable]
	public class KeyEntry
	{
		public string name;
		public KeyCode keyCode;

		public string spriteName;
	}

	[System.Serializable]
	public class GlyphInfo
	{
		public string name;

		public int elementId;

		public string spriteName;
	}
}
