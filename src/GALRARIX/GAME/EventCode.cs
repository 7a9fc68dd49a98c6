using UnityEngine;
using GALRARIX.GAME;

namespace GALRARIX.GAME
{
    /// <summary>
    /// Event codes passed to PhotonNetwork.RaiseEvent; each byte must stay unique, and codes sent
    /// by this client and codes received must not collide. PUN reserves the upper range, so custom
    /// codes stay below 200.
    /// </summary>
    public class EventCode
    {
        /// <summary>
        /// 卡牌使用
        /// </summary>
        public const byte USECARDEvent = 1;
        /// <summary>
        /// 升级基地
        /// </summary>
        public const byte UPGRADEBASEEvent = 2;
        /// <summary>
        /// 游戏开始
        /// </summary>
        public const byte STARTGAMEEvent = 3;

        /// <summary>
        /// 加入房间
        /// </summary>
        public const byte JOINROOMEvent = 4;
        /// <summary>
        /// 离开房间
        /// </summary>
        public const byte LEFTROOMEvent = 5;

        /// <summary>
        /// 基地增加的资源
        /// </summary>
        public const byte CHANGERESOURCEEvent = 6;

        /// <summary>
        /// 游戏结果
        /// </summary>
        public const byte GAMERESULT = 7;

        /// <summary>
        /// 加电脑AI
        /// </summary>
        public const byte ADDAI = 8;


        /// <summary>
        /// 末日审判
        /// </summary>
        public const byte ISLASTATTACK = 9;

        /// <summary>
        /// AI使用卡
        /// </summary>
        public const byte AIUSECARDEvent = 10;

        /// <summary>
        /// AI升级成功
        /// </summary>
        public const byte AIUPGRADEBASESUCCESSEvent = 11;

        /// <summary>
        /// 开始探索AI关卡
        /// </summary>
        public const byte ADDEXPLOREAI = 12;

        /// <summary>
        /// 开始新手引导关卡
        /// </summary>
        public const byte ADDGuideAI = 13;

        /// <summary>
        /// Codes from 100 up form a second group beside the 1-13 group; a new code must avoid both
        /// ranges' existing values.
        /// </summary>
        public const byte CRYSTALADDEvent = 100;

        /// <summary>
        /// 基地升级成功
        /// </summary>
        public const byte UPGRADEBASESUCCESSEvent = 101;
        /// <summary>
        /// 使用卡牌成功
        /// </summary>
        public const byte USECARDSUCCESSEvent = 102;
        /// <summary>
        /// 倒计时完成
        /// </summary>
        public const byte COUNTDOWNFINISHEvent = 103;

        /// <summary>
        /// 加入房间返回玩家信息
        /// </summary>
        public const byte JOINROOMPLAYERINFOEvent = 104;

        /// <summary>
        /// 游戏结果返回彩金信息 不用了
        /// </summary>
        public const byte GAMERESULTINFOEvent = 105;


        /// <summary>
        /// 获取AI卡片
        /// </summary>
        public const byte GETAICARDEvent = 106;

        /// <summary>
        /// 断开连接检测
        /// </summary>
        public const byte DISTEAM = 107;

        /// <summary>
        /// 游戏倒计时
        /// </summary>
        public const byte GAMECOUNTDOWN = 108;
        /// <summary>
        /// 游戏类型同步
        /// </summary>
        public const byte GAMETYPEEvent = 109;
        /// <summary>
        /// 创建AI
        /// </summary>
        public const byte CREATEAIEvent = 110;
        /// <summary>
        /// AI加水晶
        /// </summary>
        public const byte AICRYSTALADDEvent = 111;
    }
}
