/*
 * Shared base for shop slots, holding the slot index and the shop state that subclasses set. Every
 * hook here is empty, so subclasses supply all the behaviour.
 */
using UnityEngine;

public class ShopBaseSlot : MonoBehaviour 
{
    public int slotIndex;

    public ShopManager.eItemShopState slotShopState
    {
        get;
        protected set;
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {

    }

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    protected virtual void SetSlotState(ShopManager.eItemShopState state)
    {

    }

    protected virtual void EquipButtonClicked()
    {
        
    }

    // Upgrade

    protected virtual void UpgradeButtonClicked()
    {
        
    }
}
