/*
 * A boss variant that throws barrels along computed ballistic arcs during two scripted attack
 * actions, and removes itself at start if its map quest is already done. The AI picks an attack
 * mode by action tag and starts the throw animation on a timer; animation events then show the
 * held barrel and, on the throw frame, spawn a barrel whose launch velocity lands it on the
 * current target point.
 */
using UnityEngine;

public class Astromonkey_map07 : Astromonkey
{
    public GameObject shotPrefab;
    public float shootRate1;
    public float shootRate2;
    public float shootAngle;
	
    private float shootTimer;
    private float shotLifeTime;
    private Renderer holdBarrelRenderer;
    private Vector3 throwStartPoint;
    private Vector3[] throwTargetPoints;
    private Vector3 currTargetPoint;
    private int currTargetIndex;

    protected override void Start()
    {
        if( QuestsManager.instance.IsQuestCompleted( QuestsManager.eQuestID.MAP07_DEFEAT_ASTROMONKEY ) )
        {
            Destroy( gameObject );
            return;
        }

        // Guards against running setup twice.
        if (started)
            return;

        base.Start();

        shootTimer = 0;
        shotLifeTime = 0;
        throwStartPoint = transform.Find("ThrowPoint").transform.position;

        throwTargetPoints = new Vector3[3];
        throwTargetPoints[0] = transform.Find("ThrowTargetPoint0").transform.position;
        throwTargetPoints[1] = transform.Find("ThrowTargetPoint1").transform.position;
        throwTargetPoints[2] = transform.Find("ThrowTargetPoint2").transform.position;
        currTargetPoint = throwTargetPoints[0];
        currTargetIndex = 0;

        holdBarrelRenderer = transform.Find("HoldingBarrel").GetComponent<Renderer>();
        holdBarrelRenderer.enabled = false;

        myBodyAnim.AnimationEventTriggered = OnAnimationEvent;
    }

    protected override void ManageAI()
    {
        base.ManageAI();

        if(currentBehaviour == eNPCBehaviour.AI_MODE && currentAction == AINode.eActionType.SPECIAL_ACTION)
        {
            switch(currentActionTag)
            {
                case "ATTACK_MODE_1":
                    ManageAttackMode1();
                    break;

                case "ATTACK_MODE_2":
                    ManageAttackMode2();
                    break;
            }
        }
    }

    private void ManageAttackMode1()
    {
        // The timer only counts down while no throw is playing, so shootRate1 is the gap between
        // throws; mode 1 keeps the current target and lifetime, and before any mode 2 throw that
        // lifetime is zero, which DonkeyBarrel treats as never expiring.
        if(!myBodyAnim.IsPlaying("Throw_high"))
        {
            shootTimer -= Time.deltaTime;
            if(shootTimer <= 0)
            {
                shootTimer = shootRate1;
                myBodyAnim.Play("Throw_high");
            }
        }
    }

    private void ManageAttackMode2()
    {
        if(!myBodyAnim.IsPlaying("Throw_high"))
        {
            shootTimer -= Time.deltaTime;
            if(shootTimer <= 0)
            {
                shootTimer = shootRate2;

                // Targets cycle 1, 2, 0, 1 and so on, starting from index 0 set in Start.
                currTargetIndex = (currTargetIndex + 1) % 3;
                currTargetPoint = throwTargetPoints[currTargetIndex];

                shotLifeTime = 7f;

                myBodyAnim.Play("Throw_high");
            }
        }
    }

    private void OnAnimationEvent(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip currClip, int currFrame)
    {
        switch(currClip.frames[currFrame].eventInfo)
        {
            case "HOLD_BARREL":
                holdBarrelRenderer.enabled = true;
                break;

            case "THROW_BARREL":
                holdBarrelRenderer.enabled = false;
                Shoot();
                break;
        }
    }

    private void Shoot()
    {
        // Uses whichever target and lifetime were current when the throw frame fires.
        GameObject shotGO = Instantiate(shotPrefab, throwStartPoint, shotPrefab.transform.rotation) as GameObject;
        shotGO.transform.parent = SceneContainer.instance.transform;
        shotGO.GetComponent<Rigidbody2D>().velocity = GetBallisticVelocity();

        DonkeyBarrel barrelAI = shotGO.GetComponent<DonkeyBarrel>();
        barrelAI.maxLifeTime = shotLifeTime;
        barrelAI.mapZoneID = this.mapZoneID;
    }

    /// <summary>
    /// Direction (dx, dx·tanθ) points at shootAngle, and speed comes from the range formula R =
    /// v²·sin2θ / g with the range stretched by dy/tanθ; e.g. θ 45°, dx 4, dy 2, g 9.81 gives range
    /// 6 and speed √58.86 ≈ 7.67 along (0.71, 0.71).
    /// </summary>
    private Vector2 GetBallisticVelocity()
    {
        Vector2 ret = new Vector2();

        ret.x = Mathf.Abs(throwStartPoint.x - currTargetPoint.x);
        float distY = Mathf.Abs(throwStartPoint.y - currTargetPoint.y);

        float distX = ret.x;

        float angRad = shootAngle * Mathf.Deg2Rad;

        ret.y = distX * Mathf.Tan(angRad);
        distX += distY / Mathf.Tan(angRad);

        float vel = Mathf.Sqrt((distX * Physics2D.gravity.magnitude) / (Mathf.Sin(2 * angRad)));

        // Only the horizontal sign depends on which side the target is; the vertical component
        // points upward for any angle between 0 and 90 degrees.
        if(currTargetPoint.x < throwStartPoint.x)
            ret.x = -ret.x;

        return ret.normalized * vel;        
    }

    protected override void SetCurrentAnimation()
    {
        if (lastAction == currentAction && lastLookDirection == lookDirection)
            return;

        // Hides the held barrel whenever the action or facing changes, so an interrupted throw
        // leaves no barrel in hand.
        holdBarrelRenderer.enabled = false;
        base.SetCurrentAnimation();
    }
}
