/// <summary>
/// Two game modes; Endless is the zero value, so the default.
/// </summary>
public enum GameMode
{
    Endless,
    Chapters
}
