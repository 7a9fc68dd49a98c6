/*
 * Keeps the in-game window stack. Push, Pop, Replace and Clear forward to the main UIRoot and
 * mirror each change in windowStack, while PushHttp and PopHttp drive a separate root without
 * touching the stack. Awake registers the instance and subscribes to two settlement events, which
 * OnDestroy removes again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;

public class UIGameController : MonoBehaviour 
{
    private static UIGameController ist = null;
    private Stack<UIType> windowStack;
    public UIRoot uiRootFrontMain;
    public UIRoot uiRootFrontHttp;

    /// <summary>
    /// 返回唯一实例
    /// </summary>
    /// <returns></returns>
    public static UIGameController GetInstance()
    {
        return ist;
    }

    private void Awake()
    {
        ist = this;
        windowStack = new Stack<UIType>();

        // Both scene paths must exist when Awake runs, since GetComponent is called directly on
        // each Find result.
        uiRootFrontMain = GameObject.Find("UIRootBack/UIRootMain").GetComponent<UIRoot>();
        uiRootFrontHttp = GameObject.Find("UIRootBack/UIRootHttp").GetComponent<UIRoot>();
        EventDispatcher.GetInstance().MainEventManager.AddEventListener("event_settlement_data", OnSettlementArrive);
        EventDispatcher.GetInstance().MainEventManager.AddEventListener("event_settlement_result", OnSettlementArrive);
    }

    private void OnDestroy()
    {
        ist = null;
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener("event_settlement_data", OnSettlementArrive);
        EventDispatcher.GetInstance().MainEventManager.RemoveEventListener("event_settlement_result", OnSettlementArrive);
    }

    /// <summary>
    /// The settlement opens once both the server's rewards and the game's end have arrived, in
    /// either order.
    /// </summary>
    private int settlementArrived;
    private void OnSettlementArrive()
    {
        // Each arrival adds one, and only the call that reaches 2 pushes the window. For example,
        // result then data gives 1 and then 2. Any later calls reach 3 or more and push nothing.
        if (++settlementArrived == 2)
            Push(UIType.Settlement);
    }
    public void Push(UIType type)
    {
        uiRootFrontMain.Push(type, true);
        windowStack.Push(type);
    }

    public void Pop()
    {
        uiRootFrontMain.Pop(true);
        windowStack.Pop();
    }

    /// <summary>
    /// Replace swaps the top entry, so it needs a non-empty stack; Stack.Pop throws on an empty
    /// one.
    /// </summary>
    public void Replace(UIType type)
    {
        uiRootFrontMain.Replace(type);
        windowStack.Pop();
        windowStack.Push(type);
    }

    public void Clear()
    {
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

}
