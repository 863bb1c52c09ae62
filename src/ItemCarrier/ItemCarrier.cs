/*
 * Holds one portable item attached under this object, whose parent carries the Character and
 * Rigidbody2D. PickupItem reparents the item here and records its quest and radar flags, and
 * Update flips it when the character turns left or right. ThrowItem reparents the item to the
 * scene container, restores its original local Z and launches it diagonally. CheckFreeRoomForItem
 * tests for ground or map objects around this point.
 */
using UnityEngine;

public class ItemCarrier : MonoBehaviour
{
    private PortableObject currentItem;
    private int obstacleCheckLayerMask;

    public bool isCarryingItem { get; private set; }
    public bool isQuestItem { get; private set; }
    public bool isShownInRadar { get; private set; }
    const float DETECTION_RADIUS = 0.2f;

    private float throwVelocity;
    private Vector2 leftThrowVector;
    private Vector2 rightThrowVector;
    
    private Character character;
    Rigidbody2D characterRigidbody;
    private Global.eDirection lastLookDirection;

    private float originalLocalPosZ;
    
    private void Awake()
    {
        throwVelocity = 4f;
        // Unit diagonals at 45 degrees; throws scale them by throwVelocity, giving about 2.83 on
        // each axis.
        leftThrowVector = new Vector2(-1f, 1f).normalized;
        rightThrowVector = new Vector2(1f, 1f).normalized;

        character = transform.parent.GetComponent<Character>();
        characterRigidbody = transform.parent.GetComponent<Rigidbody2D>();
        lastLookDirection = Global.eDirection.NONE;

        // Combines the Ground and MapObjects layers into one mask for the free-room check.
        obstacleCheckLayerMask = 1 << LayerMask.NameToLayer("Ground");
        obstacleCheckLayerMask |= 1 << LayerMask.NameToLayer("MapObjects");
    }

    private void Update()
    {
        if (character.lookDirection != lastLookDirection)
        {
            if (isCarryingItem)
            {
                    // Only a change to LEFT or RIGHT flips the carried item.
                    if (character.lookDirection == Global.eDirection.LEFT || character.lookDirection == Global.eDirection.RIGHT)
                    {
                        currentItem.FlipX();
                    }
            }
            
            lastLookDirection = character.lookDirection;
        }
    }

    public bool PickupItem(GameObject item)
    {
        PortableObject portable = item.GetComponent<PortableObject>();
        // A refused pickup returns before any field or parent is changed.
        if (!portable.canPickUpNow)
        {
            return false;
        }
        currentItem = portable;

        isCarryingItem = true;

        BaseQuestItem questItem = item.GetComponent<BaseQuestItem>();
        if (questItem)
        {
            isQuestItem = true;
            isShownInRadar = !questItem.hideInRadar;
        }
        else
        {
            isQuestItem = false;
            isShownInRadar = false;
        }

        // The item's local Z is saved before reparenting so that ThrowItem can restore it.
        originalLocalPosZ = currentItem.transform.localPosition.z;
        currentItem.transform.parent = transform;

        currentItem.StartCarrying();
        return true;
    }

    public bool ThrowItem(Global.eDirection direction)
    {
        // With nothing held, the flags are cleared and the throw still counts as done.
        if (currentItem == null)
        {
            isCarryingItem = false;
            isQuestItem = false;
            isShownInRadar = false;
            return true;
        }

        if (!currentItem.canThrowNow)
        {
            return false;
        }

        currentItem.StopCarrying();

        currentItem.transform.parent = SceneContainer.instance.transform;

        // Devolvemos la Z original
        Vector3 originalLocalPosition = currentItem.transform.localPosition;
        originalLocalPosition.z = originalLocalPosZ;
        currentItem.transform.localPosition = originalLocalPosition;

        // Lanzamos el objeto otra vez
        Vector2 vel = (direction == Global.eDirection.LEFT) ? leftThrowVector * throwVelocity : rightThrowVector * throwVelocity;
        // Adds the carrier's own velocity. For example, throwing right while moving at (3, 0)
        // gives about (5.83, 2.83).
        vel = vel + characterRigidbody.velocity;
        Rigidbody2D rb = currentItem.GetComponent<Rigidbody2D>();
        if (rb != null)
        {
            rb.velocity = vel;
        }

        currentItem = null;
        isCarryingItem = false;
        isQuestItem = false;
        isShownInRadar = false;
        return true;
    }

    public bool CheckFreeRoomForItem()
    {
        // True when no Ground or MapObjects collider lies within 0.2 units of this position.
        if (Physics2D.OverlapCircle(transform.position, DETECTION_RADIUS, obstacleCheckLayerMask) == null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void Reset()
    {
        isCarryingItem = false;
        isQuestItem = false;
        isShownInRadar = false;
        // The held item is destroyed instead of being dropped back into the scene.
        if (currentItem != null)
        {
            Destroy(currentItem.gameObject);
        }
    }
}
