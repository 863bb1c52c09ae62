/*
 * Animates a two-layer aura: Update spins the child transforms Aura1 and Aura2 in opposite
 * directions every frame, and SetBigAura or SetSmallAura start a smoothed scale change toward the
 * start scale or 65% of it, after which the state settles back to CONSTANT.
 */
using UnityEngine;

public class QuestItemAura : MonoBehaviour
{
    const float AURA1_ROTATION_SPEED = 20f;
    const float AURA2_ROTATION_SPEED = -40f;

    private enum eAuraState
    {
        CONSTANT,
        GROWING,
        REDUCING
    };

    /// <summary>
    /// Starts as CONSTANT, the enum default, so no scaling runs until one of the setters is called.
    /// </summary>
    private eAuraState currentState;

    private Transform aura1;
    private Transform aura2;

    private Vector3 bigScale;
    private Vector3 smallScale;

    /// <summary>
    /// Shared by both transitions and never reset, so switching direction mid-change starts with
    /// the velocity left from the previous change.
    /// </summary>
    private Vector3 dampVelocity;

    void Awake()
    {
        aura1 = transform.Find("Aura1");
        aura2 = transform.Find("Aura2");
    }

    // Start is called before the first frame update
    void Start()
    {
        // Escala
        bigScale = transform.localScale;
        // For a start scale of 2, the small size is 1.3.
        smallScale = bigScale * 0.65f;
    }

    // Update is called once per frame
    void Update()
    {
        // Rotación...
        aura1.Rotate(Vector3.forward, AURA1_ROTATION_SPEED * Time.deltaTime);
        aura2.Rotate(Vector3.forward, AURA2_ROTATION_SPEED * Time.deltaTime);

        switch (currentState)
        {
            case eAuraState.GROWING:
                transform.localScale = Vector3.SmoothDamp(transform.localScale, bigScale, ref dampVelocity, 0.2f);

                // Once within 0.01 on x the scale snaps to the target; this also ends at once if
                // the aura is already at full size.
                if (bigScale.x - transform.localScale.x < 0.01f)
                {
                    transform.localScale = bigScale;
                    currentState = eAuraState.CONSTANT;
                }
                break;
            case eAuraState.REDUCING:
                transform.localScale = Vector3.SmoothDamp(transform.localScale, smallScale, ref dampVelocity, 0.2f);

                if (transform.localScale.x - smallScale.x < 0.01f)
                {
                    transform.localScale = smallScale;
                    currentState = eAuraState.CONSTANT;
                }
                break;
        }
    }

    public void SetBigAura()
    {
        currentState = eAuraState.GROWING;
    }

    public void SetSmallAura()
    {
        currentState = eAuraState.REDUCING;
    }
}
