/*
 * Keeps a networked plane in step: the owner streams its position, other clients ease toward the
 * last received value, and on instantiation it is parented under the map background with the team
 * taken from the data.
 */
using UnityEngine;

/// <summary>
/// 飞机控制脚本
/// </summary>
public class PlanePhotonViewObserver : Photon.MonoBehaviour
{
    private Vector3 m_correctPos;
    // Update is called once per frame
    void Update()
    {
        if (!photonView.isMine)
        {
            // A factor of Time.deltaTime*5 at 60 fps closes about 8% of the remaining gap each
            // frame.
            transform.position = Vector3.Lerp(transform.position, m_correctPos, Time.deltaTime * 5);
        }
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
        }
        else
        {
            // Reads must mirror the single SendNext on the writing side, in the same order.
            m_correctPos = (Vector3)stream.ReceiveNext();
        }
    }
    /// <summary>
    /// 接收到消息时
    /// </summary>
    /// <param name="info"></param>
    public virtual void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        //设置为地图的一个对象
        this.gameObject.transform.SetParent(Manager.getInstance().mapManager.mapCanvas.transform.parent.transform.FindChild("MapBG"), false);

        //设置阵营
        this.gameObject.GetComponent<PlaneDelay>().teamType = (TeamType)((int)photonView.instantiationData[0]);
    }
}
