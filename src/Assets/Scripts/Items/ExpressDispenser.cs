/*
 * A spawner with four states. SetDispenserActive(true) moves it from OFF to LOADING, and after
 * loadingTime seconds it instantiates generatedObject and becomes READY. OnItemPicked moves it
 * from READY to ACTIVE, and OnItemDestroyed moves it from ACTIVE back to LOADING. Switching it off
 * asks the current object to destroy itself. Each state plays its own light clip.
 */
using UnityEngine;

public class ExpressDispenser : MonoBehaviour {

    //[ENUMERATIONS_MEMBERS]
    //===================================
    public enum eDispenserState {OFF = 0, ACTIVE, LOADING, READY};

    //[PUBLIC_MEMBERS]
    //===================================
    public eDispenserState currentState;
    public GameObject generatedObject;
    public float loadingTime;
    public AudioClip readySound;

    //[PRIVATE_MEMBERS]
    //===================================
    private tk2dSpriteAnimator lightAni;
    /// <summary>
    /// Captured in Start, so moving the dispenser later does not move the spawn point.
    /// </summary>
    private Vector3 spawnPoint;
    private float loadingTimer;
    private GameObject currDispensedObject;
    private Quaternion rotationQuat = Quaternion.identity;
    private bool isPaused;

    //[MAIN_METHODS]
    //===================================
    void Start() 
    {
   		// Needs child objects named SpawnPoint and Light, with a tk2dSpriteAnimator on Light.
   		spawnPoint = transform.Find("SpawnPoint").position;
   		lightAni = transform.Find("Light").GetComponent<tk2dSpriteAnimator>();

        // Applies the inspector state so the light matches it from the start.
        SetDispenserState(currentState);
        loadingTimer = 0.0f;
    }

    //-------------------
    void Update () 
    {
        if(isPaused) return;
        
        switch (currentState)
        {
            case eDispenserState.OFF:
            case eDispenserState.ACTIVE:
            case eDispenserState.READY: break;
            case eDispenserState.LOADING:
                loadingTimer += Time.deltaTime;

                // Example: with loadingTime 2, the object spawns on the first frame after 2 s. It
                // spawns only once because GenerateObject switches to READY.
                if(loadingTimer >= loadingTime)
                {
                    GenerateObject();
                }
                break;
        }       
    }

    //[PRIVATE_METHODS]
    //===================================
    private void GenerateObject()
    {
        currDispensedObject = Instantiate(generatedObject, spawnPoint, rotationQuat);
        // Parented under the SceneContainer instance.
        currDispensedObject.transform.parent = SceneContainer.instance.transform;
        // Passes the dispenser to the new object. A receiver is optional.
        currDispensedObject.SendMessage("OnDispenserInstantiated", this, SendMessageOptions.DontRequireReceiver);

        SetDispenserState(eDispenserState.READY);
    }

    //--------------------------------
    private void SetDispenserState(eDispenserState state)
    {
        currentState = state;

        switch (state)
        {
            case eDispenserState.OFF:
                // currDispensedObject is not cleared here, only asked to destroy itself.
                if(currDispensedObject != null)
                {
                    currDispensedObject.SendMessage("OnAutodestroyObject", SendMessageOptions.DontRequireReceiver);
                }
                lightAni.Play("Dispenser_Off");
                break;
            case eDispenserState.ACTIVE:
                lightAni.Play("Dispenser_Off");
                break;
            case eDispenserState.LOADING:
                lightAni.Play("Dispenser_Loading");
                // The timer restarts each time LOADING is entered.
                loadingTimer = 0;
                break;
            case eDispenserState.READY:
                lightAni.Play("Dispenser_Ready");
                SoundManager.instance.PlaySoundAtPosition(readySound, transform.position, -1, 1.0f, 1.0f);
                break;
			default:
				break;
        }
    }

    //[PUBLIC_METHODS]
    //===================================
    public void SetDispenserActive(bool state)
    {
        if(state)
        {
            // Activation has an effect only from OFF.
            if(currentState == eDispenserState.OFF)
            {
                SetDispenserState(eDispenserState.LOADING);
            }
        }
        else
        {
            SetDispenserState(eDispenserState.OFF);
        }
    }

    //[EVENTS_METHODS]
    //===================================
    private void OnItemPicked()
    {
        // Only a READY dispenser reacts to a pick.
        if(currentState == eDispenserState.READY)
        {
            SetDispenserState(eDispenserState.ACTIVE);
        }
    }

    //--------------------------------
    private void OnItemDestroyed()
    {
        // Only an ACTIVE dispenser reloads, so a destroy while READY is ignored.
        if(currentState == eDispenserState.ACTIVE)
        {
            currDispensedObject = null;

            SetDispenserState(eDispenserState.LOADING);
        }
    }

    //--------------------
    void OnPauseGame()
    {
        // Pausing freezes the loading timer.
        isPaused = true;
    }

    //---------------------
    void OnResumeGame()
    {
        isPaused = false;
    }
}
