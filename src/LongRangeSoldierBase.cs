/// <summary>
/// Derives from SoldierBase and adds only an empty constructor, with no state of its own.
/// </summary>
public class LongRangeSoldierBase : SoldierBase
{
		#region create bullet
	public LongRangeSoldierBase ()
	{
	}
		#endregion
}
