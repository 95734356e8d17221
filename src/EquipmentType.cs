/// <summary>
/// Nine equipment types: Prefabs treats six as weapons and three as shields.
/// </summary>
public enum EquipmentType
{
    Sword,
    Axe,
    Buckler,
    Club,
    DoubleAxe,
    SquareShield,
    Hammer,
    MaceAxe,
    KiteShield
}
