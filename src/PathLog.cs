/// <summary>
/// Path logging levels, numbered from zero, running from None to OnlyErrors.
/// </summary>
public enum PathLog
{
    None,
    Normal,
    Heavy,
    InGame,
    OnlyErrors
}
