/// <summary>
/// Path outcome: not calculated, error, complete or partial.
/// </summary>
public enum PathCompleteState
{
    NotCalculated,
    Error,
    Complete,
    Partial
}
