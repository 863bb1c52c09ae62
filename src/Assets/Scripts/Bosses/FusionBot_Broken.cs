/*
 * Plays the boss's destruction sequence as an Enemy whose own Start only records a spot just in
 * front of it and then deactivates the object. StartBlowUpFX repeats CastExplosions every 0.15
 * seconds. That gives ten small explosions with sound at random points around the body, then one
 * large final explosion. Broken parts are thrown out, the scene receives the FUSIONBOT_BLOWUP_END
 * event, and the object is destroyed. Update overrides the base one and only honours the pause
 * flag.
 */
using UnityEngine;

public class FusionBot_Broken : Enemy
{
    public AudioClip soundSmashBlowUp;
    public GameObject[] brokenParts;
    public float partsImpulseForce;
    public float maxPartsTorque;

    private Vector3 exploPos;
    private int exploCount;

    ////////////////////////////////////////////////////////////
    // METHODS
    ////////////////////////////////////////////////////////////

    protected override void Start()
    {
        exploPos = transform.position;
        exploPos.z -= 0.1f;
        gameObject.SetActive( false );
    }

    protected override void Update()
    {        
        if ( isPaused )
            return;
    }

    private void StartBlowUpFX()
    {
        InvokeRepeating("CastExplosions", 0.0f, 0.15f);
    }

    private void CastExplosions()
    {
        // Ten small blasts at 0.15 second spacing, starting at zero delay, put the final blast on
        // the eleventh call, about 1.5 seconds in.
        if ( exploCount < 10 )
        {
            // The offset lies within one unit of the centre, and z is then forced 0.1 in front of
            // the body.
            exploPos = transform.position + Random.insideUnitSphere;
            exploPos.z = transform.position.z - 0.1f;
            ExplosionCaster.CastExplosion( exploPos, 0.5f, 0.0f, Global.ePlayerId.ENEMY, ExplosionCaster.eExplosionLayer.NODAMAGE, 0.7f );
            myAudioSource.PlayOneShot( soundDeath, 0.4f * SoundManager.instance.fxMasterVolume );
            exploCount++;
        }
        else
        {
            exploPos = transform.position;
            exploPos.z -= 0.1f;
            ExplosionCaster.CastExplosion( exploPos, 3.0f, 0.0f, Global.ePlayerId.ENEMY, ExplosionCaster.eExplosionLayer.NODAMAGE, 0.7f );
            SoundManager.instance.PlaySoundAtPosition( soundSmashBlowUp, transform.position, mapZoneID, 1.0f, 1.0f );
            CreateBrokenParts();
            GameState.instance.levelManager.sceneControl.OnSceneEvent("FUSIONBOT_BLOWUP_END", "");
            // Cancelling before Destroy stops the repeat from running again on this object.
            CancelInvoke("CastExplosions");
            Destroy(gameObject);
        }
    }


    private void CreateBrokenParts()
    {
        // The fixed offsets and launch angles are matched by index to brokenParts. A brokenParts
        // array longer than these five entries would index past them.
        Vector3[] positions = new Vector3[]{ new Vector3(0.0f, 0.5f), new Vector3(-0.5f, 0.42f), new Vector3(-0.2f, 0.45f), new Vector3(0.1f, 0.45f), new Vector3(0.45f, 0.4f) };
        float[] angles = new float[]{ 0.0f, 130.0f, 110.0f, 85.0f, 65.0f }; 

        Vector3 pos = transform.position + positions[0];
        // Each part keeps the z depth of its own prefab, so sorting follows the prefab rather than
        // the boss.
        pos.z = brokenParts[0].transform.position.z;
        Instantiate( brokenParts[0], pos, brokenParts[0].transform.rotation, SceneContainer.instance.transform ); 
        // Part 0 is placed without force. Every later part gets an impulse along its angle times
        // partsImpulseForce, plus a random spin within plus or minus maxPartsTorque.
        for ( int i = 1; i < brokenParts.Length; ++i )
        {
            pos = transform.position + positions[i];
            pos.z = brokenParts[i].transform.position.z;
            GameObject go = (GameObject)Instantiate( brokenParts[i], pos, brokenParts[i].transform.rotation, SceneContainer.instance.transform );
            Vector2 force = (Vector2)Global.GetVectorForAngle(angles[i]) * partsImpulseForce;
            Rigidbody2D rigidBoody = go.GetComponent<Rigidbody2D>();
            rigidBoody.AddForce(force, ForceMode2D.Impulse);
            rigidBoody.AddTorque( Random.Range(-maxPartsTorque, maxPartsTorque) );
        }
    }



}
