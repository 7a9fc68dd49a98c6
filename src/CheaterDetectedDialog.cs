/*
 * Shows a window whose confirm button closes it, resets three flags on the shared networking
 * manager, leaves and disconnects from the Photon room, and reloads the UI scene after setting the
 * main interface as the screen to open.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheaterDetectedDialog : UIBaseWindow
{

    private Button confim;

    // Use this for initialization
    void Start()
    {
        confim = GameUtility.FindDeepChild<Button>(transform.gameObject, "Button-Sure");

        EventTriggerListener.Get(confim.gameObject).onClick = (GameObject go, int pos) =>
        {
            UIGameController.GetInstance().Pop();

            JalnoBexManager.defaultManager.isDisTedam = false;
            JalnoBexManager.defaultManager.UnMasterIsReady = false;
            JalnoBexManager.defaultManager.isAI = false;

            // Leaving the room comes before Disconnect, and both come before the scene load.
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
