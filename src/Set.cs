/*
 * Settings window. Awake finds the toggles and buttons and wires each click to a handler, and
 * OnWindowEnable sets the music and effect toggles from the saved volumes. The handlers save and
 * apply volumes, push the about or help window, switch account by reloading the Loading scene, or
 * quit. Enabling and disabling the GameObject switches a blur component on the front camera found
 * in Awake. Unity runs Awake before OnEnable, so OnEnter can read that camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class Set : UIBaseWindow
{
    #region 组件/对象
    /// <summary>
    /// 控件GameObject
    /// </summary>
    GameObject closeBtnGo;      //关闭按钮
    GameObject cdkeyBtnGo;      //兑换码按钮
    GameObject aboutBtnGo;      //关于按钮
    GameObject helpBtnGo;       //帮助按钮
    GameObject changeBtnGo;     //切换账号
    GameObject quitBtnGo;       //退出游戏按钮
    GameObject cameraFrontGo;
    /// <summary>
    /// 文本
    /// </summary>
    Text versionText;
    #endregion
    #region 成员变量
    /// <summary>
    /// 音乐音效改变Toggle
    /// </summary>
    KFToggle musicTgScript;
    KFToggle effectTgScript;
    #endregion
    #region MonoBehaviour
    void Awake()
    {
        #region 控件获取
        musicTgScript = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-Music");
        effectTgScript = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-Effect");       
        //设置模糊遮罩
        cameraFrontGo = GameObject.Find("UI/CameraFront");
        closeBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        cdkeyBtnGo = GameUtility.FindDeepChild(gameObject, "Button-CDKey").gameObject;
        aboutBtnGo = GameUtility.FindDeepChild(gameObject, "Button-About").gameObject;
        helpBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Help").gameObject;
        changeBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Change").gameObject;
        quitBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Quit").gameObject;
        versionText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Version");
        #endregion
        #region 注册到事件系统        
        // The toggles are wired through raw PointerClick events, and the handlers read IsOn at
        // that moment to choose the new volume.
        EventTriggerListener.AddEventListener(UnityEngine.EventSystems.EventTriggerType.PointerClick, musicTgScript.gameObject, OnMusicClick);
        EventTriggerListener.AddEventListener(UnityEngine.EventSystems.EventTriggerType.PointerClick, effectTgScript.gameObject, OnEffectClick);
        EventTriggerListener.OnClickAdd(closeBtnGo,OnCloseClick);
        EventTriggerListener.OnClickAdd(cdkeyBtnGo, OnCDKeyClick);
        EventTriggerListener.OnClickAdd(aboutBtnGo,OnAboutClick);
        EventTriggerListener.OnClickAdd(helpBtnGo,OnHelpClick);
        EventTriggerListener.OnClickAdd(changeBtnGo, OnChangeBtnClick);
        EventTriggerListener.OnClickAdd(quitBtnGo, OnQuitClick);
        #endregion
    }

    void Start()
    {
        versionText.text = GameUtility.GetVersionCode() + " " + GameUtility.GetPlatformChannelID();
    }
    #endregion
    #region 自定义方法
    public void OnCloseClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Pop();
        MDAdsManager._instance.ShowBanner(false);
    }

    public void OnMusicClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        // Volume is all-or-nothing: 1 when the toggle is on and 0 when it is off. The value is
        // saved to the archive and also applied to AudioManager at once.
        float volume = 1;
        if (musicTgScript.IsOn)
            volume = 1;
        else
            volume = 0;
        GameArchiveData.GetInstance().SetMusicVolume(volume);
        AudioManager.defaultManager.MusicVolume = volume;
    }

    public void OnEffectClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        // Uses the same 0/1 mapping as the music toggle, stored and applied as the effect volume.
        float volume = 1;
        if (effectTgScript.IsOn)
            volume = 1;
        else
            volume = 0;
        GameArchiveData.GetInstance().SetEffectVolume(volume);
        AudioManager.defaultManager.EffectVolume = volume;
    }

    public void OnAboutClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Push(UIType.About);
    }

    public void OnCDKeyClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
    }

    public void OnHelpClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Push(UIType.Help);
    }

    public void OnChangeBtnClick()
    {
        if(GamePlayData.GetInstance().IsNeedGuide())//用户在新手教程为使用战斗虚拟按键
            GamePlayData.GetInstance().ClearGuideBackAll();//使用战斗虚拟按键
        // The guide flag, UI stack and end-jump flag are reset before switching scenes, so the
        // next login starts fresh. Unity performs LoadScene on a later frame, so the socket is
        // closed before the scene change takes effect.
        LoadingOnce.IsCreateGuide = false;
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        UIMainController.GetInstance().Clear();
        JalnoBexManager.defaultManager.isGameEndJump = false;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        KFSocketIOManager.getInstance().Close();
    }

    public void OnQuitClick()
    {
        AudioManager.defaultManager.PlayEffect(EffectType.Button);
        KFSocketIOManager.getInstance().Close();
        LoginManager.defaultManager.QuitGame();
    }
    #endregion
    public override void OnWindowEnable()
    {
        // Any nonzero saved volume counts as on, matching the 1 or 0 that the click handlers
        // store.
        if (GameArchiveData.GetInstance().GetMusicVolume() == 0)
            musicTgScript.IsOn = false;
        else
            musicTgScript.IsOn = true;
        if (GameArchiveData.GetInstance().GetEffectVolume() == 0)
            effectTgScript.IsOn = false;
        else
            effectTgScript.IsOn = true;
    }

    /// <summary>
    /// These follow the GameObject's active state, separately from OnWindowEnable, so the blur
    /// tracks whether this window is active.
    /// </summary>
    private void OnEnable()
    {
        OnEnter();
    }

    void OnDisable()
    {
        OnExit();
    }

    void OnEnter()
    {
        // The camera is found in Awake by scene path rather than under this window, so this relies
        // on the scene holding UI/CameraFront.
        cameraFrontGo.GetComponent<BlurBehind>().enabled = true;
    }

    void OnExit()
    {
        // Unlike OnEnter, this checks for a missing camera object, so disabling still works if it
        // is gone.
        if (cameraFrontGo != null) cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
    }
}
