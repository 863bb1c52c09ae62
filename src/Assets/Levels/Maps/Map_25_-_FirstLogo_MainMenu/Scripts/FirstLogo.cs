/*
 * Runs the startup: sets a 1280×720 window, initialises GameState once, shows each object in logos
 * in turn with a fade-out, a hold and a fade-in, then loads the Astromonkey cutscene.
 * SetSequenceState does each state's entry work, and Update moves between states on the shared
 * currentStepTimer or when GlobalFader reports no fade active. Any key pressed while no fade runs
 * and before EXITING_SCENE jumps to LOGO_EXIT.
 */
using UnityEngine;

public class FirstLogo : MonoBehaviour 
{
	private	enum eSequenceState
	{
		INIT_VIDEO			=0,
		INIT_GAME,
		LOGO_ENTER,	
		LOGO_WAIT,
		LOGO_EXIT,
		EXITING_SCENE,
		END
	};

	private eSequenceState	currentState;

	public float			fadingTime;
	public float			waitTime;
	public GameObject[]		logos;

	private int				logoIndex;
	private float			currentStepTimer;

	private bool			initialized;

	private Resolution		deskResol;

	//------------------------------------------------------------------------
	private void Initialize()
	{
		if (initialized) return;
		initialized = true;

		// Because of this call, the first entry into INIT_GAME leaves the state at INIT_VIDEO, so
		// the window mode is set and 0.02 s waited a second time; on the next entry Initialize
		// returns early and INIT_GAME stays.
		SetSequenceState( eSequenceState.INIT_VIDEO);
		Cursor.visible = false;

		// deskResol is filled by GetDesktopResolution in the INIT_VIDEO step just before this
		// call.
		GameState.instance.desktopResolution = deskResol;
		GameState.instance.Initialize();

		Vector3 camPos = GameCameraControl.instance.transform.position;
		camPos.x = camPos.y = 0;
		GameCameraControl.instance.transform.position = camPos;
		BGCameraControl.instance.SetEnabled(true);
	}
	//------------------------------------------------------------------------
	private void	Start () 
	{
		SetSequenceState( eSequenceState.INIT_VIDEO);
	}
	//------------------------------------------------------------------------
	private void  Update () 
	{
		// The timer runs down in every state; only INIT_VIDEO and LOGO_WAIT read it.
		currentStepTimer -= Time.deltaTime;

		switch (currentState)
		{
			case eSequenceState.INIT_VIDEO	:	
				if (currentStepTimer < 0)
				{
					GetDesktopResolution();
					SetSequenceState(eSequenceState.INIT_GAME);
				}
				break;

        	case eSequenceState.INIT_GAME	:	
				// With an empty logos array StartFirstLogo changes nothing, so the state stays
				// here until a key press leads to LOGO_EXIT.
				StartFirstLogo();
				break;

			case eSequenceState.LOGO_ENTER	:	
				if (!GlobalFader.instance.isFadeActive)
					SetSequenceState(eSequenceState.LOGO_WAIT);
				break;

			case eSequenceState.LOGO_WAIT	:	
				if (currentStepTimer < 0)
					SetSequenceState(eSequenceState.LOGO_EXIT);
				break;

			case eSequenceState.LOGO_EXIT	:	
				if (!GlobalFader.instance.isFadeActive)
					GoToNextLogo();
				break;
				
			case eSequenceState.EXITING_SCENE	:	
				SetSequenceState(eSequenceState.END);
				GameState.instance.GoToAstromonkeyCutscene();
				break;


		}

		// Relies on the enum order: every state declared before EXITING_SCENE can be skipped.
		if (Input.anyKeyDown && !GlobalFader.instance.isFadeActive && currentState < eSequenceState.EXITING_SCENE)
			SetSequenceState(eSequenceState.LOGO_EXIT);
	}

	//	========================================================================
	// Local

	//------------------------------------------------------------------------
	private void SetSequenceState(eSequenceState state)
	{
		currentState = state;

		switch (currentState)
		{
			case eSequenceState.INIT_VIDEO	:	
				SetWindowMode();
				currentStepTimer = 0.02f;
				break;

			case eSequenceState.INIT_GAME	:	
				Initialize();
				GlobalFader.instance.StartFadeOut (fadingTime);
				break;

			case eSequenceState.LOGO_ENTER	:	
				GlobalFader.instance.StartFadeOut (fadingTime);
				break;

			case eSequenceState.LOGO_WAIT	:	
				currentStepTimer = waitTime;
				break;

			case eSequenceState.LOGO_EXIT	:	
				GlobalFader.instance.StartFadeIn (fadingTime);
				break;
		}
	}
	//------------------------------------------------------------------------
	void StartFirstLogo()
	{
		if (logos.Length > 0)
		{
			SetSequenceState(eSequenceState.LOGO_ENTER);
			logos[0].SetActive(true);
		}
	}
	//------------------------------------------------------------------------
	void GoToNextLogo()
	{
		// With three logos, leaving index 0 or 1 shows the next logo, and leaving index 2 enters
		// EXITING_SCENE.
		if (logoIndex < logos.Length-1)
		{
			logos[logoIndex].SetActive(false);
			logoIndex ++;
			logos[logoIndex].SetActive(true);
			SetSequenceState(eSequenceState.LOGO_ENTER);
		}
		else
			SetSequenceState(eSequenceState.EXITING_SCENE);
	}

	//------------------------------------------------------------------------
	void SetWindowMode()
	{
		Screen.SetResolution(1280, 720, false);
	}
	//------------------------------------------------------------------------
	void GetDesktopResolution()
	{
		deskResol = Screen.currentResolution;
	}


}
