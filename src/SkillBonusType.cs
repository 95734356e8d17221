/// <summary>
/// Three skill bonus kinds; Percentage is the zero value and default.
/// </summary>
public enum SkillBonusType
{
    Percentage,
    Radius,
    Time
}
