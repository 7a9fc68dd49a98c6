using UnityEngine;

/// <summary>
/// GameObject helpers used in the extension form.
/// </summary>
public static class GameObjectExtensions {

    public static bool GetActive(this GameObject go){
        return go.activeSelf;
    }

    /// <summary>
    /// The component T of the first child named childName: a direct path first, then depth-first
    /// through the children.
    /// </summary>
    public static T FindDeepChild<T>(this GameObject go, string childName) where T : Component {
        Transform found = FindDeepChild (go.transform, childName);
        return found != null ? found.GetComponent<T> () : null;
    }

    static Transform FindDeepChild(Transform parent, string childName){
        Transform found = parent.Find (childName);
        if (found != null)
            return found;
        foreach (Transform child in parent) {
            found = FindDeepChild (child, childName);
            if (found != null)
                return found;
        }
        return null;
    }
}
