/// <summary>
/// Three skill states; Ready is the zero value, so the default.
/// </summary>
public enum SkillStatus
{
    Ready,
    Active,
    Cooldown
}
