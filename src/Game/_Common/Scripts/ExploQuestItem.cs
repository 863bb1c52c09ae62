using UnityEngine;

/// <summary>
/// Quest item that takes damage through HitInterface and explodes when its health reaches zero.
/// </summary>
public class ExploQuestItem : BaseQuestItem
{
    public float health;
    public float explosionRange;
    public float explosionDamage;
    public AudioClip hitSound;
    public AudioClip blowSound;

    private Animation myAnimation;
    private float immunityTimer;

    // Filtramos los sonidos de explosión que se disparan simultaneamente...
    // GLOBALES CON RESETEO AL PASAR CIERTO TIEMPO.
    static float activateSoundTimer;
    static int activateSoundsCount;

    protected override void Awake()
    {
        base.Awake();

        myAnimation = GetComponent<Animation>();

        var hitInterface = GetComponent<HitInterface>();
        if (hitInterface != null)
        {
            hitInterface.sendDamageDelegate = ManageDamage;
        }
        else
        {
            Debug.LogError("ERROR! El objeto de misión Explosivo (ExploMissionItem) NO tiene la HitInterface.");
        }

        immunityTimer = 0;
    }

    private void ManageDamage(float damageValue, Global.eDamageType damageType, BaseShot shot, Global.ePlayerId playerId)
    {
        // Comprobamos el estado del objeto.
        if (currentState != Global.eItemState.ACTIVE)
            return;

        // Los misiles miden el impacto para escalar la animación.
        if (damageValue == 0)
        {
            // A zero-damage hit is only measured: the shot is told 0 and health is not touched.
            if (shot)
                shot.ManageHit(0, true);

            return;
        }

        // The shot receives the health before the hit. For example, 30 health hit for 50 reports
        // 30, even when immunity blocks the damage.
        float lastHealth = health;

        ApplyDamage(damageValue, shot ? shot.playerId : Global.ePlayerId.NONE);

        // Comprobamos el daño que se habría aplicado al objeto el máximo del que dispone el objeto.
        // Se lo comunicamos al causante de la colisión, por si es necesario para escalar la animación del disparo.
        if (shot)
            shot.ManageHit(lastHealth, false);
    }

    /// <summary>
    /// Any hit within 0.2 s of the last accepted one is ignored.
    /// </summary>
    private void ApplyDamage(float damage, Global.ePlayerId playerId)
    {
        // Comprobamos que no ha sido atacado recientemente.
        if (immunityTimer > Time.time)
            return;

        health -= damage;

        if (health <= 0)
            StartObjectDeath();
        else
            StartObjectHit();
    }

    private void StartObjectHit()
    {
        if (hitSound)
            SoundManager.instance.PlaySoundAtPosition(hitSound, transform.position, mapZoneID);

        // A hit during the clip restarts it rather than starting another play.
        if (myAnimation.isPlaying)
            myAnimation.Rewind();
        else
            myAnimation.Play("RadioBarrelHit");

        immunityTimer = Time.time + 0.2f;
    }

    /// <summary>
    /// Same steps as the base, plus explosion, camera shake and sound. Colliders are turned off
    /// before the explosion is cast.
    /// </summary>
    protected override void StartObjectDeath()
    {
        // Comprobamos si ya ha sido eliminado por un proceso anterior...
        if (currentState != Global.eItemState.ACTIVE)
            return;

        // Desactivamos los colliders.
        DisableAllItemColliders();

        // Explosión
        ExplosionCaster.CastExplosion(transform.position, explosionRange, explosionDamage, Global.ePlayerId.ANY, ExplosionCaster.eExplosionLayer.COMMON_SHOT, 0.7f);
        GameCameraControl.instance.Shake(0.2f);

        // Sonido.
        if (blowSound)
            PlayBreakSound();

        // Lanzamos GameEvents OnQuestItemAction...
        // Session mode...
        NotifyQuestActions(Global.eItemState.DESTROYED);

        // Eliminamos el QuestItem de la lista del LevelManager y informamos a SceneControl.
        GameState.instance.levelManager.NotifyQuestItemRemoved(gameObject);

        // EVENTO - METEORO DESTRUÍDO...
        GameState.instance.levelManager.sceneControl.OnSceneEvent("QUEST_ITEM_DESTROYED", "");

        // Guardamos el estado del objeto en el GestorPersistente.
        if (myPersistentState)
            myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);

        // Lanzamos la destrucción del objeto
        SetItemToDestroy();
    }

    /// <summary>
    /// The window is static and shared by every instance: at most 2 blow sounds per 0.06 s. Five
    /// barrels exploding in the same frame play 2 sounds.
    /// </summary>
    private void PlayBreakSound()
    {
        // REINICIO GLOBAL...
        if (activateSoundTimer < Time.time)
        {
            activateSoundTimer = Time.time + 0.06f;
            activateSoundsCount = 0;
        }

        if (activateSoundsCount < 2)
        {
            SoundManager.instance.PlaySoundAtPosition(blowSound, transform.position, mapZoneID);

            activateSoundsCount++;
        }
    }
}
