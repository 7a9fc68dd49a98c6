/// <summary>
/// Authentication mode choices, numbered from zero: Auth, AuthOnce and AuthOnceWss.
/// </summary>
public enum AuthModeOption
{
    Auth,
    AuthOnce,
    AuthOnceWss
}
