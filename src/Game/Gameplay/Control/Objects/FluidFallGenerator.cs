/*
 * Spawns a falling fluid column under the scene container as a chain of head, interior and tail
 * prefab pieces, either at a steady rate or in timed bursts. Play resets the cycle state and can
 * prewarm the column with interior pieces. Update then advances cycleTime and picks an emission
 * path: constant emission when constantRate is positive, burst scheduling otherwise. Once
 * cycleTime passes duration, the cycle restarts or stops. Both paths share objectsCount,
 * currObjType and the rolling offsetZ, which InstantiateObject reads to choose the prefab and
 * depth, while pause and resume freeze Update and the child particle systems.
 */
using UnityEngine;

public class FluidFallGenerator : MonoBehaviour
{
    public GameObject headPrefab;
    public GameObject interiorPrefab;
    public GameObject tailPrefab;

    /// <summary>
    /// Handed to every spawned piece, and in Awake it turns on the two TopParticles children.
    /// </summary>
    public bool isForeground;
    public bool showDrops;
    public bool disableFluidChecker;
    /// <summary>
    /// Length of one cycle in seconds; with the default of 0 a cycle ends after its first frame.
    /// </summary>
    public float duration = 0;
    /// <summary>
    /// Pieces per second; any positive value selects constant emission and the bursts are ignored.
    /// </summary>
    public float constantRate = 0;
    public bool looping = true;
    public bool autoPlay = true;
    public float prewarmDistance;	// How much distance should "prewarm" the falls. Prewarming means spawning N bodies down to the specified distance.
    public bool isPlaying { get; private set; }

    private GeneratorBurst currentBurst;
    private GeneratorBurst nextBurst;

    private float cycleTime;
    private int objectsCount;
    /// <summary>
    /// Rolling depth shift that keeps consecutive pieces from sharing one z; it grows by 0.0001 per
    /// spawn and wraps to 0 after passing 0.01, roughly every hundred spawns.
    /// </summary>
    private float offsetZ;

    #region Burst Properties
    public GeneratorBurst[] bursts;

    /// <summary>
    /// One scheduled burst: when the cycle clock reaches time, it emits objects pieces, one every
    /// 1/rate seconds.
    /// </summary>
    [System.Serializable]
    public class GeneratorBurst
    {
        public float time;
        public float objects;
        public float rate;
    }
    #endregion

    #region Constant Rate Properties
    private float nextConstantTimer;
    private float constantLapse;
    #endregion

    #region Burst Rate Properties
    private bool isBurstActive;
    private int burstIndex;
    private float nextBurstObjTimer;
    private float burstObjLapse;
    #endregion

    #region ObjType enum
    private enum eObjType
    {
        HEAD = 0,
        BODY = 1,
        TAIL = 2
    }
    private eObjType currObjType;
    #endregion

    private bool isPaused;

    void Awake()
    {
        // Activate Top Particles
        if (isForeground)
        {
            // Expects children named TopParticles and TopParticles2 whenever isForeground is set.
            transform.Find("TopParticles").gameObject.SetActive(true);
            transform.Find("TopParticles2").gameObject.SetActive(true);
        }

        if (showDrops)
            transform.Find("BackDrops").gameObject.SetActive(true);
    }

    void Start()
    {
        // Example: a rate of 4 gives 0.25 s; at a rate of 0 the float division yields infinity,
        // and the value then goes unread because the constant path needs constantRate above 0.
        constantLapse = 1 / constantRate;

        isBurstActive = false;
        currObjType = eObjType.HEAD;
        offsetZ = 0;

        if(autoPlay)
            Invoke("Play", 0.1f);
    }

    void Update()
    {
        // Pausing is kept separate from isPlaying, so a pause leaves the cycle state intact;
        // nothing runs without a head prefab.
        if (!isPaused && isPlaying && headPrefab)
        {
            cycleTime += Time.deltaTime;

            // Activamos las ráfagas segun corresponda
            if (constantRate > 0)
                ManageConstantEmission();
            else
            {
                // nextBurst stays null after the last burst of a cycle has started, until
                // RestartCycle points it back at the first one.
                if (nextBurst != null && cycleTime >= nextBurst.time)
                    StartNextBurst();

                if (isBurstActive)
                    ManageCurrentBurst();
            }

            // Chequeamos final de ciclo
            if (cycleTime > duration)
            {
                // RestartCycle rewinds only the clock and the burst schedule, so a burst in
                // progress and the constant timer carry on across the boundary.
                if (looping)
                    RestartCycle();
                else
                    Stop();
            }
        }
    }

    public void Play()
    {
        // Inicializamos estados
        cycleTime = 0;
        // Seeding the timer with a full lapse makes the first constant emission happen on the
        // first Update after Play.
        nextConstantTimer = constantLapse;
        burstIndex = 0;

        if (bursts.Length > 0)
            nextBurst = bursts[0];

        currObjType = eObjType.HEAD;
        objectsCount = 0;

        isPlaying = true;

        // Prewarm raises objectsCount, so in constant mode the first emitted piece is then a body
        // rather than a head; burst mode resets the count at each burst.
        if (prewarmDistance > 0)
            Prewarm();
    }

    public void Stop()
    {
        isBurstActive = false;
        isPlaying = false;
    }

    private void RestartCycle()
    {
        cycleTime = 0;
        burstIndex = 0;

        if (bursts.Length > 0)
            nextBurst = bursts[0];
    }

    /* ATTENTION: OBJECTS COUNT IS THE TOTAL FALLS CREATED IN THE CONSTANT RATE CASE! */
    private void ManageConstantEmission()
    {
        nextConstantTimer += Time.deltaTime;
        if (nextConstantTimer >= constantLapse)
        {
            // Resetting to 0 instead of subtracting the lapse drops leftover time, so the real
            // interval is the lapse rounded up to whole frames.
            nextConstantTimer = 0;

            // Constant emission never produces a tail: the first piece is a head and every later
            // one is a body.
            if (objectsCount == 0)
                currObjType = eObjType.HEAD;
            else
                currObjType = eObjType.BODY;

            // Instanciamos el objeto
            InstantiateObject();

            objectsCount++;
        }
    }

    private void StartNextBurst()
    {
        currentBurst = nextBurst;
        objectsCount = 0;
        burstObjLapse = 1 / currentBurst.rate;
        // Starting at a full lapse spawns the head in the same Update, because ManageCurrentBurst
        // runs right after StartNextBurst. Example: a rate of 10 gives 0.1 s between pieces.
        nextBurstObjTimer = burstObjLapse;
        isBurstActive = true;
        // From here burstIndex points at the burst after the current one.
        burstIndex++;

        // Activamos la siguiente ráfaga
        if (burstIndex >= bursts.Length)
            nextBurst = null;
        else
            nextBurst = bursts[burstIndex];
    }

    private void ManageCurrentBurst()
    {
        nextBurstObjTimer += Time.deltaTime;
        if (nextBurstObjTimer >= burstObjLapse)
        {
            // The float objects is compared with the int count. Example: with objects 4, counts 0
            // to 3 give head, body, body, tail, and the burst ends when the count reaches 4; with
            // objects 1 the single piece is a head.
            nextBurstObjTimer = 0;

            // Activamos el objeto y lo inicializamos
            if (objectsCount == 0)
                currObjType = eObjType.HEAD;
            else if (objectsCount == currentBurst.objects - 1)
                currObjType = eObjType.TAIL;
            else
                currObjType = eObjType.BODY;

            // Instanciamos el objeto
            InstantiateObject();

            // Desactivamos el generador si corresponde
            objectsCount++;
            if (objectsCount >= currentBurst.objects)
                isBurstActive = false;
        }
    }

    private void InstantiateObject()
    {
        GameObject fluid;
        Vector3 spawnPos = transform.position;
        // Every piece type takes its depth from the head prefab's local z plus offsetZ; x and y
        // come from the generator.
        spawnPos.z = headPrefab.transform.localPosition.z + offsetZ;

        switch (currObjType)
        {
            case eObjType.HEAD:
                fluid = (GameObject)Instantiate(headPrefab, spawnPos, headPrefab.transform.rotation, SceneContainer.instance.transform);
                break;
            case eObjType.BODY:
                fluid = (GameObject)Instantiate(interiorPrefab, spawnPos, interiorPrefab.transform.rotation, SceneContainer.instance.transform);
                break;
            // Only TAIL reaches this branch.
            default:
                fluid = (GameObject)Instantiate(tailPrefab, spawnPos, tailPrefab.transform.rotation, SceneContainer.instance.transform);
                break;
        }

        // Each piece copies the generator's foreground and fluid-checker flags.
        BaseFluidFallObject f = fluid.GetComponent<BaseFluidFallObject>();

        f.isForeground = isForeground;
        f.disableFluidChecker = disableFluidChecker;

        offsetZ += 0.0001f;
        if (offsetZ > 0.01f)
            offsetZ = 0;
    }

    /// <summary>
    /// Fills the column at once with interior pieces spaced 0.63 apart downward, starting 0.2 above
    /// the generator and continuing while the offset is below prewarmDistance. Example:
    /// prewarmDistance 1 places pieces at offsets -0.2 and 0.43, then stops at 1.06.
    /// </summary>
    private void Prewarm()
    {
        float dist = -0.2f;	// Initial offset, so they actually spawn at their origin
        currObjType = eObjType.BODY;

        while (dist < prewarmDistance)
        {
			Vector3 spawnPos = transform.position;
			// Prewarmed pieces subtract offsetZ, whereas emitted pieces add it.
			spawnPos.z = headPrefab.transform.localPosition.z - offsetZ;
            spawnPos.y -= dist;
			BaseFluidFallObject f = ((GameObject)Instantiate(interiorPrefab, spawnPos, interiorPrefab.transform.rotation, SceneContainer.instance.transform)).GetComponent<BaseFluidFallObject>();

            f.isForeground = isForeground;
            // Prewarmed pieces are made ACTIVE at once, while emitted pieces keep the prefab's
            // state.
            f.currentState = Enemy.eState.ACTIVE;
            f.disableFluidChecker = disableFluidChecker;

            offsetZ += 0.0001f;
            if (offsetZ > 0.01f)
                offsetZ = 0;

            dist += 0.63f;
            objectsCount++;
        }
    }

    #region Eventos
    void OnPauseGame()
    {
        // Update checks this flag, so the timers stop during a pause; the child particle systems
        // pause as well, and any missing child is skipped.
        isPaused = true;

        Transform t = transform.Find("TopParticles");
        if (t)
            t.GetComponent<ParticleSystem>().Pause();

        t = transform.Find("TopParticles2");
        if (t)
            t.GetComponent<ParticleSystem>().Pause();

        t = transform.Find("BackDrops");
        if (t)
            t.GetComponent<ParticleSystem>().Pause();
    }

    void OnResumeGame()
    {
        isPaused = false;

        Transform t = transform.Find("TopParticles");
        if (t)
            t.GetComponent<ParticleSystem>().Play();

        t = transform.Find("TopParticles2");
        if (t)
            t.GetComponent<ParticleSystem>().Play();

        t = transform.Find("BackDrops");
        if (t)
            t.GetComponent<ParticleSystem>().Play();
    }

    void OnDrawGizmos()
    {
        // For a GameObject, ToString gives its name followed by the type, so the prefix checks
        // below match on the prefab name.
        string spriteName = headPrefab.ToString();

        // Shows how far prewarming reaches, as a line straight down from the generator.
        if (prewarmDistance > 0)
            Gizmos.DrawLine(transform.position, new Vector3(transform.position.x, transform.position.y - prewarmDistance, transform.position.z));

        if (spriteName.StartsWith("LavaFall"))
            Gizmos.DrawIcon(transform.position, "LavaFall.png", true);
        else if (spriteName.StartsWith("AcidFall"))
            Gizmos.DrawIcon(transform.position, "AcidFall.png", true);
        else if (spriteName.StartsWith("WaterFall"))
            Gizmos.DrawIcon(transform.position, "WaterFall.png", true);
        else
            Gizmos.DrawIcon(transform.position, "BaseGizmo.png", true);
    }
    #endregion
}
