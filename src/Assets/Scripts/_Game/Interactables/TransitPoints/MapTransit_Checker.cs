/*
 * Polls a transit point every three seconds, starting after one, and opens it once the level has
 * no active quest items; polling stops once the point is open.
 */
using UnityEngine;

public class MapTransit_Checker : MonoBehaviour
{
	public MapTransitPoint myTransitPoint;


	void Start()
	{
		InvokeRepeating("CheckTransitPointStatus", 1.0f, 3.0f);
	}


	private void CheckTransitPointStatus()
	{
		if(myTransitPoint.currentState == Global.eItemState.OPEN)
		{
			CancelInvoke("CheckTransitPointStatus");
			return;
		}

		if(GameState.instance.levelManager.GetActiveQuestItemsCount() < 1)
		{
			myTransitPoint.SetTransitState(Global.eItemState.OPEN);
		}
	}
}
