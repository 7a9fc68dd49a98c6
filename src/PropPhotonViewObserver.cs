/*
 * Attaches a networked prop to the map background and, on non-master clients only, flips it,
 * copies two parameters and registers it with the map manager under its key.
 */
using UnityEngine;
public class PropPhotonViewObserver : Photon.MonoBehaviour
{
    void Start()
    {

    }

    /// <summary>
    /// 接收到消息时
    /// </summary>
    /// <param name="info"></param>
    public virtual void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        this.gameObject.transform.SetParent(Manager.getInstance().mapManager.bg.transform, false);
        //设置物体相差对于信息点的旋转x
        if (!PhotonNetwork.isMasterClient)
        {
            Vector2 key = (Vector2)photonView.instantiationData[0];
            this.gameObject.transform.Rotate(90, 0, 0);
            Prop prop = this.gameObject.GetComponent<Prop>();
            // The values must arrive boxed as double, which are unboxed to double and then
            // narrowed to float.
            prop.parm1 = (float)(double)photonView.instantiationData[1];
            prop.parm2 = (float)(double)photonView.instantiationData[2];
            Manager.getInstance().mapManager.props.Add(key, prop);
        }
    }
}
