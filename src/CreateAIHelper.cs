/*
 * Builds AI units from the game manager's building list. The private CreateAI looks up the entry
 * for buildId and makes a SoldierCard, MagicCard or plain CardBase by its function type. It copies
 * the generic fields and the fields for the chosen level, then calls useCard at the given
 * position. The public overload repeats this cardNum times, each time with a new card object.
 */
using UnityEngine;

	/// <summary>
	/// 创建AI兵种的帮助类
	/// </summary>
	public class CreateAIHelper
	{
		/// <summary>
		/// 创建一个AI兵种
		/// </summary>
		/// <param name="type">兵种类型</param>
		/// <param name="buildId">兵种ID</param>
		/// <param name="pos">创建位置</param>
		/// <param name="cardLevel">兵种等级</param>
		private static void CreateAI(TeamType type,int buildId,Vector3 pos,int cardLevel)
		{
			// getBuildingListInfo must hold an entry for buildId.
			CardPlayData cardPlayData = Manager.getInstance().gameManager.getBuildingListInfo()[buildId];
			CardBase cardBase;
			switch (cardPlayData.genericData.funcType)
			{
				case CardFuncType.Soldier:
					cardBase = new SoldierCard();
					break;
				case CardFuncType.Magic:
					cardBase = new MagicCard();
					break;
				default:
					cardBase = new CardBase();
					break;
			}
			cardBase.soldierBaseName = cardPlayData.genericData.soldierBaseName;
			cardBase.bulletGo = cardPlayData.cardPrefab.bulletGo;
			cardBase.beAttackEffect = cardPlayData.cardPrefab.beAttackEffect;
			cardBase.attackEffect = cardPlayData.cardPrefab.attackEffect;
			cardBase.name2 = cardPlayData.genericData.name2;
			cardBase.funcType = cardPlayData.genericData.funcType;
			cardBase.crystalPrice = cardPlayData.genericData.crystalPrice;
			cardBase.soldierNum = cardPlayData.genericData.prodNum;
			cardBase.cardId = cardPlayData.genericData.id;
			cardBase.countDown = cardPlayData.genericData.useCD;
			cardBase.countDownCurrent = 0;
			cardBase.gasPrice = cardPlayData.genericData.gasPrice;
			if(cardBase.funcType == CardFuncType.Magic)
			{
				// Magic cards share one model, and all other types look theirs up by name2.
				cardBase.soldierModel = GameSceneResourScript.apocalypsePrefab;
			}
			else
			{
				cardBase.soldierModel = GameSceneResourScript.soldierModels[cardBase.name2];
			}
			
			
			cardBase.range = cardPlayData.genericData.range;
			// cardLevel counts from 1: level 1 reads levelDataList[0], so 0 or a level beyond the
			// list fails.
			cardBase.buffDuration = cardPlayData.levelDataList[cardLevel - 1].buffDuration;
			// extValue needs at least three entries, and float.Parse throws on any entry that
			// isn't a number.
			cardBase.buffParm1 = float.Parse(cardPlayData.levelDataList[cardLevel - 1].extValue[0]);
			cardBase.buffParm2 = float.Parse(cardPlayData.levelDataList[cardLevel - 1].extValue[1]);
			cardBase.buffParm3 = float.Parse(cardPlayData.levelDataList[cardLevel - 1].extValue[2]);
			cardBase.magicNum = cardPlayData.levelDataList[cardLevel - 1].magicNum;
			cardBase.teamType = type;
	
			cardBase.useCard(pos, cardBase.name2, 0, cardBase.cardId, cardLevel, 1, -1);
		}
		
		/// <summary>
		/// 创建多个AI兵种（有数量、等级属性）
		/// </summary>
		/// <param name="type">兵种类型</param>
		/// <param name="buildId">兵种ID</param>
		/// <param name="cardLevel">兵种等级</param>
		/// <param name="cardNum">兵种数量</param>
		/// <param name="pos">兵种创建位置</param>
		public static void CreateAI(TeamType type,int buildId,int cardLevel,int cardNum,Vector3 pos)
		{
			// A cardNum of zero or less creates nothing, and each unit repeats the full lookup and
			// setup.
			for(int i=0;i<cardNum;i++)
			{
				CreateAI(type, buildId, pos, cardLevel);
			}
			
		}
	}
