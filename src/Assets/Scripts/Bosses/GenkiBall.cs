/*
 * A charged energy ball the boss fires, which the player can fight back with the broom. Start
 * spawns it as an enemy shot with charging particles, and launch makes it ACTIVE. A broom hit
 * while ACTIVE stops it and starts a fight. The player is pinned to the ball, a push button shows,
 * and a countdown of fightTime runs. If MaxHits broom hits land first, the ball turns into a
 * player shot aimed at the boss. If time runs out, it explodes. Dying dissolves the material, then
 * DEAD clears the boss's reference and destroys the ball.
 */
using UnityEngine;

public class GenkiBall : BaseShot
{
    public float fightTime = 5.0f;

    private const float EXPLOSION_RANGE = 1.8f;
    public float explosionDamage;
    public float damageToFusionBot;
    public int MaxHits = 10;

    [HideInInspector]
    public FusionBot fusionbot;

    public GameObject sprGo;
    public Renderer render;
    public Light pointlight;

    public GameObject pushButton;
    public HitDisplay hitDisplay;

    public ParticleSystem[] chargerEffects;

    public AudioClip soundDeath;

    private float dissolveValue;

    private bool inFight;
    private Vector3 playerTarget;
    private float currentStepTimer;
    private float currentInFightTimer;
    private int NumHits;
    private float explosionRange;

    protected override void Start()
    {
        currentShotState = eState.SPAWNING;
        playerId = Global.ePlayerId.ENEMY;
        inFight = false;
        // This timer is only read while in a fight, and activeFight overwrites it with fightTime.
        currentStepTimer = 15.0f;
        NumHits = 0;
        foreach( ParticleSystem particle in chargerEffects )
            particle.gameObject.SetActive( true );
        if ( hitDisplay )
        {
            hitDisplay.maxHits = MaxHits;
            hitDisplay.time = 10;
        }
        explosionRange = EXPLOSION_RANGE;
    }

    protected override void Update()
    {
        if ( isPaused )
            return;

        currentStepTimer -= Time.deltaTime;
        // currentInFightTimer is set to 2 on a timeout explosion. While it stays positive,
        // LateUpdate keeps the player pinned after the ball has left ACTIVE.
        currentInFightTimer -= Time.deltaTime;
        switch ( currentShotState )
        {
            case eState.DYING:
            {
                render.material.SetFloat( "_DissolveValue", dissolveValue );
                // The dissolve goes from 0 to 1 at 2 per second, so it takes about half a second.
                dissolveValue += Time.deltaTime * 2;
                if ( dissolveValue >= 1.0f )
                {
                    dissolveValue = 1.0f;
                    currentShotState = eState.DEAD;
                }
            }
            break;
            case eState.NONE:
            {
                StartShotDeath();
            }
            break;
            case eState.DEAD:
            {
                if ( fusionbot )
                {
                    fusionbot.currentAttackTimer = 0.0f;
                    fusionbot.genkiBallShot = null;
                }
                Destroy( gameObject );
            }
            // return rather than break, so nothing else touches the destroyed ball this frame.
            return;
        }
        // setInFight(false) clears inFight, so the turn towards the boss happens only once.
        if ( inFight == true && NumHits >= MaxHits )
        {
            if ( fusionbot )
            {
                setInFight( false );
                // The ball moves to the character shot layer with owner NONE. That makes later
                // Enemy contacts take the damaging branch in OnTriggerEnter2D.
                gameObject.layer = characterShotLayer;
                if ( sprGo )
                    sprGo.layer = characterShotLayer;
                playerId = Global.ePlayerId.NONE;
                if ( myCollider )
                    ((CircleCollider2D)myCollider).radius = 0.58f;
                Vector3 dir = fusionbot.transform.position - transform.position;
                // The broom hits zero only the rigidbody, so the velocity field still holds the
                // launch speed. A launch speed of 4 gives 5.2 towards the boss.
                velocity = dir.normalized * velocity.magnitude * 1.3f;
                myRigidbody.velocity = velocity;
                currentStepTimer = 50.0f;
            }
        }
        if ( inFight == true && NumHits < MaxHits )
        {
            if ( hitDisplay )
                hitDisplay.time = (int)currentStepTimer + 1;
            if ( currentStepTimer <= 0.0f )
            {
                if ( currentShotState == eState.SPAWNING || currentShotState == eState.ACTIVE )
                {
                    // The timeout explosion uses range 2.5 instead of the default 1.8.
                    activeExplosion( 2.5f );
                    currentInFightTimer = 2.0f;
                }
            }
        }
    }

    public void LateUpdate()
    {
        if ( currentShotState == eState.ACTIVE )
        {
            // The player is held at the offset recorded when the fight began, and the ball drags
            // them along.
            if ( inFight == true )
                PlayersManager.instance.character1.transform.position = transform.position + playerTarget;
        }
        else if ( currentInFightTimer > 0.0f )
            PlayersManager.instance.character1.transform.position = transform.position + playerTarget;
    }

    protected override void OnTriggerEnter2D( Collider2D collider )
    {
        if ( isPaused )
            return;

        if ( currentShotState == eState.SPAWNING || currentShotState == eState.ACTIVE )
        {
            // As an enemy shot it reacts to Character-tagged colliders. Once owned by NONE after
            // the rebound, it reacts to Enemy-tagged ones.
            if ( ( collider.tag.StartsWith("Character") && playerId == Global.ePlayerId.ENEMY ) || ( collider.tag == "Enemy" && playerId == Global.ePlayerId.NONE ) ) 
            {
                HitInterface hit = collider.GetComponentInParent<HitInterface>();
                if ( hit )
                {
                    if ( collider.tag == "Enemy" && playerId == Global.ePlayerId.NONE )
                    {
                        activeExplosion(EXPLOSION_RANGE);
                        currentInFightTimer = 0.0f;
                        hit.SendDamage( damageToFusionBot, damageType, this, playerId );
                    }
                    // Touching the player during a fight does not explode the ball. Only contact
                    // before a fight does.
                    if ( collider.tag.StartsWith("Character") && playerId == Global.ePlayerId.ENEMY  && !inFight )
                    {
                        activeExplosion(EXPLOSION_RANGE);
                        currentInFightTimer = 0.0f;                        
                    }
                    return; 
                }
            } 
            else if ( collider.tag != "Moveable" && collider.tag != "Enemy" && collider.tag != "Shot" && collider.tag != "PlayerShot" && collider.tag != "TheBroom" && playerId == Global.ePlayerId.ENEMY && !inFight )
            {
                activeExplosion(EXPLOSION_RANGE);
                currentInFightTimer = 0.0f;
            }
        }

        // Broom hits count only while ACTIVE, so a ball still SPAWNING ignores the broom.
        if ( currentShotState == eState.ACTIVE && collider.tag == "TheBroom" )
        {
            ManageTheBroomHit();
            activeFight();
            return;
        }
           
    }

    protected override void ManageTheBroomHit()
    {
        myRigidbody.velocity = Vector3.zero;
        NumHits ++;
        // Hits are clamped so the display never shows more than MaxHits.
        if ( NumHits > MaxHits )
            NumHits = MaxHits;
        if ( hitDisplay )
            hitDisplay.numHits = NumHits;
    }

    protected override void StartShotDeath()
    {
        setInFight( false );
        currentShotState = eState.DYING;
        pointlight.enabled = false;
        myCollider.enabled = false;
        // Both the rigidbody and the stored velocity are zeroed, so a dying ball stays still.
        myRigidbody.velocity = velocity = Vector2.zero;
    }

    /// <summary>
    /// Setting NONE defers the death: the next Update calls StartShotDeath, which moves on to
    /// DYING.
    /// </summary>
    public void dissolve()
    {
        currentShotState = eState.NONE;
        setInFight( false );
    }

    public void launch()
    {
        currentShotState = eState.ACTIVE;
        foreach( ParticleSystem particle in chargerEffects )
            particle.gameObject.SetActive( false );
    }

    public void activeFight()
    {
        Transform character1 = PlayersManager.instance.character1.transform;

        // The inFight guard means later broom hits only add to the count and do not restart the
        // countdown.
        if ( character1 && inFight == false )
        {
            setInFight( true );
            currentStepTimer = fightTime;
            pushButton.transform.position = new Vector3( character1.position.x, character1.position.y + 1.2f, character1.position.z );
            pushButton.SetActive( true );
            playerTarget = character1.position - transform.position;
            // The collider radius is doubled during the fight and set back to 0.58 on the rebound.
            if ( myCollider )
                ((CircleCollider2D)myCollider).radius = 1.16f;
        }
    }

    private void setInFight( bool val )
    {
        inFight = val;
        GameState.instance.levelManager.SetLevelVSGenki( val );
        pushButton.SetActive( val );
    }

    private void activeExplosion( float range )
    {
        explosionRange = range;
        StartShotDeath();
        if ( soundDeath )
            SoundManager.instance.PlaySoundAtPosition( soundDeath, transform.position, -1, 1.0f, 1.0f );
        // The explosion fires 0.05 seconds after death starts, using the range stored just above.
        Invoke( "explosion", 0.05f );
    }

    private void explosion()
    {
        ExplosionCaster.CastExplosion_Blue(transform.position, explosionRange, explosionDamage, 48, Global.ePlayerId.ENEMY, ExplosionCaster.eExplosionLayer.COMMON_SHOT);
    }

    protected override void OnPauseGame()
    {
        // These guards stop a repeated pause or resume from pausing or replaying the particles
        // twice.
        if ( isPaused == true )
            return;

        base.OnPauseGame();
        foreach( ParticleSystem particle in chargerEffects )
        {
            if ( particle.isPlaying == true )
                particle.Pause();
        }
    }

    protected override void OnResumeGame()
    {
        if ( isPaused == false )
            return;

        base.OnResumeGame();
        foreach( ParticleSystem particle in chargerEffects )
        {
            // Only the charging particles that are still enabled, which means before launch, are
            // resumed.
            if ( particle.gameObject.activeSelf == true )    
                particle.Play();
        }
    }

}
