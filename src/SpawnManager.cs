/*
*生成者管理者类
*/

using System.Collections.Generic;
using UnityEngine;
using KeepForgotten;

public class SpawnManager
{

	public Vector2 leftSpawnPosition; 
	public Vector2 rightSpawnPosition;
	public List<CardBase> leftBuildList; 										// 左边阵营生成单位
	public List<CardBase> rightBuildList;										// 右边阵营生成单位

	// 生成单位脚本
	private SpawnScript spawnScript;

	// 生成管理者默认构造函数
	public SpawnManager ()
	{
		// Start is empty, so a new manager has zero positions and both build lists null.
		Start ();
	}

	private void Start ()
	{
	}

	// 生成产品方法
	public void spawnProductLeft (int playerId, CardBase build, Vector3 pos, int cardLevel, int useCardActionType, int roadElementId)
	{
		// Spawning is left entirely to the card's useCard, which gets the card's own name2 and
		// cardId. The left and right methods pass identical arguments, so only playerId tells the
		// sides apart.
		build.useCard (pos, build.name2, playerId, build.cardId, cardLevel, useCardActionType, roadElementId);
	}

	// 右阵营生成产品方法
	public void spawnProductRight (int playerId, CardBase build, Vector3 pos, int cardLevel, int useCardActionType, int roadElementId)
	{
		build.useCard (pos, build.name2, playerId, build.cardId, cardLevel, useCardActionType, roadElementId);
	}
}
