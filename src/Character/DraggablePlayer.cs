/*
 * Applies a short-lived pull to the object's Rigidbody2D. SetPullForce arms the force for 0.15
 * seconds, FixedUpdate pushes it every physics step until that timer runs out, and Update picks a
 * multiplier from the body's drag so that a heavily damped body is still moved.
 */
using UnityEngine;

public class DraggablePlayer : MonoBehaviour
{
    public bool isDraggingX { get; private set; }
    public bool isDraggingY { get; private set; }

    private Rigidbody2D myRigidbody;

    private Vector2 draggingForce;
    private bool forceActive;
    private float forceTimer;
    private float forceFactor = 1f;

    private void Awake()
    {
        myRigidbody = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        // Example: drag 25 gives factor 13, drag 1000 or more gives 30, and drag below 20 leaves
        // the force unscaled.
        float bodyDrag = myRigidbody.drag;

        // Hack to solve PLAYER on Moving platforms (temporary or moving) being pulled by the object.
        if (bodyDrag >= 1000)
        {
            forceFactor = 30f;
        }
        else if(bodyDrag >= 20f)
        {
            forceFactor = 13f;
        }
        else
        {
            forceFactor = 1f;
        }
    }

    private void FixedUpdate()
    {
        if (forceActive)
        {
            myRigidbody.AddForce(draggingForce * forceFactor);

            forceTimer -= Time.deltaTime;

            if (forceTimer <= 0f)
            {
                forceActive = false;
                isDraggingX = false;
                isDraggingY = false;
            }
        }
    }

    public void SetPullForce(Vector2 force)
    {
        draggingForce = force;
        forceActive = true;

        forceTimer = 0.15f;

        // Axis flags are only set here; a zero axis keeps a flag from an earlier call until the
        // timer clears both.
        if (force.x != 0f)
        {
            isDraggingX = true;
        }

        if (force.y != 0f)
        {
            isDraggingY = true;
        }
    }
}
