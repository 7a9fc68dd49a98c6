/*
 * Behavior tree action that plays every card in cardIDArr in order for the enemy player, then
 * restarts each played card's countdown. It first checks that the array as a whole is usable, that
 * the first card has an attack target, and that a self max-threat element exists.
 */
using UnityEngine;

using BehaviorDesigner.Runtime.Tasks;

[TaskName("使用卡牌")]
public class UseCardAction : BaseAction 
{
	public int[] cardIDArr;
	public UseCardActionType useCardActionType;
	
	public override TaskStatus DoExecute()
	{	
		if (!Manager.getInstance().getBattlefieldData().checkUseCardEnable(cardIDArr))
		{
			return TaskStatus.Failure;
		}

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
		
		
		// The first card whose targets cannot be found ends the action with Failure, and cards
		// played before it stay played.
		for (int i=0;i<cardIDArr.Length;i++)
		{
			int cardID =cardIDArr[i];
			int cardLevel = Manager.getInstance().playerManager.getEnemyPlayer().buildingCardList[cardID].level;
			Element effectInElement = null;
			Element targetElement2 = null;
			Manager.getInstance().getBattlefieldData().setAIFindTargetElement(out effectInElement, out targetElement2, useCardActionType, cardID);		
			if (effectInElement == null || targetElement2 == null || effectInElement.modelObject == null ||targetElement2.modelObject == null)
			{	
				return TaskStatus.Failure;						
			}
			
			// The last argument grows by 0.75 per array position, so the third card (i = 2) gets
			// 1.5.
			Manager.getInstance().getBattlefieldData().useCard(effectInElement, targetElement2, cardID, cardLevel , useCardActionType, 0.75f *i);	

			CardBase item= Manager.getInstance().playerManager.getEnemyPlayer().buildingCardList[cardID];
			CardPlayData data= Manager.getInstance().gameManager.getBuildingListInfo()[cardID];
			// RandomUseCardAction skips a card while countDownCurrent is above zero.
			item.countDownCurrent=data.genericData.useCD;
		}

		return TaskStatus.Success;
	}

}
