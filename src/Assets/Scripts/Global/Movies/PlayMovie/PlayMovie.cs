/*
 * Plays a video clip into a 1280×720 render texture and syncs dialogs and effect objects to the
 * playback clock. Start hides every effect object, centres the game camera on this object, and
 * wires the texture, the audio output and the end-of-clip event that sends MOVIE_FINISHED to the
 * scene controller. Each Update launches, once, any dialog whose time has passed, after stopping
 * the one still running. It also keeps each effect object active only inside its time window.
 * StopMovieToExit halts playback and the running dialog and blacks out the renderer.
 */
using UnityEngine;
using UnityEngine.Video;

public class PlayMovie : MonoBehaviour
{
    public VideoClip videoClip;
    public VideoPlayer videoPlayer;
    public AudioSource audioSource;
    public Renderer render;
    /// <summary>
    /// Last launched entry, kept so stopDialogs can end its conversation; null until the first
    /// dialog launches.
    /// </summary>
    private DialogForMovie currentDialog;

    [System.Serializable]
    public class DialogForMovie
    {
        public Dialog dialog;
        public float timeToLaunch;
        [HideInInspector]
        public bool played = false;
    }

    [System.Serializable]
    public class EffectsForMovie
    {
        public GameObject gameObject;
        /// <summary>
        /// Seconds of video time, compared with videoPlayer.time. Both ends of the window count as
        /// inside.
        /// </summary>
        public float timeToStart;
        public float timeToEnd;
    };

    public DialogForMovie[] dialogsForMovie;
    public EffectsForMovie[] effectsForMovie;

    /// <summary>
    /// When false, nothing plays until playMovie is called.
    /// </summary>
    public bool playOnStart = true;

    // Use this for initialization
    void Start()
    {
        //Disable all effects by default
        for (int a = 0; a < effectsForMovie.Length; a++)
        {
            EffectsForMovie currEffect = effectsForMovie[a];
            // Entries whose GameObject is unassigned are skipped here and in Update.
            if (currEffect.gameObject)
                currEffect.gameObject.SetActive(false);
        }

        //Center camera at start
        GameCameraControl.instance.SetupStartPosition(new Vector3(transform.position.x, transform.position.y, -10f));

        videoPlayer.playOnAwake = false;
        videoPlayer.clip = videoClip;

        //Render target texture - In-Game mode
        RenderTexture renderTexture = new RenderTexture(1280, 720, 0, RenderTextureFormat.ARGB32);
        renderTexture.autoGenerateMips = false;
        renderTexture.filterMode = FilterMode.Point;
        renderTexture.anisoLevel = 0;
        renderTexture.Create();

        videoPlayer.targetTexture = renderTexture;
        // The renderer is optional; without one, this script shows the texture nowhere.
        if (render)
        {
            videoPlayer.targetMaterialRenderer = render;
            render.material.mainTexture = renderTexture;
        }

        //Audio
        videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
        // Only audio track 0 is routed to audioSource.
        videoPlayer.SetTargetAudioSource(0, audioSource);

        // EndReached runs when the clip reaches its end and reports MOVIE_FINISHED.
        videoPlayer.loopPointReached += EndReached;

        if (playOnStart)
        {
            //Play movie
            videoPlayer.Play();
        }
    }
    
    //Moviplayer events
    public void playMovie()
    {
        if (!videoPlayer.isPlaying)
            videoPlayer.Play();
    }

    public void stopMovie()
    {
        if (videoPlayer.isPlaying)
            videoPlayer.Stop();
    }



    // Update is called once per frame
    void Update()
    {
        //Dialogs
        for (int a=0;a< dialogsForMovie.Length;a++)
        {
            DialogForMovie currDial = dialogsForMovie[a];
            // For example, with dialogs at 2 s and 5 s, at 5.1 s only the second is unplayed, so
            // it stops the first and launches. If one frame passes both times, both launch in
            // array order and the second stops the first at once.
            if (videoPlayer.time >= currDial.timeToLaunch)
            {
                if (!currDial.played)
                {
                    // Stops the previous conversation before launching, so at most one dialog from
                    // this list runs.
                    stopDialogs();
                    currDial.played = true;

                    //Launch dialog
                    currDial.dialog.launchConversation();
                    //dialog goes to false the instant that a new conversation is launched, so we save manually that we are doing the dialog
                    currentDialog = currDial;
                }
            }
        }

        //Effects
        for (int a = 0; a < effectsForMovie.Length; a++)
        {
            EffectsForMovie currEffect = effectsForMovie[a];
            // Re-evaluated every frame, so seeking works both ways. For example, a window from 3
            // to 6 shows the object from 3.0 s through 6.0 s and hides it otherwise.
            if (videoPlayer.time >= currEffect.timeToStart && videoPlayer.time <= currEffect.timeToEnd)
            {
                if (currEffect.gameObject)
                    currEffect.gameObject.SetActive(true);
            }
            else
            {
                if (currEffect.gameObject)
                    currEffect.gameObject.SetActive(false);
            }
        }
    }

    private void stopDialogs()
    {
        if (currentDialog != null)
        {
            // Only a conversation that is neither CLOSED nor DESTROYED is stopped.
            if (currentDialog.dialog.currentState != Global.eItemState.CLOSED && currentDialog.dialog.currentState != Global.eItemState.DESTROYED)
                currentDialog.dialog.stopConversation();
        }
    }

    //Exit cinematic forced by user
    public void StopMovieToExit()
    {
        // Does nothing when the video is not playing, and that includes the dialog stop and the
        // black-out.
        if (videoPlayer.isPlaying)
        {
            videoPlayer.Stop();
            stopDialogs();

            if (render)
                render.material.color = Color.black;
        }
    }



    void EndReached(UnityEngine.Video.VideoPlayer vp)
    {
        GameState.instance.levelManager.sceneControl.OnSceneEvent("MOVIE_FINISHED", "");
    }

    //Call this method from EditorEvents to modify the movie call
    public void SetMovieVolume(float value)
    {
        // Track 0's target is the audioSource set in Start, so this sets that source's volume.
        videoPlayer.GetTargetAudioSource(0).volume = value;
    }
}
