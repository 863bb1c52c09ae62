/*
 * Runs an animated title through three states. StartTitle plays the intro, and Update switches to
 * ON once the intro stops playing. While ON, it replays the idle animation with a small spark
 * effect at random 1 to 5 second gaps. StopTitle stops the animator, shows a fixed frame and
 * returns to OFF, where Update does nothing.
 */
using UnityEngine;

public class CrushNGoTitle : MonoBehaviour
{
    private eTitleState currentState;
    public tk2dSpriteAnimator sprAnim;
    private float stayAnimTime;

    void Update()
    {
        switch (currentState)
        {
            case eTitleState.STARTING:
                if (!sprAnim.IsPlaying("CrushNGo_start"))
                    SetTitleOn();
                break;

            case eTitleState.ON:
                // stayAnimTime is an absolute time, so each replay sets the next one 1 to 5
                // seconds after now.
                if (stayAnimTime < Time.time)
                {
                    stayAnimTime = Time.time + Random.Range(1.0f, 5.0f);
                    sprAnim.Play("CrushNGo_stay");
                    FXManager.SpawnFX(FXManager.eFXType.SPARKS_SMALL, new Vector3(transform.position.x + 0.7f, transform.position.y - 0.28f, transform.position.z));
                }
                break;
        }
    }

    public void StartTitle()
    {
        sprAnim.Play("CrushNGo_start");
        currentState = eTitleState.STARTING;
    }

    public void StopTitle()
    {
        sprAnim.Stop();
        sprAnim.Sprite.SetSprite("CrushNGo/0");
        currentState = eTitleState.OFF;
    }

    private void SetTitleOn()
    {
        stayAnimTime = Time.time + Random.Range(1.0f, 5.0f);
        currentState = eTitleState.ON;
    }

    private enum eTitleState
    {
        OFF,
        STARTING,
        ON
    }
}
