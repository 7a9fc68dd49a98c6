/*
 * Drives the exploration window: it spawns the galaxy prefab under itself, lets Galaxy build one
 * star slot per StarData, and shows the selected star's details. Init does its setup once, guarded
 * by isInit. OnWindowEnable calls Init, and refrenceStart clears the flag so the next Init
 * rebuilds the stars and the reward line. The reload button leads through Tip dialogs to a server
 * call, HttpHelper.CostExploreEnergy. A 901 reply offers a diamond pack, and a successful purchase
 * runs the refresh again. Entering and leaving the window swap the galaxy with CameraBack, and an
 * energy-update listener is registered only while the window is enabled.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using BrareRa;
using DG.Tweening;

public class Explore : UIBaseWindow
{
    private GameObject galaxyGo;

    private GameObject cameraBackGo;
    private GameObject cameraFrontGo;

    private Galaxy galaxySpt;

    private GameObject starInfoGo;
    private GameObject galaxyBtnGo;
    private GameObject closeBtnGo;
    private GameObject startBtnGo;
    private GameObject reloadBtnGo;

    private GameObject exploreEnergy;

    private Transform whiteImgTf;

    private Text nameText;
    private Text infoText;
    private Text desText;

    private Text difficultText;
    private Slider difficultSlider;

    private StarData starData;

    private GameObject obj;

    /// <summary>
    /// Set by the first Init so that later OnWindowEnable calls skip rebuilding the stars and the
    /// reward text; refrenceStart clears it to force a rebuild.
    /// </summary>
    private bool isInit = false;
    /// <summary>
    /// Store price of the diamond pack chosen on a 901 reply. It appears in the purchase prompt and
    /// is sent to analytics, truncated to int, by diamondRefrenceStart and buySuccess.
    /// </summary>
    private float assNum;

    /// <summary>
    /// Static, so every Explore instance shares it. It holds the pack size chosen in
    /// refrenceStart's 901 branch, and buyCoin later switches on it to pick the product id and to
    /// word the success message.
    /// </summary>
    private static int buyDiamNum = 0;

    private void Awake()
    {
        // Instantiated under this window with worldPositionStays false, so the galaxy keeps the
        // prefab's local layout relative to the window.
        GameObject prefab = UIResourceManager.GetInstance().GetGalaxyPrefab();
        galaxyGo = Instantiate(prefab) as GameObject;
        galaxyGo.transform.SetParent(this.transform, false);
        galaxySpt = galaxyGo.transform.GetComponent<Galaxy>();

        // Both are found by full scene path; OnEnter and OnExit toggle them, so both must exist
        // when the window opens.
        cameraBackGo = GameObject.Find("UI/CameraBack");
        cameraFrontGo = GameObject.Find("UI/CameraFront");

        starInfoGo = GameUtility.FindDeepChild(this.gameObject, "StarInfo").gameObject;
        closeBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Close").gameObject;
        startBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Start").gameObject;
        reloadBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Reload").gameObject;
        exploreEnergy = GameUtility.FindDeepChild(this.gameObject, "ExploreEnergy").gameObject;

        EventTriggerListener.OnClickAdd(closeBtnGo, OnCloseClick);
        EventTriggerListener.OnClickAdd(reloadBtnGo, OnReloadClick);

        whiteImgTf = GameUtility.FindDeepChild(this.gameObject, "Image-White");
        desText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Des");
    }

    /// <summary>
    /// Counts completed stars for the reward line: with 2 of 5 complete it reads (2/5). The supply
    /// name is coloured white, magenta or orange for Small, Medium and Large, and any other supply
    /// leaves desText unchanged. The star info panel is hidden on every call, even when the
    /// once-only setup is skipped.
    /// </summary>
    private void Init()
    {
        if (isInit == false)
        {
            isInit = true;
            // Galaxy.Init wires the background click, hides every slot and activates one slot per
            // StarData, passing this window back for its callbacks.
            galaxySpt.Init(this);
            GalaxyData galaxyData = GamePlayData.GetInstance().GetPlayerGalaxyData();
            int totalNum = galaxyData.starDataList.Count;
            int finalNum = 0;
            foreach (StarData starData in galaxyData.starDataList)
            {
                if (starData.complete)
                {
                    finalNum ++;
                }
            }
            if (galaxyData.supply == SupplyType.Small)
            {
                desText.text = "任务完成后可获得(" + finalNum + "/" + totalNum + "):<color=white>" + KFConvert.ToString(galaxyData.supply) + "</color>";
            }
            else if (galaxyData.supply == SupplyType.Medium)
            {
                desText.text = "任务完成后可获得(" + finalNum + "/" + totalNum + "):<color=#f000ff>" + KFConvert.ToString(galaxyData.supply) + "</color>";
            }
            else if (galaxyData.supply == SupplyType.Large)
            {
                desText.text = "任务完成后可获得(" + finalNum + "/" + totalNum + "):<color=#ff9c00>" + KFConvert.ToString(galaxyData.supply) + "</color>";
            }
            if (GamePlayData.GetInstance().IsNeedGuide())
            {
            }
        }
        HideStarInfo();
    }

    private void OnGalaxyClick()
    {
        galaxySpt.OnGalaxyClick();
    }

    private void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
    }

    /// <summary>
    /// Copies the selected star's AI tree, deck, card level, map, race, id and display name into
    /// JalnoBexManager before pushing RaceReady. starData must already be set by ShowStarInfo, and
    /// isStartExploreGame is reset to false here.
    /// </summary>
    private void OnStartClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        Debug.Log("OnStarClick: " + starData.id + "||" + starData.complete + "||" + starData.aicardlv);
        GamePlayData.GetInstance().SetSelecGameMode(GameMode.Explore);
        JalnoBexManager.defaultManager.exploreAItree = starData.aitree;
        JalnoBexManager.defaultManager.exploreAIDeck = starData.aideck;
        JalnoBexManager.defaultManager.exploreAICardLv = starData.aicardlv;
        JalnoBexManager.defaultManager.exploreAIMap = starData.map;
        JalnoBexManager.defaultManager.exploreName = GamePlayData.GetInstance().GetExploreStarName(starData);
        JalnoBexManager.defaultManager.explorAIrace = starData.airace;
        JalnoBexManager.defaultManager.explorStarID = starData.id;
        JalnoBexManager.defaultManager.isStartExploreGame = false;
        UIMainController.GetInstance().Push(UIType.RaceReady);
    }

    private void UpdateReloadBtn()
    {
        int exploreEnergy = 0;
        int cooldSecond = 0;
        
        GamePlayData.GetInstance().GetPlayerEnergyInfo(out exploreEnergy, out cooldSecond);

        if (GamePlayData.GetInstance().GetGdi() < 7)
        {
            this.reloadBtnGo.SetActive(false);
            this.exploreEnergy.SetActive(false);
        }
    }

    /// <summary>
    /// Pushes the Tip window first, then configures it. With energy left the refresh costs nothing
    /// but loses progress. With no energy the prompt quotes a diamond price from GetPlayerExpcd,
    /// using 20 when that returns 0, and confirming goes through diamondRefrenceStart.
    /// </summary>
    private void OnReloadClick()
    {
        UIMainController.GetInstance().Push(UIType.Tip);
        int exploreEnergy = 0;
        int cooldSecond = 0;
        GamePlayData.GetInstance().GetPlayerEnergyInfo(out exploreEnergy, out cooldSecond);
        if (exploreEnergy > 0)
        {
            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("刷新任务会丢失当前进度,仍要刷新吗?", true, refrenceStart, false);
        }
        else
        {
            int price = GamePlayData.GetInstance().GetPlayerExpcd();
            if (price == 0)
            {
                price = 20;
            }
            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("你确定要花费" + price + "钻石刷新当前任务吗？", true, diamondRefrenceStart, false);

        }
    }
    /// <summary>
    /// Records the diamond spend with analytics, then runs the same refresh as the free path.
    /// </summary>
    void diamondRefrenceStart()
    {


        DataAnalysisHelper.buyProp("刷新星系", "刷新星系", 1, (int)assNum, "Diamond", string.Empty);
        refrenceStart();
    }

    /// <summary>
    /// Pops the confirm Tip, then asks the server to spend explore energy, and the reply code picks
    /// the outcome. Code 900 plays a white flash and rebuilds the galaxy, 901 offers a diamond
    /// pack, and any other code does nothing here.
    /// </summary>
    void refrenceStart()
    {
      

        DataAnalysisHelper.RefreshStar();
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
        HttpHelper.CostExploreEnergy((r_data) =>
        {
            if (r_data.code == 900)
            {
                whiteImgTf.gameObject.SetActive(true);
                whiteImgTf.GetComponent<Image>().color = new Color(1, 1, 1, 0.0f);
                // The overlay fades from 0 to 1 over 0.35 s and, with two Yoyo loops, back to 0 by
                // 0.7 s. The rebuild is timed for the fully white moment so the star change is
                // covered, and the overlay is switched off once the fade-out ends.
                float time = 0.35f;
                Tweener tweener = whiteImgTf.GetComponent<Image>().DOFade(1.0f, time);
                tweener.SetEase(Ease.Linear);
                tweener.SetLoops(2, LoopType.Yoyo);
                GameUtility.GetInstance().DelayTime(time, () =>
                {
                    // Clearing isInit makes Init redo the galaxy and the reward line with the new
                    // server data, instead of only hiding the info panel.
                    isInit = false;
                    Init();
                });
                GameUtility.GetInstance().DelayTime(time * 2, () =>
                {
                    whiteImgTf.gameObject.SetActive(false);
                });
            }
            else if (r_data.code == 901)
            {

                // Picks the smallest pack strictly larger than diam, or 6480 when none is. For
                // diam = 100 it starts at 60 with a mark of 40. At i=0, 60 > 100 fails, so 300 is
                // taken with a mark of 200. Every later step keeps 300, because 300 > 100 holds
                // and 200 stays under each next gap. diam = 60 also ends at 300, diam = 20 stays
                // at 60, and diam = 7000 steps through every pack to 6480.
                int[] buyArr = new int[] { 60, 300, 980, 1980, 3280, 6480 };
                int diam = GamePlayData.GetInstance().GetPlayerExpcd();

                int oldWarMark = diam - buyArr[0];
                int newBuyNum = buyArr[0];
                for (int i = 0; i < buyArr.Length - 1; i++)
                {
                    if (( oldWarMark) <= (buyArr[i + 1] - diam) && (newBuyNum) > diam)
                    {
                        newBuyNum = newBuyNum;
                        oldWarMark = oldWarMark;
                    }

                    else
                    {
                        newBuyNum = buyArr[i + 1];
                        oldWarMark = Math.Abs(diam - buyArr[i + 1]);
                        

                    }
                }
                Debug.Log((newBuyNum) + "mixmixmixmix");
                UIMainController.GetInstance().Push(UIType.Tip);
                buyDiamNum = newBuyNum;
                 // Pack sizes 60 through 6480 map to products indices 0 to 5, so that list needs
                 // at least six entries. newBuyNum always comes from buyArr, so one case always
                 // matches.
                 switch (newBuyNum)
                {
                     case 60:
                         assNum = IOSNativeManager.products[0].Price;
                         break;
                     case 300:
                         assNum = IOSNativeManager.products[1].Price;
                         break;
                     case 980:
                         assNum = IOSNativeManager.products[2].Price;
                         break;
                     case 1980:
                         assNum = IOSNativeManager.products[3].Price;
                         break;
                     case 3280:
                         assNum = IOSNativeManager.products[4].Price;
                         break;
                     case 6480:
                         assNum = IOSNativeManager.products[5].Price;
                         break;
                 }


                 UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("你是否花费" + assNum + "元购买" + newBuyNum + "钻石?", true, buyCoin, false);
              
            }
        });
    }

    /// <summary>
    /// Pops the confirm Tip and buys the iOS product whose id ends with the pack size. The
    /// completion callback pushes a success Tip whose confirm runs buySuccess. A buyDiamNum outside
    /// the six sizes buys nothing.
    /// </summary>
    public void buyCoin()
    {
        UIMainController.GetInstance().Pop();
        switch (buyDiamNum)
        {
            case 60:
                IOSNativeManager.buyProduct("iap.dallero.game.kf.60d", () =>
                {
                    UIMainController.GetInstance().Push(UIType.Tip);
                    UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("购买" + buyDiamNum + "钻石成功", true, buySuccess, false);
                });
                break;
            case 300:
                IOSNativeManager.buyProduct("iap.dallero.game.kf.300d", () =>
                {
                    UIMainController.GetInstance().Push(UIType.Tip);
                    UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("购买" + buyDiamNum + "钻石成功", true, buySuccess, false);
                });
                break;
            case 980:
                IOSNativeManager.buyProduct("iap.dallero.game.kf.980d", () =>
                {
                    UIMainController.GetInstance().Push(UIType.Tip);
                    UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("购买" + buyDiamNum + "钻石成功", true, buySuccess, false);
                });
                break;
            case 1980:
                IOSNativeManager.buyProduct("iap.dallero.game.kf.1980d", () =>
                {
                    UIMainController.GetInstance().Push(UIType.Tip);
                    UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("购买" + buyDiamNum + "钻石成功", true, buySuccess, false);
                });
                break;
            case 3280:
                IOSNativeManager.buyProduct("iap.dallero.game.kf.3280d", () =>
                {
                    UIMainController.GetInstance().Push(UIType.Tip);
                    UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("购买" + buyDiamNum + "钻石成功", true, buySuccess, false);
                });
                break;
            case 6480:
                IOSNativeManager.buyProduct("iap.dallero.game.kf.6480d", () =>
                {
                    UIMainController.GetInstance().Push(UIType.Tip);
                    UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("购买" + buyDiamNum + "钻石成功", true, buySuccess, false);
                });
                break;
        }
    }

    /// <summary>
    /// Runs the refresh again, which pops the success Tip and repeats CostExploreEnergy, then logs
    /// the spend with the pack price truncated to int.
    /// </summary>
    public void buySuccess()
    {
   
      
        refrenceStart();

        DataAnalysisHelper.buyProp("刷新星系", "刷新星系", 1, (int)assNum, "Diamond", string.Empty);
    }

    /// <summary>
    /// Stores the star's data for OnStartClick and maps difficulty onto the slider over a 0 to 12
    /// range, so difficulty 6 gives 0.5. The Start button shows only for stars not yet completed,
    /// and Close stays hidden until HideStarInfo brings it back.
    /// </summary>
    public void ShowStarInfo(Star star)
    {
        starData = star.starData;
        nameText.text = GamePlayData.GetInstance().GetExploreStarName(starData);
        infoText.text = GamePlayData.GetInstance().GetExploreStarDes(starData);
        difficultText.text = starData.difficulty.ToString();
        difficultSlider.value = starData.difficulty / 12.0f;

        starInfoGo.SetActive(true);
        startBtnGo.SetActive(!starData.complete);
        closeBtnGo.SetActive(false);

        if (GamePlayData.GetInstance().IsNeedGuide())
        {
        }
    }

    /// <summary>
    /// The guide check is deferred by a short DelayTime, so it runs after the current call. While
    /// GetGdi is below 7, the reload button and the energy bar are hidden and obj is passed to
    /// UpdateGuideTipsPar.
    /// </summary>
    public void HideStarInfo()
    {
        starInfoGo.SetActive(false);
        closeBtnGo.SetActive(true);
        GameUtility.GetInstance().DelayTime(0.001f, () =>
        {
            if (GamePlayData.GetInstance().GetGdi() < 7)
            {
                this.reloadBtnGo.SetActive(false);
                this.exploreEnergy.SetActive(false);
                GamePlayData.GetInstance().UpdateGuideTipsPar(obj);
            }
        });
    }

    public void CallBackFromGalaxy()
    {
        if (GamePlayData.GetInstance().IsNeedGuide() && GamePlayData.GetInstance().GetNoviceGuideId() < 6)
        {
        }
    }

    /// <summary>
    /// Registration and OnEnter run on every enable; OnDisable undoes both and clears obj.
    /// </summary>
    private void OnEnable()
    {
        RegisterEvent();
        OnEnter();
    }

    private void OnDisable()
    {
        UnRegisterEvent();
        OnExit();
        obj = null;
    }

    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.AddEventListener<int>("event_exploreenergy_update", OnExploreEnergyUpdate);
    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener<int>("event_exploreenergy_update", OnExploreEnergyUpdate);
    }

    /// <summary>
    /// Reapplies the GetGdi-below-7 hiding on each ExploreEnergy broadcast, so the reload button
    /// and the energy bar stay hidden during that stage; num is not read.
    /// </summary>
    public void OnExploreEnergyUpdate(int num)
    {
        if (GamePlayData.GetInstance().GetGdi() < 7)
        {
            this.reloadBtnGo.SetActive(false);
            this.exploreEnergy.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the galaxy, hides CameraBack and turns off BlurBehind on CameraFront. OnExit reverses
    /// the first two but leaves BlurBehind as it is.
    /// </summary>
    private void OnEnter()
    {
        galaxyGo.SetActive(true);
        cameraBackGo.SetActive(false);
        cameraFrontGo.GetComponent<BlurBehind>().enabled = false;

        if (GamePlayData.GetInstance().IsNeedGuide())
        {
        }
    }

    private void OnExit()
    {
        // Unity's == treats destroyed objects as null, so these checks make OnExit skip objects
        // already destroyed during teardown.
        if (galaxyGo != null)
        {
            galaxyGo.SetActive(false);
        }
        if (cameraBackGo != null)
        {
            cameraBackGo.SetActive(true);
        }
    }

    /// <summary>
    /// Init does its full setup only on the first call, or after refrenceStart has cleared isInit;
    /// otherwise it just hides the star info.
    /// </summary>
    public override void OnWindowEnable()
    {
        Init();
    }

    public override void OnWindowEnter()
    {
        OnEnter();
    }

    public override void OnWindowExit()
    {
        OnExit();
    }
}
