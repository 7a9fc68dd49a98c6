/*
 * Shows an update prompt whose confirm button passes the address given to Init to
 * Application.OpenURL.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Networking.Types;
using UnityEngine.UI;

public class VersionLoad  : UIBaseWindow {

    //******************动态属性******************     
    GameObject sureBtnGo;
    Text tipText;
    string downloadUrl;

    void Awake()
    {
        sureBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Sure").gameObject; 

        EventTriggerListener.OnClickAdd(sureBtnGo, OnSureClick);
    }


    #region 动态方法
    public void Init(string url)
    {
        downloadUrl = url;
    }

    #endregion

        #region 事件处理

    void OnSureClick()
    {
        Debug.Log("Url = " + downloadUrl);

        AudioManager.defaultManager.PlayEffect(EffectType.Button);

        // The window is not closed here and stays until something else pops it.
        Application.OpenURL(downloadUrl);
    }
    #endregion
    
}
