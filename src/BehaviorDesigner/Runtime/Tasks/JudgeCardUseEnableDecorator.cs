/*
 * Feeds BattlefieldData.judgeCardsUseEnable for cardArr into the decorator's value, which
 * BoolDecorator then publishes as "boolTmp".
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks
{
	[TaskName("判断N张卡牌是否可同时使用")]
	[TaskIcon("{SkinColor}TaskGuardIcon.png")]
	public class JudgeCardUseEnableDecorator :BoolDecorator
	{
		public int[] cardArr;

		public override void DoExecute ()
		{
			//判断牌ID
			value =Manager.getInstance().getBattlefieldData().judgeCardsUseEnable(cardArr);

		}
	}
}
