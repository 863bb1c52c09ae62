/*
 * Drives a stationary worm enemy that alternates between waiting and attacking. After waitTime it
 * attacks only if a target character exists, swapping colliders, particles and animations and
 * dragging through its drag point for attackTime. While hit it keeps acting normally until the
 * flash ends. Dying lasts four seconds of repeated small explosions; StartEnemyDeath then sends
 * events, loot and points, marks the persistent state destroyed and removes the object. An
 * activator event sets it ACTIVE and can show the boss display.
 */
using UnityEngine;

public class Worm : Enemy
{
	public float waitTime;
	public float attackTime;
	public Collider2D idleCollider;
	public Collider2D attackCollider;

	private Animation myAnimation;
	private ParticleSystem dragParticles;
	private float currentStepTimer;
	private Vector3 deathFXPos;
	private DragPoint dragPoint;
	private Global.ePlayerId killerPlayer;

	public AudioClip soundDying;

	protected override void Awake()
	{
		base.Awake();
		deathFXPos = transform.Find("DeathFXPos").position;
	}

	protected override void Start()
	{
		base.Start();
		myAnimation = GetComponent<Animation>();
		dragParticles = transform.Find("DragParticles").GetComponent<ParticleSystem>();
		dragPoint = transform.Find("DragPoint").GetComponent<DragPoint>();
		currentStepTimer = waitTime;
		currentAction = eAction.WAITING;
	}

	protected override void Update()
	{
		if (isPaused) return;
		base.Update();

		switch (currentState)
		{
		case eState.ACTIVE:
			ManageAI();
			SetCurrentAnimation();
			break;
		case eState.HIT:
			ManageAI();
			SetCurrentAnimation();
			// The worm keeps attacking or waiting while flashing and returns to ACTIVE once the
			// flash ends.
			if (!isFlashing) currentState = eState.ACTIVE;
			break;
		case eState.DYING:
			ManageDyingAI();
			break;
		case eState.NONE:
			SetCurrentAnimation();
			break;
		}
	}

	private void ManageAI()
	{
		// Manage state timer
		if (currentStepTimer > 0f) currentStepTimer -= Time.deltaTime;
			
		switch (currentAction)
		{
		case eAction.WAITING:
			ManageIdleAI();
			break;
		case eAction.ATTACKING:
			ManageAttackAI();
			break;
		}
	}

	private void ManageIdleAI()
	{
		if (currentStepTimer <= 0f)
		{
			// With no target the wait simply restarts, so the worm checks again every waitTime
			// seconds.
			if (targetCharacter != null) StartAttack();
			else currentStepTimer = waitTime;
		}
	}

	private void ManageAttackAI()
	{
		if (currentStepTimer <= 0f)
		{
			currentStepTimer = waitTime;
			currentAction = eAction.WAITING;
			// Ending the attack releases the drag point so nothing stays dragged while waiting.
			dragPoint.StopDrag();
		}
	}

	private void ManageDyingAI()
	{
		if (currentStepTimer > 0f) currentStepTimer -= Time.deltaTime;

		if (currentStepTimer < 0f)
		{
			// The repeating explosions are stopped before StartEnemyDeath casts its own final
			// burst.
			CancelInvoke("CastDeathExplosion");
			StartEnemyDeath(killerPlayer);
		}
	}

	private void StartAttack()
	{
		currentAction = eAction.ATTACKING;
		currentStepTimer = attackTime;

		dragPoint.StartDrag();
		myAudioSource.PlayOneShot(soundAttack, SoundManager.instance.fxMasterVolume);
	}

	protected override void StartEnemyDying(Global.ePlayerId playerId)
	{
		currentState = eState.DYING;
		killerPlayer = playerId;
		// The worm spends four seconds dying before ManageDyingAI calls StartEnemyDeath.
		// Explosions repeat every 0.2 seconds meanwhile, which gives about twenty rounds.
		currentStepTimer = 4f;

		// Send dying event
		GameState.instance.levelManager.sceneControl.OnSceneEvent("WORM_DYING");

		bodyAni.Play("Worm_dying");
		myAnimation.Play("Worm_attack_movement");
		dragParticles.Stop();
		dragPoint.StopDrag();
		InvokeRepeating("CastDeathExplosion", 0f, 0.2f);
		myAudioSource.PlayOneShot(soundDying, SoundManager.instance.fxMasterVolume);
	}

	protected override void StartEnemyDeath(Global.ePlayerId playerId)
	{
		currentState = eState.DEAD;

		// Send death events
		SendDeathEvents();

		// Generate death loot
		GenerateLoot();

		// Send points to Player
		PlayersManager.instance.SendEnemyDeathPoints(playerId, currentStatus);
		
		// Play death sound
		if (soundDeath)
		{
			SoundManager.instance.PlaySoundAtPosition(soundDeath, transform.position, -1, 1f, 0.7f);
		}
		
		// Ten calls spawn twenty effects. The state is already DEAD, so CastDeathExplosion plays
		// no hit sound here.
		for (int i = 0; i < 10; i++)
		{
			CastDeathExplosion();
		}

		if (showBossDisplay)
		{
			HUDManager.instance.HideBossDisplay();
		}

		QuestNotifier questNotifier = GetComponent<QuestNotifier>();
		if (questNotifier)
		{
			questNotifier.NotifyQuestItemAction();
		}
		
		// Update persistent state if used
		myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);
		
		Destroy(gameObject);
	}

	private void SetCurrentAnimation()
	{
		// Reacting only to action changes means animations, colliders and particles are set once
		// per switch rather than restarted every frame.
		if (lastAction == currentAction) return;
		lastAction = currentAction;

		switch(currentAction)
		{
		case eAction.WAITING:
			bodyAni.Play("Worm_stand");
			myAnimation.Play("Worm_idle_movement");
			idleCollider.enabled = true;
			attackCollider.enabled = false;
			dragParticles.Stop();
			break;
		case eAction.ATTACKING:
			bodyAni.Play("Worm_attack");
			myAnimation.Play("Worm_attack_movement");
			idleCollider.enabled = false;
			attackCollider.enabled = true;
			dragParticles.Play();
			break;
		}
	}

	private void CastDeathExplosion()
	{
		Vector3 position = deathFXPos + (Vector3)Random.insideUnitCircle;
		FXManager.SpawnFX(deathFX, position);
		position = deathFXPos + (Vector3)Random.insideUnitCircle;
		FXManager.SpawnFX(deathFX, position);
		// The hit sound is limited to the dying phase so the final burst in StartEnemyDeath stays
		// silent.
		if (currentState == eState.DYING) myAudioSource.PlayOneShot(soundHit, 0.7f * SoundManager.instance.fxMasterVolume);
	}

	private void OnActivatorEvent()
	{
		currentState = eState.ACTIVE;

		if (showBossDisplay)
		{
			HUDManager.instance.StartBossDisplay(currentStatus, displayName);
		}
	}
}
