using UnityEngine;

namespace KeepForgotten
{
    /// <summary>
    /// The roots of the loaded battle scene that the battle's classes reach: the game UI canvas
    /// (the object "UIRoot") and the scene root ("SceneRoot", with the map and the pathfinder).
    /// It lives across scenes, so Manager refreshes them once a scene has loaded.
    /// </summary>
    public class SceneManager : ManagerBase<SceneManager>
    {
        public Canvas uiRoot;
        public GameObject sceneRoot;

        public void OnSceneLoaded()
        {
            GameObject ui = GameObject.Find("UIRoot");
            uiRoot = ui != null ? ui.GetComponent<Canvas>() : null;
            sceneRoot = GameObject.Find("SceneRoot");
        }

        /// <param name="sceneName">the scene's name, with or without ".unity"</param>
        public void LoadScene(string sceneName)
        {
            if (sceneName.EndsWith(".unity"))
                sceneName = sceneName.Substring(0, sceneName.Length - ".unity".Length);
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
        }
    }
}
