/*
 * Shows a health bar over an enemy for a short time after its health changes. Update compares the
 * parent Enemy's status health with the last value it saw. On a change, ShowDisplay sets the bar
 * width to the health fraction and restarts the displayTime countdown, after which HideDisplay
 * turns both renderers off.
 */
using UnityEngine;

public class HPDisplay : MonoBehaviour {
    
    //--------------------------------------------
    Enemy.StatusData currentStatus;
    Vector3 hpDisplayGOScale = Vector3.one;
    Vector3 hpBarScale = Vector3.one;

    tk2dSprite hpBarSpr;
    Renderer hpBarRenderer;
    Renderer hpBgRenderer;

    float lastHealth;
    
    float showTimer;
    public float displayTime;

    bool isShowing;

    float originalDisplayScaleX;

	private float forceHideTimer;

    //--------------------------------------------
    void Start() {
		currentStatus = transform.parent.GetComponent<Enemy>().currentStatus;
        hpBarSpr = transform.Find("HP_Bar").GetComponent<tk2dSprite>();
        hpBarRenderer = hpBarSpr.GetComponent<Renderer>();
        hpBgRenderer = transform.Find("HP_Bg").GetComponent<Renderer>();

        // Kept positive so that Update can mirror it against the parent's flip.
        originalDisplayScaleX = Mathf.Abs(transform.localScale.x);

        lastHealth = currentStatus.health;

        HideDisplay();
    }

    //--------------------------------------------
    void Update() {
		// While force-hidden, health changes are absorbed into lastHealth, so they do not reopen
		// the bar when the timer ends.
		if(forceHideTimer > 0) {
			forceHideTimer -= Time.deltaTime;
			lastHealth = currentStatus.health;
			return;
		}
        if(currentStatus.health != lastHealth) {
            lastHealth = currentStatus.health;
            ShowDisplay();
        }

        if(isShowing) {
            showTimer -= Time.deltaTime;
            if(showTimer <= 0) {
                HideDisplay();
            }

            // A negative child scale under a flipped parent cancels the flip, so the bar keeps its
            // orientation.
            if(transform.parent.localScale.x < 0) {
                hpDisplayGOScale.x = -originalDisplayScaleX;
            } else {
                hpDisplayGOScale.x = originalDisplayScaleX;
            }
            transform.localScale = hpDisplayGOScale;
        }
    }

    //--------------------------------------------
    void ShowDisplay() {
        hpBarRenderer.enabled = true;
        hpBgRenderer.enabled = true;

        showTimer = displayTime;
        isShowing = true;

        // Bar width is the health fraction; for example, 30 of 120 health gives an x scale of
        // 0.25.
        hpBarScale.x = currentStatus.health/currentStatus.healthMax;
        hpBarSpr.scale = hpBarScale;
    }

    //--------------------------------------------
    void HideDisplay() {
        hpBarRenderer.enabled = false;
        hpBgRenderer.enabled = false;
        
        isShowing = false;
    }
	
	//--------------------------------------------
	void ForceHide() {
        HideDisplay();
		forceHideTimer = 0.1f; // to prevent show
	}
}
