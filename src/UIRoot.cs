/*
 * Keeps a stack of open windows under this root object: Push fetches a window from
 * UIWindowManager, stacks it and attaches its panel here, while Pop and Clear remove windows from
 * the top and run each panel's exit step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 挂载到UI的根节点UIRoot上
/// </summary>
public class UIRoot : MonoBehaviour
{
    private Stack<UIBaseWindow> windowStack;    //UI的栈结构

    private void Awake()
    {
        windowStack = new Stack<UIBaseWindow>();
    }

    /// <summary>
    /// Four window types switch the "UIRootFront" canvas to ScreenSpaceOverlay and all others to
    /// ScreenSpaceCamera; nothing changes if that object is absent, and Pop does not reset it.
    /// </summary>
    void SetCameraBlurRadius(UIType type)
    {
        GameObject UIRootFrontGo = GameObject.Find("UIRootFront");
        if (UIRootFrontGo == null)
            return;
        Canvas cas = UIRootFrontGo.transform.GetComponent<Canvas>();
        bool needBlur = true;
        switch (type)
        {
            case UIType.ServerClose:
            case UIType.Announcement:
            case UIType.Rank:
            case UIType.Achievement:
                needBlur = false;
                break;
        }
        if (needBlur)
        {
            cas.renderMode = RenderMode.ScreenSpaceCamera;
        }
        else
        {
            cas.renderMode = RenderMode.ScreenSpaceOverlay;
        }
    }

    public void Push(UIType type, bool onEnter = true)
    {
        UIBaseWindow window = UIWindowManager.GetInstance().GetWindow(type);
        windowStack.Push(window);
        window.windowPanel.OnEnter(transform, onEnter);
        SetCameraBlurRadius(type);
    }

    public void Pop(bool onExit = true)
    {
        // The stack must not be empty, because Peek throws on an empty Stack.
        UIBaseWindow window = windowStack.Peek();
        windowStack.Pop();
        window.windowPanel.OnExit(onExit);
    }

    public void Replace(UIType type)
    {
        Pop(true);
        Push(type);
    }

    public void Clear()
    {
        // A Stack enumerates top to bottom, so windows exit newest first, and the stack is emptied
        // only after every panel has exited.
        foreach (UIBaseWindow window in windowStack)
        {
            window.windowPanel.OnExit(true);
        }
        windowStack.Clear();
    }
}
