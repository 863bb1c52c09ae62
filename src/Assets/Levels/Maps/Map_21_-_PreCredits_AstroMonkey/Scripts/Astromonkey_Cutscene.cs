/*
 * Plays the pre-credits Astromonkey movie and then returns to the main menu. StartScene fades out,
 * plays music, shows the map title and matches the movie volume to the music volume. The movie
 * ends by an ACCEPT or CANCEL press, the MOVIE_FINISHED event, or reaching 69.5 s of playback,
 * each starting a fade whose FADE_IN_COMPLETED event loads the main menu.
 */
using UnityEngine;

public class Astromonkey_Cutscene : SceneControl 
{
	public PlayMovie moviePlayer;
	private	bool endingMovie;

	//------------------------------------------------------------------------
	public override void StartScene()
	{
		GlobalFader.instance.StartFadeOut (1f);
		SoundManager.instance.PlayMusic (GameState.instance.levelManager.mainMusic, 1f);
		HUDManager.instance.ShowSlidingMessage (Langs._tr(GameState.instance.levelManager.mapName), 1f);
		moviePlayer.SetMovieVolume(SoundManager.instance.bgmMasterVolume);
	}
	
	//------------------------------------------------------------------------
	protected override void Update () 
	{
		if (GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.ACCEPT) ||				
			GameInputManager.instance.GetButtonDown(GameInputManager.eButtonType.CANCEL))
			EndMovie();

		if (!endingMovie && moviePlayer.videoPlayer.time >= 69.5f)
		{
			endingMovie = true;
			GlobalFader.instance.StartFadeIn(2f);		
		}
	}
	//------------------------------------------------------------------------
	public override void OnSceneEvent(string eventTag, string objectName = "")
	{
		switch(eventTag)
		{
			case "MOVIE_FINISHED"			: 	EndMovie();
												break;	

			case "FADE_IN_COMPLETED"		: 
					GameState.instance.GotoMainMenu();
				break;	

			default							: 
				base.OnSceneEvent(eventTag, objectName);	
				break;
		}
	}
	
	//------------------------------------------------------------------------
	private void EndMovie()
	{
		// endingMovie allows a single fade request: once the time check or this method has set it,
		// neither starts another.
		if (endingMovie) return;
		endingMovie = true;

		GlobalFader.instance.StartFadeIn(0.75f);
	}
}
