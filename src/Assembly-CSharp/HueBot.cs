/*
 * Runs a boss enemy through scripted lists of behaviour steps. Start builds a table from each
 * sequence value to an array of steps, and changeBehaviour walks indexSequence through the chosen
 * array, wrapping back to index 2 so the first two activation steps run once. Each Update counts
 * down currentStepTimer and calls seqUpdate for the current step's per-frame work (cannon and body
 * angles, wheel spin, bombs, end checks), while FixedUpdate drives rigidbody velocity for the
 * walking and wheel steps. changeBehaviour also runs each step's entry setup, such as timers,
 * sounds and MoveBot coroutines for lerped moves. Once health falls to half or less on normal
 * difficulty, the sequence switches to its hard variant, and death plays a chain of explosions
 * before EnemyDeath destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HueBot : Enemy
{
	/// <summary>
	/// Keys of hueBotSequence. Each _NORMAL value sits directly before its _HARD value, and
	/// changeBehaviour depends on that order when it switches difficulty by adding one to
	/// currentSequence.
	/// </summary>
	public enum eHueSequence
	{
		KEEPER,
		FUSION,
		BROKEN,
		HBMAPA06_NORMAL,
		HBMAPA06_HARD,
		HBMAPA11_NORMAL,
		HBMAPA11_HARD,
		HBMAPA15_NORMAL,
		HBMAPA15_HARD,
		HBMAPA18_NORMAL,
		HBMAPA18_HARD
	}

	/// <summary>
	/// Steps listed in the sequence tables. changeBehaviour runs a step's one-time entry setup and
	/// seqUpdate runs its per-frame work. DEATH and CHANGE_DIFFICULTY appear in no table;
	/// StartEnemyDeath and changeBehaviour assign them directly.
	/// </summary>
	public enum eHueBotBehaviour
	{
		STAND,
		STAND_DIALOG,
		STAND_FUSION,
		STAND_POSITION,
		STAND_POSITION_FUSION,
		MOV_CHN,
		ASSAULT,
		ASSAULT_HARD,
		ASSAULT_WITH_BOMBS,
		ASSAULT_FUSION,
		ATTACK,
		WAITING,
		WAITING_BURST_SEQUENCE,
		WAITING_FUSION,
		CLEAN,
		CHANGE_DIRECTION,
		WHEELS,
		WHEELS_FUSION,
		DEATH,
		MOV_CENTER,
		MOV_DIRECTION,
		MOV_DIRECTION_FUSION,
		CHARGING_BEAM_ATTACK,
		BEAM_ATTACK,
		BOMB_ATTACK,
		CHANGE_DIFFICULTY
	}

	public enum eDirectionHuebot
	{
		LEFT,
		RIGHT
	}

	public enum eDifficulty
	{
		NORMAL,
		HARD
	}

	[System.Serializable]
	public class HueBotMovementModifiers
	{
		public float speed;

		/// <summary>
		/// Length of WAITING steps. It is also stored on entering ATTACK, and used as the
		/// CHARGING_BEAM_ATTACK length when there is no chargerLaser.
		/// </summary>
		public float waitingTime;

		public float waitingWheelsTime;

		public float movTime;

		public float weaponSpeed;

		/// <summary>
		/// Patrol width. Start places leftPosition and rightPosition this far apart, and checkMov
		/// ends a MOV_CHN leg after this much travel.
		/// </summary>
		public float maxDistance;

		/// <summary>
		/// Awake overwrites the inspector value with 4, or with 2 for the FUSION sequence.
		/// </summary>
		public float maxDetectDistance;

		/// <summary>
		/// Seconds the MoveBot lerp takes for ASSAULT and ASSAULT_WITH_BOMBS. hardAssaultTime plays
		/// the same role for ASSAULT_HARD.
		/// </summary>
		public float normalAssaultTime = 1.5f;

		public float hardAssaultTime = 1.2f;
	}

	[System.Serializable]
	public class HueBotFusionModifiers
	{
		public float assaultTime;

		public float waitingTime;

		public float waitingWheelsTime;

		public float movTime;

		public float firstWeaponMovement;

		public float weaponSpeed;

		public float maxDetectDistance;
	}

	[System.Serializable]
	public class HueBotShotModifiers
	{
		public GameObject shotPrefab;

		/// <summary>
		/// Target cannon angles in degrees. animWeapon compares a negative entry as 360 plus its
		/// value, because eulerAngles.z is reported between 0 and 360.
		/// </summary>
		public float[] shotSequence;

		public float shootRate;

		public float shootVelocity;

		public float weaponSpeed;

		public float waitingSequence;
	}

	[System.Serializable]
	public class HueBotWheel
	{
		public GameObject wheelGo;

		public float smokeTime;

		[HideInInspector]
		public float smokeTimer;

		public ParticleSystem smokePS;
	}

	[System.Serializable]
	public class HueBotBomb
	{
		public GameObject bombGo;

		public float damage = 15f;

		public float bombTime = 0.2f;

		public float range = 0.5f;

		public int NumBombs = 4;

		/// <summary>
		/// The x component is mirrored by facing. Bombs get +x while the bot faces LEFT and -x
		/// while it faces RIGHT.
		/// </summary>
		public Vector2 speed = new Vector2(2f, 2f);

		[HideInInspector]
		public float bombTimer;

		[HideInInspector]
		public int bombCounter;
	}

	private const float SPEED_MOVETOWARDSANGLE_BODY = 100f;

	private const float SPEED_MOVETOWARDSANGLE_BODY_FUSION = 50f;

	/// <summary>
	/// Selects the table in hueBotSequence. changeBehaviour increments it once, at run time, when
	/// hard mode starts.
	/// </summary>
	public eHueSequence currentSequence;

	/// <summary>
	/// Position in the current table. It never drops below 2 again after the first wrap.
	/// </summary>
	protected int indexSequence;

	protected Dictionary<eHueSequence, eHueBotBehaviour[]> hueBotSequence = new Dictionary<eHueSequence, eHueBotBehaviour[]>();

	protected eHueBotBehaviour currentBehaviour;

	public eDirectionHuebot initDirection;

	/// <summary>
	/// Set from initDirection in Start and flipped by every CHANGE_DIRECTION step. Almost every
	/// angle, spin sign and move target is chosen from it.
	/// </summary>
	protected Global.eDirection lookDirection;

	public HueBotMovementModifiers movementMods;

	public HueBotFusionModifiers fusionMods;

	[HideInInspector]
	public float currentStepTimer;

	/// <summary>
	/// Only x is driven. y is copied from the rigidbody each physics step so gravity keeps acting.
	/// </summary>
	protected Vector2 appliedVelocity = Vector2.zero;

	public float shotVolume = 0.5f;

	public float wheelVolume = 0.5f;

	public float engineVolume = 0.75f;

	public float startVolume = 0.75f;

	public float hardVolume = 1f;

	public tk2dSprite flashFXCannon;

	public GameObject explosionCannonPrefab;

	public HueBotShotModifiers[] shotMods;

	public HueBotShotModifiers[] shotModsHard;

	protected float nextShotTimer;

	/// <summary>
	/// Index into the current burst's shotSequence. indexBurstSequence indexes shotMods, or
	/// shotModsHard in hard mode.
	/// </summary>
	protected int indexShotSequence;

	protected int indexBurstSequence;

	/// <summary>
	/// Set when the cannon shot animation starts and cleared by eventChangeShootSequence. While it
	/// is set, animWeapon neither turns the cannon nor fires.
	/// </summary>
	protected bool shooting;

	public bool activateByHit = true;

	public bool activateByDistance = true;

	public bool launchConversation = true;

	public float explosionDamage;

	public float speedShotInHard = 2f;

	public bool canActiveHardMode = true;

	public tk2dSprite eye;

	public GameObject cannon;

	public GameObject hand;

	public GameObject leg;

	public HueBotWheel wheel;

	public GameObject effects;

	public HueBotBomb bomb;

	public HueBot_LaserBeamCannon laserBeamCannon;

	public HueBot_BombCannon bombCannon;

	public Dialog dialog;

	public AudioClip soundStart;

	public AudioClip wheelSkid;

	public AudioClip wheelBrake;

	public AudioClip soundEngine;

	public AudioClip soundHardMode;

	protected AudioSource wheelAudioSource;

	public AnimationCurve curve;

	protected Animator animator;

	protected Animator animatorCannon;

	protected bool activated;

	protected HitInterface hitInterfaceCannon;

	protected HitInterface hitInterfaceBody;

	/// <summary>
	/// Guards sounds that should play once: the start sound in the standing steps and the brake
	/// sound during an assault. Entering WHEELS, MOV_CENTER or MOV_DIRECTION clears it.
	/// </summary>
	protected bool OneShotSound;

	/// <summary>
	/// leftPosition.x always sits maxDistance above rightPosition.x. Facing LEFT, moves head for
	/// rightPosition (lower x); facing RIGHT, they head for leftPosition.
	/// </summary>
	protected Vector3 leftPosition;

	protected Vector3 rightPosition;

	protected Vector3 middlePosition;

	protected PolygonCollider2D polyCollider;

	/// <summary>
	/// Time since the last WHEELS entry. Assault steps feed it through curve to set the engine
	/// pitch.
	/// </summary>
	protected float timerPitch;

	public ParticleSystem[] sparks;

	public ParticleSystem chargerLaser;

	public GameObject[] GameObjectsHardMode;

	public Transform fusionPivot;

	public Reprogramming_FX reprogramming_FX;

	/// <summary>
	/// Makes sure WAITING_FUSION sends its scene event only once.
	/// </summary>
	protected bool OneShotEvent;

	/// <summary>
	/// 0 while STAND_POSITION_FUSION makes its first cannon swing, 1 during the second swing.
	/// </summary>
	private int stepAngle;

	/// <summary>
	/// Starts as NORMAL and becomes HARD at most once. It selects shotModsHard and blocks any
	/// further difficulty switch.
	/// </summary>
	private eDifficulty difficulty;

	protected override void Awake()
	{
		base.Awake();
		if ((bool)cannon)
		{
			hitInterfaceCannon = cannon.GetComponent<HitInterface>();
			animatorCannon = cannon.GetComponent<Animator>();
		}
		if ((bool)bodySpr)
		{
			polyCollider = bodySpr.GetComponent<PolygonCollider2D>();
			hitInterfaceBody = bodySpr.GetComponent<HitInterface>();
			if ((bool)hitInterfaceBody)
			{
				// Hits on the body sprite are routed into the inherited ManageDamage.
				hitInterfaceBody.sendDamageDelegate = ManageDamage;
			}
		}
		// Shot, skid and brake sounds play on this source. The bot's own AudioSource is used when
		// there is no wheel object.
		if ((bool)wheel.wheelGo)
		{
			wheelAudioSource = wheel.wheelGo.GetComponent<AudioSource>();
		}
		else
		{
			wheelAudioSource = GetComponent<AudioSource>();
		}
		myPersistentState = GetComponent<PersistentState>();
		animator = GetComponent<Animator>();
		// These assignments override the inspector values for activation. The FUSION sequence
		// detects the player at 2 units instead of 4.
		activateByHit = false;
		activateByDistance = true;
		movementMods.maxDetectDistance = 4f;
		if (currentSequence == eHueSequence.FUSION)
		{
			movementMods.maxDetectDistance = 2f;
		}
	}

	protected override void Start()
	{
		// Runs before base.Start, so an object already saved as DESTROYED is removed.
		// Object.Destroy takes effect at the end of the frame, so the rest of Start still runs.
		SetupPersistentState();
		base.Start();
		// Index 0 waits for activation and index 1 positions the cannon. Wrapping goes back to
		// index 2, so in KEEPER the two MOV_CHN steps alternate. Each one re-anchors
		// leftPosition.x, so the bot keeps walking the same way in legs of maxDistance.
		hueBotSequence.Add(eHueSequence.KEEPER, new eHueBotBehaviour[4]
		{
			eHueBotBehaviour.STAND_DIALOG,
			eHueBotBehaviour.STAND_POSITION,
			eHueBotBehaviour.MOV_CHN,
			eHueBotBehaviour.MOV_CHN
		});
		// After the intro this table loops ATTACK and WAITING_BURST_SEQUENCE, firing bursts
		// without moving.
		hueBotSequence.Add(eHueSequence.BROKEN, new eHueBotBehaviour[4]
		{
			eHueBotBehaviour.STAND_DIALOG,
			eHueBotBehaviour.STAND_POSITION,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE
		});
		// The last step, WAITING_FUSION, never calls changeBehaviour, so this sequence plays
		// through once and then stops at that step.
		hueBotSequence.Add(eHueSequence.FUSION, new eHueBotBehaviour[10]
		{
			eHueBotBehaviour.STAND_FUSION,
			eHueBotBehaviour.STAND_POSITION_FUSION,
			eHueBotBehaviour.MOV_DIRECTION_FUSION,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.WAITING,
			eHueBotBehaviour.CHANGE_DIRECTION,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.ASSAULT_FUSION,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.WAITING_FUSION
		});
		hueBotSequence.Add(eHueSequence.HBMAPA06_NORMAL, new eHueBotBehaviour[16]
		{
			eHueBotBehaviour.STAND_DIALOG,
			eHueBotBehaviour.STAND_POSITION,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.ASSAULT,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.WAITING,
			eHueBotBehaviour.CHANGE_DIRECTION,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.ASSAULT,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.WAITING,
			eHueBotBehaviour.CHANGE_DIRECTION
		});
		// Each hard table has the same length as its normal one. The switch keeps indexSequence
		// unchanged, so play continues from the same place in the hard table.
		hueBotSequence.Add(eHueSequence.HBMAPA06_HARD, new eHueBotBehaviour[16]
		{
			eHueBotBehaviour.STAND_DIALOG,
			eHueBotBehaviour.STAND_POSITION,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.ASSAULT_HARD,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.WAITING,
			eHueBotBehaviour.CHANGE_DIRECTION,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.ASSAULT_HARD,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.WAITING,
			eHueBotBehaviour.CHANGE_DIRECTION
		});
		hueBotSequence.Add(eHueSequence.HBMAPA11_NORMAL, new eHueBotBehaviour[21]
		{
			eHueBotBehaviour.STAND_DIALOG,
			eHueBotBehaviour.STAND_POSITION,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.ASSAULT,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.WAITING,
			eHueBotBehaviour.CHANGE_DIRECTION,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.MOV_CENTER,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.MOV_DIRECTION,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.CHANGE_DIRECTION
		});
		hueBotSequence.Add(eHueSequence.HBMAPA11_HARD, new eHueBotBehaviour[21]
		{
			eHueBotBehaviour.STAND_DIALOG,
			eHueBotBehaviour.STAND_POSITION,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.ASSAULT_HARD,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.WAITING,
			eHueBotBehaviour.CHANGE_DIRECTION,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.MOV_CENTER,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.BOMB_ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.WAITING,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.MOV_DIRECTION,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.CHANGE_DIRECTION
		});
		hueBotSequence.Add(eHueSequence.HBMAPA15_NORMAL, new eHueBotBehaviour[21]
		{
			eHueBotBehaviour.STAND_DIALOG,
			eHueBotBehaviour.STAND_POSITION,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.ASSAULT,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.WAITING,
			eHueBotBehaviour.CHANGE_DIRECTION,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.MOV_CENTER,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.MOV_DIRECTION,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.CHANGE_DIRECTION
		});
		hueBotSequence.Add(eHueSequence.HBMAPA15_HARD, new eHueBotBehaviour[21]
		{
			eHueBotBehaviour.STAND_DIALOG,
			eHueBotBehaviour.STAND_POSITION,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.ASSAULT_WITH_BOMBS,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.WAITING,
			eHueBotBehaviour.CHANGE_DIRECTION,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.MOV_CENTER,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.BOMB_ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.WAITING,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.MOV_DIRECTION,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.CHANGE_DIRECTION
		});
		hueBotSequence.Add(eHueSequence.HBMAPA18_NORMAL, new eHueBotBehaviour[22]
		{
			eHueBotBehaviour.STAND_DIALOG,
			eHueBotBehaviour.STAND_POSITION,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.ASSAULT_WITH_BOMBS,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.WAITING,
			eHueBotBehaviour.CHANGE_DIRECTION,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.MOV_CENTER,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.MOV_DIRECTION,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.CHANGE_DIRECTION
		});
		hueBotSequence.Add(eHueSequence.HBMAPA18_HARD, new eHueBotBehaviour[22]
		{
			eHueBotBehaviour.STAND_DIALOG,
			eHueBotBehaviour.STAND_POSITION,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.ASSAULT_HARD,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.WAITING,
			eHueBotBehaviour.CHANGE_DIRECTION,
			eHueBotBehaviour.ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.MOV_CENTER,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.CHARGING_BEAM_ATTACK,
			eHueBotBehaviour.BEAM_ATTACK,
			eHueBotBehaviour.WAITING_BURST_SEQUENCE,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.WHEELS,
			eHueBotBehaviour.MOV_DIRECTION,
			eHueBotBehaviour.CLEAN,
			eHueBotBehaviour.CHANGE_DIRECTION
		});
		indexShotSequence = 0;
		indexBurstSequence = 0;
		appliedVelocity = Vector2.zero;
		indexSequence = 0;
		if (initDirection == eDirectionHuebot.LEFT)
		{
			lookDirection = Global.eDirection.LEFT;
		}
		else if (initDirection == eDirectionHuebot.RIGHT)
		{
			lookDirection = Global.eDirection.RIGHT;
		}
		// Only the step is selected here; changeBehaviour is not called. None of the index-0 steps
		// has entry setup there.
		currentBehaviour = (eHueBotBehaviour)hueBotSequence[currentSequence].GetValue(indexSequence);
		currentStepTimer = 0.15f;
		nextShotTimer = 0f;
		currentAction = eAction.STANDING;
		if ((bool)flashFXCannon)
		{
			flashFXCannon.gameObject.SetActive(false);
		}
		activated = false;
		OneShotSound = false;
		OneShotEvent = false;
		stepAngle = 0;
		// Example: at x = 10 with maxDistance 6, facing LEFT gives leftPosition.x 10 and
		// rightPosition.x 4; facing RIGHT gives 16 and 10. middlePosition is halfway, 7 or 13.
		leftPosition = new Vector3((lookDirection == Global.eDirection.LEFT) ? base.transform.position.x : (base.transform.position.x + movementMods.maxDistance), base.transform.position.y, base.transform.position.z);
		rightPosition = new Vector3((lookDirection == Global.eDirection.LEFT) ? (base.transform.position.x - movementMods.maxDistance) : base.transform.position.x, base.transform.position.y, base.transform.position.z);
		middlePosition = Vector3.Lerp(leftPosition, rightPosition, 0.5f);
	}

	protected override void Update()
	{
		// The FUSION sequence keeps running while the game is paused, and MoveBot makes the same
		// exception. FixedUpdate does not.
		if (isPaused && currentSequence != eHueSequence.FUSION)
		{
			return;
		}
		if (activated && currentState != eState.DEAD)
		{
			animLamp();
		}
		base.Update();
		// The timer is reduced before seqUpdate, so the step's end checks see this frame's value.
		currentStepTimer -= Time.deltaTime;
		seqUpdate();
	}

	private void FixedUpdate()
	{
		if (!isPaused)
		{
			seqFixedUpdate();
		}
	}

	private void updateStatus()
	{
		// Example: 35 of 100 health is 35%, and (100 - 35) / 20 = 3.25 truncates to 3, so sparks 0
		// to 2 are switched on. Sparks are only switched on here, never off.
		float healthPercent = currentStatus.health / currentStatus.healthMax * 100f;
		int sparkCount = (int)((100f - healthPercent) / 20f);
		for (int i = 0; i <= sparkCount - 1 && i < sparks.Length; i++)
		{
			if ((bool)sparks[i])
			{
				sparks[i].gameObject.SetActive(true);
			}
		}
	}

	protected virtual void seqUpdate()
	{
		switch (currentBehaviour)
		{
		case eHueBotBehaviour.STAND:
			// Coming close enough activates the bot through OnActivatorEvent, which also shows the
			// boss display. The step advances on the same frame it activates.
			if (activateByDistance && targetCharacterDistance < movementMods.maxDetectDistance)
			{
				OnActivatorEvent(Global.eItemState.ACTIVE);
			}
			if (activated)
			{
				activated = true;
				changeBehaviour();
			}
			break;
		case eHueBotBehaviour.STAND_DIALOG:
			if (activateByDistance && targetCharacterDistance < movementMods.maxDetectDistance)
			{
				OnActivatorEvent(Global.eItemState.ACTIVE);
			}
			if (!activated)
			{
				break;
			}
			activated = true;
			if ((bool)dialog)
			{
				dialog.launchConversation();
			}
			changeBehaviour();
			break;
		case eHueBotBehaviour.STAND_FUSION:
			if (activateByDistance && targetCharacterDistance < movementMods.maxDetectDistance)
			{
				OnActivatorEvent(Global.eItemState.ACTIVE);
			}
			if (!activated)
			{
				break;
			}
			activated = true;
			if ((bool)dialog && launchConversation)
			{
				dialog.launchConversation();
			}
			changeBehaviour();
			break;
		// Waits until the dialog closes. The cannon then swings to one end (1 or 179 degrees,
		// mirrored by facing) and back to the other before the step advances.
		case eHueBotBehaviour.STAND_POSITION_FUSION:
			if (!activated)
			{
				break;
			}
			if ((bool)dialog && dialog.currentState != Global.eItemState.CLOSED)
			{
				return;
			}
			if (!OneShotSound)
			{
				playAudiosource(soundStart, startVolume);
			}
			OneShotSound = true;
			if (stepAngle == 0)
			{
				if (Utils.FastApproximately(Utils.moveTowardsAngle(cannon, (lookDirection == Global.eDirection.LEFT) ? 1 : 179, fusionMods.firstWeaponMovement), (lookDirection == Global.eDirection.LEFT) ? 1 : 179))
				{
					stepAngle = 1;
				}
			}
			else if (Utils.FastApproximately(Utils.moveTowardsAngle(cannon, (lookDirection == Global.eDirection.LEFT) ? 179 : 1, fusionMods.firstWeaponMovement), (lookDirection == Global.eDirection.LEFT) ? 179 : 1))
			{
				changeBehaviour();
			}
			break;
		// Once the cannon reaches its forward angle, breakable() clears unbreakable on the hit
		// interfaces. Until then the bot cannot be damaged.
		case eHueBotBehaviour.STAND_POSITION:
			if (!activated)
			{
				break;
			}
			if (!OneShotSound)
			{
				playAudiosource(soundStart, startVolume);
			}
			activated = true;
			OneShotSound = true;
			if (Utils.FastApproximately(Utils.moveTowardsAngle(cannon, (lookDirection == Global.eDirection.LEFT) ? 180 : 0, 20f), (lookDirection == Global.eDirection.LEFT) ? 180 : 0))
			{
				breakable();
				changeBehaviour();
			}
			break;
		// Only the cannon is aimed here. seqFixedUpdate supplies the motion, and checkMov ends the
		// step.
		case eHueBotBehaviour.MOV_CHN:
			Utils.moveTowardsAngle(cannon, (lookDirection == Global.eDirection.LEFT) ? 180 : 0, movementMods.weaponSpeed);
			break;
		// Entry sets the timer to 0.5 s. The body leans one way for that time, then the other way.
		// Once the timer runs out, the cannon turns toward its firing angle. MoveBot ends the step
		// when it arrives, not this timer.
		case eHueBotBehaviour.ASSAULT:
		case eHueBotBehaviour.ASSAULT_HARD:
		case eHueBotBehaviour.ASSAULT_WITH_BOMBS:
			if ((bool)myAudioSource)
			{
				myAudioSource.pitch = curve.Evaluate(timerPitch += Time.deltaTime);
			}
			if (currentStepTimer > 0.01f)
			{
				if (lookDirection == Global.eDirection.LEFT)
				{
					Utils.moveTowardsAngle(bodySpr.gameObject, 10f, 100f);
				}
				else
				{
					Utils.moveTowardsAngle(bodySpr.gameObject, -10f, 100f);
				}
			}
			else if (lookDirection == Global.eDirection.LEFT)
			{
				Utils.moveTowardsAngle(bodySpr.gameObject, -10f, 100f);
			}
			else
			{
				Utils.moveTowardsAngle(bodySpr.gameObject, 10f, 100f);
			}
			if (lookDirection == Global.eDirection.LEFT)
			{
				animWheel(500f);
			}
			else
			{
				animWheel(-500f);
			}
			if (currentStepTimer <= 0f)
			{
				float cannonAngle = Utils.moveTowardsAngle(cannon, (lookDirection == Global.eDirection.LEFT) ? 1 : 179, movementMods.weaponSpeed);
				// The brake sound plays once per charge, when the cannon passes 30 degrees facing
				// LEFT or 140 degrees facing RIGHT.
				if ((bool)wheelBrake && !OneShotSound && ((lookDirection == Global.eDirection.LEFT && cannonAngle < 30f) || (lookDirection == Global.eDirection.RIGHT && cannonAngle > 140f)))
				{
					wheelAudioSource.PlayOneShot(wheelBrake, wheelVolume * SoundManager.instance.fxMasterVolume);
					OneShotSound = true;
				}
			}
			if (currentBehaviour != eHueBotBehaviour.ASSAULT_WITH_BOMBS || !bomb.bombGo)
			{
				break;
			}
			// Example with bombTime 0.2 and NumBombs 4: bombs drop at about 0.2, 0.4, 0.6 and 0.8
			// s into the charge. After that the counter keeps rising but nothing spawns.
			bomb.bombTimer -= Time.deltaTime;
			if (!(bomb.bombTimer < 0f))
			{
				break;
			}
			bomb.bombCounter++;
			if (bomb.bombCounter <= bomb.NumBombs)
			{
				Vector3 position = new Vector3(base.transform.position.x, base.transform.position.y - 0.3f, base.transform.position.z);
				GameObject bombObject = Object.Instantiate(bomb.bombGo, position, base.transform.rotation);
				if ((bool)SceneContainer.instance)
				{
					bombObject.transform.parent = SceneContainer.instance.transform;
				}
				BaseShot bombShot = bombObject.GetComponent<BaseShot>();
				bombShot.velocity = new Vector2((lookDirection == Global.eDirection.LEFT) ? bomb.speed.x : (0f - bomb.speed.x), bomb.speed.y);
				bombShot.damage = bomb.damage;
				bombShot.range = bomb.range;
				Rigidbody2D bombRigidbody = bombObject.GetComponent<Rigidbody2D>();
				if ((bool)bombRigidbody)
				{
					bombRigidbody.AddTorque((lookDirection == Global.eDirection.LEFT) ? (-0.2f) : 0.2f, ForceMode2D.Impulse);
				}
			}
			bomb.bombTimer = bomb.bombTime;
			break;
		// MoveBot ends this step; this branch only aims the cannon and spins the wheel.
		case eHueBotBehaviour.ASSAULT_FUSION:
			Utils.moveTowardsAngle(cannon, (lookDirection == Global.eDirection.LEFT) ? 140 : 40, 80f);
			if (lookDirection == Global.eDirection.LEFT)
			{
				animWheel(400f);
			}
			else
			{
				animWheel(-400f);
			}
			break;
		// The bot stays near its spot and spins its wheel. seqFixedUpdate adds a slow creep, and
		// the step ends after waitingWheelsTime.
		case eHueBotBehaviour.WHEELS:
		case eHueBotBehaviour.WHEELS_FUSION:
			if (currentBehaviour == eHueBotBehaviour.WHEELS)
			{
				Utils.moveTowardsAngle(cannon, (lookDirection == Global.eDirection.LEFT) ? 179 : 1, movementMods.weaponSpeed);
			}
			else
			{
				Utils.moveTowardsAngle(cannon, (lookDirection == Global.eDirection.LEFT) ? 180 : 0, fusionMods.weaponSpeed);
			}
			if (lookDirection == Global.eDirection.LEFT)
			{
				animWheel(800f);
			}
			else
			{
				animWheel(-800f);
			}
			if (currentStepTimer <= 0f)
			{
				changeBehaviour();
			}
			break;
		// animWeapon runs the burst. The step ends from eventChangeShootSequence after the last
		// angle, so the timer set on entry is never read here.
		case eHueBotBehaviour.ATTACK:
			animWeapon();
			Utils.moveTowardsAngle(bodySpr.gameObject, 0f, 100f);
			break;
		// In the last 0.2 s the body and cannon snap level. At zero the scene event is sent once,
		// and the bot then stays in this step.
		case eHueBotBehaviour.WAITING_FUSION:
			if (currentStepTimer <= 0.2f)
			{
				if (lookDirection == Global.eDirection.LEFT)
				{
					Utils.moveTowardsAngle(bodySpr.gameObject, 10f, 500f);
				}
				else
				{
					Utils.moveTowardsAngle(bodySpr.gameObject, -10f, 500f);
				}
				Utils.moveTowardsAngle(cannon, (lookDirection == Global.eDirection.LEFT) ? 180 : 0, 500f);
			}
			if (currentStepTimer <= 0f && !OneShotEvent)
			{
				OneShotEvent = true;
				GameState.instance.levelManager.sceneControl.OnSceneEvent("FUSIONBOT_FUSION_EFFECT");
			}
			break;
		case eHueBotBehaviour.WAITING:
			Utils.moveTowardsAngle(bodySpr.gameObject, 0f, 100f);
			if (currentStepTimer <= 0f)
			{
				changeBehaviour();
			}
			break;
		case eHueBotBehaviour.WAITING_BURST_SEQUENCE:
			if (currentStepTimer <= 0f)
			{
				changeBehaviour();
			}
			break;
		case eHueBotBehaviour.CHARGING_BEAM_ATTACK:
			Utils.moveTowardsAngle(bodySpr.gameObject, 0f, 100f);
			if (currentStepTimer <= 0f)
			{
				if ((bool)chargerLaser)
				{
					chargerLaser.Stop();
					chargerLaser.transform.GetChild(0).gameObject.SetActive(false);
				}
				changeBehaviour();
			}
			break;
		// Cleanup happens in the entry setup. The step then advances on its first frame.
		case eHueBotBehaviour.CLEAN:
			changeBehaviour();
			break;
		case eHueBotBehaviour.CHANGE_DIRECTION:
			changeDirection();
			changeBehaviour();
			break;
		// All three end when their MoveBot coroutine finishes. MOV_DIRECTION turns the cannon to
		// its firing angle only after the 0.5 s set on entry.
		case eHueBotBehaviour.MOV_CENTER:
		case eHueBotBehaviour.MOV_DIRECTION:
		case eHueBotBehaviour.MOV_DIRECTION_FUSION:
			if (lookDirection == Global.eDirection.LEFT)
			{
				Utils.moveTowardsAngle(bodySpr.gameObject, 5f, 100f);
			}
			else
			{
				Utils.moveTowardsAngle(bodySpr.gameObject, -5f, 100f);
			}
			if (lookDirection == Global.eDirection.LEFT)
			{
				animWheel(400f);
			}
			else
			{
				animWheel(-400f);
			}
			if (currentBehaviour == eHueBotBehaviour.MOV_CENTER)
			{
				Utils.moveTowardsAngle(cannon, (lookDirection == Global.eDirection.LEFT) ? 180 : 0, movementMods.weaponSpeed);
			}
			else if (currentBehaviour == eHueBotBehaviour.MOV_DIRECTION_FUSION)
			{
				Utils.moveTowardsAngle(cannon, (lookDirection == Global.eDirection.LEFT) ? 180 : 0, fusionMods.weaponSpeed);
			}
			else if (currentBehaviour == eHueBotBehaviour.MOV_DIRECTION && currentStepTimer <= 0.01f)
			{
				Utils.moveTowardsAngle(cannon, (lookDirection == Global.eDirection.LEFT) ? 1 : 179, movementMods.weaponSpeed);
			}
			break;
		// Ends when the 10-second timer set on entry runs out. The beam itself is stopped by the
		// CLEAN step that follows.
		case eHueBotBehaviour.BEAM_ATTACK:
			if (currentStepTimer <= 0f)
			{
				changeBehaviour();
			}
			break;
		case eHueBotBehaviour.BOMB_ATTACK:
			Utils.moveTowardsAngle(bodySpr.gameObject, 0f, 100f);
			// Points the cannon straight up at 90 degrees while bombCannon launches.
			Utils.moveTowardsAngle(cannon, 90f, 200f);
			if (currentStepTimer <= 0f)
			{
				changeBehaviour();
			}
			break;
		// Holds for the 2.88 s set on entry while the hard-mode sound and effect play. It then
		// clears the audio and advances within the hard table.
		case eHueBotBehaviour.CHANGE_DIFFICULTY:
			if (currentStepTimer <= 0f)
			{
				myAudioSource.Stop();
				myAudioSource.clip = null;
				changeBehaviour();
			}
			break;
		}
	}

	protected virtual void seqFixedUpdate()
	{
		// Velocity is written only for MOV_CHN and the wheel steps. In every other step the
		// rigidbody keeps whatever velocity it had.
		appliedVelocity.y = myRigidbody.velocity.y;
		appliedVelocity.x = 0f;
		switch (currentBehaviour)
		{
		case eHueBotBehaviour.MOV_CHN:
			if (lookDirection == Global.eDirection.LEFT)
			{
				// Scaled again by Time.deltaTime, which inside FixedUpdate is the fixed step.
				// Example: speed 100 at a 0.02 s step gives 100 × 0.3 × 0.02 = 0.6 units/s.
				appliedVelocity.x = 0f - movementMods.speed * 0.3f;
			}
			else if (lookDirection == Global.eDirection.RIGHT)
			{
				appliedVelocity.x = movementMods.speed * 0.3f;
			}
			// Reaching maxDistance starts the next step, but this step's velocity is still applied
			// once more below.
			if (!checkMov())
			{
				changeBehaviour();
			}
			myRigidbody.velocity = appliedVelocity * Time.deltaTime;
			break;
		case eHueBotBehaviour.WHEELS:
		case eHueBotBehaviour.WHEELS_FUSION:
			if (lookDirection == Global.eDirection.LEFT)
			{
				// At a 0.02 s fixed step this is 0.5 units/s, a slight creep while the wheel
				// spins.
				appliedVelocity.x = -25f;
			}
			else if (lookDirection == Global.eDirection.RIGHT)
			{
				appliedVelocity.x = 25f;
			}
			myRigidbody.velocity = appliedVelocity * Time.deltaTime;
			break;
		}
	}

	/// <summary>
	/// Moves the transform directly from startpos to endpos, adding deltaTime / seconds to t once
	/// per physics step. Lerp clamps t above 1, so the bot ends exactly at endpos. While paused, t
	/// is frozen but the loop keeps waiting. When the loop ends, velocity is zeroed and
	/// changeBehaviour advances the sequence, which is how every move step ends.
	/// </summary>
	private IEnumerator MoveBot(Vector3 startpos, Vector3 endpos, float seconds, bool smooth)
	{
		float t = 0f;
		while (t <= 1f && currentBehaviour != eHueBotBehaviour.DEATH)
		{
			if (!isPaused || currentSequence == eHueSequence.FUSION)
			{
				t += Time.deltaTime / seconds;
				base.transform.position = Vector3.Lerp(startpos, endpos, smooth ? Mathf.SmoothStep(0f, 1f, t) : t);
			}
			yield return new WaitForFixedUpdate();
		}
		myRigidbody.velocity = Vector2.zero;
		changeBehaviour();
	}

	/// <summary>
	/// After a hit, the shader's _FlashAmount fades from flashAmount to 0 over FLASH_FX_TIME on the
	/// body, cannon, hand, leg, active hard-mode parts and wheel. At zero, all of them are reset.
	/// </summary>
	protected override void LateUpdate()
	{
		if (isPaused)
		{
			return;
		}
		if (!isFlashing)
		{
			return;
		}
		if ((bool)myRenderer)
		{
			myRenderer.material.SetFloat("_FlashAmount", flashTimer / FLASH_FX_TIME * flashAmount);
		}
		if ((bool)cannon)
		{
			cannon.GetComponent<Renderer>().material.SetFloat("_FlashAmount", flashTimer / FLASH_FX_TIME * flashAmount);
			hand.GetComponent<Renderer>().material.SetFloat("_FlashAmount", flashTimer / FLASH_FX_TIME * flashAmount);
			if ((bool)leg)
			{
				leg.GetComponent<Renderer>().material.SetFloat("_FlashAmount", flashTimer / FLASH_FX_TIME * flashAmount);
			}
			foreach (GameObject hardModeObject in GameObjectsHardMode)
			{
				if (hardModeObject.activeInHierarchy)
				{
					hardModeObject.GetComponent<Renderer>().material.SetFloat("_FlashAmount", flashTimer / FLASH_FX_TIME * flashAmount);
				}
			}
		}
		if ((bool)wheel.wheelGo)
		{
			wheel.wheelGo.GetComponent<Renderer>().material.SetFloat("_FlashAmount", flashTimer / FLASH_FX_TIME * flashAmount);
		}
		flashTimer -= Time.deltaTime;
		if (!(flashTimer <= 0f))
		{
			return;
		}
		isFlashing = false;
		if ((bool)myRenderer)
		{
			myRenderer.material.SetFloat("_FlashAmount", 0f);
		}
		if ((bool)cannon)
		{
			cannon.GetComponent<Renderer>().material.SetFloat("_FlashAmount", 0f);
			hand.GetComponent<Renderer>().material.SetFloat("_FlashAmount", 0f);
			if ((bool)leg)
			{
				leg.GetComponent<Renderer>().material.SetFloat("_FlashAmount", 0f);
			}
			foreach (GameObject hardModeObject in GameObjectsHardMode)
			{
				if (hardModeObject.activeInHierarchy)
				{
					hardModeObject.GetComponent<Renderer>().material.SetFloat("_FlashAmount", 0f);
				}
			}
		}
		if ((bool)wheel.wheelGo)
		{
			wheel.wheelGo.GetComponent<Renderer>().material.SetFloat("_FlashAmount", 0f);
		}
	}

	/// <summary>
	/// Advances to the next step and runs its entry setup. Passing false reruns the current step's
	/// setup without advancing. Calls made after death are ignored.
	/// </summary>
	public void changeBehaviour(bool next = true)
	{
		if (currentBehaviour == eHueBotBehaviour.DEATH)
		{
			return;
		}
		if (canActiveHardMode && difficulty == eDifficulty.NORMAL)
		{
			// Looks at the next step without moving indexSequence. The switch is put off while
			// that step is CLEAN, CHARGING_BEAM_ATTACK or CHANGE_DIRECTION. Example: 48 of 100
			// health gives 48% ≤ 50, so hard mode starts.
			eHueBotBehaviour nextBehaviour = tryNextSequence();
			if (nextBehaviour != eHueBotBehaviour.CLEAN && nextBehaviour != eHueBotBehaviour.CHARGING_BEAM_ATTACK && nextBehaviour != eHueBotBehaviour.CHANGE_DIRECTION && currentStatus.health / currentStatus.healthMax * 100f <= 50f)
			{
				difficulty = eDifficulty.HARD;
				foreach (GameObject hardModeObject in GameObjectsHardMode)
				{
					hardModeObject.SetActive(true);
				}
				// Relies on each _HARD value directly following its _NORMAL value.
				currentSequence = (eHueSequence)(currentSequence + 1);
				if ((bool)animatorCannon)
				{
					// Speeds up the cannon animator, so hard-mode shots cycle faster.
					animatorCannon.speed = speedShotInHard;
				}
				currentBehaviour = eHueBotBehaviour.CHANGE_DIFFICULTY;
				// indexSequence stays put. The CHANGE_DIFFICULTY step runs its entry setup below,
				// and its own changeBehaviour call later resumes the hard table from the same
				// index.
				next = false;
			}
		}
		if (next)
		{
			currentBehaviour = changeNextSequence();
		}
		switch (currentBehaviour)
		{
		case eHueBotBehaviour.STAND_POSITION_FUSION:
			currentStepTimer = 0.1f;
			break;
		case eHueBotBehaviour.MOV_CHN:
			leftPosition.x = base.transform.position.x;
			break;
		case eHueBotBehaviour.ASSAULT:
		case eHueBotBehaviour.ASSAULT_WITH_BOMBS:
			currentStepTimer = 0.5f;
			// Charges to the far end of the patrol, using the 0.5 s timer set above for the
			// body-lean timing in seqUpdate.
			StartCoroutine(MoveBot(base.transform.position, (lookDirection == Global.eDirection.LEFT) ? rightPosition : leftPosition, movementMods.normalAssaultTime, true));
			break;
		case eHueBotBehaviour.ASSAULT_HARD:
			currentStepTimer = 0.5f;
			StartCoroutine(MoveBot(base.transform.position, (lookDirection == Global.eDirection.LEFT) ? rightPosition : leftPosition, movementMods.hardAssaultTime, true));
			break;
		case eHueBotBehaviour.ASSAULT_FUSION:
			currentStepTimer = 0.5f;
			StartCoroutine(MoveBot(base.transform.position, (lookDirection == Global.eDirection.LEFT) ? rightPosition : leftPosition, fusionMods.assaultTime, true));
			break;
		case eHueBotBehaviour.ATTACK:
			myAudioSource.Stop();
			myAudioSource.clip = null;
			nextShotTimer = 0f;
			indexShotSequence = 0;
			currentStepTimer = movementMods.waitingTime;
			// A cannon resting at exactly 180 or 0 degrees is moved one degree, to 179 or 1.
			if (Utils.FastApproximately(cannon.transform.eulerAngles.z, 180f, 0.01f * Time.deltaTime))
			{
				cannon.transform.eulerAngles = new Vector3(0f, 0f, 179f);
			}
			else if (Utils.FastApproximately(cannon.transform.eulerAngles.z, 0f, 0.01f * Time.deltaTime))
			{
				cannon.transform.eulerAngles = new Vector3(0f, 0f, 1f);
			}
			break;
		// Stops everything earlier steps may have left running: smoke, beam, bomb launcher and
		// engine audio, including its pitch.
		case eHueBotBehaviour.CLEAN:
			if ((bool)wheel.smokePS)
			{
				wheel.smokePS.Stop();
			}
			if ((bool)laserBeamCannon)
			{
				laserBeamCannon.stopFire();
			}
			if ((bool)bombCannon)
			{
				bombCannon.stopLaunch();
			}
			if ((bool)myAudioSource)
			{
				myAudioSource.pitch = 1f;
				myAudioSource.Stop();
				myAudioSource.clip = null;
			}
			break;
		case eHueBotBehaviour.WAITING:
			currentStepTimer = movementMods.waitingTime;
			break;
		case eHueBotBehaviour.WAITING_FUSION:
			currentStepTimer = fusionMods.waitingTime;
			break;
		case eHueBotBehaviour.WAITING_BURST_SEQUENCE:
		{
			HueBotShotModifiers[] currentShotMods = ((difficulty == eDifficulty.HARD) ? shotModsHard : shotMods);
			// Moves to the next burst, wrapping to 0. Example with 3 bursts: index 2 becomes 3,
			// wraps to 0, and the pause is shotMods[0].waitingSequence.
			indexBurstSequence++;
			if (indexBurstSequence >= currentShotMods.Length)
			{
				indexBurstSequence = 0;
			}
			currentStepTimer = currentShotMods[indexBurstSequence].waitingSequence;
			break;
		}
		case eHueBotBehaviour.CHARGING_BEAM_ATTACK:
			if ((bool)chargerLaser)
			{
				chargerLaser.transform.GetChild(0).gameObject.SetActive(true);
				// The charge lasts exactly as long as the charging particle system's duration.
				currentStepTimer = chargerLaser.main.duration;
				chargerLaser.Play();
			}
			else
			{
				currentStepTimer = movementMods.waitingTime;
			}
			break;
		case eHueBotBehaviour.WHEELS:
		case eHueBotBehaviour.WHEELS_FUSION:
			bomb.bombTimer = bomb.bombTime;
			bomb.bombCounter = 0;
			timerPitch = 0f;
			if ((bool)wheelSkid)
			{
				wheelAudioSource.PlayOneShot(wheelSkid, wheelVolume * SoundManager.instance.fxMasterVolume);
			}
			playAudiosource(soundEngine, engineVolume);
			// Clearing this lets the brake sound play again in the assault that follows.
			OneShotSound = false;
			if (currentBehaviour == eHueBotBehaviour.WHEELS)
			{
				currentStepTimer = movementMods.waitingWheelsTime;
			}
			else if (currentBehaviour == eHueBotBehaviour.WHEELS_FUSION)
			{
				currentStepTimer = fusionMods.waitingWheelsTime;
			}
			if ((bool)wheel.wheelGo)
			{
				wheel.smokeTimer = Time.time;
			}
			if ((bool)wheel.smokePS)
			{
				wheel.smokePS.Play();
			}
			break;
		case eHueBotBehaviour.MOV_CENTER:
			currentStepTimer = 0.5f;
			OneShotSound = false;
			playAudiosource(soundEngine, engineVolume);
			if ((bool)wheel.smokePS)
			{
				wheel.smokePS.Stop();
			}
			// A linear, non-smoothed move to middlePosition that takes movTime seconds.
			StartCoroutine(MoveBot(base.transform.position, middlePosition, movementMods.movTime, false));
			break;
		case eHueBotBehaviour.MOV_DIRECTION:
		case eHueBotBehaviour.MOV_DIRECTION_FUSION:
			currentStepTimer = 0.5f;
			OneShotSound = false;
			playAudiosource(soundEngine, engineVolume);
			if ((bool)wheel.smokePS)
			{
				wheel.smokePS.Stop();
			}
			if (currentBehaviour == eHueBotBehaviour.MOV_DIRECTION)
			{
				StartCoroutine(MoveBot(base.transform.position, (lookDirection == Global.eDirection.LEFT) ? rightPosition : leftPosition, movementMods.movTime, false));
			}
			else if (currentBehaviour == eHueBotBehaviour.MOV_DIRECTION_FUSION)
			{
				StartCoroutine(MoveBot(base.transform.position, (lookDirection == Global.eDirection.LEFT) ? rightPosition : leftPosition, fusionMods.movTime, false));
			}
			break;
		case eHueBotBehaviour.BEAM_ATTACK:
			currentStepTimer = 10f;
			if ((bool)laserBeamCannon)
			{
				laserBeamCannon.startFire();
			}
			break;
		case eHueBotBehaviour.BOMB_ATTACK:
			currentStepTimer = 10f;
			if ((bool)bombCannon)
			{
				bombCannon.startLaunch();
			}
			break;
		case eHueBotBehaviour.CHANGE_DIFFICULTY:
			currentStepTimer = 2.88f;
			playAudiosource(soundHardMode, hardVolume);
			if ((bool)reprogramming_FX)
			{
				reprogramming_FX.StartFX();
			}
			break;
		}
	}

	/// <summary>
	/// Example: a 16-step table at index 15 steps to 16, wraps to 2 and returns that step (ATTACK
	/// in the HBMAPA06 tables). tryNextSequence must compute the same index.
	/// </summary>
	private eHueBotBehaviour changeNextSequence()
	{
		indexSequence++;
		if (indexSequence >= hueBotSequence[currentSequence].Length)
		{
			indexSequence = 2;
		}
		return (eHueBotBehaviour)hueBotSequence[currentSequence].GetValue(indexSequence);
	}

	private eHueBotBehaviour tryNextSequence()
	{
		int nextIndex = indexSequence + 1;
		if (nextIndex >= hueBotSequence[currentSequence].Length)
		{
			nextIndex = 2;
		}
		return (eHueBotBehaviour)hueBotSequence[currentSequence].GetValue(nextIndex);
	}

	/// <summary>
	/// Spins the wheel by angle degrees per second. The sign follows facing.
	/// </summary>
	protected void animWheel(float angle)
	{
		if ((bool)wheel.wheelGo)
		{
			wheel.wheelGo.transform.Rotate(0f, 0f, angle * Time.deltaTime);
		}
	}

	/// <summary>
	/// Returns false once the bot has moved maxDistance from leftPosition.x in its facing
	/// direction. Example: anchor 10, maxDistance 3, facing LEFT: at x = 6.9 the gap is 3.1, so it
	/// returns false.
	/// </summary>
	protected bool checkMov()
	{
		if ((lookDirection != Global.eDirection.LEFT || leftPosition.x - base.transform.position.x < movementMods.maxDistance) && (lookDirection != Global.eDirection.RIGHT || base.transform.position.x - leftPosition.x < movementMods.maxDistance))
		{
			return true;
		}
		return false;
	}

	private void changeDirection()
	{
		if (lookDirection == Global.eDirection.LEFT)
		{
			lookDirection = Global.eDirection.RIGHT;
		}
		else if (lookDirection == Global.eDirection.RIGHT)
		{
			lookDirection = Global.eDirection.LEFT;
		}
	}

	/// <summary>
	/// Turns the cannon toward the current shotSequence angle at weaponSpeed degrees per second.
	/// Once it arrives, nextShotTimer counts down. The timer is reset to 0 on entering ATTACK, so
	/// the first shot fires on arrival; later angles wait shootRate after arrival. Firing sets
	/// shooting and restarts the Cannon_Shot animation.
	/// </summary>
	protected void animWeapon()
	{
		if (shooting)
		{
			return;
		}
		HueBotShotModifiers[] currentShotMods = ((difficulty == eDifficulty.HARD) ? shotModsHard : shotMods);
		float cannonAngle = Mathf.MoveTowardsAngle(cannon.transform.eulerAngles.z, currentShotMods[indexBurstSequence].shotSequence[indexShotSequence], currentShotMods[indexBurstSequence].weaponSpeed * Time.deltaTime);
		cannon.transform.eulerAngles = new Vector3(0f, 0f, cannonAngle);
		// Example: a target of -30 is compared as 330, because eulerAngles.z never reports
		// negative values.
		if (!Utils.FastApproximately(cannonAngle, (currentShotMods[indexBurstSequence].shotSequence[indexShotSequence] < 0f) ? (360f + currentShotMods[indexBurstSequence].shotSequence[indexShotSequence]) : currentShotMods[indexBurstSequence].shotSequence[indexShotSequence]))
		{
			return;
		}
		nextShotTimer -= Time.deltaTime;
		if (!(nextShotTimer > 0f))
		{
			nextShotTimer = currentShotMods[indexBurstSequence].shootRate;
			shooting = true;
			if ((bool)animatorCannon)
			{
				animatorCannon.Rebind();
				animatorCannon.Play("Cannon_Shot");
			}
		}
	}

	/// <summary>
	/// Spawns the current burst's shot 1.2 units along the cannon's right axis and slightly back in
	/// z. Its speed along that axis is shootVelocity, and its damage is currentStatus.shootDamage.
	/// Nothing is spawned when the burst has no prefab.
	/// </summary>
	public void eventShoot()
	{
		Vector3 position = cannon.transform.position;
		position += (cannon.transform.rotation * Vector2.right).normalized * 1.2f;
		position.z += 0.1f;
		HueBotShotModifiers[] currentShotMods = ((difficulty == eDifficulty.HARD) ? shotModsHard : shotMods);
		if (!currentShotMods[indexBurstSequence].shotPrefab)
		{
			return;
		}
		GameObject shotObject = Object.Instantiate(currentShotMods[indexBurstSequence].shotPrefab, position, base.transform.rotation);
		if ((bool)SceneContainer.instance)
		{
			shotObject.transform.parent = SceneContainer.instance.transform;
		}
		if ((bool)bomb.bombGo)
		{
			// Shots are enlarged by 1.2× whenever a bomb prefab is set.
			shotObject.transform.localScale = shotObject.transform.localScale * 1.2f;
		}
		BaseShot shot = shotObject.GetComponent<BaseShot>();
		if ((bool)shot)
		{
			shot.damage = currentStatus.shootDamage;
			shot.range = 10f;
			shot.playerId = Global.ePlayerId.ENEMY;
			shot.velocity = (cannon.transform.rotation * (Vector2.right * 1.2f)).normalized * currentShotMods[indexBurstSequence].shootVelocity;
			StartCoroutine(animCannonFlash());
			wheelAudioSource.PlayOneShot(soundShoot, shotVolume * SoundManager.instance.fxMasterVolume);
		}
	}

	/// <summary>
	/// Advances to the next cannon angle and clears shooting so animWeapon resumes. Example with 3
	/// angles: index 2 becomes 3, wraps to 0, and ATTACK ends through changeBehaviour.
	/// </summary>
	public void eventChangeShootSequence()
	{
		HueBotShotModifiers[] currentShotMods = ((difficulty == eDifficulty.HARD) ? shotModsHard : shotMods);
		indexShotSequence++;
		if (indexShotSequence >= currentShotMods[indexBurstSequence].shotSequence.Length)
		{
			indexShotSequence = 0;
			changeBehaviour();
		}
		shooting = false;
	}

	/// <summary>
	/// The argument is not read. Any call activates the bot and, if enabled, shows the boss
	/// display.
	/// </summary>
	protected void OnActivatorEvent(Global.eItemState action)
	{
		currentState = eState.ACTIVE;
		activated = true;
		if (showBossDisplay)
		{
			HUDManager.instance.StartBossDisplay(currentStatus, displayName);
		}
	}

	protected virtual void animLamp()
	{
		if ((bool)eye)
		{
			// The alpha pulses with sin(10t) + 0.3, one cycle about every 0.63 s.
			eye.color = new Color(eye.color.r, eye.color.g, eye.color.b, Mathf.Sin(Time.time * 10f) + 0.3f);
		}
	}

	protected IEnumerator animCannonFlash()
	{
		if ((bool)flashFXCannon)
		{
			flashFXCannon.gameObject.SetActive(true);
		}
		// The muzzle flash stays visible for 0.1 s per shot.
		yield return new WaitForSeconds(0.1f);
		if ((bool)flashFXCannon)
		{
			flashFXCannon.gameObject.SetActive(false);
		}
	}

	protected override void StartEnemyHit()
	{
		base.StartEnemyHit();
		updateStatus();
	}

	protected override void StartEnemyDeath(Global.ePlayerId playerId)
	{
		// Death runs only once. Setting DEATH makes later changeBehaviour calls return and stops
		// MoveBot's loop.
		if (currentState == eState.DEAD)
		{
			return;
		}
		currentBehaviour = eHueBotBehaviour.DEATH;
		currentState = eState.DEAD;
		myRigidbody.velocity = Vector2.zero;
		SendDeathEvents();
		// Called before multyExplosion starts, so it stops running moves and flashes but not the
		// explosion chain.
		StopAllCoroutines();
		if ((bool)eye)
		{
			eye.gameObject.SetActive(false);
		}
		if ((bool)flashFXCannon)
		{
			flashFXCannon.gameObject.SetActive(false);
		}
		if ((bool)wheel.smokePS)
		{
			wheel.smokePS.Stop();
		}
		if ((bool)myAudioSource)
		{
			myAudioSource.pitch = 1f;
			myAudioSource.Stop();
			myAudioSource.clip = null;
		}
		if ((bool)wheelAudioSource)
		{
			wheelAudioSource.Stop();
		}
		if ((bool)laserBeamCannon)
		{
			laserBeamCannon.stopFire();
		}
		if ((bool)bombCannon)
		{
			bombCannon.stopLaunch();
		}
		if ((bool)chargerLaser)
		{
			chargerLaser.Stop();
			chargerLaser.gameObject.SetActive(false);
		}
		if ((bool)reprogramming_FX)
		{
			reprogramming_FX.StopFX();
		}
		Utils.moveTowardsAngle(bodySpr.gameObject, 0f, 100f);
		myRigidbody.velocity = Vector2.zero;
		StartCoroutine(multyExplosion(playerId));
		if ((bool)polyCollider)
		{
			polyCollider.enabled = false;
		}
		if ((bool)cannon)
		{
			// Turns the cannon into a free rigidbody and throws it up and outward in the facing
			// direction.
			Rigidbody2D cannonRigidbody = cannon.AddComponent<Rigidbody2D>();
			cannonRigidbody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
			cannonRigidbody.mass = 10f;
			cannonRigidbody.AddForceAtPosition(new Vector2((lookDirection == Global.eDirection.LEFT) ? (-500f) : 500f, 500f), base.transform.position);
			if ((bool)explosionCannonPrefab)
			{
				Object.Instantiate(explosionCannonPrefab, cannon.transform.position, Quaternion.identity);
			}
		}
		if (showBossDisplay)
		{
			HUDManager.instance.HideBossDisplay();
		}
		// Repeats the hit flash every FLASH_FX_TIME until EnemyDeath destroys the object.
		InvokeRepeating("FX_selfDestruct", 0f, FLASH_FX_TIME);
	}

	/// <summary>
	/// Final step of death: two blue explosions, loot, score and death sound. Saving DESTROYED
	/// makes SetupPersistentState remove the bot when the scene loads again. It then sends the
	/// scene event and destroys the object.
	/// </summary>
	protected void EnemyDeath(Global.ePlayerId playerId)
	{
		ExplosionCaster.CastExplosion_Blue(base.transform.position, 1.6f, explosionDamage, 48, Global.ePlayerId.ENEMY);
		if ((bool)cannon)
		{
			ExplosionCaster.CastExplosion_Blue(cannon.transform.position, 0.75f, explosionDamage, 24, Global.ePlayerId.ENEMY);
		}
		LootManager.SpawnLoot(LootManager.eLootType.GEMS, currentStatus.creditPoints, base.transform.position, 0f);
		LootManager.SpawnLoot(LootManager.eLootType.POWER, currentStatus.powerOrbPoints, base.transform.position, 0f);
		PlayersManager.instance.SendEnemyDeathPoints(playerId, currentStatus);
		if ((bool)soundDeath)
		{
			SoundManager.instance.PlaySoundAtPosition(soundDeath, base.transform.position, mapZoneID);
		}
		if (myRenderer.isVisible)
		{
			FXManager.SpawnFX(FXManager.eFXType.BUBBLES_BURST_GREEN, base.transform.position);
		}
		myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);
		GameState.instance.levelManager.sceneControl.OnSceneEvent("HUEBOT_DEFEATED");
		Object.Destroy(base.gameObject);
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (!isPaused)
		{
			// Any object whose tag starts with "Character" is killed outright on contact.
			// Everything else goes to the inherited map-collision handling.
			if (collision.gameObject.tag.StartsWith("Character"))
			{
				collision.gameObject.GetComponent<HitInterface>().SendInstantKill();
			}
			else
			{
				ManageMapCollision();
			}
		}
	}

	protected IEnumerator multyExplosion(Global.ePlayerId playerId)
	{
		// Eight small explosions, each 0.2 or 0.4 s after the previous one, so about 1.6 to 3.2 s
		// in total. While paused, the wait repeats. They hit any player id, then EnemyDeath
		// finishes the death.
		for (int i = 8; i > 0; i--)
		{
			do
			{
				yield return new WaitForSeconds(0.3f + ((Random.Range(0, 2) == 0) ? (0f - 0.1f) : 0.1f));
			}
			while (isPaused);
			ExplosionCaster.CastExplosion_Blue(new Vector3(base.transform.position.x + Random.Range(-0.4f, 0.4f), base.transform.position.y + Random.Range(-0.4f, 0.4f), base.transform.position.z - 2f), 0.4f, explosionDamage, 12, Global.ePlayerId.ANY);
			if ((bool)soundDeath)
			{
				SoundManager.instance.PlaySoundAtPosition(soundDeath, base.transform.position);
			}
		}
		EnemyDeath(playerId);
	}

	protected override void OnPauseGame()
	{
		// Guarded by isPaused so the base pause runs once. The charge particles pause only while
		// their child is active, which is during CHARGING_BEAM_ATTACK.
		if (!isPaused)
		{
			base.OnPauseGame();
			if ((bool)myAudioSource && myAudioSource.isPlaying)
			{
				myAudioSource.Pause();
			}
			if ((bool)chargerLaser && chargerLaser.transform.GetChild(0).gameObject.activeSelf)
			{
				chargerLaser.Pause();
			}
		}
	}

	protected override void OnResumeGame()
	{
		if (isPaused)
		{
			base.OnResumeGame();
			// Resumes only if a clip is still assigned. Stops elsewhere clear the clip, so sounds
			// that were stopped do not restart.
			if ((bool)myAudioSource && (bool)myAudioSource.clip)
			{
				myAudioSource.Play();
			}
			if ((bool)chargerLaser && chargerLaser.transform.GetChild(0).gameObject.activeSelf)
			{
				chargerLaser.Play();
			}
		}
	}

	protected virtual void SetupPersistentState()
	{
		if ((bool)myPersistentState)
		{
			myPersistentState.UpdatePersistentState();
			if (myPersistentState.stateValue == Global.eItemState.DESTROYED)
			{
				Object.Destroy(base.gameObject);
			}
		}
	}

	protected void breakable()
	{
		// Clears unbreakable on the cannon, on the bot itself and on the body, so hits can damage
		// the boss from now on.
		if (hitInterfaceCannon != null)
		{
			hitInterfaceCannon.unbreakable = false;
		}
		if (myHitInterface != null)
		{
			myHitInterface.unbreakable = false;
		}
		if (hitInterfaceBody != null)
		{
			hitInterfaceBody.unbreakable = false;
		}
	}

	protected void OnDrawGizmos()
	{
		// Draws maxDistance in white and maxDetectDistance in pink around the bot in the editor,
		// then restores the previous gizmo colour.
		Color color = Gizmos.color;
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(base.transform.position, movementMods.maxDistance);
		Gizmos.color = new Color(1f, 0.5f, 0.5f);
		Gizmos.DrawWireSphere(base.transform.position, movementMods.maxDetectDistance);
		Gizmos.color = color;
	}

	protected void FX_selfDestruct()
	{
		StartFlashFX(1f);
	}

	/// <summary>
	/// Replaces whatever is playing on the bot's own source. The volume is scaled by the master
	/// effects volume.
	/// </summary>
	protected void playAudiosource(AudioClip audioClip, float volume)
	{
		if ((bool)myAudioSource)
		{
			myAudioSource.clip = audioClip;
			myAudioSource.volume = volume * SoundManager.instance.fxMasterVolume;
			myAudioSource.Play();
		}
	}

	public eHueBotBehaviour getCurrentBehaviour()
	{
		return currentBehaviour;
	}
}
