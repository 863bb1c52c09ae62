using UnityEngine;

//
// WallBreaker: pared que se rompe al recibir OnActivatorEvent(OPEN u ON): se quitan sus colliders y renderers
// (los suyos y los de sus hijos) con una explosión de piedras. Guarda el estado si tiene PersistentState.
//
public class WallBreaker : MonoBehaviour
{
	private bool isBroken;
	private PersistentState myPersistentState;


	void Awake()
	{
		myPersistentState = GetComponent<PersistentState>();
	}


	void Start()
	{
		if(myPersistentState != null)
		{
			myPersistentState.UpdatePersistentState();

			if(myPersistentState.stateValue == Global.eItemState.DESTROYED)
			{
				SetWallBroken();
			}
		}
	}


	private void OnActivatorEvent(Global.eItemState action)
	{
		switch(action)
		{
			case Global.eItemState.OPEN:
			case Global.eItemState.ON:
				BreakWall();
			break;
		}
	}


	private void BreakWall()
	{
		if(isBroken) return;

		// Piedras donde estaba cada trozo de pared
		Collider2D[] pieces = GetComponentsInChildren<Collider2D>();
		for(int i = 0; i < pieces.Length; i++)
		{
			Vector3 fxPos = pieces[i].transform.position;
			fxPos.z = transform.position.z - 0.1f;
			FXManager.SpawnFX(FXManager.eFXType.STONE_BURST_MEDIUM_BROWN, fxPos);
		}

		if(myPersistentState != null)
		{
			myPersistentState.SetPersistentState(Global.eItemState.DESTROYED);
		}

		SetWallBroken();
	}


	private void SetWallBroken()
	{
		isBroken = true;

		Collider2D[] colliders = GetComponentsInChildren<Collider2D>();
		for(int i = 0; i < colliders.Length; i++)
		{
			colliders[i].enabled = false;
		}

		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for(int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = false;
		}
	}
}
