/*
 * Drives a gift-pack shop window: nine packs, keyed 0 to 8, each with its own title background,
 * title, gift background, gift picture and info sprite. Awake finds the child UI images, loads
 * every sprite from Resources, files them into five index-keyed dictionaries and wires the arrow,
 * buy and close buttons. The arrows move currentIndex around a ring of 0 to 8, and changeGift
 * redraws all five images and the price text for that index. Buying subscribes three pay
 * callbacks, shows a shield and starts the Android pay call. Whichever callback fires then
 * unsubscribes all three and ends the shield.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftBagPanel : UIBaseWindow
{

    #region 属性
    /// <summary>
    /// References to the window's child images and text, looked up by name in Awake; changeGift
    /// swaps their sprites and the price text.
    /// </summary>
    private Image TitleBg;
    private Image ImageTitle; // Image-Title
    private Image GiftBg;
    private Image GiftImage;

    private Image GiftInfo; // 礼品信息

    private Image Buy;
    private Text Price;

    private Image Close;
    /// <summary>
    /// Stored as GameObjects because they serve only as click targets for EventTriggerListener.
    /// </summary>
    GameObject LeftArrow;
    GameObject RightArrow;

    /// <summary>
    /// Loaded sprites, five per pack, grouped by suffix. They are read only in Awake, where they
    /// are copied into the dictionaries below. A field that Awake never assigns stays null, and
    /// changeGift then hides that image.
    /// </summary>
    Sprite TitleBgTQTB;
    Sprite ImageTitleTQTB; // Image-Title
    Sprite GiftBgTQTB;
    Sprite GiftImageTQTB;

    Sprite GiftInfoTQTB; // 礼品信息

    Sprite TitleBgQJF;
    Sprite ImageTitleQJF; // Image-Title
    Sprite GiftBgQJF;
    Sprite GiftImageQJF;

    Sprite GiftInfoQJF; // 礼品信息

    Sprite TitleBgJYLM;
    Sprite ImageTitleJYLM; // Image-Title
    Sprite GiftBgJYLM;
    Sprite GiftImageJYLM;

    Sprite GiftInfoJYLM; // 礼品信息

    Sprite TitleBgKJXF;
    Sprite ImageTitleKJXF; // Image-Title
    Sprite GiftBgKJXF;
    Sprite GiftImageKJXF;

    Sprite GiftInfoKJXF; // 礼品信息

    Sprite TitleBgZRSH;
    Sprite ImageTitleZRSH; // Image-Title
    Sprite GiftBgZRSH;
    Sprite GiftImageZRSH;

    Sprite GiftInfoZRSH; // 礼品信息

    Sprite TitleBgFSKC;
    Sprite ImageTitleFSKC; // Image-Title
    Sprite GiftBgFSKC;
    Sprite GiftImageFSKC;

    Sprite GiftInfoFSKC; // 礼品信息

    Sprite TitleBgKHLZ;
    Sprite ImageTitleKHLZ; // Image-Title
    Sprite GiftBgKHLZ;
    Sprite GiftImageKHLZ;

    Sprite GiftInfoKHLZ; // 礼品信息

    Sprite TitleBgSZDL;
    Sprite ImageTitleSZDL; // Image-Title
    Sprite GiftBgSZDL;
    Sprite GiftImageSZDL;

    Sprite GiftInfoSZDL; // 礼品信息

    Sprite TitleBgCLGG;
    Sprite ImageTitleCLGG; // Image-Title
    Sprite GiftBgCLGG;
    Sprite GiftImageCLGG;

    Sprite GiftInfoCLGG; // 礼品信息

    // 列表
    Dictionary<int, Sprite> TitlebgDic = new Dictionary<int, Sprite>();
    /// <summary>
    /// The five dictionaries share the keys 0 to 8, and the same key picks the same pack in each.
    /// changeGift reads them with the indexer, so every key from 0 to 8 must be added to all five
    /// before it first runs, or the lookup throws KeyNotFoundException.
    /// </summary>
    private Dictionary<int, Sprite> ImageTitleDic = new Dictionary<int, Sprite>();
    Dictionary<int, Sprite> GiftBgDic = new Dictionary<int, Sprite>();
    Dictionary<int, Sprite> GiftImageDic = new Dictionary<int, Sprite>();
    Dictionary<int, Sprite> GiftInfoDic = new Dictionary<int, Sprite>();
    /// <summary>
    /// The pack currently shown. The arrow handlers keep it in 0..8, and the buy handler,
    /// changeGift and buySuccess all read it, so changing the range needs all of them updated
    /// together.
    /// </summary>
    private int currentIndex = 0;
    /// <summary>
    /// Holds the camera object found in Awake; OnEnter and OnExit toggle its BlurBehind component.
    /// </summary>
    GameObject cameraFrontGo;
    #endregion

    #region 方法
    /// <summary>
    /// All setup happens here rather than in a constructor because Unity calls Awake once when the
    /// component loads, before OnEnable. The order of steps matters: child lookups, then sprite
    /// loads, then dictionary filling, then the first changeGift, then the button wiring.
    /// </summary>
    void Awake()
    {
        // FindDeepChild searches the hierarchy below this window by object name, so these strings
        // must match the prefab's child names exactly, including "GiftBG" and "Image-Title".
        TitleBg = GameUtility.FindDeepChild<Image>(gameObject, "TitleBg");
        ImageTitle = GameUtility.FindDeepChild<Image>(gameObject, "Image-Title");
        GiftBg = GameUtility.FindDeepChild<Image>(gameObject, "GiftBG");
        GiftImage = GameUtility.FindDeepChild<Image>(gameObject, "GiftImage");
        GiftInfo = GameUtility.FindDeepChild<Image>(gameObject, "GiftInfo");

        Buy = GameUtility.FindDeepChild<Image>(gameObject, "Buy");
        Price = GameUtility.FindDeepChild<Text>(gameObject, "Price");

        Close = GameUtility.FindDeepChild<Image>(gameObject, "Close");
        // The untyped FindDeepChild overload is followed by .gameObject, so each arrow object must
        // exist; a missing one fails here before any button is wired.
        LeftArrow = GameUtility.FindDeepChild(gameObject, "LeftArrow").gameObject;
        RightArrow = GameUtility.FindDeepChild(gameObject, "RightArrow").gameObject;

        //LoadAsset
        cameraFrontGo = GameObject.Find("UI/CameraFront");

        //TQTB
        TitleBgTQTB = Resources.Load<GameObject>("UIInterface/GiftBag/tqtbTitleBg").
                                GetComponent<SpriteRenderer>().sprite;

        // Each sprite is stored as a prefab carrying a SpriteRenderer, so the code loads the
        // GameObject and reads its sprite. Resources.Load returns null for a path that is not
        // under a Resources folder, and the chained GetComponent call then throws, so every listed
        // prefab must exist.
        ImageTitleTQTB = Resources.Load<GameObject>("UIInterface/GiftBag/tqtbImage-Title").
                                GetComponent<SpriteRenderer>().sprite;

        GiftBgTQTB = Resources.Load<GameObject>("UIInterface/GiftBag/tqtbGiftBg").
                                GetComponent<SpriteRenderer>().sprite;

        GiftImageTQTB = Resources.Load<GameObject>("UIInterface/GiftBag/tqtbGiftImage").
                                GetComponent<SpriteRenderer>().sprite;

        GiftInfoTQTB = Resources.Load<GameObject>("UIInterface/GiftBag/tqtbGiftInfo").
                               GetComponent<SpriteRenderer>().sprite;

        // QJF
        TitleBgQJF = Resources.Load<GameObject>("UIInterface/GiftBag/qjfTitleBg").
                                GetComponent<SpriteRenderer>().sprite;

        ImageTitleQJF = Resources.Load<GameObject>("UIInterface/GiftBag/qjfImage-Title").
                                GetComponent<SpriteRenderer>().sprite;

        GiftImageQJF = Resources.Load<GameObject>("UIInterface/GiftBag/qjfGiftImage").
                                GetComponent<SpriteRenderer>().sprite;

        GiftInfoQJF = Resources.Load<GameObject>("UIInterface/GiftBag/qjfGiftInfo").
                               GetComponent<SpriteRenderer>().sprite;
        // JYLM
        TitleBgJYLM = Resources.Load<GameObject>("UIInterface/GiftBag/jylmTitleBg").
                                GetComponent<SpriteRenderer>().sprite;

        ImageTitleJYLM = Resources.Load<GameObject>("UIInterface/GiftBag/jylmImage-Title").
                                GetComponent<SpriteRenderer>().sprite;

        GiftBgJYLM = Resources.Load<GameObject>("UIInterface/GiftBag/jylmGiftBg").
                                GetComponent<SpriteRenderer>().sprite;

        GiftImageJYLM = Resources.Load<GameObject>("UIInterface/GiftBag/jylmGiftImage").
                                GetComponent<SpriteRenderer>().sprite;

        GiftInfoJYLM = Resources.Load<GameObject>("UIInterface/GiftBag/jylmGiftInfo").
                               GetComponent<SpriteRenderer>().sprite;
        // KJXF
        TitleBgKJXF = Resources.Load<GameObject>("UIInterface/GiftBag/kjxfTitleBg").
                                GetComponent<SpriteRenderer>().sprite;

        ImageTitleKJXF = Resources.Load<GameObject>("UIInterface/GiftBag/kjxfImage-Title").
                                GetComponent<SpriteRenderer>().sprite;

        GiftBgKJXF = Resources.Load<GameObject>("UIInterface/GiftBag/kjxfGiftBg").
                                GetComponent<SpriteRenderer>().sprite;

        GiftImageKJXF = Resources.Load<GameObject>("UIInterface/GiftBag/kjxfGiftImage").
                                GetComponent<SpriteRenderer>().sprite;

        GiftInfoKJXF = Resources.Load<GameObject>("UIInterface/GiftBag/kjxfGiftInfo").
                               GetComponent<SpriteRenderer>().sprite;

        // ZRSH
        TitleBgZRSH = Resources.Load<GameObject>("UIInterface/GiftBag/zrshTitleBg").
                                GetComponent<SpriteRenderer>().sprite;

        ImageTitleZRSH = Resources.Load<GameObject>("UIInterface/GiftBag/zrshImage-Title").
                                GetComponent<SpriteRenderer>().sprite;

        GiftBgZRSH = Resources.Load<GameObject>("UIInterface/GiftBag/zrshGiftBg").
                                GetComponent<SpriteRenderer>().sprite;

        GiftImageZRSH = Resources.Load<GameObject>("UIInterface/GiftBag/zrshGiftImage").
                                GetComponent<SpriteRenderer>().sprite;

        GiftInfoZRSH = Resources.Load<GameObject>("UIInterface/GiftBag/zrshGiftInfo").
                               GetComponent<SpriteRenderer>().sprite;
        // FSKC
        TitleBgFSKC = Resources.Load<GameObject>("UIInterface/GiftBag/fskcTitleBg").
                                GetComponent<SpriteRenderer>().sprite;

        ImageTitleFSKC = Resources.Load<GameObject>("UIInterface/GiftBag/fskcImage-Title").
                                GetComponent<SpriteRenderer>().sprite;

        GiftBgFSKC = Resources.Load<GameObject>("UIInterface/GiftBag/fskcGiftBg").
                                GetComponent<SpriteRenderer>().sprite;

        GiftImageFSKC = Resources.Load<GameObject>("UIInterface/GiftBag/fskcGiftImage").
                                GetComponent<SpriteRenderer>().sprite;

        GiftInfoFSKC = Resources.Load<GameObject>("UIInterface/GiftBag/fskcGiftInfo").
                               GetComponent<SpriteRenderer>().sprite;
        // KHLZ
        TitleBgKHLZ = Resources.Load<GameObject>("UIInterface/GiftBag/khlzTitleBg").
                                GetComponent<SpriteRenderer>().sprite;

        ImageTitleKHLZ = Resources.Load<GameObject>("UIInterface/GiftBag/khlzImage-Title").
                                GetComponent<SpriteRenderer>().sprite;

        GiftBgKHLZ = Resources.Load<GameObject>("UIInterface/GiftBag/khlzGiftBg").
                                GetComponent<SpriteRenderer>().sprite;

        GiftImageKHLZ = Resources.Load<GameObject>("UIInterface/GiftBag/khlzGiftImage").
                                GetComponent<SpriteRenderer>().sprite;

        GiftInfoKHLZ = Resources.Load<GameObject>("UIInterface/GiftBag/khlzGiftInfo").
                               GetComponent<SpriteRenderer>().sprite;

        // SZDL
        TitleBgSZDL = Resources.Load<GameObject>("UIInterface/GiftBag/szdlTitleBg").
                                GetComponent<SpriteRenderer>().sprite;

        ImageTitleSZDL = Resources.Load<GameObject>("UIInterface/GiftBag/szdlImage-Title").
                                GetComponent<SpriteRenderer>().sprite;

        GiftImageSZDL = Resources.Load<GameObject>("UIInterface/GiftBag/szdlGiftImage").
                                GetComponent<SpriteRenderer>().sprite;

        GiftInfoSZDL = Resources.Load<GameObject>("UIInterface/GiftBag/szdlGiftInfo").
                              GetComponent<SpriteRenderer>().sprite;
        // CLGG
        TitleBgCLGG = Resources.Load<GameObject>("UIInterface/GiftBag/clggTitleBg").
                                GetComponent<SpriteRenderer>().sprite;

        ImageTitleCLGG = Resources.Load<GameObject>("UIInterface/GiftBag/clggImage-Title").
                                GetComponent<SpriteRenderer>().sprite;

        GiftBgCLGG = Resources.Load<GameObject>("UIInterface/GiftBag/clggGiftBg").
                                GetComponent<SpriteRenderer>().sprite;

        GiftImageCLGG = Resources.Load<GameObject>("UIInterface/GiftBag/clggGiftImage").
                                GetComponent<SpriteRenderer>().sprite;

        GiftInfoCLGG = Resources.Load<GameObject>("UIInterface/GiftBag/clggGiftInfo").
                               GetComponent<SpriteRenderer>().sprite;

        //背景图片加入字典
        TitlebgDic.Add(0, TitleBgQJF);
        // Keys follow the name order used by GetEachGiftBagDes and getEachPrice. For example, key
        // 1 uses the JYLM sprites, and those functions return the matching name and 98 for key 1.
        TitlebgDic.Add(1, TitleBgJYLM);
        TitlebgDic.Add(2, TitleBgKJXF);
        TitlebgDic.Add(3, TitleBgZRSH);
        TitlebgDic.Add(4, TitleBgFSKC);
        TitlebgDic.Add(5, TitleBgKHLZ);
        TitlebgDic.Add(6, TitleBgSZDL);
        TitlebgDic.Add(7, TitleBgCLGG);

        //活动标题信息加入字典
        ImageTitleDic.Add(0, ImageTitleQJF);
        ImageTitleDic.Add(1, ImageTitleJYLM);
        ImageTitleDic.Add(2, ImageTitleKJXF);
        ImageTitleDic.Add(3, ImageTitleZRSH);
        ImageTitleDic.Add(4, ImageTitleFSKC);
        ImageTitleDic.Add(5, ImageTitleKHLZ);
        ImageTitleDic.Add(6, ImageTitleSZDL);
        ImageTitleDic.Add(7, ImageTitleCLGG);

        // The TQTB pack is loaded first but takes the last key, 8, in every dictionary. It
        // therefore sits at the end of the arrow ring, one step left of key 0.
        TitlebgDic.Add(8, TitleBgTQTB);
        ImageTitleDic.Add(8, ImageTitleTQTB);
        

        //Gift box背景图片加入字典
        GiftBgDic.Add(0, GiftBgQJF);
        GiftBgDic.Add(1, GiftBgJYLM);
        GiftBgDic.Add(2, GiftBgKJXF);
        GiftBgDic.Add(3, GiftBgZRSH);
        GiftBgDic.Add(4, GiftBgFSKC);
        GiftBgDic.Add(5, GiftBgKHLZ);
        GiftBgDic.Add(6, GiftBgSZDL);
        GiftBgDic.Add(7, GiftBgCLGG);

        // Dictionary.Add throws on a duplicate key, so each key can be added only once per
        // dictionary; re-running this code on the same instance would fail.
        GiftBgDic.Add(8, GiftBgTQTB);

        // 礼品图片加入字典
        GiftImageDic.Add(0, GiftImageQJF);
        GiftImageDic.Add(1, GiftImageJYLM);
        GiftImageDic.Add(2, GiftImageKJXF);
        GiftImageDic.Add(3, GiftImageZRSH);
        GiftImageDic.Add(4, GiftImageFSKC);
        GiftImageDic.Add(5, GiftImageKHLZ);
        GiftImageDic.Add(6, GiftImageSZDL);
        GiftImageDic.Add(7, GiftImageCLGG);
        GiftImageDic.Add(8, GiftImageTQTB);

        // 礼品说明加入字典
        GiftInfoDic.Add(0, GiftInfoQJF);
        GiftInfoDic.Add(1, GiftInfoJYLM);
        GiftInfoDic.Add(2, GiftInfoKJXF);
        GiftInfoDic.Add(3, GiftInfoZRSH);
        GiftInfoDic.Add(4, GiftInfoFSKC);
        GiftInfoDic.Add(5, GiftInfoKHLZ);
        GiftInfoDic.Add(6, GiftInfoSZDL);
        GiftInfoDic.Add(7, GiftInfoCLGG);

        GiftInfoDic.Add(8, GiftInfoTQTB);

        // 默认展示为全家福
        TitleBg.sprite = TitlebgDic[currentIndex];
        // Draws pack 0 immediately, so the window never shows the prefab's placeholder art or an
        // empty price.
        changeGift();



        //购买
        EventTriggerListener.Get(Buy.gameObject).onClick = delegate (GameObject go, int index)
        {
            // Records the click with the pack name before payment starts. The report is therefore
            // sent even if the purchase is later cancelled or fails.
            DataAnalysisHelper.BuyPointClick("购买 "+ GetEachGiftBagDes(currentIndex) + " 礼包");

            Debug.Log("购买 " + GetEachGiftBagDes(currentIndex) + " 礼包" + "  价格 " + getEachPrice(currentIndex).ToString());

            // The initial 12 is overwritten by every case. If currentIndex were outside 0..8, no
            // case would match and nothing beyond the two log calls would happen.
            int index1 = 12;
            switch (currentIndex)
            {
                case 0:
                    // Each case uses a fixed per-pack number that is passed unchanged to
                    // OnAndroidPayClick. These numbers do not follow the dictionary order; key 0
                    // sends 15 and key 1 sends 7.
                    index1 = 15;
                    if (index1 < 0)
                    {
                        return;
                    }
                    // The callbacks are subscribed before the pay call so a result that arrives
                    // immediately still reaches this window. Each click adds one more
                    // subscription, and the handlers remove them again.
                    AddEvent();
                    // Raises a blocking shield over the UI for the duration of payment. It is
                    // lowered only by ShieldEndWithOutStatusCode in one of the three callbacks.
                    GlobalHttpUIShield.GetInstance().ShieldStart(false);
                    AndroidPayClass.OnAndroidPayClick(index1);
                    break;
                case 1:
                    index1 = 7;
                    if (index1 < 0)
                    {
                        return;
                    }
                    AddEvent();
                    GlobalHttpUIShield.GetInstance().ShieldStart(false);
                    AndroidPayClass.OnAndroidPayClick(index1);
                    break;
                case 2:
                    index1 = 8;
                    if (index1 < 0)
                    {
                        return;
                    }
                    AddEvent();
                    GlobalHttpUIShield.GetInstance().ShieldStart(false);
                    AndroidPayClass.OnAndroidPayClick(index1);
                    break;
                case 3:
                    index1 = 9;
                    if (index1 < 0)
                    {
                        return;
                    }
                    AddEvent();
                    GlobalHttpUIShield.GetInstance().ShieldStart(false);
                    AndroidPayClass.OnAndroidPayClick(index1);
                    break;
                case 4:
                    index1 = 13;
                    if (index1 < 0)
                    {
                        return;
                    }
                    AddEvent();
                    GlobalHttpUIShield.GetInstance().ShieldStart(false);
                    AndroidPayClass.OnAndroidPayClick(index1);
                    break;
                case 5:
                    index1 = 12;
                    if (index1 < 0)
                    {
                        return;
                    }
                    AddEvent();
                    GlobalHttpUIShield.GetInstance().ShieldStart(false);
                    AndroidPayClass.OnAndroidPayClick(index1);
                    break;
                case 6:
                    index1 = 14;
                    if (index1 < 0)
                    {
                        return;
                    }
                    AddEvent();
                    GlobalHttpUIShield.GetInstance().ShieldStart(false);
                    AndroidPayClass.OnAndroidPayClick(index1);
                    break;
                case 7:
                    index1 = 11;
                    if (index1 < 0)
                    {
                        return;
                    }
                    AddEvent();
                    GlobalHttpUIShield.GetInstance().ShieldStart(false);
                    AndroidPayClass.OnAndroidPayClick(index1);
                    break;
                case 8:
                    index1 = 10;
                    if (index1 < 0)
                    {
                        return;
                    }
                    AddEvent();
                    GlobalHttpUIShield.GetInstance().ShieldStart(false);
                    AndroidPayClass.OnAndroidPayClick(index1);
                    break;
            }
        };


        // Steps one pack back and wraps from 0 to 8. For example, pressing left at index 0 sets 8,
        // and changeGift then shows the TQTB sprites with the price 68.
        EventTriggerListener.Get(LeftArrow.gameObject).onClick = delegate (GameObject go, int index)
        {
            if (currentIndex == 0)
            {
                currentIndex = 8;
            }
            else
            {
                currentIndex --;
            }
            changeGift();
        };

        // Steps one pack forward and wraps from 8 back to 0, so the pair of arrows cycles through
        // all nine keys.
        EventTriggerListener.Get(RightArrow.gameObject).onClick = delegate (GameObject go, int index)
        {
            if (currentIndex == 8)
            {
                currentIndex = 0;
            }
            else
            {
                currentIndex ++;
            }
            changeGift();
        };

        EventTriggerListener.Get(Close.gameObject).onClick = delegate (GameObject go, int index)
        {
            // Closing pops this window off the controller's stack. OnDisable, and through it
            // OnExit, then runs if the pop deactivates the object.
            UIMainController.GetInstance().Pop();
        };

    }
    // 切换礼品信息
    private void changeGift()
    {
        // 切换标题背景
        if (TitlebgDic[currentIndex] == null)
        {
            // The image is made fully transparent instead of being disabled, so it keeps its
            // layout slot and its previous sprite. The else branch restores alpha to 1 the next
            // time a non-null sprite arrives.
            TitleBg.color = new Color(1, 1, 1, 0);
        }
        else
        {
            TitleBg.sprite = TitlebgDic[currentIndex];
            TitleBg.color = new Color(1, 1, 1, 1);
            // Resizes the Image to the new sprite's pixel size, because the packs' artwork differs
            // in size. Without this, each sprite would stretch to the last one's rectangle.
            TitleBg.SetNativeSize();
        }

        // 切换标题活动名字
        if (ImageTitleDic[currentIndex] == null)
        {
            // Each of the five image blocks uses the same hide-or-show pattern, so one null
            // dictionary entry blanks only its own image.
            ImageTitle.color = new Color(1, 1, 1, 0);
        }
        else
        {
            ImageTitle.sprite = ImageTitleDic[currentIndex];
            ImageTitle.color = new Color(1, 1, 1, 1);
            ImageTitle.SetNativeSize();
        }

        //根据索引切换gift box背景图
        if (GiftBgDic[currentIndex] == null)
        {
            GiftBg.color = new Color(1, 1, 1, 0);
        }
        else
        {
            GiftBg.sprite = GiftBgDic[currentIndex];
            GiftBg.color = new Color(1, 1, 1, 1);
            GiftBg.SetNativeSize();

        }

        // 根据索引切换icon图片
        if (GiftImageDic[currentIndex] == null)
        {
            GiftImage.color = new Color(1, 1, 1, 0);
        }
        else
        {
            // The gift picture for the current key; the null check above decides between showing
            // it and hiding it.
            GiftImage.sprite = GiftImageDic[currentIndex];
            GiftImage.color = new Color(1, 1, 1, 1);
            GiftImage.SetNativeSize();
        }

        // 根据索引切换礼品信息
        if (GiftInfoDic[currentIndex] == null)
        {
            GiftInfo.color = new Color(1, 1, 1, 0);
        }
        else
        {
            GiftInfo.sprite = GiftInfoDic[currentIndex];
            GiftInfo.color = new Color(1, 1, 1, 1);
            GiftInfo.SetNativeSize();
        }

        // 调整购买价格
        switch (currentIndex)
        {
            case 0:
                // The price is set with Unity rich-text tags, so Price must have rich text
                // enabled. For key 0 the text becomes "现价<color=red><size=45>198</size></color>元",
                // with the number in red at size 45.
                Price.text = "现价<color=red><size=45>" + 198.ToString() + "</size></color>元";
                break;
            case 1:
                Price.text = "现价<color=red><size=45>" + 98.ToString() + "</size></color>元";
                break;
            case 2:
                Price.text = "现价<color=red><size=45>" + 98.ToString() + "</size></color>元";
                break;
            case 3:
                Price.text = "现价<color=red><size=45>" + 98.ToString() + "</size></color>元";
                break;
            case 4:
                // These numbers are written here separately from getEachPrice, so a price change
                // must be made in both places to keep the display and the analytics report in
                // step.
                Price.text = "现价<color=red><size=45>" + 60.ToString() + "</size></color>元";
                break;
            case 5:
                Price.text = "现价<color=red><size=45>" + 25.ToString() + "</size></color>元";
                break;
            case 6:
                Price.text = "现价<color=red><size=45>" + 45.ToString() + "</size></color>元";
                break;
            case 7:
                Price.text = "现价<color=red><size=45>" + 60.ToString() + "</size></color>元";
                break;
            case 8:
                Price.text = "现价<color=red><size=45>" + 68.ToString() + "</size></color>元";
                break;
        }
    }


    void Update()
    {

    }

    /// <summary>
    /// Runs each time the window is activated, including the first activation after Awake, so the
    /// blur setting is applied on every open.
    /// </summary>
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
        // Turns off the BlurBehind effect on the camera found in Awake. OnEnter has no null check,
        // so cameraFrontGo must have been found and must still carry BlurBehind.
        cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
    }
    void OnExit()
    {
        // The null check covers the case where GameObject.Find found nothing, or the camera object
        // was destroyed before this window was disabled.
        if (cameraFrontGo != null)
        {
            cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
        }
    }

    /// <summary>
    /// 增加购买消息
    /// </summary>
    private void AddEvent()
    {
        // 成功
        AndroidPayClass.instance.buySuccessCallBack += this.buySuccess;

        // 退出或取消
        AndroidPayClass.instance.buyExitCallBack += BuyExit;

        // 失败
        AndroidPayClass.instance.buyFaliedCallBack += BuyFalied;

    }

    private void RemoveEvent()
    {

        // Removing a handler that is not subscribed has no effect on a C# delegate, so calling
        // this more than once is harmless. Each removal takes off one earlier addition.
        AndroidPayClass.instance.buySuccessCallBack -= this.buySuccess;
        // 退出或取消
        AndroidPayClass.instance.buyExitCallBack -= BuyExit;

        // 失败
        AndroidPayClass.instance.buyFaliedCallBack -= BuyFalied;
    }

    // buyExitCallBack
    private void BuyExit()
    {
        // Runs when the pay flow is exited or cancelled. It drops all three subscriptions so the
        // next buy click starts with exactly one set.
        Debug.Log("BuyExit");
        // 事件的移除
        RemoveEvent();
        // Lowers the shield raised by the buy handler, which makes the window usable again.
        GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();

    }

    // buyFaliedCallBack
    private void BuyFalied()
    {
        // Runs when payment fails. The cleanup matches BuyExit: unsubscribe all three callbacks,
        // then end the shield.
        Debug.Log("BuyFalied");
        // 事件的移除
        RemoveEvent();
        GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();

    }

    // buySuccessCallBack
    public void buySuccess()
    {
        // Runs on success. It unsubscribes first, so later pay results for other purchases no
        // longer reach this window.
        Debug.Log("androidBuySuccess");
        RemoveEvent();
        GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
        // Pushes the Tip window, then fetches it from the window manager to set its message. Init
        // is therefore called on the instance that was just pushed.
        UIMainController.GetInstance().Push(UIType.Tip);
        UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("购买成功", null);
        // Reports the purchase using currentIndex as it is now. If the arrows moved while payment
        // was open, the report names the pack on screen, not necessarily the one bought. Quantity
        // is fixed at 1 and the price comes from getEachPrice.
        DataAnalysisHelper.buyProp(currentIndex.ToString(), GetEachGiftBagDes(currentIndex), 1, getEachPrice (currentIndex), "人民币", "礼包购买");

    }

    /// <summary>
    /// Maps a key to the pack's display name used in logs and analytics. The order must match the
    /// dictionary keys; for example, key 8 returns "铜墙铁壁".
    /// </summary>
    public string GetEachGiftBagDes(int index)
    {
        if (index == 0)
        {
            return "全家福";
        }
        else if (index == 1)
        {
            return "精英联盟";
        }
        else if (index == 2)
        {
            return "恐惧先锋";
        }
        else if (index == 3)
        {
            return "自然守护";
        }
        else if (index == 4)
        {
            return "法术狂潮";
        }
        else if(index == 5)
        {
            return "狂轰滥炸";
        }
        else if (index == 6)
        {
            return "三族鼎立";
        }
        else if (index == 7)
        {
            return "车轮滚滚";
        }
        else if (index == 8)
        {
            return "铜墙铁壁";
        }

        // Any key outside 0..8 gives an empty string, so the analytics text then reads "购买  礼包"
        // with nothing between the words.
        return string.Empty;
    }

    /// <summary>
    /// 获取礼包的价格
    /// </summary>
    /// <returns>The each price.</returns>
    /// <param name="index">Index.</param>
    public int getEachPrice(int index)
    {
        // Gives the integer price sent to analytics and written to the buy log. It is kept apart
        // from the displayed text built in changeGift.
        switch (index)
        {
            case 0:
                return 198;
            case 1:
                return 98;
            case 2:
                return 98;
            case 3:
                return 98;
            case 4:
                return 60;
            case 5:
                return 25;
            case 6:
                return 45;
            case 7:
                return 40;
            case 8:
                return 68;
                
        }
        // Keys outside 0..8 return -1. No caller in this class checks for it, so -1 would be
        // logged and reported as the price.
        return -1;
    }
    #endregion
}
