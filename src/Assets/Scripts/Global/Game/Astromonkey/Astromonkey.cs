/*
 * Empty Npc subclass that serves as the shared base type of the map-specific Astromonkey variants.
 */
using UnityEngine;

public class Astromonkey : Npc
{
}
