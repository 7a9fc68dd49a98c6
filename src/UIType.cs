/// <summary>
/// Identifiers for UI panels and dialogs, with Unknown as 0 and the rest numbered in declaration
/// order: login and signup, the main interface, cards, readiness, account binding, player and
/// friend panels, matching, supply, shop, achievements, announcements, ranks, exploration, rewards,
/// settings, settlement, and the reconnect and quit dialogs.
/// </summary>
public enum UIType
{
    Unknown = 0,
    LoginManual,
    LoginAuto,
    Signup,

    MainInterface,

    CardBag,
    CardDetail,

    RaceReady,

    GameModeReady,

    LogError,

    //实名注册相关的页面
    NickName,
    BindingEmail,
    BindingPhone,
    BindingAccount,
    PasswordReset,

    PlayerPanel,
    FriendPanel,
    Set,

    Matching,
    Supply,
    SupplyOpen,
    Shop,
    Achievement,

    Tip,

    About,

    Help,

    VersionLoad,
    Announcement,	//公告
    Advise,		//进入游戏时候的通知

    ServerClose,

    Rank,
    Friends,
    FriendsAdd,
    FriendsFightInvite,
    FriendsFightRequest,
    FriendsMatching,
    FriendDelete,
    Explore,

    GameEndExtraBonus,

    Http,

    CardUpGradeDetail,

    GradeLvImg,

    PlayerGradeUp,

    StrShop,
    BuyEquipPanel,

    //设置界面
    BattleSet,

    Settlement,

    Surrender,

    ChearerDetected,

    LagDialog,
    ReConnect,

    QuitGame,

    GameRule,
    GiftBagPanelGo,
}
