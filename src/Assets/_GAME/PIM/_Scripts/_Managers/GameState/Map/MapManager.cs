/*
 * Draws a minimap. Scene objects found at setup (shops, save points, doors, transit points,
 * recyclers and quest advisors), plus quest items and the first player, each get a sprite under
 * `parent`, placed by scaling their offset from the tile map's position by `factor`.
 * StatsScreenManager.initialize must call initializeDataMap before any mark array exists, and Show
 * then calls updateMarks, setFogWithPlayer and updateEraserTiled to refresh positions, visibility
 * and fog. Update runs every frame: it animates marks, scrolls the light texture, fades the
 * signal-lost text and lets accept, cancel or map close the stats screen. When the player is
 * outside map zone 0, or the level's mapID is 0, the map turns gray and the marks are hidden
 * behind a signal-lost message.
 */
using UnityEngine;
using Rewired;

public class MapManager : MonoBehaviour
{
    /// <summary>
    /// Its material's texture is scrolled by updateLightEffect, and isSignalLost calls SetActive on
    /// it with no null check, so it must be assigned before updateMarks runs.
    /// </summary>
    public GameObject lightEffect;
    /// <summary>
    /// Only y is used: the offset is lightSpeed.y * timeAnims wrapped into 0..1, so 0.2 gives one
    /// full scroll every 5 seconds.
    /// </summary>
    public Vector2 lightSpeed = new Vector2(0f, 0.2f);
    Vector2 uvOffset = new Vector2(0f, 0f);
    Material materialLight;

    /// <summary>
    /// Seconds accumulated in Update since initializeLightEffect reset it; one clock drives the
    /// light scroll and all mark animations.
    /// </summary>
    float timeAnims = 0;
    public Color colorFog;

    public GameObject map;
    /// <summary>
    /// The two corners of the drawn map: the gap between their local positions, divided by the zone
    /// size, gives factor.
    /// </summary>
    public Transform initMark;
    public Transform finiMark;
    public tk2dSprite playerMarkPrefab;
    public tk2dSprite objectiveMarkPrefab;
    public tk2dSprite dungeonMarkPrefab;
    public tk2dSprite recyclingPointMarkPrefab;
    public tk2dSprite savegameRoomMarkPrefab;
    public tk2dSprite transitionMarkPrefab;
    public tk2dSprite shopMarkPrefab;
    public tk2dSprite saveMarkPrefab;
    public tk2dSprite questMarkPrefab;
    public GameObject signalLost;
    public FogOfWar fogOfWar;
    public GameObject parent;

    /// <summary>
    /// Holds one entry. updateAnimMarks returns early while it is null, so no mark animates before
    /// initializePlayerMarks has run.
    /// </summary>
    tk2dSprite[] playerMarks;
    tk2dSprite[] objectMarks;
    /// <summary>
    /// roomMarks, saveMarks, shopMarks and questMarks share indexes with doors, saves, shops and
    /// questAdvisorMarks, which the update methods rely on to hide a mark by its source's index.
    /// </summary>
    tk2dSprite[] roomMarks;
    tk2dSprite[] transitionMarks;
    tk2dSprite[] questMarks;
    tk2dSprite[] saveMarks;
    tk2dSprite[] shopMarks;
    /// <summary>
    /// Same index as transitionMarks; picks the axis along which updateAnimMarks bobs each mark.
    /// </summary>
    Global.eDirection[] directionTransitionsMark;

    Material materialMap;
    Shader shaderGray;
    Shader shaderBlue;
    /// <summary>
    /// Static, so it is shared by every MapManager; set in initializeDataMap and used as the world
    /// origin for every mark position.
    /// </summary>
    static TileMapManager tileMap;
    LevelManager.QuestItemMapInfo[] questItems;
    QuestAdvisorMark[] questAdvisorMarks;
    Door[] doors;
    SavegamePoint[] saves;
    ShopMachine[] shops;

    tk2dTextMesh signalLostText;

    [HideInInspector]
    public Vector2 factor;

    [HideInInspector]
    public float pixelsPerMeter = 100f;

    public StatsScreenManager statsScreenManager;

    void Awake()
    {
        // Renderer.material returns this renderer's own instance, so the shader swaps in
        // isSignalLost change only this map.
        materialMap = map.GetComponent<Renderer>().material;
        shaderGray = Resources.Load("GrayScale", typeof(Shader)) as Shader;
        shaderBlue = Shader.Find("Sprites/Default");
        signalLostText = signalLost.GetComponent<tk2dTextMesh>();
        initializeLightEffect();
        // Moving the mark parent to initMark makes every mark's localPosition measure from the
        // map's origin corner.
        parent.transform.position = initMark.position;
    }

    void Update()
    {
        // Time advances before the animation steps, so all of them read the same value this frame.
        timeAnims += Time.deltaTime;
        ManageInput();       
        updateAnimMarks();
        updateLightEffect();
        updateSignalLost();
    }

    void initializeLightEffect()
    {
        if (lightEffect != null)
        {
            materialLight = lightEffect.GetComponent<Renderer>().material;
        }

        timeAnims = 0f;
    }

    void ManageInput()
    {
        // The camera state is checked only when a stats manager is assigned; any of the three
        // buttons just sets its exit request.
        if (statsScreenManager && ShopCameraControl.instance.getCurrentState() == ShopCameraControl.eShopCameraState.STAYING_STATS)
        {
            if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.ACCEPT)
            || GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.CANCEL)
            || GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.MAP))
            {
                statsScreenManager.ContinueClicked();
            }
        }
    }

    public void initializeDataMap(bool[] fogofwar)
    {
        // Read from the tk2d camera here, replacing the default of 100.
        pixelsPerMeter = tk2dCamera.Instance.CameraSettings.orthographicPixelsPerMeter;
        tileMap = GameState.instance.tilemapManager;
        questItems = GameState.instance.levelManager.mapQuestItems;
        // Only zone 0's size is used, matching the update methods that hide anything with a
        // nonzero mapZoneID.
        Vector2 mapSize = tileMap.GetSizeZone(0);
        factor = new Vector2((finiMark.localPosition.x - initMark.localPosition.x) / mapSize.x,
                              (finiMark.localPosition.y - initMark.localPosition.y) / mapSize.y);
        if (fogOfWar)
        {
            // The fog texture is created before the eraser built from the saved fogofwar flags.
            fogOfWar.createFogTexture();
        }
        if (fogOfWar)
        {
            fogOfWar.createEraser(fogofwar);
        }
        // Runs last because every mark position needs tileMap and factor set above.
        initializeMarks();
    }

    void initializeMarks()
    {
        initializePlayerMarks();
        initializeObjectMarks();
        initializeRecyclingPointMark();
        initializeRoomMarks();
        initializeTransitionMark();
        initializeShopMarks();
        initializeSaveMarks();
        initializeQuestMarks();
    }

    public void updateMarks()
    {
        // Runs first so the shader and the visibility of `parent` are settled before marks move.
        isSignalLost();
        updatePlayerMarks();
        updateObjectMarks();
         updateRoomMarks();
        updateQuestMarks();
        updateShopMarks();
        updateSaveMarks();
    }

    void initializePlayerMarks()
    {
        if (playerMarkPrefab)
        {
            playerMarks = new tk2dSprite[1];

            for (int i = 0; i < 1; i++)
            {
                playerMarks[i] = Instantiate(playerMarkPrefab);
                playerMarks[i].transform.parent = parent.transform;
            }
        }
    }

    void updatePlayerMarks()
    {
        if (playerMarkPrefab)
        {
            for (int i = 0; i < 1; i++)
            {
                Player player = PlayersManager.instance.players[i];
                Vector3 pos = player.character.transform.position - tileMap.gameObject.transform.position;
                // z comes from the prefab's world z, so marks keep the prefab's depth while x and
                // y are scaled.
                playerMarks[i].transform.localPosition = new Vector3(pos.x * factor.x, pos.y * factor.y, playerMarkPrefab.transform.position.z);
                // Same condition as isSignalLost: the mark is hidden outside zone 0 or on a level
                // with mapID 0.
                if (player.character.currentMapZoneID != 0 || GameState.instance.levelManager.mapID == 0)
                {
                    playerMarks[i].gameObject.SetActive(false);
                }
                else
                {
                    playerMarks[i].gameObject.SetActive(true);
                }
            }
        }
    }

    void initializeObjectMarks()
    {
        if (objectiveMarkPrefab && questItems != null)
        {
            objectMarks = new tk2dSprite[questItems.Length];
            for (int i = 0; i < questItems.Length; i++)
            {
                objectMarks[i] = Instantiate(objectiveMarkPrefab);
                objectMarks[i].transform.parent = parent.transform;
                // Quest items carrying a QuestAdvisorMark start hidden, since initializeQuestMarks
                // gives QuestAdvisorMark objects their own mark.
                if (questItems[i].item.GetComponent<QuestAdvisorMark>())
                {
                    objectMarks[i].gameObject.SetActive(false);
                }
            }
        }
    }

    void updateObjectMarks()
    {
        if (objectiveMarkPrefab && questItems != null)
        {
            for (int i = 0; i < questItems.Length; i++)
            {
                // Active items follow the item each call; inactive ones are hidden, and nothing in
                // this method shows them again.
                if (questItems[i].active)
                {
                    Vector3 pos = questItems[i].item.transform.position - tileMap.gameObject.transform.position;
                    objectMarks[i].transform.localPosition = new Vector3(pos.x * factor.x, pos.y * factor.y, objectiveMarkPrefab.transform.position.z);
                }
                else
                {
                    objectMarks[i].gameObject.SetActive(false);
                }
            }
        }
    }

    void initializeShopMarks()
    {

        if (shopMarkPrefab)
        {
            // Shop marks are positioned once here; updateShopMarks only hides those outside zone
            // 0.
            shops = (ShopMachine[])FindObjectsOfType(typeof(ShopMachine));

            shopMarks = new tk2dSprite[shops.Length];
            for (int i = 0; i < shops.Length; i++)
            {
                shopMarks[i] = Instantiate(shopMarkPrefab);
                shopMarks[i].transform.parent = parent.transform;
                Vector3 pos = shops[i].transform.position - tileMap.gameObject.transform.position;
                shopMarks[i].transform.localPosition = new Vector3(pos.x * factor.x, pos.y * factor.y, shopMarkPrefab.transform.position.z);
            }
        }
    }

    void initializeSaveMarks()
    {

        if (saveMarkPrefab)
        {
            saves = (SavegamePoint[])FindObjectsOfType(typeof(SavegamePoint));

            saveMarks = new tk2dSprite[saves.Length];
            for (int i = 0; i < saves.Length; i++)
            {
                saveMarks[i] = Instantiate(saveMarkPrefab);
                saveMarks[i].transform.parent = parent.transform;
                Vector3 pos = saves[i].transform.position - tileMap.gameObject.transform.position;
                saveMarks[i].transform.localPosition = new Vector3(pos.x * factor.x, pos.y * factor.y, saveMarkPrefab.transform.position.z);
            }
        }
    }

    void initializeQuestMarks()
    {
        if (questMarkPrefab)
        {
            questAdvisorMarks = (QuestAdvisorMark[])FindObjectsOfType(typeof(QuestAdvisorMark));
            // With no advisors, questMarks stays null, which updateQuestMarks checks before
            // looping.
            if (questAdvisorMarks != null && questAdvisorMarks.Length > 0)
            {
                questMarks = new tk2dSprite[questAdvisorMarks.Length];
                for (int i = 0; i < questAdvisorMarks.Length; i++)
                {
                    questMarks[i] = Instantiate(questMarkPrefab);
                    questMarks[i].transform.parent = parent.transform;
                }
            }
        }
    }

    void updateQuestMarks()
    {
        if (questMarkPrefab != null && questAdvisorMarks != null && questMarks != null)
        {
            for (int i = 0; i < questAdvisorMarks.Length; i++)
            {
                if (questAdvisorMarks[i].gameObject.activeInHierarchy)
                {
                    Vector3 pos = questAdvisorMarks[i].transform.position - tileMap.gameObject.transform.position;
                    questMarks[i].transform.localPosition = new Vector3(pos.x * factor.x, pos.y * factor.y, questMarkPrefab.transform.position.z);
                }
                else { questMarks[i].gameObject.SetActive(false); }
            }
        }
    }

    void initializeRecyclingPointMark()
    {

        if (recyclingPointMarkPrefab)
        {
            // These marks are not stored, so no update method moves or hides them later.
            Recycler[] recyclings = (Recycler[])FindObjectsOfType(typeof(Recycler));

            for (int i = 0; i < recyclings.Length; i++)
            {
                tk2dSprite aux = Instantiate(recyclingPointMarkPrefab);
                aux.transform.parent = parent.transform;
                Vector3 pos = recyclings[i].transform.position - tileMap.gameObject.transform.position;
                aux.transform.localPosition = new Vector3(pos.x * factor.x, pos.y * factor.y, recyclingPointMarkPrefab.transform.position.z);
            }
        }
    }

    void initializeRoomMarks()
    {
        if (savegameRoomMarkPrefab && dungeonMarkPrefab)
        {
            doors = (Door[])FindObjectsOfType(typeof(Door));
            roomMarks = new tk2dSprite[doors.Length];

            for (int i = 0; i < doors.Length; i++)
            {
                // showSGIcon picks the prefab, and the same flag picks which prefab's z is used
                // below.
                if (doors[i].showSGIcon)
                {
                    roomMarks[i] = Instantiate(savegameRoomMarkPrefab);
                }
                else
                {
                    roomMarks[i] = Instantiate(dungeonMarkPrefab);
                }

                roomMarks[i].transform.parent = parent.transform;
                Vector3 pos = doors[i].transform.position - tileMap.gameObject.transform.position;

                if (doors[i].showSGIcon)
                {
                    roomMarks[i].transform.localPosition = new Vector3(pos.x * factor.x, pos.y * factor.y, savegameRoomMarkPrefab.transform.position.z);
                }
                else
                {
                    roomMarks[i].transform.localPosition = new Vector3(pos.x * factor.x, pos.y * factor.y, dungeonMarkPrefab.transform.position.z);
                }
            }
        }
    }

    void updateRoomMarks()
    {
        if (savegameRoomMarkPrefab && dungeonMarkPrefab)
        {
            for (int i = 0; i < doors.Length; i++)
            {
                // Doors outside zone 0 or flagged hideOnMap are hidden; nothing here shows a mark
                // again.
                if (doors[i].mapZoneID != 0 || doors[i].hideOnMap)
                {
                    roomMarks[i].gameObject.SetActive(false);
                }
            }
        }
    }

    void updateSaveMarks()
    {
        if (saveMarkPrefab)
        {
            for (int i = 0; i < saves.Length; i++)
            {
                if(saves[i].savegamePointData.mapZoneID != 0)
                    saveMarks[i].gameObject.SetActive(false);
            }
        }
    }

    void updateShopMarks()
    {
        if (shopMarkPrefab)
        {
            for (int i = 0; i < shops.Length; i++)
            {
                if (shops[i].mapZoneID != 0)
                    shopMarks[i].gameObject.SetActive(false);
            }
        }
    }

    void initializeTransitionMark()
    {
        if (transitionMarkPrefab)
        {
            MapTransitPoint[] transitions = (MapTransitPoint[])FindObjectsOfType(typeof(MapTransitPoint));
            transitionMarks = new tk2dSprite[transitions.Length];
            directionTransitionsMark = new Global.eDirection[transitions.Length];
            for (int i = 0; i < transitions.Length; i++)
            {
                transitionMarks[i] = Instantiate(transitionMarkPrefab);
                transitionMarks[i].transform.parent = parent.transform;
                Vector3 pos = transitions[i].transform.position - tileMap.gameObject.transform.position;
                directionTransitionsMark[i] = transitions[i].localInfo.lookDirection;
                // Offsets are in world units before scaling: a LEFT transit at x=10 is drawn as if
                // at 9.1. RIGHT only flips the sprite; UP and DOWN rotate it by ±90 degrees.
                switch (transitions[i].localInfo.lookDirection)
                {
                    case Global.eDirection.LEFT:
                        {
                            pos += new Vector3(-0.9f, 0f, 0f);
                            break;
                        }
                    case Global.eDirection.RIGHT:
                        {
                            transitionMarks[i].FlipX = true;
                            break;
                        }
                    case Global.eDirection.UP:
                        {
                            transitionMarks[i].transform.Rotate(0, 0, 90);
                            pos += new Vector3(0, -1.2f, 0f);
                            break;
                        }
                    case Global.eDirection.DOWN:
                        {
                            transitionMarks[i].transform.Rotate(0, 0, -90);
                            pos += new Vector3(0, 0.9f, 0f);
                            break;
                        }
                }

                transitionMarks[i].transform.localPosition = new Vector3(pos.x * factor.x, pos.y * factor.y, transitionMarkPrefab.transform.position.z);
            }
        }
    }

    void updateLightEffect()
    {
        // Example: timeAnims 7 s and lightSpeed.y 0.2 give 1.4, which Mathf.Repeat wraps to 0.4.
        uvOffset = new Vector2(uvOffset.x, lightSpeed.y * timeAnims);
        if (materialLight != null)
        {
            materialLight.SetTextureOffset("_MainTex", new Vector2(Mathf.Repeat(uvOffset.x, 1), Mathf.Repeat(uvOffset.y, 1)));
        }
    }

    void updateAnimMarks()
    {
        if (playerMarks == null) { return; }
        if (objectiveMarkPrefab != null && questItems != null)
        {
            float val;

            // Only the sign of the sine matters, since scaling by 0.01 cannot change it, so marks
            // switch between scale 1 and 1.5 with a period of 2π/10, about 0.63 s.
            if (Mathf.Sin(timeAnims * 10f) * 0.01f < 0f)
                val = 1;
            else
                val = 1.5f;

            for (int i = 0; i < questItems.Length; i++)
            {
                if (questItems[i].active)
                {
                    objectMarks[i].scale = new Vector3(val, val, objectMarks[i].scale.z);
                }
            }
        }

        if (questMarkPrefab != null && questAdvisorMarks != null)
        {
            float val;

            if (Mathf.Sin(timeAnims * 10f) * 0.01f < 0f)
                val = 1;
            else
                val = 1.5f;

            for (int i = 0; i < questAdvisorMarks.Length; i++)
            {
                if (questAdvisorMarks[i].gameObject.activeInHierarchy)
                {
                    questMarks[i].scale = new Vector3(val, val, questMarks[i].scale.z);
                }
            }

        }

        if (transitionMarkPrefab != null && transitionMarks != null)
        {
            float val;

            // The sine value is added to the current localPosition each frame rather than to a
            // fixed base, so the mark moves back and forth along the axis it points.
            val = Mathf.Sin(timeAnims * 10f) * 0.003f;

            for (int i = 0; i < transitionMarks.Length; i++)
            {
                if (directionTransitionsMark[i] == Global.eDirection.LEFT || directionTransitionsMark[i] == Global.eDirection.RIGHT)
                {
                    transitionMarks[i].transform.localPosition = new Vector3(transitionMarks[i].transform.localPosition.x + val, transitionMarks[i].transform.localPosition.y, transitionMarks[i].transform.localPosition.z);
                }
                else
                {
                    transitionMarks[i].transform.localPosition = new Vector3(transitionMarks[i].transform.localPosition.x, transitionMarks[i].transform.localPosition.y + val, transitionMarks[i].transform.localPosition.z);
                }
            }

        }
    }

    void updateSignalLost()
    {
        if (signalLostText)
        {
            Color c = signalLostText.color;
            // Alpha = (sin(3t)+1)/2 stays in 0..1 and completes a cycle about every 2.1 seconds.
            c.a = (Mathf.Sin(Time.time * 3) + 1) / 2f;
            signalLostText.color = c;
        }
    }

    bool isSignalLost()
    {
        bool signalLost = false;

        for (int i = 0; i < 1; i++)
        {
            // Uses the same test as updatePlayerMarks, for the first player only.
            if (PlayersManager.instance.players[i].character.currentMapZoneID != 0 || GameState.instance.levelManager.mapID == 0)
            {
                signalLost = true;
                break;
            }
        }


        if (signalLost)
        {
            lightEffect.SetActive(false);
            // Lost signal shows the grayscale shader and hides `parent`, which hides every mark at
            // once; the other branch restores the default sprite shader and sets PixelSnap.
            materialMap.shader = shaderGray;
            if (this.signalLost)
            {
                this.signalLost.SetActive(true);
            }

            parent.SetActive(false);
        }
        else
        {
            lightEffect.SetActive(true);
            materialMap.shader = shaderBlue;
            materialMap.SetFloat("PixelSnap", 1);
            if (this.signalLost)
            {
                this.signalLost.SetActive(false);
            }
            parent.SetActive(true);
        }
        return signalLost;
    }

    public void updateEraserTiled()
    {

        if (fogOfWar)
        {
            // Passes a fixed 1 to the fog's tiled eraser render.
            fogOfWar.renderEraserTiled(1);
        }
    }

    public void setFogWithPlayer(bool force = false)
    {

        // Skipped while a scene sequence is active or before initializeDataMap has set tileMap.
        if (fogOfWar && tileMap && !GameState.instance.levelManager.sceneControl.isSequenceActive)
        {
            Player player;
            for (int i = 0; i < 1; i++)
            {
                player = PlayersManager.instance.players[i];

                // The `|` binds before `&&`, so force only overrides the INGAME status test; the
                // mapID and zone conditions still apply.
                if (GameState.instance.levelManager.mapID != 0 && player.character.currentMapZoneID == 0 && player.currentStatus.mainState == Player.ePlayerState.INGAME | force)
                {
                    // The fog is centred on the game camera's position scaled by factor, without
                    // subtracting the tile map's position as marks do.
                    Vector3 pos = GameCameraControl.instance.transform.position;
                    fogOfWar.setFogWithPlayer(new Vector2(pos.x * factor.x, pos.y * factor.y));
                }
            }
        }
    }
}
