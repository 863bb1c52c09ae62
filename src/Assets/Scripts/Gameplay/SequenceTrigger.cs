using UnityEngine;

//
// SequenceTrigger: zona (collider trigger) que lanza una secuencia de la escena (SceneControl.StartSequence) cuando
// entra el personaje. Con onlyOnce y PersistentState no vuelve a lanzarse en otra visita del mapa.
//
public class SequenceTrigger : MonoBehaviour
{
	public string sequenceTag;
	public bool onlyOnce = true;

	private PersistentState myPersistentState;
	private bool alreadyUsed;


	void Start()
	{
		myPersistentState = GetComponent<PersistentState>();
	}


	void OnTriggerEnter2D(Collider2D collider)
	{
		if(alreadyUsed || !collider.tag.StartsWith("Character")) return;

		GameState.instance.levelManager.sceneControl.StartSequence(sequenceTag);

		if(onlyOnce)
		{
			alreadyUsed = true;
			if(myPersistentState) myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);
		}
	}
}
