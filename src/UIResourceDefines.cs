/*
 * Maps each UIType to a prefab path, and GetUIPrefabPath prefixes that path with UIRelativePath.
 */
using System.Collections.Generic;

public class UIResourceDefines
{
    /// <summary>
    /// Paths are relative to UIRelativePath and grouped by folder; several types share a folder,
    /// e.g. LoginManual, LoginAuto and Signup all sit under Login. Each key may appear only once,
    /// since a duplicate key in this initializer throws when the class first initializes. Some
    /// types share a folder with unrelated screens, e.g. FriendsMatching lives under Matching and
    /// PlayerGradeUp under Settlement.
    /// </summary>
    public static Dictionary<UIType, string> windowPrefabPathDic = new Dictionary<UIType, string>()
    {
        {UIType.LoginManual,        "Login/LoginManual"             },
        {UIType.LoginAuto,        "Login/LoginAuto"             },
        {UIType.Signup,     "Login/Signup"},
        {UIType.MainInterface,      "MainInterface/MainInterface"   },
        {UIType.CardBag,            "CardBag/CardBag"               },
        {UIType.CardDetail,         "CardDetail/CardDetail"         },
        {UIType.RaceReady,          "RaceReady/RaceReady"           },
        {UIType.GameModeReady,      "GameModeReady/GameModeReady"   },
        {UIType.NickName,           "NickName/NickName"             },
        {UIType.BindingEmail,       "Binding/BindingEmail"          },
        {UIType.BindingPhone,       "Binding/BindingPhone"          },
        {UIType.BindingAccount,     "Binding/BindingAccount"        },
        {UIType.PasswordReset,      "Binding/PasswordReset"         },
        {UIType.PlayerPanel,        "PlayerPanel/PlayerPanel"       },
        {UIType.FriendPanel,        "PlayerPanel/FriendPanel"       },
        {UIType.Set,                "Set/Set"                       },
        {UIType.Matching,           "Matching/Matching"             },
        {UIType.Supply,             "Supply/Supply"                 },
        {UIType.SupplyOpen,         "Supply/SupplyOpen"                 },
        {UIType.Shop,               "Shop/Shop"                     },
        {UIType.Achievement,        "Achievement/Achievement"       },
        {UIType.Tip,                "Tip/Tip"                       },
        {UIType.About,              "About/About"                   },
        {UIType.Help,               "Help/Help"                     },
        {UIType.VersionLoad,        "VersionLoad/VersionLoad"       },
        {UIType.Announcement,       "Announcement/Announcement"     },
        {UIType.Advise,             "Advise/Advise"                 },
        {UIType.ServerClose,        "ServerClose/ServerClose"       },
        {UIType.Rank,               "Rank/Rank"                     },
        {UIType.Friends,            "Friends/Friends"               },
        {UIType.FriendsAdd,         "Friends/FriendsAdd"            },
        {UIType.FriendsFightInvite, "Friends/FriendsFightInvite"    },
        {UIType.FriendsFightRequest,"Friends/FriendsFightRequest"   },
        {UIType.FriendsMatching,    "Matching/FriendsMatching"      },
        {UIType.FriendDelete,       "Friends/FriendDelete"          },
        {UIType.Explore,            "Explore/Explore"               },
        {UIType.Http,               "_Shield/UIHttpShield"         },
        {UIType.BattleSet,          "Set/BattleSet"                   },
        {UIType.Settlement,         "Settlement/Settlement"         },
        {UIType.GameEndExtraBonus,  "Settlement/GameEndExtraBonus"  },
        {UIType.Surrender,          "Game/SurrenderDialog"          },
        {UIType.ChearerDetected,    "Game/CheaterDetectedDialog"    },
        {UIType.LagDialog,          "Game/LagDialog"                },
        {UIType.QuitGame,           "Game/QuitGame"                 },
        {UIType.GameRule,           "GameRule/GameRule"             },
        {UIType.CardUpGradeDetail,  "CardDetail/CardUpGradeDetail"  },
		{UIType.GradeLvImg,         "GradeLv/GradeLvImg"            },
		{UIType.PlayerGradeUp,      "Settlement/PlayerGradeUp"       },
        {UIType.StrShop,            "Settlement/StrShop"       },
        {UIType.BuyEquipPanel,      "CardBag/BuyEquipPanel"       },
        {UIType.ReConnect,          "Game/ReConnect"       },
		{UIType.GiftBagPanelGo,         "GiftBag/GiftBagPanelGo"            },
    };

    /// <summary>
    /// Public, static and writable, so changing it moves every path that GetUIPrefabPath returns
    /// afterwards.
    /// </summary>
    public static string UIRelativePath = "UIInterface/";
    public static string GetUIPrefabPath(UIType ui)
    {
        // Example: UIType.CardDetail gives UIInterface/CardDetail/CardDetail. The dictionary
        // indexer throws KeyNotFoundException for a UIType with no entry, so every window type
        // that is opened must be listed above.
        return UIRelativePath + windowPrefabPathDic[ui];
    }
}
