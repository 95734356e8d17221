/*
 * Purchasable equipment item. Its purchase and ownership are recorded in GameManager under
 * uniqueId, and it unlocks once the player level reaches requirement. A purchase is also logged
 * through GA.API.Design.NewEvent.
 */
using UnityEngine;

public class Equipment : PurchasableItem
{

    public static float MaxWeight = 5;
    public static float SpeedWeightRatio = 0.1f;

    public EquipmentType type;
    public EquipmentLevel level;

    public float weight = 1.0f;

    protected override void RegisterPurchase()
    {
        GameManager.PurchaseEquipment(uniqueId);

        // log design event
        GA.API.Design.NewEvent("Purchase:Equipment:" + uniqueId);
    }

    public override bool IsPurchased()
    {
        return GameManager.IsEquipmentPurchased(uniqueId);
    }

    public override bool IsUnlocked()
    {
        return GameManager.level >= requirement;
    }

    public bool IsWeapon() {
        // Six types count as weapons; any other EquipmentType is treated as a non-weapon.
        return type == EquipmentType.Axe || type == EquipmentType.Club || type == EquipmentType.DoubleAxe || type == EquipmentType.Hammer || type == EquipmentType.MaceAxe || type == EquipmentType.Sword;
    }
}
