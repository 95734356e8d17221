/// <summary>
/// Seven game states; None is the zero value, so the default.
/// </summary>
public enum GameState
{
    None,
    Playing,
    Paused,
    Completed,
    Failed,
    Cutscene,
    GameOver
}
