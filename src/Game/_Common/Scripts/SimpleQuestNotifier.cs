/*
 * Zone trigger that, on the first contact from anything whose tag starts with Character, sends its
 * quest action with the inspector-set actionState, optionally records DESTROYED on its
 * PersistentState, and removes its GameObject.
 */
using UnityEngine;

public class SimpleQuestNotifier : QuestNotifier
{
    public bool usePersistentState = false;

    private PersistentState myPersistentState;
    private bool alreadyUsed = false;

    void Awake()
    {
        // Iniciamos el Gestor Persistente.
        if (usePersistentState)
            myPersistentState = GetComponent<PersistentState>();
    }

    // Trigger al entrar en una zona...
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (alreadyUsed)
            return;

        // Si el objeto es el personaje.
        if (collider.tag.StartsWith("Character"))
        {
            // Destroy takes effect at the end of the frame, so this flag stops a second trigger
            // entry in the same frame from notifying again.
            alreadyUsed = true;
            NotifyQuestItemAction();

            if (usePersistentState)
                myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);

            Destroy(gameObject);
        }
    }

    #region DRAW GIZMOS

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "QuestNotifier");
    }

    #endregion

}
