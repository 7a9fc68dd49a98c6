/*
 * Lists achievement rows in a panel and animates them into sorted order. On the first enable, Init
 * creates one AchievementItem per entry in the play data's achievement dictionary and sizes the
 * panel to fit them. On every enable it refreshes each row, sorts the list and places each row one
 * slot below its target, and Update then slides the rows up into place. OnEnable and OnDisable
 * switch a blur on the front camera while the window is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Achievement: UIBaseWindow
{
    private GameObject closeBtnGo;
    private GameObject cameraFrontGo;

    private Transform panelTf;
    private List<AchievementItem> itemList;
    /// <summary>
    /// Height of one row slot; it sets both the panel height and each row's target y.
    /// </summary>
    public float itemHeight = 120;

    /// <summary>
    /// Cleared by the first Init, so rows are instantiated only once per window instance.
    /// </summary>
    private bool firstInit = true;

    void Awake()
    {
        itemList = new List<AchievementItem>();

        closeBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Close").gameObject;
        cameraFrontGo = GameObject.Find("UI/CameraFront");
        panelTf = GameUtility.FindDeepChild(this.gameObject, "AchievementPanel");

        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);
    }

    void Update()
    {
        int index = 0;
        foreach (var item in itemList)
        {
            // Each frame a row eases toward the centre of its slot, where index i targets y =
            // -itemHeight*(i+0.5). With itemHeight 120, row 2 heads for -300. The factor
            // Time.deltaTime*3 closes a fraction of the remaining gap each frame.
            item.transform.localPosition = new Vector2(0, Mathf.Lerp(item.transform.localPosition.y, itemHeight * (-0.5f - index), Time.deltaTime * 3));
            index ++;
        }
    }

    private void Init()
    {
        // 第一次打开时才执行的初始化
        if (firstInit)
        {
            firstInit = false;

            Dictionary<AchievementItemType, AchievementItemData> itemDataDic = GamePlayData.GetInstance().GetAchievementDataDic();
            GameObject itemPrefabGo = UIResourceManager.GetInstance().GetAchievementItemPrefab();

            foreach (var kv in itemDataDic)
            {
                GameObject itemGo = GameObject.Instantiate(itemPrefabGo);
                itemGo.transform.SetParent(panelTf, false);
                AchievementItem itemSpr = itemGo.transform.GetComponent<AchievementItem>();
                itemSpr.CreateWithItemData(kv.Value, this);
                itemList.Add(itemSpr);
            }

            // Panel height covers every slot, e.g. 10 rows at 120 give 1200.
            panelTf.GetComponent<RectTransform>().sizeDelta = new Vector2(panelTf.GetComponent<RectTransform>().sizeDelta.x, itemHeight * itemList.Count);
        }

        // Runs on every open, so rows show state that changed while the window was closed.
        foreach (var item in itemList)
        {
            item.UpdateItem();
        }

        ItemListSort();

        int index = 0;
        foreach (var item in itemList)
        {
            // Each row starts one slot below its target (row 0 at -180 instead of -60), so Update
            // animates it upward after the sort.
            item.transform.localPosition = new Vector2(0, itemHeight * (-0.5f - index) - itemHeight);
            index ++;
        }
        panelTf.transform.localPosition = new Vector2(0, Screen.height * -10);
    }

    public void ItemListSort()
    {
        // Orders by state band, then by type. OnGoing adds 1000 and Done adds 10000, while other
        // states add nothing, so those rows come first, then OnGoing, then Done. The bands stay
        // separate only while type values are below 1000.
        itemList.Sort(delegate(AchievementItem a1, AchievementItem a2)
        {
            int i1 = (int)a1.data.type;
            int i2 = (int)a2.data.type;
            if (a1.data.GetCurrentState() == AchievementItemState.OnGoing)
            {
                i1 += 1000;
            }
            else if (a1.data.GetCurrentState() == AchievementItemState.Done)
            {
                i1 += 10000;
            }
            if (a2.data.GetCurrentState() == AchievementItemState.OnGoing)
            {
                i2 += 1000;
            }
            else if (a2.data.GetCurrentState() == AchievementItemState.Done)
            {
                i2 += 10000;
            }
            return i1.CompareTo(i2);
        });
    }

    void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
    }

    /// <summary>
    /// Called when the window is shown; it builds rows on the first call and refreshes and re-sorts
    /// them on every call.
    /// </summary>
    public override void OnWindowEnable()
    {
        Init();
    }

    void OnEnable()
    {
        OnEnter();
    }

    void OnDisable()
    {
        OnExit();
    }

    void OnEnter()
    {
        cameraFrontGo.GetComponent<BlurBehind>().enabled = true;
    }

    void OnExit()
    {
        // The null check lets disabling pass quietly once the camera object no longer exists.
        if (cameraFrontGo != null) cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
    }
}
