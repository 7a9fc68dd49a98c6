using UnityEngine;

/// <summary>
/// GameObject helpers used in the extension form.
/// </summary>
public static class GameObjectExtensions {

    public static bool GetActive(this GameObject go){
        return go.activeSelf;
    }

    /// <summary>
    /// GameUtility.FindDeepChild in the extension form.
    /// </summary>
    public static T FindDeepChild<T>(this GameObject go, string childName) where T : Component {
        return GameUtility.FindDeepChild<T> (go, childName);
    }
}
