/*
 * Shows a blinking hint once an activator event reports ON. Start hides the renderer and sets a
 * two-second lifetime. Update then blinks the renderer and destroys the game object when the
 * lifetime runs out.
 */
using UnityEngine;

public class Arkaball_Tutorial : MonoBehaviour
{
    private Renderer myRenderer;
    private float timer;
    private bool isON;
    private bool isActive;
    private float lifeTime;

    // Use this for initialization
    void Start()
    {
        myRenderer = GetComponent<Renderer>();
        myRenderer.enabled = false;
        timer = 0.0f;
        isON = false;
        isActive = false;
        lifeTime = 2.0f;
    }
	
    // Update is called once per frame
    void Update()
    {
        if (isActive)
        {
            // The timer drives the blink cycle. When it runs out, the renderer turns on and the
            // timer restarts at 0.4. The renderer turns off once the timer falls to 0.15, so each
            // cycle is 0.25 s visible and then about 0.15 s hidden.
            timer -= Time.deltaTime;

            //Parpadeo
            if (isON)
            {
                if (timer <= 0.15f)
                {
                    myRenderer.enabled = false;
                    isON = false;
                }
            }
            else
            {
                if (timer <= 0.0f)
                {
                    timer = 0.4f;
                    myRenderer.enabled = true;
                    isON = true;
                }
            }

            //Tiempo de vida tutorial
            lifeTime -= Time.deltaTime;
            if (lifeTime < 0.0f)
            {
                Destroy(gameObject);
            }
        }
    }

    #region EVENTOS
    private void OnActivatorEvent(Global.eItemState state)
    {
        // Only the ON state activates the hint. No path sets isActive back to false.
        if (state == Global.eItemState.ON)
        {
            isActive = true;
        }
    }
    #endregion
}
