/*
 * Places a networked paratrooper on the map when Photon instantiates it, then starts its entrance
 * animation for the team carried in the instantiation data; no state is streamed.
 */
using UnityEngine;

/// <summary>
/// 伞兵
/// </summary>
public class ParatroopPhotonViewObserver : Photon.MonoBehaviour
{
    public ParatroopPhotonViewObserver()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
    /// <summary>
    /// 接收到消息时
    /// </summary>
    /// <param name="info"></param>
    public virtual void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        //设置为地图的一个对象
        this.gameObject.transform.SetParent(Manager.getInstance().mapManager.mapCanvas.transform.parent.transform.FindChild("MapBG"), false);


        ParatroopErentranceAnimaScript paraAnimaScript = this.gameObject.GetComponent<ParatroopErentranceAnimaScript>();

        //设置阵营
        paraAnimaScript.teamType = (TeamType)((int)photonView.instantiationData[0]);

        paraAnimaScript.startAnima();
    }
}
