/*
 * Fixed description of one card type: identity and text, quality, race and function, crystal and
 * gas costs, cooldown, targeting priorities, attack ranges and angle, movement and sprint, unlock
 * level, collider and display flags, prices and currency, plus the list of description items shown
 * for it.
 */
using System.Collections.Generic;

public struct CardGenericData{
	public int id;
	public string name;
	public string name2;
	public string description;
	public string soldierBaseName;

	public CardQuality cardQuality;
	public CardRaceType raceType;
	public CardFuncType funcType;
	public CardUnitType selfUnitType;
	public CardUnitType atkType;

	public int crystalPrice;
	public int gasPrice;
	public int dieGas;

	public float useCD;
	public int prodNum;

	public float atkPriority;
	public float priorityValue1;
	public float priorityValue2;
	public float priorityValue3;
	public float priorityValue4;

	public float atkTime;
	public float hatRange;
	public float atkAround;
	public float aoeAround;
	public float atkAngle;

	public float moveSpeed;
	public bool isSprint;
	public float sprintSpeed;
	public float sprintDistance;

	public float destructAround;

	public bool isInvisible;

	public int unLockGradeLevel;

	//墙的拓展字段
	//范围半径
	public float range;

	public TeamType actTeam;

	/// <summary>
	/// Stays null until it is assigned; because a List is a reference type, every copy of this
	/// struct shares the same list.
	/// </summary>
	public List<CardDescriptionHelper.DescriptionType> cardDescriptionItemList;

	public int colliderFlag;

	public int displayFlag;

	public int price;

	public int currency_type_num;

	public int discount_price;
}
