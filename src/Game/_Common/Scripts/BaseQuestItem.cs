using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for quest items. Update runs a small state machine: ACTIVE, CARRYING, ENTERING_RECYCLER,
/// SET_TO_DESTROY, DESTROYED. Items that touch lava are killed, and collection or destruction is
/// written to PersistentState.
/// </summary>
public class BaseQuestItem : MonoBehaviour
{
    public bool hideInRadar = false;
    public AudioClip deliverSound;

    private MoveableObject moveableObject;
    private FluidCheckerObject fluidChecker;
    protected PersistentState myPersistentState;

    public Global.eItemState currentState { get; private set; }
    private Vector3 positionDampVelocity;
    private Vector3 checkpointPosition;

    public ParticleSystem trailParticles;
    public ParticleSystem smokeTrail;

    public float flashPeriod = 1.5f;
    public Renderer myRenderer;
    public bool showFlashFX = false;
    private bool flashActive = false;
    private float flashAmount = 0;

    private bool isCarrying = false;

    private Global.BasicRigidbodyBackup rigidbodyBackup;
    protected bool isPaused = false;

    protected float setToDestroyTimer;

    // Se dejará visible el icono de esta misión mientras se transporta a otro mapa, 
    // permitiendo a la cápsula Recolectora mantener visible los items que lleven para poder entregarlos.
    [HideInInspector] public int mapZoneID;

    protected virtual void Awake()
    {
        moveableObject = GetComponent<MoveableObject>();
        // FluidCheckerObject is required, because Update and the carry handlers use it without a
        // null check.
        fluidChecker = GetComponent<FluidCheckerObject>();
        myPersistentState = GetComponent<PersistentState>();

        currentState = Global.eItemState.ACTIVE;
        // The object is destroyed about 0.1 s after entering SET_TO_DESTROY.
        // ManageSetToDestroyState counts this down, and the following Update destroys it.
        setToDestroyTimer = 0.1f;
    }

    // Start is called before the first frame update
    void Start()
    {
        // The first flash comes at 0.5 s, then one every flashPeriod seconds. StartFlashFX skips a
        // flash while the item is carried.
        if (showFlashFX)
            InvokeRepeating("StartFlashFX", 0.5f, flashPeriod);

        // Without a PersistentState the item is never removed when the map loads.
        if (myPersistentState) 
            SetupPersistentState();
    }

    // Update is called once per frame
    void Update()
    {
        // While paused, both the state machine and the lava check below are frozen.
        if (isPaused)
            return;

        switch (currentState)
        {
            case Global.eItemState.ENTERING_RECYCLER:
                ManageEnteringRecyclerState();
                break;
            case Global.eItemState.SET_TO_DESTROY:
                ManageSetToDestroyState();
                break;
            case Global.eItemState.DESTROYED:
                Destroy(gameObject);
                break;
            case Global.eItemState.ACTIVE:
                break;
        }

        // Control del objetos que caen al lava.
        if (fluidChecker.enabled && (fluidChecker.fluidProperties.fluidType == TileMapManager.eFluidType.LAVA))
            StartObjectDeath();
    }

    void LateUpdate()
    {
        if (flashActive)
        {
            // Renderer.material gives this object its own material instance, so the flash does not
            // change other renderers.
            myRenderer.material.SetFloat("_FlashAmount", flashAmount);

            // The flash fades at 3 units per second, so starting from 0.65 it lasts about 0.22 s.
            flashAmount -= Time.deltaTime * 3f;

            if (flashAmount < 0)
            {
                flashAmount = 0;
                flashActive = false;
            }
        }
    }

    private void StartFlashFX()
    {
        if (isCarrying)
            return;

        flashAmount = 0.65f;
        flashActive = true;
    }

    protected void ManageEnteringRecyclerState()
    {
        // The item is pulled toward the recycler centre with a 0.2 s smooth time. Within 0.02
        // units it counts as arrived.
        transform.position = Vector3.SmoothDamp(transform.position, checkpointPosition, ref positionDampVelocity, 0.2f);

        // Si ha llegado al centro del recolector.
        if ((transform.position - checkpointPosition).magnitude < 0.02f)
        {
            // This must run before SetItemToDestroy, which moves the item to (-100, -100).
            // Otherwise the FX and sound would play there.
            SetItemCollected();
            SetItemToDestroy();
        }
    }

    protected virtual void ManageSetToDestroyState()
    {
        setToDestroyTimer -= Time.deltaTime;

        // Once the timer goes negative the state becomes DESTROYED, and the next Update calls
        // Destroy.
        if (setToDestroyTimer < 0)
            SetItemState(Global.eItemState.DESTROYED);
    }

    private void SetupPersistentState()
    {
        // Leemos el estado que tiene guardado el gestor persistente.
        myPersistentState.UpdatePersistentState();

        // Comprobamos el estado que indica el GestorPersistente.
        if (myPersistentState.stateValue == Global.eItemState.COLLECTED || myPersistentState.stateValue == Global.eItemState.DESTROYED)
        {
            // The item was already collected or destroyed on an earlier visit. It is removed from
            // the level list and destroyed at once, with no reward or events.
            GameState.instance.levelManager.NotifyQuestItemRemoved(gameObject);
            SetItemState(Global.eItemState.DESTROYED);

            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The reward is read before NotifyQuestActions can raise the trash count. The first item
    /// therefore pays 300 and the next one 400.
    /// </summary>
    protected virtual void SetItemCollected()
    {
        // SpawnFX.
        var fxPosition = transform.position;
        fxPosition.z = -0.1f;
        FXManager.SpawnFX(FXManager.eFXType.STAR_20_MEDIUM, fxPosition);

        if (deliverSound != null)
            SoundManager.instance.PlaySoundAtPosition(deliverSound, transform.position, mapZoneID);

        // Obtenemos los puntos de recompensa para el item.
        int rewardCredits = QuestsManager.instance.GetNextIncrementalItemReward();

        // Creamos el texto en pantalla...
        FXManager.SpawnTextUP(rewardCredits.ToString(), transform.position, Color.white, 2.0f);

        // Damos las monedas al gestor de jugadores.
        PlayersManager.instance.SendCredit(rewardCredits);

        // Lanzamos GameEvents OnQuestItemAction... ("TRASH_ITEM")/or other tag... Session mode...
        NotifyQuestActions(Global.eItemState.COLLECTED);

        // The item is taken out of the level manager's list before the scene event, so the handler
        // runs with it already removed.
        GameState.instance.levelManager.NotifyQuestItemRemoved(gameObject);
        GameState.instance.levelManager.sceneControl.OnSceneEvent("QUEST_ITEM_COLLECTED", gameObject.name);

        // Storing COLLECTED makes SetupPersistentState remove the item the next time the map
        // loads.
        if (myPersistentState)
            myPersistentState.SetPersistentState(Global.eItemState.COLLECTED);
    }

    protected void SetItemToDestroy()
    {
        SetItemState(Global.eItemState.SET_TO_DESTROY);

        if (smokeTrail)
        {
            smokeTrail.Stop();
            // Reparenting keeps the trail from being destroyed with this object, so the particles
            // already emitted can finish.
            smokeTrail.transform.parent = SceneContainer.instance.transform;
        }

        // Movemos fuera de la escena para que no se vean las sombras. 
        transform.position = new Vector3(-100, -100, 0);
    }

    protected void SetItemState(Global.eItemState state)
    {
        currentState = state;
    }

    private void OnStartCarrying()
    {
        isCarrying = true;
        SetItemState(Global.eItemState.CARRYING);
        // With the checker disabled, Update's lava test cannot kill an item while it is carried.
        fluidChecker.enabled = false;
    }

    private void OnStopCarrying()
    {
        isCarrying = false;
        SetItemState(Global.eItemState.ACTIVE);
        fluidChecker.enabled = true;

        // Restauramos el estado del rigidbody para que no se caiga con una fuerza que no es de uso.
        fluidChecker.RestoreRigidbodyValues();

        // Actualizamos la referencia del rigidbody...
        if (moveableObject != null)
            moveableObject.UpdateRigidbodyReference();
    }

    private void StartItemEnterRecyclingPoint()
    {
        // Setting the state first makes OnTriggerEnter2D and StartObjectDeath ignore the item from
        // this point on.
        SetItemState(Global.eItemState.ENTERING_RECYCLER);

        // Quitamos el rigidbody...
        Destroy(GetComponent<Rigidbody2D>());

        // Animación del radio del recolector.
        if (trailParticles)
            trailParticles.Play();

        // Desactivamos los colliders.
        StartCoroutine("DisableItemCollidersDelayed");
    }


    // Operación diferida porque al destruir el Rigidbody no se actualiza inmediatamente la variable de bundle.
    IEnumerator DisableItemCollidersDelayed()
    {
        yield return new WaitForEndOfFrame();

        DisableAllItemColliders();
    }

    protected void DisableAllItemColliders()
    {
        var allColliders = GetComponentsInChildren<Collider2D>();

        foreach (Collider2D c in allColliders)
            c.enabled = false;
    }

    /// <summary>
    /// Lava death for plain items, with no explosion. The state guard turns any second call into a
    /// no-op.
    /// </summary>
    protected virtual void StartObjectDeath()
    {
        // Comprobamos si ya ha sido eliminado por un proceso anterior...
        if (currentState != Global.eItemState.ACTIVE)
            return;

        // Desactivamos los colliders.
        DisableAllItemColliders();

        // Lanzamos GameEvents OnQuestItemAction...
        // Session mode...
        NotifyQuestActions(Global.eItemState.DESTROYED);

        // Eliminamos elQuestItem de la lista del LevelManager y informamos a SceneControl.
        GameState.instance.levelManager.NotifyQuestItemRemoved(gameObject);

        // EVENTO - METEORO DESTRUÍDO...
        GameState.instance.levelManager.sceneControl.OnSceneEvent("QUEST_ITEM_DESTROYED", "");

        // Guardamos el estado del objeto en el GestorPersistente.
        if (myPersistentState)
            myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);

        // Lanzamos la destrucción del objeto
        SetItemToDestroy();
    }

    /// <summary>
    /// The default NONE leaves each notifier's actionState as it is configured.
    /// </summary>
    protected void NotifyQuestActions(Global.eItemState action = Global.eItemState.NONE)
    {
        // En el caso de que el Explo Mission Item este dentro de una cápsula, sólo puede tener un Notifier...
        // En el caso normal, compruebo los misión notificadores del objeto.
        var notifiers = GetComponents<QuestNotifier>();

        foreach (QuestNotifier c in notifiers)
            c.NotifyQuestItemAction(action);
    }

    /// <summary>
    /// The body is frozen by making it kinematic with zero velocity after saving its values. The
    /// isPaused guard stops a second pause from overwriting the backup with zeros.
    /// </summary>
    private void OnPauseGame()
    {
        if (isPaused)
            return;

        isPaused = true;

        var myRigidbody = GetComponent<Rigidbody2D>();
        if (myRigidbody != null)
        {
            rigidbodyBackup.isKinematic = myRigidbody.isKinematic;
            rigidbodyBackup.velocity = myRigidbody.velocity;
            rigidbodyBackup.angularVelocity = myRigidbody.angularVelocity;

            myRigidbody.isKinematic = true;
            myRigidbody.velocity = Vector2.zero;
            myRigidbody.angularVelocity = 0f;
        }
    }

    /// <summary>
    /// If the Rigidbody2D was removed on entering a recycler, only the flag is reset.
    /// </summary>
    private void OnResumeGame()
    {
        if (!isPaused)
            return;

        isPaused = false;

        var myRigidbody = GetComponent<Rigidbody2D>();
        if (myRigidbody != null)
        {
            myRigidbody.isKinematic = rigidbodyBackup.isKinematic;
            myRigidbody.velocity = rigidbodyBackup.velocity;
            myRigidbody.angularVelocity = rigidbodyBackup.angularVelocity;
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Only ACTIVE items can enter a recycler. A carried item is CARRYING and is ignored.
        if (currentState != Global.eItemState.ACTIVE)
            return;

        if (collider.gameObject.tag == "Recycler")
        {
            // The target is captured before the state change, and ManageEnteringRecyclerState then
            // pulls the item to it.
            checkpointPosition = collider.transform.position;

            // SI EL COLLIDER ES EL RECRUTADOR...
            StartItemEnterRecyclingPoint();

            // SendMessage defaults to requiring a receiver, so Unity logs an error if the recycler
            // has no OnQuestItemEnter.
            collider.SendMessage("OnQuestItemEnter");
        }
    }
}
