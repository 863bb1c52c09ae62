/*
 * Produces a gravity multiplier for a variable-height jump, exposed with isRaising for other code
 * to read. StartJump sets gravity to zero, and FixedUpdate ramps it back to 1 over maxJumpTime.
 * ReleaseJump switches to a phase where extra gravity above 1 fades out over maxReleaseTime.
 * StopJump restores 1.
 */
using UnityEngine;

public class JumpController : MonoBehaviour 
{
    private enum eJumpState
    {
        NONE,
        RAISING,
        RELEASING
    }
    
    private eJumpState currentJumpState;

    public float gravityMultiplier { get; private set; }
    public bool isRaising { get; private set; }

    public float jumpForce;

    public float maxJumpTime;
    private float jumpTime;
    private float normalizedJumpTime;

    private float releaseTime;
    public float maxReleaseTime; 
    private float normalizedReleaseTime;

    private float releaseGravityIncrement;

    void Awake()
    {
        currentJumpState = eJumpState.NONE;
        isRaising = false;
        gravityMultiplier = 1f;
    }

    void FixedUpdate()
    {
        switch(currentJumpState)
        {
            case eJumpState.RAISING:
                jumpTime += Time.deltaTime;

                // Reaching maxJumpTime ends the jump directly, without a release phase.
                if (jumpTime >= maxJumpTime)
                {
                    StopJump();
                }
                else
                {
                    normalizedJumpTime = jumpTime / maxJumpTime;
                    gravityMultiplier = normalizedJumpTime;
                }

                break;
            case eJumpState.RELEASING:
                releaseTime += Time.deltaTime;

                if (releaseTime >= maxReleaseTime)
                {
                    StopJump();
                }
                else
                {
                    normalizedReleaseTime = 1f - releaseTime / maxReleaseTime;
                    gravityMultiplier = 1f + normalizedReleaseTime * releaseGravityIncrement;                    
                }
                break;
        }
    }

    public void StartJump()
    {
        currentJumpState = eJumpState.RAISING;
        isRaising = true;
        jumpTime = 0f;
        normalizedJumpTime = 0f;
        gravityMultiplier = 0f;
    }

    public void ReleaseJump()
    {
        currentJumpState = eJumpState.RELEASING;
        isRaising = false;
        releaseTime = 0f;
        normalizedReleaseTime = 0f;

        // An earlier release gives more extra gravity. Released at normalized time 0.25, the
        // increment is 0.75 * 4 = 3, so gravity starts near 4 and fades to 1.
        releaseGravityIncrement = (1f - normalizedJumpTime) * 4;
    }

    public void StopJump()
    {
        currentJumpState = eJumpState.NONE;
        isRaising = false;
        gravityMultiplier = 1f;
    }
}
