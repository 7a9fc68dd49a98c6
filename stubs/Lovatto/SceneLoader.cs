// Stand-in for Lovatto's Scene Loader: bl_SceneLoaderUtils.GetLoader gives the scene's
// bl_SceneLoader (made if the scene has none), whose LoadLevel loads the named scene with
// SceneManager.LoadScene; no loading screen is drawn. The game reaches the utility class both
// bare and as bl_SceneLoader.bl_SceneLoaderUtils (two versions of the asset), so both are here.
using UnityEngine;
using UnityEngine.SceneManagement;

public class bl_SceneLoader : MonoBehaviour
{
    public void LoadLevel(string level) => SceneManager.LoadScene(level);

    public static class bl_SceneLoaderUtils
    {
        public static bl_SceneLoader GetLoader => global::bl_SceneLoaderUtils.GetLoader;
    }
}

public static class bl_SceneLoaderUtils
{
    public static bl_SceneLoader GetLoader
    {
        get
        {
            bl_SceneLoader loader = Object.FindObjectOfType<bl_SceneLoader>();
            return loader != null ? loader : new GameObject("bl_SceneLoader").AddComponent<bl_SceneLoader>();
        }
    }
}
