/*
 * Builds a Tower element from Photon instantiation data and keeps its health in step across peers.
 * OnPhotonInstantiate must run first, because it binds elementScript, which OnPhotonSerializeView
 * reads and writes. The owner sends the health value, and other peers write it into elementScript
 * and redraw the bar when it changes. On non-master peers the tower is also registered and added
 * to soldierDic, which includes it in the index-matched list synchronisation.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

//塔的同步，我们只同步塔的身上的生命信息，同塔身上的血量
public class TowerPhotonViewObserver : Photon.MonoBehaviour
{

    // 补间目标位置（平滑地补间到这个位置）
    private Vector3 m_correctPos;
    // 补间旋转（平滑补间旋转）
    private Quaternion m_correctRot;

    //收到的生命
    private float health;
    //收到的生命上限
    private float healthMax;

    //健康本身的脚本反射
    private ElementScript elementScript;

    //健康变化记录
    private float preHealth;

    void Update()
    {
        if (!photonView.isMine)
        {

        }
    }

    /// <summary>
    /// The writer sends health as a float, and the reader unboxes it with a direct float cast, so
    /// both sides must send the same type.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            health = elementScript.health;
            stream.SendNext(elementScript.health);
        }
        else
        {
            health = (float)stream.ReceiveNext();
            elementScript.health = health;
        }
        //如果数据发生变化则整个数据，节约发送数据的接口
        if (health != preHealth)
        {
            // Redraws the bar only when health differs from the value seen on the last sync, on
            // both the writing and reading side.
            elementScript.changeBlood();
        }
        preHealth = health;
    }

    //强赋值
    public virtual void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        //实例化数据获取
        //获取自建的instan 如果有并且是对象数据就可以赋值
        this.elementScript = this.gameObject.GetComponent<ElementScript>();
        // instantiationData layout used here: [0] side ("left" is Player1, anything else Player2),
        // [1] uniform scale, [2] health and maximum, [3] dieCrystal, [4] spawn position, [5] to
        // [8] attack values, [10] race as an int. Each entry is unboxed with a direct cast and
        // throws if its type differs.
        this.healthMax = (float)this.photonView.instantiationData[2];
        // The object stays inactive while the tower is assembled and is shown again only after its
        // scale and health are set.
        this.gameObject.SetActive(false);//进入效果消失
        //包装element并且注册指针
        Tower tempTower = new Tower(TeamType.Player1);
        tempTower.modelObject = this.gameObject;
        tempTower.actionType = CardUnitType.Tower;
        tempTower.attackType = CardUnitType.Hyb;
        tempTower.health = (float)this.photonView.instantiationData[2];
        tempTower.healthMax = (float)this.photonView.instantiationData[2];
        tempTower.dieCrystal = (int)this.photonView.instantiationData[3];
        tempTower.spawnPos = (Vector2)this.photonView.instantiationData[4];

        tempTower.attackNum = (float)this.photonView.instantiationData[5];
        tempTower.attackTime = (float)this.photonView.instantiationData[6];
        tempTower.hatRange = (float)this.photonView.instantiationData[7];
        tempTower.attackAround = (float)this.photonView.instantiationData[8];
        tempTower.raceType = (CardRaceType)((int)this.photonView.instantiationData[10]);
        tempTower.elementScript = elementScript;

        Transform tempBloodTs = this.gameObject.transform.FindChild("blood/Canvas/blood");
        Transform tempShieldTs = this.gameObject.transform.FindChild("blood/Canvas/Shield");
        if (tempBloodTs != null)
        {
            this.elementScript.bloodImage = tempBloodTs.gameObject.GetComponent<UnityEngine.UI.Image>();
            tempBloodTs.parent.GetComponent<Canvas>().overrideSorting = true;
        }
        if (tempShieldTs != null)
        {
            this.elementScript.shieldImage = tempShieldTs.gameObject.GetComponent<UnityEngine.UI.Image>();
            tempShieldTs.parent.GetComponent<Canvas>().overrideSorting = true;
        }



        // Drops the last seven characters, the length of the "(Clone)" suffix that Unity adds to
        // instantiated copies, to find the matching bullet prefab.
        tempTower.bulletGo = Resources.Load<GameObject>("SoldierModel/Bullet/Bullet@" + this.gameObject.name.Substring(0, this.gameObject.name.Length - 7));
        if (this.photonView.instantiationData[0].ToString().Equals("left"))
        {
            // Only non-master peers bind the tower to its script, look up its animator, give it an
            // id and move it under MapBG.
            if (PhotonNetwork.isMasterClient == false)
            {
                this.elementScript.self = tempTower;
                this.elementScript.teamType = TeamType.Player1;
                tempTower.rotateJudgeTs = tempTower.modelObject.transform.FindChild("Sprite/RotateJudge");
                if (tempTower.modelObject.transform.FindChild("Sprite") != null)
                {
                    GameObject tempGameObject = tempTower.modelObject.transform.FindChild("Sprite").gameObject;
                    if (tempGameObject != null)
                    {
                        tempTower.spriteAnimator = tempGameObject.GetComponent<Animator>();
                    }
                }

                Manager.getInstance().distributionElementId(tempTower);

                this.gameObject.transform.SetParent(Manager.getInstance().mapManager.mapCanvas.transform.parent.transform.FindChild("MapBG"), false);
            }
            tempTower.teamType = TeamType.Player1;
        }
        else
        {
            if (PhotonNetwork.isMasterClient == false)
            {
                this.elementScript.self = tempTower;
                tempTower.elementScript = elementScript;
                this.elementScript.teamType = TeamType.Player2;
                tempTower.rotateJudgeTs = tempTower.modelObject.transform.FindChild("Sprite/RotateJudge");
                if (tempTower.modelObject.transform.FindChild("Sprite") != null)
                {
                    GameObject tempGameObject = tempTower.modelObject.transform.FindChild("Sprite").gameObject;
                    if (tempGameObject != null)
                    {
                        tempTower.spriteAnimator = tempGameObject.GetComponent<Animator>();
                    }
                }

                Manager.getInstance().distributionElementId(tempTower);

                this.gameObject.transform.SetParent(Manager.getInstance().mapManager.mapCanvas.transform.parent.transform.FindChild("MapBG"), false);
            }
            tempTower.teamType = TeamType.Player2;
        }
        // Player1 bars are coloured blue and Player2 bars red.
        if (tempTower.teamType == TeamType.Player1)
        {
            this.elementScript.bloodImage.color = new Color(0.015f, 0.35f, 1);
        }
        else if (tempTower.teamType == TeamType.Player2)
        {
            this.elementScript.bloodImage.color = Color.red;
        }
        this.gameObject.transform.localScale = new Vector3((float)this.photonView.instantiationData[1], (float)this.photonView.instantiationData[1], (float)this.photonView.instantiationData[1]);
        this.elementScript.health = (float)this.photonView.instantiationData[2];
        this.elementScript.healthMax = (float)this.photonView.instantiationData[2];

        this.healthMax = (float)this.elementScript.healthMax;


        this.gameObject.SetActive(true);//登场效果
        // Creates the team's list if it is missing, then appends the tower. Its position in that
        // list is the index the soldier synchronisation pairs it with.
        if (PhotonNetwork.isMasterClient == false)
        {
            if (!Manager.getInstance().gameManager.soldierManager.soldierDic.ContainsKey(tempTower.teamType))
            {
                Manager.getInstance().gameManager.soldierManager.soldierDic.Add(tempTower.teamType, new List<Element>());
            }
            Manager.getInstance().gameManager.soldierManager.soldierDic[tempTower.teamType].Add(tempTower);
        }

    }
}
