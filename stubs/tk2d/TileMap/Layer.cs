// Stand-in for 2D Toolkit's tk2dRuntime.TileMap.Layer: one layer of a tile map, a grid of tile ids (-1 = empty).
using System;
using UnityEngine;

namespace tk2dRuntime.TileMap {
	[Serializable]
	public class Layer {
		public int width;
		public int height;
		[SerializeField] int[] tiles = new int[0];

		public Layer() {
		}

		internal Layer(int width, int height) {
			Resize(width, height);
		}

		// Tile id at x, y; -1 when empty or outside the layer.
		public int GetTile(int x, int y) {
			if (x < 0 || y < 0 || x >= width || y >= height || tiles == null || tiles.Length != width * height) return -1;
			return tiles[y * width + x];
		}

		public void SetTile(int x, int y, int tileId) {
			if (x < 0 || y < 0 || x >= width || y >= height) return;
			if (tiles == null || tiles.Length != width * height) Resize(width, height);
			tiles[y * width + x] = tileId;
		}

		internal bool HasSize(int w, int h) {
			return width == w && height == h && tiles != null && tiles.Length == w * h;
		}

		// New size; tiles that fit are kept, the rest is empty.
		internal void Resize(int w, int h) {
			if (w < 0) w = 0;
			if (h < 0) h = 0;
			int[] old = tiles;
			int oldW = width, oldH = height;
			bool oldOk = old != null && old.Length == oldW * oldH;
			tiles = new int[w * h];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
					tiles[y * w + x] = (oldOk && x < oldW && y < oldH) ? old[y * oldW + x] : -1;
			width = w;
			height = h;
		}
	}
}
