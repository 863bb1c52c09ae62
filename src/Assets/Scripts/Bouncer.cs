/*
 * Physics-bouncing shot that damages every HitInterface it collides with without ending. It
 * expires by age, with range read as seconds through its own frame timer. The base range branch
 * runs this when useLifeTime is off. It spawns its impact effect when it dies.
 */
using UnityEngine;

public class Bouncer : BaseShot
{
    private float lifeTime = 0f;

    protected override void Update()
    {
        if (isPaused) return;

        // Counted per rendered frame and paused with the game; the base FixedUpdate reads it
        // through CheckRange.
        lifeTime += Time.deltaTime;
    }

    protected override bool CheckRange()
    {
        return lifeTime >= range;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (isPaused || currentShotState != eState.ACTIVE)
            return;

        HitInterface hitObject = collision.collider.GetComponentInParent<HitInterface>();

        if (hitObject)
        {
            hitObject.SendDamage(damage, damageType, this, playerId);
        }
    }

    protected override void StartShotDeath()
    {
        currentShotState = eState.DEAD;
        FXManager.SpawnFX(impactFX, transform.position);
        Destroy(gameObject);
    }
}
