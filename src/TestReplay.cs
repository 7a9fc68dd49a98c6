/*
 * Draws an on-screen Click button that starts a replay in Explore mode. A click sets the
 * JalnoBexManager replay flags, selects Explore and checks login with the server. On code 507 it
 * pushes the matching window and connects to the master server. The object survives scene loads.
 */
using UnityEngine;
using BrareRa;

public class TestReplay : MonoBehaviour {

    void Start() 
    {
        DontDestroyOnLoad(this.gameObject);
    }

    void Update() 
    {
        
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 200, 45), "Click"))
        {
            JalnoBexManager.defaultManager.isStartExploreGame = false;
            JalnoBexManager.defaultManager.isPromiseFight = false;
            JalnoBexManager.defaultManager.isReplay = true;
            GamePlayData.GetInstance().SetSelecGameMode(GameMode.Explore);
            BrareRa.HttpHelper.QueryLoginIsValid(delegate(ResponseData r_data)
            {
                if (r_data.code == 507)
                {
                    UIMainController.GetInstance().Push(UIType.Matching);
                    JalnoBexManager.connectMasterServerAdress();
                }
            });
        }
    }
}
