// The scene a new game starts in from the game slots: "Map 00", the prologue (Map_00). GameState.LoadSavedGame
// on an empty slot goes there; the prologue then plays: the red dragon attacks the gravonites' village, they flee,
// the tutorial signs show, the player fights the dragon; when it dies Willy (as an NPC) walks to the gravonites,
// they come back, Willy's story dialog, and the scene fades to WillyTravel_Cutscene, which starts Map 01.
// Built with the map toolkit (host/Maps.cs): the village floor, the six gravonites, the dragon with its three
// attack nodes, the AI nodes that Map_00 switches on, the tutorial signs and the story dialog.
using UnityEngine;

public static class MenuScenes {
	// Tiles 80 x 24: floor rows 0-3 (top at y 1.4; a standing character's centre at y 1.75), walls x 0-1 and 78-79.
	// The character starts at x 3; the gravonites stand at x 9.2-13.2; the dragon waits off to the right, above.
	public const float Map00StartX = 3f, Ground = 1.75f;
	/// <summary>
	/// The six gravonites stand at 9.2, 10.0, 10.8, 11.6, 12.4 and 13.2 (9.2 + 0.8 × 5).
	/// </summary>
	public const float GravonitesX = 9.2f, GravoniteGap = 0.8f, GravoniteRunSeconds = 1.5f;
	public const float DragonX = 30f, DragonY = 7f, DragonHP = 200f;

	// LevelManager.mapID: any but 0 (0 is the main menu's: its level never starts).
	const int Map00ID = 22;

	[SceneBuilder("Map 00")]
	static void Map00() {
		MapScene m = Maps.Base<Map_00>(Map00ID, "MAP_NAME_00", 80, 24, Map00StartX, Ground, SoundManager.eMusicID.DEFAULT, BGManager.eBGType.NIGHT_SKY);
		m.Floor(0, 3).Wall(0, 1).Wall(78, 79);
		Map_00 sc = (Map_00)m.control;
		sc.soundGravonitesScream = Build.Clip("Gravonites_Scream", 1f);

		// The gravonites, standing in the village (Map_00 turns the second one to the left at the start).
		sc.gravonites = new GameObject[6];
		for (int i = 0; i < 6; i++) {
			NPC_Gravonite g = Npc<NPC_Gravonite>(m.Object("Gravonite" + (i + 1), GravonitesX + GravoniteGap * i, Ground, -0.05f), "Gravonite", new Vector2(0.4f, 0.6f), 4f);
			g.soundRunning = Build.Clip("Gravonite_Running", 0.5f);
			sc.gravonites[i] = g.gameObject;
		}

		// On the dragon's cry: every gravonite in the village runs off to the left and counts as escaped.
		sc.AI_gravonitesRun = Node(m, "AI_GravonitesRun", GravonitesX + 2f, Ground, 7f,
			Build.Act(AINode.eActionType.RUN, Global.eDirection.LEFT, GravoniteRunSeconds),
			Build.Act(AINode.eActionType.SCENE_EVENT, Global.eDirection.LEFT, 0f, "GRAVONITE_ESCAPED"), Build.Act(AINode.eActionType.STAND, Global.eDirection.RIGHT)).gameObject;
		// Off until Map_00 switches it on. Its box spans 7.7 to 14.7 (centre 11.2, width 7), which
		// covers all six gravonites from 9.2 to 13.2, so each of them gets the actions.
		sc.AI_gravonitesRun.SetActive(false);

		// When the dragon is dead: Willy walks to his standing point; the gravonites come back (put beside
		// AI_gravonitesBack), walk right and stop at their standing points, each one counted.
		const float willyStandX = 12f;
		// Both walk lists and the stand mark share x 12.
		sc.AI_willyWalkLeft = Actions(m, "AI_WillyWalkLeft", willyStandX, Build.Act(AINode.eActionType.RUN, Global.eDirection.LEFT, 30f));
		sc.AI_willyWalkRignt = Actions(m, "AI_WillyWalkRight", willyStandX, Build.Act(AINode.eActionType.RUN, Global.eDirection.RIGHT, 30f));
		sc.AI_willyStand = Actions(m, "AI_WillyStand", willyStandX);   // a mark: Map_00 stops him there
		sc.AI_willyStand.gameObject.SetActive(false);
		// The box spans 3 to 7, so the gravonites put beside it get the stand and walk. The 30 s
		// walk is ended by a stand point before it runs out.
		sc.AI_gravonitesBack = Node(m, "AI_GravonitesBack", 5f, Ground, 4f,
			Build.Act(AINode.eActionType.STAND, Global.eDirection.RIGHT, 0.5f), Build.Act(AINode.eActionType.WALK, Global.eDirection.RIGHT, 30f)).gameObject;
		sc.AI_gravonitesBack.SetActive(false);
		sc.AI_GravoniteStandPoints = m.Object("AI_GravoniteStandPoints", 0f, 0f);
		for (int i = 0; i < sc.gravonites.Length; i++) {
			// Six points, one per gravonite, at x 9.5, 8.7, 7.9, 7.1, 6.3 and 5.5, each 0.3 wide.
			// Walking right from AI_gravonitesBack, a gravonite stops at the first point not yet
			// taken, so the points fill from 5.5 up to 9.5.
			AINode stand = Node(m, "StandPoint" + (i + 1), 9.5f - GravoniteGap * i, Ground, 0.3f,
				Build.Act(AINode.eActionType.STAND, Global.eDirection.RIGHT, 0.2f), Build.Act(AINode.eActionType.SCENE_EVENT, Global.eDirection.RIGHT, 0f, "GRAVONITE_STANDING"),
				Build.Act(AINode.eActionType.STAND, Global.eDirection.RIGHT));
			stand.onlyOnce = true;   // one gravonite each: the others walk on past it
			stand.transform.parent = sc.AI_GravoniteStandPoints.transform;
		}
		// Switching the parent off keeps all six points inert until Map_00 switches it on after
		// the dragon's death.
		sc.AI_GravoniteStandPoints.SetActive(false);

		// The tutorial's help signs, shown between the gravonites' escape and the dragon's death.
		sc.tutorialManager = m.Object("TutorialManager", 0f, 0f).AddComponent<TutorialManager>();
		// Sized to the two signs below.
		sc.tutorialManager.tutorialSigns = new GameObject[2];
		string[] signs = { "MOVE AND JUMP", "SHOOT THE DRAGON" };
		for (int i = 0; i < signs.Length; i++) {
			GameObject sign = Build.Child(sc.tutorialManager.gameObject, "TutorialSign" + (i + 1));
			sign.transform.position = new Vector3(5f + 6f * i, 3f, 0.5f);
			Build.Text(sign, "Text", signs[i]);
			sign.SetActive(false);
			sc.tutorialManager.tutorialSigns[i] = sign;
		}

		sc.dragon = Dragon(m, willyStandX);
		m.Dialog("01_WillyStory", "Dialogs/01_WillyStory");
		Maps.AddParts("Map 00", m);
	}

	// The red dragon of the prologue: it waits until Map_00 starts its attack, flies to its first node, cries
	// (the gravonites flee) and spits fire; hurt below 70% and 40% of its health it moves to the next node.
	static EnemyDragon_MAP00 Dragon(MapScene m, float centreX) {
		GameObject go = m.Object("Dragon_MAP00", DragonX, DragonY, -0.1f);
		// With 200 health, the moves to the next node come below 140 (70%) and below 80 (40%).
		EnemyDragon_MAP00 d = Enemies.Base<EnemyDragon_MAP00>(go, DragonHP, 20f, 500, 0f, 1.2f);
		d.movementMods = new EnemyDragon_Red.RedDragonMovementModifiers {
			speed = new Vector2(0f, 0.3f), rotationSpeed = 2f, freeMoveSpeed = 4f, maxDistance = 8f, maxDetectDistance = 9f, standDistance = 2f
		};
		d.headSpr = Build.Sprite(go, "Head", "Dragon_red-head/0", 0.6f, 0.3f, -0.01f);
		d.headRenderer = d.headSpr.GetComponent<Renderer>();
		d.firePoint = Build.Child(go, "FirePoint", 0.9f, 0.2f).transform;
		Build.Child(go, "FlamerDetectPoint", 1.2f, -0.6f);
		// One shot prefab serves both the shots and the flamer.
		d.shotPrefab = d.flamerPrefab = Enemies.EnemyShot();
		d.shootRate = 4f;
		d.shootBurstTime = 2.5f;
		d.shotsPerBurst = 3;
		d.showBossDisplay = false;
		// The nodes sit to the right of Willy's standing point. With centreX 12 they are at (18,
		// 5), (21, 6.5) and (16, 6), and the dragon moves to them in index order.
		float[] nodeX = { centreX + 6f, centreX + 9f, centreX + 4f }, nodeY = { 5f, 6.5f, 6f };
		d.stepPositions = new Transform[nodeX.Length];
		for (int i = 0; i < nodeX.Length; i++) d.stepPositions[i] = m.Object("DragonNode" + (i + 1), nodeX[i], nodeY[i]).transform;
		return d;
	}

	// An NPC standing on the floor (see Build.Npc) with a trigger body that the AI nodes see and an audio source.
	static T Npc<T>(GameObject go, string sprite, Vector2 size, float runSpeed) where T : Npc {
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = size;
		// A trigger, so the NPCs pass through other bodies instead of pushing them.
		box.isTrigger = true;
		T npc = Build.Npc<T>(go, sprite, 1.5f, runSpeed);
		npc.myAudioSource = go.AddComponent<AudioSource>();
		return npc;
	}

	// The character's own NPC (Character.myNpc, beside it in the PlayersManager prefab, inactive): the scripts put it
	// where the character is and move it about instead of the character (Map_00, Map_20's cutscene parts).
	public static NPC_Willy CharacterNpc(GameObject parent, string name, string sprite) {
		// Built at (-10, -10) and inactive, out of the way until a script puts it where the
		// character is and switches it on.
		NPC_Willy npc = Npc<NPC_Willy>(Build.Child(parent, name, -10f, -10f, -0.1f), sprite, new Vector2(0.3f, 0.7f), 3.5f);
		npc.gameObject.SetActive(false);
		return npc;
	}

	// An AI node: a trigger box `width` wide that hands its actions to each NPC walking into it.
	static AINode Node(MapScene m, string name, float x, float y, float width, params AINode.AIActionData[] actions) {
		GameObject go = m.Object(name, x, y);
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		// Only the width varies. The box is 1 high and centred on y, so at Ground 1.75 it spans
		// 1.25 to 2.25, over a standing character.
		box.size = new Vector2(width, 1f);
		box.isTrigger = true;
		return Build.Actions(go, actions);
	}

	// A list of actions that the scene's script hands to an NPC itself (an AI node without a trigger).
	static AINode Actions(MapScene m, string name, float x, params AINode.AIActionData[] actions) {
		return Build.Actions(m.Object(name, x, Ground), actions);
	}
}
