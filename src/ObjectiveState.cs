/// <summary>
/// Four objective states; Ready is the zero value, so the default.
/// </summary>
public enum ObjectiveState
{
    Ready,
    Activating,
    Active,
    Completed
}
