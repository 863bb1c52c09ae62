// Stand-in for UnityEngine's textures (engine not available here): no GPU; a texture keeps its size and
// settings, a Texture2D's pixels are not kept (nothing reads them back), a RenderTexture's Create() always succeeds.
namespace UnityEngine {

	public enum FilterMode {
		Point,
		Bilinear,
		Trilinear
	}

	public enum TextureWrapMode {
		Repeat,
		Clamp
	}

	public enum TextureFormat {
		RGBA32,
		RGBA4444
	}

	public enum RenderTextureFormat {
		ARGB32
	}

	public class Texture : Object {
		[SerializeField] internal int m_Width;
		[SerializeField] internal int m_Height;
		[SerializeField] private FilterMode m_FilterMode = FilterMode.Bilinear;
		[SerializeField] private TextureWrapMode m_WrapMode = TextureWrapMode.Repeat;
		[SerializeField] private int m_AnisoLevel = 1;

		internal Texture() { }

		public virtual int width { get { return m_Width; } }
		public virtual int height { get { return m_Height; } }

		public FilterMode filterMode {
			get { return m_FilterMode; }
			set { m_FilterMode = value; }
		}
		public TextureWrapMode wrapMode {
			get { return m_WrapMode; }
			set { m_WrapMode = value; }
		}
		public int anisoLevel {
			get { return m_AnisoLevel; }
			set { m_AnisoLevel = value; }
		}
	}

	public sealed class Texture2D : Texture {
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) {
			m_Width = System.Math.Max(0, width);
			m_Height = System.Math.Max(0, height);
		}

		public void SetPixel(int x, int y, Color color) {
		}

		// Uploads the pixels: nothing to upload here.
		public void Apply() {
		}
	}

	public sealed class RenderTexture : Texture {
		[SerializeField] private bool m_AutoGenerateMips = true;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) {
			m_Width = System.Math.Max(0, width);
			m_Height = System.Math.Max(0, height);
		}

		public bool autoGenerateMips {
			get { return m_AutoGenerateMips; }
			set { m_AutoGenerateMips = value; }
		}

		public bool Create() {
			return true;
		}
	}
}
