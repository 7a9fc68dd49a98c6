/*
 * A dialog whose confirm button abandons the match: it pops this window, clears three
 * JalnoBexManager flags, leaves the Photon room and disconnects, marks the main interface as the
 * next screen, and loads the UI scene.
 */
using UnityEngine;
using UnityEngine.UI;


public class LagDialog : UIBaseWindow
{
    Button confim;
    
    // Use thiss for initialization
    void Start()
    {
        confim = GameUtility.FindDeepChild<Button>(transform.gameObject, "Button-Sure");
        EventTriggerListener.Get(confim.gameObject).onClick = delegate(GameObject go, int pos)
        {
            UIGameController.GetInstance().Pop();
            JalnoBexManager.defaultManager.isDisTedam = false;
            JalnoBexManager.defaultManager.UnMasterIsReady = false;
            JalnoBexManager.defaultManager.isAI = false;
            PhotonNetwork.LeaveRoom();
            PhotonNetwork.Disconnect();
            GamePlayData.GetInstance().SetUIJumpTo(UIType.MainInterface);
            bl_SceneLoaderUtils.GetLoader.LoadLevel("UI");
        };
    }

    // Update is called once per frame
    void Update()
    {

    }
}
