/*
 * Builds and lays out a horizontal strip of supply shop items. Awake filters a copy of the shop
 * data list, drops one entry at random, and creates one item prefab per remaining entry under the
 * container. Each time the window is enabled, Init resets the filter to Supply.
 * UpdateStrShopItemList then gathers every item back into the container, keeps those matching the
 * filter, orders them by key and reparents them into the panel at evenly spaced slots. A
 * purchase-success event, listened to only while the object is enabled, briefly shows a fading
 * confirmation text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class StrShop : UIBaseWindow
{
    /// <summary>
    /// 道具店的物体块大小,宽高,每个都是一个道具物体
    /// </summary>
    public Vector2 StrShopItemBlockSize;


    /// <summary>
    /// Parent for every instantiated item; items outside the current filter stay here, while
    /// matching ones are moved to the panel.
    /// </summary>
    private Transform containerTf;

    /// <summary>
    /// 道具集合物体块
    /// </summary>
    private Transform StrShopItemPanelTf;

    private GameObject closeBtnGo;

    private Text successText;

    /// <summary>
    /// Item type shown by UpdateStrShopItemList; ShopItemType.None turns filtering off.
    /// </summary>
    private ShopItemType fliterType;


    private void Awake()
    {
        containerTf = GameUtility.FindDeepChild(gameObject, "ShopItemContainer");

        StrShopItemPanelTf = GameUtility.FindDeepChild(gameObject, "ShopItemPanel");

        closeBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;

        successText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Success");


        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);

        List<ShopItemData> dataList = GamePlayData.GetInstance().GetShopDataList();


        // The entries go into a new list so the removals below change only this list, not the one
        // returned by GamePlayData.
        List<ShopItemData> dataListNew = new List<ShopItemData>();

        for (int i = 0; i < dataList.Count; i++)
        {
            dataListNew.Add(dataList[i]);
        }

        GameObject itemPrefab = UIResourceManager.GetInstance().GetStrShopItemPrefab();

        if (GamePlayData.GetInstance().get1yg())
        {
            // Walks backwards so RemoveAt does not shift entries that are still to be checked;
            // keeps only the three supply keys listed.
            for (int i = dataListNew.Count - 1; i >= 0; i--)
            {

                if (dataListNew[i].key == ShopItemKey.SupplyMedium || dataListNew[i].key == ShopItemKey.SupplyLarge
                    || dataListNew[i].key == ShopItemKey.SupplySuper)
                {
                    continue;
                }
                dataListNew.RemoveAt(i);
            }
        }
        else
        {
            // Keeps only the large and super supply entries; a medium entry is built and appended
            // below instead.
            for (int i = dataListNew.Count - 1; i >= 0; i--)
            {

                if (dataListNew[i].key == ShopItemKey.SupplyLarge || dataListNew[i].key == ShopItemKey.SupplySuper)
                {
                    continue;
                }
                dataListNew.RemoveAt(i);
            }

            // Appended entry is a medium supply priced 300 diamonds with a sale price of 1;
            // StrShopItem shows a sale price of 1 as the text ¥1 and routes a medium-supply
            // purchase with it to Android payment point 1.
            ShopItemData shopItemData = new ShopItemData();
            shopItemData.assetNum = 300;
            shopItemData.buyAsset = AssetType.Diamond;
            shopItemData.description = "可获得大量卡牌，一定几率获得新卡";
            shopItemData.key = ShopItemKey.SupplyMedium;
            shopItemData.num = 1;
            shopItemData.priority = 1;
            shopItemData.assetNumSale = 1;
            shopItemData.assetNumDiscount = 1;
            shopItemData.quailty = ShopItemQuality.Orange;
            shopItemData.supplyType = SupplyType.Medium;
            shopItemData.title = "特惠一元礼包";
            shopItemData.type = ShopItemType.Supply;
                dataListNew.Add(shopItemData);

        }

        

        // Random.Range with int arguments excludes the upper bound, so index is 0 or 1 and one of
        // the first two remaining entries is dropped.
        int index = UnityEngine.Random.Range(0, 2);

        Debug.Log(index + "......."+dataListNew.Count);

        dataListNew.RemoveAt(index);

        foreach (ShopItemData sid in dataListNew)
        {
            
            // Items start under the container; UpdateStrShopItemList later moves the visible ones
            // into the panel.
            GameObject go = GameObject.Instantiate(itemPrefab);

            StrShopItem itemData = go.transform.GetComponent<StrShopItem>();


            itemData.Init(sid);//初始化数据显示
            itemData.transform.SetParent(containerTf, false);
        }
    }

    private void Start()
    {
        
    }

    private void Init()
    {
        // Every enable starts from the Supply filter and a fully transparent success text.
        fliterType = ShopItemType.Supply;

        successText.DOFade(0, 0f);


        UpdateStrShopItemList();
    }
    public void SetFilter(ShopItemType type)
    {

        UpdateStrShopItemList();
    }

    private void OnStrShopItemFliterChange(ShopItemType type)
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);

        // Clicking the active filter again only plays the sound and skips the rebuild.
        if (type == fliterType)//如果重复点击则不动作
        {
            return;
        }
            
        fliterType = type;//否则点击则修改过类型
        UpdateStrShopItemList();

    }

    private void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);

        UIGameController.GetInstance().Pop();//出栈切换窗口

    }

    /// <summary>
    /// 更新道具list
    /// </summary>
    private void UpdateStrShopItemList()
    {
        //获取子物体进行更新
        List<Transform> tresInPanel = new List<Transform>();
        // Children are copied to a list first because reparenting while indexing by childCount
        // would shift the remaining indices and skip items.
        for (int i = 0; i < StrShopItemPanelTf.childCount; i++)
        {
            tresInPanel.Add(StrShopItemPanelTf.GetChild(i));//原有的子物体先放在tresInPanel的临时list中

        }
        foreach (Transform tr in tresInPanel)
        {
            tr.SetParent(containerTf, false);//全部放到现转变成主容器的子物体中
        }

        List<StrShopItem> items = new List<StrShopItem>();
        // Items whose data type differs from the filter are not collected and stay in the
        // container, out of the panel.
        for (int i = 0; i < containerTf.childCount; i++)
        {
            StrShopItem item = containerTf.GetChild(i).GetComponent<StrShopItem>();

            if (fliterType != ShopItemType.None)
            {
                if (item.ShopItemData.type != fliterType)
                {
                    continue;
                }
            }
            items.Add(item);
        }
            

        // Order follows the ShopItemKey enum values.
        items.Sort((s1, s2) =>
        {
            return s1.ShopItemData.key.CompareTo(s2.ShopItemData.key);
        });


        foreach (StrShopItem sip in items)
        {
            // Refreshes each item's owned-count text before it is laid out.
            sip.OnEnter();
        }

        //物体块的宽高
        StrShopItemPanelTf.GetComponent<RectTransform>().sizeDelta = new Vector2(items.Count * StrShopItemBlockSize.x, StrShopItemBlockSize.y);
        // Slots are centered on the panel: with a block width of 300 and three items the panel is
        // 900 wide, half is 450, and items sit at x = -300, 0 and 300.
        float halfWidth = StrShopItemPanelTf.GetComponent<RectTransform>().sizeDelta.x * 0.5f;
        for (int i = 0; i < items.Count; i++)
        {
            StrShopItem item = items[i];
            item.transform.SetParent(StrShopItemPanelTf, false);
            item.transform.localPosition = new Vector2(StrShopItemBlockSize.x * (0.5f + i) - halfWidth, 0);
        }


        // Places the panel one and a half screen widths plus half its own width to the right,
        // keeping its current y.
        StrShopItemPanelTf.transform.localPosition = new Vector3(Screen.width * 1.5f + halfWidth, StrShopItemPanelTf.transform.localPosition.y, 0);

    }


    /// <summary>
    /// The listener exists only while the object is enabled, paired with the removal in OnDisable.
    /// </summary>
    private void OnEnable()
    {
        RegisterEvent();
    }

    private void OnDisable()
    {
        UnRegisterEvent();
    }

    public override void OnWindowEnable()
    {
        Init();
    }

    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.AddEventListener("event_shopbuy_success", OnBuySuccess);
    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener("event_shopbuy_success", OnBuySuccess);
    }

    /// <summary>
    /// 服务端返回的购买成功的时候，变化文字
    /// </summary>
    private void OnBuySuccess()
    {
        // Kills any running fade without completing it, so a second success event restarts the
        // sequence: text shown at once, then faded out over 0.5 s after a 0.5 s delay.
        successText.DOKill(false);
        successText.DOFade(1, 0f);
        Tweener t1 = successText.DOFade(0, 0.5f).SetDelay(0.5f);

    }

}
