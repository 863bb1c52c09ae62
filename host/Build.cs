// The start's small building helpers: make the objects that Unity's scenes and prefabs held (children by name,
// sprites, texts, placeholder clips), in code, so that the builders read like the hierarchy they stand for.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Build {
	// A child object of `parent` at a local position (a root object when parent is null).
	public static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f, float z = 0f) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent.transform;
			go.transform.localPosition = new Vector3(x, y, z);
		} else {
			go.transform.position = new Vector3(x, y, z);
		}
		return go;
	}

	// A root object (in the scene being built, or in the prefab being built).
	public static GameObject Root(string name, float x = 0f, float y = 0f, float z = 0f) {
		return Child(null, name, x, y, z);
	}

	// The layer of that name (0, Default, for a name the project's layer table doesn't hold).
	public static int Layer(string name) { return Math.Max(0, LayerMask.NameToLayer(name)); }

	// A component of a type known at run time.
	public static Component AddComponent(GameObject go, Type type) {
		return (Component)addComponent.MakeGenericMethod(type).Invoke(go, null);
	}

	static readonly System.Reflection.MethodInfo addComponent = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes);

	// A prefab asset, built once (names are unique across the host files that share it).
	static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();

	public static GameObject Asset(string name, Action<GameObject> build) {
		GameObject go;
		if (!assets.TryGetValue(name, out go)) {
			go = EngineLoop.Prefab(name, build);
			assets[name] = go;
		}
		return go;
	}

	// A HitInterface that takes every damage type at factor 1.
	public static HitInterface Hit(GameObject go, bool unbreakable = false) {
		HitInterface h = go.AddComponent<HitInterface>();
		h.genericDmgFactor = h.ballisticShotDmgFactor = h.energyShotDmgFactor = h.fireDmgFactor = 1f;
		h.explosiveDmgFactor = h.acidDmgFactor = h.electricDmgFactor = h.disrupterDmgFactor = 1f;
		h.unbreakable = unbreakable;
		return h;
	}

	// A sprite on its own child object.
	public static tk2dSprite Sprite(GameObject parent, string name, string spriteName, float x = 0f, float y = 0f, float z = 0f) {
		GameObject go = Child(parent, name, x, y, z);
		return SpriteOn(go, spriteName);
	}

	// A sprite on the object itself (with the MeshRenderer that a tk2d sprite draws with).
	public static tk2dSprite SpriteOn(GameObject go, string spriteName) {
		tk2dSprite spr = go.AddComponent<tk2dSprite>();
		spr.SetSprite(spriteName);
		if (go.GetComponent<Renderer>() == null) go.AddComponent<MeshRenderer>();
		return spr;
	}

	// A text mesh on its own child object.
	public static tk2dTextMesh Text(GameObject parent, string name, string text = "", float x = 0f, float y = 0f, float z = 0f) {
		GameObject go = Child(parent, name, x, y, z);
		tk2dTextMesh tm = go.AddComponent<tk2dTextMesh>();
		tm.text = text;
		go.AddComponent<MeshRenderer>();
		return tm;
	}

	// A silent placeholder clip.
	public static AudioClip Clip(string name, float length = 0.5f) {
		return MediaAssets.Clip(name, length);
	}

	// A tk2d animator (with its sprite) playing placeholder clips: (name, frames, fps, loop).
	public static tk2dSpriteAnimator Animator(GameObject go, params (string name, int frames, float fps, bool loop)[] clips) {
		tk2dSpriteAnimationClip[] list = new tk2dSpriteAnimationClip[clips.Length];
		for (int i = 0; i < clips.Length; i++) list[i] = Tk2dAssets.Clip(clips[i].name, clips[i].fps, clips[i].frames, clips[i].loop);
		tk2dSpriteAnimator anim = Tk2dAssets.AddAnimator(go, list);
		if (go.GetComponent<Renderer>() == null) go.AddComponent<MeshRenderer>();
		return anim;
	}

	// A legacy Animation with placeholder clips of these lengths (the first is the default one).
	public static Animation Animation(GameObject go, params (string name, float length)[] clips) {
		Animation anim = go.AddComponent<Animation>();
		foreach (var c in clips) MediaAssets.AddClip(anim, c.name, c.length);
		return anim;
	}

	// A particle system with its duration (as the FX prefabs carry).
	public static ParticleSystem Particles(GameObject go, float duration, bool loop = false, bool playOnAwake = true) {
		ParticleSystem ps = go.AddComponent<ParticleSystem>();
		MediaAssets.Particles(ps, duration, loop, playOnAwake);
		return ps;
	}

	// The level's manager: LevelManager with the scene's SceneControl on the same object (LevelManager.Awake
	// takes it with GetComponent), as each map and cutscene scene has.
	public static T LevelManager<T>(int mapID, string mapName, SoundManager.eMusicID music, BGManager.eBGType background = BGManager.eBGType.NONE) where T : SceneControl {
		GameObject go = Root("LevelManager");
		LevelManager lm = go.AddComponent<LevelManager>();
		lm.mapID = mapID;
		lm.mapName = mapName;
		lm.mainMusic = music;
		lm.background = background;
		T sc = go.AddComponent<T>();
		sc.translators = new Translator[0];
		sc.soundBatSignal = Clip("BatSignal");
		return sc;
	}

	// A QuestNotifier: `go` counts for the quest's objective `tag`.
	public static QuestNotifier Quest(GameObject go, QuestsManager.eQuestID quest, string tag) {
		QuestNotifier qn = go.AddComponent<QuestNotifier>();
		qn.questID = quest;
		qn.objectTag = tag;
		return qn;
	}

	// A dialog that a script starts (not by walking into it); its XML is read at Start.
	public static Dialog Dialog(GameObject go, TextAsset xml) {
		Dialog d = go.AddComponent<Dialog>();
		d.XMLConversation = xml;
		d.activeByTrigger = false;
		d.enablePersitentState = false;
		return d;
	}

	// An NPC led by AI lists (state ACTIVE, behaviour AI_MODE), tagged "NPC": a "Body" child with its sprite and
	// walking clips, a rigidbody without gravity (it walks along the scene's floor).
	public static T Npc<T>(GameObject go, string sprite, float speed, float runSpeed) where T : Npc {
		go.tag = "NPC";
		GameObject body = Child(go, "Body");
		SpriteOn(body, sprite);
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		rb.gravityScale = 0f;
		rb.constraints = RigidbodyConstraints2D.FreezeRotation;
		T npc = go.AddComponent<T>();
		npc.myBodyAnim = Animator(body, ("Stand", 1, 10f, true), ("Stand_back", 1, 10f, true), ("Walk", 6, 10f, true), ("Run", 6, 12f, true));
		npc.myBodyRenderer = body.GetComponent<Renderer>();
		npc.myRigidbody = rb;
		npc.movementMods = new Npc.NPCMovementModifiers { speed = speed, runSpeed = runSpeed, maxDistance = 2f, lockedDistance = 1f };
		npc.currentState = global::Npc.eState.ACTIVE;
		npc.currentBehaviour = global::Npc.eNPCBehaviour.AI_MODE;
		return npc;
	}

	// A list of AI actions on `go`, which a script hands to an NPC (or a trigger on `go` hands to each NPC in it).
	public static AINode Actions(GameObject go, params AINode.AIActionData[] actions) {
		AINode node = go.AddComponent<AINode>();
		node.aiActions = actions;
		return node;
	}

	public static AINode.AIActionData Act(AINode.eActionType type, Global.eDirection dir = Global.eDirection.RIGHT, float time = 0f, string tag = "") {
		return new AINode.AIActionData(type, dir, global::Npc.eNPCBehaviour.AI_MODE, time, tag);
	}

	// A white gradient through these alphas at these times (a fade for the scripts that evaluate one).
	public static Gradient Fade(params (float time, float alpha)[] alphas) {
		Gradient g = new Gradient();
		GradientAlphaKey[] keys = new GradientAlphaKey[alphas.Length];
		for (int i = 0; i < alphas.Length; i++) keys[i] = new GradientAlphaKey { time = alphas[i].time, alpha = alphas[i].alpha };
		g.SetKeys(new[] { new GradientColorKey { color = Color.white, time = 0f }, new GradientColorKey { color = Color.white, time = 1f } }, keys);
		return g;
	}

	// A translator over these texts, each with its Langs key.
	public static Translator Translator(GameObject go, params (tk2dTextMesh text, string key)[] entries) {
		Translator t = go.AddComponent<Translator>();
		t.texts = new tk2dTextMesh[entries.Length];
		t.keys = new string[entries.Length];
		for (int i = 0; i < entries.Length; i++) {
			t.texts[i] = entries[i].text;
			t.keys[i] = entries[i].key;
		}
		return t;
	}
}

// Fills the null reference fields of a prefab's component the way its prefab wired them: a child object per
// field (named after the field) carrying the component the field wants, a placeholder clip per AudioClip, a
// default curve or gradient. Only for fields of the types below; prefabs and other objects are left to the caller.
public static class Wire {
	public static void Fields(Component c) {
		for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
			foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly)) {
				object cur = f.GetValue(c);
				bool isSet = cur != null && !(cur is UnityEngine.Object uo && uo == null);
				if (f.IsInitOnly || isSet) continue;
				object v = Make(c.gameObject, f.Name, f.FieldType);
				if (v != null) f.SetValue(c, v);
			}
		}
	}

	static object Make(GameObject owner, string field, Type type) {
		if (type == typeof(AudioClip)) return Build.Clip(field);
		if (type == typeof(AnimationCurve)) return new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
		if (type == typeof(Gradient)) return new Gradient();
		if (type == typeof(Transform)) return Build.Child(owner, Name(field)).transform;
		if (type == typeof(Renderer)) return Build.Child(owner, Name(field)).AddComponent<MeshRenderer>();
		if (type == typeof(tk2dSprite) || type == typeof(tk2dSlicedSprite) || type == typeof(tk2dClippedSprite) || type == typeof(tk2dTextMesh)
			|| type == typeof(tk2dSpriteAnimator) || type == typeof(ParticleSystem) || type == typeof(Light) || type == typeof(LineRenderer)
			|| type == typeof(AudioSource) || type == typeof(MeshRenderer) || type == typeof(Animation)) {
			GameObject go = Build.Child(owner, Name(field));
			if (type == typeof(tk2dSpriteAnimator)) return Tk2dAssets.AddAnimator(go);
			return Build.AddComponent(go, type);
		}
		return null;
	}

	static string Name(string field) {
		return field.Length > 0 ? char.ToUpperInvariant(field[0]) + field.Substring(1) : field;
	}
}
