// Stand-in for 2D Toolkit's tk2dRuntime.TileMap.Layer: one layer of a tile map, a grid of tile ids (-1 = empty);
// also the grid helper that it shares with ColorChannel.
using System;
using UnityEngine;

namespace tk2dRuntime.TileMap {
	[Serializable]
	public class Layer {
		public int width;
		public int height;
		[SerializeField] int[] tiles = new int[0];

		internal Layer(int width, int height) {
			Resize(width, height);
		}

		// Tile id at x, y; -1 when empty or outside the layer.
		public int GetTile(int x, int y) {
			return Grid.Inside(x, y, width, height) && Grid.Fits(tiles, width, height) ? tiles[y * width + x] : -1;
		}

		public void SetTile(int x, int y, int tileId) {
			if (!Grid.Inside(x, y, width, height)) return;
			if (!Grid.Fits(tiles, width, height)) Resize(width, height);
			tiles[y * width + x] = tileId;
		}

		internal bool HasSize(int w, int h) {
			return width == w && height == h && Grid.Fits(tiles, w, h);
		}

		internal void Resize(int w, int h) {
			Grid.Resize(ref tiles, ref width, ref height, w, h, -1);
		}
	}

	// The cells of a w x h grid, row by row.
	internal static class Grid {
		internal static bool Fits<T>(T[] cells, int w, int h) {
			return cells != null && cells.Length == w * h;
		}

		internal static bool Inside(int x, int y, int w, int h) {
			return x >= 0 && y >= 0 && x < w && y < h;
		}

		// New size; cells that fit are kept, the rest are `empty`.
		internal static void Resize<T>(ref T[] cells, ref int w, ref int h, int newW, int newH, T empty) {
			newW = Math.Max(newW, 0);
			newH = Math.Max(newH, 0);
			T[] old = cells;
			bool oldOk = Fits(old, w, h);
			cells = new T[newW * newH];
			for (int y = 0; y < newH; y++)
				for (int x = 0; x < newW; x++)
					cells[y * newW + x] = (oldOk && x < w && y < h) ? old[y * w + x] : empty;
			w = newW;
			h = newH;
		}
	}
}
