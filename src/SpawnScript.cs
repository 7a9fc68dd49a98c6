/*
 * Component that stores both sides' card lists and spawn positions. updataBuild overwrites all
 * four fields together and keeps the caller's list objects rather than copies. The empty Start and
 * Update never read them.
 */
using UnityEngine;
using System.Collections.Generic;
using KeepForgotten;

/*
 * 生成单位脚本
*/
public class SpawnScript : MonoBehaviour
{
	public List<CardBase> leftBuildList; 										// 左边阵营生成单位
	public List<CardBase> rightBuildList;										// 右边阵营生成单位


	public Vector2 leftSpawnPosition; 
	public Vector2 rightSpawnPosition;
	// 初始化方法
	void Start ()
	{
	}
	// 刷新方法
	void Update ()
	{
	}

	public void updataBuild (List<CardBase> leftBuildList, List<CardBase> rightBuildList, Vector2 leftSpawnPosition, Vector2 rightSpawnPosition)
	{
		this.leftBuildList = leftBuildList; 										// 左边阵营生成单位
		this.rightBuildList = rightBuildList;										// 右边阵营生成单位
		this.leftSpawnPosition = leftSpawnPosition; 
		this.rightSpawnPosition = rightSpawnPosition;
	}
}
