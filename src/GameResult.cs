/// <summary>
/// Match outcome, numbered from zero: win, lose or draw.
/// </summary>
public enum GameResult
{
    Win,
    Lose,
    Draw
}
