/*
 * Grade-up window. When enabled, it refreshes the grade and has GamePlayData build the list of
 * cards unlocked at that level. It then shows the grade icon and description, plus one clone of a
 * template object per unlocked card. Closing empties that list, resets match state, leaves and
 * disconnects the network room and loads the UI scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GradeUpContr : UIBaseWindow
{

    GameObject cardParent;
    GameObject closetBtn;
    GameObject cardPrefab;
    Image gradeLvImg;
    Text gradeLvDis;
    void Awake()
    {
        //获取ui
        cardParent = GameUtility.FindDeepChild(gameObject, "cardGridPanel").gameObject;
        closetBtn = GameUtility.FindDeepChild(gameObject, "btnClose").gameObject;
        // The template lives among this window's children. CreatCardChild clones it once per card
        // and activates each clone.
        cardPrefab = GameUtility.FindDeepChild(gameObject, "justLikePrefab").gameObject;
        gradeLvImg = GameUtility.FindDeepChild<Image>(gameObject, "gradelvImg");
        gradeLvDis = GameUtility.FindDeepChild<Text>(gameObject, "upGradLVDis");

        //eventListen    closetbtn-------->关闭回到主界面

        EventTriggerListener.OnClickAdd(closetBtn, OnClickClose);
    }

    public void Init(int grdLv)
    {
        gradeLvImg.sprite = UIResourceManager.GetInstance().GetPlayerGrdLvSpriteByGrdLv(grdLv);
        gradeLvDis.text = GamePlayData.GetInstance().GetGradeLvDisByLevel(grdLv);
        CreatCardChild();
    }
    void CreatCardChild()
    {
        // Nothing is removed from the grid first; each run adds one child per list entry.
        foreach (CardPlayData dd in GamePlayData.GetInstance().GrdLvToCardDic)
        {
            GameObject obj = GameObject.Instantiate(cardPrefab);
            obj.transform.GetChild(0).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetCardFrameSprite(dd.genericData.raceType, dd.genericData.cardQuality);
            Debug.Log("解锁的卡牌等级：\t" + dd.genericData.raceType+"   "+dd.genericData.cardQuality);
            obj.GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetCardIconSprite(dd.genericData.name2);
            // Passing false keeps the clone's local transform values instead of its world
            // position; the scale is then set to one.
            obj.transform.SetParent(cardParent.transform,false);
            obj.transform.localScale = Vector3.one;
            obj.SetActive(true);
        }
    }

    void OnClickClose()
    {
        // A new empty list replaces the unlock list, so the next grade-up starts without earlier
        // cards.
        GamePlayData.GetInstance().GrdLvToCardDic = new List<CardPlayData>();
        JalnoBexManager.defaultManager.isDisTedam = false;
        JalnoBexManager.defaultManager.UnMasterIsReady = false;
        JalnoBexManager.defaultManager.isAI = false;
        JalnoBexManager.defaultManager.isSwitchMaster = false;
        JalnoBexManager.defaultManager.wave = 0;
        ///退出房间退出网络，跳转ui界面
        PhotonNetwork.room.open = false;
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.Disconnect();
        GamePlayData.GetInstance().SetUIJumpTo(UIType.MainInterface);
        bl_SceneLoader.bl_SceneLoaderUtils.GetLoader.LoadLevel("UI");
    }

    public override void OnWindowEnable()
    {
        GamePlayData.GetInstance().CheckUpDateGrade();
        int GradeLv = GamePlayData.GetInstance().GetPlayerGrdLv();
        // Called before Init, which reads GrdLvToCardDic; any return value is discarded.
        GamePlayData.GetInstance().GetGradeLvToUnlockCard(GradeLv);
        Init(GradeLv);
    }
}
