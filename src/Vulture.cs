/*
 * A SoldierBase unit that only sets bloodLength to 30. All of its behaviour comes from the base
 * class.
 */
using UnityEngine;

public class Vulture : SoldierBase
{
		#region Aircraft(Archon)

	public Vulture ()
	{
		bloodLength = 30;
	}
		#endregion
}
