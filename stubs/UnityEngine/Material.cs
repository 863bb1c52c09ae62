// Stand-in for UnityEngine's Material and Shader (engine not available here): no shading; a material keeps
// the values set on it by property name, a shader is just its name.
using System.Collections.Generic;

namespace UnityEngine {

	/// <summary>
	/// Shader.Find keeps one Shader per name until EngineLoop resets, and a Material stores its
	/// values by property name.
	/// </summary>
	public sealed class Shader : Object {
		private static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();

		static Shader() {
			EngineLoop.Resetting += () => byName.Clear();
		}

		internal Shader() { }

		// The shader of that name (one per name).
		public static Shader Find(string name) {
			Shader shader;
			if (!byName.TryGetValue(name, out shader) || !shader) {
				// Any unknown name gets a new shader here; Unity's Shader.Find returns null for a
				// shader it does not have.
				shader = new Shader();
				shader.name = name;
				byName[name] = shader;
			}
			return shader;
		}
	}

	public class Material : Object {
		internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
		internal readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		private Shader m_Shader;

		internal Material(Shader shader) {
			m_Shader = shader;
			name = shader ? shader.name : "";
		}

		public Shader shader {
			get { return m_Shader; }
			set { m_Shader = value; }
		}

		// "_Color"
		public Color color {
			get {
				Color c;
				return colors.TryGetValue("_Color", out c) ? c : Color.white;
			}
			set { colors["_Color"] = value; }
		}

		// "_MainTex"
		public Texture mainTexture {
			get {
				Texture t;
				return textures.TryGetValue("_MainTex", out t) ? t : null;
			}
			set { textures["_MainTex"] = value; }
		}

		public Vector2 mainTextureOffset {
			get {
				Vector2 v;
				return textureOffsets.TryGetValue("_MainTex", out v) ? v : Vector2.zero;
			}
			set { textureOffsets["_MainTex"] = value; }
		}

		public void SetFloat(string name, float value) {
			floats[name] = value;
		}

		public void SetColor(string name, Color value) {
			colors[name] = value;
		}

		public void SetTextureOffset(string name, Vector2 value) {
			textureOffsets[name] = value;
		}
	}
}
