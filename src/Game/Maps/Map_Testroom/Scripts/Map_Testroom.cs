/*
 * Runs the test room scene: Start caches the scene container's Animation and the spaceship, a
 * landing sequence locks player actions, fixes the camera and plays the ship landing clip, and
 * Update ends that sequence once the clip stops. Scene events then stop the ship and steer the
 * character, while other tags fall through to the base handler.
 */
using UnityEngine;

public class Map_Testroom : SceneControl
{
    private Animation sceneAnimation;
    private SpaceshipControl shipControl;


    protected override void Start()
    {
        base.Start();

        sceneAnimation = FindObjectOfType<SceneContainer>().GetComponent<Animation>();
        shipControl = FindObjectOfType<SpaceshipControl>();
    }

    protected override void Update()
    {
        base.Update();

        // Control de la animación de la nave.
        if (isSequenceActive && !sceneAnimation.isPlaying)
            EndLandingSequence();
    }

    public override void StartScene()
    {
        base.StartScene();
    }

    private void StartLandingSequence()
    {
        // Bloqueamos las acciones del jugador.
        GameState.instance.levelManager.SetLevelInSequence(true);
        isSequenceActive = true;

        // Activamos los modos de cámara...
        GameCameraControl.instance.SetFixedMode(true, 5f, 15f);

        // Players inside ship. Start engine and move it...
        shipControl.StartEngine();
        sceneAnimation.Play("TestRoom-ShipLanding");
    }

    private void EndLandingSequence()
    {
        GameState.instance.levelManager.SetLevelInSequence(false);
        isSequenceActive = false;

        GameCameraControl.instance.SetFixedMode(false, 0, 0);
    }

    public override void OnSceneEvent(string eventTag, string objectName = "")
    {
        switch (eventTag)
        {
            // A landed ship stops its engine and the character jumps right, then it stands once it
            // reports being on the ground.
            case "SHIP_LANDED":
                shipControl.StopEngine();
                character.SendAIAction(Character.eActionType.JUMPING, Global.eDirection.RIGHT);
                break;
            case "WILLY_ON_GROUND":
                character.SendAIAction(Character.eActionType.STANDING, Global.eDirection.NONE);
                break;
            default:
                // evento por defecto.
                base.OnSceneEvent(eventTag);
                break;
        }
    }
}
