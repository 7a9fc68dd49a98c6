/*
 * Base for windows. InitUI records the UIType and the owning panel, and four empty virtual hooks
 * let subclasses react to enable, disable, enter and exit.
 */
using UnityEngine;

public abstract class UIBaseWindow : MonoBehaviour 
{
    protected UIType selfUIType;
    public UIWindowPanel windowPanel;

    public UIType UIType
    {
        get { return selfUIType; }
    }

    public void InitUI(UIType type, UIWindowPanel panel)
    {
        selfUIType = type;
        windowPanel = panel;
    }

    public virtual void OnWindowEnable()
    {
    }

    public virtual void OnWindowDisable()
    {
    }

    public virtual void OnWindowEnter()
    {
    }

    public virtual void OnWindowExit()
    {
    }
}
