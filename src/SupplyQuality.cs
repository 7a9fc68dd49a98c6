/// <summary>
/// Supply quality tiers white, purple and orange, followed by unKnown.
/// </summary>
public enum SupplyQuality
{
	White,
	Purple,
	Orange,
	unKnown
}
