// Stand-in for 2D Toolkit's tk2dTileMap: per-layer tile grids (-1 = empty), a colour per tile, tile <-> world
// coordinates, and Build(), which turns the tiles of the collision layer into solid box colliders.
// Tile (x, y) is centred at the map's position + (x, y) * tileSize and covers half a tile around that centre
// (the game centres an object on its tile at map position + tile * 0.4, EnemyRailGun.CenterAtCurrentTile).
using tk2dRuntime.TileMap;
using UnityEngine;

public class tk2dTileMap : MonoBehaviour {
	public int width;
	public int height;

	// The stand-in's own settings of the map (serialized; see Tk2dAssets.AddTileMap):
	[SerializeField] internal int layerCount = 11;          // the game uses layers 0..10
	[SerializeField] internal Vector2 tileSize = new Vector2(0.4f, 0.4f);
	internal const int CollisionLayer = 6;   // TileMapManager's platform layer, the one with collisions (9 is "NoCollision")
	internal const string CollisionChildName = "Collision";

	[SerializeField] Layer[] layers;
	[SerializeField] ColorChannel colorChannel;

	public Layer[] Layers {
		get { EnsureData(); return layers; }
	}

	public ColorChannel ColorChannel {
		get { EnsureData(); return colorChannel; }
	}

	// Layers and colour channel of width x height, created or resized as needed.
	internal void EnsureData() {
		int n = layerCount > 0 ? layerCount : 1;
		if (layers == null || layers.Length != n) {
			Layer[] old = layers;
			layers = new Layer[n];
			for (int i = 0; i < n; i++)
				layers[i] = (old != null && i < old.Length) ? old[i] : null;
		}
		for (int i = 0; i < n; i++) {
			if (layers[i] == null) layers[i] = new Layer(width, height);
			else if (!layers[i].HasSize(width, height)) layers[i].Resize(width, height);
		}
		if (colorChannel == null) colorChannel = new ColorChannel(width, height);
		else if (!colorChannel.HasSize(width, height)) colorChannel.Resize(width, height);
	}

	public void ClearTile(int x, int y, int layer) {
		Layer[] l = Layers;
		if (layer >= 0 && layer < l.Length) l[layer].SetTile(x, y, -1);
	}

	// The tile under a world position; false when it lies outside the map (x, y are set anyway).
	public bool GetTileAtPosition(Vector3 position, out int x, out int y) {
		Vector3 o = transform.position;
		float sx = tileSize.x != 0 ? tileSize.x : 1f;
		float sy = tileSize.y != 0 ? tileSize.y : 1f;
		x = Mathf.FloorToInt((position.x - o.x) / sx + 0.5f);
		y = Mathf.FloorToInt((position.y - o.y) / sy + 0.5f);
		return x >= 0 && y >= 0 && x < width && y < height;
	}

	public int GetTileIdAtPosition(Vector3 position, int layer) {
		int x, y;
		Layer[] l = Layers;
		if (layer < 0 || layer >= l.Length || !GetTileAtPosition(position, out x, out y)) return -1;
		return l[layer].GetTile(x, y);
	}

	// World position of the centre of tile x, y.
	public Vector3 GetTilePosition(int x, int y) {
		Vector3 o = transform.position;
		return new Vector3(o.x + x * tileSize.x, o.y + y * tileSize.y, o.z);
	}

	// Rebuilds the child "Collision" (layer "Ground"): one BoxCollider2D per horizontal run of tiles on the collision layer.
	public void Build() {
		EnsureData();
		Transform old = transform.Find(CollisionChildName);
		if (old != null) DestroyImmediate(old.gameObject);

		GameObject col = new GameObject(CollisionChildName);
		col.transform.parent = transform;
		col.transform.localPosition = Vector3.zero;
		int ground = LayerMask.NameToLayer("Ground");
		col.layer = ground >= 0 ? ground : 0;

		if (CollisionLayer >= layers.Length) return;
		Layer solid = layers[CollisionLayer];
		for (int y = 0; y < height; y++) {
			int x = 0;
			while (x < width) {
				if (solid.GetTile(x, y) == -1) { x++; continue; }
				int start = x;
				while (x < width && solid.GetTile(x, y) != -1) x++;
				int run = x - start;
				BoxCollider2D box = col.AddComponent<BoxCollider2D>();
				box.size = new Vector2(run * tileSize.x, tileSize.y);
				box.offset = new Vector2((start + (run - 1) * 0.5f) * tileSize.x, y * tileSize.y);
			}
		}
	}

	// A map that comes with tiles but without its colliders gets them built once.
	void Awake() {
		EnsureData();
		if (transform.Find(CollisionChildName) == null) Build();
	}
}
