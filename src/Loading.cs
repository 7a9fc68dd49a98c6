/*
 * Drives startup loading as a numbered sequence: LoadingStep polls the static currentStep while
 * asynchronous HTTP callbacks raise it. The stages are server address lookup, version check,
 * server data verification and download, gameplay data creation, UI resources and game resources,
 * after which the UI scene loads. Each failure shows a Tip whose confirm pops it and calls
 * StartLoading, which resets the counter to 0 and restarts the coroutine. A ServerClose response
 * shows that window and leaves the counter unchanged, so loading stays parked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using BrareRa;
using System.Collections.Generic;
using System;

public class Loading : MonoBehaviour
{
    private Image bgImage;
    private Text versionText;
    /// <summary>
    /// Shared progress counter. Each stage raises it once and LoadingStep waits for an exact value,
    /// so a stage that raises it twice or not at all leaves that wait looping forever.
    /// </summary>
    public static int currentStep = 0; 
    private int totalStep = 0;
    private UIRoot loadingUIRootSpt;

    void Awake()
    {
        bgImage = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-Bg");
        versionText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Version");
        loadingUIRootSpt = GameUtility.FindDeepChild<UIRoot>(this.gameObject, "UIRoot");
        DataAnalysisHelper.GameStart();
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(BgAdaptation());
        StartLoading();
        versionText.text = GameUtility.GetVersionCode() + " " + GameUtility.GetPlatformChannelID();
    }

    private void StartLoading()
    {
        totalStep = 6;
        currentStep = 0;
        // The persistent LoadingOnce object is created only once, because its Awake sets the flag
        // checked here.
        if (LoadingOnce.IsLoading() == false)
        {
            Instantiate(UIResourceManager.GetInstance().GetLoadingOnceGo());
        }
        // Drops any existing GamePlayData so that a retry rebuilds it in LoadGamePlayData.
        GamePlayData.DeleteInstance();
        // Stopping by name works because the coroutine is also started by name, so a retry never
        // leaves two LoadingStep loops polling the same counter.
        StopCoroutine("LoadingStep");
        StartCoroutine("LoadingStep");
    }

    private IEnumerator BgAdaptation()
    {
        // After the first frame ends, the background scales by the larger of width/1280 and
        // height/711 so it covers the screen. For example, 1920x1080 gives max(1.5, 1.519), so
        // about 1.519.
        yield return new WaitForEndOfFrame();
        float bgScale = Mathf.Max(UIAdaptation.Width / 1280f, UIAdaptation.Height / 711f);
        bgImage.transform.localScale = new Vector3(bgScale, bgScale, 1.0f);
    }

    private IEnumerator LoadingStep()
    {
        getServerAddress();
        while (currentStep != 1)
        {
            yield return 0;
        }
        VersionCheck();
        while (currentStep != 2)
        {
            yield return 0;
        }
        yield return 0;

        // Sets the counter to 3 directly, so the wait just after falls through at once.
        currentStep = 3;
        while (currentStep != 3)
        {
            yield return 0;
        }
        LoadDBData();
        while (currentStep != 4)
        {
            yield return 0;
        }
        yield return 0;
        // From here the stages run in order without waiting on the counter; gameplay data, UI
        // resources and game resources each raise it by one.
        LoadGamePlayData();
        yield return 0;
        UIResourceManager.GetInstance().LoadUIResources();
        currentStep++;
        yield return 0;
        LoadGameResource();
        yield return 0;

        // Ends the loading indicator before switching to the UI scene.
        bl_LoadingUtils.GetLoading(1002).isLoading = false;
        bl_SceneLoaderUtils.GetLoader.LoadLevel("UI");
    }

    /// <summary> 检查版本 </summary>
    private void VersionCheck()
    {
        // Code 506 opens the VersionLoad window with the url from the response. Code 507 moves the
        // counter to 2, code 910 fetches and shows a server-close notice, and any other code shows
        // a retry Tip.
        BrareRa.HttpHelper.VersionCheck(r_data =>
        {
            if (r_data.code == 506)
            {
                Hashtable data = r_data.data;
                loadingUIRootSpt.Push(UIType.VersionLoad, true);
                Debug.Log(data["url"] + "(string)res [\"url\"]");
                UIWindowManager.GetInstance().GetWindow(UIType.VersionLoad).GetComponent<VersionLoad>().Init((string)data["url"]);
            }
            else if (r_data.code == 507)
            {
                currentStep++;
            }
            else if (r_data.code == 910)
            {
                StartCoroutine(GetServerCloseInfo());
            }
            else
            {
                loadingUIRootSpt.Push(UIType.Tip, true);
                Tip tip = UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>();
                tip.Init(HttpHelper.LogError(r_data), () =>
                {
                    loadingUIRootSpt.Pop(true);
                    StartLoading();
                });
                
            }
        }, false);
    }

    /// <summary> 获取服务器地址 </summary>
    private void getServerAddress()
    {
        BrareRa.HttpHelper.getServerAddress(delegate(BrareRa.ResponseData data) {
            // A non-success code shows a retry Tip. A true mt flag shows ServerClose with the mta
            // text and stops. Otherwise the counter advances and the Photon and HTTP addresses are
            // taken from sb and sa.
            if (data.code != (int)StatusCode.QUERY_SUCCESS)
            {
                loadingUIRootSpt.Push(UIType.Tip, true);
                UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init(HttpHelper.LogError(data), () =>
                {
                    loadingUIRootSpt.Pop(true);
                    StartLoading();
                });
            }
            else if ((bool)data.data["mt"])
            {
                loadingUIRootSpt.Push(UIType.ServerClose, true);
                UIWindowManager.GetInstance().GetWindow(UIType.ServerClose).GetComponent<ServerClose>().SetContent((string)data.data["mta"]);
                
            }
            else
            {
                currentStep++;
                BrareRa.Utils.PHOTON_ADRESS = (string)data.data["sb"];
                BrareRa.Utils.HTTP_ADDRESS = (string)data.data["sa"];
                Debug.Log(data.data["sa"]);
                Debug.Log(data.data["sb"]);
                Debug.Log(data.data["mt"]);
                Debug.Log(data.data["mta"] + "r_data.data");
            }
        });
    
    }

    private IEnumerator GetServerCloseInfo()
    {
        // Fetches the notice text from a fixed address and shows it in the ServerClose window.
        string url = "http://mcdn.gamestudio.example/20160715/tfgg.txt";
        WWW www = new WWW(url);
        yield return www;
        if (!String.IsNullOrEmpty(www.error))
        {
        }
        string content = www.text;

        loadingUIRootSpt.Push(UIType.ServerClose, true);
        UIWindowManager.GetInstance().GetWindow(UIType.ServerClose).GetComponent<ServerClose>().SetContent(content);
    }

    private void LoadDBData()
    {
        BrareRa.HttpHelper.ServerDataVerification(r_data => {
            // Code 502 advances the counter. Code 503 downloads gameplay data and/or the map,
            // depending on which keys the response holds. Any other code shows a network retry
            // tip.
            if (r_data.code == 502)
            {
                currentStep++;
            }
            else if (r_data.code == 503)
            {
                bool loadDB = false;
                bool loadMap = false;
                if (r_data.data.ContainsKey("gameplay"))
                {
                    loadDB = true;
                }
                if (r_data.data.ContainsKey("map"))
                {
                    loadMap = true;
                }
                StartCoroutine(LoadDBDataInCoroutine(loadDB, loadMap));
            }
            else
            {
                loadingUIRootSpt.Push(UIType.Tip, true);
                Tip tip = UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>();
                tip.Init("网络异常，请连接网络后点击确认重试", () =>
                {
                    loadingUIRootSpt.Pop(true);
                    StartLoading();
                });
            }
        });
    }

    /// <summary>
    /// The optional downloads run one after the other, and the counter advances once when both have
    /// finished.
    /// </summary>
    private IEnumerator LoadDBDataInCoroutine(bool loadDB, bool loadMap)
    {
        if (loadDB)
        {
            string url = Utils.GenFullUrl("/api/gameplay/sqlite/download");
            WWW www = new WWW(url);
            yield return www;
            if (!String.IsNullOrEmpty(www.error))
            {
            }
            else
            {
                System.IO.File.WriteAllBytes(GameDataBase.DBFile(), www.bytes);
            }
        }
        if (loadMap)
        {
            string url = Utils.GenFullUrl("/api/gameplay/map/download");
            WWW www = new WWW(url);
            yield return www;
            if (!String.IsNullOrEmpty(www.error))
            {
            }
            else
            {
                System.IO.File.WriteAllBytes(GameDataBase.MapZipFile(), www.bytes);

                // Deleting the old map folder first keeps files from an earlier map set out of the
                // fresh unzip.
                if (System.IO.Directory.Exists(GameDataBase.MapPath()))
                {
                    System.IO.Directory.Delete(GameDataBase.MapPath(), true);
                }
                System.IO.Directory.CreateDirectory(GameDataBase.MapPath());

                ZipHelper.unZipFile(GameDataBase.MapZipFile(), GameDataBase.MapPath());
            }
        }
        currentStep++;
    }

    private void LoadGamePlayData()
    {
        GamePlayData.CreateInstance();
        currentStep++;
    }

    private void LoadGameResource()
    {
        StartCoroutine("LoadGameResourceCoroutine");
    }

    /// <summary>
    /// Loads scene resources, bullets for every card and sound effects in a single frame, then
    /// raises the counter.
    /// </summary>
    private IEnumerator LoadGameResourceCoroutine()
    {
        //　加载游戏资源
        GameSceneResourScript.loadResource();
        GameSceneResourScript.loadBullet(GamePlayData.GetInstance().getAllCardData());
        AudioManager.defaultManager.PreloadGameEffect();
        currentStep++;
        yield return 0;
    }
}
