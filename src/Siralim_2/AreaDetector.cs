using System.Collections.Generic;
using UnityEngine;

//
// AreaDetector: dice si el jugador está dentro de la zona que marcan los colliders trigger de su objeto.
//
public class AreaDetector : MonoBehaviour
{
	protected List<Collider2D> charactersInArea = new List<Collider2D>();


	public bool IsPlayerInArea()
	{
		charactersInArea.RemoveAll(c => c == null || !c.enabled || !c.gameObject.activeInHierarchy);
		return charactersInArea.Count > 0;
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
}
