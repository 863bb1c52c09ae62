/*
 * Draws and runs the player's shield. The shared Player.StatusData holds the shield value, while
 * this component tints the sprite by the value left, flashes on hits, grants a short hit immunity
 * and plays the break effects. GearsManager assigns plStatus and switches the shield on or off,
 * and ApplyDamage is where hits arrive. OnPauseGame and OnResumeGame freeze and resume Update.
 */
using UnityEngine;

public class CharacterShield : MonoBehaviour 
{
	public AudioClip		hitSound;
	public AudioClip		breakSound;
	private Global.eItemState	currentState = Global.eItemState.OFF;

	private float		lastShieldValue;
	public Gradient 	hpColor;
	public Color 		flashColor;
	private Color 		currentHPColor;
#region Flash FX

	private const float FLASH_FX_TIME = 0.3f;

	private bool 		isFlashing;
	private float		flashTimer;

#endregion

	public ParticleSystem	breakParticles;
	

	/// <summary>
	/// Pausa base
	/// </summary>
	private bool			isPaused;
	public tk2dSprite		mySpr;
    public Renderer 		myRenderer;
    public AudioSource 		myAudioSource = null;
	
	public float		hitImmunityTime;
	private float		hitTimer;
	
	[HideInInspector] public Player.StatusData plStatus;


	void Update() 
	{
		if(isPaused || currentState != Global.eItemState.ON)
			return;

		// Recolours only when the value has changed; for example, 30 of 60 evaluates the gradient
		// at 0.5.
		if(lastShieldValue != plStatus.shieldValue)
			SetCurrentHPColor();

		hitTimer -= Time.deltaTime;

		if(isFlashing)
			ManageFlashFX();
	}

	public void ActivateShield() {
		SetCurrentState(Global.eItemState.ON);
	}

	public void DeactivateShield() {
		SetCurrentState(Global.eItemState.OFF);
	}

	private void SetCurrentHPColor() {
		lastShieldValue = plStatus.shieldValue;
		currentHPColor = hpColor.Evaluate(plStatus.shieldValue/plStatus.shieldMaxValue);
		mySpr.color = currentHPColor;
	}

	private void StartFlashFX()
	{
		isFlashing = true;
		flashTimer = 0.0f;
	}

	private void ManageFlashFX()
	{
		flashTimer += Time.deltaTime;
		if(flashTimer >= FLASH_FX_TIME)
		{
			isFlashing = false;
			flashTimer = FLASH_FX_TIME;
		}

		// Fades from flashColor back to the HP colour; at 0.15s of the 0.3s flash the colour is
		// halfway between them.
		mySpr.color = Color.Lerp(flashColor, currentHPColor, flashTimer/FLASH_FX_TIME);
	}

	public bool ApplyDamage(float value) {
		if(currentState != Global.eItemState.ON)
			return false;
		// During immunity the hit is absorbed with no loss, and true reports that the shield still
		// stands.
		if(hitTimer > 0.0f)
			return true;

		plStatus.DecreaseShield(value);

		if(plStatus.shieldValue <= 0.0f)
			SetCurrentState(Global.eItemState.BREAKING);
		else {
			myAudioSource.PlayOneShot(hitSound, SoundManager.instance.fxMasterVolume);
			StartFlashFX();
			hitTimer = hitImmunityTime;

		}
		// False when this hit emptied the shield, which is now BREAKING; Update then does nothing,
		// since the state is no longer ON.
		return plStatus.shieldValue > 0.0f;
	}

	private void SetCurrentState(Global.eItemState state) {
		currentState = state;

		switch(currentState) {
		    case Global.eItemState.ON:
				plStatus.shieldActive = true;
				myRenderer.enabled = true;
				// Clearing the timer lets the first hit after activation count.
				hitTimer = 0.0f;
					break;
		    case Global.eItemState.OFF:
			    	plStatus.shieldActive = false;
			    	myRenderer.enabled = false;
					break;
		    case Global.eItemState.BREAKING:
			    	plStatus.shieldActive = false;
			    	myRenderer.enabled = false;
					myAudioSource.PlayOneShot(breakSound, SoundManager.instance.fxMasterVolume);
					breakParticles.Play();
			    	break;
		}
	}

	private void OnPauseGame() {
		isPaused = true;
	}

	private void OnResumeGame() {
		isPaused = false;
	}
}
