/*
 * Fires a single QuestsManager event when anything whose tag starts with Character touches this
 * object, by trigger or by solid collision. The alreadyUsed flag lets only the first contact
 * through, and when usePersistentState is set it also records DESTROYED on the PersistentState
 * component fetched in Awake.
 */
using UnityEngine;

public class EventNotifier : MonoBehaviour
{
    public QuestsManager.eEventID eventID;
    public bool usePersistentState = false;

    private PersistentState myPersistentState;
    private bool alreadyUsed = false;

    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        // Componente del persistente.
        if (usePersistentState)
            myPersistentState = GetComponent<PersistentState>();
    }

    private void NotifyEvent()
    {
        QuestsManager.instance.NotifyEvent(eventID);
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (alreadyUsed)
            return;

        // Si el objeto es el personaje.
        if (collider.tag.StartsWith("Character"))
        {
            // Set before notifying so later contacts are ignored; QuestsManager.NotifyEvent also
            // drops repeats of an event already marked.
            alreadyUsed = true;
            NotifyEvent();

            if (usePersistentState)
                myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (alreadyUsed)
            return;

        // Si el objeto es el personaje.
        if (collision.collider.tag.StartsWith("Character"))
        {
            alreadyUsed = true;
            NotifyEvent();

            if (usePersistentState)
                myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);
        }
    }

    #region DRAW GIZMOS

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "Event");
    }

    #endregion

}
