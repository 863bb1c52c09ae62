/*
 * Draws a fog-of-war overlay: a mesh texture is filled with fog over the map area, and transparent
 * circles are cut where tiles are revealed. Two per-tile grids drive this: eraserMap marks
 * revealed tiles and drawMap marks tiles whose hole is painted, so a tile is painted at most once
 * until drawAllFog resets them. createFogTexture and createEraser must both run before
 * setFogWithPlayer. Pixel changes reach the GPU only when renderEraserTiled, or drawAllFog with
 * apply set, calls Apply.
 */
using UnityEngine;
public class FogOfWar : MonoBehaviour
{
	private bool[] eraserMap;

	private bool[] drawMap;

	private int widthTextureFog;

	private int heightTextureFog;

	private Texture2D textureFog;

	private MeshRenderer fogOfWarMesh;

	private int eraserWidth;

	private int eraserHeight;

	private Color colorFogIn;

	private Color colorFogOut;

	private Vector2 posInTexture;

	private int radiusIn2;

	private int radiusOut2;

	public Color colorFog;

	public int radiusIn = 22;

	public int radiusOut = 26;

	public MapManager mapMan;

	public Vector2 sizeTilePant;

	private Vector2 sizeTilePant_2;

	private void Awake()
	{
		this.fogOfWarMesh = base.GetComponent<MeshRenderer>();
		// Both colors keep the fog tint; the inner one is fully transparent and the outer one half
		// transparent.
		this.colorFogIn = new Color(this.colorFog.r, this.colorFog.g, this.colorFog.b, 0f);
		this.colorFogOut = new Color(this.colorFog.r, this.colorFog.g, this.colorFog.b, 0.5f);
		this.sizeTilePant_2 = this.sizeTilePant / 2f;
	}

	public void createFogTexture()
	{
		if (this.fogOfWarMesh)
		{
			// The texture size is the mesh's world size in pixels, rounded up; e.g. 12.34 m at 10
			// px/m gives 124 pixels.
			this.textureFog = new Texture2D(Mathf.CeilToInt(this.fogOfWarMesh.bounds.size.x * this.mapMan.pixelsPerMeter), Mathf.CeilToInt(this.fogOfWarMesh.bounds.size.y * this.mapMan.pixelsPerMeter), TextureFormat.RGBA4444, false);
			this.textureFog.filterMode = FilterMode.Point;
			this.fogOfWarMesh.material.mainTexture = this.textureFog;
		}
		// The start mark's pixel position, measured from the texture center; e.g. width 200, mark
		// x -5 m and 10 px/m give 100 - 50 = 50.
		this.posInTexture = new Vector2(this.textureFog.width / 2 + this.mapMan.initMark.localPosition.x * this.mapMan.pixelsPerMeter, this.textureFog.height / 2 + this.mapMan.initMark.localPosition.y * this.mapMan.pixelsPerMeter);
		this.radiusIn2 = this.radiusIn * this.radiusIn;
		this.radiusOut2 = this.radiusOut * this.radiusOut;
		this.drawAllFog(false);
	}

	public void createEraser(bool[] fogofwar)
	{
		if (this.mapMan)
		{
			// The grid size is the map extent in pixels divided by the tile size, rounded up; e.g.
			// 100 px over 32 px tiles is 3.125, which gives 4 columns.
			this.eraserWidth = Mathf.CeilToInt((this.mapMan.finiMark.localPosition.x - this.mapMan.initMark.localPosition.x) * this.mapMan.pixelsPerMeter / this.sizeTilePant.x);
			this.eraserHeight = Mathf.CeilToInt((this.mapMan.finiMark.localPosition.y - this.mapMan.initMark.localPosition.y) * this.mapMan.pixelsPerMeter / this.sizeTilePant.y);
			if (this.eraserWidth > 0 && this.eraserHeight > 0)
			{
				// The caller's array is kept, not copied, so reveals and resets also change it.
				// Its length must cover eraserWidth × eraserHeight.
				this.eraserMap = fogofwar;
				this.drawMap = new bool[this.eraserWidth * this.eraserHeight];
			}
			this.renderEraserTiled(2);
		}
	}

	public void setFogWithPlayer(Vector2 posCamInTextureMap)
	{
		int centerTileX = Mathf.FloorToInt(posCamInTextureMap.x * this.mapMan.pixelsPerMeter / this.sizeTilePant.x);
		int centerTileY = Mathf.FloorToInt(posCamInTextureMap.y * this.mapMan.pixelsPerMeter / this.sizeTilePant.y);
		// Visits a block 5 tiles wide and 3 tall around the position. Indices past the grid edge
		// are clamped, so an edge tile may be visited more than once.
		for (int i = -1; i < 2; i++)
		{
			int tileY = centerTileY + i;
			for (int j = -2; j < 3; j++)
			{
				int tileX = centerTileX + j;
				if (tileX < 0)
				{
					tileX = 0;
				}
				else if (tileX > this.eraserWidth - 1)
				{
					tileX = this.eraserWidth - 1;
				}
				if (tileY < 0)
				{
					tileY = 0;
				}
				else if (tileY > this.eraserHeight - 1)
				{
					tileY = this.eraserHeight - 1;
				}
				int tileIndex = tileY * this.eraserWidth + tileX;
				// Only tiles that are neither revealed nor painted get a hole here. Tiles already
				// revealed but not yet painted are left for renderEraserTiled.
				if (!this.eraserMap[tileIndex] && !this.drawMap[tileIndex])
				{
					// The hole is centered on the tile; e.g. tile 2 with 16 px tiles and
					// posInTexture.x 50 gives 2·16 + 8 + 50 = 90.
					this.eraserCircleTexture(this.textureFog, (int)((float)tileX * this.sizeTilePant.x + this.sizeTilePant_2.x + this.posInTexture.x), (int)((float)tileY * this.sizeTilePant.y + this.sizeTilePant_2.y + this.posInTexture.y), this.radiusIn2, this.radiusOut2, this.colorFogIn, this.colorFogOut);
					this.drawMap[tileIndex] = true;
				}
				this.eraserMap[tileIndex] = true;
			}
		}
	}

	public void renderEraserTiled(int increment = 1)
	{
		if (this.eraserMap != null && this.drawMap != null && this.textureFog != null)
		{
			for (int i = 0; i < this.eraserHeight; i++)
			{
				// increment skips columns; 2 visits columns 0, 2, 4 and so on.
				for (int j = 0; j < this.eraserWidth; j += increment)
				{
					int tileIndex = i * this.eraserWidth + j;
					if (this.eraserMap[tileIndex] && !this.drawMap[tileIndex])
					{
						this.eraserCircleTexture(this.textureFog, (int)((float)j * this.sizeTilePant.x + this.sizeTilePant_2.x + this.posInTexture.x), (int)((float)i * this.sizeTilePant.y + this.sizeTilePant_2.y + this.posInTexture.y), this.radiusIn2, this.radiusOut2, this.colorFogIn, this.colorFogOut);
						this.drawMap[tileIndex] = true;
					}
				}
			}
			// A single Apply after the whole pass uploads all the new holes together.
			this.textureFog.Apply();
		}
	}

	private void eraserCircleTexture(Texture2D texture2D, int originX, int originY, int radiusIn2, int radiusOut2, Color colorIn, Color colorOut)
	{
		// Scans a square of side 2·radiusOut + 1 and clears each pixel inside the radiusOut
		// circle; e.g. radiusOut 26 gives a 53 × 53 square, with each pixel tested against 676.
		for (int i = -this.radiusOut; i <= this.radiusOut; i++)
		{
			int distY2 = i * i;
			for (int j = -this.radiusOut; j <= this.radiusOut; j++)
			{
				if (j * j + distY2 <= radiusOut2)
				{
					texture2D.SetPixel(originX + j, originY + i, colorIn);
				}
			}
		}
	}

	private void eraserCircleTexture32(Color32[] pixels, int originX, int originY, int radiusIn2, int radiusOut2, Color colorIn, Color colorOut)
	{
		for (int i = -this.radiusOut; i <= this.radiusOut; i++)
		{
			int distY2 = i * i;
			for (int j = -this.radiusOut; j <= this.radiusOut; j++)
			{
				int distX2 = j * j;
				// Pixels inside radiusIn become colorIn. Pixels in the ring out to radiusOut
				// become colorOut only where they are not already fully transparent. The array is
				// row-major, using the width of textureFog.
				if (distX2 + distY2 <= radiusOut2)
				{
					if (distX2 + distY2 <= radiusIn2)
					{
						pixels[originX + j + (originY + i) * this.textureFog.width] = colorIn;
					}
					else if (pixels[originX + j + (originY + i) * this.textureFog.width].a != 0f)
					{
						pixels[originX + j + (originY + i) * this.textureFog.width] = colorOut;
					}
				}
			}
		}
	}

	private void fillFogRectangle(Texture2D texture2D, Rect rect, Color color)
	{
		for (int i = 0; i < rect.height; i++)
		{
			for (int j = 0; j < rect.width; j++)
			{
				texture2D.SetPixel((int)rect.x + j, (int)rect.y + i, color);
			}
		}
	}

	public void drawAllFog(bool apply = true)
	{
		if (this.textureFog != null && this.mapMan != null)
		{
			// The whole texture is first cleared to transparent. Then only the area between the
			// map's start and end marks is filled with colorFog.
			this.fillFogRectangle(this.textureFog, new Rect(0f, 0f, (float)this.textureFog.width, (float)this.textureFog.height), new Color(0f, 0f, 0f, 0f));
			Vector2 initPosInTexture = new Vector2(this.textureFog.width / 2 + this.mapMan.initMark.localPosition.x * this.mapMan.pixelsPerMeter, this.textureFog.height / 2 + this.mapMan.initMark.localPosition.y * this.mapMan.pixelsPerMeter);
			this.widthTextureFog = (int)((this.mapMan.finiMark.localPosition.x - this.mapMan.initMark.localPosition.x) * this.mapMan.pixelsPerMeter);
			this.heightTextureFog = (int)((this.mapMan.finiMark.localPosition.y - this.mapMan.initMark.localPosition.y) * this.mapMan.pixelsPerMeter);
			this.fillFogRectangle(this.textureFog, new Rect(initPosInTexture.x, initPosInTexture.y, (float)this.widthTextureFog, (float)this.heightTextureFog), this.colorFog);
			if (apply)
			{
				this.textureFog.Apply();
			}
		}
		// The grids are reset even when there is no texture. drawMap is created together with
		// eraserMap in createEraser.
		if (this.eraserMap != null)
		{
			for (int i = 0; i < this.eraserWidth * this.eraserHeight; i++)
			{
				this.eraserMap[i] = false;
				this.drawMap[i] = false;
			}
		}
	}

	public void eraseAllFog()
	{
		// Only the reveal grid changes here; the next renderEraserTiled paints the holes.
		if (this.eraserMap != null)
		{
			for (int i = 0; i < this.eraserWidth * this.eraserHeight; i++)
			{
				this.eraserMap[i] = true;
			}
		}
	}
}
