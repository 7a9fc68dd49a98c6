/*
 * Behavior tree action that casts only the first card in cardIDArr as a magic card for the enemy
 * player. After availability and target checks, it deducts the card's crystal price from the
 * player's gold and restarts the card's countdown.
 */
using System;

using UnityEngine;

using BehaviorDesigner.Runtime.Tasks;

[TaskName("使用法术")]
public class UseMagicAction : BaseAction 
{
	public int[] cardIDArr;
	public UseCardActionType seCardActionType;
	public override TaskStatus DoExecute()
	{
		Player player = Manager.getInstance().playerManager.getEnemyPlayer();

		if (!Manager.getInstance().getBattlefieldData().checkUseCardEnable(cardIDArr))
		{
			return TaskStatus.Failure;
		}

		// Card 101 skips the attack-target check. Every other ID needs a target with a model from
		// getAttackSoldier.
		if (cardIDArr[0] != 101)
		{
			Element targetElement = Manager.getInstance().getBattlefieldData().getAttackSoldier(cardIDArr[0]);
			if (targetElement == null || targetElement.modelObject == null)
			{	
				return TaskStatus.Failure;					
			}
		}

		//没有威胁时只使用盾牌
		if (Manager.getInstance().getBattlefieldData().getEnemyTotalThreaten() == 0)
		{
			// When total enemy threat is zero, only a card whose soldierBaseName is "Shield" may
			// proceed.
			CardData cardData= GamePlayData.GetInstance().GetCardData(cardIDArr[0], 1);
			if (!cardData.genericData.soldierBaseName.Equals ("Shield")) {	
				return TaskStatus.Failure;					
			}
		}

		//使用法术卡
		int cardID = cardIDArr[0];
		int cardLevel = player.buildingCardList[cardID].level;
		// This deduction is written into player.gold itself, unlike the local copy in
		// RandomUseCardAction.
		player.gold -= player.buildingCardList[cardID].crystalPrice;
		Manager.getInstance().getBattlefieldData().useMagicCard(cardID,cardLevel, seCardActionType);
		CardBase item= Manager.getInstance().playerManager.getEnemyPlayer().buildingCardList[cardID];
		CardPlayData data= Manager.getInstance().gameManager.getBuildingListInfo()[cardID];
		item.countDownCurrent=data.genericData.useCD;

		return TaskStatus.Success;
	}	
}
