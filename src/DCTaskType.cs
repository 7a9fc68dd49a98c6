/// <summary>
/// Task categories numbered from 1, running from guideline to other.
/// </summary>
public enum DCTaskType
{
    DC_GuideLine = 1,
    DC_MainLine,
    DC_BranchLine,
    DC_Daily,
    DC_Activity,
    DC_Other
}
