/// <summary>
/// Two quest priorities; Primary is the zero value, so the default.
/// </summary>
public enum QuestPriority
{
    Primary,
    Secondary
}
