/*
 * Runs the base Npc start once, then deactivates its own GameObject so it starts hidden.
 */
using UnityEngine;

public class Astromonkey_map12 : Astromonkey
{ 
    protected override void Start()
    {
        if (started) return;

        base.Start();

        this.gameObject.SetActive(false);
    }
}
