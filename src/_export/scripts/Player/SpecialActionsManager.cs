/*
 * Finds interactable objects near the owner, picks the one special action to offer, and shows a
 * matching icon. UpdateSpecialActionsState runs a non-allocating circle overlap on the
 * InteractItems layer. It clears every availability flag, then sets them by collider tag and
 * records the matched GameObject for each kind. Portable items are further gated by free room in
 * the ItemCarrier, and quest items also by being ACTIVE. Both SetEnabled and the scan end by
 * refreshing the icon, whose sprite follows the priority in GetSpecialActionAvailable; disabling
 * actions or carrying an item hides it.
 */
using UnityEngine;

public class SpecialActionsManager: MonoBehaviour
{
	public enum eSpecialActionType
	{
		NONE=0,
		SHOP,
		PORTABLE_ITEM,
		DOOR,
		LEVER, 
		SAVEGAME_POINT,
		NPC,
		TELEPORT,
		SIMPLE_SWITCH
	}
	
	/// <summary>
	/// True when the last portable-type hit in a scan was tagged QuestItem; a later PortableItem
	/// hit in the same scan clears it.
	/// </summary>
	private bool isQuestItem;
	
	/// <summary>
	/// The current* fields are written when their kind is found but are not cleared when nothing
	/// matches, so read one only while its availability flag is set.
	/// </summary>
	[HideInInspector]
	public GameObject currentPortableItem;
	[HideInInspector]
	public GameObject currentDoor;
	[HideInInspector]
	public GameObject currentLever;
	[HideInInspector]
	public GameObject currentSimpleSwitch;
	[HideInInspector]
	public GameObject currentSavegamePoint;
	[HideInInspector]
	public GameObject currentNPC;
	[HideInInspector]
	public GameObject currentTeleport;
	
	private bool actionsEnabled;
	
	private bool m_isShopAvailable;
	private bool m_isPortableItemAvailable;
	private bool m_isDoorAvailable;
	private bool m_isLeverAvailable;
	private bool m_isSimpleSwitchAvailable;
	private bool m_isSavegamePointAvailable;
	private bool m_isNPCAvailable;
	private bool m_isTeleportAvailable;
	
	public tk2dSprite specialActionIconSpr;
	public Renderer iconRenderer;
	
	public ItemCarrier itemCarrier;
	
	private const float DETECTION_RADIUS=0.19f;
	
	private int specialActionsLayerMask;
	/// <summary>
	/// Fixed buffer of 8, so OverlapCircleNonAlloc reports at most 8 colliders per scan and any
	/// further ones in range are dropped.
	/// </summary>
	private Collider2D[] specialActionsHits;
	
	// Use this for initialization
	void Awake()
	{
		iconRenderer.enabled=false;
		actionsEnabled=true;
		
		m_isShopAvailable=false;
		m_isPortableItemAvailable=false;
		m_isDoorAvailable=false;
		m_isLeverAvailable=false;
		m_isSimpleSwitchAvailable=false;
		m_isSavegamePointAvailable=false;
		m_isNPCAvailable=false;
		m_isTeleportAvailable=false;
		
		isQuestItem=false;
		
		specialActionsHits=new Collider2D[8];
		// Single-bit mask for the InteractItems layer; e.g. layer 9 gives 1 << 9 = 512.
		specialActionsLayerMask=1 << LayerMask.NameToLayer("InteractItems");
	}
	
	public void SetEnabled(bool state)
	{
		// Actions stay disabled while an item is being carried, even if state is true.
		if (state == true && itemCarrier.isCarryingItem == false)
		{
			actionsEnabled=true;
		}
		else
		{
			actionsEnabled=false;
		}
		UpdateIconState();
	}

	public void UpdateSpecialActionsState()
	{
		int hits=Physics2D.OverlapCircleNonAlloc(transform.position, DETECTION_RADIUS, specialActionsHits, specialActionsLayerMask);
		GameObject col;
		// Every flag is reset before each scan, so an object that leaves the radius stops being
		// offered on the next call.
		m_isShopAvailable=false;
		m_isPortableItemAvailable=false;
		m_isDoorAvailable=false;
		m_isLeverAvailable=false;
		m_isSimpleSwitchAvailable=false;
		m_isSavegamePointAvailable=false;
		m_isNPCAvailable=false;
		m_isTeleportAvailable=false;
		isQuestItem=false;
		if (hits > 0)
		{
			for(int i=0; i<hits; i++)
			{
				col=specialActionsHits[i].gameObject;
				// When several hits share a tag, the last one in the buffer becomes current*;
				// QuestItem and PortableItem store the collider's parent, so those colliders need
				// a parent transform.
				switch (col.tag)
				{
					case "ShopMachine":
						m_isShopAvailable=true;
						break;
					case "QuestItem":
						isQuestItem=true;
						m_isPortableItemAvailable=true;
						currentPortableItem=col.transform.parent.gameObject;
						break;
					case "PortableItem":
                        isQuestItem=false;
                        m_isPortableItemAvailable=true;
                        currentPortableItem=col.transform.parent.gameObject;
						break;
					case "Door":
						m_isDoorAvailable=true;
						currentDoor=col;
						break;
					case "Lever":
						m_isLeverAvailable=true;
						currentLever=col;
						break;
					case "SimpleSwitch":
						m_isSimpleSwitchAvailable=true;
						currentSimpleSwitch=col;
						break;
					case "SavegamePoint":
						m_isSavegamePointAvailable=true;
						currentSavegamePoint=col;
						break;
					case "NPC":
						m_isNPCAvailable=true;
						currentNPC=col;
						break;
					case "Teleport":
						m_isTeleportAvailable=true;
						currentTeleport=col;
						break;
				}
				
			}
		}
		if (m_isPortableItemAvailable == true)
		{
			// A portable item found in range is only offered if the carrier has room for it.
			m_isPortableItemAvailable = itemCarrier.CheckFreeRoomForItem();
			if (m_isPortableItemAvailable == true && isQuestItem == true)
			{
				// For quest items, the parent must carry BaseQuestItem, and the item is offered
				// only while its state is ACTIVE.
				m_isPortableItemAvailable=(currentPortableItem.GetComponent<BaseQuestItem>().currentState == Global.eItemState.ACTIVE);
			}
		}
		UpdateIconState();
	}
	
	private void UpdateIconState()
	{
		if (iconRenderer == null)
			return;
			
		// Goes through isActionAvailable, so disabled actions hide the icon even when flags are
		// set.
		bool renderIcon=isActionAvailable;
		iconRenderer.enabled=renderIcon;
		if (renderIcon == false)
			return;
		// Because the sprite follows the priority order, a lever and a door both in range show the
		// activate icon.
		switch (GetSpecialActionAvailable())
		{
			case eSpecialActionType.PORTABLE_ITEM:
				specialActionIconSpr.SetSprite("SpecialAction_icon/pickup");
				break;
			case eSpecialActionType.SHOP:
			case eSpecialActionType.DOOR:
			case eSpecialActionType.TELEPORT:
				specialActionIconSpr.SetSprite("SpecialAction_icon/enter");
				break;
			case eSpecialActionType.LEVER:
			case eSpecialActionType.SAVEGAME_POINT:
			case eSpecialActionType.SIMPLE_SWITCH:
				specialActionIconSpr.SetSprite("SpecialAction_icon/activate");
				break;
			case eSpecialActionType.NPC:
				specialActionIconSpr.SetSprite("SpecialAction_icon/dialog");
				break;
		}
	}

	public bool isActionAvailable
	{
		get{return actionsEnabled==true && (m_isShopAvailable==true||m_isPortableItemAvailable==true||m_isDoorAvailable==true||m_isLeverAvailable==true||m_isSimpleSwitchAvailable==true||m_isSavegamePointAvailable==true||m_isNPCAvailable==true||m_isTeleportAvailable==true);}
	}
	
	/// <summary>
	/// Priority order: portable item, lever, simple switch, shop, door, teleport, savegame point,
	/// NPC; e.g. a door and an NPC both in range → DOOR.
	/// </summary>
	public eSpecialActionType GetSpecialActionAvailable()
	{
		if (actionsEnabled == false)
			return eSpecialActionType.NONE;
		if (m_isPortableItemAvailable == true)
		{
			return eSpecialActionType.PORTABLE_ITEM;
		}
		else if (m_isLeverAvailable == true)
			return eSpecialActionType.LEVER;
		else if (m_isSimpleSwitchAvailable == true)
			return eSpecialActionType.SIMPLE_SWITCH;
		else if (m_isShopAvailable == true)
			return eSpecialActionType.SHOP;
		else if (m_isDoorAvailable == true)
			return eSpecialActionType.DOOR;
		else if (m_isTeleportAvailable == true)
			return eSpecialActionType.TELEPORT;
		else if (m_isSavegamePointAvailable == true)
			return eSpecialActionType.SAVEGAME_POINT;
		else if (m_isNPCAvailable == true)
			return eSpecialActionType.NPC;
			
		return eSpecialActionType.NONE;
	}
}
