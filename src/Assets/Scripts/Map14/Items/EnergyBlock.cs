/*
 * Breakable block tinted by its remaining health. Whether broken by hits or removed by
 * Autodestroy, it spawns its break particles and destroys itself.
 */
using UnityEngine;

public class EnergyBlock : BreakableObject
{
    public tk2dSprite mySpr;
    public float maxHealth;
    public Gradient hpGradient;

    public void Autodestroy()
    {
        FXManager.SpawnFX(breakParticles, transform.position);
        Destroy(this.gameObject);
    }

    protected override void StartObjectHit(GameObject shot)
    {
        base.StartObjectHit(shot);

        // Tinted by health/maxHealth, so 25 of 100 samples the gradient at 0.25.
        mySpr.color = hpGradient.Evaluate(health / maxHealth);
    }

    protected override void StartObjectBroken()
    {
        base.StartObjectBroken();

        FXManager.SpawnFX(breakParticles, transform.position);
        Destroy(this.gameObject);
    }
}
