/*
 * Runs a layered tk2d tile map. At runtime it answers position queries (slope, rail piece, fluid,
 * tile colour, zone) by mapping tile IDs on fixed layer indices to enums and to a per-fluid
 * property table, and it reveals hidden areas by clearing flagged tiles. A second set of public
 * methods rewrites the map data. FindLimits pairs start and end marker tiles on layer 10 into
 * rectangular zones and outlines them. Automapping clears earlier decoration, normalises rock
 * fill, then adds borders, plants, grass and flies in a fixed order. Layer roles are fixed by
 * index: 1 to 4 background, 4 rails, 5 fluids, 6 to 9 platforms and 10 zone markers; FindLimits,
 * Automapping, AutomapPlaceSlopes and the rock-fill methods re-fetch the tk2dTileMap component and
 * finish with Build.
 */
using UnityEngine;

public class TileMapManager : MonoBehaviour 
{
	#region ENUMERADOR
	/// <summary>
	/// Side of a source tile that a border is requested for; GetAutoBorder uses it to choose the
	/// border ID that sits on that side.
	/// </summary>
	private enum eBorderPosition { UP = 0, DOWN = 1, LEFT = 2, RIGHT = 3 };
	/// <summary>
	/// Rail piece shapes returned by GetRailTileAtPosition for layer-4 tile IDs 204 to 213; NONE
	/// covers empty cells and every other ID.
	/// </summary>
	public enum eRailTile { 
        NONE = 0, VERTICAL = 1, HORIZONTAL = 2, 
        CORNER_UP_LEFT = 3, CORNER_UP_RIGHT = 4, CORNER_DOWN_LEFT = 5, CORNER_DOWN_RIGHT = 6,
        END_UP = 7, END_DOWN = 8, END_LEFT = 9, END_RIGHT = 10 };

    /// <summary>
    /// Result of GetTileSlopeAtPosition; NONE covers flat tiles, empty cells and unlisted IDs.
    /// </summary>
    public enum eGroundSlope {NONE = 0, DOWN_LEFT, DOWN_RIGHT}

	/// <summary>
	/// The values 0 to 3 double as indices into the fluidProperties table built in Awake, so the
	/// enum order and the table's slot order must stay aligned.
	/// </summary>
	public enum eFluidType {NONE = 0, WATER, ACID, LAVA}

	#endregion

	#region STRUCTS

	/// <summary>
	/// One rectangular zone built by FindLimits: tile corners from the start and end markers, world
	/// corners derived from them, and index, its slot in mapZones. Being serializable, zones
	/// computed while editing are stored with the component and are there when Awake runs.
	/// </summary>
	[System.Serializable]
    public struct mapZoneInfo
    {    
        public int index;
        public int startTileX;
        public int startTileY;
        public int endTileX;
        public int endTileY;
        /// <summary>
        /// startWorldCoords is the start tile's position shifted by 0.4 on both axes, while
        /// endWorldCoords is the end tile's position as returned; GetZoneIDAtPosition and
        /// GetSizeZone treat them as the minimum and maximum bounds.
        /// </summary>
        public Vector2 startWorldCoords;
		public Vector2 endWorldCoords;
    }

    /// <summary>
    /// Plain tile index pair; the default value is (0,0).
    /// </summary>
    public struct tileCoord
    {
        public int x;
        public int y;
    }


	/// <summary>
	/// Tuning record for one fluid. It is a class, so both GetFluidProperties methods hand out the
	/// shared table entry, and a caller that edits it changes the values for every later lookup.
	/// </summary>
	public class FluidProperties
	{
		public eFluidType fluidType;
		public float gravityScaleFactor;
		public float speedXLimitFactor;
		public float jumpForceFactor;
		public float jetpackForceFactor;
		public float upForce;  // Para flotar
		public float groundDragFactor;
		public float airDragFactor;

		/// <summary>
		/// Damage amount and an instant-kill flag; only ACID and LAVA set non-zero damage.
		/// </summary>
		public float damage;
		public bool instantKill;
	}

	#endregion

	#region VARIABLES
	/// <summary>
	/// Indexed by (int)eFluidType and filled once in Awake with exactly four entries.
	/// </summary>
	private FluidProperties [] fluidProperties;

	/// <summary>
	/// Rebuilt by FindLimits and read at runtime. FindLimits keeps zonesCount equal to its length,
	/// and SetActiveZone, GetZoneIDAtPosition and GetSizeZone bound their indices by zonesCount.
	/// </summary>
	public mapZoneInfo [] mapZones;
    public int zonesCount;

    /// <summary>
    /// A copy of the chosen mapZones entry (mapZoneInfo is a struct), so later edits to mapZones do
    /// not reach it until SetActiveZone runs again.
    /// </summary>
    [HideInInspector]
    public mapZoneInfo currentZoneInfo;

	/// <summary>
	/// Cached in Awake for the runtime queries; the editing methods assign it again from
	/// GetComponent so they work before Awake has run.
	/// </summary>
	private tk2dTileMap tilemapCore;

	// >> AUTOMAP
	// Controles para dibujar la textura del Mapa
	public int pixelDensityWidth = 2;
	/// <summary>
	/// Each tile becomes a pixelDensityWidth by pixelDensityHeight block in the map texture, so a
	/// 100 by 50 tile map at the default 2 gives a 200 by 100 texture.
	/// </summary>
	public int pixelDensityHeight = 2;

	/// <summary>
	/// Colour for full platform blocks; the empty colour is fully transparent and is written to
	/// every pixel before blocks are painted.
	/// </summary>
	private Color colorFullPixel = new Color(0.62f, 0.91f, 1f, 0.7f);
	private Color colorEmptyPixel = new Color(0, 0, 0, 0);
	#endregion


	#region METODOS PUBLICOS
	//----------- Inicialización -----------
	private void Awake()
	{
		// Registers this manager on the GameState singleton first, so other objects can reach it
		// through GameState once Awake has run.
		GameState.instance.tilemapManager = this;
        // Cached for every runtime query below; all of them dereference it.
        tilemapCore = GetComponent<tk2dTileMap>();

		// >> FLUIDO: Tabla de propiedades
		fluidProperties = new FluidProperties[4];

        // 0- NONE
        fluidProperties[0] = new FluidProperties();
        // NONE is the neutral row returned for any position outside a fluid: every factor 1.0, no
        // upward force and no damage.
        fluidProperties[0].fluidType = eFluidType.NONE;
        fluidProperties[0].gravityScaleFactor = 1.0f;
		fluidProperties[0].speedXLimitFactor = 1.0f;
		fluidProperties[0].jumpForceFactor = 1.0f;
		fluidProperties[0].jetpackForceFactor = 1.0f;
		fluidProperties[0].upForce = 0;
		fluidProperties[0].groundDragFactor = 1.0f;
		fluidProperties[0].airDragFactor = 1.0f;
		fluidProperties[0].damage = 0;
		fluidProperties[0].instantKill = false;

		// 1- WATER
		fluidProperties[1] = new FluidProperties();
		// Across WATER, ACID and LAVA the movement factors fall and upForce and drag rise or stay
		// level in that order, for example speedXLimitFactor 0.5, 0.4, 0.2 and upForce 150, 180,
		// 300.
		fluidProperties[1].fluidType = eFluidType.WATER;
        fluidProperties[1].gravityScaleFactor = 0.5f;
        fluidProperties[1].speedXLimitFactor = 0.5f;
        fluidProperties[1].jumpForceFactor = 0.75f;
        fluidProperties[1].jetpackForceFactor = 0.6f;
		fluidProperties[1].upForce = 150.0f;
		fluidProperties[1].groundDragFactor = 1.3f;
		fluidProperties[1].airDragFactor = 3.0f;
		fluidProperties[1].damage = 0;
		fluidProperties[1].instantKill = false;

        // 2- ACID
        fluidProperties[2] = new FluidProperties();
        fluidProperties[2].fluidType = eFluidType.ACID;
		fluidProperties[2].gravityScaleFactor = 0.4f;
		fluidProperties[2].speedXLimitFactor = 0.4f;
		fluidProperties[2].jumpForceFactor = 0.65f;
		fluidProperties[2].jetpackForceFactor = 0.5f;
		fluidProperties[2].upForce = 180.0f;
		fluidProperties[2].groundDragFactor = 1.5f;
		fluidProperties[2].airDragFactor = 4.0f;
		fluidProperties[2].damage = 35.0f;
		fluidProperties[2].instantKill = false;

        // 3- LAVA
        fluidProperties[3] = new FluidProperties();
        // LAVA is the only row with instantKill set, alongside the largest damage value.
        fluidProperties[3].fluidType = eFluidType.LAVA;
		fluidProperties[3].gravityScaleFactor = 0.3f;
		fluidProperties[3].speedXLimitFactor = 0.2f;
		fluidProperties[3].jumpForceFactor = 0.5f;
		fluidProperties[3].jetpackForceFactor = 0.4f;
		fluidProperties[3].upForce = 300.0f;
		fluidProperties[3].groundDragFactor = 4.0f;
		fluidProperties[3].airDragFactor = 4.0f;
		fluidProperties[3].damage = 1000.0f;
		fluidProperties[3].instantKill = true;

        // Selects zone 0 from the serialized mapZones; if FindLimits never produced zones,
        // zonesCount is 0, so SetActiveZone logs an error and currentZoneInfo keeps its default.
        SetActiveZone(0);
	}
	//----------- Info Funciones ----------
	public int GetWidth()
	{
		// Map width in tiles as reported by tk2d; GetHeight does the same for rows.
		return tilemapCore.width;
	}

	public int GetHeight()
	{
		return tilemapCore.height;
	}

	/// <summary>
	/// If the position is off the map, tk2d's lookup fails and the zero-initialised struct is
	/// returned, which reads the same as tile (0,0).
	/// </summary>
	public tileCoord GetTileCoordAtPosition(Vector3 position)
	{
		tileCoord tileCoord = new tileCoord();
		int x, y;

		if (tilemapCore.GetTileAtPosition(position, out x, out y))
		{
			tileCoord.x = x;
			tileCoord.y = y;
		}

		return tileCoord;
	}

	/// <summary>
	/// Reads the tile's entry in the tk2d colour channel; off-map positions return black.
	/// </summary>
	public Color GetTileColorAtPosition(Vector3 position)
	{
		int x, y;

		if (tilemapCore.GetTileAtPosition(position, out x, out y))
		{
			return tilemapCore.ColorChannel.GetColor (x, y);
		}
		else
		{
			return Color.black;
		}		
	}

	// Usar SOLO desde el editor!
	public Color Editor_GetTileColorAtPosition(Vector3 position)
	{
		// Looks the component up on every call instead of using tilemapCore, so it works in edit
		// mode, where Awake has not cached it; otherwise it behaves like GetTileColorAtPosition
		// and returns black off the map.
		int x, y;

		Color returnColor = Color.black;

		tk2dTileMap tileMapCore_Editor = GetComponent<tk2dTileMap>();

		if (tileMapCore_Editor.GetTileAtPosition(position, out x, out y))
		{
			returnColor = tileMapCore_Editor.ColorChannel.GetColor (x, y);
		}
			
		return returnColor;		
	}

	/// <summary>
	/// Reads layer 6. The left-hand pieces of AutomapSetRockSlope_GROUND (32, 33, 35) and
	/// AutomapSetGrassSlope (68, 69, 71) report DOWN_LEFT, and their right-hand pieces (30, 31, 34
	/// and 66, 67, 70) report DOWN_RIGHT. A negative ID means no tile and falls through to NONE.
	/// </summary>
	public eGroundSlope GetTileSlopeAtPosition(Vector3 position)
	{
		int tileID = tilemapCore.GetTileIdAtPosition(position, 6);
		
		if(tileID > -1)
		{
            // DOWN LEFT
            if (tileID == 32 || tileID == 33 || tileID == 35 || tileID == 68 || tileID == 69 || tileID == 71 || tileID == 154)
            {
                return eGroundSlope.DOWN_LEFT;
            }

            // DOWN RIGHT
			if (tileID == 30 || tileID == 31 || tileID == 34 || tileID == 66 || tileID == 67 || tileID == 70 || tileID == 155)
			{
				return eGroundSlope.DOWN_RIGHT;
			}    
		}

		return eGroundSlope.NONE;
	}

    public eRailTile GetRailTileAtPosition(Vector3 position)
    {
        // Rail pieces live on layer 4. The switch maps each of the ten IDs 204 to 213 to one
        // shape; any other ID, including an empty cell, gives NONE.
        int tileID = tilemapCore.GetTileIdAtPosition(position, 4);

        if (tileID > -1)
        {
            switch(tileID)
            {
                case 204:
                    return eRailTile.CORNER_UP_LEFT;

                case 205:
                    return eRailTile.CORNER_UP_RIGHT;

                case 206:
                    return eRailTile.VERTICAL;

                case 207:
                    return eRailTile.END_UP;

                case 208:
                    return eRailTile.END_LEFT;

                case 209:
                    return eRailTile.END_RIGHT;

                case 210:
                    return eRailTile.CORNER_DOWN_LEFT;

                case 211:
                    return eRailTile.CORNER_DOWN_RIGHT;

                case 212:
                    return eRailTile.HORIZONTAL;

                case 213:
                    return eRailTile.END_DOWN;
            }
        }

        return eRailTile.NONE;
    }

	public eFluidType GetFluidTypeAtPosition(Vector3 position)
	{
		// Fluid tiles are on layer 5, and several IDs share a type: two for water, two for acid
		// and five for lava. An empty cell's negative ID reaches default and yields NONE, so no
		// separate range check is needed.
		int tileID = tilemapCore.GetTileIdAtPosition(position, 5);
		
		switch(tileID)
		{
		case 108:
		case 114:
			return eFluidType.WATER;

		case 109:
		case 115:
			return eFluidType.ACID;

		case 110:
		case 116:
		case 122:
		case 128:
		case 134:
			return eFluidType.LAVA;

		default:
			return eFluidType.NONE;
		}
	}

	public FluidProperties GetFluidPropertiesAtPosition(Vector3 position)
	{
		// NONE maps to slot 0, so a position outside any fluid still gets the neutral entry and
		// never null.
		eFluidType fluidType = GetFluidTypeAtPosition(position);

		return fluidProperties[(int)fluidType];
	}

	public FluidProperties GetFluidPropertiesByType(eFluidType fluidType)
	{
		// The cast relies on eFluidType values matching array slots; a value outside 0 to 3 would
		// throw IndexOutOfRangeException.
		return fluidProperties[(int)fluidType];
	}

    public void SetActiveZone(int index)
    {
        // An index at or above zonesCount is logged and the current zone is kept unchanged.
        if (index >= zonesCount)
        {
            Debug.LogError("** Tilemap SetActiveZone() ERROR indice '" + index + "' fuera de rango.");
            return;
        }

        // Copies the struct value, so currentZoneInfo is a snapshot of that entry.
        currentZoneInfo = mapZones[index];
    }

    //--------------------- HELPERS --------------------
    public void ShowHiddenZone(Vector3 position, Vector2 size, Color clearColor, bool ignoreColor, int layerIndex)
    {
        // position is the centre of the area and size its full extent, so the corners are the
        // centre minus and plus half the size. For centre (10, 4) and size (4, 2), the corners are
        // (8, 3) and (12, 5).
        Vector3 edgeTile = Vector3.zero;
        edgeTile.x = position.x - (size.x / 2);
        edgeTile.y = position.y - (size.y / 2);

        int initialTileX, initialTileY;
        // Both corners must land on the map. If either lies outside, nothing is changed and no
        // rebuild happens.
        if (!tilemapCore.GetTileAtPosition(edgeTile, out initialTileX, out initialTileY))
        {
            Debug.LogError("TILEMAP - ShowHiddenZone() : Posición de tile INICIAL fuera del mapa!");
            return;
        }

        edgeTile.x = position.x + (size.x / 2);
        edgeTile.y = position.y + (size.y / 2);

        int finalTileX, finalTileY;
        if (!tilemapCore.GetTileAtPosition(edgeTile, out finalTileX, out finalTileY))
        {
            Debug.LogError("TILEMAP - ShowHiddenZone() : Posición de tile FINAL fuera del mapa!");
            return;
        }

        // Inclusive loops over the tile rectangle between the two corners; with a negative size
        // the final tile precedes the initial one and no cell is visited.
        for(int j = initialTileY; j <= finalTileY; j++)
        {
            for (int i = initialTileX; i <= finalTileX; i++)
            {
                // Layer 10 acts as the mask: only cells whose layer-10 tile is 113 are revealed.
                // The mask tile stays in place unless layerIndex is 10, so calling again over the
                // same area clears the now empty cell again and spawns the dust again.
                if(tilemapCore.Layers[10].GetTile(i, j) == 113)
                {
                    tilemapCore.ClearTile(i, j, layerIndex);

                    if(!ignoreColor)
                    {
                        tilemapCore.ColorChannel.SetColor(i, j, clearColor);
                    }

                    Vector3 tilePosition = tilemapCore.GetTilePosition(i, j);
                    tilePosition.z = -1f;
                    FXManager.SpawnFX(FXManager.eFXType.HIDDEN_ZONE_DUST, tilePosition);
                }
            }
        }

        // One Build after the whole loop, so the cleared tiles and colour changes reach the mesh
        // together instead of cell by cell.
        tilemapCore.Build();
    }

    private int GetTileIDAtPos(Vector3 position, int layer) // ** NO Usada de momento...
    {
        return tilemapCore.GetTileIdAtPosition(position, layer);
    }

    public void FindLimits()
    {
        // Finds zone markers on layer 10 and rebuilds mapZones from scratch. The component is
        // fetched here so this works without Awake having run.
        tilemapCore = GetComponent<tk2dTileMap>();

        // Scratch buffers that hold up to 32 markers of each kind.
        mapZoneInfo[] limitsStart = new mapZoneInfo[32];
        tileCoord[] limitsEnd = new tileCoord[32];

        tk2dRuntime.TileMap.Layer zonesLayer = tilemapCore.Layers[10];

        int i, j;

        int countStart = 0;
        int countEnd = 0;

        // Scans column by column (x outer, y inner), so zones are numbered by the start marker's
        // x, then y. Starts at (3,9), (3,2) and (7,1) become zone 0 at (3,2), zone 1 at (3,9) and
        // zone 2 at (7,1).
        for (i = 0; i < zonesLayer.width; i++)
        {
            for (j = 0; j < zonesLayer.height; j++)
            {
                switch (zonesLayer.GetTile(i, j))
                {
                    // Tile 106 marks a zone's start corner and 107 its end corner. Only the
                    // start's coordinates go into a zone record here; ends are paired later.
                    case 106:
                        limitsStart[countStart].startTileX = i;
                        limitsStart[countStart].startTileY = j;
                        countStart++;
                        break;

                    case 107:
                        limitsEnd[countEnd].x = i;
                        limitsEnd[countEnd].y = j;
                        countEnd++;
                        break;

                    // Outline tiles (112) from an earlier run are erased in the tile data so
                    // CreateZoneLimits can redraw them for the new zones.
                    case 112:
                        zonesLayer.SetTile(i, j, -1);
                        break;
                }
            }
        }

        // Every start needs an end. On a mismatch or with no markers at all, the method logs and
        // returns without touching mapZones or zonesCount; the 112 tiles erased above stay erased
        // in data, with no rebuild.
        if (countStart != countEnd || countStart == 0)
        {
            Debug.LogError("** TILEMAP: FindLimits() - ERROR: Hay " + countStart + " tiles 'START' y " + countEnd + " tiles 'END' **");
            return;
        }

        // zonesCount and the new array are set together, which keeps zonesCount equal to
        // mapZones.Length.
        zonesCount = countStart;
        mapZones = new mapZoneInfo[zonesCount];

        for (j = 0; j < zonesCount; j++)
        {
            // Copies each start record and stamps its slot as index. The end fields are still zero
            // at this point.
            mapZones[j] = limitsStart[j];
            mapZones[j].index = j;
        }

        // Pairing has to come before outline drawing, because CreateZoneLimits walks between each
        // zone's start and end tiles; both only change tile data, which the Build below commits.
        FindZoneEndings(limitsEnd);
        CreateZoneLimits();

        tilemapCore.Build();

        for (j = 0; j < zonesCount; j++)
        {
            // World corners come from tk2d's tile positions. The start corner is then shifted by
            // 0.4 on each axis, so a start tile at world (4, 2) yields (4.4, 2.4), while the end
            // corner is used as returned.
            mapZones[j].startWorldCoords = tilemapCore.GetTilePosition(mapZones[j].startTileX, mapZones[j].startTileY);
            mapZones[j].endWorldCoords = tilemapCore.GetTilePosition(mapZones[j].endTileX, mapZones[j].endTileY);

            mapZones[j].startWorldCoords.x += 0.4f;
            mapZones[j].startWorldCoords.y += 0.4f;
        }

        Debug.Log("FIND LIMITS - Encontradas " + zonesCount + " zonas.");

        for (j = 0; j < zonesCount; j++)
        {
            Debug.Log("ZONA " + j + 
                ": Tile start (" + mapZones[j].startTileX + " , " + mapZones[j].startTileY + ") " +
                "end (" + mapZones[j].endTileX + " , " + mapZones[j].endTileY + ") " +
                "World start (" + mapZones[j].startWorldCoords.x.ToString("0.00") + " , " + mapZones[j].startWorldCoords.y.ToString("0.00") + ") " +
                "end (" + mapZones[j].endWorldCoords.x.ToString("0.00") + " , " + mapZones[j].endWorldCoords.y.ToString("0.00") + ")");
        }
    }

    /// <summary>
    /// Pairs each zone with an end marker strictly to the right of and above its start (greater x
    /// and greater y). Zones are visited from last to first, and each takes the first qualifying
    /// end still in the list. A zone with no qualifying end keeps end coordinates of zero. Example:
    /// starts (2,2) as zone 0 and (10,3) as zone 1, ends (8,9) then (20,12): zone 1 skips (8,9) and
    /// takes (20,12), then zone 0 takes (8,9).
    /// </summary>
    private void FindZoneEndings(tileCoord[] endTilesCoord)
    {
        int zoneID, endID;
      
        // nEnds starts at zonesCount; FindLimits only calls this when the start and end counts are
        // equal.
        int nEnds = zonesCount;

        for (zoneID = (zonesCount - 1); zoneID >= 0; zoneID--)
        {
            for (endID = 0; endID < nEnds; endID++)
            {
                if (endTilesCoord[endID].x > mapZones[zoneID].startTileX && endTilesCoord[endID].y > mapZones[zoneID].startTileY)
                {
                    mapZones[zoneID].endTileX = endTilesCoord[endID].x;
                    mapZones[zoneID].endTileY = endTilesCoord[endID].y;

                    // Swap-remove: the last live end moves into the claimed slot and nEnds
                    // shrinks, which changes the order in which the next zone meets the remaining
                    // ends.
                    if (endID < (nEnds - 1))
                    {
                        endTilesCoord[endID] = endTilesCoord[nEnds - 1];
                    }

                    nEnds--;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Draws outline tile 112 on layer 10 along each zone's four edges, with the start and end
    /// tiles as opposite corners. The loops run strictly between corner coordinates, so the four
    /// corner cells are never written. A cell whose layer-6 tile is a full platform block is
    /// skipped. Example: start (2,2) and end (6,5) write x 3 to 5 on rows 2 and 5, and y 3 to 4 on
    /// columns 2 and 6.
    /// </summary>
    private void CreateZoneLimits()
    {
        tilemapCore = GetComponent<tk2dTileMap>();

        int idX, idY, zoneID;

        tk2dRuntime.TileMap.Layer platformLayer = tilemapCore.Layers[6];
        tk2dRuntime.TileMap.Layer zonesLayer = tilemapCore.Layers[10];

        for (zoneID = 0; zoneID < zonesCount; zoneID++)
        {
            idY = mapZones[zoneID].startTileY;
            for (idX = mapZones[zoneID].startTileX + 1; idX < mapZones[zoneID].endTileX; idX++)
            {
                if (!IsPlatformFullBlock(platformLayer.GetTile(idX, idY)))
                {
                    zonesLayer.SetTile(idX, idY, 112);
                }
            }

            idY = mapZones[zoneID].endTileY;
            for (idX = mapZones[zoneID].startTileX + 1; idX < mapZones[zoneID].endTileX; idX++)
            {
                if (!IsPlatformFullBlock(platformLayer.GetTile(idX, idY)))
                { 
                    zonesLayer.SetTile(idX, idY, 112);
                }
            }

            idX = mapZones[zoneID].startTileX;
            for (idY = mapZones[zoneID].startTileY + 1; idY < mapZones[zoneID].endTileY; idY++)
            {
                if (!IsPlatformFullBlock(platformLayer.GetTile(idX, idY)))
                {
                    zonesLayer.SetTile(idX, idY, 112);
                }
            }

            idX = mapZones[zoneID].endTileX;
            for (idY = mapZones[zoneID].startTileY + 1; idY < mapZones[zoneID].endTileY; idY++)
            {
                if (!IsPlatformFullBlock(platformLayer.GetTile(idX, idY)))
                {
                    zonesLayer.SetTile(idX, idY, 112);
                }
            }
        }
    }

    /// <summary>
    /// Shared by CreateZoneLimits and the map texture as the set of solid full-block IDs. Its
    /// construction ranges (150 to 153, 156 to 163, 166 to 169) leave out 164 and 165, which
    /// AutomapIsConstructionBlockTile includes, and the single-block IDs 22 and 23 are also absent.
    /// </summary>
    private bool IsPlatformFullBlock(int tileID)
    {
        if (tileID == 0 || tileID == 4 || tileID == 5 || tileID == 7 || tileID == 8 ||
            tileID == 10 || tileID == 11 || tileID == 13 || tileID == 14 ||
            tileID == 18 || tileID == 21 ||
            tileID == 73 || tileID == 74 || tileID == 76 || tileID == 77 ||
            (tileID >= 150 && tileID <= 153) ||
            (tileID >= 156 && tileID <= 163) ||
            (tileID >= 166 && tileID <= 169))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Linear scan with inclusive bounds: the first zone whose world rectangle contains the point
    /// wins, so on a shared edge or overlap the lower index is returned. It returns -1 when no zone
    /// contains the point, including when zonesCount is 0, and only x and y are compared.
    /// </summary>
    public int GetZoneIDAtPosition(Vector3 position)
    {
        for (int i = 0; i < zonesCount; i++)
        {
            if (position.x >= mapZones[i].startWorldCoords.x && position.x <= mapZones[i].endWorldCoords.x &&
                position.y >= mapZones[i].startWorldCoords.y && position.y <= mapZones[i].endWorldCoords.y)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Width and height in world units from the stored corners. The start corner carries the 0.4
    /// offset, so a zone from (4.4, 2.4) to (10, 8) measures (5.6, 5.6). Invalid IDs, including the
    /// -1 from GetZoneIDAtPosition, give Vector2.zero.
    /// </summary>
    public Vector2 GetSizeZone(int id)
    {
        if (id > -1 && id < zonesCount)
        {
            return new Vector2(mapZones[id].endWorldCoords.x - mapZones[id].startWorldCoords.x,
                mapZones[id].endWorldCoords.y - mapZones[id].startWorldCoords.y);
        }
        else
        {
            return Vector2.zero;
        }
    }

    #region AUTOMAPPING - PUBLIC
    /// <summary>
    /// ClearAutomapping(false) first removes the decoration of earlier runs so reruns do not stack,
    /// without an intermediate rebuild. AutomapRockFillIntegrityCheck then normalises rock fill to
    /// its positional pattern, with its own Build, before any border is derived from those IDs.
    /// Rock plants are placed before AutomapPlatformsEmptyTiles, which treats plant tiles on layer
    /// 6 as empty and may write a border over them. Grass and flies come last, and one Build
    /// commits everything.
    /// </summary>
    public void Automapping()
    {
        tilemapCore = GetComponent<tk2dTileMap>();

        ClearAutomapping(false);

        AutomapRockFillIntegrityCheck();

        AutomapBackground();
        AutomapPlaceRockPlants();
        AutomapPlatformsEmptyTiles();
        AutomapPlatformsOverlapSmallRockTiles();
        AutomapPlatformsOverlapBigRockTiles();
        AutomapPlatformsOverlapSpikesTiles();
        AutomapPlatformsGrass();

        AutomapSetAmbientFlyes();

        tilemapCore.Build();
    }
    #endregion

    #region AUTOMAP BACKGROUND/PLATFORM
    /// <summary>
    /// Surrounds background rock on layer 1 with border tiles: 85 and 86 on all four sides, 72 up
    /// and left, 75 up and right, 90 left and down, 93 right and down. A side is skipped when the
    /// neighbour is one of a fixed set of background rock IDs for that side. Borders go to the
    /// first of layers 1 to 4 that is free or already holds the same ID.
    /// </summary>
    private void AutomapBackground()
    {
        Debug.Log(">> TILEMAP: Automapping FONDO iniciado...");

        int x, y;
        int tileID;
        int borderTileID;

        tk2dRuntime.TileMap.Layer backgroundLayer = tilemapCore.Layers[1];

        // Rows run from the top down. Borders written into layer 1 ahead of the scan are never
        // expanded in turn, because the IDs GetAutoBorder returns for these cases are not among
        // this switch's cases.
        for (y = (backgroundLayer.height - 1); y >= 0; y--)
        {
            for (x = 0; x < backgroundLayer.width; x++)
            {
                tileID = backgroundLayer.GetTile(x, y);

                switch (tileID)
                {
                    case 85:
                    case 86:
                        if (y < (backgroundLayer.height - 1))
                        {
                            borderTileID = backgroundLayer.GetTile(x, y + 1);
                            if (borderTileID != 85 &&
                                borderTileID != 86 &&
                                borderTileID != 90 &&
                                borderTileID != 93)
                            {
                                AutomapSetTileOnFreeBackgroundLayer(x, y + 1, GetAutoBorder(tileID, eBorderPosition.UP));
                            }
                        }

                        if (x > 0)
                        {
                            borderTileID = backgroundLayer.GetTile(x - 1, y);
                            if (borderTileID != 85 &&
                                borderTileID != 86 &&
                                borderTileID != 75 &&
                                borderTileID != 93)
                            {
                                AutomapSetTileOnFreeBackgroundLayer(x - 1, y, GetAutoBorder(tileID, eBorderPosition.LEFT));
                            }
                        }

                        if (x < (backgroundLayer.width - 1))
                        {
                            borderTileID = backgroundLayer.GetTile(x + 1, y);
                            if (borderTileID != 85 &&
                                borderTileID != 86 &&
                                borderTileID != 72 &&
                                borderTileID != 90)
                            {
                                AutomapSetTileOnFreeBackgroundLayer(x + 1, y, GetAutoBorder(tileID, eBorderPosition.RIGHT));
                            }
                        }

                        if (y > 0)
                        {
                            borderTileID = backgroundLayer.GetTile(x, y - 1);
                            if (borderTileID != 85 &&
                                borderTileID != 86 &&
                                borderTileID != 72 &&
                                borderTileID != 75)
                            {
                                AutomapSetTileOnFreeBackgroundLayer(x, y - 1, GetAutoBorder(tileID, eBorderPosition.DOWN));
                            }
                        }
                        break;

                    case 72:
                        if (y < (backgroundLayer.height - 1))
                        {
                            // Example: tile 72 at (5,5) with an empty (5,6) gets GetAutoBorder(72,
                            // UP), which is 79 or 80, placed at (5,6).
                            borderTileID = backgroundLayer.GetTile(x, y + 1);
                            if (borderTileID != 85 &&
                                borderTileID != 86 &&
                                borderTileID != 90 &&
                                borderTileID != 93)
                            {
                                AutomapSetTileOnFreeBackgroundLayer(x, y + 1, GetAutoBorder(tileID, eBorderPosition.UP));
                            }
                        }

                        if (x > 0)
                        {
                            borderTileID = backgroundLayer.GetTile(x - 1, y);
                            if (borderTileID != 85 &&
                                borderTileID != 86 &&
                                borderTileID != 75 &&
                                borderTileID != 93)
                            {
                                AutomapSetTileOnFreeBackgroundLayer(x - 1, y, GetAutoBorder(tileID, eBorderPosition.LEFT));
                            }
                        }
                        break;

                    case 75:
                        if (y < (backgroundLayer.height - 1))
                        {
                            borderTileID = backgroundLayer.GetTile(x, y + 1);
                            if (borderTileID != 85 &&
                                borderTileID != 86 &&
                                borderTileID != 90 &&
                                borderTileID != 93)
                            {
                                AutomapSetTileOnFreeBackgroundLayer(x, y + 1, GetAutoBorder(tileID, eBorderPosition.UP));
                            }
                        }

                        if (x < (backgroundLayer.width - 1))
                        {
                            borderTileID = backgroundLayer.GetTile(x + 1, y);
                            if (borderTileID != 85 &&
                                borderTileID != 86 &&
                                borderTileID != 72 &&
                                borderTileID != 90)
                            {
                                AutomapSetTileOnFreeBackgroundLayer(x + 1, y, GetAutoBorder(tileID, eBorderPosition.RIGHT));
                            }
                        }
                        break;

                    case 90:
                        if (x > 0)
                        {
                            borderTileID = backgroundLayer.GetTile(x - 1, y);
                            if (borderTileID != 85 &&
                                borderTileID != 86 &&
                                borderTileID != 75 &&
                                borderTileID != 93)
                            {
                                AutomapSetTileOnFreeBackgroundLayer(x - 1, y, GetAutoBorder(tileID, eBorderPosition.LEFT));
                            }
                        }

                        if (y > 0)
                        {
                            borderTileID = backgroundLayer.GetTile(x, y - 1);
                            if (borderTileID != 85 &&
                                borderTileID != 86 &&
                                borderTileID != 72 &&
                                borderTileID != 75)
                            {
                                AutomapSetTileOnFreeBackgroundLayer(x, y - 1, GetAutoBorder(tileID, eBorderPosition.DOWN));
                            }
                        }
                        break;

                    case 93:
                        if (x < (backgroundLayer.width - 1))
                        {
                            borderTileID = backgroundLayer.GetTile(x + 1, y);
                            if (borderTileID != 85 &&
                                borderTileID != 86 &&
                                borderTileID != 72 &&
                                borderTileID != 90)
                            {
                                AutomapSetTileOnFreeBackgroundLayer(x + 1, y, GetAutoBorder(tileID, eBorderPosition.RIGHT));
                            }
                        }

                        if (y > 0)
                        {
                            borderTileID = backgroundLayer.GetTile(x, y - 1);
                            if (borderTileID != 85 &&
                                borderTileID != 86 &&
                                borderTileID != 72 &&
                                borderTileID != 75)
                            {
                                AutomapSetTileOnFreeBackgroundLayer(x, y - 1, GetAutoBorder(tileID, eBorderPosition.DOWN));
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// For each empty or breakable-plant cell on layer 6, asks each of its four layer-6 neighbours
    /// for the border facing this cell: the cell above supplies its DOWN border, the cell on the
    /// left its RIGHT border, and so on. Each border found goes to the next layer in turn, starting
    /// at 6, so up to four borders stack on layers 6 to 9. These writes do not check what the
    /// target layer already holds.
    /// </summary>
    private void AutomapPlatformsEmptyTiles()
    {
        Debug.Log(">> TILEMAP: Automapping PLATAFORMAS iniciado...");
        
        int x, y, layer;
        int tileID;
        int borderTileID;

        tk2dRuntime.TileMap.Layer platformLayer = tilemapCore.Layers[6];

        for (x = 0; x < platformLayer.width; x++)
        {
            for (y = 0; y < platformLayer.height; y++)
            {
                // Reset for every cell, so layer is the next slot for a border at this cell.
                layer = 6;

                tileID = platformLayer.GetTile(x, y);

                if (tileID == -1 || AutomapIsBreakablePlantTile (tileID))
                {
                    // TOP
                    if (y < (platformLayer.height - 1))
                    {
                        // Example: cell (3,4) is empty and (3,5) holds 7, so GetAutoBorder(7,
                        // DOWN) gives 100, written on layer 6; if (2,4) holds 8, its RIGHT border
                        // 9 then goes on layer 7.
                        borderTileID = GetAutoBorder (platformLayer.GetTile (x, y + 1), eBorderPosition.DOWN);
                        if (borderTileID > -1)
                        {
                            tilemapCore.Layers[layer].SetTile(x, y, borderTileID);
                            layer++;
                        }
                    }

					// LEFT
					if (x > 0)
					{
						borderTileID = GetAutoBorder (platformLayer.GetTile (x - 1, y), eBorderPosition.RIGHT);
						if (borderTileID > -1)
						{
							tilemapCore.Layers[layer].SetTile(x, y, borderTileID);
							layer++;
						}
					}
					
					// RIGHT
					if (x < (platformLayer.width - 1))
					{
						borderTileID = GetAutoBorder (platformLayer.GetTile (x + 1, y), eBorderPosition.LEFT);
						if (borderTileID > -1)
                        {
                            tilemapCore.Layers[layer].SetTile(x, y, borderTileID);
                            layer++;
						}
					}

					// DOWN
					if (y > 0)
					{
						borderTileID = GetAutoBorder (platformLayer.GetTile (x, y - 1), eBorderPosition.UP);
						if(borderTileID > -1)
                        {
                            tilemapCore.Layers[layer].SetTile(x, y, borderTileID);
                            layer++;
						} 
					}
                }
            }
        }
    }

    // ** SOLO PARA PLATAFORMAS **
    private void AutomapPlatformsOverlapSmallRockTiles()
    {
        // Where a tile from AutomapIsSmallRockTile's set touches a big rock fill, single block or
        // construction block, the small tile's own border for that side is laid over the
        // neighbouring cell. That neighbour already occupies layer 6 with a different ID, so the
        // border lands on the first free layer among 7 to 9 and is dropped if all three hold other
        // tiles.
        int x, y;
        int tileID;
		int borderTileID;
        
        tk2dRuntime.TileMap.Layer platformLayer = tilemapCore.Layers[6];

        for (x = 0; x < platformLayer.width; x++)
        {
            for (y = 0; y < platformLayer.height; y++)
            {
                tileID = platformLayer.GetTile(x, y);

                if (AutomapIsSmallRockTile(tileID))
                {
                    // TOP
                    if(y < (platformLayer.height - 1))
                    {
                        if(AutomapIsBigRockFillTile(platformLayer.GetTile(x, y + 1)) || 
                           AutomapIsSingleBlockTile(platformLayer.GetTile(x, y + 1)) ||
                           AutomapIsConstructionBlockTile(platformLayer.GetTile(x, y + 1)))
                        {
							// Example: small fill 10 below single block 0 gives GetAutoBorder(10,
							// UP), which is 97 or 98, placed on the block's cell.
							borderTileID = GetAutoBorder (platformLayer.GetTile (x, y), eBorderPosition.UP);
							if (borderTileID > -1)
							{
								AutomapSetTileOnFreePlatformLayer (x, y + 1, borderTileID);
							}
                        }
                    }

                    // LEFT
                    if (x > 0)
                    {
                        if (AutomapIsBigRockFillTile(platformLayer.GetTile(x - 1, y)) ||
                           AutomapIsSingleBlockTile(platformLayer.GetTile(x - 1, y)) ||
						   AutomapIsConstructionBlockTile(platformLayer.GetTile(x - 1, y)))
                        {
							borderTileID = GetAutoBorder (platformLayer.GetTile (x, y), eBorderPosition.LEFT);
							if (borderTileID > -1)
							{
								AutomapSetTileOnFreePlatformLayer(x - 1, y, borderTileID);
							}
                        }
                    }

                    // RIGHT
                    if (x < (platformLayer.width - 1))
                    {
                        if (AutomapIsBigRockFillTile(platformLayer.GetTile(x + 1, y)) ||
                           AutomapIsSingleBlockTile(platformLayer.GetTile(x + 1, y)) ||
						   AutomapIsConstructionBlockTile(platformLayer.GetTile(x + 1, y)))
                        {
							borderTileID = GetAutoBorder (platformLayer.GetTile (x, y), eBorderPosition.RIGHT);
							if (borderTileID > -1)
							{
								AutomapSetTileOnFreePlatformLayer(x + 1, y, borderTileID);
							}
                        }
                    }

                    // DOWN
                    if (y > 0)
                    {
                        if (AutomapIsBigRockFillTile(platformLayer.GetTile(x, y - 1)) ||
                           AutomapIsSingleBlockTile(platformLayer.GetTile(x, y - 1)) ||
						   AutomapIsConstructionBlockTile(platformLayer.GetTile(x, y - 1)))
                        {
							borderTileID = GetAutoBorder (platformLayer.GetTile (x, y), eBorderPosition.DOWN);
							if (borderTileID > -1)
							{
								AutomapSetTileOnFreePlatformLayer(x, y - 1, borderTileID);
							}
                        }
                    }
                }
            }
        }
    }

    // ** SOLO PARA PLATAFORMAS **
    private void AutomapPlatformsOverlapBigRockTiles()
    {
        // The same overlap rule one level up: big rock fill (7, 8, 13, 14) lays its side border
        // over an adjacent single or construction block. The small-rock pass above covers small
        // rock beside big rock.
        int x, y;
        int tileID;
        int borderTileID;

        tk2dRuntime.TileMap.Layer platformLayer = tilemapCore.Layers[6];

        for (x = 0; x < platformLayer.width; x++)
        {
            for (y = 0; y < platformLayer.height; y++)
            {
                tileID = platformLayer.GetTile(x, y);

                if (AutomapIsBigRockFillTile(tileID))
                {
                    // TOP
                    if (y < (platformLayer.height - 1))
                    {
                        if (AutomapIsSingleBlockTile(platformLayer.GetTile(x, y + 1)) ||
							AutomapIsConstructionBlockTile(platformLayer.GetTile(x, y + 1)))
                        {
							// Example: 7 with construction block 150 above gives GetAutoBorder(7,
							// UP), which is 1, placed over the block.
							borderTileID = GetAutoBorder (platformLayer.GetTile (x, y), eBorderPosition.UP);
							if (borderTileID > -1)
							{
								AutomapSetTileOnFreePlatformLayer(x, y + 1, borderTileID);
							}
                        }
                    }

                    // LEFT
                    if (x > 0)
                    {
                        if (AutomapIsSingleBlockTile(platformLayer.GetTile(x - 1, y)) ||
							AutomapIsConstructionBlockTile(platformLayer.GetTile(x - 1, y)))
                        {
							borderTileID = GetAutoBorder (platformLayer.GetTile (x, y), eBorderPosition.LEFT);
							if (borderTileID > -1)
							{
								AutomapSetTileOnFreePlatformLayer(x - 1, y, borderTileID);
							}
                        }
                    }

                    // RIGHT
                    if (x < (platformLayer.width - 1))
                    {
                        if (AutomapIsSingleBlockTile(platformLayer.GetTile(x + 1, y)) ||
							AutomapIsConstructionBlockTile(platformLayer.GetTile(x + 1, y)))
                        {
							borderTileID = GetAutoBorder (platformLayer.GetTile (x, y), eBorderPosition.RIGHT);
							if (borderTileID > -1)
							{
								AutomapSetTileOnFreePlatformLayer(x + 1, y, borderTileID);
							}
                        }
                    }

                    // DOWN
                    if (y > 0)
                    {
                        if (AutomapIsSingleBlockTile(platformLayer.GetTile(x, y - 1))||
							AutomapIsConstructionBlockTile(platformLayer.GetTile(x, y - 1)))
                        {
							borderTileID = GetAutoBorder (platformLayer.GetTile (x, y), eBorderPosition.DOWN);
							if (borderTileID > -1)
							{
								AutomapSetTileOnFreePlatformLayer(x, y - 1, borderTileID);
							}
                        }
                    }
                }
            }
        }
    }

    // ** SOLO PARA PLATAFORMAS **
    private void AutomapPlatformsOverlapSpikesTiles()
    {
        // Each spike group gets a border only on the side named in its case heading, and only when
        // that neighbour is big rock fill or a single block; construction blocks are not tested
        // here. For each spike group, GetAutoBorder returns a value only for that same side.
        int x, y;
        int tileID;
        int borderTileID;

        tk2dRuntime.TileMap.Layer platformLayer = tilemapCore.Layers[6];

        for (x = 0; x < platformLayer.width; x++)
        {
            for (y = 0; y < platformLayer.height; y++)
            {
                tileID = platformLayer.GetTile(x, y);

                switch (tileID)
                {
                    // ** DOWN
                    case 37:
                    case 38:
                    case 40:
                        // Example: spike 37 at (4,6) above big fill 8 at (4,5) places 103 or 104
                        // on the fill's cell.
                        if (y > 0)
                        {
                            if (AutomapIsBigRockFillTile(platformLayer.GetTile(x, y - 1)) ||
                               AutomapIsSingleBlockTile(platformLayer.GetTile(x, y - 1)))
                            {
								borderTileID = GetAutoBorder (platformLayer.GetTile (x, y), eBorderPosition.DOWN);
								if (borderTileID > -1)
								{
									AutomapSetTileOnFreePlatformLayer(x, y - 1, borderTileID);
								}
                            }
                        }
                        break;


                    // ** UP
                    case 43:
                    case 44:
                    case 46:
                        if (y < (platformLayer.height - 1))
                        {
                            if (AutomapIsBigRockFillTile(platformLayer.GetTile(x, y + 1)) ||
                               AutomapIsSingleBlockTile(platformLayer.GetTile(x, y + 1)))
                            {
								borderTileID = GetAutoBorder (platformLayer.GetTile (x, y), eBorderPosition.UP);
								if (borderTileID > -1)
								{
									AutomapSetTileOnFreePlatformLayer(x, y + 1, borderTileID);
								}
                            }
                        }
                        break;


                    // ** RIGHT
                    case 36:
                    case 42:
                    case 47:
                        if (x < (platformLayer.width - 1))
                        {
                            if (AutomapIsBigRockFillTile(platformLayer.GetTile(x + 1, y)) ||
                               AutomapIsSingleBlockTile(platformLayer.GetTile(x + 1, y)))
                            {
								borderTileID = GetAutoBorder (platformLayer.GetTile (x, y), eBorderPosition.RIGHT);
								if (borderTileID > -1)
								{
									AutomapSetTileOnFreePlatformLayer(x + 1, y, borderTileID);
								}
                            }
                        }
                        break;

                    // ** LEFT
                    case 39:
                    case 41:
                    case 45:
                        if (x > 0)
                        {
                            if (AutomapIsBigRockFillTile(platformLayer.GetTile(x - 1, y)) ||
                               AutomapIsSingleBlockTile(platformLayer.GetTile(x - 1, y)))
                            {
								borderTileID = GetAutoBorder (platformLayer.GetTile (x, y), eBorderPosition.LEFT);
								if (borderTileID > -1)
								{
									AutomapSetTileOnFreePlatformLayer(x - 1, y, borderTileID);
								}
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Adds grass fringe around grass tiles on layer 6. Flat grass 4 and 5 may get a random plant
    /// above, then fringe 49 or 50 above, plus edge 54 on the left and 57 on the right. Tiles 66,
    /// 69, 70, 71, 73, 74, 76 and 77 get only the pieces in their own case. A side edge is skipped
    /// when the neighbour is itself a grass tile.
    /// </summary>
    private void AutomapPlatformsGrass()
    {
        int x, y;
        int tileID;

        tk2dRuntime.TileMap.Layer platformLayer = tilemapCore.Layers[6];

        for (x = 0; x < platformLayer.width; x++)
        {
            for (y = 0; y < platformLayer.height; y++)
            {
                tileID = platformLayer.GetTile(x, y);

                switch (tileID)
                {
                    case 4:
                    case 5:
                    {
                        // UP
						if (y < (platformLayer.height - 1))
						{
                            // The plant is tried before the fringe, so if the plant takes a
                            // platform layer above, the fringe still finds a later free layer;
                            // both go through the free-layer search and never replace other IDs.
                            AutomapSetRandomPlant(x, y + 1, true);
                            AutomapSetTileOnFreePlatformLayer(x, y + 1, (Random.value >= 0.5f) ? 49 : 50);
                        }

                        // LEFT
                        if(x > 0)
                        {
                            // Grass against grass needs no edge, which keeps a continuous grass
                            // strip free of inner edge tiles.
                            if(AutomapIsAllGrassTile(platformLayer.GetTile(x - 1, y)) == false)
                            {
                                AutomapSetTileOnFreePlatformLayer(x - 1, y, 54);
                            }
                        }

                        // RIGHT
                        if (x < (platformLayer.width - 1))
                        {
                            if (AutomapIsAllGrassTile(platformLayer.GetTile(x + 1, y)) == false)
                            {
                                AutomapSetTileOnFreePlatformLayer(x + 1, y, 57);
                            }
                        }
                    }
                    break;

                    case 66:
                    {
                        // UP
                        if (y < (platformLayer.height - 1))
                        {
                            AutomapSetTileOnFreePlatformLayer(x, y + 1, 60);
                        }

                        // LEFT
                        if (x > 0)
                        {
                            if (AutomapIsAllGrassTile(platformLayer.GetTile(x - 1, y)) == false)
                            {
                                AutomapSetTileOnFreePlatformLayer(x - 1, y, 54);
                            }
                        }
                    }
                    break;

                    case 69:
                    {
                        // UP
                        if (y < (platformLayer.height - 1))
                        {
                            AutomapSetTileOnFreePlatformLayer(x, y + 1, 63);
                        }

						// RIGHT
						if (x < (platformLayer.width - 1))
						{
							if (AutomapIsAllGrassTile(platformLayer.GetTile(x + 1, y)) == false)
							{
								AutomapSetTileOnFreePlatformLayer(x + 1, y, 57);
							}
						}
                    }
                    break;

					case 71:
					{
						// RIGHT
						if(x < (platformLayer.width - 1))
						{
							if(AutomapIsAllGrassTile(platformLayer.GetTile(x + 1, y)) == false)
							{
								AutomapSetTileOnFreePlatformLayer(x + 1, y, 57);
							}
						}
					}
					break;

					case 70:
					{
						// LEFT
						if(x > 0)
						{
							if(AutomapIsAllGrassTile(platformLayer.GetTile(x - 1, y)) == false)
							{
								AutomapSetTileOnFreePlatformLayer(x - 1, y, 54);
							}
						}
					}
					break;

					case 73:
					case 76:
					{
						// RIGHT
						if(x < (platformLayer.width - 1))
						{
							if(AutomapIsAllGrassTile(platformLayer.GetTile(x + 1, y)) == false)
							{
								AutomapSetTileOnFreePlatformLayer(x + 1, y, 57);
							}
						}
					}
					break;

					case 74:
					case 77:
					{
						// LEFT
						if(x > 0)
						{
							if(AutomapIsAllGrassTile(platformLayer.GetTile(x - 1, y)) == false)
							{
								AutomapSetTileOnFreePlatformLayer(x - 1, y, 54);
							}
						}
					}
					break;
                }
            }
        }
    }

	/// <summary>
	/// Seeds a plant above each rock fill, big or small, when the cell above is empty on layer 6
	/// and on layer 5, using the rock plant set. The y loop stops one row short of the top, so y +
	/// 1 is always on the map.
	/// </summary>
	private void AutomapPlaceRockPlants()
	{
		int x, y;
		int tileID;

		tk2dRuntime.TileMap.Layer platformLayer = tilemapCore.Layers[6];
		tk2dRuntime.TileMap.Layer backgroundLayer = tilemapCore.Layers[5];
		
		for (x = 0; x < platformLayer.width; x++)
		{
			for (y = 0; y < (platformLayer.height - 1); y++)
			{
				tileID = platformLayer.GetTile(x, y);
				
				if (AutomapIsGenericRockFillTile (tileID) && 
					platformLayer.GetTile(x, y + 1) == -1 && 
					backgroundLayer.GetTile(x, y + 1) == -1)
				{
					AutomapSetRandomPlant(x, y + 1, false);
				}
			}
		}
	}

    /// <summary>
    /// Gives each grass tile (4, 5 and 66 to 71) a chance of tile 111 in the cell above, placed on
    /// the first free platform layer.
    /// </summary>
    private void AutomapSetAmbientFlyes()
    {
        int x, y;
        int tileID;
        
        tk2dRuntime.TileMap.Layer platformLayer = tilemapCore.Layers[6];
       
        for (x = 0; x < platformLayer.width; x++)
        {
            for (y = 0; y < platformLayer.height; y++)
            {
                tileID = platformLayer.GetTile(x, y);

                if (tileID == 4 || tileID == 5 || (tileID >= 66 && tileID <= 71))
                {
                    // Random.value is at most 1, so this condition holds for about a fifth of
                    // eligible tiles.
                    if (Random.value < 0.2f)
                    {
                        AutomapSetTileOnFreePlatformLayer(x, y + 1, 111);
                    }
                }
            }
        }
    }
    #endregion

    #region AUTOMAP CORE
    /// <summary>
    /// Looks up, from a source tile and a side, the border tile placed on that side. It returns -1
    /// when the tile has no border for that side or is not listed, and every caller checks for -1
    /// before writing. Big fills 7, 8, 13 and 14 map to fixed IDs, while the other groups pick one
    /// of two variants with even odds, so two calls with the same input can differ.
    /// </summary>
    private int GetAutoBorder(int tileID, eBorderPosition borderPos)
    {
        int borderTileID = -1;
        
        switch (tileID)
        {
            case 7:
                switch (borderPos)
                {
                    case eBorderPosition.UP:
                        borderTileID = 1;
                        break;
                    case eBorderPosition.DOWN:
                        borderTileID = 100;
                        break;
                    case eBorderPosition.LEFT:
                        borderTileID = 6;
                        break;
                    case eBorderPosition.RIGHT:
                        borderTileID = 89;
                        break;
                }
                break;

            case 8:
                switch (borderPos)
                {
                    case eBorderPosition.UP:
                        borderTileID = 2;
                        break;
                    case eBorderPosition.DOWN:
                        borderTileID = 101;
                        break;
                    case eBorderPosition.LEFT:
                        borderTileID = 88;
                        break;
                    case eBorderPosition.RIGHT:
                        borderTileID = 9;
                        break;
                }
                break;

			case 13:
				switch (borderPos)
				{
					case eBorderPosition.UP:
						borderTileID = 82;
						break;
					case eBorderPosition.DOWN:
						borderTileID = 19;
						break;
					case eBorderPosition.LEFT:
						borderTileID = 12;
						break;
					case eBorderPosition.RIGHT:
						borderTileID = 95;
						break;
				}
				break;

			case 14:
				switch (borderPos)
				{
					case eBorderPosition.UP:
						borderTileID = 83;
						break;
					case eBorderPosition.DOWN:
						borderTileID = 20;
						break;
					case eBorderPosition.LEFT:
						borderTileID = 94;
						break;
					case eBorderPosition.RIGHT:
						borderTileID = 15;
						break;
				}
				break;

            // Small fill 10 and 11 borders on every side. The grass, slope and spike groups below
            // border only on the sides they list; for example, 31 and 32 return a border only for
            // DOWN.
            case 10:
            case 11:
                switch (borderPos)
                {
                    case eBorderPosition.UP:
                        borderTileID = (Random.value >= 0.5f) ? 97 : 98;
                        break;

                    case eBorderPosition.DOWN:
                        borderTileID = (Random.value >= 0.5f) ? 103 : 104;
                        break;

                    case eBorderPosition.LEFT:
                        borderTileID = (Random.value >= 0.5f) ? 96 : 102;
                        break;

                    case eBorderPosition.RIGHT:
                        borderTileID = (Random.value >= 0.5f) ? 99 : 105;
                        break;
                }
                break;

            case 4:
            case 5:
                switch (borderPos)
                {
                    case eBorderPosition.DOWN:
                        borderTileID = (Random.value >= 0.5f) ? 103 : 104;
                        break;

                    case eBorderPosition.LEFT:
                        borderTileID = (Random.value >= 0.5f) ? 96 : 102;
                        break;

                    case eBorderPosition.RIGHT:
                        borderTileID = (Random.value >= 0.5f) ? 99 : 105;
                        break;
                }
                break;

			case 73:
			case 74:
            case 76:
			case 77:
			    switch (borderPos)
				{
					case eBorderPosition.DOWN:
						borderTileID = (Random.value >= 0.5f) ? 103 : 104;
						break;
					case eBorderPosition.LEFT:
						borderTileID = (Random.value >= 0.5f) ? 96 : 102;
						break;
					case eBorderPosition.RIGHT:
						borderTileID = (Random.value >= 0.5f) ? 99 : 105;
						break;
				}
				break;

            case 30:
            case 34:
                switch (borderPos)
                {
                    case eBorderPosition.DOWN:
                        borderTileID = (Random.value >= 0.5f) ? 103 : 104;
                        break;
                    case eBorderPosition.LEFT:
                        borderTileID = (Random.value >= 0.5f) ? 96 : 102;
                        break;
                }
                break;

            case 33:
            case 35:
                switch (borderPos)
                {
					case eBorderPosition.DOWN:
						borderTileID = (Random.value >= 0.5f) ? 103 : 104;
						break;
					case eBorderPosition.RIGHT:
						borderTileID = (Random.value >= 0.5f) ? 99 : 105;
						break;
				}
				break;

            case 31:
            case 32:
                switch (borderPos)
                {
                    case eBorderPosition.DOWN:
                        borderTileID = (Random.value >= 0.5f) ? 103 : 104;
                        break;
                }
                break;

            case 24:
            case 28:
				switch (borderPos)
				{
					case eBorderPosition.UP:
						borderTileID = (Random.value >= 0.5f) ? 97 : 98;
						break;
					case eBorderPosition.LEFT:
						borderTileID = (Random.value >= 0.5f) ? 96 : 102;
						break;
				}
				break;

			case 27:
			case 29:
                switch (borderPos)
                {
					case eBorderPosition.UP:
						borderTileID = (Random.value >= 0.5f) ? 97 : 98;
						break;
					case eBorderPosition.RIGHT:
						borderTileID = (Random.value >= 0.5f) ? 99 : 105;
						break;
                }
			    break;

			case 25:
			case 26:
				switch (borderPos)
				{
				    case eBorderPosition.UP:
					    borderTileID = (Random.value >= 0.5f) ? 97 : 98;
					    break;
				}
				break;

			case 66:
				switch (borderPos)
				{
					case eBorderPosition.DOWN:
						borderTileID = (Random.value >= 0.5f) ? 103 : 104;
						break;
					case eBorderPosition.LEFT:
						borderTileID = (Random.value >= 0.5f) ? 96 : 102;
						break;
				}
				break;

			case 70:
				switch (borderPos)
				{
				    case eBorderPosition.LEFT:
					    borderTileID = (Random.value >= 0.5f) ? 96 : 102;
					    break;
				}
				break;

			case 69:
				switch (borderPos)
				{
					case eBorderPosition.DOWN:
						borderTileID = (Random.value >= 0.5f) ? 103 : 104;
						break;
					case eBorderPosition.RIGHT:
						borderTileID = (Random.value >= 0.5f) ? 99 : 105;
						break;
				}
				break;

			case 71:
				switch (borderPos)
				{
				    case eBorderPosition.RIGHT:
					    borderTileID = (Random.value >= 0.5f) ? 99 : 105;
					    break;
				}
				break;

            // Background rock IDs get the background border set (78 to 92), separate from the
            // platform borders (96 to 105 and the fixed big-fill IDs).
            case 85:
            case 86:
                switch (borderPos)
                {
                    case eBorderPosition.UP:
                        borderTileID = (Random.value >= 0.5f) ? 79 : 80;
                        break;
                    case eBorderPosition.DOWN:
                        borderTileID = (Random.value >= 0.5f) ? 91 : 92;
                        break;
                    case eBorderPosition.LEFT:
                        borderTileID = (Random.value >= 0.5f) ? 78 : 84;
                        break;
                    case eBorderPosition.RIGHT:
                        borderTileID = (Random.value >= 0.5f) ? 81 : 87;
                        break;
                }
                break;

            case 72:
                switch (borderPos)
                {
                    case eBorderPosition.UP:
                        borderTileID = (Random.value >= 0.5f) ? 79 : 80;
                        break;
                    case eBorderPosition.LEFT:
                        borderTileID = (Random.value >= 0.5f) ? 78 : 84;
                        break;
                }
                break;

            case 75:
                switch (borderPos)
                {
                    case eBorderPosition.UP:
                        borderTileID = (Random.value >= 0.5f) ? 79 : 80;
                        break;
                    case eBorderPosition.RIGHT:
                        borderTileID = (Random.value >= 0.5f) ? 81 : 87;
                        break;
                }
                break;

            case 90:
                switch (borderPos)
                {
                    case eBorderPosition.DOWN:
                        borderTileID = (Random.value >= 0.5f) ? 91 : 92;
                        break;
                    case eBorderPosition.LEFT:
                        borderTileID = (Random.value >= 0.5f) ? 78 : 84;
                        break;
                }
                break;

            case 93:
                switch (borderPos)
                {
                    case eBorderPosition.DOWN:
                        borderTileID = (Random.value >= 0.5f) ? 91 : 92;
                        break;
                    case eBorderPosition.RIGHT:
                        borderTileID = (Random.value >= 0.5f) ? 81 : 87;
                        break;
                }
                break;

            // Pinchos
            case 37:
            case 38:
            case 40:
                switch (borderPos)
                {
                    case eBorderPosition.DOWN:
                        borderTileID = (Random.value >= 0.5f) ? 103 : 104;
                        break;
                }
                break;

            case 43:
            case 44:
            case 46:
                switch (borderPos)
                {
                    case eBorderPosition.UP:
                        borderTileID = (Random.value >= 0.5f) ? 97 : 98;
                        break;
                }
                break;

            case 36:
            case 42:
            case 47:
                switch (borderPos)
                {
                    case eBorderPosition.RIGHT:
                        borderTileID = (Random.value >= 0.5f) ? 99 : 105;
                        break;
                }
                break;

            case 39:
            case 41:
            case 45:
                switch (borderPos)
                {
                    case eBorderPosition.LEFT:
                        borderTileID = (Random.value >= 0.5f) ? 96 : 102;
                        break;
                }
                break;
        }

        return borderTileID;
    } 

	/// <summary>
	/// Places one randomly chosen plant at (x, y): 48, 51, 52 or 53 on grass ground, 55 or 56 on
	/// rock. A coin flip picks whether a background layer (1 to 4) or a platform layer (6 to 9) is
	/// tried first, with the other as fallback. Platform layers are used only while layer 8 is
	/// empty at that cell, and if every attempt fails nothing is placed.
	/// </summary>
	private void AutomapSetRandomPlant(int x, int y, bool isGrassGround)
	{
		// ** Solo dejamos que se "siembre" un 20% del total de posiciones libres disponibles.
		if(Random.value > 0.2f)
		{
			return;
		}

		int[] tiles;

		if(isGrassGround)
		{
			int[] tilePlants = {48, 51, 52, 53};

			tiles = tilePlants;
		}
		else
		{
			int[] tilePlants = {55, 56};

			tiles = tilePlants;
		}

		// Random.Range with int arguments excludes the upper bound, so the index is always a valid
		// slot of tiles.
		int randomIndex = Random.Range(0, tiles.Length);
		bool putOnBackgroundLayer = (Random.value >= 0.5f);

		bool result = false;

		if(putOnBackgroundLayer)
		{
			result = AutomapSetTileOnFreeBackgroundLayer(x, y, tiles[randomIndex]);

			// Si no conseguimos dejar el tile y la capa de fondo está libre, ponemos el plano.
			if(!result && tilemapCore.Layers[8].GetTile(x, y) == -1)
			{
                result = AutomapSetTileOnFreePlatformLayer(x, y, tiles[randomIndex]);
			}
		}
		else
		{
			if(tilemapCore.Layers[8].GetTile(x, y) == -1)
			{
                result = AutomapSetTileOnFreePlatformLayer(x, y, tiles[randomIndex]);
			}

			if(!result)
			{
                result = AutomapSetTileOnFreeBackgroundLayer(x, y, tiles[randomIndex]);
			}
		}
	}

    // Busca y Asigna un hueco de capa de plataforma libre (-1) o con el mismo tileID.
    private bool AutomapSetTileOnFreePlatformLayer(int x, int y, int tileID)
    {
        // Checks layers 6, 7, 8 and 9 in that order and writes into the first that is empty or
        // already holds tileID. Accepting the same ID means a repeated placement reuses the
        // existing copy rather than adding a second one higher up. Returns false, writing nothing,
        // when all four hold other tiles.
        int currentTileID;

        for (int layer = 6; layer < 10; layer++)
        {
            currentTileID = tilemapCore.Layers[layer].GetTile(x, y);

            if (currentTileID == -1 || currentTileID == tileID)
            {
                tilemapCore.Layers[layer].SetTile(x, y, tileID);

                return true;
            }
        }

        return false;
    }

    // Busca y Asigna un hueco de capa del fondo libre (-1) o con el mismo tileID.
    private bool AutomapSetTileOnFreeBackgroundLayer(int x, int y, int tileID)
    {
        // Same search over layers 1 to 4; layer 5 is never written by either helper.
        int currentTileID;

        for (int layer = 1; layer < 5; layer++)
        {
            currentTileID = tilemapCore.Layers[layer].GetTile(x, y);

            if (currentTileID == -1 || currentTileID == tileID)
            {
                tilemapCore.Layers[layer].SetTile(x, y, tileID);

                return true;
            }
        }

        return false;
    }
    #endregion

    #region AUTOMAP TILE CHECKERS
    /// <summary>
    /// Every grass-topped ID: flat grass 4 and 5, the range 66 to 71, and 73, 74, 76 and 77, which
    /// AutomapSetGrassSlope writes beneath grass slopes.
    /// </summary>
    private bool AutomapIsAllGrassTile(int tileID)
    {
        if (tileID == 4 || tileID == 5 || (tileID >= 66 && tileID <= 71) || tileID == 73 || tileID == 74 || tileID == 76 || tileID == 77)
        {
            return true;
        }

        return false;
    }
	/// <summary>
	/// Only flat grass 4 and 5; AutomapPlaceSlopes grows grass slopes from these alone.
	/// </summary>
	private bool AutomapIsPlainGrassTile(int tileID)
	{
		if(tileID == 4 || tileID == 5)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Covers flat grass, small fill 10 and 11, every slope ID from 24 to 35, and the grass slope
	/// set 66 to 71, 73, 74, 76 and 77.
	/// </summary>
	private bool AutomapIsSmallRockTile(int tileID)
    {
        if (tileID == 4 || tileID == 5 ||
            tileID == 10 || tileID == 11 ||
            (tileID >= 24 && tileID <= 35) ||
			(tileID >= 66 && tileID <= 71) || 
			tileID == 73 || tileID == 74 || tileID == 76 || tileID == 77)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The big fill IDs. AutomapRockFillIntegrityCheck rewrites any of them to the variant its
    /// position dictates, and GetAutoBorder gives each a fixed border.
    /// </summary>
    private bool AutomapIsBigRockFillTile(int tileID)
    {
        if (tileID == 7 ||
            tileID == 8 ||
            tileID == 13 ||
            tileID == 14)
        {
            return true;
        }

        return false;
    }

	private bool AutomapIsSmallRockFillTile(int tileID)
	{
		if (tileID == 10 ||
			tileID == 11)
		{
			return true;
		}
		
		return false;
	}

    /// <summary>
    /// Any rock fill, big or small; slopes and rock plants are grown only next to these.
    /// </summary>
    private bool AutomapIsGenericRockFillTile(int tileID)
    {
        if (AutomapIsBigRockFillTile(tileID) || AutomapIsSmallRockFillTile(tileID))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// IDs that overlap passes treat as blocks receiving rock and spike borders.
    /// </summary>
    private bool AutomapIsSingleBlockTile(int tileID)
    {
        if (tileID == 0 ||
            tileID == 18 ||
            tileID == 21 || 
            tileID == 22 || 
            tileID == 23)
        {
            return true;
        }

        return false;
    }

	/// <summary>
	/// Construction block IDs, including 164 and 165.
	/// </summary>
	private bool AutomapIsConstructionBlockTile(int tileID)
	{
		if ((tileID >= 150 && tileID <= 153) ||
			(tileID >= 156 && tileID <= 169))
		{
			return true;
		}
		
		return false;
	}

    /// <summary>
    /// The IDs ClearAutomapping erases, which cover every border, fringe, plant and fly tile the
    /// automap passes write. Slope IDs 24 to 35 and 66 to 77 are not in the list, so slopes from
    /// AutomapPlaceSlopes survive a clear.
    /// </summary>
    private bool AutomapIsDecorationTile(int tileID)
    {
        if (tileID == 1 || tileID == 2 || tileID == 6 || tileID == 9 ||
            tileID == 12 || tileID == 15 || tileID == 19 || tileID == 20 ||
			(tileID >= 48 && tileID <= 57) ||
			tileID == 60 ||
			tileID == 63 ||
			(tileID >= 78 && tileID <= 83) ||
			tileID == 84 ||
			tileID == 87 ||
			tileID == 88 ||
			tileID == 89 ||
			tileID == 91 ||
			tileID == 92 ||
			(tileID >= 94 && tileID <= 105) ||
			tileID == 111)
        {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// The six plant IDs AutomapSetRandomPlant can place, which AutomapPlatformsEmptyTiles treats
    /// as empty.
    /// </summary>
    private bool AutomapIsBreakablePlantTile(int tileID)
    {
        int[] tileList = { 48, 51, 52, 53, 55, 56 };

        for (int i = 0; i < 6; i++)
        {
            if (tileID == tileList[i])
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region AUTOMAP DUPLICATES CHECKER
    /// <summary>
    /// Walks every cell, using layer 1's size, and for each layer from 0 to 9 in turn clears tiles
    /// on higher layers that fall in the same duplicate group as that layer's tile. The lowest copy
    /// is the one kept. It does not rebuild the map.
    /// </summary>
    public void AutomapRemoveDuplicates()
    {
        Debug.Log(">> TILEMAP: Automapping ELIMINANDO DUPLICADOS...");

        int x, y, layer;

        tk2dRuntime.TileMap.Layer backgroundLayer = tilemapCore.Layers[1];

        // Recorremos exhaustivamente el mapa por filas
        for (y = 0; y < backgroundLayer.height; y++)
        {
            for (x = 0; x < backgroundLayer.width; x++)
            {
                // A partir de una Layer concreta, buscamos algún Tile DUPLICADO (no vacío) en las capas
                // inmediatamente superiores.
                for (layer = 0; layer < 10; layer++)
                {
                    AutomapCheckDuplicateTile(layer, x, y);
                }
            }
        }
    }

    /// <summary>
    /// Example: layer 7 holds 97 and layer 9 holds 1 at one cell; both are upper borders, so layer
    /// 9 is cleared. An empty starting tile is skipped, and a tile cleared here reads as empty when
    /// its own layer's turn comes.
    /// </summary>
    private void AutomapCheckDuplicateTile(int layerIndex, int x, int y)
    {
        tk2dRuntime.TileMap.Layer iniLayer = tilemapCore.Layers[layerIndex];

        int tile1 = iniLayer.GetTile(x, y);

        if(tile1 == -1)
        {
            return;
        }

        int tile2;
        
        // Empezamos a recorrer las capas inmediatamente superiores a iniLayer.
        for (int i = (layerIndex + 1); i < 10; i++)
        {
            iniLayer = tilemapCore.Layers[i];

            tile2 = iniLayer.GetTile(x, y);

            if(AutomapAreDuplicateTiles(tile1, tile2))
            {
                iniLayer.SetTile(x, y, -1);
            }
        }

    }

    /// <summary>
    /// Groups one to four are exactly GetAutoBorder's UP, DOWN, LEFT and RIGHT outputs for platform
    /// tiles, so any two borders for the same side at one cell match whichever tile produced them.
    /// The remaining groups pair random variants such as 49 and 50 or 79 and 80, or single IDs.
    /// Unlisted IDs, including -1, never match, so empty layers are left alone.
    /// </summary>
    private bool AutomapAreDuplicateTiles(int tile1, int tile2)
    {
        // 1- Bordes superiores
        if (tile1 == 1 || tile1 == 2 || tile1 == 82 || tile1 == 83 || tile1 == 97 || tile1 == 98)
        {
            if (tile2 == 1 || tile2 == 2 || tile2 == 82 || tile2 == 83 || tile2 == 97 || tile2 == 98)
            {
                return true;
            }
        }

        // 2- Bordes inferiores
        if (tile1 == 19 || tile1 == 20 || tile1 == 100 || tile1 == 101 || tile1 == 103 || tile1 == 104)
        {
            if (tile2 == 19 || tile2 == 20 || tile2 == 100 || tile2 == 101 || tile2 == 103 || tile2 == 104)
            {
                return true;
            }
        }

		// 3- Bordes izquierdos
		if (tile1 == 6 || tile1 == 12 || tile1 == 88 || tile1 == 94 || tile1 == 96 || tile1 == 102)
		{
			if (tile2 == 6 || tile2 == 12 || tile2 == 88 || tile2 == 94 || tile2 == 96 || tile2 == 102)
			{
				return true;
			}
		}

		// 4- Bordes derechos
		if (tile1 == 9 || tile1 == 15 || tile1 == 89 || tile1 == 95 || tile1 == 99 || tile1 == 105)
		{
			if (tile2 == 9 || tile2 == 15 || tile2 == 89 || tile2 == 95 || tile2 == 99 || tile2 == 105)
			{
				return true;
			}
		}

		// 5- HIERBAS
		if (tile1 == 49 || tile1 == 50) {

			if (tile2 == 49 || tile2 == 50) {
				return true;
			}
		}

		if (tile1 == 54) {

			if (tile2 == 54) {
				return true;
			}
		}

		if (tile1 == 57) {

			if (tile2 == 57) {
				return true;
			}
		}

		// 6- ARBUSTOS PEQUEÑOS
		if (tile1 == 48 || tile1 == 51 || tile1 == 52 || tile1 == 53 ||
			tile1 == 55 || tile1 == 56) {
			
			if (tile2 == 48 || tile2 == 51 || tile2 == 52 || tile2 == 53 ||
				tile2 == 55 || tile2 == 56) {
				return true;
			}
		}

		if (tile1 == 60) {

			if (tile2 == 60) {
				return true;
			}
		}

		if (tile1 == 63) {

			if (tile2 == 63) {
				return true;
			}
		}

        // 7- Bordes del fondo
        if (tile1 == 79 || tile1 == 80) {

            if (tile2 == 79 || tile2 == 80) {
                return true;
            }
        }

        if (tile1 == 91 || tile1 == 92) {

            if (tile2 == 91 || tile2 == 92) {
                return true;
            }
        }

        if (tile1 == 78 || tile1 == 84) {

            if (tile2 == 78 || tile2 == 84) {
                return true;
            }
        }

        if (tile1 == 81 || tile1 == 87) {

            if (tile2 == 81 || tile2 == 87) {
                return true;
            }
        }

		return false;
    }

    #endregion

    /// <summary>
    /// Removes every decoration ID from layers 0 to 9 and destroys all objects tagged
    /// AutomapObject. The rebuild can be skipped when a caller, like Automapping, builds later.
    /// </summary>
    public void ClearAutomapping(bool rebuildTilemap = true)
    {
        tilemapCore = GetComponent<tk2dTileMap>();

        // Eliminar automapping de TODAS las capas del mapa
        for (int i = 0; i < 10; i++)
        {
            int x, y;
            tk2dRuntime.TileMap.Layer currentLayer = tilemapCore.Layers[i];

            for (x = 0; x < currentLayer.width; x++)
            {
                for (y = 0; y < currentLayer.height; y++)
                {
                    // ** BARREMOS las capas del AUTOMAPPING (decorado).
                    if (AutomapIsDecorationTile(currentLayer.GetTile(x, y)))
                    {
                        currentLayer.SetTile(x, y, -1);
                    }
                }
            }
        }

        // ** Si hemos creado objetos, los eliminamos!
        GameObject[] objectsAutomap = GameObject.FindGameObjectsWithTag("AutomapObject");
        foreach (GameObject objAMap in objectsAutomap)
        {
            // DestroyImmediate also works in edit mode, where Destroy is not allowed.
            DestroyImmediate(objAMap);
        }

        // Reconstruimos el tilemap
        if (rebuildTilemap) tilemapCore.Build();
    }


    

	/// <summary>
	/// Overwrites every cell of layer 6 with big rock fill in a repeating 2 by 2 pattern indexed as
	/// [x % 2, y % 2]: (0,0) gets 13, (0,1) gets 7, (1,0) gets 14 and (1,1) gets 8. Anything
	/// already on layer 6 is lost.
	/// </summary>
	public void AutomapRockAutoFill()
	{
		tilemapCore = GetComponent<tk2dTileMap>();

		tk2dRuntime.TileMap.Layer platformLayer = tilemapCore.Layers[6];

		int [,] floorTilesLoop = new int[,] {{13, 7},
			{14, 8}};

		for (int x = 0; x < platformLayer.width; x++)
		{
			for (int y = 0; y < platformLayer.height; y++)
			{
				platformLayer.SetTile(x, y, floorTilesLoop[x % 2, y % 2]);
			}
		}
		
		tilemapCore.Build();
	}

	/// <summary>
	/// Reapplies the same 2 by 2 pattern only to cells already holding big fill, on layers 6 and 9,
	/// so hand-placed fill matches its position: a 7 painted at (4,4) becomes 13. Other tiles are
	/// untouched. It builds the map itself, so a call from Automapping builds twice.
	/// </summary>
	public void AutomapRockFillIntegrityCheck()
	{
		tilemapCore = GetComponent<tk2dTileMap>();
		
        tk2dRuntime.TileMap.Layer platformLayer = tilemapCore.Layers[6];
        tk2dRuntime.TileMap.Layer platformLayerNoCollision = tilemapCore.Layers[9];
		
		int [,] floorTilesLoop = new int[,] {{13, 7},
			{14, 8}};
		
		for (int x = 0; x < platformLayer.width; x++)
		{
			for (int y = 0; y < platformLayer.height; y++)
			{
				int tile = platformLayer.GetTile(x, y);
				
                if(AutomapIsBigRockFillTile(tile))
				{
					platformLayer.SetTile(x, y, floorTilesLoop[x % 2, y % 2]);
				}

                tile = platformLayerNoCollision.GetTile(x, y);

                if(AutomapIsBigRockFillTile(tile))
                {
                    platformLayerNoCollision.SetTile(x, y, floorTilesLoop[x % 2, y % 2]);
                }
			}
		}
		
		tilemapCore.Build();
	}

	/// <summary>
	/// Grows slope pieces next to rock fill and flat grass on layer 6, then background slope pieces
	/// next to 85 and 86 on layer 1. Tiles written during a scan may be visited later, but no ID
	/// written here passes the tests that start a slope, so pieces never cascade.
	/// </summary>
	public void AutomapPlaceSlopes()
	{
		tilemapCore = GetComponent<tk2dTileMap>();

		int x, y;
		int tileID;

		tk2dRuntime.TileMap.Layer platformLayer = tilemapCore.Layers[6];
		
		for (x = 0; x < platformLayer.width; x++)
		{
			for (y = 0; y < platformLayer.height; y++)
			{
				tileID = platformLayer.GetTile(x, y);
				
				if (AutomapIsGenericRockFillTile (tileID))
				{
					AutomapSetRockSlope_GROUND(x, y, platformLayer);
					AutomapSetRockSlope_CEILING(x, y, platformLayer);
				}
				else if(AutomapIsPlainGrassTile(tileID))
				{
					AutomapSetGrassSlope(x, y, platformLayer);
				}
			}
		}

		tk2dRuntime.TileMap.Layer backgroundLayer = tilemapCore.Layers[1];
		
		for (x = 0; x < backgroundLayer.width; x++)
		{
			for (y = 0; y < backgroundLayer.height; y++)
			{
				tileID = backgroundLayer.GetTile(x, y);
				
				if (tileID == 85 || tileID == 86)
				{
					AutomapSetBackgroundRockSlope(x, y, backgroundLayer);
				}
			}
		}
		
		tilemapCore.Build();
	}

	/// <summary>
	/// Needs a row below. On the left, if the two cells beside are empty and both sit on rock fill,
	/// it places the pair 32, 33; if only the adjacent cell qualifies, it places 35. The pair is
	/// tried first and fills x-1, so the single test then fails and never overwrites it, and the
	/// right side mirrors this with 30, 31 and 34. Example: rock at (5,3), empty (3,3) and (4,3),
	/// rock at (3,2) and (4,2) gives 32 at (3,3) and 33 at (4,3).
	/// </summary>
	private void AutomapSetRockSlope_GROUND(int x, int y, tk2dRuntime.TileMap.Layer layer)
	{
		if (y - 1 >= 0)
		{
			if (x - 2 >= 0 && layer.GetTile(x - 2, y) == -1 && layer.GetTile(x - 1, y) == -1 
				&& AutomapIsGenericRockFillTile(layer.GetTile(x - 2, y - 1)) 
				&& AutomapIsGenericRockFillTile(layer.GetTile(x - 1, y - 1)))
			{
                layer.SetTile(x - 2, y, 32);
                layer.SetTile(x - 1, y, 33);
			}

			if (x - 1 >= 0 && layer.GetTile(x - 1, y) == -1 && AutomapIsGenericRockFillTile(layer.GetTile(x - 1, y - 1)))
			{
                layer.SetTile(x - 1, y, 35);
			}
			
			if (x + 2 <= (layer.width - 1) && layer.GetTile(x + 2, y) == -1 && layer.GetTile(x + 1, y) == -1 && 
				AutomapIsGenericRockFillTile(layer.GetTile(x + 2, y - 1)) && 
				AutomapIsGenericRockFillTile(layer.GetTile(x + 1, y - 1)))
			{
                layer.SetTile(x + 1, y, 30);
                layer.SetTile(x + 2, y, 31);
			}

			if (x + 1 <= (layer.width - 1) && layer.GetTile(x + 1, y) == -1 && AutomapIsGenericRockFillTile(layer.GetTile(x + 1, y - 1)))
			{
                layer.SetTile(x + 1, y, 34);
			}
		}
	}

	/// <summary>
	/// Same layout as the rock ground slope with grass pieces, 68, 69 or 71 on the left and 66, 67
	/// or 70 on the right. It also replaces the rock fill under the outermost piece with 74, 77, 73
	/// or 76 respectively.
	/// </summary>
	private void AutomapSetGrassSlope(int x, int y, tk2dRuntime.TileMap.Layer layer)
	{
		if (y - 1 >= 0)
		{
			if (x - 2 >= 0 && layer.GetTile(x - 2, y) == -1 && layer.GetTile(x - 1, y) == -1 
				&& AutomapIsGenericRockFillTile(layer.GetTile(x - 2, y - 1)) 
				&& AutomapIsGenericRockFillTile(layer.GetTile(x - 1, y - 1)))
			{
				layer.SetTile(x - 2, y, 68);
				layer.SetTile(x - 1, y, 69);
				layer.SetTile(x - 2, y - 1, 74);
			}
			
			if (x - 1 >= 0 && layer.GetTile(x - 1, y) == -1 && AutomapIsGenericRockFillTile(layer.GetTile(x - 1, y - 1)))
			{
				layer.SetTile(x - 1, y, 71);
				layer.SetTile(x - 1, y - 1, 77);
			}
			
			if (x + 2 <= (layer.width - 1) && layer.GetTile(x + 2, y) == -1 && layer.GetTile(x + 1, y) == -1 && 
				AutomapIsGenericRockFillTile(layer.GetTile(x + 2, y - 1)) && 
				AutomapIsGenericRockFillTile(layer.GetTile(x + 1, y - 1)))
			{
				layer.SetTile(x + 1, y, 66);
				layer.SetTile(x + 2, y, 67);
				layer.SetTile(x + 2, y - 1, 73);
			}
			
			if (x + 1 <= (layer.width - 1) && layer.GetTile(x + 1, y) == -1 && AutomapIsGenericRockFillTile(layer.GetTile(x + 1, y - 1)))
			{
				layer.SetTile(x + 1, y, 70);
				layer.SetTile(x + 1, y - 1, 76);
			}
		}
	}

    /// <summary>
    /// Mirror of the ground rule for overhangs: it checks the row above, y + 1, for rock fill
    /// beside the empty cells, placing 26, 27 or 29 on the left and 24, 25 or 28 on the right.
    /// </summary>
    private void AutomapSetRockSlope_CEILING(int x, int y, tk2dRuntime.TileMap.Layer layer)
    {
        if (y + 1 < layer.height)
        {
            if (x - 2 >= 0 && layer.GetTile(x - 2, y) == -1 && layer.GetTile(x - 1, y) == -1
                && AutomapIsGenericRockFillTile(layer.GetTile(x - 2, y + 1))
                && AutomapIsGenericRockFillTile(layer.GetTile(x - 1, y + 1)))
            {
                layer.SetTile(x - 2, y, 26);
                layer.SetTile(x - 1, y, 27);
            }

            if (x - 1 >= 0 && layer.GetTile(x - 1, y) == -1 && AutomapIsGenericRockFillTile(layer.GetTile(x - 1, y + 1)))
            {
                layer.SetTile(x - 1, y, 29);
            }

            if (x + 2 <= (layer.width - 1) && layer.GetTile(x + 2, y) == -1 && layer.GetTile(x + 1, y) == -1 &&
                AutomapIsGenericRockFillTile(layer.GetTile(x + 2, y + 1)) &&
                AutomapIsGenericRockFillTile(layer.GetTile(x + 1, y + 1)))
            {
                layer.SetTile(x + 1, y, 24);
                layer.SetTile(x + 2, y, 25);
            }

            if (x + 1 <= (layer.width - 1) && layer.GetTile(x + 1, y) == -1 && AutomapIsGenericRockFillTile(layer.GetTile(x + 1, y + 1)))
            {
                layer.SetTile(x + 1, y, 28);
            }
        }
    }

	/// <summary>
	/// For background rock 85 or 86, an empty side neighbour gets 93 on the left or 90 on the right
	/// when the cell below that neighbour is also 85 or 86, and 75 or 72 when the cell above is.
	/// The below test runs first and fills the cell, so when both apply the below piece is kept.
	/// </summary>
	private void AutomapSetBackgroundRockSlope(int x, int y, tk2dRuntime.TileMap.Layer layer)
	{
		if (y - 1 >= 0)
		{
			if (x - 1 >= 0 && layer.GetTile(x - 1, y) == -1)
			{
				if (layer.GetTile(x - 1, y - 1) == 85 || 
					layer.GetTile(x - 1, y - 1) == 86)
				{
					layer.SetTile(x - 1, y, 93);
				}
			}
			
			if (x + 1 <= (layer.width - 1) && layer.GetTile(x + 1, y) == -1)
			{
				if (layer.GetTile(x + 1, y - 1) == 85 || 
					layer.GetTile(x + 1, y - 1) == 86)
				{
					layer.SetTile(x + 1, y, 90);
				}
			}
		}
		if (y + 1 < layer.height)
		{
			if (x - 1 >= 0 && layer.GetTile(x - 1, y) == -1)
			{
				if (layer.GetTile(x - 1, y + 1) == 85 || 
					layer.GetTile(x - 1, y + 1) == 86)
				{
					layer.SetTile(x - 1, y, 75);
				}
			}
			
			if (x + 1 <= (layer.width - 1) && layer.GetTile(x + 1, y) == -1)
			{
				if (layer.GetTile(x + 1, y + 1) == 85 || 
					layer.GetTile(x + 1, y + 1) == 86)
				{
					layer.SetTile(x + 1, y, 72);
				}
			}
		}
	}

    #region SPRITE TEXT CREATION
    /// <summary>
    /// Default overload, sized so each tile covers exactly one density block.
    /// </summary>
    public Texture2D CreateTextureByTilemap()
    {
        tilemapCore = GetComponent<tk2dTileMap>();
        return CreateTextureByTilemap(tilemapCore.width * pixelDensityWidth, tilemapCore.height * pixelDensityHeight, tilemapCore);
    }

    /// <summary>
    /// Fills every pixel with the transparent empty colour, then for each platform layer 6 to 9
    /// paints a block wherever IsPlatformFullBlock holds, so a cell shows if any of the four layers
    /// has a full block. Tile (column, row) maps to pixel origin (column * pixelDensityWidth, row *
    /// pixelDensityHeight) whatever width and height are passed, so those must equal tile counts
    /// times density. Point filtering keeps block edges sharp.
    /// </summary>
    public Texture2D CreateTextureByTilemap(int width, int height, tk2dTileMap tk2dtilemap)
    {
        
        Texture2D myTexture = new Texture2D(width, height, TextureFormat.RGBA32, false);
        myTexture.filterMode = FilterMode.Point;
        myTexture.wrapMode = TextureWrapMode.Clamp;

        BackgroundColorTexture(width, height, myTexture, colorEmptyPixel);

        for(int i = 6; i < 10; i++)
        {
            int row = 0;
            int y = 0;
            while (row < tk2dtilemap.Layers[i].height)
            {
                int column = 0;
                int x = 0;
                while(column < tk2dtilemap.Layers[i].width)
                {
                    if (IsPlatformFullBlock(tk2dtilemap.Layers[i].GetTile(column, row)))
                    {
                        SetPixelByTile(x, y, myTexture, tk2dtilemap, colorFullPixel);
                    }

                    column++;
                    x += pixelDensityWidth;
                }

                row++;
                y += pixelDensityHeight;
            }
        }

        return myTexture;
    }

    /// <summary>
    /// Writes one colour to every pixel with SetPixel, row by row.
    /// </summary>
    private void BackgroundColorTexture(int width, int height, Texture2D texture, Color color)
    {
        for (int row = 0; row < height; row++)
        {
            for (int column = 0; column < width; column++)
            {
                texture.SetPixel(column, row, color);
            }
        }
    }

    /// <summary>
    /// Same per-pixel fill with a single colour as BackgroundColorTexture.
    /// </summary>
    private void BackgroundPatternTexture(int width, int height, Texture2D texture, Color color)
    {
        for (int row = 0; row < height; row++)
        {
            for (int column = 0; column < width; column++)
            {
                texture.SetPixel(column, row, color);
            }
        }
    }

    /// <summary>
    /// Fills the density block whose lower-left pixel is (x, y); at density 2, tile (3,1) covers
    /// pixels x 6 to 7 and y 2 to 3.
    /// </summary>
    private void SetPixelByTile(int x, int y, Texture2D texture, tk2dTileMap tk2dtilemap, Color color)
    {
        for (int i = 0; i < pixelDensityHeight; i++)
        {
            for (int j = 0; j < pixelDensityWidth; j++)
            {
                texture.SetPixel(x + j, y + i, color);
            }
        }
    }
    #endregion

    #endregion // Public methods
}
