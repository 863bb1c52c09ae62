/*
 * Plays the menu music, fades out at start and, after an ASTROMONKEY_CUTSCENE_TIMEOUT event, fades
 * and loads the Astromonkey cutscene. Start and Update are overridden with empty bodies, so the
 * base versions do not run here.
 */
using UnityEngine;

public class MainMenu : SceneControl 
{
	/// <summary>
	/// Set by the timeout event so that only that fade's completion loads the cutscene; it is
	/// cleared first, so a later FADE_IN_COMPLETED does nothing.
	/// </summary>
	private bool	goingToCutscene;

	//------------------------------------------------------------------------
	protected override void Start ()
	{
	}
	//------------------------------------------------------------------------
	protected override void Update () 
	{
	}
	//------------------------------------------------------------------------
	public override void StartScene()
	{
		SoundManager.instance.PlayMusic(GameState.instance.levelManager.mainMusic, 1f);
		GlobalFader.instance.StartFadeOut (0.5f);
	}
	//------------------------------------------------------------------------
	public override void OnSceneEvent(string eventTag, string objectName = "")
	{
		switch(eventTag)
		{
			case "ASTROMONKEY_CUTSCENE_TIMEOUT"	: 	goingToCutscene = true;
													GlobalFader.instance.StartFadeIn(1f);
													break;

			case "FADE_IN_COMPLETED"			:
													if (goingToCutscene)
													{
														goingToCutscene = false;
														GameState.instance.GoToAstromonkeyCutscene();
													}
													break;

			default : 								base.OnSceneEvent(eventTag, objectName);
													break;
		}
	}
}
