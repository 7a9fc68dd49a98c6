/*
 * Shrinks this object to scale 0.15 over 0.8 seconds, then raises the paratroop entrance event
 * with its team type, after which the master client destroys the networked object.
 */
using DG.Tweening;
using UnityEngine;

public class ParatroopErentranceAnimaScript : MonoBehaviour {

    private Sprite sprite;

    public TeamType teamType;
	
    public void startAnima()
    {
        base.transform.DOScale(0.15f, 0.8f).OnComplete(() =>
        {
            EventDispatcher.GetInstance().MainEventManager.TriggerEvent<TeamType>("event_paratroopErentranceAnima", this.teamType);
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.Destroy(this.gameObject);
            }
        });
    }

	// Update is called once per frame
	void Update () {
	
	}
}
