/// <summary>
/// Nine quest kinds; KillZombies is the zero value, so the default.
/// </summary>
public enum QuestType
{
    KillZombies,
    Survive,
    CollectMinerals,
    CollectCoins,
    DestroyCrystals,
    Capture,
    Find,
    Consumable,
    Hero
}
