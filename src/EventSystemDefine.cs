using UnityEngine;

/// <summary>
/// Event name constants. The string values are the identifiers, so each must stay distinct from the
/// others.
/// </summary>
public class EventSystemDefine
{
    /// <summary>
    /// 卡片页面---切换子卡片
    /// </summary>
    public const string EventCardPageSubCard = "event_cardpage_subcard";
    /// <summary>
    /// 卡片页面---当前数的变化
    /// </summary>
    public const string EventCardPageCurrentChange = "event_cardpage_current";
    /// <summary>
    /// 卡片页面---总数的变化
    /// </summary>
    public const string EventCardPageTotalChange = "event_cardpage_total";

    /// <summary>
    /// 卡片等级改变
    /// </summary>
    public const string EventCardLevelChange = "event_card_level";

    /// <summary>
    /// 昵称改变 
    /// </summary>
    public const string EventNicknameChange = "event_nickname_change";

    /// <summary>
    /// 绑定邮件
    /// </summary>
    public const string EventEmailBinding = "event_email_binding";
    /// <summary>
    /// 绑定账号
    /// </summary>
    public const string EventAccountBinding = "event_account_binding";
    /// <summary>
    /// 绑定手机
    /// </summary>
    public const string EventPhoneBinding = "event_phone_binding"; 

    /// <summary>
    /// 匹配完成
    /// </summary>
    public const string EventMatchComplete = "event_match_complete";

    /// <summary>
    /// 金币变化
    /// </summary>
    public const string EventCoinChange = "event_coin_change";
    /// <summary>
    /// 钻石变化
    /// </summary>
    public const string EventDiamondChange = "event_diamond_change";

    public const string EventSettlementResult = "event_settlement_result";
    /// <summary>
    /// 结算面板数据
    /// </summary>
    public const string EventSettlementData = "event_settlement_data";
    /// <summary>
    /// 补给数量改变
    /// </summary>
    public const string EventSupplyNumChange = "event_supply_num";

    public const string EventRaceChange = "event_race_change";

    public const string EventNewCardHave = "event_newcard_have";
    /// <summary>
    /// 商店购买成功
    /// </summary>
    public const string EventShopBuySuccess = "event_shopbuy_success";

    /// <summary>
    /// 生产士兵成功
    /// </summary>
    public const string EventSpawnSoldierSuccess = "event_spawnsoldier_success";

    /// <summary>
    /// 好友列表更新
    /// </summary>
    public const string EventFriendsListUpdate = "event_friendslist_update"; 

    /// <summary>
    /// 我方空降兵入场动画完成逻辑处理
    /// </summary>
    public const string EventParatroopErentranceAnimaFinish = "event_paratroopErentranceAnima"; 

    public const string EventExploreEnergyUpdate = "event_exploreenergy_update";

    public const string EventGameTimeCountDown = "event_gametime_countdown";
}
