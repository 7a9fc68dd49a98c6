/*
 * Scene manager derived from ManagerBase with a sceneLoadedCallback delegate, Init, before-load
 * and after-load hooks, and Unity Start and Update, all with empty bodies.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using DG.Tweening;

public class WorldManager : ManagerBase<WorldManager>
{
    public delegate void SceneLoadedCallback ();
    public SceneLoadedCallback sceneLoadedCallback;

    public void Init()
    {
        
    }
    public void OnSceneLoadBefore()
    {
    
    }

    public void OnSceneLoadAfter()
    {
    }
  
    void Start () {
	
	}
    void Update () {
	
	}
}
