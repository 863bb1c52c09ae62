// Stand-in for 2D Toolkit's tk2dRuntime.TileMap.ColorChannel: a colour per tile of the map (white until set).
using System;
using UnityEngine;

namespace tk2dRuntime.TileMap {
	[Serializable]
	public class ColorChannel {
		[SerializeField] int width;
		[SerializeField] int height;
		[SerializeField] Color[] colors = new Color[0];

		internal ColorChannel(int width, int height) {
			Resize(width, height);
		}

		public Color GetColor(int x, int y) {
			return Grid.Inside(x, y, width, height) && Grid.Fits(colors, width, height) ? colors[y * width + x] : Color.white;
		}

		public void SetColor(int x, int y, Color color) {
			if (!Grid.Inside(x, y, width, height)) return;
			if (!Grid.Fits(colors, width, height)) Resize(width, height);
			colors[y * width + x] = color;
		}

		internal bool HasSize(int w, int h) {
			return width == w && height == h && Grid.Fits(colors, w, h);
		}

		internal void Resize(int w, int h) {
			Grid.Resize(ref colors, ref width, ref height, w, h, Color.white);
		}
	}
}
