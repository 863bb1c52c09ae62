/*
 * Fades a tk2d text mesh in, holds it and fades it out once, taking colours from one gradient.
 * Each state times itself from zero because SetFadeState resets currStepTimer. Fade-in samples the
 * gradient forward from 0 to 1, fade-out samples it backward from 1 to 0, and END stops updating
 * and leaves the last colour.
 */
using UnityEngine;

public class TextFader : MonoBehaviour
{
    public tk2dTextMesh textMesh;

    public float fadeInTime;
    public float holdTime;
    public float fadeOutIime;

    public Gradient fadeGradient;

    private enum eFadeState
    {
        FADE_IN,
        HOLD,
        FADE_OUT,
        END
    };

    /// <summary>
    /// Seconds since the current state began.
    /// </summary>
    private float currStepTimer;

    private Color currColor;

    private eFadeState currentState;

    // Use this for initialization
    void Start ()
    {
        SetFadeState(eFadeState.FADE_IN);
    }

    // Update is called once per frame
    void Update ()
    {
        currStepTimer += Time.deltaTime;

        switch (currentState)
        {
            case eFadeState.FADE_IN:
                // For example, with fadeInTime 2, at 0.5 s the gradient is sampled at 0.25.
                currColor = fadeGradient.Evaluate(currStepTimer / fadeInTime);
                textMesh.color = currColor;

                if (currStepTimer>= fadeInTime)
                {
                    SetFadeState(eFadeState.HOLD);
                }
                break;

            case eFadeState.HOLD:

                // holdTime counts from the start of HOLD, after the fade-in has finished.
                if(currStepTimer >= holdTime)
                {
                    SetFadeState(eFadeState.FADE_OUT);
                }
                break;

            case eFadeState.FADE_OUT:

                // For example, with fadeOutIime 2, at 0.5 s the gradient is sampled at 0.75,
                // moving back toward its start.
                currColor = fadeGradient.Evaluate( 1 - (currStepTimer / fadeOutIime) );
                textMesh.color = currColor;

                if (currStepTimer >= fadeOutIime)
                {
                    SetFadeState(eFadeState.END);
                }
                break;
        }
    }

    //Change this script state with a timer control
    void SetFadeState(eFadeState state)
    {
        currentState = state;
        currStepTimer = 0;
    }
}
