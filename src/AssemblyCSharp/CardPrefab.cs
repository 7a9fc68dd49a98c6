/*
 * A serializable bundle of the projectile and effect objects used for a card's attack, spell and
 * hit visuals.
 */
using System;
using UnityEngine;

namespace AssemblyCSharp
{
	[Serializable]
	public class CardPrefab{

		public GameObject bulletGo;
		public GameObject beAttackEffect;
		public GameObject magicEffect;
		public GameObject attackEffect;

	}

}
