// Stand-in for Lovatto's loading effects: a bl_LoadingEffect on a scene object, known by its ID
// (set in the view), that is shown while isLoading; bl_LoadingUtils.GetLoading finds the active
// one with an ID, or gives null when the scene has none. Nothing is drawn.
using UnityEngine;

public class bl_LoadingEffect : MonoBehaviour
{
    public int ID;
    public bool isLoading;
}

public static class bl_LoadingUtils
{
    public static bl_LoadingEffect GetLoading(int id)
    {
        foreach (bl_LoadingEffect effect in Object.FindObjectsOfType<bl_LoadingEffect>())
            if (effect.ID == id) return effect;
        return null;
    }
}
