// Stand-in for 2D Toolkit's tk2dTextMesh: text, colour and scale kept as set; text bounds estimated from a fixed
// glyph cell (GlyphWidth x LineHeight world units at scale 1).
using UnityEngine;

public class tk2dTextMesh : tk2dDrawable {
	internal const float GlyphWidth = 0.1f;
	internal const float LineHeight = 0.2f;

	[SerializeField] string _text = "";

	public string text {
		get { return _text; }
		set { _text = value ?? ""; }
	}

	// Wrap width in pixels (the game compares it with bounds * 100).
	public int wordWrapWidth {
		get { return 600; }
	}

	// Width = longest line's characters * GlyphWidth, height = lines * LineHeight, both times |scale|.
	public Bounds GetEstimatedMeshBoundsForString(string str) {
		if (str == null) str = "";
		string[] lines = str.Split('\n');
		int longest = 0;
		foreach (string l in lines)
			if (l.Length > longest) longest = l.Length;
		float w = longest * GlyphWidth * Mathf.Abs(_scale.x);
		float h = lines.Length * LineHeight * Mathf.Abs(_scale.y);
		return new Bounds(new Vector3(w, h, 0f));
	}
}
