/*
 * Points HUD arrows at off-screen targets: quest items in one state and recyclers in another, with
 * a quest-advisor arrow in both. SetupForNewMap gathers the targets, builds one arrow per target
 * and stores the camera transforms and character that Update relies on. Each frame, the state
 * follows whether the character's carried item is shown in the radar. Each state switch hides the
 * other group of arrows and arms the entry animation. An arrow is placed where a ray cast from the
 * HUD position, in the target's direction from the game camera, hits the screen-limit colliders.
 */
using UnityEngine;

public class ScreenRadar : MonoBehaviour 
{
	private enum eState
	{
		NONE=0,
		SHOWING_ITEMS,
		SHOWING_RECYCLERS,
		SIGNAL_LOST,
	}

	/// <summary>
	/// Update does nothing unless this is set, and SetupForNewMap does not set it.
	/// </summary>
	public bool radarActive;

	public GameObject itemArrowTemplate;
	public GameObject recyclerArrowTemplate;
	public GameObject questAdvArrowTemplate;

	private eState currentState;

	RadarArrow[] itemArrowObjects;
	RadarArrow[] recyclerArrowObjects;
	RadarArrow questAdvArrowObject;

	LevelManager.QuestItemMapInfo[] questItems;
	Recycler[] recyclers;
	QuestAdvisorMark questAdvMark;

	int screenCollidersLayerMask;
	Transform gameCamTrf;
	Vector2 hudCamPosition;

	Vector2 raycastDir = Vector2.zero;
	Vector3 arrowLocalPos = Vector3.zero;
	Quaternion rotationQuat;

	/// <summary>
	/// A one-slot buffer, so the per-frame raycasts allocate nothing and only the first hit is
	/// used.
	/// </summary>
	RaycastHit2D[] raycastResults = new RaycastHit2D[1];

	Character character;

	/// <summary>
	/// Set on each state change and cleared after one pass of Show calls. Only arrows that appear
	/// in that frame animate in; later ones appear at once.
	/// </summary>
	bool showEnterArrowAnims;	

	public void SetupForNewMap()
	{
		gameObject.SetActive(true);

		questItems = GameState.instance.levelManager.mapQuestItems;
		recyclers = FindObjectsOfType<Recycler>();
		questAdvMark = FindObjectOfType<QuestAdvisorMark>();

		ClearItemArrowsArray();
		ClearRecyclerArrowsArray();

		CreateItemArrowsArray();
		CreateRecyclerArrowsArray();
		CreateQuestAdvisorArrow();

		// Turns the layer index into a single-bit mask, e.g. layer 9 gives 512. If the layer is
		// missing, NameToLayer returns -1 and the shift gives a different mask.
		screenCollidersLayerMask = 1 << LayerMask.NameToLayer("ScreenLimits");
		gameCamTrf = GameCameraControl.instance.transform;
		hudCamPosition = HUDManager.instance.transform.position;

		arrowLocalPos = Vector3.zero;

		character = PlayersManager.instance.player1.character;

		SetCurrentState(eState.SHOWING_ITEMS);
	}

	public void SetupForCutscene()
	{
		gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update () 
	{
		if(!radarActive)
			return;
		
		switch(currentState)
		{
			case eState.SHOWING_ITEMS:
			{
				ShowQuestItems();
				ShowQuestAdvisor();

				if(character.itemCarrier.isShownInRadar)
				{
					SetCurrentState(eState.SHOWING_RECYCLERS);
				}

			}break;

			case eState.SHOWING_RECYCLERS:
			{
				ShowRecyclers();
				ShowQuestAdvisor();

				if(character.itemCarrier.isShownInRadar == false)
				{
					SetCurrentState(eState.SHOWING_ITEMS);
				}

			}break;
		}
	}

	private void ShowQuestItems()
	{
		for(int i = 0; i < questItems.Length; i++)
		{
			// Hides the arrow when its item is inactive or already visible on screen. Indices
			// match because both arrays were built from the same questItems list.
			if(!questItems[i].active || questItems[i].itemRenderer.isVisible)
			{
				itemArrowObjects[i].Hide();
				continue;
			}
			
			UpdateItemArrowPosition( itemArrowObjects[i], questItems[i].item.transform );

			if(!itemArrowObjects[i].isVisible)
			{
				itemArrowObjects[i].Show(showEnterArrowAnims);
			}
		}

		showEnterArrowAnims = false;
	}

	private void UpdateItemArrowPosition(RadarArrow arrow, Transform itemTrf)
	{
		// The direction is taken in world space from the game camera, then reused as the ray
		// direction from the HUD position.
		raycastDir = (Vector2)itemTrf.position - (Vector2)gameCamTrf.position;

		Vector2 normalDir = Vector2.right;
		float angle = Global.Angle360(normalDir, raycastDir);

		// Rays reach 8 units. With no hit, the arrow keeps its previous position and rotation.
		int hitNum = Physics2D.RaycastNonAlloc(hudCamPosition, raycastDir, raycastResults, 8.0f, screenCollidersLayerMask);
		if( hitNum > 0)
		{
			arrowLocalPos = (Vector3)(raycastResults[0].point - hudCamPosition);
			// Arrows sit at z 1 in the radar's local space, the same depth they are given when
			// created.
			arrowLocalPos.z = 1.0f;
			arrow.transform.localPosition = arrowLocalPos;

			// The direction angle, less 90 degrees, becomes a rotation about the view axis.
			rotationQuat = Quaternion.AngleAxis(angle - 90.0f, Vector3.forward);
			arrow.transform.rotation = rotationQuat;
		}
	}


	private void ShowRecyclers()
	{
		for(int i = 0; i < recyclers.Length; i++)
		{
			// Indices of recyclers and recyclerArrowObjects match, because both arrays come from
			// the same FindObjectsOfType result.
			if(recyclers[i].isVisible)
			{
				recyclerArrowObjects[i].Hide();
				continue;
			}
			
			UpdateRecyclerArrowPosition( recyclerArrowObjects[i], recyclers[i].transform );

			if(!recyclerArrowObjects[i].isVisible)
			{
				recyclerArrowObjects[i].Show(showEnterArrowAnims);
			}
		}

		showEnterArrowAnims = false;
	}

	private void ShowQuestAdvisor()
	{
		// Uses Unity's object-to-bool conversion, so a destroyed or missing mark counts as absent.
		if(!questAdvMark)
			return;
		
		if(questAdvMark.isVisible)
		{
			questAdvArrowObject.Hide();
			return;
		}
			
		UpdateQuestAdvisorArrowPosition( questAdvArrowObject, questAdvMark.transform );

		if(!questAdvArrowObject.isVisible)
		{
			questAdvArrowObject.Show(showEnterArrowAnims);
		}
	}

	private void UpdateRecyclerArrowPosition(RadarArrow arrow, Transform recyclerTrf)
	{
		raycastDir = (Vector2)recyclerTrf.position - (Vector2)gameCamTrf.position;

		Vector2 normalDir = Vector2.right;
		float angle = Global.Angle360(normalDir, raycastDir);

		int hitNum = Physics2D.RaycastNonAlloc(hudCamPosition, raycastDir, raycastResults, 8.0f, screenCollidersLayerMask);
		if( hitNum > 0)
		{
			arrowLocalPos = (Vector3)(raycastResults[0].point - hudCamPosition);
			arrowLocalPos.z = 1.0f;

			if(showEnterArrowAnims)
			{
				// On entry, the offset is the gap between the carried item's camera-relative
				// position and the arrow's edge point. The arrow therefore starts at the carried
				// item and moves as RadarArrow scales this offset over its animation.
				Vector3 realArrowPos = character.itemCarrierWorldPosition - gameCamTrf.transform.position;
				Vector2 animOffset = realArrowPos - arrowLocalPos;
				arrow.SetAnimOffset(animOffset);
			}

			arrowLocalPos.x += arrow.currentAnimOffset.x;
			arrowLocalPos.y += arrow.currentAnimOffset.y;

			arrow.transform.localPosition = arrowLocalPos;

			rotationQuat = Quaternion.AngleAxis(angle - 90.0f, Vector3.forward);
			arrow.transform.rotation = rotationQuat;
		}
	}

	private void UpdateQuestAdvisorArrowPosition(RadarArrow arrow, Transform questAdvisorTrf)
	{
		raycastDir = (Vector2)questAdvisorTrf.position - (Vector2)gameCamTrf.position;

		Vector2 normalDir = Vector2.right;
		float angle = Global.Angle360(normalDir, raycastDir);

		int hitNum = Physics2D.RaycastNonAlloc(hudCamPosition, raycastDir, raycastResults, 8.0f, screenCollidersLayerMask);
		if( hitNum > 0)
		{
			arrowLocalPos = (Vector3)(raycastResults[0].point - hudCamPosition);
			arrowLocalPos.z = 1.0f;

			if(showEnterArrowAnims)
			{
				Vector3 realArrowPos = character.itemCarrierWorldPosition - gameCamTrf.transform.position;
				Vector2 animOffset = realArrowPos - arrowLocalPos;
				arrow.SetAnimOffset(animOffset);
			}

			arrowLocalPos.x += arrow.currentAnimOffset.x;
			arrowLocalPos.y += arrow.currentAnimOffset.y;

			arrow.transform.localPosition = arrowLocalPos;

			rotationQuat = Quaternion.AngleAxis(angle - 90.0f, Vector3.forward);
			arrow.transform.rotation = rotationQuat;
		}
	}

	private void HideAllQuestItems()
	{
		if(itemArrowObjects == null || itemArrowObjects.Length == 0)
			return;

		for(int i = 0; i < itemArrowObjects.Length; i++)
		{
			itemArrowObjects[i].Hide();
		}
	}

	private void HideAllRecyclers()
	{
		if(recyclerArrowObjects == null || recyclerArrowObjects.Length == 0)
			return;
		
		for(int i = 0; i < recyclerArrowObjects.Length; i++)
		{
			recyclerArrowObjects[i].Hide();
		}
	}

	private void HideQuestAdvisor()
	{
		if(questAdvArrowObject == null)
			return;
		
		questAdvArrowObject.Hide();
	}

	void CreateItemArrowsArray()
	{
		itemArrowObjects = new RadarArrow[questItems.Length];

		GameObject arrowObj;
		for(int i = 0; i < questItems.Length; i++)
		{
			// Each arrow is parented under the radar, so the localPosition set below is relative
			// to it.
			arrowObj = Instantiate(itemArrowTemplate, transform) as GameObject;
			arrowObj.SetActive(true);

			itemArrowObjects[i] = arrowObj.GetComponent<RadarArrow>();
			itemArrowObjects[i].transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
		}
	}

	void ClearItemArrowsArray()
	{
		if(itemArrowObjects == null || itemArrowObjects.Length == 0)
			return;
		
		for(int i = 0; i < itemArrowObjects.Length; i++)
		{
			// Destroy takes effect at the end of the frame. Nulling the array leaves the Create
			// methods to build new ones.
			Destroy(itemArrowObjects[i].gameObject);
		}

		itemArrowObjects = null;
	}

	void CreateRecyclerArrowsArray()
	{
		recyclerArrowObjects = new RadarArrow[recyclers.Length];

		GameObject arrowObj;
		for(int i = 0; i < recyclers.Length; i++)
		{
			arrowObj = Instantiate(recyclerArrowTemplate, transform) as GameObject;
			arrowObj.SetActive(true);

			recyclerArrowObjects[i] = arrowObj.GetComponent<RadarArrow>();
			recyclerArrowObjects[i].transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
		}
	}

	void ClearRecyclerArrowsArray()
	{
		if(recyclerArrowObjects == null || recyclerArrowObjects.Length == 0)
			return;
		
		for(int i = 0; i < recyclerArrowObjects.Length; i++)
		{
			Destroy(recyclerArrowObjects[i].gameObject);
		}

		recyclerArrowObjects = null;
	}

	void CreateQuestAdvisorArrow()
	{
		// The advisor arrow is created once and kept between maps. It is still hidden and
		// recentred on every setup.
		if(questAdvArrowObject == null)
		{
			GameObject arrowObj = Instantiate(questAdvArrowTemplate, transform) as GameObject;
			arrowObj.SetActive(true);

			questAdvArrowObject = arrowObj.GetComponent<RadarArrow>();
		}

		questAdvArrowObject.Hide();
		questAdvArrowObject.transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
	}

	public void SetSignalLostState(bool state)
	{
		if(state)
		{
			// Update has no SIGNAL_LOST case, so every arrow stays hidden until this is called
			// with false.
			SetCurrentState(eState.SIGNAL_LOST);
		}
		else
		{
			SetCurrentState(eState.SHOWING_ITEMS);
		}
	}
		
	void SetCurrentState(eState state)
	{
		currentState = state;

		switch(currentState)
		{
		case eState.SHOWING_ITEMS:
			{
				// Hides only recyclers; the advisor arrow stays, since both showing states draw
				// it.
				HideAllRecyclers();

				showEnterArrowAnims = true;

			}break;

		case eState.SHOWING_RECYCLERS:
			{
				HideAllQuestItems();

				showEnterArrowAnims = true;

			}break;

		case eState.SIGNAL_LOST:
			{
				HideAllQuestItems();
				HideAllRecyclers();
				HideQuestAdvisor();

			}break;
		}
	}
}
