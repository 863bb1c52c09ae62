using System.Collections.Generic;
using UnityEngine;

//
// DragPoint: hijo "DragPoint" del gusano, con un collider trigger que marca su zona de arrastre. Mientras arrastra
// (StartDrag .. StopDrag) atrae hacia este punto al jugador que esté dentro de la zona (DraggablePlayer).
//
public class DragPoint : MonoBehaviour
{
	public float dragForce = 20f;

	private bool isDragging;
	private List<Collider2D> charactersInArea = new List<Collider2D>();
	private bool isPaused;


	public bool isPlayerInArea
	{
		get
		{
			RemoveLostCharacters();
			return charactersInArea.Count > 0;
		}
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
		if(isPaused || !isDragging) return;

		RemoveLostCharacters();

		for(int i = 0; i < charactersInArea.Count; i++)
		{
			DraggablePlayer draggable = charactersInArea[i].GetComponentInParent<DraggablePlayer>();
			if(draggable == null) continue;

			Vector2 direction = (Vector2)(transform.position - draggable.transform.position);
			draggable.SetPullForce(direction.normalized * dragForce);
		}
	}


	private void RemoveLostCharacters()
	{
		charactersInArea.RemoveAll(c => c == null || !c.enabled || !c.gameObject.activeInHierarchy);
	}


	private void OnTriggerEnter2D(Collider2D collider)
	{
		if(collider.tag.StartsWith("Character") && !charactersInArea.Contains(collider))
		{
			charactersInArea.Add(collider);
		}
	}


	private void OnTriggerExit2D(Collider2D collider)
	{
		charactersInArea.Remove(collider);
	}


	void OnDisable()
	{
		charactersInArea.Clear();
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
