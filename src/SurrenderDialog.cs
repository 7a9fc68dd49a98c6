/*
 * A surrender confirmation window during a match: close and cancel pop it. Confirm, only while the
 * game is running, pops it, sends a surrender expression for the local player's team, sets the
 * game winner and raises isSurrender.
 */
using UnityEngine;
using UnityEngine.UI;

public class SurrenderDialog : UIBaseWindow {

    private Button close;
    private Button confim;
    private Button cancel;
    private Manager manager;
	// Use this for initialization
	void Start () {
        manager = Manager.getInstance();
        close = transform.FindChild("Button-Close").GetComponent<Button>();
        confim = transform.FindChild("Button-confim").GetComponent<Button>();
        cancel = transform.FindChild("Button-cancel").GetComponent<Button>();
        EventTriggerListener.Get(close.gameObject).onClick = delegate(GameObject go, int pos)
        {
            UIGameController.GetInstance().Pop();
        };
        EventTriggerListener.Get(cancel.gameObject).onClick = delegate(GameObject go, int pos)
        {
            UIGameController.GetInstance().Pop();
        };
        EventTriggerListener.Get(confim.gameObject).onClick = delegate(GameObject go, int pos)
        {
            // While the game is not running, pressing confirm does nothing and the dialog stays
            // open.
            if (Manager.getInstance().gameIsRun)
            {
                UIGameController.GetInstance().Pop();
                JalnoBexManager.defaultManager.sendExpression("我认输", (int)manager.playerManager.getSelfPlayer().teamType);
                if (manager.playerManager.getSelfPlayer().teamType == TeamType.Player1)
                {
                    manager.setGameWinner(TeamType.Player1);
                }
                else
                {
                    manager.setGameWinner(TeamType.Player2);
                }
                manager.isSurrender = true;
            }          
        };
	}
	
	// Update is called once per frame
    void Update()
    {

	}
}
