/*
 * Draws a two-point LineRenderer beam whose end points callers set through UpdateBeam. In constant
 * mode the beam stays until changed. Otherwise it destroys its GameObject after duration seconds:
 * beamFadeTimer adds deltaTime/duration each frame, so a duration of 0.5 ends it after about 0.5
 * s. When showImpactPoint is set, an impact sprite sits at the beam end and changes scale every
 * 0.1 s.
 */
using UnityEngine;

public class LaserBeamForBots : MonoBehaviour
{
    public int thickness;
    public float duration;
    public bool constant;
    public bool showImpactPoint;

    public Global.eColor color;

    public Gradient redCurve;
    public Gradient blueCurve;
    public Gradient yellowCurve;

    public tk2dSprite impactSpr;
    LineRenderer laserLine;
    float beamFadeTimer;
    float impactFxTimer;

    private void Awake()
    {
        laserLine = GetComponent<LineRenderer>();
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (constant)
        {
            ManageConstantBeam();
        }
        else
        {
            if (ManageFadingBeam())
                Destroy(gameObject);
        }

        if (showImpactPoint)
            ManageImpactFX();

    }

    bool ManageFadingBeam()
    {
        beamFadeTimer += Time.deltaTime / duration;
        return (beamFadeTimer >= 1.0f);
    }

    void ManageConstantBeam()
    {
        beamFadeTimer -= Time.deltaTime;
        if (beamFadeTimer <= 0)
        {
            beamFadeTimer = .1f;
            Color color = Color.white;
            color.a = .8f + Random.Range(0, .2f);
        }
    }

    public void ShowImpactFX(bool enable)
    {
        if (showImpactPoint)
            impactSpr.gameObject.SetActive(enable);
    }

    void ManageImpactFX()
    {
        impactFxTimer -= Time.deltaTime;

        if (impactFxTimer > 0)
            return;

        impactFxTimer = .1f;
        Vector3 scale = Vector3.one;
        // Thickness 3, 5 and 7 pick larger random scale ranges. Any other value leaves the sprite
        // at scale 1.
        switch (thickness)
        {
            case 3:
                scale.x = scale.y = Random.Range(.2f, .4f);
                break;
            case 5:
                scale.x = scale.y = Random.Range(.4f, .65f);
                break;
            case 7:
                scale.x = scale.y = Random.Range(.65f, .9f);
                break;
        }

        impactSpr.scale = scale;
    }

    public void UpdateBeam(Vector3 origin, Vector3 final)
    {
        laserLine.SetPosition(0, origin);
        laserLine.SetPosition(1, final);

        // The impact sprite is placed at the end point, moved by -0.01 on z.
        final.z += -.01f;
        if (impactSpr)
            impactSpr.transform.position = final;
    }
}
