// Stand-in for UnityEngine's textures (engine not available here): no GPU; a texture keeps its size and
// settings, a Texture2D keeps its pixels, a RenderTexture's Create() always succeeds.
namespace UnityEngine {

	public enum FilterMode {
		Point,
		Bilinear,
		Trilinear
	}

	public enum TextureWrapMode {
		Repeat,
		Clamp,
		Mirror,
		MirrorOnce
	}

	public enum TextureFormat {
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		RGBA4444 = 13,
		BGRA32 = 14
	}

	public enum RenderTextureFormat {
		ARGB32,
		Depth,
		ARGBHalf,
		Shadowmap,
		RGB565,
		ARGB4444,
		ARGB1555,
		Default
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
		[SerializeField] private TextureFormat m_Format;
		[SerializeField] internal Color[] pixels;
		internal int applyCount;

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) {
			m_Width = System.Math.Max(0, width);
			m_Height = System.Math.Max(0, height);
			m_Format = textureFormat;
			pixels = new Color[m_Width * m_Height];
		}

		// Pixels outside the texture are ignored (the stand-in does not wrap).
		public void SetPixel(int x, int y, Color color) {
			if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) {
				pixels[y * m_Width + x] = color;
			}
		}

		// Uploads the pixels: here it only counts the uploads.
		public void Apply() {
			applyCount++;
		}
	}

	public sealed class RenderTexture : Texture {
		[SerializeField] private int m_Depth;
		[SerializeField] private RenderTextureFormat m_Format;
		[SerializeField] private bool m_AutoGenerateMips = true;
		internal bool created;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) {
			m_Width = System.Math.Max(0, width);
			m_Height = System.Math.Max(0, height);
			m_Depth = depth;
			m_Format = format;
		}

		public bool autoGenerateMips {
			get { return m_AutoGenerateMips; }
			set { m_AutoGenerateMips = value; }
		}

		public bool Create() {
			created = true;
			return true;
		}
	}
}
