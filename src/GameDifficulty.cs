/// <summary>
/// Difficulty settings numbered from 1: Easy 1, Normal 2, Hard 3.
/// </summary>
public enum GameDifficulty
{
    Easy = 1,
    Normal,
    Hard
}
