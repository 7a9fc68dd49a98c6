using UnityEngine;

/// <summary>
/// 启动加载界面
/// </summary>
public class SplashManager : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
        // Loads the scene as soon as the splash object starts, with no delay.
        KeepForgotten.SceneManager.Instance.LoadScene("LevelOne.unity");
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
