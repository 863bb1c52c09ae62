/*
 * Spawns a prefab repeatedly under the scene container through a timer-driven state machine that
 * Update advances. StartWave waits startDelay, then the spawning state emits one object every
 * spawnDelay and steps the position by spawnOffset. This stops after numberOfObjects spawns unless
 * constantRate keeps it going. Spawned children report deaths through OnChildDead, and once
 * numberOfObjects have died a wave generator cools down for respawnTime and starts again;
 * otherwise it finishes. Activator events start and stop waves, and subclasses override
 * InstantiateObject to configure each spawned enemy.
 */
using UnityEngine;

public class Generator : MonoBehaviour
{
    /// <summary>
    /// NONE and FINISHED do nothing in Update.
    /// </summary>
    private enum eGeneratorState {NONE = 0, STARTING = 1, SPAWNING = 2, COOLDOWN = 3, FINISHED = 4};
    eGeneratorState currentState;
    
    public GameObject objPrefab;
    public float respawnTime;
	public int numberOfObjects;
    public bool autoActivate;
    public bool constantRate;
    public Vector2 spawnOffset;
    public bool isWave;
    public float spawnDelay = 0.5f;
    public float startDelay = 0.1f;
    /// <summary>
    /// Copied by the subclasses into each spawned enemy.
    /// </summary>
    [HideInInspector] public int mapZoneID;

    private int objectsCount;
    private int deadChildrenCount;
    /// <summary>
    /// Reset to the generator position at each wave start and moved by spawnOffset after each
    /// spawn; subclasses spawn from it.
    /// </summary>
    protected Vector3 spawnPosition;
    /// <summary>
    /// Stops StartWave from restarting a running wave. It is true before the first wave and after
    /// StopWave, and false from StartWave until a cooldown ends.
    /// </summary>
    private bool readyForWave;
    private bool isPaused;

    private float currentStepTimer;

    void Awake()
    {
        currentState = eGeneratorState.NONE;
        readyForWave = true;
    }

    void Start()
    {
        if (autoActivate)
            StartWave();
    }

    void Update()
    {
        if(!isPaused)
        {
            switch(currentState)
            {
                case eGeneratorState.STARTING:
                    currentStepTimer -= Time.deltaTime;

                    // The timer is left at or below zero here, so on the next frame the SPAWNING
                    // case spawns the first object at once.
                    if (currentStepTimer <= 0)
                        currentState = eGeneratorState.SPAWNING;

                    break;
                case eGeneratorState.SPAWNING:
                    currentStepTimer -= Time.deltaTime;

                    if(currentStepTimer <= 0)
                    {
                        SpawnObjects();
                        // Example: numberOfObjects 3 and spawnDelay 0.5 spawn at about 0, 0.5 and
                        // 1.0 s after the start delay, and the tick at 1.5 s moves to FINISHED.
                        currentStepTimer = spawnDelay;
                    }
					
                    break;
                case eGeneratorState.COOLDOWN:
                    currentStepTimer -= Time.deltaTime;

                    if (currentStepTimer <= 0)
                    {
                        // readyForWave must be set first, or StartWave would return without
                        // restarting.
                        readyForWave = true;
                        StartWave();
                    }
					
                    break;
                default:
                    break;
            }
        }
    }

    public virtual void StartWave()
    {
        if (!readyForWave)
            return;

        readyForWave = false;
        spawnPosition = transform.position;
        objectsCount = 0;
        deadChildrenCount = 0;
        currentStepTimer = startDelay;
        currentState = eGeneratorState.STARTING;
    }

    public void StopWave()
    {
        // Spawned objects stay in place; setting readyForWave lets a later ON event start a new
        // wave.
        currentState = eGeneratorState.FINISHED;
        readyForWave = true;
    }

    private void SpawnObjects()
    {
        // Without a prefab the position and count still advance, so the wave runs its course with
        // nothing spawned.
        if(objectsCount < numberOfObjects || constantRate)
        {
            if(objPrefab)
                InstantiateObject();

            // Example: offset (1, 0) starting from x 10 spawns at 10, 11 and 12.
            spawnPosition.x += spawnOffset.x;
            spawnPosition.y += spawnOffset.y;
            objectsCount++;
        }
        else
            currentState = eGeneratorState.FINISHED;
    }

    protected virtual void InstantiateObject()
    {
        GameObject newGameObj = (GameObject)Instantiate(objPrefab, spawnPosition, objPrefab.transform.rotation);
        newGameObj.transform.parent = SceneContainer.instance.transform;
    }

    #region Eventos
    private void OnActivatorEvent(Global.eItemState action)
    {
        switch(action)
        {
            case Global.eItemState.ON:
                StartWave();
                break;
            case Global.eItemState.OFF:
                StopWave();
                break;
            default:
                break;
        }
    }

    protected void OnChildDead()
    {
        deadChildrenCount++;

        // Deaths are counted against numberOfObjects, not against how many objects were actually
        // spawned.
        if(deadChildrenCount >= numberOfObjects)
        {
            // StopWave sets readyForWave, which sends a stopped generator to FINISHED here instead
            // of COOLDOWN.
            if(isWave && !readyForWave)   // apagado (StopWave) no vuelve a empezar
            {
                currentStepTimer = respawnTime;
                currentState = eGeneratorState.COOLDOWN;
            }
            else
                currentState = eGeneratorState.FINISHED;
        }
    }

    void OnPauseGame()
    {
        isPaused = true;
    }

    void OnResumeGame()
    {
        isPaused = false;
    }

    protected virtual void OnDrawGizmos()
    {
        string spriteName = "";
        if (objPrefab != null)
        {
            spriteName = objPrefab.name;
        }
        else
        {
            // Logged on every gizmo draw while the prefab is unset; the empty name then falls
            // through to the base icon.
            Debug.LogWarning("** GENERADOR SIN PREFAB ASIGNADO! **");
        }

        // Floater and Dragon prefabs use their own name as the icon file, while the others map to
        // fixed icons; AC_Supply_Drone names do not match the AC_Drone prefix.
        if (spriteName.StartsWith("Floater"))
            Gizmos.DrawIcon(transform.position, spriteName + ".png", true);
        else if (spriteName.StartsWith("Dragon"))
            Gizmos.DrawIcon(transform.position, spriteName + ".png", true);
        else if (spriteName.StartsWith("Skully"))
            Gizmos.DrawIcon(transform.position, "SkullyGizmo.png", true);
        else if (spriteName.StartsWith("Spinner"))
            Gizmos.DrawIcon(transform.position, "Spinner.png", true);
        else if (spriteName.StartsWith("RhinoFrog"))
            Gizmos.DrawIcon(transform.position, "RhinoFrog.png", true);
        else if (spriteName.StartsWith("JellySquid"))
            Gizmos.DrawIcon(transform.position, "JellySquid.png", true);
		else if (spriteName.StartsWith("AC_Container"))
            Gizmos.DrawIcon(transform.position, "ACContainer.png", true);
        else if (spriteName.StartsWith("AC_Drone"))
            Gizmos.DrawIcon(transform.position, "ACDrone.png", true);
        else if (spriteName.StartsWith("AC_Supply_Drone"))
            Gizmos.DrawIcon(transform.position, "ACSupplyDrone.png", true);
        else if (spriteName.StartsWith("AC_Tank"))
            Gizmos.DrawIcon(transform.position, "ACTank.png", true);
        else
            Gizmos.DrawIcon(transform.position, "BaseGizmo.png", true);
    }
    #endregion
}
