/*
 * Drives a 2D non-player character in Unity. Each frame, while the state is ACTIVE and the game is
 * not paused, Update runs a handler chosen by currentBehaviour, and that handler sets
 * currentAction, lookDirection and currentStepTimer. FixedUpdate turns those values into
 * horizontal rigidbody velocity, and SetCurrentAnimation plays the matching sprite animation,
 * sounds and left/right flip. In AI_MODE the character steps through a list of actions handed in
 * by SetAIActionsList or SetCurrentAIAction, moving on when a timer runs out or a dialog reports
 * it has finished. SetCurrentBehaviour runs Start first if needed, so startPosition is captured
 * before any behaviour uses it.
 */
using UnityEngine;


public class Npc : MonoBehaviour {


    //---- ESTADO DEL NPC  ----------------------------------------

    public enum eState {

        NONE,
        /// <summary>
        /// Only this state makes Update run the AI and animation. Nothing in this class sets it, so
        /// it has to be set from outside or in the inspector.
        /// </summary>
        ACTIVE,
        DEAD
    }

    //---- COMPORTAMIENTO BASICO DEL NPC ----------------------------------------

    // Ojo, si se cambia orden de estos valores, hay que cambiar la lista de estados en el "NPCActionsEditor"


    public enum eNPCBehaviour {

        IDLE_WALK,  // Se mueve arriba y abajo continuamente
        WAITING,    // Espera a que llegue el personaje, y cuando lo veas te mira
        LOCKED,     // Se mueve arriba y abajo entre los limites de sus puertas
        AI_MODE     // Secuencia de acciones prefijadas
    }


    public eState currentState = eState.NONE;
    public eNPCBehaviour currentBehaviour = eNPCBehaviour.IDLE_WALK;

    /// <summary>
    /// The action being performed. FixedUpdate reads it for velocity and SetCurrentAnimation reads
    /// it for the clip, and the behaviour handlers and StartAIAction change it.
    /// </summary>
    [HideInInspector] public AINode.eActionType currentAction = AINode.eActionType.NONE;
    /// <summary>
    /// Action and direction as of the last animation change. They are compared each frame so that
    /// an animation is only restarted when one of them differs.
    /// </summary>
    protected AINode.eActionType lastAction;
    /// <summary>
    /// Tag of the current AI action, used as the emoticon name, the sound name or the sounds on/off
    /// switch.
    /// </summary>
    protected string currentActionTag;

    /// <summary>
    /// Private copy of the action sequence for AI_MODE. It is null until a list or single action is
    /// given, and until then ManageAIMode does nothing.
    /// </summary>
    AINode.AIActionData[] aiActions;
    /// <summary>
    /// Index into aiActions of the action in progress; it is reset to 0 whenever a new list or
    /// single action is set.
    /// </summary>
    int currAIActionIndex = 0;

    // ANIMACIONES
    public tk2dSpriteAnimator myBodyAnim;   // Personaje principal (cara y cuerpo estático)
    public Renderer myBodyRenderer;                // para ocultar el cuerpo con el comando Hide

    /// <summary>
    /// Found in Awake from a child named Emoticon. It stays null when there is no such child, and
    /// SetEmoticon then does nothing.
    /// </summary>
    tk2dSprite emoticonSpr;
    Renderer myEmoticonRenderer;                   // idem

    // COMPONENTES
	public Rigidbody2D myRigidbody;
    public Collider2D myInteractTrigger;
	public ObstacleChecker myObstacleChecker;
    public AudioSource myAudioSource;
    protected Vector3 startPosition;		// Donde has empezado (posición relativa)
    [HideInInspector] public int mapZoneID = -1;
    public bool soundsEnabled = true;                   // Si están habilitadas las animaciones con sonido (para múrciélagos chillones, por ejemplo)
	public AudioClip soundAngry;
	public AudioClip soundJumping;
	public AudioClip soundRunning;
    public AudioClip soundScream;


    protected bool isPaused = false;
    /// <summary>
    /// Filled by OnPauseGame and read back by OnResumeGame to restore the body's kinematic flag and
    /// velocity.
    /// </summary>
    Global.BasicRigidbodyBackup rigidbodyBackup;
    /// <summary>
    /// Set by OnDialogFinished and cleared when a wait-for-dialog step starts or is consumed, so a
    /// dialog that finished earlier does not skip a later wait.
    /// </summary>
    bool dialogFinished;

    /// <summary>
    /// Tuning values: speed and runSpeed set horizontal velocity, maxDistance limits idle wandering
    /// from the start point, lockedDistance gives the turn points in LOCKED mode, and a random walk
    /// lasts between walkMinTime and walkMaxTime seconds.
    /// </summary>
    [System.Serializable]
    public class NPCMovementModifiers {

        public float speed;
        public float runSpeed;
        public float maxDistance;
        public float lockedDistance;
        public float walkMinTime = 1.0f;
        public float walkMaxTime = 3.5f;
    }

    public NPCMovementModifiers movementMods;
    [HideInInspector] public Global.eDirection lookDirection;
    protected Global.eDirection lastLookDirection;

    public GameObject targetCharacter;


    /// <summary>
    /// Seconds left in the current step. It decides when an idle walk or stand ends, when a LOCKED
    /// stand ends, how often WAITING turns, and when a timed AI action ends.
    /// </summary>
    float currentStepTimer;
    /// <summary>
    /// Velocity written to the rigidbody on each physics step. Its x persists between steps, so
    /// actions that do not set it keep the previous horizontal speed.
    /// </summary>
    Vector2 appliedVelocity;
    

    /// <summary>
    /// Guards Start so that it runs once, whether Unity calls it or SetCurrentBehaviour calls it
    /// early.
    /// </summary>
    protected bool started = false;
    //---- FUNCIONES ----------------------------------------------------------------

    void Awake()
    {
        // transform.Find only searches direct children, so the emoticon must be an immediate
        // child; it starts hidden.
        Transform t = transform.Find("Emoticon");
        if(t != null) {

            emoticonSpr = t.GetComponent<tk2dSprite>();
            myEmoticonRenderer = t.GetComponent<Renderer>();
            myEmoticonRenderer.enabled = false;
        }


        appliedVelocity = Vector2.zero;
        lastAction = AINode.eActionType.NONE;
        // Characters face right until a behaviour says otherwise. A lastLookDirection of NONE
        // makes the first SetCurrentAnimation call play an animation.
        lookDirection = Global.eDirection.RIGHT;
        lastLookDirection = Global.eDirection.NONE;
    }

    protected virtual void Start()
    {
        if (started)
        {
            return;
        }

        // The flag is set before SetCurrentBehaviour runs, because that method calls Start
        // whenever the flag is false and would otherwise recurse.
        started = true;
        startPosition = transform.position;

        // Without an assigned target, the first player character is used for facing in WAITING
        // mode and when a conversation starts.
        if(targetCharacter == null) {
            targetCharacter = PlayersManager.instance.character1.gameObject;
        }

        // Applies the behaviour chosen in the inspector, which also sets the layer, the z position
        // and the interaction trigger.
        SetCurrentBehaviour(currentBehaviour);
    }

    void Update() {

        if (isPaused)
        {
            return;
        }
        // NONE and DEAD leave the character without AI or animation updates, but FixedUpdate still
        // applies velocity.
        switch (currentState)
        {
            case eState.ACTIVE: ManageAI(); SetCurrentAnimation(); break;
        }
    }

    void FixedUpdate()
    {
        if (isPaused)
        {
            return;
        }

        // Vertical velocity is taken from physics so gravity and falls continue; only the x
        // component is chosen here.
        appliedVelocity.y = myRigidbody.velocity.y;

        switch (currentAction)
        {
            case AINode.eActionType.WALK:

                // For example, a speed of 2 facing LEFT gives x = -2. Any direction other than
                // LEFT, including BACK, moves right.
                appliedVelocity.x = (lookDirection == Global.eDirection.LEFT) ? -movementMods.speed : movementMods.speed;
                break;

            case AINode.eActionType.RUN:
            case AINode.eActionType.CRAZY_RUN:

                appliedVelocity.x = (lookDirection == Global.eDirection.LEFT) ? -movementMods.runSpeed : movementMods.runSpeed;
                break;

            case AINode.eActionType.STAND:
            case AINode.eActionType.ANGRY:
            case AINode.eActionType.CRAZY_STAND:
            case AINode.eActionType.ANGRY_HAMMER:

                appliedVelocity.x = 0;
                break;

            // Jumps and the sounds switch leave x as it was on the previous step, and so do
            // actions not listed here.
            case AINode.eActionType.JUMP:
                break;

            case AINode.eActionType.SOUNDS_ENABLED:
                break;

        }

        myRigidbody.velocity = appliedVelocity;
    }

    




    //--------------------------------------------------------------------
    //  ACTUALIZA EL ESTADO DEL NPC SEGÚN SU MOVIMIENTO ACTUAL
    //--------------------------------------------------------------------

    protected virtual void ManageAI()
    {
        // The timer only counts down while it is positive, so it stops at or just below zero, and
        // each handler tests for <= 0.
        if(currentStepTimer > 0.0f) {

            currentStepTimer -= Time.deltaTime;
        }
        
        switch(currentBehaviour) {

            case eNPCBehaviour.IDLE_WALK: ManageIdleAI();  break;      // Siempre se mueve por su cuenta
            case eNPCBehaviour.LOCKED: ManageLockedAI(); break;       // Se mueve arriba y abajo entre los límites de sus puertas
            case eNPCBehaviour.WAITING: ManageWaitingAI(); break;
            case eNPCBehaviour.AI_MODE: ManageAIMode(); break;
        }
        
    }


    void ManageIdleAI()
    {
        switch(currentAction) {

            // A finished stand starts a random walk, and a walk turns back into a stand when its
            // timer ends or it reaches a limit, so idle mode alternates between the two.
            case AINode.eActionType.STAND:

                if(currentStepTimer <= 0.0f) {

                    StartRandomWalk();
                }
                break;

            case AINode.eActionType.WALK:

                if(currentStepTimer <= 0.0f) {

                    StartRandomStand();
                }
                else
                {

                    if (lookDirection == Global.eDirection.LEFT)
                    {

                        // Walking left stops at an obstacle or once the character is more than
                        // maxDistance left of the start point. With start x 10 and maxDistance 3,
                        // x 6.9 gives 3.1 and ends the walk.
                        if (myObstacleChecker.CheckObtacle(Global.eDirection.LEFT) || (startPosition.x - transform.position.x) > movementMods.maxDistance)
                        {

                            StartRandomStand();
                        }
                    }
                    else if (lookDirection == Global.eDirection.RIGHT)
                    {

                        if (myObstacleChecker.CheckObtacle(Global.eDirection.RIGHT) || (transform.position.x - startPosition.x) > movementMods.maxDistance)
                        {

                            StartRandomStand();
                        }
                    }

                }
                break;

            case AINode.eActionType.ANGRY: break; // no hace nada

        }
        
    }

    void ManageLockedAI()
    {
        switch(currentAction) {

            case AINode.eActionType.STAND :

                // When a stand ends, the character turns around and walks without a new timer.
                // Because SetCurrentBehaviour sets STAND with a zero timer, entering LOCKED turns
                // at once, for example from the default RIGHT to LEFT.
                if(currentStepTimer <= 0.0f) {

                    if (lookDirection == Global.eDirection.LEFT)
                    {
                        lookDirection = Global.eDirection.RIGHT;

                    }
                    else if(lookDirection == Global.eDirection.RIGHT)
                    {
                        lookDirection = Global.eDirection.LEFT;
                    }

                    
                    currentAction = AINode.eActionType.WALK;
                }
                break;

            case AINode.eActionType.WALK:

                // Only the turn points stop a locked walk. With start x 10 and lockedDistance 4,
                // the character stands at x 6 or less going left, or at 14 or more going right,
                // then waits 0.5 to 2 seconds and turns.
                if (lookDirection == Global.eDirection.LEFT) {

                    if (transform.position.x <= (startPosition.x - movementMods.lockedDistance))
                    {
                        StartRandomStand();
                    }

                } else if (lookDirection == Global.eDirection.RIGHT) {

                    if (transform.position.x >= (startPosition.x + movementMods.lockedDistance))
                    {
                        StartRandomStand();
                    }
                }

                break;
        }
    }

    void ManageWaitingAI()
    {
        if (currentStepTimer <= 0.0f)
        {
            // Equal x counts as LEFT. The facing is rechecked every 0.2 seconds while the action
            // stays STAND.
            lookDirection = (targetCharacter.transform.position.x > transform.position.x) ? Global.eDirection.RIGHT : Global.eDirection.LEFT;
            currentStepTimer = 0.2f;
        }
    }

    void ManageAIMode() {

        if (aiActions == null) return;

        // The last action is never advanced past, so its state remains until a new list, action or
        // behaviour is set, for example by an END_AI step.
        if(currAIActionIndex < (aiActions.Length - 1) ) {

            switch(currentAction) {

                // Dialog waits advance only after OnDialogFinished. Every other action advances
                // when its timer ends, so actions with time 0 are passed on the next frame, one
                // per frame.
                case AINode.eActionType.WAIT_FOR_DIALOG :

                    if (dialogFinished) {

                        dialogFinished = false;
                        ++currAIActionIndex;
                        StartAIAction();
                    }
                    break;

                default :

                    if (currentStepTimer <= 0.0f) {

                        ++currAIActionIndex;
                        StartAIAction();
                    }
                    break;
            }
        }
    }

    void StartRandomWalk() {

        // Near a limit the walk heads back inward. Being blocked or past the limit on the left
        // gives RIGHT; otherwise being blocked or past it on the right gives LEFT; otherwise the
        // integer Random.Range(0, 2) returns 0 or 1 for an even coin toss.
        if(myObstacleChecker.CheckObtacle(Global.eDirection.LEFT) || (startPosition.x - transform.position.x) > movementMods.maxDistance) {

            lookDirection = Global.eDirection.RIGHT;

        } else if (myObstacleChecker.CheckObtacle(Global.eDirection.RIGHT) || (transform.position.x - startPosition.x) > movementMods.maxDistance) {

            lookDirection = Global.eDirection.LEFT;

        } else {

            lookDirection = (Random.Range(0, 2) == 0) ? Global.eDirection.LEFT : Global.eDirection.RIGHT;
        }

        
        currentStepTimer = Random.Range(movementMods.walkMinTime, movementMods.walkMaxTime);
        currentAction = AINode.eActionType.WALK;
        
    }

    void StartRandomStand() {

        // Stands last a random 0.5 to 2 seconds in both idle and LOCKED modes.
        currentStepTimer = Random.Range(0.5f, 2.0f);
        currentAction = AINode.eActionType.STAND;
    }

    //--------------------------------------------------------------------
    //  SUSCRIBIRSE Y RECIBIR DATOS DE LOS EVENTOS
    //--------------------------------------------------------------------

    public void SetAIActionsList(AINode.AIActionData[] actions) {

        // The caller's array is cloned, so replacing its elements later does not change the
        // running sequence.
        aiActions = actions.Clone() as AINode.AIActionData[];

        currAIActionIndex = 0;
        // SetCurrentBehaviour resets the action to STAND, so it must run before StartAIAction sets
        // the first action.
        SetCurrentBehaviour(eNPCBehaviour.AI_MODE);
        StartAIAction();
    }

    public void SetCurrentAIAction(AINode.AIActionData actionData) {

        // A single action becomes a one-element list. Since ManageAIMode never advances past the
        // last entry, it stays current until something else changes it.
        aiActions = new AINode.AIActionData[1];
        aiActions[0] = actionData;

        currAIActionIndex = 0;
        SetCurrentBehaviour(eNPCBehaviour.AI_MODE);
        StartAIAction();
    }

    void StartAIAction() {

        // An empty list reaches here with index 0 and only logs a warning, leaving the STAND set
        // by SetCurrentBehaviour.
        if (currAIActionIndex > (aiActions.Length - 1)) {

            Debug.LogWarning("** WARNING! NPC->StartAIAction() : Indice de acción fuera de rango!");
            return;
        }


        // Type, direction, time and tag are copied first. The cases below then act on them, and
        // some replace the action or the timer.
        currentAction = aiActions[currAIActionIndex].type;
        lookDirection = aiActions[currAIActionIndex].direction;
        currentStepTimer = aiActions[currAIActionIndex].time;
        currentActionTag = aiActions[currAIActionIndex].tag;

        switch(currentAction) {

            // Hiding turns off only the renderers, so the character keeps its physics and AI.
            case AINode.eActionType.HIDE :   myBodyRenderer.enabled = false;
                                             if (myEmoticonRenderer != null) myEmoticonRenderer.enabled = false; // porque el emoticono es hijo de este objeto
                                             break;

            case AINode.eActionType.REMOVE : Destroy(gameObject);
                                             break;

            case AINode.eActionType.LAUNCH_DIALOG :     GameState.instance.dialogsManager.startDialog(aiActions[currAIActionIndex].tag);
                                                        break;

            case AINode.eActionType.WAIT_FOR_DIALOG :   dialogFinished = false;
                                                        break;

            case AINode.eActionType.SCENE_EVENT:        GameState.instance.levelManager.sceneControl.OnSceneEvent(aiActions[currAIActionIndex].tag);
                                                        break;

            case AINode.eActionType.SET_EMOTICON :   SetEmoticon(currentActionTag);
                                                         break;


            // END_AI leaves the sequence; SetCurrentBehaviour then sets STAND with a zero timer
            // for the new behaviour.
            case AINode.eActionType.END_AI : SetCurrentBehaviour(aiActions[currAIActionIndex].newBehaviour);
                                             break;

            // A random wait becomes a stand lasting from 0 up to the given time. A time of 3 gives
            // a stand somewhere between 0 and 3 seconds.
            case AINode.eActionType.RANDOM_WAIT : currentAction = AINode.eActionType.STAND;
                                                  currentStepTimer = Random.Range(0.0f, currentStepTimer);
                                                  break;

            case AINode.eActionType.PLAY_SOUND : PlaySound(currentActionTag);
                                                 break;

            // Starts a dialog and turns into a wait-for-dialog step, so the list resumes only
            // after OnDialogFinished.
            case AINode.eActionType.DIALOG_AND_WAIT :   GameState.instance.dialogsManager.startDialog(aiActions[currAIActionIndex].tag);
                                                        currentAction = AINode.eActionType.WAIT_FOR_DIALOG;
                                                        dialogFinished = false;
                                                        break;
            // Only the exact tag FALSE turns sounds off; any other tag turns them on.
            case AINode.eActionType.SOUNDS_ENABLED :    soundsEnabled = (currentActionTag == "FALSE") ? false : true;
                                                        break;

        }


    }

    public void SetCurrentBehaviour(eNPCBehaviour behaviour) {

        // A call made before Unity's Start runs it now, so the startPosition used below for z, and
        // later for distances, is already set.
        if (!started)
        {
            Start();
        }
        
        currentBehaviour = behaviour;

        if(myInteractTrigger) {

            // In AI_MODE and LOCKED the interaction trigger collider is disabled; in IDLE_WALK and
            // WAITING it is enabled.
            if (behaviour == eNPCBehaviour.AI_MODE || behaviour == eNPCBehaviour.LOCKED) {

                myInteractTrigger.enabled = false;

            } else {

                myInteractTrigger.enabled = true;
            }
        }


        // En el modo "locked" le ponemos su propio layer (no colisiona con nada del escenario)
        gameObject.layer = (behaviour == eNPCBehaviour.LOCKED) ? LayerMask.NameToLayer("NPCsNoAI") : LayerMask.NameToLayer("NPCs");


        // En modo locked, z cambia
        Vector3 pos = transform.position;
        // Leaving LOCKED restores the z captured at startup.
        pos.z = (behaviour == eNPCBehaviour.LOCKED) ? 0.02f : startPosition.z;
        transform.position = pos;
        

        // Every behaviour change starts from STAND with an expired timer, so idle mode picks a new
        // walk and LOCKED turns on the next frame.
        currentStepTimer = 0;
        currentAction = AINode.eActionType.STAND;
    }



    //--------------------------------------------------------------------
    //  LOGICA DE TODOS LOS PERSONAJES:
    //
    //  MIRAR A LOS LADOS, PAUSA, LIMITES ENTRE PUERTAS, ETC.
    //--------------------------------------------------------------------


    
    protected virtual void SetCurrentAnimation()
    {
        // Animations restart only when the action or the facing changes; without this check,
        // calling it every frame would restart the clip every frame.
        if (lastAction == currentAction && lastLookDirection == lookDirection) return;

        lastAction = currentAction;
        lastLookDirection = lookDirection;

        // si empieza una animacion sin sonido paramos el sonido del anterior "if" del if general
        if (soundsEnabled && myAudioSource != null && myAudioSource.isPlaying)
        {
            // A sound from the previous action stops on any change, even if only the facing
            // changed; the RUN case below then starts its clip again.
            myAudioSource.Stop();
        }


        // Actions without a case here, such as HIDE or WAIT_FOR_DIALOG, keep whatever clip was
        // already playing.
        switch(currentAction) {

            case AINode.eActionType.WALK : myBodyAnim.Play("Walk");   break;

            case AINode.eActionType.RUN :

                myBodyAnim.Play("Run");

                if (soundsEnabled && myAudioSource != null && soundRunning != null) {

                    myAudioSource.clip = soundRunning;// setup the sounds to play per animation
                    // Running sets the source clip at the master effects volume. Jumps and anger
                    // use PlayOneShot, so they overlay without replacing the clip.
                    myAudioSource.volume = SoundManager.instance.fxMasterVolume;
                    myAudioSource.Play();
                }
                
                break;

            case AINode.eActionType.CRAZY_RUN : myBodyAnim.Play("Crazy_Run"); break;

            case AINode.eActionType.JUMP:

                myBodyAnim.Play("Jump");

                if (soundsEnabled && myAudioSource != null && soundJumping != null) {

                    myAudioSource.PlayOneShot(soundJumping, SoundManager.instance.fxMasterVolume);
                }

                break;

            case AINode.eActionType.JUMP_LONG:

                myBodyAnim.Play("Jump_long");

                if (soundsEnabled && myAudioSource != null && soundJumping != null) {

                    myAudioSource.PlayOneShot(soundJumping, SoundManager.instance.fxMasterVolume);
                }

                break;

            case AINode.eActionType.ANGRY:

                myBodyAnim.Play("Angry");

                if (soundsEnabled && myAudioSource != null && soundAngry != null) {

                    myAudioSource.PlayOneShot(soundAngry, SoundManager.instance.fxMasterVolume);
                }

                break;

            case AINode.eActionType.ANGRY_HAMMER :

                myBodyAnim.Play("Angry_Hammer");

                if (soundsEnabled && myAudioSource != null && soundAngry != null) {

                    myAudioSource.PlayOneShot(soundAngry, SoundManager.instance.fxMasterVolume);
                }

                break;

            case AINode.eActionType.STAND :

                // Only STAND has a back-facing clip; BACK with other actions uses their normal
                // clip.
                if(lookDirection == Global.eDirection.BACK) {

                    myBodyAnim.Play("Stand_back");

                } else {

                    myBodyAnim.Play("Stand");
                }
                break;

            case AINode.eActionType.CRAZY_STAND: myBodyAnim.Play("Crazy_Stand"); break;

        }

        // The sprite faces right at scale 1 and is mirrored by a negative x scale. The child
        // emoticon gets its own -1, which cancels the parent's mirror so it is not drawn
        // backwards. BACK and other directions keep the last scale.
        switch(lookDirection) {

            case Global.eDirection.RIGHT : transform.localScale = Vector3.one;
                                           if (emoticonSpr) emoticonSpr.transform.localScale = Vector3.one;
                                           break;

            case Global.eDirection.LEFT : transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
                                          if (emoticonSpr) emoticonSpr.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
                                          break;
        }

    }

    //--------------------------------------------------------------------
    //  EMOTICONS
    //--------------------------------------------------------------------

    protected void SetEmoticon(string emoticonTag)
    {
        // Without an emoticon child, nothing happens.
        if (emoticonSpr == null) return;

        myEmoticonRenderer.enabled = true;

        switch (emoticonTag) {

            case "EXCLAMATION" : emoticonSpr.SetSprite("Emoticons/Exclamation"); break;
            case "QUESTION" : emoticonSpr.SetSprite("Emoticons/Question"); break;

            // Any tag other than these two hides the emoticon.
            default : myEmoticonRenderer.enabled = false;
                      break;
        }
    }

    //--------------------------------------------------------------------
    //  JUGAR SONIDO
    //--------------------------------------------------------------------

    void PlaySound(string soundTag) {

        // Only SOUND_SCREAM is handled; other tags play nothing.
        if (soundTag == "SOUND_SCREAM") {

            SoundManager.instance.PlaySoundAtPosition(soundScream, transform.position, -1, 1.0f, 1.0f);
        }
    }


    //--------------------------------------------------------------------
    //  EVENTOS DEL COMPONENTE OBSTACLECHECKER  Y OTROS INTERACTORES
    //--------------------------------------------------------------------

    public void ResetStartPosition()
    {
        // Makes the current position the new centre for the idle distance limits, the LOCKED turn
        // points and the restored z.
        startPosition = transform.position;
    }

    void OnInteractTriggerEvent() {


        // Buscamos la zona de conversacion
        Dialog dialog = GetComponent<Dialog>();

        // Only characters with a Dialog component respond. Facing is set toward the target (equal
        // x gives LEFT) and the animation is refreshed at once, so the character turns before the
        // conversation starts.
        if (dialog != null) {

            // if the character is in left, my look direction should be to him
            if (transform.position.x < targetCharacter.transform.position.x)
            {
                lookDirection = Global.eDirection.RIGHT;
            }
            else
            {
                lookDirection = Global.eDirection.LEFT;
            }

            SetCurrentAnimation();
            dialog.launchConversation();
        }
    }

    void OnCellDoorEvent(Global.eItemState state) {

        // Opening the door releases the character into idle wandering; other door states are
        // ignored.
        if(state == Global.eItemState.OPEN) {

            SetCurrentBehaviour(eNPCBehaviour.IDLE_WALK);
        }
    }

    void OnDialogFinished() {

        // Read and cleared by ManageAIMode at a wait-for-dialog step. A finish that arrives during
        // other steps is cleared when a wait step starts.
        dialogFinished = true;
    }


    void OnPauseGame()
    {
        // The guard keeps a second pause from overwriting the backup with values that have already
        // been zeroed.
        if (isPaused)
        {
            return;
        }

        isPaused = true;
        myBodyAnim.enabled = false;


        // reset the rigidbody
        if (myRigidbody != null)
        {
            rigidbodyBackup.isKinematic = myRigidbody.isKinematic;
            rigidbodyBackup.velocity = myRigidbody.velocity;

            // A kinematic body with zero velocity holds still, while Update and FixedUpdate return
            // early during the pause.
            myRigidbody.isKinematic = true;
            myRigidbody.velocity = Vector2.zero;
        }
    }

    void OnResumeGame()
    {
        if (!isPaused)
        {
            return;
        }

        isPaused = false;
        myBodyAnim.enabled = true;


        // revert the rigidbody
        if (myRigidbody != null)
        {
            myRigidbody.isKinematic = rigidbodyBackup.isKinematic;
            myRigidbody.velocity = rigidbodyBackup.velocity;
        }
    }

    void OnDrawGizmos() {

        // The line is drawn around the current position using maxDistance, not around
        // startPosition, so at runtime it moves with the character.
        Vector3 p1 = transform.position;
        Vector3 p2 = transform.position;

        p1.x -= movementMods.maxDistance;
        p2.x += movementMods.maxDistance;

        Gizmos.DrawLine(p1, p2);
    }
}
