/*
 * Declares an Npc subtype that adds nothing, so it behaves exactly like Npc.
 */
using UnityEngine;


public class NpcWithQuest : Npc {


}
