/// <summary>
/// Log verbosity, numbered from zero: errors only, informational or full.
/// </summary>
public enum PhotonLogLevel
{
    ErrorsOnly,
    Informational,
    Full
}
