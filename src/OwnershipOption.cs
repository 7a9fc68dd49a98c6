/// <summary>
/// Ownership rules, numbered from zero: Fixed, Takeover or Request.
/// </summary>
public enum OwnershipOption
{
    Fixed,
    Takeover,
    Request
}
