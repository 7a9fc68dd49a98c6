/*
 * Sends game analytics to two SDK families at once: the DC-prefixed classes and the
 * TalkingDataGA/TDGA classes. Each family is gated by its own enable check, and both checks return
 * false whenever GameUtility.LocalVesrionEnable() is true. GameStart has to run first, because it
 * sets the channel that the later session restarts reuse. LogIn stores a TDGA account, and the
 * TDGA level, purchase and payment calls are skipped while that account is null. Game events are
 * built as small string dictionaries and all go through CustomEvent, which logs each pair and then
 * forwards the event to whichever SDKs are enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataAnalysisHelper 
{

    /// <summary>
    /// Counts RefreshStar calls. Nothing in this class resets it, so the number keeps growing for
    /// the life of the process.
    /// </summary>
    public static int RefreshStarCount = 0;
    //dataEye
    private static string DataEyeAppID_IOS = "DATAEYE_APP_ID_PLACEHOLDER";
    //talkingData
    private static string TalkingDataAppID_IOS = "TALKINGDATA_IOS_APP_ID_PLACEHOLDER";
    //talkingData
    private static string TalkingDataAppID_Android = "TALKINGDATA_ANDROID_APP_ID_PLACEHOLDER";

    /// <summary>
    /// Set by LogIn and cleared by LogOut. LevelUpdate, buyProp and payment send their TDGA part
    /// only while this is non-null.
    /// </summary>
    private static TDGAAccount tdAccount;

    /// <summary>
    /// Holds "00000" until GameStart replaces it with the platform channel.
    /// ApplicationWillEnterForeground reuses the stored value.
    /// </summary>
    private static string ChannelID = "00000";

    //-----------中途------------
    private static bool DataEyeEnable()
    {
        // Returns the inverse of LocalVesrionEnable. TalkingDataEnable has the same body, so the
        // two SDK families are switched on or off together.
        if( GameUtility.LocalVesrionEnable() )
        {
            return false;	
        }
		
		return true;
    }

    private static bool TalkingDataEnable()
    {
        if( GameUtility.LocalVesrionEnable() )
        {
            return false;	
        }
		
		return true;
    }

    public static void GameStart()
    {
        // The channel is read before either SDK starts, so both receive the same channel string.
        ChannelID = GameUtility.GetPlatformChannelID();
        if (DataAnalysisHelper.DataEyeEnable())
        {
            DCAgent.getInstance().initWithAppIdAndChannelId(DataAnalysisHelper.DataEyeAppID_IOS, ChannelID);
        }
        if (DataAnalysisHelper.TalkingDataEnable())
        {
            // Starts the TDGA session with the value in TalkingDataAppID_Android.
            // ApplicationWillEnterForeground passes the same pair when the session restarts.
            TalkingDataGA.OnStart(DataAnalysisHelper.TalkingDataAppID_Android, ChannelID);
        }

    }

    //--------结束--------------

    public static void GameEnd()
    {
        // Logs the DC account out but leaves tdAccount set; only LogOut clears it.
        if (DataAnalysisHelper.DataEyeEnable())
        {
            DCAccount.logout();
        }
        if (DataAnalysisHelper.TalkingDataEnable())
        {
            TalkingDataGA.OnEnd();
        }
    }

    public static void ApplicationDidEnterBackground()
    {
        // Only the TDGA session is ended on backgrounding; the DC side gets no call here or on
        // returning to the foreground.
        if (DataAnalysisHelper.TalkingDataEnable())
        {
            TalkingDataGA.OnEnd();
        }
    }

    public static void ApplicationWillEnterForeground()
    {
        if (DataAnalysisHelper.TalkingDataEnable())
        {
            TalkingDataGA.OnStart(DataAnalysisHelper.TalkingDataAppID_Android, ChannelID);
        }
    }

    //-----------登录------------

    public static void LogIn(string accountID, string gameServer)
    {
        if (DataAnalysisHelper.DataEyeEnable())
        {
            // The level is read once at login. Later level changes reach the SDKs only through
            // LevelUpdate.
            DCAccount.login(accountID, gameServer);
            DCAccount.setLevel(GamePlayData.GetInstance().GetPlayerLevel());
        }
        // accountID and gameServer are joined with no separator, so "1001" and "s1" log as
        // "1001s1".
        Debug.Log("玩家登入\t"+ accountID+gameServer);
        if (DataAnalysisHelper.TalkingDataEnable())
        {
            // Keeps the returned account so that LevelUpdate, buyProp and payment can use it
            // later.
            tdAccount = TDGAAccount.SetAccount(accountID);
            tdAccount.SetLevel(GamePlayData.GetInstance().GetPlayerLevel());
        }
    }

    public static void LogOut()
    {
        if (DataAnalysisHelper.DataEyeEnable())
        {
            DCAccount.logout();
        }
        if (DataAnalysisHelper.TalkingDataEnable())
        {
            // Drops the reference without calling the TDGA SDK, so later TDGA level and purchase
            // calls are skipped until the next LogIn.
            tdAccount = null;
        }
    }

    public static void LevelUpdate()
    {
        if (DataAnalysisHelper.DataEyeEnable())
        {
            DCAccount.setLevel(GamePlayData.GetInstance().GetPlayerLevel());
        }
        if (DataAnalysisHelper.TalkingDataEnable())
        {
            // Before LogIn or after LogOut, the level goes only to the DC side.
            if (tdAccount != null)
            {
                tdAccount.SetLevel(GamePlayData.GetInstance().GetPlayerLevel());
            }
        }
    }

    //-----------------新手引导---------
    public static void NoviceGuideSuccess(int gid)
    {
        string eventId = "新手引导通过率";
        Dictionary<string, string> map = new Dictionary<string, string>();
        // gid+"" turns the number into text, so 3 is sent as "3".
        map.Add("通过",gid+"");
        CustomEvent(eventId, map);
    }

    //--------------自定义事件-------------

    private static void CustomEvent(string eventId,Dictionary<string,string> map)
    {
        if (DataAnalysisHelper.DataEyeEnable())
        {
            foreach (KeyValuePair<string, string> item in map)
            {
                Debug.Log("DataEye||" + eventId + "||" + item.Key + "||" + item.Value);
            }
            // The DC side receives the caller's dictionary itself; the TDGA side gets the copy
            // built below.
            DCEvent.onEvent(eventId, map);
        }
        if (DataAnalysisHelper.TalkingDataEnable())
        {
            // The values are copied into an object-valued dictionary for TalkingDataGA.OnEvent.
            // The keys come from a dictionary, so they are unique and these Add calls cannot
            // collide.
            Dictionary<string, object> m = new Dictionary<string, object>();
            foreach (KeyValuePair<string, string> item in map)
            {
                m.Add(item.Key, item.Value);
            }


            foreach (KeyValuePair<string, object> item in m)
            {
                Debug.Log("TalkingData||" + eventId + "||" + item.Key + "||" + item.Value);
            }

            TalkingDataGA.OnEvent(eventId, m);
        }
    }

    
    /// <summary>
    /// The block below runs only on the Photon master client. The count, friend and card events
    /// after it are sent by every client that calls this method.
    /// </summary>
    public static void GameResultEvent()
    {
        //---------对战结果-------------

		if (PhotonNetwork.isMasterClient) {
            string eventId = "比赛结果";
            Dictionary<string, string> map = new Dictionary<string, string>();
            string modelStr = string.Empty;
            if (JalnoBexManager.defaultManager.isAI)
            {
                modelStr = "PVE";
            }
            else
            {
                modelStr = "PVP";
            }
            // Joins four fields with "-": result, own race, enemy race and the player's
            // currentBaseLevel. The whole string becomes the value under the PVE/PVP key.
            string contentStr = KFConvert.ToString(GamePlayData.GetInstance().GameSettlementData.result);
            contentStr =contentStr+"-"+ KFConvert.ToString(GamePlayData.GetInstance().GetSelectCardRaceType());
            contentStr = contentStr + "-" + KFConvert.ToString(JalnoBexManager.defaultManager.enemyPlayerMatch.raceType);
            contentStr = contentStr + "-" + Manager.getInstance().playerManager.getSelfPlayer().currentBaseLevel;
            Debug.Log("比赛结果 = " + contentStr);
            map.Add(modelStr, contentStr);
            CustomEvent(eventId, map);

            // In Explore mode, the current star's aitree and difficulty are sent under a key that
            // is the match result text.
            if (GamePlayData.GetInstance().GetSelectGameMode() == GameMode.Explore)
            {//探索模式下AI树
                string eventID = "探索模式下AI树结果";
                Dictionary<string, string> mp = new Dictionary<string, string>();
                string allResult = KFConvert.ToString(GamePlayData.GetInstance().GameSettlementData.result);
                string allContentStr = GamePlayData.GetInstance().getCurrentStarData().aitree + "-" + GamePlayData.GetInstance().getCurrentStarData().difficulty;
                mp.Add(allResult, allContentStr);
                CustomEvent(eventID, mp);
            }


            // Sent only for AI games of the LimitCrystal type. The block at 214 does the same for
            // the Wheel type.
            if (JalnoBexManager.defaultManager.isAI && GamePlayData.GetInstance().GetSelectGameType() == GameType.LimitCrystal)
            {//贫瘠之地AI统计
                string eventID = "贫瘠之地AI结果";
                Dictionary<string, string> mp = new Dictionary<string, string>();
                string allResult = KFConvert.ToString(GamePlayData.GetInstance().GameSettlementData.result);
                string allContentStr = "结果";
                mp.Add(allContentStr, allResult);
                CustomEvent(eventID, mp);
            }

            if (JalnoBexManager.defaultManager.isAI && GamePlayData.GetInstance().GetSelectGameType() == GameType.Wheel)
            {//传送带AI统计
                string eventID = "传送带AI结果";
                Dictionary<string, string> mp = new Dictionary<string, string>();
                string allResult = KFConvert.ToString(GamePlayData.GetInstance().GameSettlementData.result);
                string allContentStr = "结果";
                mp.Add(allContentStr, allResult);
                CustomEvent(eventID, mp);
            }


            string eventId1 = "对战时间";
            Dictionary<string, string> map1 = new Dictionary<string, string>();
            string modelStr1 = string.Empty;
            if (JalnoBexManager.defaultManager.isAI)
            {
                modelStr1 = "PVE";
            }
            else
            {
                modelStr1 = "PVP";
            }
            string contentStr1 = KFConvert.ToString(GamePlayData.GetInstance().GetSelectCardRaceType());
            contentStr1 = contentStr1 + "-" + KFConvert.ToString(JalnoBexManager.defaultManager.enemyPlayerMatch.raceType);
            int gameTime = Manager.getInstance().GetGameTime();
            Debug.Log("GameTime = " + gameTime);
            // Puts gameTime into buckets of 30 starting at 90. For example, 95 fails <=89, passes
            // <=119 and adds "-90/119"; any value of 180 or more adds "-180".
            if (gameTime <= 89)
            {
                contentStr1 += "-0/89";
            }
            else if (gameTime <= 119)
            {
                contentStr1 += "-90/119";
            }
            else if (gameTime <= 149)
            {
                contentStr1 += "-120/149";
            }
            else if (gameTime <= 179)
            {
                contentStr1 += "-150/179";
            }
            else
            {
                contentStr1 += "-180";
            }
            map1.Add(modelStr1, contentStr1);
            CustomEvent(eventId1, map1);

        } 

        //-------比赛场次----------

        string eventId4 = "匹配/排位/探索";
        Dictionary<string, string> map4 = new Dictionary<string, string>();

        // Reads the mode from GameSettlementData, while the friend check below uses
        // GetSelectGameMode. For a mode other than Ladder, Leisure or Explore, map4 stays empty,
        // so CustomEvent logs nothing and sends the event with no parameters.
        if (GamePlayData.GetInstance().GameSettlementData.mode == GameMode.Ladder)
        {
            map4.Add("结果", "排位");
        }
        else
        {
            if (GamePlayData.GetInstance().GameSettlementData.mode == GameMode.Leisure)
            {
                map4.Add("结果", "匹配");
            }
            else if (GamePlayData.GetInstance().GameSettlementData.mode == GameMode.Explore)
            {
                map4.Add("结果", "探索");
            }
        }

        CustomEvent(eventId4, map4);

        //------------好友约战------------

        if (GamePlayData.GetInstance().GetSelectGameMode() == GameMode.Friend)
        {
            string eventId = "好友约战";
            Dictionary<string, string> map = new Dictionary<string, string>();
            map.Add("好友约战", "好友约战");
            CustomEvent(eventId, map);
        }

        //------------卡牌-------------

        string eventId2 = string.Empty;
        // The event id depends on isAI, so PVE and PVP card usage are counted under separate ids.
        if (JalnoBexManager.defaultManager.isAI)
        {
            eventId2 = "对战卡牌PVE";
        }
        else
        {
            eventId2 = "对战卡牌PVP";
        }
        Dictionary<string, string> map2 = new Dictionary<string, string>();
        CardRaceType t3 = GamePlayData.GetInstance().GetSelectCardRaceType();
        string key = KFConvert.ToString(t3);
        // Sends one event per equipped card; an empty list sends none. The map is cleared each
        // time so that every call carries exactly one entry, keyed by the race text.
        List<int> cids = GamePlayData.GetInstance().GetPlayerCardEquipIDList(t3);
        foreach (int ab in cids)
        {
            string spName = GamePlayData.GetInstance().GetCardName(ab);
            // The value is cardName-result-cardLevel.
            spName= spName + "-" + KFConvert.ToString(GamePlayData.GetInstance().GameSettlementData.result);
            spName = spName + "-" + GamePlayData.GetInstance().GetPlayerCardLevel(ab);
            map2.Clear();
            map2.Add(key, spName);
            CustomEvent(eventId2, map2);
        }
    }

    

    //----------商店购买--------
    public static void ShopBuyEvent(string title, string content)
    {
        string eventId = "商店购买";
        Dictionary<string, string> map = new Dictionary<string, string>();

        // The caller supplies both the key and the value.
        map.Add(title, content);

        CustomEvent(eventId, map);
    }

    public static void RefreshStar()
    {
        // The count goes up before it is sent, so the first call reports "1" and the third reports
        // "3".
        RefreshStarCount = RefreshStarCount + 1;
        string eventId = "刷新星球";
        Dictionary<string, string> map = new Dictionary<string, string>();

        map.Add("刷新", RefreshStarCount + string.Empty);

        CustomEvent(eventId, map);
    }

    public static void unLockCard(string cardName)
    {
        string eventId = "付费解锁卡片";
        Dictionary<string, string> map = new Dictionary<string, string>();

        // The card name is the value under a fixed key. intoScene and BuyPointClick below follow
        // the same pattern.
        map.Add("解锁", cardName);

        CustomEvent(eventId, map);
    }

    public static void intoScene(string sceneName)
    {
        string eventId = "进入场景";
        Dictionary<string, string> map = new Dictionary<string, string>();

        map.Add("进入", sceneName);

        CustomEvent(eventId, map);
    }

    public static void BuyPointClick(string pointName)
    {
        string eventId = "计费点统计";
        Dictionary<string, string> map = new Dictionary<string, string>();

        map.Add("点击", pointName);

        CustomEvent(eventId, map);
    }

    //--------虚拟货币买入-------------

    //购买道具和消耗道具
    //道具id    道具类型（money/diamond/goods/giftss)  购买数量  购入货币数量  货币类型（money/diamond/等）    充值goods消耗货币数量
    public static void buyProp(string itemId, string itemType,int itemCnt,int vituralCurrency,string currencyType,string consumePoint)
    {
        if (DataAnalysisHelper.DataEyeEnable())
        {
            // The DC side receives all six arguments. The TDGA call at 392 receives only itemId,
            // itemCnt and vituralCurrency, and only while an account is set.
            DCItem.buy(itemId,itemType,itemCnt,vituralCurrency,currencyType,consumePoint);
        }
        if (DataAnalysisHelper.TalkingDataEnable())
        {
            if (tdAccount != null)
            {
                TDGAItem.OnPurchase(itemId, itemCnt, vituralCurrency);
            }
        }
    }

    //充值时计费点成功。
    //royalty/gift
    //orderId   产品id  本次充值的金额    货币代码（money/diamond/等）     royalty(内购6，其他)/ gift（积分墙 7）
    public static void payment(string orderId, string iapId, double currencyAmount, string currencyType, string paymentType)
    {
        if (DataAnalysisHelper.DataEyeEnable())
        {
            DCVirtualCurrency.paymentSuccess(orderId, iapId, currencyAmount,currencyType,paymentType);
        }
        if (DataAnalysisHelper.TalkingDataEnable())
        {
            if (tdAccount != null)
            {
                // currencyAmount is passed twice: once as the charge amount and again in the fifth
                // position.
                TDGAVirtualCurrency.OnChargeRequest(orderId, iapId, currencyAmount, currencyType, currencyAmount, paymentType);
            }
        }
    }
}
