// Stand-in for 2D Toolkit's tk2dRuntime.TileMap.ColorChannel: a colour per tile of the map (white until set).
using System;
using UnityEngine;

namespace tk2dRuntime.TileMap {
	[Serializable]
	public class ColorChannel {
		[SerializeField] int width;
		[SerializeField] int height;
		[SerializeField] Color[] colors = new Color[0];

		public ColorChannel() {
		}

		public Color GetColor(int x, int y) {
			if (x < 0 || y < 0 || x >= width || y >= height || colors == null || colors.Length != width * height) return Color.white;
			return colors[y * width + x];
		}

		public void SetColor(int x, int y, Color color) {
			if (x < 0 || y < 0 || x >= width || y >= height) return;
			if (colors == null || colors.Length != width * height) Resize(width, height);
			colors[y * width + x] = color;
		}

		internal bool HasSize(int w, int h) {
			return width == w && height == h && colors != null && colors.Length == w * h;
		}

		internal void Resize(int w, int h) {
			if (w < 0) w = 0;
			if (h < 0) h = 0;
			Color[] old = colors;
			int oldW = width, oldH = height;
			bool oldOk = old != null && old.Length == oldW * oldH;
			colors = new Color[w * h];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
					colors[y * w + x] = (oldOk && x < oldW && y < oldH) ? old[y * oldW + x] : Color.white;
			width = w;
			height = h;
		}
	}
}
