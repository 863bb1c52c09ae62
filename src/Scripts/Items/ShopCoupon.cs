/*
 * Runs a shop coupon pickup through a small state machine once it is collected. StartItemCollected
 * moves it to COLLECTING, and SetState then plays the sound, effects and animation, disables the
 * collider and moves it to the front layer. Update waits for the animation to end, fades the
 * sprite and the optional text to zero alpha, then destroys the object. Nothing advances while
 * paused.
 */
using UnityEngine;

public class ShopCoupon : BaseItem
{
    Color sprColor = Color.white;

    private enum eCouponState
    {
        ACTIVE,
        COLLECTING,
        FADE_OUT,
        FINISHED
    }

    eCouponState currentState;
    public Animation myAnimation;
    public tk2dTextMesh myText;
    public string itemName;
    public Achievement myAchievement;

    protected override void Update()
    {
        if (isPaused)
            return;

        base.Update();

        switch (currentState)
        {
            case eCouponState.COLLECTING:
                if (!myAnimation.isPlaying)
                    SetState(eCouponState.FADE_OUT);
                break;

            case eCouponState.FADE_OUT:
                // Alpha drops by the frame time, so starting from opaque white (alpha 1) the fade
                // lasts about one second.
                sprColor.a -= Time.deltaTime;
                if (sprColor.a < 0)
                {
                    sprColor.a = 0;
                    SetState(eCouponState.FINISHED);
                }
                mySprite.color = sprColor;
                if (myText)
                    myText.color = sprColor;
                break;

            // The destroy happens on the frame after alpha reaches zero, because FINISHED is set
            // at the end of the last fade frame.
            case eCouponState.FINISHED:
                Destroy(gameObject);
                break;
        }
    }

    void SetState(eCouponState state)
    {
        currentState = state;

        if (state == eCouponState.COLLECTING)
        {
            SoundManager.instance.PlaySoundAtPosition(collectSound, transform.position, -1, 1f, 1f);

            FXManager.SpawnFX(FXManager.eFXType.STAR_CIRCLE_BLUE, transform.position);

            FXManager.SpawnTextUP(Langs._tr("NEW ITEM!"), transform.position, Color.white, 3);

            // Disabling the collider stops the coupon from being collected again while it animates
            // and fades.
            GetComponent<Collider2D>().enabled = false;
            myAnimation.Play();

            StopFlashing();

            mySprite.GetComponent<Renderer>().sortingLayerName = "Front";

            if (myText)
                myText.GetComponent<Renderer>().sortingLayerName = "Front";

            transform.position = new Vector3(transform.position.x, transform.position.y, -1.5f);

            if (myAchievement)
                myAchievement.SendAchievement();
        }
    }

    void OnAnimationSplashEvent()
    {
        Vector3 pos = transform.position;
        // Lowering z by 0.01 keeps the burst just in front of the coupon. The name label goes one
        // unit higher, and only when itemName is not empty.
        pos.z -= 0.01f;
        FXManager.SpawnFX(FXManager.eFXType.STAR_CIRCLE_YELLOW_HUGE, pos);

        if (itemName!="")
        {
            pos.y += 1;
            FXManager.SpawnTextUP(itemName, pos, Color.white, 3);
        }
    }

    protected override void StartItemCollected()
    {
        SetState(eCouponState.COLLECTING);
        NotifyQuestActions(Global.eItemState.NONE);
    }
}
