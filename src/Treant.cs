/*
 * A SoldierBase unit that only sets bloodLength to 20. All of its behaviour comes from the base
 * class.
 */
using UnityEngine;
using Pathfinding;

public class Treant : SoldierBase
{
	public Treant ()
	{
		bloodLength = 20;
	}
}
