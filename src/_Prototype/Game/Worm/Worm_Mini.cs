/*
 * A stationary worm enemy that alternates between waiting and dragging. Every waitTime seconds it
 * checks for a target inside its DragPoint area. If one is there, it starts a drag lasting
 * attackTime, swapping from the idle collider to the attack collider and playing drag particles.
 * StartEnemyDying begins a one-second dying phase with paired death explosions every 0.2 s.
 * StartEnemyDeath then sends events, loot, points, sound, quest, persistence and achievement
 * updates and destroys the object. OnActivatorEvent sets it ACTIVE and can show the boss display.
 */
using UnityEngine;



public class Worm_Mini : Enemy 
{
	public float			waitTime;
	public float			attackTime;
	public Collider2D		idleCollider;
	public Collider2D		attackCollider;

	private Animation		myAnimation;
	private ParticleSystem	dragParticles;
	private float			currentStepTimer;
	private Vector3			deathFXPos;
	private DragPoint		dragPoint;
	private Global.ePlayerId	killerPlayer;

	
	
	//-- Awake -------------------------------------
	protected override void Awake()
	{
		base.Awake();
		
		myPersistentState = GetComponent<PersistentState>();
		
		// The child's world position is copied once, so all death explosions centre on where that
		// child was at Awake.
		deathFXPos = transform.Find("DeathFXPos").position;
	}
	
	
	//-- Start -------------------------------------
	protected override void Start()
	{
		base.Start();
		
		myAnimation = GetComponent<Animation>();
		dragParticles = transform.Find("DragParticles").GetComponent<ParticleSystem>();
		dragPoint = transform.Find("DragPoint").GetComponent<DragPoint>();
		
		currentStepTimer = waitTime;
		
		// Starting in WAITING with a full waitTime means the first attack check happens only after
		// waitTime seconds.
		currentAction = eAction.WAITING;
	}
	
	
	//-- Update -------------------------------------
	protected override void Update() 
	{
		if(isPaused == true)
			return;
		
		base.Update();
		
		switch(currentState)
		{
			case eState.ACTIVE:
				ManageAI();
				SetCurrentAnimation();
			break;
			
			case eState.HIT:
                // While hit, the AI and animation keep running; the state returns to ACTIVE once
                // the hit flash ends.
                ManageAI();
				SetCurrentAnimation();
				
				if(isFlashing == false) currentState = eState.ACTIVE;
			break;
			
			case eState.DYING:
				ManageDyingAI();
			break;
			
            // In NONE only the animation is updated, so the worm does not attack until
            // OnActivatorEvent makes it ACTIVE.
            case eState.NONE:
				SetCurrentAnimation();
			break;
		}
	}
	
	
	//-- ManageAI ------------------------------
	private void ManageAI()
	{
		//-- 1) Update Step Timer --
		if(currentStepTimer > 0)
			currentStepTimer -= Time.deltaTime;

		//-- 2) Check AI State and Manage AI --
		switch(currentAction)
		{
			case eAction.WAITING: ManageIdleAI(); break;
			case eAction.ATTACKING: ManageAttackAI(); break;
		}
	}
	
	private void ManageIdleAI()
	{
		if(currentStepTimer <= 0)
		{
			// Without a target in the drag area the timer simply restarts, so the area is polled
			// once every waitTime seconds.
			if( (targetCharacter != null) && (dragPoint.isPlayerInArea == true) )
				StartAttack();
			else
				currentStepTimer = waitTime;
		}
	}
	
	private void ManageAttackAI()
	{
		if(currentStepTimer <= 0)
		{
			// When the drag ends the worm goes back to waiting for a full waitTime before it can
			// attack again.
			currentStepTimer = waitTime;
			currentAction = eAction.WAITING;
			dragPoint.StopDrag();
		}
	}
	
	private void ManageDyingAI()
	{
		if(currentStepTimer > 0)
			currentStepTimer -= Time.deltaTime;

		if(currentStepTimer < 0)
		{
			// After the one-second dying phase the repeating explosions are cancelled before the
			// final death runs.
			CancelInvoke("CastDeathExplosion");
			StartEnemyDeath(killerPlayer);
		}
	}
	
	private void StartAttack()
	{
		currentAction = eAction.ATTACKING;
		currentStepTimer = attackTime;
		dragPoint.StartDrag();
		
		// Attack sound volume is 0.7 times the master effects volume.
		myAudioSource.PlayOneShot(soundAttack, 0.7f * SoundManager.instance.fxMasterVolume);
	}
	
	//-- StartEnemyDying --
	protected override void StartEnemyDying(Global.ePlayerId playerId)
	{
		currentState = eState.DYING;
		killerPlayer = playerId;
		
		// This sets the length of the dying phase, counted down in ManageDyingAI.
		currentStepTimer = 1;
		
		myHitInterface.SetObjectDestroyed(true);
		
		bodyAni.Play("Worm_dying");
		myAnimation.Play("WaterWorm_attack_movement");
		
		dragParticles.Stop();
		dragPoint.StopDrag();

		// The first call is immediate, then one every 0.2 s, so about five bursts of two effects
		// play during the second of dying.
		InvokeRepeating("CastDeathExplosion", 0, 0.2f);
	}
	
	//-- StartEnemyDeath --
	protected override void StartEnemyDeath(Global.ePlayerId playerId)
	{
		currentState = eState.DEAD;
		
		SendDeathEvents();
		GenerateLoot();
		
		PlayersManager.instance.SendEnemyDeathPoints(playerId, currentStatus);
		
		if(soundDeath)
			SoundManager.instance.PlaySoundAtPosition(soundDeath, transform.position, -1, 1.0f, 0.7f);
		
		// The final burst is 5 calls, or 10 effects. The state is already DEAD, so
		// CastDeathExplosion plays no hit sound for them.
		for(int i=0; i<5; i++)
			CastDeathExplosion();

		if(showBossDisplay == true)
			HUDManager.instance.HideBossDisplay();
		
		QuestNotifier myQuestNotifier = GetComponent<QuestNotifier>();
		
		if(myQuestNotifier)
			myQuestNotifier.NotifyQuestItemAction(Global.eItemState.NONE);
			
		if(myPersistentState)
			myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);
		
		if(myAchievement)
			myAchievement.SendAchievement();
		
		Destroy(gameObject);
	}
	
	
	//-- SetCurrentAnimation -------------------------------------
	private void SetCurrentAnimation()
	{
		// Animations, colliders and particles change only when the action differs from the last
		// one applied, not every frame.
		if(lastAction == currentAction)
			return;
		
		lastAction = currentAction;
		
		switch(currentAction)
		{
			case eAction.WAITING:
				bodyAni.Play("Worm_stand");
				myAnimation.Play("WaterWorm_idle_movement");
				
				idleCollider.enabled = true;
				attackCollider.enabled = false;
				dragParticles.Stop();
			break;
			
			case eAction.ATTACKING:
				bodyAni.Play("Worm_attack");
				myAnimation.Play("WaterWorm_attack_movement");
				
				idleCollider.enabled = false;
				attackCollider.enabled = true;
				dragParticles.Play();
			break;
		}
	}
	
	//-- CastDeathExplosion -------------------------------------
	private void CastDeathExplosion()
	{
		// Each effect is offset randomly within a 0.5 radius in x and y around the stored
		// position, keeping its z.
		Vector3 fxPosition = deathFXPos + ((Vector3)Random.insideUnitCircle * 0.5f);
		
		FXManager.SpawnFX(deathFX, fxPosition);

		fxPosition = deathFXPos + ((Vector3)Random.insideUnitCircle * 0.5f);

		FXManager.SpawnFX(deathFX, fxPosition);
		
		// The hit sound plays only while DYING, so the final burst in StartEnemyDeath is silent.
		if(currentState == eState.DYING)
			myAudioSource.PlayOneShot(soundHit, 0.7f * SoundManager.instance.fxMasterVolume);
	}
	
	//-- OnActivatorEvent -------------------------------------
	private void OnActivatorEvent()
	{
		currentState = Enemy.eState.ACTIVE;
		if (showBossDisplay == true) HUDManager.instance.StartBossDisplay(currentStatus, displayName);
	}
}
