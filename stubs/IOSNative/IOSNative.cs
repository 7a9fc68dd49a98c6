// Stand-in for IOS Native's settings, utility and native dialog, and for the IOS Native
// namespaces the game only imports (SA.iOS.Events, SA.iOS.StoreKit, SA.Nendo.iOS), which hold an
// internal placeholder each so that the imports resolve. No native UI exists here: the preloader
// is never shown, and a dialog is only logged, with no one to answer it.
using System;
using UnityEngine;

public class IOSNativeSettings : ScriptableObject
{
    static IOSNativeSettings s_Instance;
    public string AppleId = "";

    public static IOSNativeSettings Instance
    {
        get
        {
            if (s_Instance == null) s_Instance = CreateInstance<IOSNativeSettings>();
            return s_Instance;
        }
    }
}

public static class IOSNativeUtility
{
    /// <summary>Hides the native preloader; none is ever shown here.</summary>
    public static void HidePreloader() { }
}

public enum IOSDialogResult { YES, NO }

public class IOSDialog
{
    /// <summary>Raised with the button the player taps; no native dialog is shown here, so never.</summary>
    public event Action<IOSDialogResult> OnComplete { add { } remove { } }

    public static IOSDialog Create(string title, string message)
    {
        StandIn.Engine.Note("IOSDialog: " + title + ": " + message);
        return new IOSDialog();
    }
}

namespace SA.iOS.Events { internal static class Placeholder { } }
namespace SA.iOS.StoreKit { internal static class Placeholder { } }
namespace SA.Nendo.iOS { internal static class Placeholder { } }
