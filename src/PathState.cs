/// <summary>
/// Path lifecycle stages, from Created up to Returned.
/// </summary>
public enum PathState
{
    Created,
    PathQueue,
    Processing,
    ReturnQueue,
    Returned
}
