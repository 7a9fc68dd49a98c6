/*
 * A single object that survives scene loads. Its Awake sets the static isLoading flag that Loading
 * checks and stores itself as the static instance, and it spawns DoMoveTips messages.
 */
using UnityEngine;

public class LoadingOnce : MonoBehaviour
{
    private static bool isLoading = false;
    public static bool IsLoading()
    {
        return LoadingOnce.isLoading;
    }
    public static LoadingOnce instacne = null;

    private static bool isCreateGuide = false;
    public static bool IsCreateGuide
    {
        get { return LoadingOnce.isCreateGuide; }
        set { LoadingOnce.isCreateGuide = value; }
    }

	// Use this for initialization
    void Awake() 
    {
        DontDestroyOnLoad(this.gameObject);
        isLoading = true;
        instacne = this;
    }

   

    public void CreateDoMoveTips(string content)
    {
        var obj = Instantiate(UIResourceManager.GetInstance().GetDoMoveTipsObj()) as GameObject;
        obj.GetComponent<DoMoveTips>().Init(content);
    }
}
