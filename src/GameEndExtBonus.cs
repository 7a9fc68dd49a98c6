/*
 * End-of-match supply-box panel. Init picks the box sprite and, through QuaLityReturn, both the
 * colored title and the quality background for the given SupplyType. When the player's grade rose,
 * the confirm button replaces this window with the grade-up window. Otherwise it resets match
 * state, leaves and disconnects the network room and loads the UI scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameEndExtBonus : UIBaseWindow
{
    public static GameEndExtBonus instance;
    GameObject Button_ExtSure;
    Image bgQualityImage;
    Image boxDesImage;
    Text boxTitle;
    Text boxDescription;

    private void Awake()
    {
        Button_ExtSure = transform.FindChild("Button-ExtSure").gameObject;
        EventTriggerListener.OnClickAdd(Button_ExtSure, GameEndControl);
        bgQualityImage = transform.FindChild("Image-Panel/SupplyBox/Image-Bg").GetComponent<Image>();
        boxDesImage = transform.FindChild("Image-Panel/SupplyBox/Image-Box").GetComponent<Image>();
        boxTitle = transform.FindChild("Image-Panel/SupplyBox/Text-Title").GetComponent<Text>();
        boxDescription = transform.FindChild("Image-Panel/SupplyBox/Text-Description").GetComponent<Text>();
        // Each Awake overwrites this static field, so it refers to the most recently awakened
        // panel.
        instance = this;
    }

    public void Init(SupplyType data)
    {
        // QuaLityReturn also writes boxTitle, so the title is set as part of choosing the
        // background.
        bgQualityImage.sprite = UIResourceManager.GetInstance().GetSupplyBoxBg(QuaLityReturn(data));
        boxDesImage.sprite = UIResourceManager.GetInstance().GetSupplyBox(data);
    }

    SupplyQuality QuaLityReturn(SupplyType type)
    {
        switch (type)
        {
            case SupplyType.Small:
                boxTitle.text = "<color=#00ffffff>小型战利品</color>";
                return SupplyQuality.White;
            case SupplyType.Medium:
                boxTitle.text = "<color=#00ffffff>中型战利品</color>";
                return SupplyQuality.White;
            case SupplyType.Large:
                boxTitle.text = "<color=#C765FFFF>大型战利品</color>";
                return SupplyQuality.Purple;
            case SupplyType.Super:
                boxTitle.text = "<color=#FF9C00FF>超级战利品</color>";
                return SupplyQuality.Orange;
            // Unlisted types leave the title unchanged and map to the unKnown quality.
            default:
                return SupplyQuality.unKnown;
        }
    }
    void GameEndControl()
    {
        if (GamePlayData.GetInstance().IsUpGradeLV)
        {
            // This path does not leave the room here; the grade-up window's close handler does
            // that.
            UIGameController.GetInstance().Replace(UIType.PlayerGradeUp);
            Debug.LogError("玩家军阶升级了         ！！");
        }
        else
        {
            GameEnd();
        }
    }

    private void GameEnd()
    {
        JalnoBexManager.defaultManager.isDisTedam = false;
        JalnoBexManager.defaultManager.UnMasterIsReady = false;
        JalnoBexManager.defaultManager.isAI = false;
        JalnoBexManager.defaultManager.isSwitchMaster = false;
        JalnoBexManager.defaultManager.wave = 0;
        ///退出房间退出网络，跳转ui界面
        PhotonNetwork.room.open = false;
        // After closing the room to new joins, the client leaves, disconnects and sets the main
        // interface as the target before the UI scene loads.
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.Disconnect();
        GamePlayData.GetInstance().SetUIJumpTo(UIType.MainInterface);
        bl_SceneLoader.bl_SceneLoaderUtils.GetLoader.LoadLevel("UI");
    }

}
