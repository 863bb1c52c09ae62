/*
 * Drives a player character in a 2D platformer. Each frame it reads input, picks an action and a
 * facing, and plays the matching sprite clip. In FixedUpdate it turns held directions into forces
 * on the Rigidbody2D, adjusted for slopes, the jetpack, fluids and a horizontal speed cap. The
 * currentState machine decides which per-frame steps run. SetCharacterState performs the entry
 * work for each state, and the shop, door, teleport, AI and dying transitions all go through it.
 * Damage arrives through delegates that Initialize registers on the HitInterface, and it can lead
 * to DYING, which deactivates the character. Initialize must run before SetupForPlayer, which
 * binds the player's shared StatusData and resets per-run data.
 */
using UnityEngine;
using Rewired;

public class Character : MonoBehaviour {

	/// <summary>
	/// Update has a branch for each state. STARTING becomes ACTIVE on the first Update. IN_DOOR,
	/// IN_TELEPORT, IN_TRANSIT_POINT, DEAD and AFTER_DEAD do nothing per frame, so leaving them
	/// needs an outside call to SetCharacterState.
	/// </summary>
	public enum eCharacterState {
		STARTING,
		ACTIVE,
		DYING,
		AI_MODE,
		IN_SHOP,
		IN_DOOR,
		IN_TELEPORT,
		IN_TRANSIT_POINT,
		DEAD,
		AFTER_DEAD,
		GENKI_FIGHT,
	}

	/// <summary>
	/// SetCurrentAnimation maps STANDING to FALLING to clips. NONE and DYING have no clip case, so
	/// setting them leaves the current clip running.
	/// </summary>
	public enum eActionType {
		NONE = 0,
		STANDING = 1,
		WALKING = 2,
		FLYING = 3,
		JUMPING = 4,
		CROUCHING = 5,
		DYING = 6,
		FALLING = 7
	}

	public enum ePowerUpType {
		SHIELD = 0,
		SPEED = 1,
		IMMUNITY = 2,
		FIRE_RATE = 3,
		DAMAGE = 4,
		// This always is the Last
		POWERUP_MAX
	}

	public enum eCharacterSkin {
		WILLY = 0,
		BAT_WILLY = 1,
	}

	/// <summary>
	/// These are inspector-tuned base values. speedXLimit is scaled by the fluid speedXLimitFactor
	/// in FixedUpdate, and gravityScale is multiplied by the fluid and jump gravity multipliers.
	/// </summary>
	[System.Serializable]
	public struct CharMovementValues {
		public float speedXLimit;
		public float gravityScale;
		public float groundMoveForce;
		public float airMoveForce;
		public float jumpMoveForce;
	}

	/// <summary>
	/// These are unit directions that FixedUpdate multiplies by the move force. The downhill ones
	/// point 45 degrees down at about (0.707, -0.707). The uphill ones, (2.5, 1) normalized to
	/// about (0.928, 0.371), tilt roughly 22 degrees up, so walking uphill also pushes the body
	/// upward.
	/// </summary>
	private Vector2 leftForceVector = new Vector2(-1, 0);
	private Vector2 rightForceVector = new Vector2(1, 0);
	private Vector2 leftDownForceVector = new Vector2(-1, -1).normalized;
	private Vector2 rightDownForceVector = new Vector2(1, -1).normalized;
	private Vector2 leftUpForceVector = new Vector2(-2.5f, 1).normalized;
	private Vector2 rightUpForceVector = new Vector2(2.5f, 1).normalized;

	[Header("State")]
	public eCharacterState currentState = eCharacterState.STARTING;
	/// <summary>
	/// lastAction and lastLookDirection are snapshots that SetCurrentAnimation compares against.
	/// They start at NONE, which differs from any real value, so the first call always picks a
	/// clip.
	/// </summary>
	private eActionType lastAction = eActionType.NONE;
	private Global.eDirection lastLookDirection = Global.eDirection.NONE;

	public eCharacterSkin characterSkin;

	[HideInInspector] public int currentMapZoneID = 0;

	[Header("Player Values")]
	public AudioClip soundHit;
	public AudioClip soundDeath;
	public AudioClip soundJump;
	public AudioClip	soundSplashIn;
	public AudioClip soundSplashOut;
	public AudioClip soundGroundStep;
	public AudioClip soundTeleport;
	/// <summary>
	/// This holds the Time.time after which the landing sound may play again, which limits it to
	/// once every 0.3 s.
	/// </summary>
	private float sndGroundStepTimer = 0;

	/// <summary>
	/// This object is shared with the Player, the jetpack and the shop. Power-up and auto-immunity
	/// timers are kept and counted down on it.
	/// </summary>
	[HideInInspector] public Player.StatusData currentStatus;

	public CharMovementValues movementBaseValues;
	public float groundDrag;
	public float airDrag;

	/// <summary>
	/// This drag is applied while the character stands or crouches almost still on the ground, to
	/// pin the body in place so it does not creep down slopes.
	/// </summary>
	private const float GROUND_STAND_DRAG = 1000f;

	/// <summary>
	/// This is the jump buffer window. A jump press this many seconds before touching ground still
	/// starts a jump on landing.
	/// </summary>
	public float jumpPressHoldTime = 0.08f;

	/// <summary>
	/// UpdateMoveForces replaces this each frame with the ground, air or jump force from
	/// movementBaseValues.
	/// </summary>
	private float currMoveForce = 100f;
	private float speedXLimitFactor = 1;
	/// <summary>
	/// resultForce is rebuilt in every ACTIVE FixedUpdate. complementaryForce holds the fluid lift
	/// and is added only while airborne.
	/// </summary>
	private Vector2 resultForce = Vector2.zero;
	private Vector2 complementaryForce = Vector2.zero;

	// Input
	private bool isPaused = false;
	/// <summary>
	/// This holds the velocity saved on pause or at GENKI_FIGHT start, restored when the body is
	/// made non-kinematic again. Both paths share it.
	/// </summary>
	private Global.BasicRigidbodyBackup rigidbodyBackup;
	
	// Ground Check 
	private GroundChecker groundChecker;
	private FluidCheckerPlayer fluidChecker;
	private DraggablePlayer draggablePlayer;

	private bool isGrounded;
	/// <summary>
	/// This is compared with isGrounded in ManageEnvironmentalFX, so the landing dust spawns only
	/// on the frame the character touches ground.
	/// </summary>
	private bool lastIsGrounded;
	private TileMapManager.eGroundSlope currGroundSlope = TileMapManager.eGroundSlope.NONE;
	private TileMapManager.eFluidType lastFluidType = TileMapManager.eFluidType.NONE;

	// Player Properties
	private Player player;
	public WeaponsManager weaponsManager;
	public GearsManager gearsManager;
	private BaseWeapon.eWeaponType lastWeaponType = BaseWeapon.eWeaponType.NONE;

	private HitInterface hitInterface;

	private Rigidbody2D myRigidbody;
	private tk2dSprite bodySpr;
	private tk2dSpriteAnimator bodyAni;
	private Renderer bodyAniRenderer;

	public Collider2D standBodyCollider;
	public Collider2D crouchBodyCollider;

	public JetpackController jetpackController;
	private JumpController jumpController;
	/// <summary>
	/// This holds a Time.time deadline, 0.1 s after a jump. Until then UpdateGroundedState skips
	/// the ground check, so the body is not counted as grounded on the frames it leaves the floor.
	/// </summary>
	private float jumpInitTimer = 0f;
	private float jumpPressedTimer = 0f;

	public eActionType currentAction { get; private set; }
	public Global.eDirection lookDirection { get; private set; }

	private SpecialActionsManager specialActionsManager;

	public ItemCarrier itemCarrier;
	/// <summary>
	/// This caches the carrier's local position from Initialize. ManageCrouching changes only its y
	/// and writes it back.
	/// </summary>
	private Vector3 itemCarrierPosition;
	public Vector3 itemCarrierWorldPosition {
		get {return itemCarrier.transform.position;}
	}

	private bool lastIsCarrying = false;
	/// <summary>
	/// This counts down after a throw. While it is above zero, fire buttons do not start shooting.
	/// </summary>
	private float throwItemTimer = 0f;

	// SoundFX
	public AudioSource myAudioSource;
	public AudioSource footstepAudioSource;
	public float stepsVolume = 0.4f;
	/// <summary>
	/// This records whether the footstep source was started, so pause and resume stop and restart
	/// it only in that case.
	/// </summary>
	private bool isFootStepsPlaying = false;
	
	// Immunity Flashing
	private const float AUTO_IMMUNITY_TIME = 2.0f;
	private const float MAX_IMMUNITY_FLASH_AMOUNT = 1;
	private bool lastImmunityActive = false;
	private float immunityFlashAmount = MAX_IMMUNITY_FLASH_AMOUNT;
	
	// Reset FX
	private int lastCharacterLevel = 0;

	// Death Stuffs
	public GameObject deathObject;
	public GameObject cameraLocator;

	public NPC_Willy myNpc;
	private bool isMyNpcActive = false;
	
	private bool initialized = false;

	/// <summary>
	/// This needs Initialize and SetupForPlayer first, since it uses jetpackController,
	/// itemCarrier, specialActionsManager and currentStatus. Copying the current level into
	/// lastCharacterLevel stops ManageCharacterFX from showing a level-up aura for levels already
	/// earned.
	/// </summary>
	private void ResetCharacterData() {
		currMoveForce = 100f;
		speedXLimitFactor = 1f;
		resultForce = Vector2.zero;
		complementaryForce = Vector2.zero;
		
		isGrounded = false;
		lastFluidType = TileMapManager.eFluidType.NONE;
		lookDirection = Global.eDirection.FRONT;
		lastLookDirection = Global.eDirection.NONE;
		currentAction = eActionType.NONE;
		lastAction = eActionType.NONE;

		jumpPressedTimer = 0f;

		lastWeaponType = BaseWeapon.eWeaponType.NONE;

		lastCharacterLevel = currentStatus.currentLevel;

		jetpackController.ResetData();
		itemCarrier.Reset();
		specialActionsManager.SetEnabled(true);
		rigidbodyBackup.Reset();
	}
	
	/// <summary>
	/// The initialized flag makes repeated calls no-ops. Transform.Find returns null when a child
	/// named "Body", "Jetpack" or "HandAttach" is missing, and the chained GetComponent would then
	/// throw.
	/// </summary>
	public void Initialize() {
		if (initialized) return;

		initialized = true;

		myRigidbody = this.GetComponent<Rigidbody2D>();

		bodySpr = this.transform.Find("Body").GetComponent<tk2dSprite>();
		bodyAni = bodySpr.GetComponent<tk2dSpriteAnimator>();
		bodyAniRenderer = bodyAni.GetComponent<Renderer>();

		jetpackController = this.transform.Find("Jetpack").GetComponent<JetpackController>();
		jumpController = this.GetComponent<JumpController>();

		weaponsManager = this.GetComponent<WeaponsManager>();
		weaponsManager.handAttachPoint = bodySpr.transform.Find("HandAttach");

		gearsManager = this.GetComponent<GearsManager>();

		groundChecker = this.GetComponent<GroundChecker>();
		fluidChecker = this.GetComponent<FluidCheckerPlayer>();
		specialActionsManager = this.GetComponent<SpecialActionsManager>();

		// itemCarrier is not looked up here, so it must already be assigned in the inspector.
		itemCarrierPosition = itemCarrier.transform.localPosition;
		lastIsCarrying = false;

		hitInterface = this.GetComponent<HitInterface>();
		// Damage and instant kills reach this class only through these two delegates.
		hitInterface.sendDamageDelegate = ManageDamage;
		hitInterface.sendInstantKillDelegate = ManageInstantKill;

		draggablePlayer = this.GetComponent<DraggablePlayer>();
	}

	/// <summary>
	/// This must follow Initialize, because it writes to jetpackController and ResetCharacterData
	/// uses components found there. The StatusData comes from the Player, so HP, credit and timers
	/// changed here are seen by every other holder.
	/// </summary>
	public void SetupForPlayer(Global.ePlayerId playerId) {
		player = PlayersManager.instance.GetPlayer(playerId);

		currentStatus = player.currentStatus;

		jetpackController.character = this;
		jetpackController.playerStatus = currentStatus;

		ResetCharacterData();

		weaponsManager.SetupForPlayer(currentStatus);
		gearsManager.SetupForPlayer(currentStatus);
	}

	/// <summary>
	/// In the ACTIVE branch the order matters. Grounded state is refreshed before move forces and
	/// the action, and the action is decided before the animation is chosen from it.
	/// </summary>
	private void Update () {
		if (isPaused) return;

		// Throw Item Timer
		if (throwItemTimer > 0) {
			throwItemTimer -= Time.deltaTime;
		}

		switch (currentState) {
			case eCharacterState.STARTING:
				SetCharacterState(eCharacterState.ACTIVE);
				break;
			case eCharacterState.ACTIVE:
				UpdateGroundedState();
				UpdateMoveForces();
				UpdateCurrentActionState();
				SetCurrentAnimation();
				ManageCharacterFX();
				ManageButtonsPressed();
				ManagePowerUPs();
				ManageEnvironmentalFX();
				break;
			// During GENKI_FIGHT the body is kinematic, set in OnStartVSGenki. No move forces or
			// action updates run, but firing and power-up timers still do.
			case eCharacterState.GENKI_FIGHT:
				UpdateGroundedState();
				SetCurrentAnimation();
				ManageButtonsPressed();
				ManagePowerUPs();
				break;
			case eCharacterState.DYING:
				SetCurrentAnimation();
				// Forces are cleared here. FixedUpdate already returns outside ACTIVE, so they are
				// not applied while dying.
				resultForce.Set(0, 0);
				complementaryForce.Set(0, 0);
				break;
			case eCharacterState.IN_SHOP:
				SetCurrentAnimation();
				// The character leaves the shop on its own once the shop UI reports it is hidden.
				if (!ShopManager.instance.isVisible) SetCharacterState(eCharacterState.ACTIVE);
				break;
			case eCharacterState.AI_MODE:
				SetCurrentAnimation();
				break;
			case eCharacterState.IN_DOOR:
			case eCharacterState.IN_TELEPORT:
			case eCharacterState.IN_TRANSIT_POINT:
			case eCharacterState.DEAD:
			case eCharacterState.AFTER_DEAD:
				break;
		}
	}

	/// <summary>
	/// While auto immunity is on, the shader's flash value makes a sawtooth. It falls from 1 at 2
	/// per second and wraps back to 1 below 0, so each ramp takes 0.5 s and a 2 s immunity shows
	/// about four flashes. When immunity ends, the value is set to 0 once.
	/// </summary>
	private void LateUpdate() {
		if (isPaused) return;

		// Immunity Flashing
		if (currentStatus.autoImmunityActive) {
			bodyAniRenderer.material.SetFloat("_FlashAmount", immunityFlashAmount);
			lastImmunityActive = true;

			immunityFlashAmount -= Time.deltaTime * AUTO_IMMUNITY_TIME;
			if (immunityFlashAmount < 0) {
				immunityFlashAmount = MAX_IMMUNITY_FLASH_AMOUNT;
			}
		} else if (lastImmunityActive) {
			bodyAniRenderer.material.SetFloat("_FlashAmount", 0);
			lastImmunityActive = false;
		}
	}

	/// <summary>
	/// Forces are applied only in ACTIVE. Grounded movement follows the slope. For example, with
	/// groundMoveForce 100 and speedMulti 1, pressing right on a DOWN_LEFT slope pushes (92.8,
	/// 37.1). Crouching blocks ground movement.
	/// </summary>
	private void FixedUpdate() {
		if (isPaused || 
				currentState != eCharacterState.ACTIVE) return;

		if (isGrounded) {
			if (GameInputManager.instance.GetButton(GameInputManager.eButtonType.RIGHT) &&
					currentAction != eActionType.CROUCHING) {

				// DOWN_RIGHT means the ground falls away to the right, so moving right uses the
				// downhill vector and moving left the uphill one.
				if (currGroundSlope == TileMapManager.eGroundSlope.DOWN_RIGHT) {
					resultForce = rightDownForceVector * (currMoveForce * currentStatus.speedMulti);
				} else if (currGroundSlope == TileMapManager.eGroundSlope.DOWN_LEFT) {
					resultForce = rightUpForceVector * (currMoveForce * currentStatus.speedMulti);
				} else {
					resultForce = rightForceVector * (currMoveForce * currentStatus.speedMulti);
				}
				
			} else if (GameInputManager.instance.GetButton(GameInputManager.eButtonType.LEFT) &&
					currentAction != eActionType.CROUCHING) {
					
				if (currGroundSlope == TileMapManager.eGroundSlope.DOWN_LEFT) {
					resultForce = leftDownForceVector * (currMoveForce * currentStatus.speedMulti);
				} else if (currGroundSlope == TileMapManager.eGroundSlope.DOWN_RIGHT) {
					resultForce = leftUpForceVector * (currMoveForce * currentStatus.speedMulti);
				} else {
					resultForce = leftForceVector * (currMoveForce * currentStatus.speedMulti);
				}
				
			} else {
				resultForce.Set(0, 0);
			}
		} else {

			// During a jump only horizontal force is added, since the vertical push was an impulse
			// in Jump. When flying or falling, the vertical part is the jetpack force scaled by
			// the fluid factor.
			if (currentAction == eActionType.JUMPING) {
				if (GameInputManager.instance.GetButton(GameInputManager.eButtonType.RIGHT)) {
					resultForce.Set(currMoveForce * currentStatus.speedMulti, 0);
				} else if (GameInputManager.instance.GetButton(GameInputManager.eButtonType.LEFT)) {
					resultForce.Set(-currMoveForce * currentStatus.speedMulti, 0);
				} else {
					resultForce.Set(0, 0);
				}
			} else {
				if (GameInputManager.instance.GetButton(GameInputManager.eButtonType.RIGHT)) {
					resultForce.Set(currMoveForce * currentStatus.speedMulti,
																	(jetpackController.currentForce * fluidChecker.jetpackForceFactor));
				} else if (GameInputManager.instance.GetButton(GameInputManager.eButtonType.LEFT)) {
					resultForce.Set(-currMoveForce * currentStatus.speedMulti, 
																	(jetpackController.currentForce * fluidChecker.jetpackForceFactor));
				} else {
					resultForce.Set(0, (jetpackController.currentForce * fluidChecker.jetpackForceFactor));
				}
			}
			// Fluid lift is added only in the air branch, so it never affects grounded walking.
			resultForce += complementaryForce;
		}

		float velX = myRigidbody.velocity.x;

		// Above the scaled cap the horizontal force is zeroed whatever its direction, so drag
		// alone brings speed back down. While the player is being dragged in x the cap is ignored.
		if (!draggablePlayer.isDraggingX && Mathf.Abs(velX) > movementBaseValues.speedXLimit * speedXLimitFactor) {
			resultForce.x = 0;
		}

		myRigidbody.AddForce(resultForce);
	}

	/// <summary>
	/// FIRE1 wins over FIRE2 and maps to index 0, FIRE2 to 1. While carrying, either button throws
	/// the item instead of shooting.
	/// </summary>
	private void ManageButtonsPressed () {
		int shotInput = -1;

		if (GameInputManager.instance.GetButton(GameInputManager.eButtonType.FIRE1)) {
			shotInput = 0;
		} else if (GameInputManager.instance.GetButton(GameInputManager.eButtonType.FIRE2)) {
			shotInput = 1;
		}

		if (shotInput > -1) {
			if (itemCarrier.isCarryingItem) {
				ThrowPortableItem();
				// To don't shot just after throwing an item
				throwItemTimer = 0.5f;
			} else if (throwItemTimer <= 0) {
				weaponsManager.StartShooting(shotInput);
			}
		} else {
			weaponsManager.StopShooting();
		}

		TrickKeys();
	}

	/// <summary>
	/// These keys work only in debug builds or the editor. The else-if chain handles at most one
	/// key per frame, and digits 1 to 9 set weapon levels 0 to 8.
	/// </summary>
	private void TrickKeys() {
		if (!Debug.isDebugBuild && !Application.isEditor) return;

		if (Input.GetKeyDown("1")) {
			weaponsManager.SET_CURR_WEAPON_LEVEL(0);
		} else if (Input.GetKeyDown("2")) {
			weaponsManager.SET_CURR_WEAPON_LEVEL(1);
		} else if (Input.GetKeyDown("3")) {
			weaponsManager.SET_CURR_WEAPON_LEVEL(2);
		} else if (Input.GetKeyDown("4")) {
			weaponsManager.SET_CURR_WEAPON_LEVEL(3);
		} else if (Input.GetKeyDown("5")) {
			weaponsManager.SET_CURR_WEAPON_LEVEL(4);
		} else if (Input.GetKeyDown("6")) {
			weaponsManager.SET_CURR_WEAPON_LEVEL(5);
		} else if (Input.GetKeyDown("7")) {
			weaponsManager.SET_CURR_WEAPON_LEVEL(6);
		} else if (Input.GetKeyDown("8")) {
			weaponsManager.SET_CURR_WEAPON_LEVEL(7);
		} else if (Input.GetKeyDown("9")) {
			weaponsManager.SET_CURR_WEAPON_LEVEL(8);
		} else if (Input.GetKeyDown("f1")) {
			GameState.instance.LoadMapByIndex(-1);
		} else if (Input.GetKeyDown("f2")) {
			currentStatus.AddCredit(50000);
		} else if (Input.GetKeyDown("f4")) {
			SetCharacterState(eCharacterState.IN_SHOP);
		} else if (Input.GetKeyDown("f5")) {
			currentStatus.RestoreFullHP();
			currentStatus.RestoreFullJetpack();
		} else if (Input.GetKeyDown("f6")) {
			currentStatus.AddExp(1000);
		} else if (Input.GetKeyDown("f7")) {
			currentStatus.LevelUp();
		} else if (Input.GetKeyDown("f8")) {
			weaponsManager.SET_ALL_WEAPON_ACQUIRED();
		} else if (Input.GetKeyDown("f9")) {
			gearsManager.SET_ALL_GEAR_ACQUIRED();
		} else if (Input.GetKeyDown("f10")) {
			weaponsManager.SELECT_NEXT_WEAPON_1();
		} else if (Input.GetKeyDown("f12")) {
			hitInterface.unbreakable = !hitInterface.unbreakable;
			FXManager.SpawnTextUP(hitInterface.unbreakable?"UNBREAKABLE!":"NORMAL", this.transform.position, Color.white, 2f);
		} else if (Input.GetKeyDown("space")) {
			DEV_TEST_FUNCTION();
		}
	}

	private void DEV_TEST_FUNCTION() {
	}

	/// <summary>
	/// Right wins over left. With neither held, lookDirection keeps its last value and only isIDLE
	/// is set.
	/// </summary>
	private void UpdateCurrentActionState() {
		bool isIDLE = false;
		if (GameInputManager.instance.GetButton(GameInputManager.eButtonType.RIGHT)) {
			lookDirection = Global.eDirection.RIGHT;
		} else if (GameInputManager.instance.GetButton(GameInputManager.eButtonType.LEFT)) {
			lookDirection = Global.eDirection.LEFT;
		} else {
			isIDLE = true;
		}

		specialActionsManager.UpdateSpecialActionsState();

		// While the jetpack runs, the action is always FLYING, and a FRONT facing turns RIGHT so a
		// side-facing clip plays.
		if (jetpackController.isStarted) {
			// Don't look fronteway when jetpack starts
			if (lookDirection == Global.eDirection.FRONT) {
				lookDirection = Global.eDirection.RIGHT;
			}
			
			currentAction = eActionType.FLYING;
		} else {
			// The buffer is reloaded on each press and decays while airborne. For example, a press
			// 0.05 s before landing leaves about 0.03 s on the timer, so the jump fires on
			// touchdown. With the default 0.08 s, the 0.1 s ground-check skip after a jump
			// outlasts the buffer, so one press cannot start a second jump.
			if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.JUMP)) {
				jumpPressedTimer = jumpPressHoldTime;
			} else if (jumpPressedTimer > 0) {
				jumpPressedTimer -= Time.deltaTime;
			}

			if (isGrounded) {
				if (jumpPressedTimer > 0 && !jumpController.isRaising) {
					// Jump clips exist only for side facings, so a jump from FRONT or BACK turns
					// RIGHT first.
					if (lookDirection != Global.eDirection.LEFT && lookDirection != Global.eDirection.RIGHT) {
						lookDirection = Global.eDirection.RIGHT;
					}
					Jump();
				} else if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.ACTION)) {
					
					SpecialActionsManager.eSpecialActionType specialAction = 
						specialActionsManager.GetSpecialActionAvailable();
	
					switch (specialAction) {
						case SpecialActionsManager.eSpecialActionType.PORTABLE_ITEM:
							PickupPortableItem();
							break;
						case SpecialActionsManager.eSpecialActionType.SHOP:
							SetCharacterState(eCharacterState.IN_SHOP);
							break;
						case SpecialActionsManager.eSpecialActionType.DOOR:
							if (GameState.instance.levelManager.CanEnterDoor()) {
								SetCharacterState(eCharacterState.IN_DOOR);
							}
							break;
						case SpecialActionsManager.eSpecialActionType.TELEPORT:
							SetCharacterState(eCharacterState.IN_TELEPORT);
							break;
						case SpecialActionsManager.eSpecialActionType.LEVER:
							SwitchLever();
							break;
						case SpecialActionsManager.eSpecialActionType.SIMPLE_SWITCH:
							SwitchSimpleSwitch();
							break;
						case SpecialActionsManager.eSpecialActionType.SAVEGAME_POINT:
							SaveGame();
							break;
						case SpecialActionsManager.eSpecialActionType.NPC:
							InteractWithNPC();
							break;
					}
				} else if (GameInputManager.instance.GetButton(GameInputManager.eButtonType.DOWN)) {
					if (currentState == eCharacterState.ACTIVE) {
						currentAction = eActionType.CROUCHING;
					}
				} else if (isIDLE) {
					currentAction = eActionType.STANDING;
				} else {
					currentAction = eActionType.WALKING;
				}
			} else if (currentAction == eActionType.JUMPING) {
				if (GameInputManager.instance.GetButtonUp(GameInputManager.eButtonType.JUMP)) {
					jumpController.ReleaseJump();
				}
				if (myRigidbody.velocity.y < 0) {
					currentAction = eActionType.FALLING;
				}
			} else {
				// Leaving the ground without a jump, for example walking off a ledge, goes
				// straight to FALLING.
				currentAction = eActionType.FALLING;
			}
		} 
	}

	/// <summary>
	/// This acts only when facing, action, weapon type or carry state changed since the last call,
	/// so clips are not restarted every frame. The clip family is chosen as carry first, then
	/// weapon, then bare.
	/// </summary>
	private void SetCurrentAnimation () {
		if ((lookDirection != lastLookDirection || currentAction != lastAction ||
				weaponsManager.wmStatus.currentWeaponType != lastWeaponType || itemCarrier.isCarryingItem != lastIsCarrying)) {

			bool lookDirChanged = lookDirection != lastLookDirection;

			lastLookDirection = lookDirection;
			lastAction = currentAction;
			lastWeaponType = weaponsManager.wmStatus.currentWeaponType;
			lastIsCarrying = itemCarrier.isCarryingItem;

			// Only LEFT flips the sprite and the jetpack. FRONT and BACK use the unflipped art.
			bodySpr.FlipX = lookDirection == Global.eDirection.LEFT;
			jetpackController.transform.localScale = (lookDirection == Global.eDirection.LEFT) ? 
				new Vector3(-1,1,1) : Vector3.one;

			switch (lookDirection) {
				case Global.eDirection.RIGHT:
				case Global.eDirection.LEFT:
					if (itemCarrier.isCarryingItem) {
						switch (currentAction) {
							case eActionType.STANDING:
								bodyAni.Play("Stand_Carry");		break;
							case eActionType.WALKING:
								bodyAni.Play("Walk_Carry");			break;
							case eActionType.JUMPING:
								bodyAni.Play("Jump_Carry");		break;
							case eActionType.FLYING:
								bodyAni.Play("Fly_Carry");			break;
							case eActionType.CROUCHING:
								bodyAni.Play("Crouch_Carry");	break;
							case eActionType.FALLING:
								bodyAni.Play("Fall_Carry");		break;
						}

						// A carried item replaces the weapon on screen, so the weapon is hidden.
						weaponsManager.wmStatus.weaponVisible = false;
					} else {
						if (weaponsManager.wmStatus.currentWeaponType != BaseWeapon.eWeaponType.NONE) {
							switch (currentAction) {
								case eActionType.STANDING:
									bodyAni.Play("Stand_Weapon");		break;
								case eActionType.WALKING:
									bodyAni.Play("Walk_Weapon");		break;
								case eActionType.JUMPING:
									bodyAni.Play("Jump_Weapon");		break;
								case eActionType.FLYING:
									bodyAni.Play("Fly_Weapon");			break;
								case eActionType.CROUCHING:
									bodyAni.Play("Crouch_Weapon");	break;
								case eActionType.FALLING:
									bodyAni.Play("Fall_Weapon");		break;
							}

							weaponsManager.wmStatus.weaponVisible = true;
						} else {
							switch (currentAction) {
								case eActionType.STANDING:
									bodyAni.Play("Stand");		break;
								case eActionType.WALKING:
									bodyAni.Play("Walk"); 		break;
								case eActionType.JUMPING:
									bodyAni.Play("Jump");			break;
								case eActionType.FLYING:
									bodyAni.Play("Fly");			break;
								case eActionType.CROUCHING:
									bodyAni.Play("Crouch");		break;
								case eActionType.FALLING:
									bodyAni.Play("Fall");			break;
							}

							weaponsManager.wmStatus.weaponVisible = false;
						}
					}
					
					// The footstep source is started only when WALKING begins in a side facing, at
					// stepsVolume times the master FX volume. It is stopped for any other action.
					if (currentAction == eActionType.WALKING) {
						footstepAudioSource.volume = stepsVolume * SoundManager.instance.fxMasterVolume;
						footstepAudioSource.Play();
						isFootStepsPlaying = true;
					} else {
						footstepAudioSource.Stop();
						isFootStepsPlaying = false;
					}
					break;
				// Front and back facings play a clip only for STANDING. Other actions keep the
				// current clip, and footsteps always stop.
				case Global.eDirection.FRONT:
					if (currentAction == eActionType.STANDING) {
						if (itemCarrier.isCarryingItem) {
							bodyAni.Play("Stand_Front_Carry");
							weaponsManager.wmStatus.weaponVisible = false;
						} else {
							if (weaponsManager.wmStatus.currentWeaponType != BaseWeapon.eWeaponType.NONE) {
								bodyAni.Play("Stand_Front_Weapon");
								weaponsManager.wmStatus.weaponVisible = true;
							} else {
								bodyAni.Play("Stand_Front");
								weaponsManager.wmStatus.weaponVisible = false;
							}
						}
					}
					footstepAudioSource.Stop();
					isFootStepsPlaying = false;
					break;
				case Global.eDirection.BACK:
					if (currentAction == eActionType.STANDING) {
						bodyAni.Play(itemCarrier.isCarryingItem ? "Stand_Back_Carry" : "Stand_Back");
						weaponsManager.wmStatus.weaponVisible = false;
					}
					footstepAudioSource.Stop();
					isFootStepsPlaying = false;
					break;
			}

			// Collider swaps and weapon facing updates run only while ACTIVE, so AI or shop
			// facings do not change the hitbox.
			if (currentState == eCharacterState.ACTIVE) {
				ManageCrouching();
				if (lookDirChanged) {
					weaponsManager.OnLookDirectionChanged();
				}
			}
		}
	}

	/// <summary>
	/// NONE for either argument leaves that value unchanged. In AI_MODE, Update runs only
	/// SetCurrentAnimation, so values set here directly drive the clip.
	/// </summary>
	public void SendAIAction(eActionType action,
													Global.eDirection lookDir=Global.eDirection.NONE) {

		if (lookDir != Global.eDirection.NONE) {
			lookDirection = lookDir;
		}
		if (action != eActionType.NONE) {
			currentAction = action;
		}
	}

	/// <summary>
	/// Vertical velocity is zeroed before the impulse, so jump height does not depend on fall
	/// speed. Drag and gravity are set here because UpdateMoveForces already ran this frame with
	/// grounded values.
	/// </summary>
	private void Jump() {
		currentAction = eActionType.JUMPING;
		jumpInitTimer = Time.time + 0.1f;

		// Standing on a surface whose ContactDamage hurts the player deals its damage at takeoff.
		ContactDamage contactDamage = groundChecker.GetDamageComponent();
		if (contactDamage != null && contactDamage.damagePlayer) {
			hitInterface.SendDamage(contactDamage.damage, Global.eDamageType.GENERIC, null);
		}

		currMoveForce = movementBaseValues.jumpMoveForce;
		myAudioSource.PlayOneShot(soundJump, 0.3f * SoundManager.instance.fxMasterVolume);

		jumpController.StartJump();

		myRigidbody.velocity = new Vector2(myRigidbody.velocity.x, 0);
		myRigidbody.drag = airDrag;
		myRigidbody.gravityScale = movementBaseValues.gravityScale * fluidChecker.gravityScaleFactor * jumpController.gravityMultiplier;
		myRigidbody.AddForce(new Vector2(0, jumpController.jumpForce * fluidChecker.jumpForceFactor), ForceMode2D.Impulse);
	}

	/// <summary>
	/// The crouch collider replaces the standing one, and the item carrier drops from local y 0.38
	/// to 0.3 to match.
	/// </summary>
	private void ManageCrouching() {
		if (currentAction == eActionType.CROUCHING) {
			standBodyCollider.enabled = false;
			crouchBodyCollider.enabled = true;
			itemCarrierPosition.y = 0.3f;
		} else {
			standBodyCollider.enabled = true;
			crouchBodyCollider.enabled = false;
			itemCarrierPosition.y = 0.38f;
		}

		itemCarrier.transform.localPosition = itemCarrierPosition;
	}


	/// <summary>
	/// Special actions are turned off only if the pickup succeeds, so the ACTION button cannot
	/// trigger other interactions while carrying. A successful throw turns them back on.
	/// </summary>
	private void PickupPortableItem() {
		if (itemCarrier.PickupItem(specialActionsManager.currentPortableItem)) {
			specialActionsManager.SetEnabled(false);
			weaponsManager.wmStatus.weaponVisible = false;
		}
	}

	private void ThrowPortableItem() {
		if (itemCarrier.ThrowItem(lookDirection)) {
			specialActionsManager.SetEnabled(true);
			weaponsManager.wmStatus.weaponVisible = true;
		}
	}

	private void SwitchLever() {
		specialActionsManager.currentLever.GetComponent<Lever>().SwitchOnLever();
	}

	private void SwitchSimpleSwitch() {
		specialActionsManager.currentSimpleSwitch.GetComponent<SimpleSwitch>().Switch(true);
	}

	/// <summary>
	/// Nothing happens unless the point reports it is ready. HP and jetpack are refilled before
	/// GameState.SaveGame is called, and then the point plays its saved animation.
	/// </summary>
	private void SaveGame() {
		SavegamePoint savegamePoint = specialActionsManager.currentSavegamePoint.GetComponent<SavegamePoint>();
		SavegamePoint.SavegamePointData savegamePointData = savegamePoint.savegamePointData;

		if (!savegamePoint.isReadyToSave) return;

		currentStatus.RestoreFullHP();
		currentStatus.RestoreFullJetpack();

		GameState.instance.SaveGame(savegamePointData);

		savegamePoint.StartSavedAnim();
	}

	private void InteractWithNPC() {
		// SendMessage goes to the NPC's parent object, so a component there must have a method
		// named OnInteractTriggerEvent.
		specialActionsManager.currentNPC.transform.parent.SendMessage("OnInteractTriggerEvent");
	}

	// DAMAGE MANAGEMENT

	private void ManageInstantKill() {
		// This runs only while ACTIVE. It bypasses the shield and both kinds of immunity by
		// setting HP to 0 directly.
		if (currentState != eCharacterState.ACTIVE) return;

		currentStatus.SetHPValue(0);
		SetCharacterState(eCharacterState.DYING);
	}

	/// <summary>
	/// Damage is ignored outside ACTIVE. An active shield absorbs all of it. Otherwise GENERIC
	/// damage keeps the attacker id, ARC_PULSE and POWER_GLOVE get shot handling, and every other
	/// type goes to the elemental path.
	/// </summary>
	private void ManageDamage(float damageValue, Global.eDamageType damageType, BaseShot shot, Global.ePlayerId playerId) {
		if (currentState != eCharacterState.ACTIVE) return;

		if (currentStatus.shieldActive) {
			ApplyShieldDamage(damageValue, shot);
			return;
		}

		switch (damageType) {
			case Global.eDamageType.GENERIC:
				ApplyGenericDamage(damageValue, playerId);
				break;

			case Global.eDamageType.ARC_PULSE:
			case Global.eDamageType.POWER_GLOVE:
				ApplyShotDamage(damageValue, shot);
				break;

			default:
				ApplyElementalDamage(damageValue, damageType, shot);
				break;
		}
	}

	/// <summary>
	/// Here oldHpValue is the shield value before the hit, passed to the shot. If the shield's
	/// ApplyDamage returns false, the shield is unequipped and 2 s of auto immunity start.
	/// </summary>
	private void ApplyShieldDamage(float damageValue, BaseShot shot) {
		float oldHpValue = currentStatus.shieldValue;

		if (!gearsManager.shieldObj.ApplyDamage(damageValue)) {
			gearsManager.UnequipGearFromCharacter(BaseGear.eGearType.SHIELD);
			SetAutoImmunity(AUTO_IMMUNITY_TIME);
		}

		// Shield Protect Player, but maintain shot calculations
		if (shot) {
			shot.ManageHit(oldHpValue);
		}
	}

	/// <summary>
	/// shot must be non-null here. It receives HP from before the damage, unlike the elemental
	/// path, which passes HP after it.
	/// </summary>
	private void ApplyShotDamage(float damageValue, BaseShot shot) {
		float oldHpValue = currentStatus.hp;
		ApplyGenericDamage(damageValue, shot.playerId);
		shot.ManageHit(oldHpValue);
	}

	/// <summary>
	/// damageType is not used after routing. Explosion-particle shots skip ManageHit.
	/// </summary>
	private void ApplyElementalDamage(float damageValue, Global.eDamageType damageType, BaseShot shot) {
		ApplyGenericDamage(damageValue);
		if (shot != null && !shot.isExploParticle) {
			shot.ManageHit(currentStatus.hp);
		}
	}

	/// <summary>
	/// Damage is skipped under an IMMUNITY power-up or auto immunity. The popup text rounds with
	/// "0", so 12.6 shows "-13". HP below 1, for example 0.5, counts as death. A survived hit plays
	/// a sound and grants 2 s of auto immunity.
	/// </summary>
	private void ApplyGenericDamage(float damage, Global.ePlayerId playerId = Global.ePlayerId.NONE) {
		if (!currentStatus.powerUpActive || currentStatus.powerUpType != ePowerUpType.IMMUNITY) {
			if (!currentStatus.autoImmunityActive) {
				currentStatus.DecreaseHP(damage);

				FXManager.SpawnTextUP("-" + damage.ToString("0"), this.transform.position, new Color(1f, 0.5f, 0f, 1f), 2f);

				if (currentStatus.hp < 1) {
					SetCharacterState(eCharacterState.DYING);
				} else {
					myAudioSource.PlayOneShot(soundHit, SoundManager.instance.fxMasterVolume);
					SetAutoImmunity(AUTO_IMMUNITY_TIME);
				}
			}
		}
	}

	// CHARACTER STATE MANAGER

	public void SetCharacterState(eCharacterState state) {
		// Setting the current state again returns early, so entry work runs once per transition.
		// The field is assigned before the switch, so the entry code already sees the new state.
		if (currentState == state) return;
		currentState = state;
		switch (state) {
			case eCharacterState.STARTING:
				ResetCharacterData();
				break;
			case eCharacterState.ACTIVE:
				// ACTIVE restores the standing collider and interactions. It turns the BACK
				// facing, set by the shop, door and teleport states, to FRONT, and hides the NPC
				// double if one is shown.
				standBodyCollider.enabled = true;
				crouchBodyCollider.enabled = false;
				specialActionsManager.SetEnabled(true);
				if (lookDirection == Global.eDirection.BACK) {
					lookDirection = Global.eDirection.FRONT;
				}

				HideMyNPC();
				break;
			case eCharacterState.DYING:
				SetCharacterDying();
				break;
			case eCharacterState.IN_SHOP:
				currentAction = eActionType.STANDING;
				lookDirection = Global.eDirection.BACK;
				specialActionsManager.SetEnabled(false);
				// The shop gets this character's status and managers before it is shown, so
				// purchases act on this player.
				ShopManager.instance.playerStatus = currentStatus;
				ShopManager.instance.weaponsManager = weaponsManager;
				ShopManager.instance.gearsManager = gearsManager;
				GameState.instance.ShowShop(true);
				break;
			case eCharacterState.IN_DOOR:
				currentAction = eActionType.STANDING;
				lookDirection = Global.eDirection.BACK;
				specialActionsManager.SetEnabled(false);
				GameState.instance.levelManager.EnterDoor(specialActionsManager.currentDoor);
				break;
			case eCharacterState.IN_TELEPORT:
				currentAction = eActionType.STANDING;
				lookDirection = Global.eDirection.BACK;
				specialActionsManager.SetEnabled(false);
				GameState.instance.levelManager.StartMapTransit(
					specialActionsManager.currentTeleport.GetComponent<Teleport>().destinationInfo);

				myAudioSource.PlayOneShot(soundTeleport, SoundManager.instance.fxMasterVolume);
				break;
			case eCharacterState.IN_TRANSIT_POINT:
				specialActionsManager.SetEnabled(false);
				break;
			// AI_MODE stops motion and firing and sets a STANDING action, which SendAIAction may
			// then override.
			case eCharacterState.AI_MODE:
				specialActionsManager.SetEnabled(false);
				myRigidbody.velocity = Vector2.zero;
				currentAction = eActionType.STANDING;
				weaponsManager.StopShooting();
				break;
			case eCharacterState.DEAD:
			case eCharacterState.AFTER_DEAD:
				break;
		}
	}

	/// <summary>
	/// This drops any carried item, stops the jetpack and weapon, clears input and immunity, and
	/// spawns the death object at z -1. SetCharacterDead is scheduled by name two seconds later. A
	/// new camera locator at the death spot gives the camera a target that stays after the
	/// character is deactivated.
	/// </summary>
	private void SetCharacterDying() {
		GameObject deathObj = Instantiate(deathObject, SceneContainer.instance.transform);
		deathObj.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -1);

		if (itemCarrier.isCarryingItem) {
			itemCarrier.ThrowItem(lookDirection);
		}

		jetpackController.StopJetpack();
		weaponsManager.DropCurrentWeapon();
		GameInputManager.instance.ResetGameButtons();
		ClearImmunityState();
		currentStatus.ResetComboData();
		currentStatus.newItemInShop = false;

		currentAction = eActionType.DYING;
		lookDirection = Global.eDirection.FRONT;

		SoundManager.instance.PlaySoundAtPosition(soundDeath, this.transform.position);

		this.Invoke("SetCharacterDead", 2f);

		GameObject cameraTarget = (GameObject)Instantiate(cameraLocator, 
			this.transform.position, Quaternion.identity, SceneContainer.instance.transform);
		GameCameraControl.instance.SetTarget(cameraTarget);
		
		this.Deactivate();
	}

	private void SetCharacterDead() {
		SetCharacterState(eCharacterState.DEAD);
	}

	/// <summary>
	/// The object is disabled first and then moved to x and y -10, keeping its z.
	/// </summary>
	public void Deactivate() {
		gearsManager.Deactivate();
		this.gameObject.SetActive(false);
		Vector3 pos = this.transform.position;
		pos.x = pos.y = -10;
		this.gameObject.transform.position = pos;
	}

	// ENVIRONMENTAL FX

	private void ManageEnvironmentalFX() {
		if (lastFluidType != fluidChecker.fluidType) {
			Vector3 splashPosition = fluidChecker.worldDetectPoint;
			splashPosition.z -= 0.02f;
			switch (fluidChecker.fluidType) {
				case TileMapManager.eFluidType.WATER:
					FXManager.SpawnFX(FXManager.eFXType.SPLASH_WATER, splashPosition);
					SoundManager.instance.PlaySoundAtPosition(soundSplashIn, splashPosition, -1, 0.4f);
					break;
				case TileMapManager.eFluidType.ACID:
					FXManager.SpawnFX(FXManager.eFXType.SPLASH_ACID, splashPosition);
					SoundManager.instance.PlaySoundAtPosition(soundSplashIn, splashPosition, -1, 0.4f);
					break;
				case TileMapManager.eFluidType.LAVA:
					FXManager.SpawnFX(FXManager.eFXType.SPLASH_LAVA, splashPosition);
					break;
				case TileMapManager.eFluidType.NONE:
					switch (lastFluidType) {
						case TileMapManager.eFluidType.WATER:
							FXManager.SpawnFX(FXManager.eFXType.SPLASH_WATER, splashPosition);
							SoundManager.instance.PlaySoundAtPosition(soundSplashOut, splashPosition, -1, 0.4f);
							break;
						case TileMapManager.eFluidType.ACID:
							FXManager.SpawnFX(FXManager.eFXType.SPLASH_ACID, splashPosition);
							SoundManager.instance.PlaySoundAtPosition(soundSplashOut, splashPosition, -1, 0.4f);
							break;
						case TileMapManager.eFluidType.LAVA:
							FXManager.SpawnFX(FXManager.eFXType.SPLASH_LAVA, splashPosition);
							break;
					}
					break;
			}

			lastFluidType = fluidChecker.fluidType;
		}

		// Landing dust spawns only on the frame the character becomes grounded outside any fluid,
		// 0.22 below its position. The sound is further limited by sndGroundStepTimer.
		if (isGrounded != lastIsGrounded) {
			lastIsGrounded = isGrounded;
			if (isGrounded && fluidChecker.fluidType == TileMapManager.eFluidType.NONE) {
				Vector3 groundPoint = this.transform.position;
				groundPoint.y -= 0.22f;
				groundPoint.z -= 0.1f;
				FXManager.SpawnFX(FXManager.eFXType.GROUND_STEP, groundPoint);
				if (sndGroundStepTimer < Time.time) {
					sndGroundStepTimer = Time.time + 0.3f;
					myAudioSource.PlayOneShot(soundGroundStep, 0.5f * SoundManager.instance.fxMasterVolume);
				}
			}
		}
	}

	/// <summary>
	/// This compares against the cached level, so several level-ups between two frames give one
	/// aura and one text.
	/// </summary>
	private void ManageCharacterFX() {
		if (lastCharacterLevel < currentStatus.currentLevel) {
			Vector3 auraPosition = this.transform.position;
			auraPosition.y -= 0.18f;
			auraPosition.z += 0.01f;
		
			FXManager.SpawnFXWithParent(FXManager.eFXType.LEVEL_UP_AURA, auraPosition, this.transform);
			FXManager.SpawnTextUP(Langs._tr("LEVEL UP!"), this.transform.position, Color.white, 2f);
			
			lastCharacterLevel = currentStatus.currentLevel;
		}
	}

	// POWERUP

	private void ManagePowerUPs() {
		if (currentStatus.powerUpActive) {
			currentStatus.powerUpTime -= Time.deltaTime;
			if (currentStatus.powerUpTime <= 0) {
				StopPowerUP();
			}
		}

		if (currentStatus.autoImmunityActive) {
			currentStatus.autoImmunityTime -= Time.deltaTime;
			if (currentStatus.autoImmunityTime <= 0) {
				StopAutoImmunity();
			}
		}
	}

	/// <summary>
	/// Ending auto immunity also lets LateUpdate clear the flash shader on its next run.
	/// </summary>
	private void SetImmunityPowerUp(float time) {
		if (currentStatus.autoImmunityActive) {
			StopAutoImmunity();
		}
		
		currentStatus.powerUpType = ePowerUpType.IMMUNITY;
		currentStatus.powerUpTime = time;
		currentStatus.powerUpActive = true;
	}

	/// <summary>
	/// The flash restarts at full strength on each new immunity period.
	/// </summary>
	private void SetAutoImmunity(float time) {
		currentStatus.autoImmunityTime = time;
		currentStatus.autoImmunityActive = true;
		immunityFlashAmount = MAX_IMMUNITY_FLASH_AMOUNT;
	}

	private void ClearImmunityState() {
		currentStatus.autoImmunityTime = 0;
		currentStatus.autoImmunityActive = false;
	}

	/// <summary>
	/// Only one power-up is held at a time, and a new one replaces the old. floatValue is the
	/// duration in seconds, counted down by ManagePowerUPs. SPEED also calls AddSpeed, and IMMUNITY
	/// also cancels auto immunity.
	/// </summary>
	public void SetPowerUp(BaseItem.ItemInfo info) {
		StopPowerUP();

		currentStatus.powerUpType = info.powerupType;
		currentStatus.powerUpTime = info.floatValue;
		currentStatus.powerUpActive = true;

		switch (info.powerupType) {
			case ePowerUpType.SPEED:
				currentStatus.AddSpeed();
				break;
			case ePowerUpType.IMMUNITY:
				SetImmunityPowerUp(info.floatValue);
				break;
		}
	}

	private void StopPowerUP() {
		if (currentStatus.powerUpActive) {
			currentStatus.powerUpActive = false;
		}
	}

	private void StopAutoImmunity() {
		if (currentStatus.autoImmunityActive) {
			currentStatus.autoImmunityActive = false;
		}
	}

	/// <summary>
	/// The character counts as airborne while the jetpack runs or within 0.1 s after a jump, and
	/// standing on an enemy counts as ground. The slope is read from the ground checker even when
	/// its update was skipped this frame.
	/// </summary>
	private void UpdateGroundedState() {
		if (jetpackController.isStarted ||
			(currentAction == eActionType.JUMPING && jumpInitTimer>Time.time)) {
			
			isGrounded = false;
		} else {
			groundChecker.UpdateState();
			isGrounded = groundChecker.isGrounded || groundChecker.isOverEnemy;
		}

		fluidChecker.UpdateFluidProperties();
		speedXLimitFactor = fluidChecker.speedXLimitFactor;
		currGroundSlope = groundChecker.groundSlope;
	}

	/// <summary>
	/// Drag and gravity are recomputed every ACTIVE frame. For example, when standing with speed
	/// under 0.4, drag jumps to 1000 to stop the body. While a jump is rising, the jump force is
	/// used and fluid lift is dropped.
	/// </summary>
	private void UpdateMoveForces() {
		if (isGrounded) {
			currMoveForce = movementBaseValues.groundMoveForce;

			if (currentAction == eActionType.STANDING ||
				currentAction == eActionType.CROUCHING) {

				if (myRigidbody.velocity.magnitude < 0.4f) {
					myRigidbody.drag = GROUND_STAND_DRAG;
				} else {
					myRigidbody.drag = groundDrag * fluidChecker.groundDragFactor;
				}
			} else {
				myRigidbody.drag = groundDrag * fluidChecker.groundDragFactor;
			}

		} else {
			if (jumpController.isRaising) {
				currMoveForce = movementBaseValues.jumpMoveForce;
				complementaryForce.Set(0, 0);
			} else {
				currMoveForce = movementBaseValues.airMoveForce;
				complementaryForce.Set(0, fluidChecker.upForce);
			}
			
			myRigidbody.drag = airDrag * fluidChecker.airDragFactor;
		}

		myRigidbody.gravityScale = movementBaseValues.gravityScale * fluidChecker.gravityScaleFactor * 
			jumpController.gravityMultiplier; 
	}

	private void OnSequenceStart() {
		SetCharacterState(eCharacterState.AI_MODE);
	}

	private void OnSequenceEnd() {
		SetCharacterState(eCharacterState.ACTIVE);
	}
	
	// GAME STATE RELATED

	private void OnPauseGame() {
		if (isPaused) return;

		isPaused = true;
		rigidbodyBackup.velocity = myRigidbody.velocity;
		myRigidbody.isKinematic = true;
		myRigidbody.velocity = Vector2.zero;
		bodyAni.Stop();

		if (isFootStepsPlaying) {
			footstepAudioSource.Stop();
		}
	}

	/// <summary>
	/// This reverses OnPauseGame, restoring the saved velocity and restarting footsteps only if
	/// they were playing.
	/// </summary>
	private void OnResumeGame() {
		if (!isPaused) return;

		isPaused = false;
		myRigidbody.isKinematic = false;
		myRigidbody.velocity = rigidbodyBackup.velocity;
		bodyAni.Play();

		if (isFootStepsPlaying) {
			footstepAudioSource.volume = stepsVolume * SoundManager.instance.fxMasterVolume;
			footstepAudioSource.Play();
		}
	}

	/// <summary>
	/// This freezes the body like a pause but leaves isPaused false, so Update's GENKI_FIGHT branch
	/// still runs.
	/// </summary>
	private void OnStartVSGenki() {
		if (currentState == eCharacterState.GENKI_FIGHT) return;

		SetCharacterState(eCharacterState.GENKI_FIGHT);

		rigidbodyBackup.velocity = myRigidbody.velocity;
		myRigidbody.isKinematic = true;
		myRigidbody.velocity = Vector2.zero;
		bodyAni.Stop();

		if (isFootStepsPlaying) {
			footstepAudioSource.Stop();
		}
	}

	/// <summary>
	/// This restores physics and the velocity saved at fight start.
	/// </summary>
	private void OnStopVSGenki() {
		if (currentState != eCharacterState.GENKI_FIGHT) return;

		SetCharacterState(eCharacterState.ACTIVE);

		myRigidbody.isKinematic = false;
		myRigidbody.velocity = rigidbodyBackup.velocity;
	}

	public void SetupForNewMap() {
		this.gameObject.SetActive(true);
		this.gameObject.BroadcastMessage("OnResumeGame");

		// Make sure to set AFTER BroadcastMessage, due OnResumeGame call SetCharacterState
		SetCharacterState(eCharacterState.ACTIVE);

		// The zone and fluid state are refreshed for the new position right after activation.
		currentMapZoneID = GameState.instance.tilemapManager.GetZoneIDAtPosition(this.transform.position);
		fluidChecker.UpdateFluidProperties();
	}

	/// <summary>
	/// When active, this seeds experience, credits, two weapons with levels and all gear.
	/// lastCharacterLevel is set after AddExp so no level-up aura appears. When inactive, it resets
	/// character, managers and status and puts the player back INGAME.
	/// </summary>
	public void SetupForMap00(bool active) {
		if (active) {
			currentStatus.AddExp(224235);
			lastCharacterLevel = currentStatus.currentLevel;
			PlayersManager.instance.player1.playerEventsData.oldCreditValue = 10000;
			currentStatus.credit = 325040;

			weaponsManager.EquipWeaponToSlot(BaseWeapon.eWeaponType.PULSE, 0);
			weaponsManager.SET_CURR_WEAPON_LEVEL(5);
			weaponsManager.EquipWeaponToSlot(BaseWeapon.eWeaponType.MINI_NUKER, 1);
			weaponsManager.SET_CURR_WEAPON_LEVEL(2);
			gearsManager.SET_ALL_GEAR_ACQUIRED();
		} else {
			ResetCharacterData();
			gearsManager.ResetManager();
			weaponsManager.ResetManager();
			currentStatus.Reset();
			player.SetPlayerState(Player.ePlayerState.INGAME);
		}
	}

	/// <summary>
	/// The NPC double is placed at the character's position, and the character is disabled unless
	/// asked otherwise.
	/// </summary>
	public NPC_Willy SpawnMyNPC(bool deactivateCharacter = true) {
		myNpc.transform.position = this.transform.position;
		myNpc.gameObject.SetActive(true);
		isMyNpcActive = true;
		if (deactivateCharacter) {
			this.gameObject.SetActive(false);
		}
		
		return myNpc;
	}

	/// <summary>
	/// This does nothing unless SpawnMyNPC ran. When reactivating, the character moves to the NPC's
	/// x and y and keeps its own z.
	/// </summary>
	public void HideMyNPC(bool reactivateCharacter = false) {
		if (!isMyNpcActive) return;

		myNpc.gameObject.SetActive(false);
		isMyNpcActive = false;

		if (reactivateCharacter) {
			Vector3 charPos = this.transform.position;
			charPos.x = myNpc.transform.position.x;
			charPos.y = myNpc.transform.position.y;

			this.transform.position = charPos;
			this.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Passing true hides the body renderer. Physics and state are untouched.
	/// </summary>
	public void SetTheBroomAnimActive(bool state) {
		bodyAniRenderer.enabled = !state;
	}
}
