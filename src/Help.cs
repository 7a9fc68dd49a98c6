/*
 * Pages through six rule screens. The left and right buttons step currentPageNum. UpdatePageNum
 * then maps each page number to a GameType shown by the GameRule component, updates the page
 * indicator, and hides any arrow that would leave the range. Every window enable resets the view
 * to page 1.
 */
using UnityEngine;
using BrareRa;

public class Help : UIBaseWindow
{
    private GameObject closeBtnGo;              
    private GameObject leftBtnGo;               
    private GameObject rightBtnGo;              
    private GameRule gameRule;                  
    private PagePreview pageSpt;                

    private int currentPageNum;                 
    private int totalPageNum;                   

    void Awake()
    {
        closeBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Close").gameObject;
        leftBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Left").gameObject;
        rightBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Right").gameObject;
        gameRule = GameUtility.FindDeepChild(this.gameObject, "GameRule").gameObject.GetComponent<GameRule>();
        pageSpt = GameUtility.FindDeepChild<PagePreview>(this.gameObject, "PagePreview");

        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);
        EventTriggerListener.OnClickAdd(leftBtnGo, OnLeftClick);
        EventTriggerListener.OnClickAdd(rightBtnGo, OnRightClick);
    }

    void Init()
    {
        // Fixed at 6 to match the six cases in UpdatePageNum.
        totalPageNum = 6;
        pageSpt.OnUpdateTotalPageCount(totalPageNum);
        // Overridden right away when UpdatePageNum shows page 1's Normal rules.
        gameRule.InitGameType(GameType.Defence);
        currentPageNum = 1;
        UpdatePageNum();
    }

    void UpdatePageNum()
    {
        // Arrow visibility bounds navigation: page 1 hides the left arrow and page 6 hides the
        // right arrow.
        leftBtnGo.SetActive(currentPageNum > 1);
        rightBtnGo.SetActive(currentPageNum < totalPageNum);
        pageSpt.OnUpdateCurrentPageCount(currentPageNum);
        // Numbers outside 1 to 6 fall to default and leave the previous rules on screen.
        switch (currentPageNum)
        {
            case 1: gameRule.InitGameType(GameType.Normal); break;
            case 2: gameRule.InitGameType(GameType.LimitCrystal); break;
            case 3: gameRule.InitGameType(GameType.MapRandom); break;
            case 4: gameRule.InitGameType(GameType.Defence); break;
                case 5: gameRule.InitGameType(GameType.Wheel); break;
            case 6: gameRule.InitGameType(GameType.GuideExplore); break;
            default: break;
        }
    }

    void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
    }

    void OnLeftClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        // The pre-decrement changes the field before clamping, so page 2 becomes 1. The hidden
        // left arrow on page 1 stops further clicks.
        currentPageNum = Mathf.Max(0, --currentPageNum);
        UpdatePageNum();
    }

    void OnRightClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        currentPageNum = Mathf.Min(totalPageNum, ++currentPageNum);
        UpdatePageNum();
    }

    /// <summary>
    /// Rejects only numbers above the total. Other values are stored and shown as given.
    /// </summary>
    public void SetCurrentPage(int num)
    {
        if (num > totalPageNum)
            return;

        currentPageNum = num;
        UpdatePageNum();
    }

    public override void OnWindowEnable()
    {
        Init();
    }
}
