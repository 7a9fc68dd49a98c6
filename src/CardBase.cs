/*
 * Holds the shared data of a card: race, quality, function type, level, cooldown, prices, effect
 * prefabs, range, acting team and buff parameters, plus the id of the player who used it.
 * Subclasses override useCard to act at a board position, and the base version does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;
using Random = UnityEngine.Random;

/// <summary>
/// Solider是该游戏的基本元素之一  卡牌的基类
/// </summary>
public class CardBase{
	public string name2;
	public int level;
	public CardRaceType raceType;
	public CardQuality quailtyType;
	public CardFuncType funcType;
	//和卡牌有关的数据
	public float countDown;
	public float countDownCurrent;
	public Manager mmlo;

	public int playerId;//记录卡牌被谁使用

	public TeamType teamType;
	//英雄需要建粮金的属性
	public long crystalPrice;
	public long gasPrice;
	public float attackAround;

	public GameObject bulletGo;
	public GameObject beAttackEffect;
	public GameObject attackEffect;
    public float range;
	public TeamType actTeam;
	public float buffParm1;
	public float buffParm2;
	public float buffParm3;
	public float buffDuration;
	public float magicNum;

	public CardBase()
	{
		// Every new card stores whatever Manager.getInstance() returns in mmlo.
		mmlo = Manager.getInstance();
	}
	public string soldierBaseName { get; set; }

	public GameObject soldierModel { get; set; }

	public string name { get; set; }
	public int cardId { get; set; }


	public int soldierNum { get; set; }

	/// <summary>
	/// The body is empty, so calling it on a plain CardBase has no effect.
	/// </summary>
	public virtual void useCard(Vector3 position,string cardName,int playerId,int cardId,int cardLevel,int useCardActionType,int roadElementId )
    {
	}
	
}
