/*
 * Forwards this cannon's shoot and shoot-sequence-change events to the linked FusionBot, tagged
 * with this cannon's direction, and does nothing while no FusionBot is set.
 */
using UnityEngine;

public class FusionBot_Cannon : MonoBehaviour
{
    public FusionBot fusionBot;

    public AttackPivot.eDirectionCannon direction;


    ////////////////////////////////////////////////////////////
    // METHODS
    ////////////////////////////////////////////////////////////

    public void eventShoot()
    {
        if ( fusionBot )
            fusionBot.eventShoot( direction );
    }

    public void eventChangeShootSequence()
    {
        if ( fusionBot )
            fusionBot.eventChangeShootSequence( direction );
    }

}
