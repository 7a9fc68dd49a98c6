/// <summary>
/// Reporting modes: the default is 1, and after login is 2.
/// </summary>
public enum DCReportMode
{
    DC_DEFAULT = 1,
    DC_AFTER_LOGIN = 2
}
