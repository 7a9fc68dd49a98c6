/*
 * Builds and caches one window per UIType: the first request instantiates the type's window prefab
 * inside a new panel object and links the two, and later requests return the cached window until
 * its object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UI管理器：单例类，管理所有UI窗口
/// </summary>
public class UIWindowManager
{
    private static UIWindowManager ist = null;

    /// <summary>
    /// 所有的UI窗口存储，不断生成的窗口放在字典里以备用
    /// </summary>
    private Dictionary<UIType, UIBaseWindow> allwindowDic;
    public static UIWindowManager GetInstance()
    {
        if (ist == null)
        {
            ist = new UIWindowManager();
            ist.allwindowDic = new Dictionary<UIType, UIBaseWindow>();
        }
        return ist;
    }

    /// <summary>
    /// 获取窗口
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public UIBaseWindow GetWindow(UIType type)
    {
        // A destroyed Unity object compares equal to null, so a stale entry fails this test and is
        // rebuilt.
        if (allwindowDic.ContainsKey(type) && allwindowDic[type] != null)
        {
            return allwindowDic[type];
        }
        // Removing the stale key first stops the Add below from throwing on a duplicate; Remove
        // does nothing when the key is absent.
        allwindowDic.Remove(type);

        //1、实例化窗口预制件
        //2、实例化窗口面板预制件
        //3、将窗口预制件作为窗口面板预制件的子对象
        //4、初始化窗口
        GameObject windowPrefab = UIResourceManager.GetInstance().GetWindowPrefab(type);
        GameObject windowGo = GameObject.Instantiate(windowPrefab);
        windowGo.name = type.ToString();
        UIBaseWindow window = windowGo.GetComponent<UIBaseWindow>();

        //窗口面板
        GameObject windowPanelPrefab = UIResourceManager.GetInstance().GetUIWindowPanelPrefab();
        GameObject windowPanelGo = GameObject.Instantiate(windowPanelPrefab);
        windowPanelGo.name = type.ToString() + "Panel";

        //将窗口预制件作为窗口面板预制件的子对象
        window.transform.SetParent(windowPanelGo.transform, false);

        // The panel and window each get a reference to the other, so the panel's OnEnter and
        // OnExit can call the window's enable and disable hooks.
        windowPanelGo.GetComponent<UIWindowPanel>().Init(window);
        window.InitUI(type, windowPanelGo.GetComponent<UIWindowPanel>());

        //加入字典
        allwindowDic.Add(type, window);

        return allwindowDic[type];
    }
}
