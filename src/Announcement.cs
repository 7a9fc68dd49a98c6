/*
 * Shows announcements in two tabs, activity and game, with an entry list on the left and the
 * selected entry's title and body on the right. On the first enable, Init splits the play data's
 * announcements by type, sorts each list by descending priority and clones one row toggle per
 * entry into the matching panel. Every enable then picks a tab from isActionAnnOn. Each tab
 * handler resets all rows, shows its own panel, hooks that panel to the left ScrollRect when it
 * holds more than six rows, and selects its first row, relying on Unity toggle events to cascade.
 * The front camera blur is on while the window is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Announcement: UIBaseWindow
{
    private GameObject closeBtnGo;
    private GameObject cameraFrontGo;
    /// <summary>
    /// Static handle set to the most recent instance in Awake; nothing here clears it.
    /// </summary>
    public static Announcement instacne;

    private Text contentText;
    private Text actionTitledText;
    private Toggle gameAnnouncementTog;
    private Toggle actionAnnouncementTog;
    private GameObject gameAnnouncementPanel;
    private GameObject actionAnnouncementPanel;
    private ScrollRect leftPanelScrollAndMask;
    public bool isActionAnnOn;//toggle改变是调用两边的事件都会调用所以加个判断

    private AnnouncementToggle Toggle_ActionPre;
    private int listindex;
    private Image updateVersion;//右上角是否有更新的提示

    //游戏公告
    private List<AnnouncementData> gameAnnouncementDic = new List<AnnouncementData>();
    //活动公告
    private List<AnnouncementData> actionAnnouncementDic = new List<AnnouncementData>();

    /// <summary>
    /// Row toggles for each tab, in the same order as the sorted data lists.
    /// </summary>
    private List<AnnouncementToggle> listGameAnn = new List<AnnouncementToggle>();
    private List<AnnouncementToggle> listActionAnn = new List<AnnouncementToggle>();

    private bool firstInit = true;

    /// <summary>
    /// Last recorded isOn of each tab toggle. A repeated on-event for a tab that is already on
    /// returns early instead of rebuilding that tab.
    /// </summary>
    private bool isActionAnnnoOn;
    private bool isGameActionAnnnoOn;

    void Awake()
    {
        closeBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Close").gameObject;
        contentText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Content");

        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);

        cameraFrontGo = GameObject.Find("UI/CameraFront");

        actionTitledText = GameUtility.FindDeepChild<Text>(this.gameObject, "actionTitledText");
        gameAnnouncementTog = GameUtility.FindDeepChild<Toggle>(this.gameObject, "Toggle_GameAnnounce");
        actionAnnouncementTog = GameUtility.FindDeepChild<Toggle>(this.gameObject, "Toggle_ActionAnnounce");
        Toggle_ActionPre = GameUtility.FindDeepChild<AnnouncementToggle>(this.gameObject, "Toggle_ActionPre");
        gameAnnouncementPanel = GameUtility.FindDeepChild(this.gameObject, "gameAnnouncementPanel").gameObject;
        actionAnnouncementPanel = GameUtility.FindDeepChild(this.gameObject, "actionAnnouncementPanel").gameObject;
        leftPanelScrollAndMask = GameUtility.FindDeepChild<ScrollRect>(this.gameObject, "LeftPanelScrollAndMask");
        updateVersion = GameUtility.FindDeepChild<Image>(this.gameObject, "updateVersion");
        // Listeners are attached here, before Init assigns isOn, so Init's assignments already
        // fire these handlers.
        actionAnnouncementTog.onValueChanged.AddListener(OnActionAnnounceToggleChanged);
        gameAnnouncementTog.onValueChanged.AddListener(OnGameAnnounceToggleChanged);
        instacne = this;
    }

    private void Init()
    {
        // 第一次打开时才执行的初始化
        if (firstInit)
        {
            firstInit = false;

            // The update badge is decided only on the first open of this instance.
            if (GamePlayData.GetInstance().GetUpdateVersion() == true) updateVersion.gameObject.SetActive(true);
            else updateVersion.gameObject.SetActive(false);

            ClearList();
            contentText.text = "无公告";
            var list = GamePlayData.GetInstance().GetAnnouncementData();
            // Items whose type is neither activity nor game are left out of both lists.
            foreach (var item in list)
            {
                if (item.type == AnnouncementType.ActionAnnouncement)
                {
                    actionAnnouncementDic.Add(item);
                }
                if (item.type == AnnouncementType.GameAnnouncement)
                {
                    gameAnnouncementDic.Add(item);
                }
            }
            // Sorting happens before the rows are built, so row index i matches priority order.
            actionAnnouncementDic = SortAnnouncementDataList(actionAnnouncementDic);
            gameAnnouncementDic = SortAnnouncementDataList(gameAnnouncementDic);
            CreateActionPrefab();
        }
        // isActionAnnOn starts false, so the first open turns the activity tab on and the game tab
        // off. After the activity tab was switched off, a reopen selects the game tab instead.
        actionAnnouncementTog.isOn = !isActionAnnOn;
        gameAnnouncementTog.isOn = isActionAnnOn;
    }

    private void ClearList()
    {
        gameAnnouncementDic.Clear();
        actionAnnouncementDic.Clear();
        listGameAnn.Clear();
        listActionAnn.Clear();
        foreach (Transform child in gameAnnouncementPanel.transform)
        {
            Destroy(child);
        }       
        foreach (Transform child in actionAnnouncementPanel.transform)
        {
            Destroy(child);
        }
    }

    void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
        LoadingOnce.IsCreateGuide = true;
    }

    public override void OnWindowEnable()
    {
        Init();
    }

    //修改右侧显示内容(数据)
    public void ChangeContentText(string content,string title)
    {
        actionTitledText.text = title;
        contentText.transform.localPosition = new Vector3(contentText.transform.localPosition.x, 0, 0);
        contentText.text = content;
    }

    //创建活动公告和游戏公告预设体
    private void CreateActionPrefab()
    {

        // Each row is a clone of the Toggle_ActionPre template. It is activated, put in the
        // panel's ToggleGroup so only one row stays on, and given its index in the sorted list.
        for (int i = 0; i < actionAnnouncementDic.Count; i++)
        {
            AnnouncementToggle actionToggle = GameObject.Instantiate(Toggle_ActionPre);
            actionToggle.Init(actionAnnouncementDic[i],i);
            actionToggle.gameObject.SetActive(true);
            actionToggle.toggle.group = actionAnnouncementPanel.GetComponent<ToggleGroup>();
            actionToggle.gameObject.transform.SetParent(actionAnnouncementPanel.transform,false);
            listActionAnn.Add(actionToggle);
        }

        // Up to six rows fit without resizing. Beyond that the panel grows to cellSize.y per row
        // and shifts down half a cell per extra row: 8 rows of 100 give height 800 and y = -100.
        if (listActionAnn.Count > 6)
        {
            actionAnnouncementPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(actionAnnouncementPanel.GetComponent<RectTransform>().sizeDelta.x, actionAnnouncementPanel.GetComponent<GridLayoutGroup>().cellSize.y * listActionAnn.Count);
            actionAnnouncementPanel.GetComponent<RectTransform>().localPosition = new Vector3(actionAnnouncementPanel.GetComponent<RectTransform>().localPosition.x, -actionAnnouncementPanel.GetComponent<GridLayoutGroup>().cellSize.y / 2 * (listActionAnn.Count - 6));
        }

        for (int i = 0; i < gameAnnouncementDic.Count; i++)
        {
            AnnouncementToggle gameToggle = GameObject.Instantiate(Toggle_ActionPre);
            gameToggle.Init(gameAnnouncementDic[i],i);
            gameToggle.gameObject.SetActive(true);
            gameToggle.toggle.group = gameAnnouncementPanel.GetComponent<ToggleGroup>();
            gameToggle.gameObject.transform.SetParent(gameAnnouncementPanel.transform, false);
            listGameAnn.Add(gameToggle);
        }
        if (listGameAnn.Count > 6)
        {
            gameAnnouncementPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(gameAnnouncementPanel.GetComponent<RectTransform>().sizeDelta.x, gameAnnouncementPanel.GetComponent<GridLayoutGroup>().cellSize.y * listGameAnn.Count);
            gameAnnouncementPanel.GetComponent<RectTransform>().localPosition = new Vector3(gameAnnouncementPanel.GetComponent<RectTransform>().localPosition.x, -gameAnnouncementPanel.GetComponent<GridLayoutGroup>().cellSize.y / 2 * (listGameAnn.Count - 6));
        }
    }

    //数据排序 数值越高排越前
    public List<AnnouncementData> SortAnnouncementDataList(List<AnnouncementData> list)
    {
        // Comparing ad2 to ad1 reverses the order, so priority 5 comes before 3. The list is
        // sorted in place and returned, and equal priorities keep no guaranteed order.
        list.Sort(delegate(AnnouncementData ad1, AnnouncementData ad2)
        {
            return ad2.priority.CompareTo(ad1.priority);
        });
        return list;
    }

    //切换游戏公告
    private void OnGameAnnounceToggleChanged(bool isOn)
    {
        if (isOn)
        {
            // Returning here also skips the update of isGameActionAnnnoOn at the end.
            if (isGameActionAnnnoOn)
            {
                return;
            }
            //清除两类的子物体的状态为打开
            ClearAll();
            gameAnnouncementPanel.gameObject.SetActive(true);
            actionAnnouncementPanel.gameObject.SetActive(false);

            // With six or fewer rows, the ScrollRect's enabled flag and content are not touched
            // here.
            if (listGameAnn.Count > 6)
            {
                leftPanelScrollAndMask.enabled = true;
                leftPanelScrollAndMask.content = gameAnnouncementPanel.GetComponent<RectTransform>();
                gameAnnouncementPanel.GetComponent<RectTransform>().localPosition = new Vector3(gameAnnouncementPanel.GetComponent<RectTransform>().localPosition.x, -gameAnnouncementPanel.GetComponent<GridLayoutGroup>().cellSize.y / 2 * (listGameAnn.Count - 6));
            }

            if (gameAnnouncementPanel.transform.childCount > 0)
            {
                // Turning the first row on fires that toggle's own change event. With no rows,
                // placeholder texts fill the right side instead.
                gameAnnouncementPanel.transform.GetChild(0).GetComponent<AnnouncementToggle>().toggle.isOn = true;
            }
            else
            {
                actionTitledText.text = "无活动";
                contentText.text = "无公告";
            }

            //游戏公告开关状态图片
            gameAnnouncementTog.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            gameAnnouncementTog.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            //游戏公告开关状态图片
            gameAnnouncementTog.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            gameAnnouncementTog.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);
        }
        // Read from the toggle itself, so it matches the toggle even if a nested event changed
        // isOn.
        isGameActionAnnnoOn = gameAnnouncementTog.isOn;
    }
    //切换活动公告时(默认打开)
    private void OnActionAnnounceToggleChanged(bool isOn)
    {
        if (isOn)
        {
            // Same early return as the game tab, guarded by the activity tab's own flag.
            if (isActionAnnnoOn)
            {
                return;
            }

            //清除两类的子物体的状态为打开
            ClearAll();
            gameAnnouncementPanel.gameObject.SetActive(false);
            actionAnnouncementPanel.gameObject.SetActive(true);

            if (listActionAnn.Count > 6)
            {
                leftPanelScrollAndMask.enabled = true;
                leftPanelScrollAndMask.content = actionAnnouncementPanel.GetComponent<RectTransform>();
                actionAnnouncementPanel.GetComponent<RectTransform>().localPosition = new Vector3(actionAnnouncementPanel.GetComponent<RectTransform>().localPosition.x, -actionAnnouncementPanel.GetComponent<GridLayoutGroup>().cellSize.y / 2 * (listActionAnn.Count - 6));
            }

            //活动公告只有修改事件(自动打开为主tog)
            isActionAnnOn = false;
            if (actionAnnouncementPanel.transform.childCount > 0)
            {
                // ClearAll has just turned every row off, so this assignment is a real off-to-on
                // change and its event fires.
                actionAnnouncementPanel.transform.GetChild(0).GetComponent<AnnouncementToggle>().toggle.isOn = true;
            }
            else
            {
                actionTitledText.text = "无活动";
                contentText.text = "无公告";
            }
            //活动公告开关状态图片
            actionAnnouncementTog.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            actionAnnouncementTog.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            // Remembers that the activity tab was turned off, so the next Init selects the game
            // tab.
            isActionAnnOn = true;
            //活动公告开关状态图片
            actionAnnouncementTog.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            actionAnnouncementTog.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);

        }
        isActionAnnnoOn = actionAnnouncementTog.isOn;
    }
    //清除两类的子物体的状态为打开
    private void ClearAll()
    {
        Clear(actionAnnouncementPanel);
        Clear(gameAnnouncementPanel);
    }
    //清除物体的子物体的状态为打开
    private void Clear(GameObject go)
    {
        // Unity fires onValueChanged only when isOn actually changes, so clearing first lets a
        // later selection always notify. Every child must carry an AnnouncementToggle, or
        // GetComponent returns null here.
        foreach (Transform child in go.transform)
        {
            child.GetComponent<AnnouncementToggle>().toggle.isOn = false;
        }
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
        if (cameraFrontGo != null) cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
    }
}
