/*
 * Detects whether an object rests on ground-like colliders or sits over enemies by testing an
 * axis-aligned box offset from its transform, and reads the tile slope at a separate probe point.
 * InitializeStaticData builds the shared layer masks and must run before any query. Awake turns
 * the box offset and size into corner offsets, which UpdateState and GetDamageComponent add to the
 * current position. isGrounded and isOverEnemy keep their values until the next UpdateState, while
 * groundSlope is worked out again on every read.
 */
using UnityEngine;

public class GroundChecker : MonoBehaviour
{
	public bool isCharacter;
	public Vector2 checkerOffset;

	public Vector2 checkerSize;

	public Vector2 groundPropertiesDetectPoint;

	/// <summary>
	/// Until this runs, both masks are zero, so every overlap test filters out all layers and finds
	/// nothing.
	/// </summary>
	public static void InitializeStaticData()
	{
		GroundChecker.groundedLayerMask = 1 << LayerMask.NameToLayer("Ground");
		GroundChecker.groundedLayerMask |= 1 << LayerMask.NameToLayer("MapObjects");
		GroundChecker.groundedLayerMask |= 1 << LayerMask.NameToLayer("QuestItems");
		GroundChecker.overEnemyLayerMask = 1 << LayerMask.NameToLayer("Enemies");
	}

	public bool isGrounded { get; private set; }

	public bool isOverEnemy { get; private set; }

	public TileMapManager.eGroundSlope groundSlope
	{
		get
		{
			return this.CheckGroundSlope();
		}
	}

	private void Awake()
	{
		// Corner A is the top-left of the box and B the bottom-right; for example, offset (0,-0.5)
		// and size (0.4,0.1) give A (-0.2,-0.45) and B (0.2,-0.55).
		this.areaPointAOffset.x = this.checkerOffset.x - this.checkerSize.x / 2f;
		this.areaPointAOffset.y = this.checkerOffset.y + this.checkerSize.y / 2f;
		this.areaPointBOffset.x = this.checkerOffset.x + this.checkerSize.x / 2f;
		this.areaPointBOffset.y = this.checkerOffset.y - this.checkerSize.y / 2f;
		// The buffer has room for three hits, so each overlap count is capped at three.
		this.checkResults = new Collider2D[3];
		this.isGrounded = false;
		this.isOverEnemy = false;
	}

	public void UpdateState()
	{
		this.areaPointA.x = base.transform.position.x + this.areaPointAOffset.x;
		this.areaPointA.y = base.transform.position.y + this.areaPointAOffset.y;
		this.areaPointB.x = base.transform.position.x + this.areaPointBOffset.x;
		this.areaPointB.y = base.transform.position.y + this.areaPointBOffset.y;
		int hitCount = Physics2D.OverlapAreaNonAlloc(this.areaPointA, this.areaPointB, this.checkResults, GroundChecker.groundedLayerMask);
		this.isGrounded = (hitCount > 0);
		hitCount = Physics2D.OverlapAreaNonAlloc(this.areaPointA, this.areaPointB, this.checkResults, GroundChecker.overEnemyLayerMask);
		// A non-character needs at least two enemy-layer hits, while a character needs only one.
		this.isOverEnemy = (this.isCharacter ? (hitCount > 0) : (hitCount > 1));
	}

	/// <summary>
	/// Rebuilds the box from the current position instead of reusing the one from UpdateState, then
	/// returns the first ground-layer hit in buffer order that has a ContactDamage, or null.
	/// </summary>
	public ContactDamage GetDamageComponent()
	{
		this.areaPointA.x = base.transform.position.x + this.areaPointAOffset.x;
		this.areaPointA.y = base.transform.position.y + this.areaPointAOffset.y;
		this.areaPointB.x = base.transform.position.x + this.areaPointBOffset.x;
		this.areaPointB.y = base.transform.position.y + this.areaPointBOffset.y;
		int hitCount;
		hitCount = Physics2D.OverlapAreaNonAlloc(this.areaPointA, this.areaPointB, this.checkResults, GroundChecker.groundedLayerMask);
		if (hitCount > 0)
		{
			for (int i = 0; i < hitCount; i++)
			{
				ContactDamage contactDamage = this.checkResults[i].GetComponent<ContactDamage>();
				if (contactDamage != null)
				{
					return contactDamage;
				}
			}
		}
		return null;
	}

	private TileMapManager.eGroundSlope CheckGroundSlope()
	{
		// The probe is a single point that keeps the transform's z value.
		this.groundPropsPoint.Set(base.transform.position.x + this.groundPropertiesDetectPoint.x, base.transform.position.y + this.groundPropertiesDetectPoint.y, base.transform.position.z);
		return GameState.instance.tilemapManager.GetTileSlopeAtPosition(this.groundPropsPoint);
	}

	private void OnDrawGizmos()
	{
		// Restores the previous gizmo colour so drawing done afterwards is not turned yellow.
		Color previousColor = Gizmos.color;
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(base.transform.position + (Vector3)this.checkerOffset, this.checkerSize);
		Gizmos.DrawWireSphere(base.transform.position + (Vector3)this.groundPropertiesDetectPoint, 0.03f);
		Gizmos.color = previousColor;
	}

	private Vector2 areaPointAOffset = Vector2.zero;

	private Vector2 areaPointBOffset = Vector2.zero;

	private Vector2 areaPointA = Vector2.zero;

	private Vector2 areaPointB = Vector2.zero;

	private static int groundedLayerMask;

	private static int overEnemyLayerMask;

	private Collider2D[] checkResults;

	private Vector3 groundPropsPoint = Vector3.zero;
}
