/*
 * Shot whose direct hit deals zero damage. Its damage goes entirely into a mini-wave explosion of
 * radius exploRange, cast on the character shot layer when the shot dies. Contact with a
 * HitInterface leaves the shot alive; other non-"Shot" colliders end it.
 */
using UnityEngine;

public class ExploBullet : BaseShot
{
    public Color explosionColor;
    public float exploRange;

    protected override void OnTriggerEnter2D(Collider2D collider)
    {
        if (currentShotState != eState.ACTIVE)
            return;

        HitInterface hitObject = collider.GetComponentInParent<HitInterface>();

        if (hitObject)
        {
            hitObject.SendDamage(0f, damageType, this, playerId);
        }
        else
        {
            if (collider.tag != "Shot")
                StartShotDeath();
        }
    }

    protected override void StartShotDeath()
    {
        myCollider.enabled = false;
        // Collider off and motion zeroed before the explosion, so the bullet neither moves nor
        // re-triggers during its last frame.
        myRigidbody.velocity = velocity = Vector2.zero;
        currentShotState = eState.DEAD;
        FXManager.SpawnFX(impactFX, transform.position);
        ExplosionCaster.CastExplosion_MiniWave(transform.position, exploRange, damage, explosionColor, true, playerId, ExplosionCaster.eExplosionLayer.CHARACTER_SHOT);
        Destroy(gameObject);
    }
}
