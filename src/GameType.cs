/// <summary>
/// Game variants numbered from zero, running from Normal to DoubleLadder.
/// </summary>
public enum GameType
{
    Normal,
    LimitCrystal,
    Defence,
    Wheel,
    MapRandom,
    GuideExplore,
    Size,
    DoubleLadder
}
