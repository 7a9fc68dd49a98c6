/*
 * Keeps a networked base object in step between clients and registers it with the game's managers.
 * OnPhotonInstantiate runs first: it builds a Home, links it both ways with this object's
 * ElementScript, picks the team from the first instantiation value, parents the object under MapBG
 * and, on non-master clients, records it in the home manager. OnPhotonSerializeView then carries
 * rotation and health from owner to others and refreshes the health display when health moves, so
 * it relies on elementScript set during instantiation.
 */
using UnityEngine;
using GALRARIX.GAME;
using DG.Tweening;
using System.Collections.Generic;
using System;
using System.Reflection;
using UnityEngine.UI;

public class HomePhotonViewObserver : Photon.MonoBehaviour
{
    //如果不是本地对象，本地构建时候为没有同步信息的干净对象，
    //需要在PhotonNetwork.Instantiate里自行把数据准备到一个变量（数组varInstantiationData）里

    private Vector3 m_correctPos = new Vector3();
    private Quaternion m_correctRot = new Quaternion();
    private float health;
    private float healthMax;
    private ElementScript elementScript;
    /// <summary>
    /// Health from the previous serialize tick; it starts at 0, so the first tick with any non-zero
    /// health counts as a change.
    /// </summary>
    private float preHealth;
    void Update()
    {
        if (!photonView.isMine)
        {
        }
    }

    /// <summary>
    /// Writer and reader must keep the same order, rotation first and health second, or the
    /// receiving casts would read the wrong values.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            //Send data to other
            stream.SendNext(transform.rotation);
            health = elementScript.health;
            stream.SendNext(elementScript.health);
        }
        else
        {
            //Recive data
            m_correctRot = (Quaternion)stream.ReceiveNext();
            health = (float)stream.ReceiveNext();
            elementScript.health = health;
        }
        // Runs on both sending and receiving sides; e.g. health going from 100 to 80 redraws the
        // blood bar and base health UI once, then stays quiet while it holds at 80.
        if (health != preHealth)
        {
            elementScript.changeBlood();
            Manager.getInstance().uiManager.changeBaseHealth(elementScript);
        }
        preHealth = health;
    }

    public virtual void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        object obj = System.Reflection.Assembly.GetExecutingAssembly().CreateInstance("Home");
        Home home = (Home)obj;
        home.actionType = CardUnitType.Land;
        home.attackType = CardUnitType.Hyb;
        elementScript = gameObject.GetComponent<ElementScript>();
        elementScript.self = home;
        home.elementScript = elementScript;
        home.modelObject = this.gameObject;
        Transform bloodTran = gameObject.transform.FindChild("blood/Canvas/blood");
        Transform shieldTran = gameObject.transform.FindChild("blood/Canvas/Shield");
        if (bloodTran != null)
        {
            elementScript.bloodImage = bloodTran.gameObject.GetComponent<Image>();
            bloodTran.parent.GetComponent<Canvas>().overrideSorting = true;
        }
        if (shieldTran != null)
        {
            elementScript.shieldImage = shieldTran.gameObject.GetComponent<Image>();
            shieldTran.parent.GetComponent<Canvas>().overrideSorting = true;
        }
        gameObject.SetActive(false);
        // Only the exact string "left" picks Player1; any other first instantiation value makes
        // the base Player2.
        if (photonView.instantiationData[0].ToString().Equals("left"))
        {
            gameObject.transform.SetParent(Manager.getInstance().mapManager.mapCanvas.transform.parent.transform.FindChild("MapBG"), false);
            home.teamType = TeamType.Player1;
            elementScript.teamType = TeamType.Player1;
            // On a non-master client the left base is the opponent's: max health comes from the
            // enemy match level and it is keyed by the enemy player's ID; Add throws if that ID is
            // already registered.
            if (!PhotonNetwork.isMasterClient)
            {
                healthMax = GamePlayData.GetInstance().getPlayerLvInfo(JalnoBexManager.defaultManager.enemyPlayerMatch.playerLevel).base_hp;
                elementScript.healthMax = GamePlayData.GetInstance().getPlayerLvInfo(JalnoBexManager.defaultManager.enemyPlayerMatch.playerLevel).base_hp;
                Manager.getInstance().gameManager.homeManager.homeIdDic.Add(Manager.getInstance().playerManager.getEnemyPlayer().playerId, home);
                elementScript.self = home;
            }
        }
        else
        {
            gameObject.transform.SetParent(Manager.getInstance().mapManager.mapCanvas.transform.parent.transform.FindChild("MapBG"), false);
            // Outside Defence games the right base is mirrored: a Cylinder scale of (1,1,1)
            // becomes (1,-1,-1) and a Sprite scale of (1,1,1) becomes (1,-1,1).
            if (GamePlayData.GetInstance().GetSelectGameType() != GameType.Defence)
            {
                gameObject.transform.FindChild("Cylinder").transform.localScale = new Vector3(gameObject.transform.FindChild("Cylinder").transform.localScale.x, -gameObject.transform.FindChild("Cylinder").transform.localScale.y, -gameObject.transform.FindChild("Cylinder").transform.localScale.z);
                gameObject.transform.FindChild("Sprite").transform.localScale = new Vector3(gameObject.transform.FindChild("Sprite").transform.localScale.x, -gameObject.transform.FindChild("Sprite").transform.localScale.y, gameObject.transform.FindChild("Sprite").transform.localScale.z);
            }
            home.teamType = TeamType.Player2;
            elementScript.teamType = TeamType.Player2;
            // Here the base is this client's own, sized from its own player level and keyed by its
            // own player ID.
            if (!PhotonNetwork.isMasterClient)
            {
                healthMax = GamePlayData.GetInstance().getPlayerLvInfo(GamePlayData.GetInstance().GetPlayerLevel()).base_hp;
                elementScript.healthMax = GamePlayData.GetInstance().getPlayerLvInfo(GamePlayData.GetInstance().GetPlayerLevel()).base_hp;
                Manager.getInstance().gameManager.homeManager.homeIdDic.Add(Manager.getInstance().playerManager.getSelfPlayer().playerId, home);
                elementScript.self = home;
            }
        }
        if (home.teamType == TeamType.Player1)
        {
            elementScript.bloodImage.color = new Color(0.015f, 0.35f, 1.0f);
        }
        else if (home.teamType == TeamType.Player2)
        {
            elementScript.bloodImage.color = Color.red;
        }
        // The per-team list is created on first use, so the first base of a team adds the key and
        // later ones append.
        if (!PhotonNetwork.isMasterClient)
        {
            if (!Manager.getInstance().gameManager.homeManager.homeDic.ContainsKey(home.teamType))
            {
                Manager.getInstance().gameManager.homeManager.homeDic.Add(home.teamType, new List<Home>());
            }
            Manager.getInstance().gameManager.homeManager.homeDic[home.teamType].Add(home);
        }
        gameObject.SetActive(true);
    }
}
