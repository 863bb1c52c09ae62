// The NPCs and quest pieces, as the maps' prefabs held them, built in code from the game's own
// components: an NPC (Npc or one of its NPC_* classes) that talks with its Dialog when the character presses
// ACTION by it (its "InteractTrigger", tag NPC on layer InteractItems), a talking sign (InteractDialogLauncher:
// a dialog per talk, in turn), quests' pick-ups (a ship part of Gladys: a BaseItem with a QuestNotifier; the
// Scuba-Go's coupon) and an event zone (EventNotifier: a quest's event raised when the character walks in).
//
// Each is a prefab registered as "NPC_<name>".
// Use, in a running map (e.g. after GameHost.Boot("TestRoom_1")):  Npcs.Place("Gravonite", x, y)  puts a copy into
// the scene's SceneContainer at a world position, as Items.Place does.
using UnityEngine;

public static class Npcs {
	// The prefab "NPC_<name>" (an asset).
	public static GameObject Prefab(string name) {
		return Items.Registered("NPC_" + name);
	}

	// A copy of the prefab "NPC_<name>" in the running scene at (x, y) (see Items.Put).
	public static GameObject Place(string name, float x, float y, int persistentID = 0) {
		return Items.Put(Prefab(name), x, y, persistentID);
	}

	static TextAsset Xml(string path) {
		TextAsset t = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		// A wrong path stops the prefab's build here instead of leaving an NPC with no dialog.
		if (t == null) throw new System.ArgumentException("No dialog XML '" + path + "' under Resources");
		return t;
	}

	// The trigger by which SpecialActionsManager finds something to talk to (the NPC is the trigger's parent).
	static CircleCollider2D TalkTrigger(GameObject go) {
		// Both the NPC tag and the InteractItems layer are set on this child, and the NPC itself
		// is its parent.
		GameObject t = Build.Child(go, "InteractTrigger");
		t.tag = "NPC";
		t.layer = LayerMask.NameToLayer("InteractItems");
		CircleCollider2D c = t.AddComponent<CircleCollider2D>();
		c.isTrigger = true;
		c.radius = 0.4f;
		return c;
	}

	[PrefabBuilder("NPC_Gravonite")]
	static void Gravonite(GameObject go) {
		Npc<NPC_Gravonite>(go, "Dialogs/01_WillyStory");
	}

	// An NPC waiting where it stands (it turns to the character), with its body, emoticon and talk trigger.
	static void Npc<T>(GameObject go, string xmlPath) where T : Npc {
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		// Kinematic, so physics never pushes the NPC; it moves only by its own code.
		rb.isKinematic = true;
		GameObject body = Build.Child(go, "Body");
		// The sprite is picked by the object's name, so the prefab name also names its sprite.
		Build.SpriteOn(body, go.name);
		tk2dSpriteAnimator anim = Build.Animator(body, ("Stand", 4, 8f, true), ("Stand_back", 4, 8f, true), ("Walk", 6, 10f, true),
			("Run", 6, 12f, true), ("Jump", 4, 10f, false), ("Angry", 4, 10f, false));
		Build.Sprite(go, "Emoticon", "Emoticons/Question", 0f, 0.6f, -0.01f);
		T npc = go.AddComponent<T>();
		npc.currentState = global::Npc.eState.ACTIVE;
		npc.currentBehaviour = global::Npc.eNPCBehaviour.WAITING;
		npc.myBodyAnim = anim;
		npc.myBodyRenderer = body.GetComponent<Renderer>();
		npc.myRigidbody = rb;
		npc.myInteractTrigger = TalkTrigger(go);
		npc.myAudioSource = go.AddComponent<AudioSource>();
		// Replaces the whole modifier set: the maps' Keeper NPCs do not get these values, and they
		// change maxDistance on their own.
		npc.movementMods = new Npc.NPCMovementModifiers { speed = 0.5f, runSpeed = 1.5f, maxDistance = 1f, lockedDistance = 1f };
		Build.Dialog(go, Xml(xmlPath));
	}

	// A sign that says its dialogs in turn, one per ACTION (the XMLs of the tutorial's hints).
	[PrefabBuilder("NPC_TalkingSign")]
	static void TalkingSign(GameObject go) {
		Build.SpriteOn(go, "Sign");
		TalkTrigger(go);
		InteractDialogLauncher l = go.AddComponent<InteractDialogLauncher>();
		l.launchMode = InteractDialogLauncher.eDialogLauncherMode.SEQUENTIAL;
		// SEQUENTIAL says them in this order, one per ACTION: items, then weapon, then savegame.
		l.dialogs = new TextAsset[] { Xml("Dialogs/08_Tutorial_Items"), Xml("Dialogs/07_Tutorial_Weapon"), Xml("Dialogs/09_Tutorial_Savegame") };
		l.myDialog = Build.Dialog(go, l.dialogs[0]);
		// The Dialog starts on the first XML but is not loaded on start, so the launcher decides
		// when each one plays.
		l.myDialog.loadOnStart = false;
	}

	// A part of Gladys (the ship): a pick-up that counts for the quest COLLECT_SHIP (objective SHIP_PART).
	[PrefabBuilder("NPC_ShipPart")]
	static void ShipPart(GameObject go) {
		Items.Pickup<BaseItem>(go, "ShipPart", BaseItem.eItemType.NONE, 0, "GLADYS PART!", 0.15f).collectFX = FXManager.eFXType.STAR_20_MEDIUM;
		Build.Quest(go, QuestsManager.eQuestID.COLLECT_SHIP, "SHIP_PART");
	}

	// The Scuba-Go's coupon (Items' gear coupon) that completes the quest MAP09_GET_SCUBAGO (objective GET_SCUBAGO).
	[PrefabBuilder("NPC_ScubaGoCoupon")]
	static void ScubaGoCoupon(GameObject go) {
		Items.GearCoupon(go);
		Build.Quest(go, QuestsManager.eQuestID.MAP09_GET_SCUBAGO, "GET_SCUBAGO");
	}

	// The workshop: a zone (a trigger box 1 x 2) that raises the quest event MAP08_FOUND_WORKSHOP the first time the
	// character walks in.
	[PrefabBuilder("NPC_WorkshopZone")]
	static void WorkshopZone(GameObject go) {
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(1f, 2f);
		go.AddComponent<EventNotifier>().eventID = QuestsManager.eEventID.MAP08_FOUND_WORKSHOP;
	}
}
