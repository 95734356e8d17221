/// <summary>
/// Six objective kinds; Area is the zero value, so the default.
/// </summary>
public enum ObjectiveType
{
    Area,
    Collect,
    Group,
    Input,
    Time,
    Trigger
}
