/*
 * A BaseShot whose StartShotDeath step is overridden to do nothing.
 */
using UnityEngine;

public class HueBot_LaserBeam : BaseShot
{
    protected override void StartShotDeath()
    {

    }

}
