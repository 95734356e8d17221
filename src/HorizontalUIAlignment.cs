/// <summary>
/// Three horizontal alignments; Left is the zero value, so the default.
/// </summary>
public enum HorizontalUIAlignment
{
    Left,
    Center,
    Right
}
