/*
 * Moves a small menu character back and forth around the background centre. Update flips a
 * constant horizontal force and the sprite's facing when the character passes 5 units to either
 * side of the centre. It also starts the child jetpack when the character is 2 units below the
 * centre and stops it once the character is above the centre. FixedUpdate applies the horizontal
 * force, and the jetpack applies its own vertical force to the same Rigidbody2D, which is handed
 * to it in Awake. Entering or leaving a trigger spawns a cloud effect parented to the character,
 * and each kind of cloud is limited to one per 0.1 seconds.
 */
using UnityEngine;

public class MiniJetman : MonoBehaviour
{
    // Constantes
    const float H_FORCE = 70f;

    // Variables privadas
    Rigidbody2D myRigidbody = null;
    MiniJetpackController jetpackController = null;

    Global.eDirection hDir = Global.eDirection.RIGHT;
    Global.eDirection vDir = Global.eDirection.DOWN;

    Vector2 currentForce = Vector2.zero;
    Vector2 centerPosition = Vector2.zero;

    float onTriggerEnterTimer = 0;
    float onTriggerExitTimer = 0;

    
    // ----------------------------------------
    // Awake
    // ----------------------------------------
    void Awake()
    {
        // A MenuBGManager must exist in the scene. Its position, read once here, is the centre
        // that all patrol limits are measured from.
        centerPosition = FindObjectOfType<MenuBGManager>().transform.position;

        myRigidbody = GetComponent<Rigidbody2D>();

        jetpackController = transform.Find("Jetpack").GetComponent<MiniJetpackController>();
        // The jetpack pushes this same body, so its vertical force and the horizontal force here
        // act together on one Rigidbody2D.
        jetpackController.myRigidbody = myRigidbody;

        hDir = Global.eDirection.RIGHT;
        vDir = Global.eDirection.DOWN;

        currentForce = Vector2.zero;
        currentForce.x = H_FORCE;

        onTriggerEnterTimer = 0;
        onTriggerExitTimer = 0;
    }

    // ----------------------------------------
    // Update
    // ----------------------------------------
    void Update()
    {
        switch(hDir)
        {
            case Global.eDirection.RIGHT:
                // The direction changes only after the limit is crossed, so the force then pushes
                // the body back. For example, with the centre at x 0, it turns at x > 5 and again
                // at x < -5. A negative x scale mirrors the sprite so it faces left.
                if(transform.position.x > centerPosition.x + 5f)
                {
                    currentForce.x = -H_FORCE;
                    transform.localScale = new Vector3(-0.6f, 0.6f, 1f);
                    hDir = Global.eDirection.LEFT;
                }
            break;

            case Global.eDirection.LEFT:
                if(transform.position.x < centerPosition.x - 5f)
                {
                    currentForce.x = H_FORCE;
                    transform.localScale = new Vector3(0.6f, 0.6f, 1f);
                    hDir = Global.eDirection.RIGHT;
                }
            break;
        }

        switch(vDir)
        {
            case Global.eDirection.DOWN:
                // Thrust is switched on below centre - 2 and off above centre, so the two
                // thresholds are 2 units apart and the jetpack is not toggled every frame around a
                // single value.
                if(transform.position.y < centerPosition.y - 2f)
                {
                    jetpackController.StartJetpack();
                    vDir = Global.eDirection.UP;
                }
            break;

            case Global.eDirection.UP:
                if(transform.position.y > centerPosition.y)
                {
                    jetpackController.StopJetpack();
                    vDir = Global.eDirection.DOWN;
                }
            break;
        }
    }

    // ----------------------------------------
    // FixedUpdate
    // ----------------------------------------
    void FixedUpdate()
    {
        // The force is applied on each physics step. Update only changes its sign.
        myRigidbody.AddForce(currentForce);
    }

    // ----------------------------------------
    // OnTriggerEnter2D
    // ----------------------------------------
    void OnTriggerEnter2D(Collider2D collider)
    {
        // The timer holds the earliest Time.time at which another enter cloud may spawn, so
        // repeated contacts within 0.1 s produce one cloud.
        if(onTriggerEnterTimer > Time.time)
        {
            return;
        }

        FXManager.SpawnFXWithParent(FXManager.eFXType.MAIN_MENU_ENTER_CLOUD, transform.position, transform);
        onTriggerEnterTimer = Time.time + 0.1f;
    }

    // ----------------------------------------
    // OnTriggerExit2D
    // ----------------------------------------
    void OnTriggerExit2D(Collider2D collider)
    {
        // Exit has its own timer, so a recent enter cloud does not suppress an exit cloud.
        if(onTriggerExitTimer > Time.time)
        {
            return;
        }

        FXManager.SpawnFXWithParent(FXManager.eFXType.MAIN_MENU_EXIT_CLOUD, transform.position, transform);
        onTriggerExitTimer = Time.time + 0.1f;
    }
}
