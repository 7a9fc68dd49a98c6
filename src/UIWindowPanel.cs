/*
 * Wraps one window: it holds the window reference, toggles an "Image-Bg" background child, and on
 * stack entry or exit re-parents and re-orders itself, optionally showing or hiding itself and
 * calling the window hook.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 窗口面板
/// 挂载到窗口面板UIWindowPanel预制件上
/// </summary>
public class UIWindowPanel : MonoBehaviour
{
    public UIBaseWindow uiwindow;

    //窗口面板上的背景
    RawImage bgImage;

    private void Awake()
    {
        bgImage = GameUtility.FindDeepChild<RawImage>(gameObject, "Image-Bg");
    }

    public void Init(UIBaseWindow window)
    {
        uiwindow = window;
    }

    public void ShowBg()
    {
        bgImage.gameObject.SetActive(true);
    }

    public void HideBg()
    {
        bgImage.gameObject.SetActive(false);
    }

    //窗口进入栈结构时就获取到以Transform为根节点的窗口面板Panel
    public void OnEnter(Transform tf, bool onEnter)
    {
        transform.SetParent(tf, false);
        // After SetParent this panel is the root's last child, so childCount - 1 keeps it last and
        // drawn above the others.
        transform.SetSiblingIndex(tf.childCount - 1);

        if (onEnter)
        {
            gameObject.SetActive(true);
            uiwindow.OnWindowEnable();
        }
    }

    //窗口从栈结构移除时,隐藏窗口面板Panel
    public void OnExit(bool onExit)
    {
        // Moves to sibling index 1 even when onExit is false and the panel stays active.
        transform.SetSiblingIndex(1);

        if (onExit)
        {
            gameObject.SetActive(false);
            uiwindow.OnWindowDisable();
        }
    }
}
