/*
 * Every frame, asks the shared AINavMesh2D pathfinder for a path from this object to the target's
 * position and stores it. In the editor, the stored path is drawn as yellow segments with white
 * spheres at both ends.
 */
using UnityEngine;

using AINavMesh2D;

public class AINavMeshBot : MonoBehaviour
{
    public GameObject target;
    public Vector2[] path;
    private Vector2 finalPos;

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        // target must be assigned. Converting to Vector2 drops the target's z.
        finalPos = target.transform.position;
        path = AINavMeshGenerator.pathfinder.FindPath(transform.position, finalPos, this.gameObject);
    }

    private void OnDrawGizmos()
    {
        if (path != null)
        {            
            // A path with fewer than two points draws no segments, but the end spheres are still
            // drawn.
            for (int i=0; i<path.Length-1; i++)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawLine(path[i], path[i + 1]);
            }

            Gizmos.color = Color.white;
            Gizmos.DrawSphere(transform.position, 0.1f);

            Gizmos.color = Color.white;
            Gizmos.DrawSphere(finalPos, 0.1f);
        }
    }
}
