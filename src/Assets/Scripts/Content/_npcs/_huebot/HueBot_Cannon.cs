/*
 * Relays eventShoot and eventChangeShootSequence calls to the assigned HueBot. If no HueBot is
 * assigned, it does nothing.
 */
using UnityEngine;

public class HueBot_Cannon : MonoBehaviour
{
    public HueBot huebot;

    public void eventShoot()
    {
        if (huebot)
            huebot.eventShoot();
    }

    public void eventChangeShootSequence()
    {
        if (huebot)
            huebot.eventChangeShootSequence();
    }
}
