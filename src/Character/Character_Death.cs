/*
 * On start, launches the object with an impulse and a random spin, then grows it every frame; once
 * one second has passed it destroys itself as soon as its renderer is no longer seen by any
 * camera.
 */
using UnityEngine;

public class Character_Death : MonoBehaviour
{
    public Vector2 jumpForce;
    public float scaleSpeed;
    public float maxTorque;

    private float startTimer = 1f;
    private Vector3 scale;
    private Renderer myRenderer;
    private Rigidbody2D myRigidbody;

    void Start()
    {
        myRenderer = GetComponent<Renderer>();
        myRigidbody = GetComponent<Rigidbody2D>();

        myRigidbody.AddForce(jumpForce, ForceMode2D.Impulse);
        myRigidbody.AddTorque(Random.Range(-maxTorque, maxTorque));

        scale = Vector3.one;
    }

    void Update()
    {
        scale.x += scaleSpeed * Time.deltaTime;
        scale.y += scaleSpeed * Time.deltaTime;
        transform.localScale = scale;

        // Visibility is only checked after the timer runs out, so the object survives its first
        // second even if unseen.
        startTimer -= Time.deltaTime;
        if (startTimer < 0f)
        {
            if (!myRenderer.isVisible)
            {
                Destroy(gameObject);
            }
        }
    }
}
