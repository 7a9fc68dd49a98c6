/*
 * Shows the player's owned supply boxes as a horizontally scrolled, animated row. Init rebuilds
 * the row from GamePlayData: for each of four supply types it adds a normal box when the player
 * owns some and an extra recommended box when the type's data is flagged, then orders them with
 * Sort. New boxes spawn off to the right and Update eases every box toward its slot each frame, so
 * list order alone decides positions. Supply-count events add or remove normal boxes and toggle
 * the empty-state panel, while enabling and disabling the window switches the background blur on
 * the front camera.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class Supply : UIBaseWindow, IEventListener
{

    private GameObject closeBtnGo;

    /// <summary>
    /// 补给点的物体容器
    /// </summary>
    private Transform supplyGridTF;

    private Text successText;

    /// <summary>
    ///背景模糊贴图相机
    /// </summary>
    private GameObject cameraFrontGo;

    /// <summary>
    /// 没有战利品显示图片
    /// </summary>
    private GameObject noSupplyPanel;

    /// <summary>
    /// 立即补充战利品按钮
    /// </summary>
    private GameObject buySpoilsImeBtn;

    /// <summary>
    /// 补给箱物体
    /// </summary>
    private List<SupplyBox> supplyBoxList;

    /// <summary>
    /// Slot spacing and grid size: Sort sets the grid width to the box count times boxWidth and its
    /// height to boxHeight.
    /// </summary>
    private float boxWidth = 280f;//每个补给物体的宽度

    private float boxHeight = 500f;//补给物体的高度



    private void Awake()
    {
        closeBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;

        supplyGridTF = GameUtility.FindDeepChild(gameObject, "SupplyGrid");

        successText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Success");

        supplyBoxList = new List<SupplyBox>();//补给点的物体容器


        // Looked up by scene path, outside this window's hierarchy.
        cameraFrontGo = GameObject.Find("UI/CameraFront");

        noSupplyPanel = GameUtility.FindDeepChild(gameObject, "NoSupplyPanel").gameObject;//没有补给的时候弹出提示

        buySpoilsImeBtn = GameUtility.FindDeepChild(gameObject, "noSupplyBuyImediately").gameObject;//立即购买战利品按钮

        Debug.Log(buySpoilsImeBtn.name);

        EventTriggerListener.OnClickAdd(buySpoilsImeBtn, OnAddSpoilsClick);//注册立即充值战利品按钮


        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);//注册关闭点击事件
    }

    private void Init()
    {
        successText.DOFade(0, 0f);//药剂成功文字变透明


        

        // Destroys boxes left from a previous enable before rebuilding, so the row holds no stale
        // copies.
        foreach (SupplyBox sb in supplyBoxList)
        {
            DestroyObject(sb.gameObject);
        }
        supplyBoxList.Clear();

        GameObject pre = UIResourceManager.GetInstance().GetSupplyPrefab();//获取补给点物体
        // Casts 1 through 4 to SupplyType, one pass per type.
        for (int i = 1; i < 5; i++)//遍历带有补给点physical的数据将数据显示出来
        {
            SupplyData sd = GamePlayData.GetInstance().GetSupplyData((SupplyType)i);//带有补给点physical的数据

            if (GamePlayData.GetInstance().GetPlayerSupply(sd.type) > 0)//获取玩家的补给点数目如果大于0的话那么就生成一个补给点物体
            {
                GameObject go = GameObject.Instantiate(pre);
                SupplyBox sb = go.transform.GetComponent<SupplyBox>();
                sb.Init(sd, this, false);//初始化数据显示

                sb.transform.SetParent(supplyGridTF, false);//将物体的父类设置好

                // Starts far to the right; Update then slides it into its slot.
                sb.transform.localPosition = new Vector3(Screen.width * 1.5f, 0, 0);//第0个补给点出现位置

                supplyBoxList.Add(sb);
            }


            // A recommended box is added whatever the owned count, so one type can appear twice,
            // once normal and once recommended.
            if (sd.recommend)//推荐为True弹，弹出来优惠补给点 用于打右上角的弹窗触发
            {

                GameObject go = GameObject.Instantiate(pre);
                SupplyBox sb = go.transform.GetComponent<SupplyBox>();

                sb.Init(sd, this, true);//初始化数据显示
                sb.transform.SetParent(supplyGridTF, false);

                sb.transform.localPosition = new Vector3(Screen.width * 1.5f, 0, 0);

                supplyBoxList.Add(sb);
            }
        }

        int ttt = GamePlayData.GetInstance().GetHaveSupplyNum();

        CheckSupplyNumber();

        Sort();//事后排列补给点

        // Scrolls back to the left edge after the rebuild.
        GameUtility.FindDeepChild<ScrollRect>(gameObject, "SupplyScroll").GetComponent<ScrollRect>().horizontalNormalizedPosition = 0;
    }

    private void Update()
    {
        int a = 0;
        float halfWidth = supplyGridTF.GetComponent<RectTransform>().sizeDelta.x * 0.5f;//补给点物体的宽进行一半
        foreach (SupplyBox sb in supplyBoxList)
        {
            // Each frame moves a box by 15 times deltaTime of the remaining distance, about a
            // quarter per frame at 60 fps; with three boxes the grid is 840 wide, half is 420, and
            // slots are at -280, 0 and 280.
            sb.transform.localPosition = new Vector2(Mathf.Lerp(sb.transform.localPosition.x, boxWidth * (0.5f + a) - halfWidth, Time.deltaTime * 15), 0);//让补给物体充满补给物体的长宽
            a++;
        }
    }

    /// <summary>
    /// 排序补给点的优先度
    /// </summary>
    private void Sort()
    {
        // Normal boxes come before recommended ones; within each group higher priority comes
        // first.
        supplyBoxList.Sort((s1, s2) =>
        {
            SupplyData sd1 = s1.data;
            SupplyData sd2 = s2.data;
            bool s1IsRecommend = s1.recommend;
            bool s2IsRecommend = s2.recommend;
            if (!s1IsRecommend && s2IsRecommend)
            {
                return -1;
            }
            if (s1IsRecommend && !s2IsRecommend)
            {
                return 1;
            }
            return sd2.priority.CompareTo(sd1.priority);

        });
        // Resizing here keeps the slot math in Update in step with the list count, which is why
        // every change to the list ends with Sort.
        supplyGridTF.GetComponent<RectTransform>().sizeDelta = new Vector2(supplyBoxList.Count * boxWidth, boxHeight);
    }

    /// <summary>
    /// 移除相关补给点
    /// </summary>
    /// <param name="type"></param>
    public void RemoveSupplyBox(SupplyType type)
    {
        foreach (SupplyBox sb in supplyBoxList)
        {
            if (sb.data.type == type && !sb.recommend)
            {
                DestroyObject(sb.gameObject);
                // Breaking right after Remove is needed, since continuing a foreach over a
                // modified List throws InvalidOperationException; only the first normal box of the
                // type is removed and recommended ones stay.
                supplyBoxList.Remove(sb);
                Sort();
                break;
            }
        }
    }

    /// <summary>
    /// 添加一个指定类型的补给点
    /// </summary>
    /// <param name="type"></param>
    public void AddSupplyBox(SupplyType type)
    {
        // Returns if a normal box of this type already exists, so repeated events do not duplicate
        // it.
        foreach (SupplyBox sb in supplyBoxList)
        {
            if (sb.data.type == type && !sb.recommend)
            {
                return;
            }
        }

        GameObject pre = UIResourceManager.GetInstance().GetSupplyPrefab();
        GameObject go = GameObject.Instantiate(pre);
        SupplyBox sb2 = go.transform.GetComponent<SupplyBox>();
        sb2.Init(GamePlayData.GetInstance().GetSupplyData(type), this, false);
        sb2.transform.SetParent(supplyGridTF, false);

        sb2.transform.localPosition = new Vector3(Screen.width * 1.5f, 0, 0);
        supplyBoxList.Add(sb2);
        Sort();
    }

    /// <summary>
    ///  有战利品就进入战利品界面
    /// </summary>
    private void OnAddSpoilsClick()
    {

        AudioManager.defaultManager.PlayEffect(EffectType.Button);


        // Below level 4 a tip is shown whose callback pops two entries off the UIMainController
        // stack, and the shop is not opened.
        if (GamePlayData.GetInstance().GetPlayerLevel() < 4)//当前的等级是否大于 解锁级别
        {
            UIMainController.GetInstance().Push(UIType.Tip);
            Tip tip = UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>();
            tip.Init("\n玩家等级四级可解锁！", ()=>{
                UIMainController.GetInstance().Pop();
                UIMainController.GetInstance().Pop();
            });
            return;//功能未开启则无法购买
        }

        //直线切换到该界面
        UIMainController.GetInstance().Push(UIType.Shop);
        // Opens the Shop window with its filter set to supply items.
        UIWindowManager.GetInstance().GetWindow(UIType.Shop).GetComponent<Shop>().SetFilter(ShopItemType.Supply);//切换到补给商店卡片
    }



    private void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);

        if (GamePlayData.GetInstance().IsNeedGuide())
        {
        }
        UIMainController.GetInstance().Pop();
    }

    public override void OnWindowEnable()
    {
        Init();
    }


    public override void OnWindowEnter()
    {
    }

    private void OnEnable()
    {
        RegisterEvent();

        OnEnter();
    }

    private void OnDisable()
    {
         // The panel is hidden on disable; CheckSupplyNumber in Init decides its state again on
         // the next enable.
         noSupplyPanel.gameObject.SetActive(false);
        UnRegisterEvent();

        OnExit();
    }

    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.AddEventListener<SupplyType, int>("event_supply_num", OnSupplyNumChange);
        EventDispatcher.GetInstance().MainEventManager.AddEventListener("event_shopbuy_success",OnBuySuccess);
    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener<SupplyType, int>("event_supply_num", OnSupplyNumChange);
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener("event_shopbuy_success",OnBuySuccess);
    }

    /// <summary>
    /// 补给点的数目改变
    /// </summary>
    /// <param name="type"></param>
    /// <param name="num"></param>
    public void OnSupplyNumChange(SupplyType type, int num)
    {
        // A count of 0 removes the type's normal box and a count of 1 adds it; any other count
        // leaves the boxes as they are.
        if (num == 0)
        {
            RemoveSupplyBox(type);
        }
        else if (num == 1)
        {
            AddSupplyBox(type);
        }
        // The empty-state panel follows GamePlayData's total supply count, not the number of boxes
        // in the row.
        CheckSupplyNumber();
    }

    private void CheckSupplyNumber()
    {
        if (GamePlayData.GetInstance().GetHaveSupplyNum() <= 0)
        {
            noSupplyPanel.gameObject.SetActive(true);
        }
        else
        {
            noSupplyPanel.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 服务端响应购买成功时的事件
    /// </summary>
    private void OnBuySuccess()
    {
        // Kills the running fade without completing it so each success event restarts it: shown at
        // once, faded out over 0.5 s after a 0.5 s delay.
        successText.DOKill(false);
        successText.DOFade(1, 0f);
        Tweener t1 = successText.DOFade(0, 0.5f).SetDelay(0.5f);
    }

    private void OnEnter()
    {
        cameraFrontGo.GetComponent<BlurBehind>().enabled = true;
    }
    private void OnExit()
    {
        // Null check covers a camera object that was not found by path or has since been
        // destroyed.
        if (cameraFrontGo != null)
        {
            cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
        }
        
    }
}
