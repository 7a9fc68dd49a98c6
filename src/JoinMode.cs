/// <summary>
/// Room join behaviours stored as bytes, running from Default to RejoinOnly.
/// </summary>
public enum JoinMode : byte
{
    Default,
    CreateIfNotExists,
    JoinOrRejoin,
    RejoinOnly
}
