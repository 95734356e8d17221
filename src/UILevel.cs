/*
 * Sets up a purchasable level from GameConfig.Levels[levelIndex] in Awake. It counts as unlocked
 * once completed quests reach the level's required count, and purchases are recorded through
 * GameManager.
 */
using UnityEngine;

public class UILevel : PurchasableItem
{
    public int levelIndex;
    public string spriteName;
    
    private void Awake()
    {
        var level = GameConfig.Levels[levelIndex];
        uniqueId = level.name;
        displayName = level.name;
        requirement = level.requiredQuests;
        coinCost = level.coinCost;
        spriteName = "Level" + level.name;
    }
    
    protected override void RegisterPurchase()
    {
        GameManager.PurchaseLevel(uniqueId);
        GA.API.Design.NewEvent("Purchase:Level:" + uniqueId);
    }
    
    public override bool IsPurchased()
    {
        return GameManager.IsLevelPurchased(uniqueId);
    }
    
    public override bool IsUnlocked()
    {
        // Example: a requirement of 3 unlocks at 3 completed quests, not at 2.
        return GameManager.completedQuests >= requirement;
    }
}
