/*
 * Empty Npc subclass; it adds no fields or behaviour of its own.
 */
using UnityEngine;

public class NPC_Gravonite : Npc
{
}
