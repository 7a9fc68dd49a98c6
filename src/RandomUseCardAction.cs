/*
 * Behavior tree action that walks cardIDArr and plays each card the enemy player holds, is off
 * countdown and can still be paid for. Soldier and magic cards go to different battlefield calls,
 * and each played card's countdown restarts. Checks on the first card's attack target and on the
 * self max-threat element run first and fail the whole action.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;

[TaskName("N张卡牌中选取可用的使用")]
public class RandomUseCardAction : BaseAction 
{
	public int[] cardIDArr;
	public UseCardActionType useCardActionType;
	
	public override TaskStatus DoExecute()
	{	
		Player enemyPlayer = Manager.getInstance().playerManager.getEnemyPlayer();
		long enemyGold = enemyPlayer.gold;
		Debug.Log (enemyGold + "...." + enemyPlayer.buildingCardList.Keys.ToString());
		//检测基地建筑是否存在
		Element targetElement = Manager.getInstance().getBattlefieldData().getAttackSoldier(cardIDArr[0]);
		if (targetElement == null || targetElement.modelObject == null)
		{	
			return TaskStatus.Failure;			
		} 

		Element maxThreatenElement = Manager.getInstance().getBattlefieldData().getSelfMaxThreatenElement();
		if (maxThreatenElement == null)
		{				
			return TaskStatus.Failure;
		}

		Dictionary<int, CardBase> temp = enemyPlayer.buildingCardList;

		for (int i=0;i<cardIDArr.Length;i++)
		{
			int cardID = cardIDArr[i];
			if (!temp.ContainsKey(cardID))
			{
				continue;
			}
			//如果卡牌没cd  则使用
			if (enemyPlayer.buildingCardList[cardID].countDownCurrent > 0) {
				continue;
			}
			// enemyGold is a local running total, and player gold itself is unchanged. Each
			// candidate's price is subtracted before the check. A card that drives the total
			// negative is skipped with its price still subtracted, so every later card in the
			// array is skipped too.
			enemyGold -= enemyPlayer.buildingCardList [cardID].crystalPrice;
			if (enemyGold < 0) {
				continue;
			}

			int cardLevel = Manager.getInstance().playerManager.getEnemyPlayer().buildingCardList[cardID].level;
			Element effectInElement = null;
			Element targetElement2 = null;

			// A card that passes the countdown and price checks but fails checkUseCardEnable ends
			// the whole action with Failure rather than being skipped.
			if (!Manager.getInstance().getBattlefieldData().checkUseCardEnable(cardID))
			{	
				return TaskStatus.Failure;
			}
			Manager.getInstance().getBattlefieldData().setAIFindTargetElement(out effectInElement, out targetElement2, useCardActionType, cardID);		
			if (effectInElement == null || targetElement2 == null || effectInElement.modelObject == null ||targetElement2.modelObject == null)
			{	
					return TaskStatus.Failure;						
			}
			CardData cardData= GamePlayData.GetInstance().GetCardData(cardID, 1);
			// Card data is read at level 1. A card of any type other than Soldier or Magic is not
			// played, but its countdown is still reset below.
			if (cardData.genericData.funcType == CardFuncType.Soldier) {			
				// The last argument grows by 0.75 per array position, so the card at i = 2 gets
				// 1.5.
				Manager.getInstance().getBattlefieldData().useCard(effectInElement, targetElement2, cardID, cardLevel , useCardActionType, 0.75f *i);	
			} else {
				CardData cardDataQ= GamePlayData.GetInstance().GetCardData(cardID, 1);
				if (cardDataQ.genericData.funcType == CardFuncType.Magic) { 
					Manager.getInstance().getBattlefieldData().useMagicCard(cardID,cardLevel, useCardActionType);	
				}		
			}

			CardBase item= Manager.getInstance().playerManager.getEnemyPlayer().buildingCardList[cardID];
			CardPlayData data= Manager.getInstance().gameManager.getBuildingListInfo()[cardID];
			item.countDownCurrent=data.genericData.useCD;
		}	

		return TaskStatus.Success;
	}

}
