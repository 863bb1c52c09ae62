using UnityEngine;

// La nave de WillyTravel_Cutscene: la escena le manda "OnDialogEnded" al acabar la despedida de Willy, y despega.
public class TravelShip : MonoBehaviour
{
	public Animation takeOff;

	void OnDialogEnded()
	{
		takeOff.Play();
	}
}
