/*
 * A quit confirmation window: close and cancel pop it from the main UI stack, and confirm asks
 * LoginManager to quit. While the window is enabled, BlurBehind on UI/CameraFront is switched on,
 * and it is switched off when the window is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitGameDialog : UIBaseWindow
{
    private Button close;
    private Button confim;
    private Button cancel;
    private Manager manager;
    private GameObject cameraFrontGo;

    // Use this for initialization
    void Start()
    {
        manager = Manager.getInstance();
        close = transform.FindChild("Button-Close").GetComponent<Button>();
        confim = transform.FindChild("Button-confim").GetComponent<Button>();
        cancel = transform.FindChild("Button-cancel").GetComponent<Button>();
        cameraFrontGo = GameObject.Find("UI/CameraFront");
        EventTriggerListener.Get(close.gameObject).onClick = delegate(GameObject go, int pos)
        {
            UIMainController.GetInstance().Pop();
        };
        EventTriggerListener.Get(cancel.gameObject).onClick = delegate(GameObject go, int pos)
        {
            UIMainController.GetInstance().Pop();
        };
        EventTriggerListener.Get(confim.gameObject).onClick = delegate(GameObject go, int pos)
        {
            LoginManager.defaultManager.QuitGame();
        };
    }
    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        OnEnter();
    }

    void OnDisable()
    {
        OnExit();
    }

    void OnEnter()
    {
        // OnEnable can run before Start has looked up the camera, so the lookup is also done here;
        // if the object is absent, no blur is applied.
        if (cameraFrontGo == null)
        {
            cameraFrontGo = GameObject.Find("UI/CameraFront");
        }
        if (cameraFrontGo != null)
        {
            cameraFrontGo.GetComponent<BlurBehind>().enabled = true;
        }
    }

    void OnExit()
    {
        // Disables the blur only if the camera object was found earlier.
        if (cameraFrontGo != null)
        {
            cameraFrontGo.GetComponent<BlurBehind>().enabled = false;
        }
    }
}
