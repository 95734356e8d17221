/// <summary>
/// Five equipment levels, 0 to 4; Prefabs' stat formulas scale with them.
/// </summary>
public enum EquipmentLevel
{
    Wooden,
    Reinforced,
    Iron,
    Steel,
    Silver
}
