using UnityEngine;

// Manda OnActivatorEvent a los objetos configurados (puertas, generadores, jefes...)
public class ObjectActivator : MonoBehaviour
{
	public GameObject[] objects;
	public Global.eItemState action = Global.eItemState.OPEN;	// Estado que se manda sin indicar otro

	public void ActivateObjects()
	{
		ActivateObjects(action);
	}

	public void ActivateObjects(Global.eItemState state)
	{
		foreach (GameObject go in objects)
		{
			if (go)
				go.SendMessage("OnActivatorEvent", state, SendMessageOptions.DontRequireReceiver);
		}
	}
}
