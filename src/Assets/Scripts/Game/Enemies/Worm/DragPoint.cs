using UnityEngine;

//
// DragPoint: hijo "DragPoint" del gusano, con un collider trigger que marca su zona de arrastre. Mientras arrastra
// (StartDrag .. StopDrag) atrae hacia este punto al jugador que esté dentro de la zona (DraggablePlayer).
//
public class DragPoint : AreaDetector
{
	/// <summary>
	/// Every player in the zone gets this same magnitude, regardless of distance.
	/// </summary>
	public float dragForce = 20f;

	private bool isDragging;
	private bool isPaused;


	public bool isPlayerInArea
	{
		get { return IsPlayerInArea(); }
	}


	public void StartDrag()
	{
		isDragging = true;
	}


	public void StopDrag()
	{
		isDragging = false;
	}


	void FixedUpdate()
	{
		if(isPaused || !isDragging || !IsPlayerInArea()) return;

		for(int i = 0; i < charactersInArea.Count; i++)
		{
			// The collider may belong to a child object, so the DraggablePlayer is looked up the
			// parent chain. Colliders without one are skipped.
			DraggablePlayer draggable = charactersInArea[i].GetComponentInParent<DraggablePlayer>();
			if(draggable == null) continue;

			// Points from the player toward this point, so players are drawn in. At zero distance
			// the normalized vector is zero and no pull is applied.
			Vector2 direction = (Vector2)(transform.position - draggable.transform.position);
			draggable.SetPullForce(direction.normalized * dragForce);
		}
	}


	void OnPauseGame()
	{
		isPaused = true;
	}


	void OnResumeGame()
	{
		isPaused = false;
	}
}
