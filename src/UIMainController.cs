/*
 * Manages the out-of-game window stack across two roots. Only the top window sits on the front
 * main root, while the one below it is parked on the back root. Push moves the current top to the
 * back and calls its OnWindowExit before showing the new window. Pop reverses this and calls
 * OnWindowEnter on the window that returns. Start opens a login window right after login, and
 * otherwise the stored jump target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;

public class UIMainController : MonoBehaviour 
{
    private static UIMainController ist = null;
    private Stack<UIType> windowStack;
    private UIRoot uiRootBack;
    private UIRoot uiRootFrontMain;
    private UIRoot uiRootFrontHttp;

    /// <summary>
    /// 返回唯一实例
    /// </summary>
    /// <returns></returns>
    public static UIMainController GetInstance()
    {
        return ist;
    }

    private void Awake()
    {
        ist = this;
        windowStack = new Stack<UIType>();

        uiRootBack = GameObject.Find("UI/UIRootBack").GetComponent<UIRoot>();
        uiRootFrontMain = GameObject.Find("UI/UIRootFront/UIRootMain").GetComponent<UIRoot>();
        uiRootFrontHttp = GameObject.Find("UI/UIRootFront/UIRootHttp").GetComponent<UIRoot>();
    }

    private void Start()
    {
        if (GamePlayData.GetInstance().IsLogin)
        {
            GamePlayData.GetInstance().IsLogin = false;
            // Any saved user name selects the automatic login window; none selects manual entry.
            if (LoginManager.defaultManager.GetAllUserName().Count > 0)
            {
                Push(UIType.LoginAuto);
            }
            else
            {
                Push(UIType.LoginManual);
            }
        }
        else
        {
            Push(GamePlayData.GetInstance().GetUIJumpTo());
        }
    }

    private void OnDestroy()
    {
        ist = null;
    }

    public void Push(UIType type)
    {
        if (windowStack.Count > 0)
        {
            // The front copy is popped before the same type is pushed onto the back root, and both
            // calls pass false where the new window's push passes true.
            uiRootFrontMain.Pop(false);
            uiRootBack.Push(windowStack.Peek(), false);
            UIWindowManager.GetInstance().GetWindow(windowStack.Peek()).OnWindowExit();
        }
        uiRootFrontMain.Push(type, true);
        windowStack.Push(type);
    }

    public void Pop()
    {
        uiRootFrontMain.Pop(true);
        windowStack.Pop();
        if (windowStack.Count > 0)
        {
            // Mirrors Push: the back copy of the new top is removed and shown again on the front
            // root.
            uiRootBack.Pop(false);
            uiRootFrontMain.Push(windowStack.Peek(), false);
        }

        // Enter runs on the window now on top; once the stack is empty, no hook runs.
        if(windowStack.Count!=0)
            UIWindowManager.GetInstance().GetWindow(windowStack.Peek()).OnWindowEnter();
    }

    public void Replace(UIType type)
    {
        uiRootFrontMain.Replace(type);
        windowStack.Pop();
        windowStack.Push(type);
    }

    public void PopTo(UIType type)
    {
        // A type not in the stack returns at once, so the loop below always stops on a match
        // before the stack empties.
        if(!windowStack.Contains(type)) {return;}

        while(GetCurrentUI() != type)
        {
            Pop();
        }
    }

    public void Clear()
    {
        uiRootBack.Clear();
        uiRootFrontMain.Clear();
        windowStack.Clear();
    }

    public void PushHttp()
    {
        uiRootFrontHttp.Push(UIType.Http, true);
    }

    public void PopHttp()
    {
        uiRootFrontHttp.Pop(true);
    }

    public UIType GetCurrentUI()
    {
        return windowStack.Peek();
    }

}
