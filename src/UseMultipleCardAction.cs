/*
 * Behavior tree action that plays cardNum randomly chosen enemy cards when a time-based allowance
 * permits. The allowance is computed from a schedule by GetWheelAICardTotalNum, minus the
 * battlefield's running m_cardUseNum counter, which grows here after each batch.
 */
using System;

using UnityEngine;

using System.Collections.Generic;

using BehaviorDesigner.Runtime.Tasks;

[TaskName("传送带模式同时使用N张卡牌")]
public class UseMultipleCardAction : BaseAction 
{
	public  int cardNum;
	private Dictionary<int, CardBase> aiCards;
	private BattlefieldData battlefieldData;
	public UseCardActionType useCardActionType;
	public override TaskStatus DoExecute()
	{
		Player enemyPlayer = Manager.getInstance().playerManager.getEnemyPlayer();
		long enemyGold = enemyPlayer.gold;
		aiCards = enemyPlayer.buildingCardList;
		battlefieldData = Manager.getInstance().getBattlefieldData();
		
		//ai可以出卡的总数  和  玩家已经出卡的总数比较   看是否可以添加
		int cardTotalNum = GetWheelAICardTotalNum((int)(Manager.getInstance().gameCountDownTime - Manager.getInstance().gameRunTime));

		Debug.Log(cardTotalNum + "cardTotalNumcardTotalNum" + (int)(Manager.getInstance().gameCountDownTime - Manager.getInstance().gameRunTime));
		int cardCanUseNum = cardTotalNum - battlefieldData.m_cardUseNum;			
		Debug.Log(cardCanUseNum + "cardCanUseNumcardCanUseNumcardCanUseNum");

		// With nothing left, or too little for cardNum, no card is played. The action reports
		// Success either way, unless a target lookup fails.
		if (cardCanUseNum >= cardNum && cardCanUseNum != 0) {
			for (int i = 0; i < cardNum; i++) {
				// Picks a random position below aiCards.Count and walks the dictionary to that
				// entry, storing its key in m_nextUseCardID. An empty hand gives position 0, and
				// the previous ID is left in place.
				int cardPos = new System.Random((int)System.DateTime.Now.Ticks).Next(aiCards.Count);

				int cp = 0;
				foreach (KeyValuePair<int, CardBase> v in aiCards)
				{
					if (cp == cardPos)
					{
						battlefieldData.m_nextUseCardID = v.Key;
						break;
					}
					cp++;
				}

				Element effectInElement = null;
				Element targetElement2 = null;
				Manager.getInstance().getBattlefieldData().setAIFindTargetElement(out effectInElement, out targetElement2, useCardActionType, battlefieldData.m_nextUseCardID);		
				if (effectInElement == null || targetElement2 == null || effectInElement.modelObject == null || targetElement2.modelObject == null)
				{	
					return TaskStatus.Failure;						
				}
				int delay = new System.Random().Next(i * 1000, (i + 1) * 1000);
				int cardLevel = Manager.getInstance().playerManager.getEnemyPlayer().buildingCardList[battlefieldData.m_nextUseCardID].level;
				Manager.getInstance().getBattlefieldData().useCard(effectInElement, targetElement2, battlefieldData.m_nextUseCardID, cardLevel, useCardActionType, 0.75f *i);

				CardBase item = Manager.getInstance().playerManager.getEnemyPlayer().buildingCardList[battlefieldData.m_nextUseCardID];
				CardPlayData data = Manager.getInstance().gameManager.getBuildingListInfo()[battlefieldData.m_nextUseCardID];
				item.countDownCurrent = data.genericData.useCD;
			}
			// Grows only when all cardNum cards were played, because a Failure return mid-loop
			// skips this line.
			battlefieldData.m_cardUseNum += cardNum;
		}
		return TaskStatus.Success;
	}

	#region 转盘模式    鹰眼模式的ai根据传输带的动作来做个性化的处理
	private void WheelAIAction()
	{
	
	}


	/// <summary>
	/// Counts schedule slots up to time: one for reaching wheelStartTime, then, per dictionary
	/// entry, the interval boundaries crossed by integer division, where each segment starts at 180
	/// minus the key. Example: wheelStartTime 10, entries 180:5 then 120:10, time 100. The start
	/// gives 1 and time becomes 90. The segment 0 to 60 at interval 5 adds 12. The last entry then
	/// adds (90 - 60) / 10 = 3, for a total of 16.
	/// </summary>
	public int GetWheelAICardTotalNum (int time) {
		int wheelCardTotalNum = 0;

		//卡牌掉落时间及间隔时间计算卡技能总数
		if (time >= GamePlayData.GetInstance().wheelStartTime) {
			wheelCardTotalNum++;
		}		
		time -= GamePlayData.GetInstance().wheelStartTime;

		if (time <= 0) {
			return wheelCardTotalNum;
		}

		int preTime = -1;
		int cur = -1;		
		int prIntervalTime = -1;			
		int jj = 0;
		//掉落间隔时间数组	
		foreach (KeyValuePair<int, int> v in GamePlayData.GetInstance().wheelIntervalTimeDic)
		{
			int destortTime = 180 - v.Key;		
			int intervalTime = v.Value;

			// The first entry only seeds the segment start and interval, so a single-entry
			// dictionary adds nothing beyond the start slot.
			if (preTime == -1) {
				preTime = destortTime;
				prIntervalTime = intervalTime;
				jj++;
				continue;
			} 

			if (time <= destortTime) {
				cur = time;
			} else {
				cur = destortTime;
			}

			wheelCardTotalNum += (cur / prIntervalTime) - (preTime / prIntervalTime);

			if (time <= destortTime) {
				break;
			}
			preTime = destortTime;
			prIntervalTime = intervalTime;
			jj++;

			if (jj == GamePlayData.GetInstance().wheelIntervalTimeDic.Count) {
				// Runs only after the last entry: the time past that entry's start is counted at
				// that entry's own interval.
				wheelCardTotalNum += (time - cur) / intervalTime;
			}
		}

		return wheelCardTotalNum;
	}
		
	#endregion
}
