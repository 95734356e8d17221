/// <summary>
/// In the order of the knight materials.
/// </summary>
public enum KnightColor
{
    Brown,
    Red,
    Blue,
    Green
}
