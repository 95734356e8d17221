/// <summary>
/// Three vertical alignments; Top is the zero value, so the default.
/// </summary>
public enum VerticalUIAlignment
{
    Top,
    Center,
    Bottom
}
