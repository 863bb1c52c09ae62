/*
 * Shows a switch that reflects the current character skin: off for skin 0, on otherwise. The
 * switch can be used only while GameState allows changing character. An activator event assigns
 * character 1 (ON) or 0 (OFF) to the player and plays a one-second logo scale animation, during
 * which the switch stays disabled. OnCharacterSkinChanged re-syncs the switch.
 */
using UnityEngine;

public class BatSignal : MonoBehaviour {

	public Transform batWillyLogoTrf;
	public AnimationCurve logoScaleCurve;
	public AudioClip changeSound;
	public SimpleSwitch mySwitch;

	private float logoAnimTimer;
	private Vector3 logoScale = Vector3.one;
	private bool logoAnimActive;


	//=====================================================
	void Start()
	{
		SetupBatSignal();
	}

	//====================================================
	void Update()
	{
		if (logoAnimActive)
		{
			if(ManageLogoAnim())
			{
				EndLogoAnim();
			}
		}
	}

	//---------------------------
	public void SetupBatSignal()
	{
		if(GameState.instance.gameOptions.characterSkin == 0)
		{
			mySwitch.SwitchOff(false);
		}
		else
		{
			mySwitch.SwitchOn(false);
		}

		if(GameState.instance.IsCharacterChangeEnabled())
		{
			mySwitch.SetSwitchEnabled(true);
		}
		else
		{
			mySwitch.SetSwitchEnabled(false);
		}

	}

	private void OnActivatorEvent(Global.eItemState action)
	{
		switch (action)
		{
			case Global.eItemState.ON:
				PlayersManager.instance.SetCharacterToPlayer(1, true);
				break;
			case Global.eItemState.OFF:
				PlayersManager.instance.SetCharacterToPlayer(0, true);
				break;
			default: break;
		}

		// The logo animation plays for every action, including values that change no character.
		StartLogoAnim();
	}

	//===============================
	private void StartLogoAnim()
	{
		logoAnimActive = true;
		logoAnimTimer = 0;

		// Disabled until EndLogoAnim so the switch cannot fire again mid-animation.
		mySwitch.SetSwitchEnabled(false);

		batWillyLogoTrf.gameObject.SetActive(true);

		SoundManager.instance.PlaySoundAtPosition(changeSound, transform.position, -1, 1.0f, 1.0f);
	}

	//-------------------------
	private void EndLogoAnim()
	{
		logoAnimActive = false;
		mySwitch.SetSwitchEnabled(true);
		batWillyLogoTrf.gameObject.SetActive(false);
	}

	//------------------------
	private bool ManageLogoAnim()
	{
		logoAnimTimer += Time.deltaTime;
		// The curve is sampled by elapsed seconds. x and y share the value while z is kept at 1.
		logoScale.x = logoScaleCurve.Evaluate(logoAnimTimer);
		logoScale.y = logoScale.x;
		batWillyLogoTrf.localScale = logoScale;

		// Always ends after one second, whatever the curve's own length.
		return (logoAnimTimer >= 1.0f);
	}

	//---------------------------
	void OnCharacterSkinChanged()
	{
		SetupBatSignal();
	}
}
