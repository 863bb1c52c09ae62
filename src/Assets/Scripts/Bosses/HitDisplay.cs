/*
 * Shows a hit bar and a countdown for the energy ball fight, filled in each frame from numHits,
 * maxHits and time.
 */
using UnityEngine;

public class HitDisplay : MonoBehaviour 
{
    public tk2dSprite hpBarSpr;
    private float originalDisplayScaleX;
    public tk2dTextMesh textMesh;
    [HideInInspector]
    public int numHits;
    [HideInInspector]
    public int maxHits;
    [HideInInspector]
    public int time;

    private Vector3 hpBarScale = Vector3.zero;

    void Start()
    {
        originalDisplayScaleX = Mathf.Abs( transform.localScale.x );
        textMesh.text = time.ToString();
    }

	void Update()
    {
        // With 3 of 10 hits the bar scale is 0.3. Zero hits gives 0 without dividing, even when
        // maxHits is 0.
        hpBarScale.x = numHits == 0 ? 0.0f : ((float)numHits / (float)maxHits);
        hpBarSpr.scale = new Vector3( hpBarScale.x, hpBarSpr.scale.y, hpBarSpr.scale.z );
        textMesh.text = time.ToString();
	}
}
