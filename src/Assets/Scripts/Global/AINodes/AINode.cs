/*
 * A trigger zone that hands its list of AI actions to an NPC that walks into its 2D collider.
 * Awake caches the collider and an optional PersistentState, and OnTriggerEnter2D passes aiActions
 * to any collider tagged "NPC" that also has an Npc component. With onlyOnce set, the first
 * handoff consumes the node: alreadyUsed is set, the collider is switched off and the persistent
 * state is marked DESTROYED.
 */
using UnityEngine;

public class AINode : MonoBehaviour
{
    public enum eActionType
    {
        NONE,
        STAND,
        WALK,
        RUN,
        JUMP,
        ANGRY,
        HAPPY,
        HIDE,
        REMOVE,
        LAUNCH_DIALOG,
        SPECIAL_ACTION,
        SCENE_EVENT,
        WAIT_FOR_DIALOG,
        SET_EMOTICON,
        END_AI,
        JUMP_LONG,
        RANDOM_WAIT,
        PLAY_SOUND,
        DIALOG_AND_WAIT,
        CRAZY_RUN,
        CRAZY_STAND,
        SOUNDS_ENABLED,
        ANGRY_HAMMER,
    };

    [System.Serializable]
    public struct AIActionData
    {
        public eActionType type;
        public Global.eDirection direction;
        public Npc.eNPCBehaviour newBehaviour;
        public float time;
        public string tag;

        /// <summary>
        /// Every parameter is optional, so callers set only the fields they need. Any left out
        /// become NONE, NONE, IDLE_WALK, zero time and an empty tag.
        /// </summary>
        public AIActionData(eActionType _type = eActionType.NONE, Global.eDirection _dir = Global.eDirection.NONE, Npc.eNPCBehaviour _newBehaviour = Npc.eNPCBehaviour.IDLE_WALK, float _time = 0, string _tag = "")
        {
            type = _type;
            direction = _dir;
            newBehaviour = _newBehaviour;
            time = _time;
            tag = _tag;
        }
    }

    /// <summary>
    /// When true, the first NPC to enter consumes the node and no later NPC receives its actions.
    /// </summary>
    public bool onlyOnce;

    public AIActionData[] aiActions;

    /// <summary>
    /// Set only by DisableOnlyOnceNode. OnTriggerEnter2D checks it first, so a used node ignores
    /// NPCs even if SetEnabled turns its collider back on.
    /// </summary>
    private bool alreadyUsed;

    Collider2D myCollider;
    PersistentState myPersistentState;

    // Use this for initialization
    void Awake ()
    {
        myCollider = this.GetComponent<Collider2D>();
        myPersistentState = this.GetComponent<PersistentState>();
    }

    /// <summary>
    /// Toggles the collider only and never clears alreadyUsed.
    /// </summary>
    public void SetEnabled (bool state)
    {
        myCollider.enabled = state;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (alreadyUsed)
            return;

        // Colliders with other tags are ignored. An "NPC"-tagged object without an Npc component
        // is also ignored and does not consume the node.
        if (collider.tag == "NPC")
        {
            Npc npc = collider.GetComponent<Npc>();
            if (npc != null)
            {
                npc.SetAIActionsList(aiActions);

                if (onlyOnce)
                    DisableOnlyOnceNode();

                return;
            }
        }
    }
    
    //Disables persistent state so this node is not going to be checked more
    private void DisableOnlyOnceNode()
    {
        alreadyUsed = true;

        myCollider.enabled = false;
        // The PersistentState is optional; without one, only the collider and flag record that the
        // node was used.
        if (myPersistentState != null)
            myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "AINode");
    }
}
